/*
 * Drives the root console node that connects to a configuration web service and turns the server's
 * sites into child nodes. Expanding the node either shows a connect dialog or loads directly.
 * Loading rebuilds the Actions pane from the caller's global permissions, checks the campaign
 * license, fetches the sites, and gives each site one child per RuleType value. Action clicks run
 * settings, security, client and license dialogs against the same proxy. Server notifications and
 * refreshes re-run the load under a shared lock, and any failed load resets the node to a
 * Connect-only state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using LordeTro.Forms.Forms;
using LordeTro.Mmc;
using LordeTro.Mmc.Models;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.MMC.MMC;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    /// <summary>
    /// Root scope node whose children are rebuilt from the server on each successful load; all
    /// server calls go through ConfigurationPointProxy.ClientProxy.
    /// </summary>
    sealed class LicenseScopeNode : ScopeNode
    {
        /// <summary>
        /// Guards the whole load in UpdateNodes(AsyncStatus) so concurrent triggers rebuild
        /// Children one at a time.
        /// </summary>
        private readonly object _loadLock = new object();
        /// <summary>
        /// Built once in the constructor and handed to every RuleScopeNode and to the licensing
        /// form, so they all see the same product and module list.
        /// </summary>
        private readonly ProductInfo _productInfo;

        internal LicenseScopeNode()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var name = LocalizedResources.PRODUCT_NAME;
            var description = Resources.PluginDescription;

            // Each of the three license modules uses the same resource string as both Name and
            // DisplayName.
            var modules = new List<LicenseModule>();
            modules.Add(new LicenseModule { Name = Resources.XTBLicenseAdvancedCampaign, DisplayName = Resources.XTBLicenseAdvancedCampaign });
            modules.Add(new LicenseModule { Name = Resources.XTBLicenseClientManager, DisplayName = Resources.XTBLicenseClientManager });
            modules.Add(new LicenseModule { Name = Resources.XTBLicenseAdvancedReporting, DisplayName = Resources.XTBLicenseAdvancedReporting });

            _productInfo = new ProductInfo(version, name, description, null, modules, "", Resources.ProductIdentifier);
            DisplayName = LocalizedResources.PRODUCT_NAME;
        }


        protected override void OnExpand(AsyncStatus status)
        {
            // With manual completion the console keeps the expand pending until status.Complete is
            // called at the end, so the progress steps below stay visible while the load runs.
            status.EnableManualCompletion();
            status.Title = Resources.ConnectingToWebServices;
            // Progress runs through steps 0 to 3 of 4: this one here, then connecting, loading
            // license and loading sites inside UpdateNodes.
            status.ReportProgress(0, 4, Resources.ConnectingToWebServices);
            try
            {
                // Reloads the saved settings so that CpHost reflects the latest stored value
                // before deciding whether to prompt.
                Settings.Default.Reload();
                Children.Clear();
                // When the configuration point verifies and no host is stored, the user is asked
                // to connect; otherwise a direct load is tried and a failed load leaves only the
                // Connect action.
                if (ConfigurationPointProxy.VerifyConfigurationPoint() &&
                    string.IsNullOrEmpty(Settings.Default.CpHost))
                {
                    UpdateChildNodes(status);
                }
                else
                {
                    // UpdateNodes returns false only when it caught an exception; its
                    // not-connected outcomes return true and are not closed here.
                    if (!UpdateNodes(status)) Close();
                }
            }
            catch (Exception x)
            {
                Logger.Instance.WriteToLogFile(string.Concat(new[]
                {
                    @"OnExpand", x.Source, Resources.LogMessageSeparator, x.Message, Resources.LogStackTraceSeparator, x.StackTrace
                }), EventSeverity.Debug);
                // Any exception escaping the load is logged at debug level and the node falls back
                // to the Connect-only actions.
                Close();
            }

            // Reached on every path because the catch above swallows all exceptions, so the
            // pending expand is always completed.
            status.Complete(Resources.ConnectingToWebServices, true);
        }



        protected override void OnSyncAction(SyncAction action, SyncStatus status)
        {
            try
            {
                // Actions without a tag are ignored; the cast below assumes every tagged action
                // carries a string.
                if (action.Tag == null)
                {
                    return;
                }
                var actionTag = (string)action.Tag;
                if (actionTag.Equals(ActionTags.Connect))
                {
                    // Passing null makes the connect-and-load path run without progress reporting,
                    // since no async status exists for a sync action.
                    UpdateChildNodes(null);
                }
                else if (actionTag.Equals(ActionTags.GeneralSettings))
                {
                    ApplyGeneralSettings();
                }
                else if (actionTag.Equals(ActionTags.SecuritySettings))
                {
                    ApplySecuritySettings();
                }
                else if (actionTag.Equals(ActionTags.ClientInformation))
                {
                    ShowClientInformation("");
                }
                else if (actionTag.Equals(ActionTags.License))
                {
                    // The renewal result is not used here; the license dialog's outcome only
                    // matters when RenewEvaluation is called from a load.
                    var renewed = RenewEvaluation();
                }
            }
            catch (Exception x)
            {
                Logger.Instance.WriteToLogFile(string.Concat(new[]
                {
                    @"OnSyncAction", x.Source, Resources.LogMessageSeparator, x.Message, Resources.LogStackTraceSeparator, x.StackTrace
                }), EventSeverity.Debug);
                // Any failure while handling an action clears the children and shows the
                // not-connected message view.
                ShowEmptyView();
            }
        }
        protected override void OnRefresh(AsyncStatus status)
        {
            // Runs a full reload without a progress status before the base refresh handling.
            UpdateNodes();

            base.OnRefresh(status);
        }
        #region Private Methods

        /// <summary>
        /// Resets the Actions pane to a single Connect entry plus separator and leaves Refresh as
        /// the only standard verb, the state the node shows while not connected.
        /// </summary>
        private void Close()
        {
            ActionsPaneItems.Clear();
            ActionsPaneItems.Add(new SyncAction(ActionTags.Connect + Resources.ActionEllipsis,
                                                Resources.ConnectDescription,
                                                0,
                                                ActionTags.Connect));
            ActionsPaneItems.Add(new ActionSeparator());
            EnabledStandardVerbs = StandardVerbs.Refresh;
        }

        private void ConfigurationPointProxy_OnUpdateEvent(NotificationType type, string message)
        {
            // Only global configuration and license changes trigger a reload; every other
            // notification type is ignored.
            switch (type)
            {
                case NotificationType.GlobalConfigurationChange:
                case NotificationType.ApplicationLicenseChange:
                    break;
                default:
                    return;
            }

            // Notifications can arrive on a thread other than the snap-in's, so the reload is
            // marshalled to the snap-in thread before touching nodes.
            if (SnapIn.InvokeRequired)
            {
                SnapIn.Invoke(new MethodInvoker(UpdateNodes));
                return;
            }

            UpdateNodes();
        }

        /// <summary>
        /// Status-free wrapper used by refreshes and notifications; it closes the node itself when
        /// the load fails.
        /// </summary>
        private void UpdateNodes()
        {
            if (!UpdateNodes((AsyncStatus)null))
            {
                Close();
            }
        }

        /// <summary>
        /// Returns true on a full load and also on the handled stops (transport not initialised,
        /// evaluation not renewed, no site list), and false only when an exception was caught.
        /// </summary>
        bool UpdateNodes(AsyncStatus status)
        {
            try
            {
                // Subscribes to server notifications before loading, so changes reported by the
                // server cause a reload through the handler above.
                ConfigurationPointProxy.UpdateEvent += ConfigurationPointProxy_OnUpdateEvent;

                var acquiredLock = false;
                try
                {
                    // Serialises loads on _loadLock so that an expand, a refresh and a server
                    // notification marshalled to the UI thread never rebuild Children at the same
                    // time; Monitor.Enter with the ref flag lets the finally release only a lock
                    // actually taken.
                    Monitor.Enter(_loadLock, ref acquiredLock);
                    if (status != null)
                    {
                        status.ReportProgress(1, 4, Resources.ConnectingToWebServices);
                    }

                    if (!BannerTransportHelper.Initialize())
                    {
                        ShowEmptyView();
                        // Returning true here keeps callers from calling Close, so the empty
                        // message view stays as the visible result.
                        return true;
                    }
                    // Clears the actions from any earlier load before the permission-based ones
                    // are added, so repeated loads do not duplicate entries.
                    Close();

                    // Each group of actions appears only when the matching global permission is
                    // present; without either permission only the Connect entry and separators
                    // remain.
                    var permissions = ConfigurationPointProxy.ClientProxy.GlobalPermissions;

                    if (permissions.Contains(GlobalPermission.ShowConnections))
                    {
                        ActionsPaneItems.Add(new SyncAction(ActionTags.ClientInformation + Resources.ActionEllipsis,
                                                            Resources.ClientInformationDescription,
                                                            1,
                                                            ActionTags.ClientInformation));
                    }

                    if (permissions.Contains(GlobalPermission.ShowGlobalConfig))
                    {
                        ActionsPaneItems.Add(new SyncAction(ActionTags.SecuritySettings + Resources.ActionEllipsis,
                                                            Resources.SecuritySettingsDescription,
                                                            2,
                                                            ActionTags.SecuritySettings));
                        ActionsPaneItems.Add(new SyncAction(ActionTags.GeneralSettings + Resources.ActionEllipsis,
                                                            Resources.GeneralSettingsDescription,
                                                            3,
                                                            ActionTags.GeneralSettings));
                        ActionsPaneItems.Add(new SyncAction(ActionTags.License,
                                                            Resources.LicenseDescription,
                                                            4,
                                                            ActionTags.License));
                    }

                    ActionsPaneItems.Add(new ActionSeparator());

                    if (status != null)
                    {
                        status.ReportProgress(2, 4, Resources.LoadingLicense);
                    }

                    // Only the advanced campaign license is checked; a missing license lets the
                    // load continue to the sites.
                    var license = ConfigurationPointProxy.ClientProxy.GetLicenseInfo(Resources.XTBLicenseAdvancedCampaign);
                    if (license != null)
                    {
                        // An evaluation license must be renewed through the dialog; if the user
                        // does not confirm, the load stops before the site children are rebuilt.
                        if (license.IsEvaluationLicense && !RenewEvaluation())
                        {
                            return true;
                        }
                    }

                    if (status != null)
                    {
                        status.ReportProgress(3, 4, Resources.LoadingSites);
                    }

                    var response = ConfigurationPointProxy.ClientProxy.GetSites();
                    // The response is treated as a site list only when it is a sequence of Site;
                    // any other response shows the empty view.
                    var sites = response as IEnumerable<Site>;
                    if (response == null || sites == null)
                    {
                        ShowEmptyView();
                        return true;
                    }

                    // The root name is set from the stored CpHost only once sites were retrieved.
                    DisplayName = string.Format(Resources.ServerDisplayName, LocalizedResources.PRODUCT_NAME, Settings.Default.CpHost);
                    Children.Clear();

                    // Create a sites scope nodes for each site
                    foreach (var site in sites)
                    {
                        // For example, two sites with three RuleType values would give two site
                        // nodes, each holding three rule children.
                        var scopeNode = new ScopeNode();
                        scopeNode.DisplayName = string.Format(Resources.SiteDisplayName, site.Name);

                        var formView = new FormViewDescription();
                        // The form view takes the root's server display name set above, not the
                        // site name, and passes the site id through its Tag.
                        formView.DisplayName = DisplayName;
                        formView.ViewType = typeof(CampaignInfoFormView);
                        formView.ControlType = typeof(CampaignInfoFormControl);
                        formView.Tag = site.Id;
                        // The site id also serves as the node's language-independent name.
                        scopeNode.LanguageIndependentName = site.Id;

                        // The site node has exactly one view, the campaign info form, made the
                        // default at index 0.
                        scopeNode.ViewDescriptions.Clear();
                        scopeNode.ViewDescriptions.Add(formView);
                        scopeNode.ViewDescriptions.DefaultIndex = 0;

                        foreach (RuleType type in Enum.GetValues(typeof(RuleType)))
                        {
                            var node = new RuleScopeNode(
                                site.Id,
                                site.Name,
                                _productInfo,
                                site.Status,
                                type);
                            scopeNode.Children.Add(node);
                        }
                        Children.Add(scopeNode);
                    }
                }
                finally
                {
                    // Releases the lock only if Monitor.Enter actually took it, including when the
                    // load returns early or throws.
                    if (acquiredLock) Monitor.Exit(_loadLock);
                }
                ConfigurationPointProxy.UpdateEvent -= ConfigurationPointProxy_OnUpdateEvent;
            }
            catch (FaultException x)
            {
                // FaultException derives from CommunicationException, so it must be caught first;
                // both handlers log and show the message the same way.
                Logger.Instance.WriteToLogFile(ActionText.WebServicesSeemsToBeDown + x.Message, EventSeverity.Error);
                ShowInConsole(x.Message, MessageBoxIcon.Exclamation);
                return false;
            }
            catch (CommunicationException x)
            {
                Logger.Instance.WriteToLogFile(ActionText.WebServicesSeemsToBeDown + x.Message, EventSeverity.Error);
                ShowInConsole(x.Message, MessageBoxIcon.Exclamation);
                return false;
            }
            catch (Exception x)
            {
                // Other exceptions are only logged, with no dialog, before reporting failure.
                Logger.Instance.WriteException(x, ActionText.WebServicesConnectionProblem);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Puts the node in the not-connected state: no children, a suffixed name, and a single
        /// informational message view in place of any earlier views; the Actions pane is left as it
        /// is.
        /// </summary>
        internal void ShowEmptyView()
        {
            Children.Clear();
            DisplayName = string.Concat(LocalizedResources.PRODUCT_NAME, Resources.NotConnectedSuffix);

            var messageView = new MessageViewDescription();
            messageView.DisplayName = LocalizedResources.PRODUCT_NAME;
            messageView.Title = Resources.EmptyViewTitle;
            messageView.BodyText = Resources.EmptyViewText;
            messageView.IconId = MessageViewIcon.Information;

            ViewDescriptions.Clear();
            ViewDescriptions.Add(messageView);
        }

        /// <summary>
        /// Shows a modal OK box through the console; a null or empty message is replaced by the
        /// generic unknown-error text.
        /// </summary>
        void ShowInConsole(string message, MessageBoxIcon icon)
        {
            var messageBox = new MessageBoxParameters();
            messageBox.Text = !string.IsNullOrEmpty(message) ? message : Resources.UnknownError;
            messageBox.Caption = LocalizedResources.PRODUCT_NAME;
            messageBox.Buttons = MessageBoxButtons.OK;
            messageBox.Icon = icon;
            messageBox.DefaultButton = MessageBoxDefaultButton.Button1;
            SnapIn.Console.ShowDialog(messageBox);
        }

        /// <summary>
        /// Records the invalid license in the event viewer and the log file before telling the
        /// user.
        /// </summary>
        internal void ShowLicenseError()
        {
            Logger.Instance.WriteToEventViewer(Resources.InvalidLicense, EventSeverity.Error, 1);
            Logger.Instance.WriteToLogFile(Resources.InvalidLicense, EventSeverity.Error);
            ShowInConsole(Resources.InvalidLicenseMessage, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Connect flow: a cancelled dialog or a failed load both end in the Connect-only state;
        /// only a confirmed dialog followed by a successful load keeps the rebuilt actions.
        /// </summary>
        private void UpdateChildNodes(AsyncStatus status)
        {
            var connectForm = HiddenTableForms.Create("ConfigurationPointForm");
            if (SnapIn.Console.ShowDialog(connectForm) == DialogResult.OK)
            {
                if (UpdateNodes(status))
                {
                    return;
                }
            }

            Close();
        }

        void ApplyGeneralSettings()
        {
            // GetGlobalConfig returns an object: a GlobalConfig on success, anything else is shown
            // to the user as text.
            var response = ConfigurationPointProxy.ClientProxy.GetGlobalConfig(true);

            if (!(response is GlobalConfig))
            {
                ShowInConsole(response.ToString(), MessageBoxIcon.Exclamation);
                return;
            }

            var license = ConfigurationPointProxy.ClientProxy.GetLicenseInfo(Resources.XTBLicenseAdvancedCampaign);

            // The settings dialog needs the license's sites unit; without a license, a unit list,
            // or a unit with that name, the user is told there is no site license.
            if (license == null || license.LicenseUnits == null ||
                !license.LicenseUnits.Any(unit => unit.Name == Resources.SitesLicenseUnitName))
            {
                ShowInConsole(Resources.NoSiteLicense, MessageBoxIcon.Exclamation);
                return;
            }

            // The first unit named for sites gives the licensed quantity that limits how many
            // sites the form allows.
            var maxSites = license.LicenseUnits.First(unit => unit.Name == Resources.SitesLicenseUnitName).QuantityLicensed;
            var globalConfig = (GlobalConfig)response;
            // Users without ModifyGlobalConfig can open the settings but only in read-only mode.
            var readOnly = !ConfigurationPointProxy.ClientProxy.GlobalPermissions.Contains(GlobalPermission.ModifyGlobalConfig);

            var settingsForm = new SiteSettingsForm(globalConfig, maxSites, readOnly);

            if (SnapIn.Console.ShowDialog(settingsForm) == DialogResult.OK)
            {
                var globalConfiguration = settingsForm.ConfigData;
                var message = ConfigurationPointProxy.ClientProxy.SetGlobalConfig(globalConfiguration);

                // Any non-empty reply from the save is shown as a warning; a null reply also
                // differs from Empty and displays the generic error text.
                if (message != string.Empty)
                {
                    ShowInConsole(message, MessageBoxIcon.Exclamation);
                }

            }
        }




        void ApplySecuritySettings()
        {
            var response = ConfigurationPointProxy.ClientProxy.GetGlobalConfig(true);

            // Here a string response is the error case; any other response is cast to
            // GlobalConfig.
            if (response is string)
            {
                ShowInConsole(response.ToString(), MessageBoxIcon.Exclamation);
                return;
            }

            var globalConfig = (GlobalConfig)response;

            // Security settings missing from the configuration are reported instead of opening an
            // empty form.
            if (globalConfig.Security == null)
            {
                ShowInConsole(Resources.EmptyGlobalSecuritySettings, MessageBoxIcon.Exclamation);
                return;
            }

            // Editing is allowed only with ModifyPermissions; otherwise the form opens read-only.
            var readOnly = !ConfigurationPointProxy.ClientProxy.GlobalPermissions.Contains(GlobalPermission.ModifyPermissions);
            var securityForm = new SecurityPermissionsForm(globalConfig.Security, readOnly);

            if (SnapIn.Console.ShowDialog(securityForm) == DialogResult.OK)
            {
                GlobalSecurityConfiguration globalSecurity = securityForm.SecurityConfig;
                var message = ConfigurationPointProxy.ClientProxy.SetGlobalSecurity(globalSecurity);

                if (message != string.Empty)
                {
                    ShowInConsole(message, MessageBoxIcon.Exclamation);
                }
            }
        }

        void ShowClientInformation(string filter = "")
        {
            // Connected-client information requires a validated advanced campaign license.
            if (!ConfigurationPointProxy.ClientProxy.IsLicenseValidated(Resources.XTBLicenseAdvancedCampaign))
            {
                ShowLicenseError();
                return;
            }

            IEnumerable<ClientInfo> sites = ConfigurationPointProxy.ClientProxy.GetConnectedAgents(filter);

            if (sites != null)
            {
                // A returned entry of type Error carries its message in UserName; that message is
                // shown and the client form is skipped.
                var site = sites.FirstOrDefault(i => i.ClientType == ClientType.Error);

                if (site != null)
                {
                    ShowInConsole(site.UserName, MessageBoxIcon.Information);
                    sites = null;
                }
            }

            // The client form opens only when the agent list came back and held no Error entry.
            if (sites != null)
            {
                var clientInfoForm = HiddenTableForms.Create("ClientInfoForm");
                SnapIn.Console.ShowDialog(clientInfoForm);
            }
        }

        /// <summary>
        /// Returns true only when the licensing dialog closes with OK; a missing local license
        /// configuration ends it early with a reinstall message and false.
        /// </summary>
        bool RenewEvaluation()
        {
            Logger.Instance.WriteToLogFile(Resources.RenewLicenseStarted, EventSeverity.Information);

            var licenseManager = new LicenseManager();

            if (licenseManager.GetLicenseInfo(Resources.XTBLicenseAdvancedCampaign) == null)
            {
                ShowInConsole(Resources.InvalidProductConfigurationPleaseReinstall, MessageBoxIcon.Exclamation);
                return false;
            }

            Logger.Instance.WriteToLogFile(string.Format(Resources.RenewLicenseFound, Resources.XTBLicenseAdvancedCampaign), EventSeverity.Information);

            var userInteraction = new MmcUserInteraction(SnapIn.Console, LocalizedResources.PRODUCT_NAME, Resources.ProductIcon);

            Logger.Instance.WriteToLogFile(Resources.RenewLicenseInteractionCreated, EventSeverity.Information);

            // Without the SetLicense permission the licensing dialog opens read-only.
            var readOnly = !ConfigurationPointProxy.ClientProxy.GlobalPermissions.Contains(GlobalPermission.SetLicense);

            Logger.Instance.WriteToLogFile(string.Format(Resources.RenewLicenseReadOnly, readOnly), EventSeverity.Information);

            var renewLicense = new LicensingForm(licenseManager, _productInfo, userInteraction, readOnly);
            Logger.Instance.WriteToLogFile(Resources.RenewLicenseFormCreated, EventSeverity.Information);

            // Each step before this one is logged at information level, so the log shows how far
            // the renewal got before the dialog opened.
            var result = SnapIn.Console.ShowDialog(renewLicense);

            return result == DialogResult.OK;
        }
        #endregion
    }
}
