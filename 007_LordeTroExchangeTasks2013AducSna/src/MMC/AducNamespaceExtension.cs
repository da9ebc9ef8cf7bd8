/*
 * Adds a management node under the Active Directory Users and Computers node it extends, and
 * starts a WCF service that the node and its connection children use. The constructor registers
 * the DSOBJECTNAMES shared data and sets up logging. OnInitialize builds the host, picks the log
 * level, registers the icons and adds the node titled "(Connecting...)", then starts a worker
 * thread. The thread opens a net.tcp ServiceHost and creates the connection, then returns to the
 * console thread to hand the service, host and connection to the node and its ConnectionNode
 * children. OnShutdown closes the connection, then the host, then runs the service's static
 * cleanup.
 */
using System;
using System.ServiceModel;
using System.Threading;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Infrastructure;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Helpers;
using LordeTro.ExchangeTasks2013.AducSnapin.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.Forms.Properties;
using Console = Microsoft.ManagementConsole.Advanced.Console;
using Resources = LordeTro.ExchangeTasks2013.AducSnapin.Properties.Resources;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    [SnapInSettings("{8D2FFDF3-0F9A-4DCD-B1B4-5A95FDB57AE4}",
                    DisplayName = "U-BTech's Exchange Tasks 2013 Namespace Extension",
                    Description = "Extends the Active Directory Users and Computers Snapin with new functions for management of Microsoft Exchange on-premise and online services.")]
    [ExtendsNodeType("{E355E538-1C2E-11D0-8C37-00C04FD8FE93}")]
    public class AducNamespaceExtension : NamespaceExtension
    {
        /// <summary>
        /// Created in OnInitialize and read later by the worker thread, so it must exist before
        /// that thread starts.
        /// </summary>
        IExchangeTasksHost _appHost;
        /// <summary>
        /// Opened on the worker thread; OnShutdown closes it only when it is non-null.
        /// </summary>
        ServiceHost _host;
		ExchangeTasksService _exchangeTasksService;
        /// <summary>
        /// Assigned on the worker thread only after the service host has opened.
        /// </summary>
        ExchangeConnection _exchangeConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="AducNamespaceExtension"/> class.
        /// </summary>
        public AducNamespaceExtension()
        {
            // Asks MMC to supply the DSOBJECTNAMES clipboard format for the extended node.
            PrimaryNode.SharedData.Add(new SharedDataItem("DSOBJECTNAMES"));

            Logger.Instance.ProductName = Resources.PRODUCT_DISPLAY_NAME;
            Logger.Instance.EventLogName = Resources.EVENTLOG_NAME;
            Logger.Instance.LogFile = Resources.LOG_FILE_SERVICE;
            // Each day writes to its own log file rather than growing one file.
            Logger.Instance.UniqueLogFilePerDay = true;
        }

        /// <summary>
        /// Called when the namespace extension is initialized.
        /// </summary>
        protected override void OnInitialize()
        {
            _appHost = new ExchangeTasksHost(-1, (Console)null, true);

            // The "Debug mode on" policy under \General forces Debug severity. Otherwise the
            // LoggingLevel setting is parsed as an EventSeverity member name, and Enum.Parse
            // throws if that text matches no member.
            if (GroupPolicy.CheckPolicySetting(_appHost.LicenseManager.ValidateLicense("GPO", false), "\\General", "Debug mode on") == GroupPolicySettings.Enabled)
            {
                // Debug mode enabled via Group Policy
                Logger.Instance.MinimumSeverity = EventSeverity.Debug;
            }
            else
            {
                // Debug mode not enabled via Group Policy
                Logger.Instance.MinimumSeverity = (EventSeverity)Enum.Parse(typeof(EventSeverity), AppConfiguration.GetConfigParam("LoggingLevel"));
            }

			var managementNode = new ExchangeTasksNode(_appHost, _exchangeConnection);
			
            //// SmallImages and LargeImages
            SmallImages.Add(Resources.LordeTro); // 0
            LargeImages.Add(Resources.LordeTro);
            SmallImages.Add(Resources.office365_icon); // 1
            LargeImages.Add(Resources.office365_icon);
            SmallImages.Add(Resources.office365_connecting); // 2
            LargeImages.Add(Resources.office365_connecting);
            SmallImages.Add(Resources.office365_connected); // 3
            LargeImages.Add(Resources.office365_connected);
            SmallImages.Add(Resources.office365_disconnected); // 4
            LargeImages.Add(Resources.office365_disconnected);

            SmallImages.Add(LordeTro.Forms.Properties.Resources.License); // 5
            LargeImages.Add(LordeTro.Forms.Properties.Resources.License);
            SmallImages.Add(LordeTro.Forms.Properties.Resources.Info); // 6
            LargeImages.Add(LordeTro.Forms.Properties.Resources.Info);

            SmallImages.Add(Resources.exchange); // 7
            LargeImages.Add(Resources.exchange);
            SmallImages.Add(Resources.exchange_connecting); // 8
            LargeImages.Add(Resources.exchange_connecting);
            SmallImages.Add(Resources.exchange_connected); // 9
            LargeImages.Add(Resources.exchange_connected);
            SmallImages.Add(Resources.exchange_disconnected); // 10
            LargeImages.Add(Resources.exchange_disconnected);

            SmallImages.Add(Resources.NewFolder16); // 11
            LargeImages.Add(Resources.NewFolder16);

            SmallImages.Add(Resources.Settings16); // 12
            LargeImages.Add(Resources.Settings16);

            SmallImages.Add(Resources.Up); // 13
            LargeImages.Add(Resources.Up);
            SmallImages.Add(Resources.Down); // 14
            LargeImages.Add(Resources.Down);

            SmallImages.Add(Resources.Refresh); // 15
            LargeImages.Add(Resources.Refresh);

            SmallImages.Add(Resources.MailboxDisconnected16); //16
            LargeImages.Add(Resources.MailboxDisconnected16);

            SmallImages.Add(Resources.Purge); //17
            LargeImages.Add(Resources.Purge);

            SmallImages.Add(Resources.ConnectMailbox); //18
            LargeImages.Add(Resources.ConnectMailbox);

            // Create new FormView-enabled result view - the default result view.
            managementNode.DisplayName = string.Format("(Connecting...) {0}", _appHost.ProductInfo.Name);
            // Index 0 is the first image added. Every image goes into SmallImages and LargeImages
            // as a pair, so one index means the same picture in both lists. Inserting an image
            // earlier would shift every index after it.
            managementNode.ImageIndex = 0;
            managementNode.SelectedImageIndex = 0;
            // The worker thread finds this node again by this exact tag string.
            managementNode.Tag = "ExchangeTasksNode";

            var managementForm = new FormViewDescription
            {
                DisplayName = "Users (FormView)",
                ViewType = typeof(FormView),
                ControlType = typeof(WelcomeControl)
            };

            managementNode.ViewDescriptions.Add(managementForm);
            // Makes the welcome form view the one shown when the node is selected.
            managementNode.ViewDescriptions.DefaultIndex = 0;

            // Add the object node to the scope pane
			PrimaryNode.Children.Add(managementNode);
			// Service startup runs off the console thread, so OnInitialize returns with the node
			// already visible as "(Connecting...)".
			Thread thread = new Thread(new ThreadStart(InitializeWcfServer));
            thread.Start();
        }

		private void InitializeWcfServer()
        {
            // The service is built with the mailbox count held by the host created in
            // OnInitialize.
            _exchangeTasksService = new ExchangeTasksService(_appHost.MailboxCount);
			// Mono's WCF cannot carry a duplex NetNamedPipeBinding, so the same contract goes over TCP on
			// localhost, on a port taken from the process id as the pipe name was.
			int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
			// Port is 49152 plus the process id modulo 16384, so it always falls between 49152 and
			// 65535. For example, process id 70000 gives 70000 % 16384 = 4464, so port 53616 and
			// path /ub70000. Process ids that differ by a multiple of 16384 give the same port.
			Uri serviceUri = new Uri(string.Format("net.tcp://localhost:{0}/ub{1}", 49152 + (processId % 16384), processId));
			// Passing an instance makes every call go to this single service object.
			_host = new ServiceHost(_exchangeTasksService, serviceUri);
			// Message and string limits are lifted to int.MaxValue for large results. The infinite
			// ReceiveTimeout keeps an idle session from being dropped.
			var binding = new NetTcpBinding
			{
				MaxReceivedMessageSize = int.MaxValue,
				ReaderQuotas = { MaxStringContentLength = int.MaxValue },
				CloseTimeout = TimeSpan.FromMinutes(1),
				OpenTimeout = TimeSpan.FromMinutes(1),
				ReceiveTimeout = TimeSpan.MaxValue,
				SendTimeout = TimeSpan.FromMinutes(1)
			};

			// The relative address resolves to the base URI plus /ExchangeTasksService, exposing
			// the IRemotePowerShellService contract.
			_host.AddServiceEndpoint(typeof(IRemotePowerShellService), binding, "ExchangeTasksService");
			// Raises the serializer's object-graph limit alongside the message-size limits above.
			_host.Description.Behaviors.Find<ServiceBehaviorAttribute>().MaxItemsInObjectGraph = 16777216;
			_host.Open();

            // Built only after Open returns, keyed by the same process id that formed the service
            // address.
            _exchangeConnection = new ExchangeConnection(System.Diagnostics.Process.GetCurrentProcess().Id, "Default");

			// find the 'Exchange Tasks' child node on the console thread
			Invoke(new System.Action(() =>
			{
			// Runs inside Invoke because scope nodes must be changed on the console thread; it
			// matches only direct children of the primary node by tag.
			foreach (ScopeNode child in PrimaryNode.Children)
			{
                if (child != null && child.Tag != null && child.Tag.ToString() == "ExchangeTasksNode")
				{
                    var exchangeTasksNode = child as ExchangeTasksNode;
                    if (exchangeTasksNode != null)
                    {
                        // Only a node of type ExchangeTasksNode gets the service, but the display
                        // name below is reset either way.
                        exchangeTasksNode.SetPowerShellService(_exchangeTasksService, _appHost, _exchangeConnection);
                    }

                    // Drops the "(Connecting...)" prefix now that the service is open.
                    child.DisplayName = _appHost.ProductInfo.Name;

					if (child.Children != null)
					{
						// Only direct ConnectionNode children receive the same service, host and
						// connection.
						foreach (object o in child.Children)
						{
							if (o is ConnectionNode)
							{
                                (o as ConnectionNode).SetPowerShellService(_exchangeTasksService, _appHost, _exchangeConnection);
							}
						}
					}
				}
			}
			}));
		}

		/// <summary>
        /// Called when the application is shut down.
        /// </summary>
        /// <param name="status">The status.</param>
        protected override void OnShutdown(AsyncStatus status)
        {

            // The connection is closed before the host it talks to, then the static cleanup runs,
            // then the base shutdown.
            _exchangeConnection.Close();

            if (_host != null)
            {
                _host.Close();
            }

			ExchangeTasksService.Cleanup();

            base.OnShutdown(status);
        }
    }
}
