// The web page's part for the browser control (013), in the browser's place. In Internet Explorer the page's
//   <object id="signatureClient" classid="clsid:BFEDFD81-30D2-4C41-BBC4-CA6F45AF3D6F"></object>
// creates the control in the page, and the page's script calls
//   signatureClient.Initialize(0, "localhost", 5791, 5792, false);
//   signatureClient.ConfigureSignature(userName, signatureGuid, customDictionary);
// This program does the same in a window of its own:
//
//   mono ActiveXPage.exe <signature guid> [<user name>] [<custom dictionary>] [--service <address> <port> <file transfer port>]
//
// The custom dictionary is the page's "placeholder:value,placeholder:value" text (&#44; for a comma in a
// value); with no user name the signature is built from it alone. The control shows its own messages; what
// it raises through OnActiveXClientEvent the page writes out.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.UnifiedSignature.InternetExplorerActiveX.Client;

namespace ActiveXPage
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var positional = new List<string>();
            string address = "localhost";
            int port = 5791, fileTransferPort = 5792;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--service")
                {
                    if (i + 3 >= args.Length || !int.TryParse(args[i + 2], out port) || !int.TryParse(args[i + 3], out fileTransferPort))
                        return Usage();
                    address = args[i + 1];
                    i += 3;
                }
                else
                {
                    positional.Add(args[i]);
                }
            }
            if (positional.Count < 1 || positional.Count > 3) return Usage();
            string signatureGuid = positional[0];
            string userName = positional.Count > 1 ? positional[1] : string.Empty;
            string customDictionary = positional.Count > 2 ? positional[2] : null;

            Application.EnableVisualStyles();
            var page = new Form { Text = "Unified Signature - Internet Explorer", ClientSize = new Size(520, 120), StartPosition = FormStartPosition.CenterScreen };
            var status = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Configuring your e-mail signature..." };
            // The <object> element: the control lives in the page.
            var control = new InternetExplorerActiveXClient();
            control.OnActiveXClientEvent += message => Console.Error.WriteLine("OnActiveXClientEvent: " + message);
            page.Controls.Add(status);
            page.Controls.Add(control);
            page.Shown += (sender, e) => page.BeginInvoke((Action)(() =>
            {
                // The page's script.
                control.Initialize(0, address, port, fileTransferPort, false);
                control.ConfigureSignature(userName, signatureGuid, customDictionary);
                status.Text = "Done. You can close this window.";
            }));
            page.FormClosed += (sender, e) => control.Dispose();
            Application.Run(page);
            // Like the browser's process, the page ends with its window, whatever threads the control left running.
            Environment.Exit(0);
            return 0;
        }

        private static int Usage()
        {
            Console.Error.WriteLine("usage: ActiveXPage <signature guid> [<user name>] [<custom dictionary>] [--service <address> <port> <file transfer port>]");
            return 2;
        }
    }
}
