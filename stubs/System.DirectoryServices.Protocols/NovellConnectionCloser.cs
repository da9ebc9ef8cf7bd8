// Part of the directory stand-ins (System.DirectoryServices.Protocols and .AccountManagement, which
// compiles this file too): closes a Novell.Directory.Ldap connection without ending the process.
// Mono's Novell client reads replies on a thread of its own and catches only IOException there;
// Disconnect disposes the stream that thread reads from, and the ObjectDisposedException it then
// meets ends the process. So the socket is shut down first: the reader thread reads the end of the
// stream, an IOException it handles, and finishes before the connection is let go.
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Nv = Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    internal static class NovellConnectionCloser
    {
        private const BindingFlags Field = BindingFlags.Instance | BindingFlags.NonPublic;

        internal static void Close(Nv.LdapConnection connection)
        {
            var inner = typeof(Nv.LdapConnection).GetField("conn", Field)?.GetValue(connection);
            if (inner != null)
            {
                var socket = inner.GetType().GetField("sock", Field)?.GetValue(inner) as Socket
                             ?? (inner.GetType().GetField("socket", Field)?.GetValue(inner) as TcpClient)?.Client;
                try
                {
                    socket?.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                    // already shut
                }
                catch (ObjectDisposedException)
                {
                    // already closed
                }
                (inner.GetType().GetField("reader", Field)?.GetValue(inner) as Thread)?.Join(2000);
            }
            try
            {
                if (connection.Connected)
                    connection.Disconnect();
            }
            catch (NullReferenceException)
            {
                // Mono's Novell.Directory.Ldap now and then fails inside Disconnect; the socket is closed anyway.
            }
        }
    }
}
