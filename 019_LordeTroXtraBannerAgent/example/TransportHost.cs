// Example: plays the Exchange transport service for the XtraBanner routing agent. Like the real
// service, it loads the agent assembly named in its configuration (App.config: AgentAssemblyPath,
// AgentFactory), creates the factory and asks it for an agent for this server. Then, one after the
// other in this one running service, it reads each message file (.eml), takes the envelope from its
// headers (From; To, Cc, Bcc), raises the submitted, resolved and routed events for it through the
// categorizer stand-in, and writes each message that leaves (forked copies and non-delivery reports
// included) to the output folder.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using MimeKit;

namespace TransportHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: TransportHost.exe <output folder> <message.eml> [<message.eml> ...]");
                return 2;
            }

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var assemblyPath = Path.Combine(baseDir, ConfigurationManager.AppSettings["AgentAssemblyPath"]);
            var factoryType = Assembly.LoadFrom(assemblyPath).GetType(ConfigurationManager.AppSettings["AgentFactory"], true);
            var factory = (RoutingAgentFactory)Activator.CreateInstance(factoryType);

            var acceptedDomains = (ConfigurationManager.AppSettings["AcceptedDomains"] ?? string.Empty).Split(';');
            var server = new SmtpServer(ConfigurationManager.AppSettings["ServerName"], acceptedDomains, new AddressBook());
            var agent = factory.CreateAgent(server);

            foreach (var messageFile in args.Skip(1))
            {
                MailItem mailItem;
                using (var file = File.OpenRead(messageFile))
                {
                    var headers = MimeMessage.Load(file);
                    file.Position = 0;
                    var from = headers.From.Mailboxes.Select(m => m.Address).FirstOrDefault();
                    var recipients = headers.To.Mailboxes.Concat(headers.Cc.Mailboxes).Concat(headers.Bcc.Mailboxes)
                        .Select(m => new RoutingAddress(m.Address));
                    mailItem = new MailItem(file, from == null ? RoutingAddress.NullReversePath : new RoutingAddress(from), recipients);
                }
                Console.WriteLine($"submitted: '{mailItem.Message.Subject}' from {mailItem.FromAddress} to {string.Join(", ", mailItem.Recipients.Select(r => r.Address))}");

                var leaving = new RoutingPipeline(server, agent).Process(mailItem);

                Directory.CreateDirectory(args[0]);
                var name = Path.GetFileNameWithoutExtension(messageFile);
                var number = 0;
                foreach (var item in leaving)
                {
                    var path = Path.Combine(args[0], $"{name}.out{++number}.eml");
                    using (var mime = item.GetMimeReadStream())
                    using (var output = File.Create(path))
                    {
                        mime.CopyTo(output);
                    }
                    var routing = item.Recipients.Where(r => r.RoutingOverride.HasValue)
                        .Select(r => $" {r.Address} routed via {r.RoutingOverride}");
                    Console.WriteLine($"left: '{item.Message.Subject}' from {item.FromAddress} to {string.Join(", ", item.Recipients.Select(r => r.Address))}" +
                                      $"{string.Concat(routing)} -> {path}");
                }
                if (number == 0)
                {
                    Console.WriteLine("left: nothing (every recipient was dropped)");
                }
            }
            return 0;
        }
    }
}
