// Stand-in for Microsoft SQL Server (a server, which does not run here): listens on 127.0.0.1:<port> and speaks
// the Tabular Data Stream protocol (the open specification MS-TDS, version 7.4) as far as Mono's managed
// System.Data.SqlClient needs it: PRELOGIN (encryption not supported), LOGIN7 with the one SQL login given at
// start (any other is refused with error 18456), and SQL batches, whose text runs as it is on SQLite
// (Mono.Data.Sqlite over Debian's libsqlite3) on the database file given at start. Result sets come back as
// NVARCHAR (text), INT/BIGINT (integers) and FLOAT (reals) columns, all nullable; SQLite errors as errors.
// users.sql beside the program is run when the database file is new.
//
//     mono sqlserver.exe <port> <user> <password> <database file>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public static class Program
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
        private static string _user, _password, _database;

        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: mono sqlserver.exe <port> <user> <password> <database file>");
                return 2;
            }
            _user = args[1];
            _password = args[2];
            _database = Path.GetFullPath(args[3]);
            if (!File.Exists(_database))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_database));
                using (var connection = OpenDatabase())
                using (var command = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.sql")), connection))
                    command.ExecuteNonQuery();
            }
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + args[0] + ", database " + _database);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static SqliteConnection OpenDatabase()
        {
            var connection = new SqliteConnection("Data Source=" + _database + ";Version=3");
            connection.Open();
            return connection;
        }

        /// <summary>Answers one client's messages until it closes the connection.</summary>
        private static void Serve(TcpClient client)
        {
            SqliteConnection database = null;
            var packetSize = 4096;
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        if (type == 18)
                        {
                            PreLogin(reply);
                        }
                        else if (type == 16)
                        {
                            var requested = BitConverter.ToInt32(message, 8);
                            packetSize = requested >= 512 && requested <= 32767 ? requested : packetSize;
                            database = Login(reply, message, packetSize);
                        }
                        else if (database == null)
                        {
                            return;
                        }
                        else if (type == 1)
                        {
                            var headers = BitConverter.ToInt32(message, 0);
                            Batch(reply, database, Encoding.Unicode.GetString(message, headers, message.Length - headers));
                        }
                        else if (type == 6)
                        {
                            Done(reply, 0x20, 0); // attention acknowledged
                        }
                        else
                        {
                            Error(reply, 50000, 16, "The SQL Server stand-in runs SQL batches only (TDS message type " + type + ").");
                            Done(reply, 0x02, 0);
                        }
                        WriteMessage(stream, ((MemoryStream)reply.BaseStream).ToArray(), packetSize);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Connection dropped: " + ex.Message);
            }
            finally
            {
                database?.Dispose();
            }
        }

        /// <summary>A client message: the data of its packets up to the one marked end of message; null at the end of the stream.</summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(stream, header, 8))
                    return null;
                type = header[0];
                var data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, data, data.Length))
                    return null;
                message.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) <= 0)
                    return false;
            return true;
        }

        /// <summary>Sends a reply as tabular-result packets of at most the negotiated packet size.</summary>
        private static void WriteMessage(Stream stream, byte[] data, int packetSize)
        {
            byte packetId = 1;
            var offset = 0;
            do
            {
                var length = Math.Min(packetSize - 8, data.Length - offset);
                var last = offset + length == data.Length;
                var packet = new byte[length + 8];
                packet[0] = 4;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[5] = 51; // server process id
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < data.Length);
        }

        /// <summary>PRELOGIN answer: version 16.0, encryption not supported, no MARS.</summary>
        private static void PreLogin(BinaryWriter w)
        {
            w.Write(new byte[] { 0, 0, 16, 0, 6, 1, 0, 22, 0, 1, 4, 0, 23, 0, 1, 0xFF });
            w.Write(new byte[] { 16, 0, 0x0F, 0xA0, 0, 0 });
            w.Write((byte)2); // ENCRYPT_NOT_SUP
            w.Write((byte)0); // MARS off
        }

        /// <summary>LOGIN7: the SQL login given at start is accepted, any other refused.</summary>
        private static SqliteConnection Login(BinaryWriter w, byte[] login, int packetSize)
        {
            var user = LoginField(login, 40, false);
            var databaseName = LoginField(login, 68, false);
            if (user != _user || LoginField(login, 44, true) != _password)
            {
                Error(w, 18456, 14, "Login failed for user '" + user + "'.");
                Done(w, 0x02, 0);
                return null;
            }
            var database = OpenDatabase();
            EnvChange(w, 1, databaseName.Length > 0 ? databaseName : "master", "master");
            Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)Collation.Length); b.Write(Collation); b.Write((byte)0); });
            Token(w, 0xAD, b =>
            {
                b.Write((byte)1); // T-SQL
                b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
                BVarChar(b, "SQL Server stand-in");
                b.Write(new byte[] { 16, 0, 0x0F, 0xA0 });
            });
            EnvChange(w, 4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
            Done(w, 0x00, 0);
            return database;
        }

        /// <summary>A string of LOGIN7 named by its offset/length pair; the password is unscrambled as MS-TDS lays down.</summary>
        private static string LoginField(byte[] login, int at, bool password)
        {
            int offset = login[at] | login[at + 1] << 8, length = (login[at + 2] | login[at + 3] << 8) * 2;
            var bytes = new byte[length];
            Buffer.BlockCopy(login, offset, bytes, 0, length);
            if (password)
            {
                for (var i = 0; i < bytes.Length; i++)
                {
                    var b = bytes[i] ^ 0xA5;
                    bytes[i] = (byte)((b << 4 | b >> 4) & 0xFF);
                }
            }
            return Encoding.Unicode.GetString(bytes);
        }

        /// <summary>Runs a batch on SQLite: each result set as COLMETADATA, ROWs and DONE with its count; then DONE with the count of changed rows.</summary>
        private static void Batch(BinaryWriter w, SqliteConnection database, string text)
        {
            try
            {
                var output = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                using (var command = new SqliteCommand(text, database))
                using (var reader = command.ExecuteReader())
                {
                    var resultSets = 0;
                    do
                    {
                        if (reader.FieldCount == 0)
                            continue;
                        var rows = new List<object[]>();
                        while (reader.Read())
                        {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                        ResultSet(output, reader, rows);
                        resultSets++;
                        Done(output, 0x11, rows.Count, 0xC1); // SELECT: its count is no change
                    }
                    while (reader.NextResult());
                    var changed = reader.RecordsAffected > 0 || (resultSets == 0 && reader.RecordsAffected == 0);
                    Done(output, (ushort)(changed ? 0x10 : 0x00), changed ? reader.RecordsAffected : 0);
                }
                w.Write(((MemoryStream)output.BaseStream).ToArray());
            }
            catch (Exception ex)
            {
                Error(w, 50000, 16, ex.Message);
                Done(w, 0x02, 0);
            }
        }

        private static void ResultSet(BinaryWriter w, SqliteDataReader reader, List<object[]> rows)
        {
            var kinds = new char[reader.FieldCount];
            for (var i = 0; i < kinds.Length; i++)
            {
                bool text = rows.TrueForAll(r => r[i] is DBNull), real = false, wide = false;
                foreach (var value in rows.ConvertAll(r => r[i]))
                {
                    if (value is long || value is int || value is short || value is byte || value is bool)
                        wide |= Convert.ToInt64(value) < int.MinValue || Convert.ToInt64(value) > int.MaxValue;
                    else if (value is double || value is float || value is decimal)
                        real = true;
                    else if (!(value is DBNull))
                        text = true;
                }
                kinds[i] = text ? 's' : real ? 'f' : wide ? 'l' : 'i';
            }
            w.Write((byte)0x81);
            w.Write((ushort)kinds.Length);
            for (var i = 0; i < kinds.Length; i++)
            {
                w.Write(0u); // user type
                w.Write((ushort)0x0001); // nullable
                if (kinds[i] == 's')
                {
                    w.Write((byte)0xE7); // NVARCHAR
                    w.Write((ushort)8000);
                    w.Write(Collation);
                }
                else
                {
                    w.Write((byte)(kinds[i] == 'f' ? 0x6D : 0x26)); // FLTN, INTN
                    w.Write((byte)(kinds[i] == 'i' ? 4 : 8));
                }
                var name = reader.GetName(i);
                BVarChar(w, name.Length > 128 ? name.Substring(0, 128) : name);
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1);
                for (var i = 0; i < kinds.Length; i++)
                {
                    var value = row[i];
                    if (kinds[i] == 's')
                    {
                        var bytes = value is DBNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                        w.Write((ushort)(bytes == null ? 0xFFFF : bytes.Length));
                        if (bytes != null)
                            w.Write(bytes);
                    }
                    else if (value is DBNull)
                        w.Write((byte)0);
                    else if (kinds[i] == 'f')
                    {
                        w.Write((byte)8);
                        w.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                    else if (kinds[i] == 'i')
                    {
                        w.Write((byte)4);
                        w.Write(Convert.ToInt32(value));
                    }
                    else
                    {
                        w.Write((byte)8);
                        w.Write(Convert.ToInt64(value));
                    }
                }
            }
        }

        private static void Token(BinaryWriter w, byte type, Action<BinaryWriter> body)
        {
            var content = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            body(content);
            var bytes = ((MemoryStream)content.BaseStream).ToArray();
            w.Write(type);
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        private static void EnvChange(BinaryWriter w, byte type, string newValue, string oldValue)
        {
            Token(w, 0xE3, b => { b.Write(type); BVarChar(b, newValue); BVarChar(b, oldValue); });
        }

        private static void Error(BinaryWriter w, int number, byte severity, string message)
        {
            Token(w, 0xAA, b =>
            {
                b.Write(number);
                b.Write((byte)1); // state
                b.Write(severity);
                b.Write((ushort)message.Length);
                b.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(b, "sqlserver");
                BVarChar(b, "");
                b.Write(1); // line number
            });
        }

        private static void Done(BinaryWriter w, ushort status, long count, ushort command = 0)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        private static void BVarChar(BinaryWriter w, string value)
        {
            w.Write((byte)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }
    }
}
