/*
 * Windows service that hosts two WCF services, the signature service and its file-transfer
 * companion. The constructor builds the client proxy into a static field. OnStart calls
 * RunWcfServices, which closes any previous hosts, creates new ones, reapplies their custom
 * binding settings from configuration, opens both and finally warms the client up. Errors while
 * opening or warming up are logged and rethrown, so the start fails. Errors while closing, in
 * either path, are only logged.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceProcess;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.ServiceHost.Classes;
using LordeTro.UnifiedSignature.Service.Models;

namespace LordeTro.UnifiedSignature.ServiceHost.Service
{
    public class UnifiedSignatureServiceHost : ServiceBase
    {
        /// <summary>
        /// Static, so it is shared across instances, and each constructor call replaces it.
        /// </summary>
        private static UnifiedSignaturesServiceProxy _unifiedSignaturesServiceProxy;
        private IContainer components = null;
        private System.ServiceModel.ServiceHost _unifiedSignatureServiceFileTransferHost;

        private System.ServiceModel.ServiceHost _unifiedSignatureServiceHost;

        public UnifiedSignatureServiceHost()
        {
            InitializeComponent();
            _unifiedSignaturesServiceProxy = new UnifiedSignaturesServiceProxy();
        }

        protected override void OnStart(string[] args)
        {
            RunWcfServices();
        }

        protected override void OnStop()
        {
            try
            {
                // The null checks cover a stop that arrives before RunWcfServices has assigned the
                // hosts.
                if (_unifiedSignatureServiceHost != null)
                {
                    _unifiedSignatureServiceHost.Close();
                }

                if (_unifiedSignatureServiceFileTransferHost != null)
                {
                    _unifiedSignatureServiceFileTransferHost.Close();
                }

             }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service: Failed shutdown! > {1}"
                                                             , "OnStop: "
                                                             , exception.Message)
                                               , EventSeverity.Error);
            }
        }

        private void RunWcfServices()
        {
            try
            {
                // Hosts left over from an earlier start are closed and cleared before new ones are
                // created. A failure here is logged and creation still goes ahead.
                if (_unifiedSignatureServiceHost != null)
                {
                    _unifiedSignatureServiceHost.Close();

                    _unifiedSignatureServiceHost = null;
                }

                if (_unifiedSignatureServiceFileTransferHost != null)
                {
                    _unifiedSignatureServiceFileTransferHost.Close();
                    _unifiedSignatureServiceFileTransferHost = null;
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service: Failed shutdown! > {1}"
                                                             , "RunWcfServices: "
                                                             , exception.Message)
                                               , EventSeverity.Error);
            }

            // A ServiceHost built from a type reads its endpoints from the configured service
            // whose name is that type's full name. ApplyCustomBindingConfiguration looks up the
            // same entry.
            _unifiedSignatureServiceHost = new System.ServiceModel.ServiceHost(typeof (UnifiedEMailSignatureService));
            _unifiedSignatureServiceFileTransferHost = new System.ServiceModel.ServiceHost(typeof (UnifiedEMailSignatureFileTransfer));

            try
            {
                // The bindings are patched before Open, while the hosts' channel listeners have
                // not yet been built from them.
                ApplyCustomBindingConfiguration(_unifiedSignatureServiceHost);
                ApplyCustomBindingConfiguration(_unifiedSignatureServiceFileTransferHost);
                _unifiedSignatureServiceHost.Open();
                _unifiedSignatureServiceFileTransferHost.Open();
                // The warm-up runs last, so the connectivity check meets endpoints that are
                // already open.
                _unifiedSignaturesServiceProxy.WarmUpUnifiedSignatureServices(); //Test service connectivity
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service: Failed service connectivity check! > {1}"
                                                             , "RunWcfServices: "
                                                             , exception.Message)
                                               , EventSeverity.Error);
                // Rethrowing makes OnStart fail, so the service control manager reports that the
                // service did not start.
                throw;
            }
        }

        /// <summary>
        /// Mono builds the elements of a configured custom binding without their attributes (reader
        /// quotas, message sizes), so a message with more than 8 KB of content never reached the
        /// service; each element's configuration is applied to it again (.NET has already done so).
        /// </summary>
        private static void ApplyCustomBindingConfiguration(System.ServiceModel.ServiceHost host)
        {
            var bindings = (BindingsSection)ConfigurationManager.GetSection("system.serviceModel/bindings");
            var services = (ServicesSection)ConfigurationManager.GetSection("system.serviceModel/services");
            // Only endpoints declared in configuration are visited. Each one is matched to its
            // runtime endpoint by comparing the configured address with that endpoint's URI.
            foreach (ServiceEndpointElement configured in services.Services[host.Description.ServiceType.FullName].Endpoints)
            {
                // Single throws unless exactly one endpoint has the address, and the cast throws
                // unless that endpoint uses a CustomBinding. So every configured endpoint needs a
                // unique address and a custom binding.
                var binding = (CustomBinding)host.Description.Endpoints.Single(e => e.Address.Uri == configured.Address).Binding;
                var index = 0;
                // Configured elements and runtime binding elements are paired by position: the
                // third configured element is applied to Elements[2]. This holds only while the
                // runtime binding keeps the same element order as the configuration.
                foreach (var element in bindings.CustomBinding.Bindings[configured.BindingConfiguration])
                {
                    element.ApplyConfiguration(binding.Elements[index++]);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region InitializeComponent

        /// <summary>
        /// Creates the container that Dispose releases and sets the name that ServiceBase reports
        /// for this service.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "UnifiedEMailSignatureService";
        }

        #endregion InitializeComponent
    }
}
