/*
 * Hosts an Outlook ribbon tab where the signed-in Windows user can preview, configure and
 * unconfigure e-mail signatures served by a remote signature service, and edit the personal
 * attribute values those signatures fill in. At add-in start-up, OutlookAddInClientAddinInitialize
 * loads settings and prepares the shared UnifiedSignatureClient singleton.
 * OutlookAddInClientAddinStartupComplete then checks both service connections, subscribes to
 * change events and fills the drop-down through RefreshAvailableSignatures. Choosing a drop-down
 * entry sets _selectedUnifiedSignatureClientEMailSignature and the status labels, which Preview
 * and Configure then rely on. Both build the user's signature through ConstructUserEmailSignature,
 * which merges preloaded, saved and default attribute values in _customDictionary and may open the
 * user details form or start a reconnect instead. Reconnect reruns the two start-up steps on a new
 * thread, and a connection-change event from the client also triggers it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using System.Security.Permissions;
using System.IO;
using System.Web;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Forms.Forms;
using LordeTro.Forms.Models;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.OutlookAddIn.Classes;
using LordeTro.UnifiedSignature.OutlookAddIn.Properties;


namespace LordeTro.UnifiedSignature.OutlookAddIn.Client
{
    /// <summary>
    /// The Guid and ProgId give the add-in module a fixed COM identity, which COM registration and
    /// Office use to find and load it. The permission demand requires full trust from callers.
    /// </summary>
    [Guid("8FD7DB27-114C-4A35-9BBC-094622FA8FA1")]
    [ProgId("LordeTro.UnifiedSignature.OutlookAddIn.Client.OutlookAddInClient")]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class OutlookAddInClient : ADXAddinModule
    {
        #region Fields

        /// <summary>
        /// This is the Win32 edit-control message that sets grey cue text, which an empty text box
        /// shows. It is sent through SendMessage with wParam 0, so the cue disappears once the box
        /// has focus.
        /// </summary>
        private const int EmSetcuebanner = 0x1501;
        /// <summary>
        /// Reused as the add-in name, description, property-page title, logger product name and
        /// dialog title, so the same text appears everywhere.
        /// </summary>
        private const string ProductName = "U-BTech's Unified Signature Service Microsoft Outlook Add-In";
        /// <summary>
        /// Shows warnings from the Configure handler. The About dialog builds its own instance with
        /// the product name instead of using this one.
        /// </summary>
        private readonly FormsUserInteraction _formsUserInteraction = new FormsUserInteraction(false);
        /// <summary>
        /// The published signatures meant for this user, in the drop-down's order. The drop-down
        /// handler indexes into this list.
        /// </summary>
        private List<EMailSignature> _eMailSignatures;
        /// <summary>
        /// The client-side record for the signature picked in the drop-down. It is matched by item
        /// id, and it is null when the service has no client record for that id. Configure, Preview
        /// and ConstructUserEmailSignature all read it.
        /// </summary>
        private UnifiedSignatureClientEMailSignature _selectedUnifiedSignatureClientEMailSignature;
        /// <summary>
        /// The working set of user attribute values, keyed by placeholder. At start-up it is
        /// restored from saved settings. It is replaced by the service's attribute layout whenever
        /// that layout changes, filled while a signature is built, and replaced by the user details
        /// form's result, which is then saved back to settings.
        /// </summary>
        private DataSourceUserAttributes _customDictionary = new DataSourceUserAttributes();
        /// <summary>
        /// The shared client singleton, set in OutlookAddInClientAddinInitialize. Every service
        /// call in this class goes through its UnifiedSignatureClientActions, so handlers that run
        /// before initialization have nothing to call.
        /// </summary>
        private UnifiedSignatureClient _unifiedSignatureClient;
        /// <summary>
        /// Client-side configuration records from the service. The drop-down handler searches them
        /// by item id to find the record that matches the chosen published signature.
        /// </summary>
        private List<UnifiedSignatureClientEMailSignature> _unifiedSignatureClientEMailSignatures;

        /// <summary>
        /// Owns every ribbon component created in InitializeComponent, so disposing it in Dispose
        /// releases them all together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Ribbon controls built by InitializeComponent. Each box pairs a disabled icon button with
        /// a caption label and a "Current" label that the handlers rewrite, using "N/A" when
        /// nothing is known.
        /// </summary>
        private ADXRibbonTab adxRibbonTabOutlookAddIn;
        private ADXRibbonGroup adxRibbonGroupEMailSignaturePreview;
        private ADXRibbonButton adxRibbonButtonPreview;
        private ADXRibbonButton adxRibbonButtonConfigure;
        private ADXRibbonButton adxRibbonButtonAbout;
        private ADXRibbonLabel adxRibbonLabelServiceStatus;
        private ADXRibbonLabel adxRibbonLabelUserName;
        private ADXRibbonGroup adxRibbonGroupServiceStatus;
        private ADXRibbonGroup adxRibbonGroupAbout;
        private ADXRibbonGroup adxRibbonGroupEMailSignatureConfiguration;
        private ADXRibbonDropDown adxRibbonDropDownEmailSignaturesPreview;
        private ADXRibbonSeparator adxRibbonSeparatorPreview;
        private ADXRibbonSeparator adxRibbonSeparatorConfigure;
        private ADXRibbonBox adxRibbonBoxUserName;
        private ADXRibbonButton adxRibbonButtonUserName;
        private ADXRibbonBox adxRibbonBoxServiceStatus;
        private ADXRibbonButton adxRibbonButtonServiceStatus;
        private ADXRibbonLabel adxRibbonLabelUserNameCurrent;
        private ADXRibbonLabel adxRibbonLabelServiceStatusCurrent;
        private ADXRibbonBox adxRibbonBoxGroupPolicy;
        private ADXRibbonButton adxRibbonButtonGroupPolicy;
        private ADXRibbonLabel adxRibbonLabelGroupPolicy;
        private ADXRibbonLabel adxRibbonLabelGroupPolicyCurrent;
        private ADXRibbonBox adxRibbonBoxEMailSignatureSize;
        private ADXRibbonLabel adxRibbonLabelEMailSignatureSize;
        private ADXRibbonLabel adxRibbonLabelEMailSignatureSizeCurrent;
        private ADXRibbonBox adxRibbonBoxEMailSignatureLanguage;
        private ADXRibbonLabel adxRibbonLabelEMailSignatureLanguage;
        private ADXRibbonLabel adxRibbonLabelEMailSignatureLanguageCurrent;
        private ADXRibbonBox adxRibbonBoxEMailSignatureDownloaded;
        private ADXRibbonLabel adxRibbonLabelEMailSignatureDownloaded;
        private ADXRibbonLabel adxRibbonLabelEMailSignatureDownloadedCurrent;
        private ADXRibbonBox adxRibbonBoxEMailSignatureConfigured;
        private ADXRibbonLabel adxRibbonLabelEMailSignatureConfigured;
        private ADXRibbonLabel adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent;
        private ADXRibbonButton adxRibbonButtonEMailSignatureSize;
        private ADXRibbonButton adxRibbonButtonEMailSignatureLanguage;
        private ADXRibbonButton adxRibbonButtonEMailSignatureDownloaded;
        private ADXRibbonButton adxRibbonButtonadxRibbonLabelEMailSignatureConfigured;
        private ADXRibbonBox adxRibbonBoxEmailSignaturesConfigure;
        private ADXRibbonButton adxRibbonButtonEmailSignaturesConfigure;
        private ADXRibbonLabel adxRibbonLabelEmailSignaturesConfigure;
        private ADXRibbonLabel adxRibbonLabelEmailSignaturesConfigureCurrent;
        private ADXRibbonGroup adxRibbonGroupUserDetails;
        private ADXRibbonButton adxRibbonButtonUserDetails;
        private ADXRibbonSeparator adxRibbonSeparatorService;
        private ADXRibbonButton adxRibbonButtonReconnect;

        #endregion Fields

        #region Windows API imports

        /// <summary>
        /// Declares user32 SendMessage with the string parameter marshaled as a UTF-16 pointer.
        /// This lets a .NET string be passed directly as the cue text for EM_SETCUEBANNER.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        #endregion Windows API imports

        #region Constructor (1)

        /// <summary>
        /// Runs when Office creates the add-in through COM.
        /// </summary>
        public OutlookAddInClient()
        {
            //Enables visual styles for the Windows Forms
            Application.EnableVisualStyles();
            // Visual styles are enabled before any component is built, so the dialogs this add-in
            // shows later use themed Windows controls.
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gives other code the running add-in module. The value is null if the ADX base instance
        /// is not of this type.
        /// </summary>
        public static OutlookAddInClient CurrentInstance
        {
            get
            {
                // The as-cast returns null instead of throwing when the current module is a
                // different type.
                return ADXAddinModule.CurrentInstance as OutlookAddInClient;
            }
        }

        /// <summary>
        /// The Outlook application object that hosts the add-in. Handlers use it to get the active
        /// window that owns their dialogs.
        /// </summary>
        public Microsoft.Office.Interop.Outlook._Application OutlookApp
        {
            get
            {
                // The cast yields null if the host is not Outlook. That case does not arise here,
                // because SupportedApps limits the add-in to Outlook.
                return HostApplication as Microsoft.Office.Interop.Outlook._Application;
            }
        }

        #endregion Properties

        #region Methods

        #region Overridden methods

        /// <summary>
        /// The ADX framework calls this to get the container for designer components. It returns
        /// the one InitializeComponent filled, or creates a new one if none exists yet.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }

            return components;
        }

        #endregion Overridden methods

        /// <summary>
        /// COM registration of the assembly calls this, and it hands the type to ADX for Office
        /// add-in registration. RegisterForAllUsers, set in InitializeComponent, makes that
        /// registration machine-wide.
        /// </summary>
        [ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            // ADXRegister writes the registration that Office reads to discover and load the
            // add-in.
            ADXRegister(t);
        }

        /// <summary>
        /// The counterpart of AddinRegister, run when the assembly is unregistered from COM.
        /// </summary>
        [ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            // Removes the add-in registration so Office no longer loads it.
            ADXUnregister(t);
        }
        
        //释放资源
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal are the container and its ribbon components released. The
            // base module is disposed in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            adxRibbonTabOutlookAddIn = new ADXRibbonTab(components);
            adxRibbonGroupEMailSignaturePreview = new ADXRibbonGroup(components);
            adxRibbonButtonPreview = new ADXRibbonButton(components);
            adxRibbonSeparatorPreview = new ADXRibbonSeparator(components);
            adxRibbonDropDownEmailSignaturesPreview = new ADXRibbonDropDown(components);
            adxRibbonBoxEMailSignatureSize = new ADXRibbonBox(components);
            adxRibbonButtonEMailSignatureSize = new ADXRibbonButton(components);
            adxRibbonLabelEMailSignatureSize = new ADXRibbonLabel(components);
            adxRibbonLabelEMailSignatureSizeCurrent = new ADXRibbonLabel(components);
            adxRibbonBoxEMailSignatureLanguage = new ADXRibbonBox(components);
            adxRibbonButtonEMailSignatureLanguage = new ADXRibbonButton(components);
            adxRibbonLabelEMailSignatureLanguage = new ADXRibbonLabel(components);
            adxRibbonLabelEMailSignatureLanguageCurrent = new ADXRibbonLabel(components);
            adxRibbonGroupEMailSignatureConfiguration = new ADXRibbonGroup(components);
            adxRibbonButtonConfigure = new ADXRibbonButton(components);
            adxRibbonSeparatorConfigure = new ADXRibbonSeparator(components);
            adxRibbonBoxEmailSignaturesConfigure = new ADXRibbonBox(components);
            adxRibbonButtonEmailSignaturesConfigure = new ADXRibbonButton(components);
            adxRibbonLabelEmailSignaturesConfigure = new ADXRibbonLabel(components);
            adxRibbonLabelEmailSignaturesConfigureCurrent = new ADXRibbonLabel(components);
            adxRibbonBoxEMailSignatureDownloaded = new ADXRibbonBox(components);
            adxRibbonButtonEMailSignatureDownloaded = new ADXRibbonButton(components);
            adxRibbonLabelEMailSignatureDownloaded = new ADXRibbonLabel(components);
            adxRibbonLabelEMailSignatureDownloadedCurrent = new ADXRibbonLabel(components);
            adxRibbonBoxEMailSignatureConfigured = new ADXRibbonBox(components);
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured = new ADXRibbonButton(components);
            adxRibbonLabelEMailSignatureConfigured = new ADXRibbonLabel(components);
            adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent = new ADXRibbonLabel(components);
            adxRibbonGroupServiceStatus = new ADXRibbonGroup(components);
            adxRibbonBoxUserName = new ADXRibbonBox(components);
            adxRibbonButtonUserName = new ADXRibbonButton(components);
            adxRibbonLabelUserName = new ADXRibbonLabel(components);
            adxRibbonLabelUserNameCurrent = new ADXRibbonLabel(components);
            adxRibbonBoxServiceStatus = new ADXRibbonBox(components);
            adxRibbonButtonServiceStatus = new ADXRibbonButton(components);
            adxRibbonLabelServiceStatus = new ADXRibbonLabel(components);
            adxRibbonLabelServiceStatusCurrent = new ADXRibbonLabel(components);
            adxRibbonBoxGroupPolicy = new ADXRibbonBox(components);
            adxRibbonButtonGroupPolicy = new ADXRibbonButton(components);
            adxRibbonLabelGroupPolicy = new ADXRibbonLabel(components);
            adxRibbonLabelGroupPolicyCurrent = new ADXRibbonLabel(components);
            adxRibbonSeparatorService = new ADXRibbonSeparator(components);
            adxRibbonButtonReconnect = new ADXRibbonButton(components);
            adxRibbonGroupUserDetails = new ADXRibbonGroup(components);
            adxRibbonButtonUserDetails = new ADXRibbonButton(components);
            adxRibbonGroupAbout = new ADXRibbonGroup(components);
            adxRibbonButtonAbout = new ADXRibbonButton(components);
            // 
            // adxRibbonTabOutlookAddIn
            // 
            adxRibbonTabOutlookAddIn.Caption = "OneSign";
            adxRibbonTabOutlookAddIn.Controls.Add(adxRibbonGroupEMailSignaturePreview);
            adxRibbonTabOutlookAddIn.Controls.Add(adxRibbonGroupEMailSignatureConfiguration);
            adxRibbonTabOutlookAddIn.Controls.Add(adxRibbonGroupServiceStatus);
            adxRibbonTabOutlookAddIn.Controls.Add(adxRibbonGroupUserDetails);
            adxRibbonTabOutlookAddIn.Controls.Add(adxRibbonGroupAbout);
            adxRibbonTabOutlookAddIn.Id = "adxRibbonTab_d9ed5b7fe4bb449fa113961619c341bf";
            adxRibbonTabOutlookAddIn.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonGroupEMailSignaturePreview
            // 
            adxRibbonGroupEMailSignaturePreview.Caption = "E-Mail Signature Preview";
            adxRibbonGroupEMailSignaturePreview.Controls.Add(adxRibbonButtonPreview);
            adxRibbonGroupEMailSignaturePreview.Controls.Add(adxRibbonSeparatorPreview);
            adxRibbonGroupEMailSignaturePreview.Controls.Add(adxRibbonDropDownEmailSignaturesPreview);
            adxRibbonGroupEMailSignaturePreview.Controls.Add(adxRibbonBoxEMailSignatureSize);
            adxRibbonGroupEMailSignaturePreview.Controls.Add(adxRibbonBoxEMailSignatureLanguage);
            adxRibbonGroupEMailSignaturePreview.Id = "adxRibbonGroup_e3b3ff0fa87b441e919e5a529c5bf504";
            adxRibbonGroupEMailSignaturePreview.ImageTransparentColor = Color.Transparent;
            adxRibbonGroupEMailSignaturePreview.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonPreview
            // 
            adxRibbonButtonPreview.Caption = "Preview";
            adxRibbonButtonPreview.Description = "Preview";
            adxRibbonButtonPreview.Enabled = false;
            adxRibbonButtonPreview.Id = "adxRibbonButton_0126b3df2af648c2a17fe8966638a005";
            adxRibbonButtonPreview.ImageMso = "WebPagePreview";
            adxRibbonButtonPreview.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonPreview.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonPreview.ScreenTip = "Preview the selected E-Mail Signature";
            adxRibbonButtonPreview.ShowCaption = false;
            adxRibbonButtonPreview.Size = ADXRibbonXControlSize.Large;
            adxRibbonButtonPreview.SuperTip = "Preview the selected E-Mail Signature";
            adxRibbonButtonPreview.OnClick += new ADXRibbonOnAction_EventHandler(AdxRibbonButtonPreviewOnClick);
            // 
            // adxRibbonSeparatorPreview
            // 
            adxRibbonSeparatorPreview.Id = "adxRibbonSeparator_29e0a0aac87a4772b6bffbe5d5a70933";
            adxRibbonSeparatorPreview.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonDropDownEmailSignaturesPreview
            // 
            adxRibbonDropDownEmailSignaturesPreview.Caption = "E-Mail Signature to Preview:";
            adxRibbonDropDownEmailSignaturesPreview.Enabled = false;
            adxRibbonDropDownEmailSignaturesPreview.Id = "adxRibbonDropDown_a438cde819714f5290ab6597b18194e1";
            adxRibbonDropDownEmailSignaturesPreview.ImageMso = "WebPagePreview";
            adxRibbonDropDownEmailSignaturesPreview.ImageTransparentColor = Color.Transparent;
            adxRibbonDropDownEmailSignaturesPreview.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonDropDownEmailSignaturesPreview.OnAction += new ADXRibbonOnActionSelected_EventHandler(AdxRibbonDropDownEmailSignaturesPreviewOnAction);
            // 
            // adxRibbonBoxEMailSignatureSize
            // 
            adxRibbonBoxEMailSignatureSize.Controls.Add(adxRibbonButtonEMailSignatureSize);
            adxRibbonBoxEMailSignatureSize.Controls.Add(adxRibbonLabelEMailSignatureSize);
            adxRibbonBoxEMailSignatureSize.Controls.Add(adxRibbonLabelEMailSignatureSizeCurrent);
            adxRibbonBoxEMailSignatureSize.Id = "adxRibbonBox_46f7ded5e6a24e7293cfd1decdab250b";
            adxRibbonBoxEMailSignatureSize.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonEMailSignatureSize
            // 
            adxRibbonButtonEMailSignatureSize.Caption = "adxRibbonButtonEMailSignatureSize";
            adxRibbonButtonEMailSignatureSize.Enabled = false;
            adxRibbonButtonEMailSignatureSize.Id = "adxRibbonButton_a988371ca9a94c209a16b86acdf8bbf4";
            adxRibbonButtonEMailSignatureSize.ImageMso = "AutoSum";
            adxRibbonButtonEMailSignatureSize.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonEMailSignatureSize.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonEMailSignatureSize.ShowCaption = false;
            // 
            // adxRibbonLabelEMailSignatureSize
            // 
            adxRibbonLabelEMailSignatureSize.Caption = "E-Mail Signature Size:";
            adxRibbonLabelEMailSignatureSize.Id = "adxRibbonLabel_431c518c702f4e518b5fe9ff3a6cd3b9";
            adxRibbonLabelEMailSignatureSize.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabelEMailSignatureSizeCurrent
            // 
            adxRibbonLabelEMailSignatureSizeCurrent.Caption = "N/A";
            adxRibbonLabelEMailSignatureSizeCurrent.Id = "adxRibbonLabel_c269c34ebb524d16b202af3d8fda8796";
            adxRibbonLabelEMailSignatureSizeCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonBoxEMailSignatureLanguage
            // 
            adxRibbonBoxEMailSignatureLanguage.Controls.Add(adxRibbonButtonEMailSignatureLanguage);
            adxRibbonBoxEMailSignatureLanguage.Controls.Add(adxRibbonLabelEMailSignatureLanguage);
            adxRibbonBoxEMailSignatureLanguage.Controls.Add(adxRibbonLabelEMailSignatureLanguageCurrent);
            adxRibbonBoxEMailSignatureLanguage.Id = "adxRibbonBox_d4694a19cea64b8fad628302a41f864c";
            adxRibbonBoxEMailSignatureLanguage.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonEMailSignatureLanguage
            // 
            adxRibbonButtonEMailSignatureLanguage.Caption = "adxRibbonButtonEMailSignatureLanguage";
            adxRibbonButtonEMailSignatureLanguage.Enabled = false;
            adxRibbonButtonEMailSignatureLanguage.Id = "adxRibbonButton_2f5ad61ba450497ea94e1e2be3ad9b9e";
            adxRibbonButtonEMailSignatureLanguage.ImageMso = "A";
            adxRibbonButtonEMailSignatureLanguage.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonEMailSignatureLanguage.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonEMailSignatureLanguage.ShowCaption = false;
            // 
            // adxRibbonLabelEMailSignatureLanguage
            // 
            adxRibbonLabelEMailSignatureLanguage.Caption = "E-Mail Signature Language:";
            adxRibbonLabelEMailSignatureLanguage.Id = "adxRibbonLabel_e9e9da5799a84998b72c4a3610078b14";
            adxRibbonLabelEMailSignatureLanguage.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabelEMailSignatureLanguageCurrent
            // 
            adxRibbonLabelEMailSignatureLanguageCurrent.Caption = "N/A";
            adxRibbonLabelEMailSignatureLanguageCurrent.Id = "adxRibbonLabel_9222b2f3c995452085641cd6e4cc8db5";
            adxRibbonLabelEMailSignatureLanguageCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonGroupEMailSignatureConfiguration
            // 
            adxRibbonGroupEMailSignatureConfiguration.Caption = "E-Mail Signature Configuration";
            adxRibbonGroupEMailSignatureConfiguration.Controls.Add(adxRibbonButtonConfigure);
            adxRibbonGroupEMailSignatureConfiguration.Controls.Add(adxRibbonSeparatorConfigure);
            adxRibbonGroupEMailSignatureConfiguration.Controls.Add(adxRibbonBoxEmailSignaturesConfigure);
            adxRibbonGroupEMailSignatureConfiguration.Controls.Add(adxRibbonBoxEMailSignatureDownloaded);
            adxRibbonGroupEMailSignatureConfiguration.Controls.Add(adxRibbonBoxEMailSignatureConfigured);
            adxRibbonGroupEMailSignatureConfiguration.Id = "adxRibbonGroup_2be93963ed8b47749f54dfdd183e918c";
            adxRibbonGroupEMailSignatureConfiguration.ImageTransparentColor = Color.Transparent;
            adxRibbonGroupEMailSignatureConfiguration.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonConfigure
            // 
            adxRibbonButtonConfigure.Caption = "Configure";
            adxRibbonButtonConfigure.Description = "Configure";
            adxRibbonButtonConfigure.Enabled = false;
            adxRibbonButtonConfigure.Id = "adxRibbonButton_30bcf265086044f1a3f415ffe88d89e4";
            adxRibbonButtonConfigure.ImageMso = "DatabaseSetLogonSecurity";
            adxRibbonButtonConfigure.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonConfigure.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonConfigure.ScreenTip = "Configure the selected E-Mail Signature";
            adxRibbonButtonConfigure.ShowCaption = false;
            adxRibbonButtonConfigure.Size = ADXRibbonXControlSize.Large;
            adxRibbonButtonConfigure.SuperTip = "Configure the selected E-Mail Signature";
            adxRibbonButtonConfigure.OnClick += new ADXRibbonOnAction_EventHandler(AdxRibbonButtonConfigureOnClick);
            // 
            // adxRibbonSeparatorConfigure
            // 
            adxRibbonSeparatorConfigure.Id = "adxRibbonSeparator_16564f46849047e99235bbdc91f9ae3b";
            adxRibbonSeparatorConfigure.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonBoxEmailSignaturesConfigure
            // 
            adxRibbonBoxEmailSignaturesConfigure.Controls.Add(adxRibbonButtonEmailSignaturesConfigure);
            adxRibbonBoxEmailSignaturesConfigure.Controls.Add(adxRibbonLabelEmailSignaturesConfigure);
            adxRibbonBoxEmailSignaturesConfigure.Controls.Add(adxRibbonLabelEmailSignaturesConfigureCurrent);
            adxRibbonBoxEmailSignaturesConfigure.Id = "adxRibbonBox_4abf172480404a0088cb27a283c5040d";
            adxRibbonBoxEmailSignaturesConfigure.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonEmailSignaturesConfigure
            // 
            adxRibbonButtonEmailSignaturesConfigure.Caption = "adxRibbonButtonEmailSignaturesConfigure";
            adxRibbonButtonEmailSignaturesConfigure.Enabled = false;
            adxRibbonButtonEmailSignaturesConfigure.Id = "adxRibbonButton_c61ab2213aef42c48722c867f65d89c3";
            adxRibbonButtonEmailSignaturesConfigure.ImageMso = "DatabaseSetLogonSecurity";
            adxRibbonButtonEmailSignaturesConfigure.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonEmailSignaturesConfigure.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonEmailSignaturesConfigure.ShowCaption = false;
            // 
            // adxRibbonLabelEmailSignaturesConfigure
            // 
            adxRibbonLabelEmailSignaturesConfigure.Caption = "E-Mail Signature to Configure:";
            adxRibbonLabelEmailSignaturesConfigure.Id = "adxRibbonLabel_a324588ac78d479fbd207324c5469304";
            adxRibbonLabelEmailSignaturesConfigure.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabelEmailSignaturesConfigureCurrent
            // 
            adxRibbonLabelEmailSignaturesConfigureCurrent.Caption = "N/A";
            adxRibbonLabelEmailSignaturesConfigureCurrent.Id = "adxRibbonLabel_4a4cb61e32e6427f9a5dd5a0a6f07e6d";
            adxRibbonLabelEmailSignaturesConfigureCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonBoxEMailSignatureDownloaded
            // 
            adxRibbonBoxEMailSignatureDownloaded.Controls.Add(adxRibbonButtonEMailSignatureDownloaded);
            adxRibbonBoxEMailSignatureDownloaded.Controls.Add(adxRibbonLabelEMailSignatureDownloaded);
            adxRibbonBoxEMailSignatureDownloaded.Controls.Add(adxRibbonLabelEMailSignatureDownloadedCurrent);
            adxRibbonBoxEMailSignatureDownloaded.Id = "adxRibbonBox_9383cc35f7764887a5609cb505adedb0";
            adxRibbonBoxEMailSignatureDownloaded.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonEMailSignatureDownloaded
            // 
            adxRibbonButtonEMailSignatureDownloaded.Caption = "adxRibbonButtonEMailSignatureDownloaded";
            adxRibbonButtonEMailSignatureDownloaded.Enabled = false;
            adxRibbonButtonEMailSignatureDownloaded.Id = "adxRibbonButton_5bdf9b8a7ed74981b2c4dbe9667f3b3d";
            adxRibbonButtonEMailSignatureDownloaded.ImageMso = "HyperlinkOpenExcel";
            adxRibbonButtonEMailSignatureDownloaded.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonEMailSignatureDownloaded.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonEMailSignatureDownloaded.ShowCaption = false;
            // 
            // adxRibbonLabelEMailSignatureDownloaded
            // 
            adxRibbonLabelEMailSignatureDownloaded.Caption = "E-Mail Signature Downloaded:";
            adxRibbonLabelEMailSignatureDownloaded.Id = "adxRibbonLabel_8640eb703f8a44709e9b7e3052655bfa";
            adxRibbonLabelEMailSignatureDownloaded.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabelEMailSignatureDownloadedCurrent
            // 
            adxRibbonLabelEMailSignatureDownloadedCurrent.Caption = "N/A";
            adxRibbonLabelEMailSignatureDownloadedCurrent.Id = "adxRibbonLabel_08bfd90daffb40ee8770ce4339d61e2d";
            adxRibbonLabelEMailSignatureDownloadedCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonBoxEMailSignatureConfigured
            // 
            adxRibbonBoxEMailSignatureConfigured.Controls.Add(adxRibbonButtonadxRibbonLabelEMailSignatureConfigured);
            adxRibbonBoxEMailSignatureConfigured.Controls.Add(adxRibbonLabelEMailSignatureConfigured);
            adxRibbonBoxEMailSignatureConfigured.Controls.Add(adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent);
            adxRibbonBoxEMailSignatureConfigured.Id = "adxRibbonBox_dd09f1e6f69744ac8fe3d861f24dc420";
            adxRibbonBoxEMailSignatureConfigured.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonadxRibbonLabelEMailSignatureConfigured
            // 
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured.Caption = "adxRibbonButtonEMailSignatureConfigured";
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured.Enabled = false;
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured.Id = "adxRibbonButton_00707dc422014b75a0adbeb6ed98ab7a";
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured.ImageMso = "MarkTaskComplete";
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonadxRibbonLabelEMailSignatureConfigured.ShowCaption = false;
            // 
            // adxRibbonLabelEMailSignatureConfigured
            // 
            adxRibbonLabelEMailSignatureConfigured.Caption = "E-Mail Signature Configured:";
            adxRibbonLabelEMailSignatureConfigured.Id = "adxRibbonLabel_b18f2a707c7c4eff931188890abe7b58";
            adxRibbonLabelEMailSignatureConfigured.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent
            // 
            adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Caption = "N/A";
            adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Id = "adxRibbonLabel_b2689402b29c42c8a199c750e5309780";
            adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonGroupServiceStatus
            // 
            adxRibbonGroupServiceStatus.Caption = "Unified Signature Service";
            adxRibbonGroupServiceStatus.Controls.Add(adxRibbonBoxUserName);
            adxRibbonGroupServiceStatus.Controls.Add(adxRibbonBoxServiceStatus);
            adxRibbonGroupServiceStatus.Controls.Add(adxRibbonBoxGroupPolicy);
            adxRibbonGroupServiceStatus.Controls.Add(adxRibbonSeparatorService);
            adxRibbonGroupServiceStatus.Controls.Add(adxRibbonButtonReconnect);
            adxRibbonGroupServiceStatus.Id = "adxRibbonGroup_0e80e2e7a44a405a9ec03ae0bc077427";
            adxRibbonGroupServiceStatus.ImageTransparentColor = Color.Transparent;
            adxRibbonGroupServiceStatus.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonBoxUserName
            // 
            adxRibbonBoxUserName.Controls.Add(adxRibbonButtonUserName);
            adxRibbonBoxUserName.Controls.Add(adxRibbonLabelUserName);
            adxRibbonBoxUserName.Controls.Add(adxRibbonLabelUserNameCurrent);
            adxRibbonBoxUserName.Id = "adxRibbonBox_fb920ffa03c24cdd9bba96ce702ca138";
            adxRibbonBoxUserName.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonUserName
            // 
            adxRibbonButtonUserName.Caption = "adxRibbonButtonUserName";
            adxRibbonButtonUserName.Enabled = false;
            adxRibbonButtonUserName.Id = "adxRibbonButton_deece8f55b46427380360f343112f4fa";
            adxRibbonButtonUserName.ImageMso = "CondolatoryEvent";
            adxRibbonButtonUserName.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonUserName.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonUserName.ShowCaption = false;
            // 
            // adxRibbonLabelUserName
            // 
            adxRibbonLabelUserName.Caption = "Logged In User:";
            adxRibbonLabelUserName.Id = "adxRibbonLabel_62401204f4b34104b7a2d84ea00b67ed";
            adxRibbonLabelUserName.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabelUserNameCurrent
            // 
            adxRibbonLabelUserNameCurrent.Caption = "<Username>";
            adxRibbonLabelUserNameCurrent.Id = "adxRibbonLabel_da00e281a9d349ec83950ab4b608e5bc";
            adxRibbonLabelUserNameCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonLabelUserNameCurrent.ScreenTip = "The currently logged-in windows user";
            adxRibbonLabelUserNameCurrent.SuperTip = "The currently logged-in windows user";
            // 
            // adxRibbonBoxServiceStatus
            // 
            adxRibbonBoxServiceStatus.Controls.Add(adxRibbonButtonServiceStatus);
            adxRibbonBoxServiceStatus.Controls.Add(adxRibbonLabelServiceStatus);
            adxRibbonBoxServiceStatus.Controls.Add(adxRibbonLabelServiceStatusCurrent);
            adxRibbonBoxServiceStatus.Id = "adxRibbonBox_140d08ad03b14c5788286e8d956ebc40";
            adxRibbonBoxServiceStatus.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonServiceStatus
            // 
            adxRibbonButtonServiceStatus.Caption = "adxRibbonButtonServiceStatus";
            adxRibbonButtonServiceStatus.Enabled = false;
            adxRibbonButtonServiceStatus.Id = "adxRibbonButton_db58f5bae4c243e7b292f710b9fd630b";
            adxRibbonButtonServiceStatus.ImageMso = "DataSourceCatalogServerScript";
            adxRibbonButtonServiceStatus.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonServiceStatus.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonServiceStatus.ShowCaption = false;
            // 
            // adxRibbonLabelServiceStatus
            // 
            adxRibbonLabelServiceStatus.Caption = "Service Status:";
            adxRibbonLabelServiceStatus.Id = "adxRibbonLabel_8c673f3da6464f098a3ec27cd8d637aa";
            adxRibbonLabelServiceStatus.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabelServiceStatusCurrent
            // 
            adxRibbonLabelServiceStatusCurrent.Caption = "N/A";
            adxRibbonLabelServiceStatusCurrent.Id = "adxRibbonLabel_4ce9b07aa06247f193f07866a89e374d";
            adxRibbonLabelServiceStatusCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonLabelServiceStatusCurrent.ScreenTip = "The current service status";
            adxRibbonLabelServiceStatusCurrent.SuperTip = "The current service status";
            // 
            // adxRibbonBoxGroupPolicy
            // 
            adxRibbonBoxGroupPolicy.Controls.Add(adxRibbonButtonGroupPolicy);
            adxRibbonBoxGroupPolicy.Controls.Add(adxRibbonLabelGroupPolicy);
            adxRibbonBoxGroupPolicy.Controls.Add(adxRibbonLabelGroupPolicyCurrent);
            adxRibbonBoxGroupPolicy.Id = "adxRibbonBox_56f19dafecfd4ec997717795dc3ece79";
            adxRibbonBoxGroupPolicy.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonGroupPolicy
            // 
            adxRibbonButtonGroupPolicy.Caption = "adxRibbonButtonGroupPolicy";
            adxRibbonButtonGroupPolicy.Enabled = false;
            adxRibbonButtonGroupPolicy.Id = "adxRibbonButton_37d09c4c6c294e0cb408c06e9fa8c150";
            adxRibbonButtonGroupPolicy.ImageMso = "DatabasePermissionsMenu";
            adxRibbonButtonGroupPolicy.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonGroupPolicy.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonGroupPolicy.ShowCaption = false;
            // 
            // adxRibbonLabelGroupPolicy
            // 
            adxRibbonLabelGroupPolicy.Caption = "Group Policy:";
            adxRibbonLabelGroupPolicy.Id = "adxRibbonLabel_05ab427698204c299d9caa361f3abcf7";
            adxRibbonLabelGroupPolicy.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonLabelGroupPolicyCurrent
            // 
            adxRibbonLabelGroupPolicyCurrent.Caption = "N/A";
            adxRibbonLabelGroupPolicyCurrent.Id = "adxRibbonLabel_0a5271e2e246431f9f4390f2563f2cf0";
            adxRibbonLabelGroupPolicyCurrent.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonLabelGroupPolicyCurrent.ScreenTip = "Group Policy Status";
            adxRibbonLabelGroupPolicyCurrent.SuperTip = "Group Policy Status";
            // 
            // adxRibbonSeparatorService
            // 
            adxRibbonSeparatorService.Id = "adxRibbonSeparator_edd3291c9388489c930ba0fe66ac86e0";
            adxRibbonSeparatorService.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonReconnect
            // 
            adxRibbonButtonReconnect.Caption = "Reconnect";
            adxRibbonButtonReconnect.Description = "Reconnect";
            adxRibbonButtonReconnect.Enabled = false;
            adxRibbonButtonReconnect.Id = "adxRibbonButton_32353f2bac524461932003327b7147e7";
            adxRibbonButtonReconnect.ImageMso = "RecurrenceEdit";
            adxRibbonButtonReconnect.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonReconnect.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonReconnect.ShowCaption = false;
            adxRibbonButtonReconnect.Size = ADXRibbonXControlSize.Large;
            adxRibbonButtonReconnect.OnClick += new ADXRibbonOnAction_EventHandler(AdxRibbonButtonReconnectOnClick);
            // 
            // adxRibbonGroupUserDetails
            // 
            adxRibbonGroupUserDetails.Caption = "Details";
            adxRibbonGroupUserDetails.Controls.Add(adxRibbonButtonUserDetails);
            adxRibbonGroupUserDetails.Id = "adxRibbonGroup_880aea8c857a439ead5ee3e3a4ed5858";
            adxRibbonGroupUserDetails.ImageTransparentColor = Color.Transparent;
            adxRibbonGroupUserDetails.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonUserDetails
            // 
            adxRibbonButtonUserDetails.Caption = "User Details";
            adxRibbonButtonUserDetails.Description = "User Details";
            adxRibbonButtonUserDetails.Enabled = false;
            adxRibbonButtonUserDetails.Id = "adxRibbonButton_cde06ec066934edfa7bd397c7cee9a67";
            adxRibbonButtonUserDetails.ImageMso = "AccessTableContacts";
            adxRibbonButtonUserDetails.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonUserDetails.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonUserDetails.ScreenTip = "Edit your user attributes and details.";
            adxRibbonButtonUserDetails.Size = ADXRibbonXControlSize.Large;
            adxRibbonButtonUserDetails.SuperTip = "Edit your user attributes and details.";
            adxRibbonButtonUserDetails.OnClick += new ADXRibbonOnAction_EventHandler(AdxRibbonButtonUserDetailsOnClick);
            // 
            // adxRibbonGroupAbout
            // 
            adxRibbonGroupAbout.Caption = "About";
            adxRibbonGroupAbout.Controls.Add(adxRibbonButtonAbout);
            adxRibbonGroupAbout.Id = "adxRibbonGroup_1b4df472275741d6abb39a13075b39bb";
            adxRibbonGroupAbout.ImageTransparentColor = Color.Transparent;
            adxRibbonGroupAbout.Ribbons = ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonButtonAbout
            // 
            adxRibbonButtonAbout.Caption = "About";
            adxRibbonButtonAbout.Description = "About       ";
            adxRibbonButtonAbout.Id = "adxRibbonButton_4aa5b8acc8fc4a66baddaf63bf9cd70b";
            adxRibbonButtonAbout.ImageMso = "Help";
            adxRibbonButtonAbout.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonAbout.Ribbons = ADXRibbons.msrOutlookExplorer;
            adxRibbonButtonAbout.ScreenTip = "About U-BTech's Unified Signature Service Microsoft Outlook Add-In";
            adxRibbonButtonAbout.ShowCaption = false;
            adxRibbonButtonAbout.Size = ADXRibbonXControlSize.Large;
            adxRibbonButtonAbout.SuperTip = "About U-BTech's Unified Signature Service Microsoft Outlook Add-In";
            adxRibbonButtonAbout.OnClick += new ADXRibbonOnAction_EventHandler(AdxRibbonButtonAboutOnClick);
            // 
            // OutlookAddInClient
            // 
            AddinName = ProductName;
            Description = ProductName;
            Namespace = "LordeTro.UnifiedSignature.OutlookAddIn.Client";
            PageTitle = ProductName;
            PageType = "LordeTro.UnifiedSignature.OutlookAddIn.Client.PropertyPageOutlookAddIn";
            RegisterForAllUsers = true;
            SupportedApps = ADXOfficeHostApp.ohaOutlook;
            AddinInitialize += new ADXEvents_EventHandler(OutlookAddInClientAddinInitialize);
            AddinStartupComplete += new ADXEvents_EventHandler(OutlookAddInClientAddinStartupComplete);
            AddinFinalize += new ADXEvents_EventHandler(OutlookAddInClientAddinFinalize);
            AddinBeginShutdown += new ADXEvents_EventHandler(OutlookAddInClientAddinBeginShutdown);
        }

        #endregion Component Designer generated code

        #region Private methods

        /// <summary>
        /// Opens the About dialog, modal to Outlook's active window, with the product name and the
        /// executing assembly's version. Any failure, including one that happens while building the
        /// dialog, is logged and not shown to the user.
        /// </summary>
        private void AdxRibbonButtonAboutOnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                string url = "http://www.signature-vendor.example";
                var about = new AboutForm(new ProductInfo(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, ProductName, string.Empty, string.Empty, null, string.Empty, url), new FormsUserInteraction(ProductName, false));
                // Wrapping Outlook's active window as the owner keeps the dialog above Outlook and
                // modal to it, not floating as a separate top-level window.
                var owner = new OutlookWin32Window(OutlookApp.ActiveWindow());
                about.ShowDialog(owner);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "AdxRibbonButtonAboutOnClick: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Toggles the selected signature between configured and unconfigured on this machine, then
        /// refreshes the list and reports the new state to the service. The signature must be
        /// valid, meant for this user and published, or a warning is shown or an exception is
        /// logged.
        /// </summary>
        private void AdxRibbonButtonConfigureOnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Checks the chosen client record before any service call. An invalid selection is
                // thrown so that the catch below logs it.
                if (!EMailSignature.IsValid(_selectedUnifiedSignatureClientEMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }

                // ShouldConfigureEmailSignatureForUser is the same test RefreshAvailableSignatures
                // uses to decide which entries to list. A false result shows a warning and ends
                // the click without changing anything.
                if (!_unifiedSignatureClient.UnifiedSignatureClientActions.ShouldConfigureEmailSignatureForUser(_selectedUnifiedSignatureClientEMailSignature, string.Empty))
                {
                    _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName, "Email Signature configuration cannot continue.\n\rThe selected Email Signature was assigned to the current user.", EventSeverity.Warning, false);
                    return;
                }

                if (!_selectedUnifiedSignatureClientEMailSignature.EMailSignatureIsPublished)
                {
                    _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName, "Email Signature configuration cannot continue.\n\rThe selected Email Signature was not published.", EventSeverity.Warning, false);
                    return;
                }

                // Disables the button and pumps messages so the disabled state is drawn before the
                // service calls run, which blocks repeated clicks while the call is in progress.
                adxRibbonButtonConfigure.Enabled = false;
                Application.DoEvents();

                // The current configured state decides the direction of the toggle. The button and
                // label captions are flipped to match the new state, so the next click undoes this
                // one.
                if (_selectedUnifiedSignatureClientEMailSignature.IsEmailSignatureConfigured)
                {
                    _unifiedSignatureClient.UnifiedSignatureClientActions.UnConfigureEmailSignature(_selectedUnifiedSignatureClientEMailSignature);
                    adxRibbonLabelEmailSignaturesConfigure.Caption = "E-Mail Signature to Configure:";
                    adxRibbonButtonConfigure.Caption = "Configure";
                }
                else
                {
                    // For configuration, the user's attribute values must be merged into the
                    // signature first. ConstructUserEmailSignature may instead start a reconnect
                    // or open the user details form, and in those cases the IsValid check below
                    // fails.
                    var eMailSignature = ConstructUserEmailSignature(sender);

                    if (!EMailSignature.IsValid(eMailSignature))
                    {
                        throw new Exception("Could not create an email signature for the currently logged-in user.\n\rPlease contact your administrator.");
                    }

                    _unifiedSignatureClient.UnifiedSignatureClientActions.ConfigureEMailSignature(eMailSignature);
                    adxRibbonLabelEmailSignaturesConfigure.Caption = "E-Mail Signature to UnConfigure:";
                    adxRibbonButtonConfigure.Caption = "UnConfigure";
                }

                // The configured state has changed, so the signature lists are reloaded from the
                // service before the labels are redrawn.
                RefreshAvailableSignatures();

                if (_eMailSignatures != null && _eMailSignatures.Count > 0)
                {
                    // Re-runs the drop-down handler at the position of the same item id in the
                    // freshly filtered list, so the Configured and Downloaded labels show the new
                    // state. If the id is no longer listed, FindIndex gives -1, indexing with it
                    // throws in the handler, and that handler's catch switches the UI to its
                    // disconnected state.
                    AdxRibbonDropDownEmailSignaturesPreviewOnAction(this, adxRibbonDropDownEmailSignaturesPreview, _selectedUnifiedSignatureClientEMailSignature.EMailSignatureName, _eMailSignatures.FindIndex(ems => ems.EMailSignatureItemId == _selectedUnifiedSignatureClientEMailSignature.EMailSignatureItemId));
                }

                // Reports the client as Active, together with its full list of configured
                // signatures, so the service's view matches this machine after the toggle.
                _unifiedSignatureClient.UnifiedSignatureClientActions.SendUnifiedSignatureServiceClientState(UnifiedSignatureServiceClientState.Active, _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredClientEmailSignaturesForService());
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "AdxRibbonButtonConfigureOnClick: ", EventSeverity.Error);
            }
            finally
            {
                // The button is re-enabled only under the same rule the drop-down handler uses.
                // Either the signature is not set to configure automatically, or the provider is
                // Database, ActiveDirectory, ActiveDirectoryPreloaded or Invalid.
                if (!_selectedUnifiedSignatureClientEMailSignature.EMailSignatureAutomaticallyConfigure || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Database || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectory || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectoryPreloaded || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Invalid)
                {
                    adxRibbonButtonConfigure.Enabled = true;
                }

                Application.DoEvents();
            }
        }

        /// <summary>
        /// Builds the user's personalised signature HTML and writes it to a uniquely named file
        /// under the temp folder. It then shows that file in a modal browser form and cleans out
        /// older preview files after the form closes.
        /// </summary>
        private void AdxRibbonButtonPreviewOnClick(object sender, IRibbonControl control, bool pressed)
        {
            // The folder sits under the user's temp path, in a subfolder named by this client
            // type's enum description, followed by "SignaturePreview". It is computed outside the
            // try block so the finally block can still clean it.
            var emailSignaturesPreviewPath = Path.Combine(Path.GetTempPath(), UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn.GetEnumDescription(), "SignaturePreview");

            try
            {
                adxRibbonButtonPreview.Enabled = false;
                Application.DoEvents();

                // CreateDirectory does nothing if the folder already exists, so repeated previews
                // reuse the same folder.
                Directory.CreateDirectory(emailSignaturesPreviewPath);

                if (string.IsNullOrEmpty(emailSignaturesPreviewPath) || !Directory.Exists(emailSignaturesPreviewPath))
                {
                    throw new Exception("Signatures Preview Directory could not be found or created..");
                }

                if (!EMailSignature.IsValid(_selectedUnifiedSignatureClientEMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }

                var eMailSignature = ConstructUserEmailSignature(sender);

                if (!EMailSignature.IsValid(eMailSignature))
                {
                    throw new Exception("Could not create an email signature for the currently logged-in user.\n\rPlease contact your administrator.");
                }

                var emailSignature = eMailSignature.EMailSignatureUserHtml;
                // The prepended style removes image borders and stops wrapping in tables, divs,
                // spans and paragraphs, so the preview keeps the signature's layout at any window
                // width.
                var outputHtml = "<style> img {border:none;} table,div,span,p {white-space: nowrap;}  </style>" + emailSignature;

                // A new GUID for each preview gives every click its own file, so a preview that is
                // still open is never overwritten.
                var randomGuid = Guid.NewGuid() + ".htm";
                var emailSignaturePreviewFilePathAndName = Path.Combine(emailSignaturesPreviewPath, randomGuid);

                // File.Create makes the file and its stream is closed at once. WriteAllText then
                // writes the HTML as UTF-16 with a byte-order mark, which the browser control
                // reads to pick the encoding.
                using (var fs = File.Create(emailSignaturePreviewFilePathAndName))
                {
                    fs.Close();
                    File.WriteAllText(emailSignaturePreviewFilePathAndName, outputHtml, System.Text.Encoding.Unicode);
                }

                var owner = new OutlookWin32Window(OutlookApp.ActiveWindow());

                using (var preview = new FrmPreview())
                {
                    preview.Text = string.Format("E-Mail Signature Preview: {0}, {1}", eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageName);
                    // The browser control loads the page from the local file through a file URI
                    // built from the absolute path.
                    preview.webBrowserPreview.Url = new Uri(emailSignaturePreviewFilePathAndName);
                    preview.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "AdxRibbonButtonPreviewOnClick: ", EventSeverity.Error);
            }
            finally
            {
                adxRibbonButtonPreview.Enabled = true;
                Application.DoEvents();
                // Asks the client to clear old preview files in this folder, passing a span of ten
                // minutes (0 days, 0 hours, 10 minutes, 0 seconds). This runs even when the
                // preview failed.
                _unifiedSignatureClient.UnifiedSignatureClientActions.CleanOldEmailSignatureFiles(emailSignaturesPreviewPath, new TimeSpan(0, 0, 10, 0), false);
            }
        }

        /// <summary>
        /// Produces the signature for the current user from the selected signature's item id. The
        /// user's attribute values are filled in for the current data-source provider. In three
        /// cases it returns an unfilled EMailSignature: no preloaded values, which starts a
        /// reconnect; input that fails validation, which opens the user details form; and no
        /// identity name. In each case callers detect the result with EMailSignature.IsValid.
        /// </summary>
        private EMailSignature ConstructUserEmailSignature(object sender)
        {
            var eMailSignature = new EMailSignature();

            // Provider type and attribute layout are re-read from the service on every call, so a
            // change made by an administrator is seen without restarting Outlook.
            _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType = _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceProviderType();
            _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes = _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceUserAttributes();

            // If the service's attribute layout differs in any compared property, the cached
            // values are replaced by the service's attributes, which drops the user's old entries
            // for the changed layout.
            if (!CompareUserDetailsDictionaries(_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes, _customDictionary))
            {
                _customDictionary = _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes;
            }

            Dictionary<string, PlaceHolderPreloadedValue> peMailSignaturePreloadedUserValues = null;

            // Preloaded values are requested only when a Windows identity is known and the
            // provider is not Invalid. Otherwise the dictionary stays null.
            if (_unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity != null && _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.Invalid)
            {
                peMailSignaturePreloadedUserValues = _unifiedSignatureClient.UnifiedSignatureClientActions.GetEmailSignaturePreloadedValuesForUser(_unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity.Name, _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType);
            }

            // With a valid provider but nothing preloaded, the connection or user lookup is
            // treated as broken. A reconnect is started and the empty signature is returned.
            if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.Invalid && (peMailSignaturePreloadedUserValues == null || peMailSignaturePreloadedUserValues.Count == 0))
            {
                AdxRibbonButtonReconnectOnClick(sender, adxRibbonButtonReconnect, true);
                return eMailSignature;
            }

            // Reloads settings so that values saved by the user details form, possibly in an
            // earlier call, are visible in CustomDictionaryClientSettings.
            Settings.Default.Reload();

            if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.Invalid && peMailSignaturePreloadedUserValues != null && peMailSignaturePreloadedUserValues.Count > 0)
            {
                // Each preloaded placeholder takes one value, in this order of priority: a
                // read-only placeholder takes the service's preloaded value, an editable one takes
                // the user's saved value, and otherwise it takes the attribute's default.
                foreach (string placeholder in peMailSignaturePreloadedUserValues.Keys)
                {
                    var defaultUserAttribute = _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderDefaultValue;

                    // A placeholder the service preloads but the cached dictionary lacks means the
                    // two are out of step. A reconnect is started and an exception reports the
                    // failure to the caller's catch.
                    if (!_customDictionary.ContainsKey(placeholder))
                    {
                        AdxRibbonButtonReconnectOnClick(sender, adxRibbonButtonReconnect, true);
                        throw new Exception("Could not create an email signature for the currently logged-in user.\n\rPlease contact your administrator.");
                    }

                    if (_customDictionary[placeholder].PlaceHolderIsReadOnly)
                    {
                        // Read-only values are HTML-encoded before they enter the signature HTML,
                        // so a value like "R&D" becomes "R&amp;D".
                        _customDictionary[placeholder].PlaceHolderValue = HttpUtility.HtmlEncode(peMailSignaturePreloadedUserValues[placeholder].PlaceHolderValue);
                    }
                    else if (Settings.Default.CustomDictionaryClientSettings.ContainsKey(placeholder))
                    {
                        _customDictionary[placeholder].PlaceHolderValue = Settings.Default.CustomDictionaryClientSettings[placeholder].PlaceHolderValue;
                    }
                    else
                    {
                        _customDictionary[placeholder].PlaceHolderValue = defaultUserAttribute;
                    }
                }

                // Flattens the attributes to placeholder-to-string pairs, which is the form that
                // both validation and the service call use.
                var simplifiedDictionary = SimplifyDataSourceUserAttributesDictionary(_customDictionary);

                // If any mandatory editable value is missing or malformed, the user details form
                // is opened so the user can fix it, and the empty signature is returned. Because
                // the Reconnect control is passed, the form's blink logic sees a sender other than
                // the User Details button.
                if (!ValidateUserInput(simplifiedDictionary))
                {
                    AdxRibbonButtonUserDetailsOnClick(sender, adxRibbonButtonReconnect, true);
                    return eMailSignature;
                }

                eMailSignature = _unifiedSignatureClient.UnifiedSignatureClientActions.GetEmailSignatureForUser(_selectedUnifiedSignatureClientEMailSignature.EMailSignatureItemId, _unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity.Name, _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType, simplifiedDictionary);
            }
            else if (_unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity != null && !string.IsNullOrEmpty(_unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity.Name))
            {
                eMailSignature = _unifiedSignatureClient.UnifiedSignatureClientActions.GetEmailSignatureForUser(_selectedUnifiedSignatureClientEMailSignature.EMailSignatureItemId, _unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity.Name, _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType, null);
            }

            return eMailSignature;
        }

        /// <summary>
        /// Clears the ribbon to its disconnected state and shows "Connecting...". It then reruns
        /// initialization and start-up on a new thread, so Outlook's UI thread is not blocked while
        /// the service is contacted.
        /// </summary>
        private void AdxRibbonButtonReconnectOnClick(object sender, IRibbonControl control, bool pressed)
        {
            UpdateUiDisconnected();
            adxRibbonButtonReconnect.Enabled = false;
            adxRibbonLabelServiceStatusCurrent.Caption = "Connecting...";
            // Pumps messages so the cleared labels and disabled button are drawn before the
            // background work starts.
            Application.DoEvents();

            var connectThread = new System.Threading.Thread(() =>
            {
                // The order matters: initialization sets up the client singleton and settings,
                // which start-up then uses. Start-up's finally block re-enables the Reconnect
                // button.
                OutlookAddInClientAddinInitialize(sender, new EventArgs());
                OutlookAddInClientAddinStartupComplete(sender, new EventArgs());
            });

            connectThread.Start();
        }

        /// <summary>
        /// Builds a form with one label and one text box per user attribute, fills each box from
        /// cached, preloaded or default values, and lets the user edit them. The resulting
        /// dictionary becomes _customDictionary and is saved to settings. It returns without
        /// showing anything when a valid provider has no preloaded values, or when there are no
        /// attributes at all.
        /// </summary>
        private void AdxRibbonButtonUserDetailsOnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType = _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceProviderType();
                _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes = _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceUserAttributes();

                // The same layout check as in ConstructUserEmailSignature: a changed attribute
                // layout replaces the cached values.
                if (!CompareUserDetailsDictionaries(_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes, _customDictionary))
                {
                    _customDictionary = _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes;
                }

                Dictionary<string, PlaceHolderPreloadedValue> peMailSignaturePreloadedUserValues = null;

                if (_unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity != null && _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.Invalid)
                {
                    peMailSignaturePreloadedUserValues = _unifiedSignatureClient.UnifiedSignatureClientActions.GetEmailSignaturePreloadedValuesForUser(_unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity.Name, _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType);
                }

                if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.Invalid && (peMailSignaturePreloadedUserValues == null || peMailSignaturePreloadedUserValues.Count == 0))
                {
                    return;
                }

                using (var frmUserDetails = new FrmUserDetails())
                {
                    int i = 0;
                    var textBoxes = new List<TextBox>();

                    // When preloaded values exist, rows follow the preloaded placeholders, and
                    // each row's editability comes from the preloaded entry. Otherwise rows follow
                    // the service's attribute list.
                    if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.Invalid && peMailSignaturePreloadedUserValues != null && peMailSignaturePreloadedUserValues.Count > 0)
                    {
                        foreach (string placeholder in peMailSignaturePreloadedUserValues.Keys)
                        {
                            var lblUserAttribute = AddUserAttributesLabel(placeholder, i);
                            var txtBoxUserAttribute = AddUserAttributesTextBox(placeholder, i, lblUserAttribute.TabIndex);
                            var defaultUserAttribute = _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderDefaultValue;

                            // For an editable cached entry, a non-blank cached value fills the
                            // box. A blank one leaves the box empty and shows the attribute's
                            // PlaceHolderValue as grey cue text.
                            if (_customDictionary.ContainsKey(placeholder) && !_customDictionary[placeholder].PlaceHolderIsReadOnly)
                            {
                                if (!string.IsNullOrWhiteSpace(_customDictionary[placeholder].PlaceHolderValue))
                                {
                                    txtBoxUserAttribute.Text = _customDictionary[placeholder].PlaceHolderValue;
                                }
                                else
                                {
                                    SendMessage(txtBoxUserAttribute.Handle, EmSetcuebanner, 0, _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderValue);
                                }
                            }
                            else if (!string.IsNullOrEmpty(peMailSignaturePreloadedUserValues[placeholder].PlaceHolderValue) && !string.IsNullOrWhiteSpace(peMailSignaturePreloadedUserValues[placeholder].PlaceHolderValue))
                            {
                                txtBoxUserAttribute.Text = peMailSignaturePreloadedUserValues[placeholder].PlaceHolderValue;
                            }
                            else if (!string.IsNullOrEmpty(defaultUserAttribute) && !string.IsNullOrWhiteSpace(defaultUserAttribute))
                            {
                                txtBoxUserAttribute.Text = defaultUserAttribute;
                            }
                            else
                            {
                                SendMessage(txtBoxUserAttribute.Handle, EmSetcuebanner, 0, _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderValue);
                            }

                            // A read-only preloaded value is shown but greyed out, so it cannot be
                            // edited.
                            txtBoxUserAttribute.Enabled = !peMailSignaturePreloadedUserValues[placeholder].PlaceHolderIsReadOnly;
                            frmUserDetails.Controls.Add(lblUserAttribute);
                            frmUserDetails.Controls.Add(txtBoxUserAttribute);
                            textBoxes.Add(txtBoxUserAttribute);
                            i++;
                        }
                    }
                    else
                    {
                        if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes == null || _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Count == 0)
                        {
                            return;
                        }

                        foreach (string placeholder in _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                        {
                            var lblUserAttribute = AddUserAttributesLabel(placeholder, i);
                            var txtBoxUserAttribute = AddUserAttributesTextBox(placeholder, i, lblUserAttribute.TabIndex);
                            var defaultUserAttribute = _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderDefaultValue;

                            // A cached value identical to its own placeholder name counts as
                            // unset, the same convention
                            // SimplifyDataSourceUserAttributesDictionary uses. For example, a
                            // value "Title" under key "Title" falls through to the default.
                            if (_customDictionary.ContainsKey(placeholder) && !string.IsNullOrEmpty(_customDictionary[placeholder].PlaceHolderValue) && !string.IsNullOrWhiteSpace(_customDictionary[placeholder].PlaceHolderValue) && string.CompareOrdinal(_customDictionary[placeholder].PlaceHolderValue, placeholder) != 0)
                            {
                                txtBoxUserAttribute.Text = _customDictionary[placeholder].PlaceHolderValue;
                            }
                            else if (!string.IsNullOrEmpty(defaultUserAttribute) && !string.IsNullOrWhiteSpace(defaultUserAttribute))
                            {
                                txtBoxUserAttribute.Text = defaultUserAttribute;
                            }
                            else
                            {
                                SendMessage(txtBoxUserAttribute.Handle, EmSetcuebanner, 0, _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderValue);
                            }

                            txtBoxUserAttribute.Enabled = !_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderIsReadOnly;
                            frmUserDetails.Controls.Add(lblUserAttribute);
                            frmUserDetails.Controls.Add(txtBoxUserAttribute);
                            textBoxes.Add(txtBoxUserAttribute);
                            i++;
                        }
                    }

                    var owner = new OutlookWin32Window(OutlookApp.ActiveWindow());
                    // The form receives the cached values, the service layout and the text boxes
                    // in row order, so it can write the edited text back by placeholder.
                    frmUserDetails.UserDetailsDictionary = _customDictionary;
                    frmUserDetails.DataSourceUserAttributes = _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes;
                    frmUserDetails.UserAttribuTextBoxes = textBoxes;
                    var button = sender as ADXRibbonButton;

                    // When the form is opened by any ribbon button other than User Details itself,
                    // the form is asked to blink on opening. This happens, for example, after
                    // input validation fails during a preview or configure.
                    if (button != null && string.CompareOrdinal(button.Id, "adxRibbonButton_cde06ec066934edfa7bd397c7cee9a67") != 0)
                    {
                        frmUserDetails.BlinkOnOpen = true;
                    }

                    // The form's result replaces the cache and is persisted at once, so the next
                    // ConstructUserEmailSignature call reads it after its Settings.Default.Reload.
                    _customDictionary = frmUserDetails.ShowUserDetails(owner);

                    Settings.Default.CustomDictionaryClientSettings = _customDictionary;
                    Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "AdxRibbonButtonUserDetailsOnClick: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Handles a drop-down choice, and is also called directly after start-up and after
        /// Configure. It fills the language, size and status labels for the signature at
        /// selectedIndex, sets _selectedUnifiedSignatureClientEMailSignature, and enables Preview
        /// and Configure when they apply. An invalid or absent entry resets every label to "N/A".
        /// </summary>
        private void AdxRibbonDropDownEmailSignaturesPreviewOnAction(object sender, IRibbonControl control, string selectedId, int selectedIndex)
        {
            try
            {
                if (_eMailSignatures != null && _eMailSignatures.Count > 0)
                {
                    // selectedIndex is a position in the filtered _eMailSignatures, which matches
                    // the drop-down order. An index outside the list throws, and the catch below
                    // switches the UI to its disconnected state.
                    if (EMailSignature.IsValid(_eMailSignatures[selectedIndex]))
                    {
                        adxRibbonButtonPreview.Enabled = true;
                        adxRibbonLabelEMailSignatureLanguageCurrent.Caption = _eMailSignatures[selectedIndex].EMailSignatureLanguage.EMailSignatueLanguageName;
                        // Converts the signature's total length into a readable file-size string
                        // for the Size label.
                        adxRibbonLabelEMailSignatureSizeCurrent.Caption = FileIo.ConvertFileSize(_eMailSignatures[selectedIndex].EMailSignatureTotalLength);
                        // Links the published signature to this client's configuration record by
                        // item id. The result is null if this client has no such record.
                        _selectedUnifiedSignatureClientEMailSignature = _unifiedSignatureClientEMailSignatures.FirstOrDefault(uscems => uscems.EMailSignatureItemId == _eMailSignatures[selectedIndex].EMailSignatureItemId);

                        if (_selectedUnifiedSignatureClientEMailSignature == null)
                        {
                            adxRibbonButtonConfigure.Enabled = false;
                            adxRibbonLabelEmailSignaturesConfigureCurrent.Caption = "N/A";
                            adxRibbonLabelEMailSignatureDownloadedCurrent.Caption = "N/A";
                            adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Caption = "N/A";
                            adxRibbonLabelGroupPolicyCurrent.Caption = "N/A";
                        }
                        else
                        {
                            adxRibbonLabelEmailSignaturesConfigureCurrent.Caption = _selectedUnifiedSignatureClientEMailSignature.EMailSignatureName;
                            adxRibbonLabelEMailSignatureDownloadedCurrent.Caption = _selectedUnifiedSignatureClientEMailSignature.IsEmailSignatureDownloaded.ToString();
                            adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Caption = _selectedUnifiedSignatureClientEMailSignature.IsEmailSignatureConfigured.ToString();
                            // The Group Policy label reads True only when the record lists at
                            // least one configuration group.
                            adxRibbonLabelGroupPolicyCurrent.Caption = (_selectedUnifiedSignatureClientEMailSignature.EMailSignatureConfigurationGroups != null && _selectedUnifiedSignatureClientEMailSignature.EMailSignatureConfigurationGroups.Count > 0).ToString();

                            // The captions follow the configured state, so the Configure button
                            // always offers the opposite action.
                            if (_selectedUnifiedSignatureClientEMailSignature.IsEmailSignatureConfigured)
                            {
                                adxRibbonLabelEmailSignaturesConfigure.Caption = "E-Mail Signature to UnConfigure:";
                                adxRibbonButtonConfigure.Caption = "UnConfigure";
                            }
                            else
                            {
                                adxRibbonLabelEmailSignaturesConfigure.Caption = "E-Mail Signature to Configure:";
                                adxRibbonButtonConfigure.Caption = "Configure";
                            }

                            // Configure is enabled here under the same rule as in the Configure
                            // handler's finally block.
                            if (!_selectedUnifiedSignatureClientEMailSignature.EMailSignatureAutomaticallyConfigure || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Database || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectory || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectoryPreloaded || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Invalid)
                            {
                                adxRibbonButtonConfigure.Enabled = true;
                            }
                        }
                    }
                    else
                    {
                        adxRibbonButtonPreview.Enabled = false;
                        adxRibbonButtonConfigure.Enabled = false;
                        adxRibbonLabelEMailSignatureLanguageCurrent.Caption = "N/A";
                        adxRibbonLabelEMailSignatureSizeCurrent.Caption = "N/A";
                        adxRibbonLabelEmailSignaturesConfigureCurrent.Caption = "N/A";
                        adxRibbonLabelEMailSignatureDownloadedCurrent.Caption = "N/A";
                        adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Caption = "N/A";
                        adxRibbonLabelGroupPolicyCurrent.Caption = "N/A";
                    }
                }
                else
                {
                    adxRibbonButtonPreview.Enabled = false;
                    adxRibbonButtonConfigure.Enabled = false;
                    adxRibbonLabelEMailSignatureLanguageCurrent.Caption = "N/A";
                    adxRibbonLabelEMailSignatureSizeCurrent.Caption = "N/A";
                    adxRibbonLabelEmailSignaturesConfigureCurrent.Caption = "N/A";
                    adxRibbonLabelEMailSignatureDownloadedCurrent.Caption = "N/A";
                    adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Caption = "N/A";
                    adxRibbonLabelGroupPolicyCurrent.Caption = "N/A";
                }
            }
            catch (Exception ex)
            {
                UpdateUiDisconnected();
                Logger.Instance.WriteException(ex, "AdxRibbonDropDownEmailSignaturesPreviewOnAction: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Turns the attribute dictionary into placeholder-to-string pairs for validation and the
        /// service. A value equal to its own placeholder name counts as unset and is replaced by
        /// the non-blank default, or by an empty string. For example, "Phone" holding "Phone" with
        /// default "" becomes "". If an exception occurs, the pairs gathered so far are returned.
        /// </summary>
        private Dictionary<string, string> SimplifyDataSourceUserAttributesDictionary(DataSourceUserAttributes dataSourceUserAttributes)
        {
            var simplifiedDictionary = new Dictionary<string, string>();

            try
            {
                foreach (var placeholder in dataSourceUserAttributes.Keys)
                {
                    if (string.CompareOrdinal(dataSourceUserAttributes[placeholder].PlaceHolderValue, placeholder) != 0)
                    {
                        simplifiedDictionary[placeholder] = dataSourceUserAttributes[placeholder].PlaceHolderValue;
                    }
                    else if (!string.IsNullOrEmpty(dataSourceUserAttributes[placeholder].PlaceHolderDefaultValue) && !string.IsNullOrWhiteSpace(dataSourceUserAttributes[placeholder].PlaceHolderDefaultValue))
                    {
                        simplifiedDictionary[placeholder] = dataSourceUserAttributes[placeholder].PlaceHolderDefaultValue;
                    }
                    else
                    {
                        simplifiedDictionary[placeholder] = string.Empty;
                    }
                }

                return simplifiedDictionary;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SimplifyDataSourceUserAttributesDictionary: ", EventSeverity.Error);
                return simplifiedDictionary;
            }
        }

        /// <summary>
        /// Returns true only if every attribute in the service layout has an entry in the given
        /// dictionary, and every mandatory, editable attribute has a non-blank value that matches
        /// the pattern for its type. Null or empty input, an empty layout and any exception all
        /// return false.
        /// </summary>
        private bool ValidateUserInput(Dictionary<string, string> customDictionary)
        {
            try
            {
                if (customDictionary == null || customDictionary.Count == 0)
                {
                    return false;
                }

                if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes == null || _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Count <= 0)
                {
                    return false;
                }

                foreach (string placeholder in _unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                {
                    if (!customDictionary.ContainsKey(placeholder))
                    {
                        return false;
                    }

                    // Read-only or optional attributes only need to be present. Their content is
                    // not checked.
                    if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderIsMandatory && !_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderIsReadOnly)
                    {
                        if (string.IsNullOrEmpty(customDictionary[placeholder]) || string.IsNullOrWhiteSpace(customDictionary[placeholder]))
                        {
                            return false;
                        }

                        switch (_unifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[placeholder].PlaceHolderType)
                        {
                            // Free text with digits is accepted as is. Types not listed in this
                            // switch are not pattern-checked either.
                            case PlaceHolderType.StringWithNumbers:
                                break;

                            case PlaceHolderType.StringWithoutNumbers:
                                if (!System.Text.RegularExpressions.Regex.IsMatch(customDictionary[placeholder], PlaceHolderDictionaryValue.StringWithoutNumbersPattern))
                                {
                                    return false;
                                }

                                break;

                            case PlaceHolderType.LocalPhoneNumber:
                                if (!System.Text.RegularExpressions.Regex.IsMatch(customDictionary[placeholder], PlaceHolderDictionaryValue.LocalTelephoneNumber))
                                {
                                    return false;
                                }

                                break;

                            case PlaceHolderType.InternationalPhoneNumber:
                                if (!System.Text.RegularExpressions.Regex.IsMatch(customDictionary[placeholder], PlaceHolderDictionaryValue.InternationalTelephoneNumber))
                                {
                                    return false;
                                }

                                break;

                            case PlaceHolderType.EmailAddress:
                                if (!System.Text.RegularExpressions.Regex.IsMatch(customDictionary[placeholder], PlaceHolderDictionaryValue.EmailAddressPattern))
                                {
                                    return false;
                                }

                                break;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ValidateUserInput: ", EventSeverity.Error);
                return false;
            }
        }

        /// <summary>
        /// Reports whether two attribute dictionaries have the same layout. It compares counts,
        /// keys, order, text directions, trimmed prefix, separator and default, read-only, type and
        /// mandatory flags, but not the entered PlaceHolderValue. Callers pass the fresh service
        /// layout first and the cached dictionary second, and a false result replaces the cache.
        /// Any exception, such as a null string that cannot be trimmed, also returns false.
        /// </summary>
        private bool CompareUserDetailsDictionaries(DataSourceUserAttributes settingDataSourceUserAttributes, DataSourceUserAttributes serviceDataSourceUserAttributes)
        {
            try
            {
                // Comparing counts first, and then checking that each key of the first dictionary
                // exists in the second, means equal dictionaries must have exactly the same key
                // set.
                if (settingDataSourceUserAttributes.Count != serviceDataSourceUserAttributes.Count)
                {
                    return false;
                }

                foreach (string placeholder in settingDataSourceUserAttributes.Keys)
                {
                    #region Null/Empty checks

                    if (!serviceDataSourceUserAttributes.ContainsKey(placeholder))
                    {
                        return false;
                    }

                    if (settingDataSourceUserAttributes[placeholder].PlaceHolderOrder != serviceDataSourceUserAttributes[placeholder].PlaceHolderOrder)
                    {
                        return false;
                    }

                    if (settingDataSourceUserAttributes[placeholder].PlaceHolderValueTextDirection != serviceDataSourceUserAttributes[placeholder].PlaceHolderValueTextDirection)
                    {
                        return false;
                    }

                    if (string.CompareOrdinal(settingDataSourceUserAttributes[placeholder].PlaceHolderPrefix.Trim(), serviceDataSourceUserAttributes[placeholder].PlaceHolderPrefix.Trim()) != 0)
                    {
                        return false;
                    }

                    if (settingDataSourceUserAttributes[placeholder].PlaceHolderPrefixTextDirection != serviceDataSourceUserAttributes[placeholder].PlaceHolderPrefixTextDirection)
                    {
                        return false;
                    }

                    if (string.CompareOrdinal(settingDataSourceUserAttributes[placeholder].PlaceHolderSeparator.Trim(), serviceDataSourceUserAttributes[placeholder].PlaceHolderSeparator.Trim()) != 0)
                    {
                        return false;
                    }

                    if (settingDataSourceUserAttributes[placeholder].PlaceHolderSeparatorTextDirection != serviceDataSourceUserAttributes[placeholder].PlaceHolderSeparatorTextDirection)
                    {
                        return false;
                    }

                    if (settingDataSourceUserAttributes[placeholder].PlaceHolderIsReadOnly != serviceDataSourceUserAttributes[placeholder].PlaceHolderIsReadOnly)
                    {
                        return false;
                    }

                    if (string.CompareOrdinal(settingDataSourceUserAttributes[placeholder].PlaceHolderDefaultValue.Trim(), serviceDataSourceUserAttributes[placeholder].PlaceHolderDefaultValue.Trim()) != 0)
                    {
                        return false;
                    }

                    if (settingDataSourceUserAttributes[placeholder].PlaceHolderType != serviceDataSourceUserAttributes[placeholder].PlaceHolderType)
                    {
                        return false;
                    }

                    if (settingDataSourceUserAttributes[placeholder].PlaceHolderIsMandatory != serviceDataSourceUserAttributes[placeholder].PlaceHolderIsMandatory)
                    {
                        return false;
                    }

                    #endregion Null/Empty checks
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "CompareUserDetailsDictionaries: ", EventSeverity.Error);
                return false;
            }
        }

        /// <summary>
        /// Creates the value box for one attribute row. The placeholder name goes into Tag so the
        /// form can match the box to its attribute. Rows are 40 pixels apart: row 2 sits at (137,
        /// 80), just to the right of its 131-pixel label, which starts at x 3.
        /// </summary>
        private TextBox AddUserAttributesTextBox(string textBoxText, int textBoxLocationIndex, int textBoxTabIndex)
        {
            var textBox = new TextBox
            {
                Tag = textBoxText,
                TextAlign = HorizontalAlignment.Center,
                AutoSize = false,
                Width = 185,
                Height = 20
            };
            textBox.Location = new Point(137, textBoxLocationIndex * textBox.Height * 2);
            // The box takes the tab index after its label's: row 0 gives the label 0 and the box
            // 1, and row 1 gives the label 1 and the box 2.
            textBox.TabIndex = textBoxTabIndex + 1;
            textBox.TabStop = true;
            return textBox;
        }

        /// <summary>
        /// Creates the bordered caption for one attribute row, showing the placeholder name. It is
        /// placed at x 3 with y equal to the row index times 40, and its tab index equals the row
        /// index.
        /// </summary>
        private Label AddUserAttributesLabel(string labelText, int labelIndex)
        {
            var label = new Label
            {
                Text = labelText,
                Tag = labelText,
                TextAlign = ContentAlignment.MiddleCenter,
                AutoSize = false,
                BorderStyle = BorderStyle.FixedSingle,
                Width = 131,
                Height = 20
            };
            label.Location = new Point(3, labelIndex * label.Height * 2);
            label.TabIndex = labelIndex;
            label.TabStop = true;
            return label;
        }

        /// <summary>
        /// Both shutdown events dispose the same client singleton, and each checks first that it
        /// was ever created.
        /// </summary>
        private void OutlookAddInClientAddinBeginShutdown(object sender, EventArgs e)
        {
            if (_unifiedSignatureClient != null)
            {
                _unifiedSignatureClient.Dispose();
            }
        }

        private void OutlookAddInClientAddinFinalize(object sender, EventArgs e)
        {
            if (_unifiedSignatureClient != null)
            {
                _unifiedSignatureClient.Dispose();
            }
        }

        /// <summary>
        /// Runs when the add-in loads and again on every reconnect. It reloads settings, restores
        /// the saved attribute values if any exist, points the logger at the configured level and
        /// folder with one file per day, and copies the service addresses and ports into the client
        /// singleton.
        /// </summary>
        private void OutlookAddInClientAddinInitialize(object sender, EventArgs e)
        {
            try
            {
                Settings.Default.Reload();

                if (Settings.Default.CustomDictionaryClientSettings != null && Settings.Default.CustomDictionaryClientSettings.Count > 0)
                {
                    // Saved values are restored only when the settings hold at least one entry.
                    // Otherwise the empty dictionary from the field initializer, or the current
                    // cache, is kept.
                    _customDictionary = Settings.Default.CustomDictionaryClientSettings;
                }

                Logger.Instance.ProductName = ProductName;
                Logger.Instance.LogFile = "_LordeTroUnifiedSignatureServiceMicrosoftOutlookAddIn";
                Logger.Instance.UniqueLogFilePerDay = true;
                Logger.Instance.MinimumSeverity = Settings.Default.LoggingLevel;

                if (!string.IsNullOrEmpty(Settings.Default.LoggingDirectory))
                {
                    // The logger's own directory is kept unless settings name another one.
                    Logger.Instance.LogDir = Settings.Default.LoggingDirectory;
                }

                // UnifiedSignatureClient.Instance is a shared instance, so a reconnect
                // reconfigures the same object and does not create a new one.
                _unifiedSignatureClient = UnifiedSignatureClient.Instance;
                _unifiedSignatureClient.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn;
                _unifiedSignatureClient.UnifiedSignatureClientName = "U-BTech Unified Signature Service Microsoft Outlook Add-In";
                _unifiedSignatureClient.UnifiedSignatureClientServiceAddress = Settings.Default.UnifiedSignatureServiceAddress;
                _unifiedSignatureClient.UnifiedSignatureClientServicePort = Settings.Default.UnifiedSignatureServicePort;
                _unifiedSignatureClient.UnifiedSignatureServiceDeleteExistingSignatures = Settings.Default.UnifiedSignatureServiceDeleteExistingSignatures;
                _unifiedSignatureClient.UnifiedSignatureClientFileTransferServicePort = Settings.Default.UnifiedSignatureFileTransferServicePort;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "OutlookAddInClientAddinInitialize: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Runs after Outlook finishes loading the add-in, and from the reconnect thread. It shows
        /// the user name, warms up the client and checks both the signature and file-transfer
        /// connections. On success it subscribes to change events and fills and selects the
        /// drop-down. Any failure leaves the UI disconnected, and the finally block always
        /// re-enables Reconnect.
        /// </summary>
        private void OutlookAddInClientAddinStartupComplete(object sender, EventArgs e)
        {
            try
            {
                adxRibbonLabelUserNameCurrent.Caption = _unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity != null ? _unifiedSignatureClient.UnifiedSignatureClientWindowsIdentity.Name : string.Empty;

                if (_unifiedSignatureClient != null)
                {
                    // Warmup runs only when the client exists. A missing client sends the UI to
                    // its disconnected state instead.
                    _unifiedSignatureClient.Warmup();
                }
                else
                {
                    UpdateUiDisconnected();
                    return;
                }

                // Both the signature service and the file-transfer service must answer. The string
                // argument is a context prefix for any logging that the validation does.
                if (!_unifiedSignatureClient.ValidateUnifiedSignatureServiceConnection("OutlookAddInClientAddinStartupComplete: ") || !_unifiedSignatureClient.ValidateUnifiedSignatureFileTransferServiceConnection("OutlookAddInClientAddinStartupComplete: "))
                {
                    UpdateUiDisconnected();
                    return;
                }

                // Subscribed on every successful start-up, including ones started by Reconnect.
                // Any earlier subscription is removed first so handlers are not doubled.
                _unifiedSignatureClient.ConnectionChanged -= UnifiedSignatureClientOnConnectionChanged;
                _unifiedSignatureClient.ConfigurationChanged -= UnifiedSignatureClientOnConfigurationChanged;
                _unifiedSignatureClient.ConnectionChanged += UnifiedSignatureClientOnConnectionChanged;
                _unifiedSignatureClient.ConfigurationChanged += UnifiedSignatureClientOnConfigurationChanged;

                adxRibbonLabelServiceStatusCurrent.Caption = "Running and Connected.";

                // Loads and filters the signatures only after the connection checks pass, so the
                // drop-down is never filled from an unreachable service.
                RefreshAvailableSignatures();

                if (_eMailSignatures != null && _eMailSignatures.Count > 0)
                {
                    // Selects the first listed signature, then calls the handler directly, so the
                    // labels and buttons reflect that entry straight away.
                    adxRibbonDropDownEmailSignaturesPreview.SelectedItemId = _eMailSignatures[0].EMailSignatureName;
                    adxRibbonDropDownEmailSignaturesPreview.SelectedItemIndex = 0;
                    AdxRibbonDropDownEmailSignaturesPreviewOnAction(this, adxRibbonDropDownEmailSignaturesPreview, _eMailSignatures[0].EMailSignatureName, 0);
                }
            }
            catch (Exception ex)
            {
                UpdateUiDisconnected();
                Logger.Instance.WriteException(ex, "OutlookAddInClientAddinStartupComplete: ", EventSeverity.Error);
            }
            finally
            {
                adxRibbonButtonReconnect.Enabled = true;
            }
        }

        /// <summary>
        /// Reloads the provider type, all signatures and this client's configuration records from
        /// the service. It then rebuilds the drop-down from published signatures meant for this
        /// user, and narrows _eMailSignatures to exactly those. User Details is enabled only for
        /// the Invalid, Database, ActiveDirectory and ActiveDirectoryPreloaded providers. Errors
        /// are logged and leave the earlier state in place.
        /// </summary>
        private void RefreshAvailableSignatures()
        {
            try
            {
                _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType = _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceProviderType();

                if (_unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Invalid || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Database || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectory || _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectoryPreloaded)
                { 
                    adxRibbonButtonUserDetails.Enabled = true; 
                }
                else 
                { 
                    adxRibbonButtonUserDetails.Enabled = false; 
                }

                // The two lists come from separate calls: all signatures for the drop-down, and
                // this client's configuration records for the status labels.
                _eMailSignatures = _unifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignatures(true);
                _unifiedSignatureClientEMailSignatures = _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredClientEmailSignaturesForClient();

                if (_eMailSignatures != null && _eMailSignatures.Count > 0)
                {
                    // Items are cleared only when the service returned signatures. If it returned
                    // none, the old items stay, and only the drop-down is disabled.
                    adxRibbonDropDownEmailSignaturesPreview.Items.Clear();
                    var listedEMailSignatures = new List<EMailSignature>();

                    foreach (var eMailSignature in _eMailSignatures)
                    {
                        // Only published signatures meant for this user are listed, and only they
                        // are kept, so a drop-down position is their position in _eMailSignatures.
                        if (eMailSignature.EMailSignatureIsPublished && _unifiedSignatureClient.UnifiedSignatureClientActions.ShouldConfigureEmailSignatureForUser(eMailSignature, string.Empty))
                        {
                            var newRibbonItem = new ADXRibbonItem{ Caption = eMailSignature.EMailSignatureName };
                            adxRibbonDropDownEmailSignaturesPreview.Items.Add(newRibbonItem);
                            listedEMailSignatures.Add(eMailSignature);
                            adxRibbonDropDownEmailSignaturesPreview.Enabled = true; 
                        }
                    }

                    // If the service returned signatures but none pass the filter, the list
                    // becomes empty. The drop-down handler then shows "N/A" everywhere.
                    _eMailSignatures = listedEMailSignatures;
                }
                else
                {
                    adxRibbonDropDownEmailSignaturesPreview.Enabled = false;
                    adxRibbonDropDownEmailSignaturesPreview.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RefreshAvailableSignatures: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// A configuration change on the service side reloads the list without reconnecting.
        /// </summary>
        private void UnifiedSignatureClientOnConfigurationChanged(object sender, EventArgs eventArgs)
        {
            RefreshAvailableSignatures();
        }

        /// <summary>
        /// A connection change from the client runs the full Reconnect path, which re-validates
        /// both connections and subscribes again.
        /// </summary>
        private void UnifiedSignatureClientOnConnectionChanged(object sender, EventArgs eventArgs)
        {
            AdxRibbonButtonReconnectOnClick(sender, adxRibbonButtonReconnect, true);
        }

        /// <summary>
        /// Puts the ribbon into its disconnected state: the action controls are disabled and every
        /// status label is reset. This is used before a reconnect, after failed connection checks,
        /// and when a handler throws. Reconnect itself is left alone so the user can retry.
        /// </summary>
        private void UpdateUiDisconnected()
        {
            adxRibbonButtonUserDetails.Enabled = false;
            adxRibbonButtonConfigure.Enabled = false;
            adxRibbonButtonPreview.Enabled = false;
            adxRibbonDropDownEmailSignaturesPreview.Enabled = false;
            adxRibbonLabelEMailSignatureSizeCurrent.Caption = "N/A";
            adxRibbonLabelEMailSignatureLanguageCurrent.Caption = "N/A";
            adxRibbonLabelEmailSignaturesConfigureCurrent.Caption = "N/A";
            adxRibbonLabelEMailSignatureDownloadedCurrent.Caption = "N/A";
            adxRibbonLabeladxRibbonLabelEMailSignatureConfiguredCurrent.Caption = "N/A";
            adxRibbonLabelGroupPolicyCurrent.Caption = "N/A";
            adxRibbonLabelServiceStatusCurrent.Caption = "Not Connected";
        }

        #endregion Private methods

        #endregion Methods
    }
}
