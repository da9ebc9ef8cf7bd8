/*
 * A Web Forms page for viewing and editing the unified signature service configuration: the data
 * source provider and its credentials, the logging level, download concurrency, database commands
 * and Active Directory connection settings. When the page has a master page, Page_Load calls
 * ValidatePage on every request. ValidatePage fetches the configuration from the service client
 * and picks the selected provider's default attribute dictionary. Only on a first, non-postback
 * request does PopulatePage then fill the controls. The chosen provider is kept in session state,
 * so it survives postbacks and overrides the saved one. ValidateFormFields is shared by the save
 * and connection-test handlers: it turns the update button on or off and marks the first invalid
 * field in red. Saving copies the form values over the freshly loaded configuration and sends it
 * back, using the stored password when the password box is left blank.
 */
namespace LordeTro.UnifiedSignature.Portal.Pages.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Security.Principal;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.Signatures.Common;
    using LordeTro.Signatures.Common.Classes;
    using LordeTro.Signatures.Common.Models;
    using LordeTro.UnifiedSignature.Common.Classes;
    using LordeTro.UnifiedSignature.Common.Models.Configuration;
    using LordeTro.UnifiedSignature.Portal.Classes;
    using LordeTro.UnifiedSignature.Portal.Models;

    /// <summary>
    /// The configuration.
    /// </summary>
    public class Configuration : BasePage
    {
        #region Constants

        /// <summary>
        /// The page name.
        /// </summary>
        private const string PageName = "Configuration - {0}";

        #endregion

        #region Fields

        /// <summary>
        /// The unified signature service configuration.
        /// </summary>
        private UnifiedSignatureServiceConfiguration _configuration;

        /// <summary>
        /// The current user attributes.
        /// </summary>
        private DataSourceUserAttributes _currentUserAttributes;

        /// <summary>
        /// The ddl data provider.
        /// </summary>
        protected DropDownList ddlDataProvider;

        /// <summary>
        /// The btn test connection.
        /// </summary>
        protected Button btnTestConnection;

        /// <summary>
        /// The lbl test connection result.
        /// </summary>
        protected Label lblTestConnectionResult;

        /// <summary>
        /// The txt data source user.
        /// </summary>
        protected TextBox txtDataSourceUser;
        
        /// <summary>
        /// The txt data source password.
        /// </summary>
        protected TextBox txtDataSourcePassword;

        /// <summary>
        /// The txt maximum concurrent downloads.
        /// </summary>
        protected TextBox txtMaximumConcurrentDownloads;

        /// <summary>
        /// The ddl logging level.
        /// </summary>
        protected DropDownList ddlLoggingLevel;

        /// <summary>
        /// The txt database connection string.
        /// </summary>
        protected TextBox txtDatabaseConnectionString;

        /// <summary>
        /// The txt database user exists command.
        /// </summary>
        protected TextBox txtDatabaseUserExistsCommand;

        /// <summary>
        /// The txt database user locked command.
        /// </summary>
        protected TextBox txtDatabaseUserLockedCommand;

        /// <summary>
        /// The txt database user expired command.
        /// </summary>
        protected TextBox txtDatabaseUserExpiredCommand;

        /// <summary>
        /// The txt database user disabled command.
        /// </summary>
        protected TextBox txtDatabaseUserDisabledCommand;

        /// <summary>
        /// The txt database get property command.
        /// </summary>
        protected TextBox txtDatabaseGetPropertyCommand;

        /// <summary>
        /// The txt active directory domain name.
        /// </summary>
        protected TextBox txtActiveDirectoryDomainName;

        /// <summary>
        /// The txt active directory domain dn.
        /// </summary>
        protected TextBox txtActiveDirectoryDomainDn;

        /// <summary>
        /// The txt active directory server fqdn.
        /// </summary>
        protected TextBox txtActiveDirectoryServerFqdn;

        /// <summary>
        /// The txt active directory ldap port.
        /// </summary>
        protected TextBox txtActiveDirectoryLdapPort;

        /// <summary>
        /// The rb ssl.
        /// </summary>
        protected RadioButton rbSSL;

        /// <summary>
        /// The rb no ssl.
        /// </summary>
        protected RadioButton rbNoSSL;

        /// <summary>
        /// The btn update.
        /// </summary>
        protected Button btnUpdate;

        /// <summary>
        /// The lbl message.
        /// </summary>
        protected Label lblMessage;

        /// <summary>
        /// The hf connectivity test.
        /// </summary>
        protected HiddenField hfConnectivityTest;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selected data source provider type.
        /// </summary>
        private DataSourceProviderType SelectedDataSourceProviderType
        {
            // Returns the provider chosen earlier in this session and otherwise the one saved in
            // the loaded configuration. When the session holds nothing, _configuration must
            // already be loaded, or reading it throws a NullReferenceException.
            get
            {
                // The setter stores the enum itself, so ToString yields its name and Enum.Parse
                // turns it back. For example, a stored ActiveDirectoryPreloaded reads back as
                // ActiveDirectoryPreloaded even when the configuration still says Database.
                return this.Session["DataSourceProviderType"] == null
                           ? this._configuration.DataSourceProviderType
                           : (DataSourceProviderType)Enum.Parse(typeof(DataSourceProviderType), this.Session["DataSourceProviderType"].ToString());
            }

            set
            {
                // Session state outlives the page instance, so the choice persists across
                // postbacks and later visits in the same session until the dropdown handler
                // changes it again.
                this.Session["DataSourceProviderType"] = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Configuration loading sits inside this check, so without a master page no
                // configuration or attribute dictionary is loaded for the request.
                if (this.Page.Master != null)
                {
                    if (this.Page.Master.FindControl("lblMasterHeadLine") is Label masterHeadLabel)
                    {
                        masterHeadLabel.Text = "System Configuration";
                    }

                    if (this.Page.Master.FindControl("pnlMasterMenu") is Panel masterMenu)
                    {
                        masterMenu.Visible = true;
                    }

                    if (this.Page.Master.FindControl("lblMasterHeadLine") is Label masterHeadLine)
                    {
                        masterHeadLine.Text = "System Configuration";
                    }

                    WindowsIdentity logonUserIdentity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);

                    // The user label is left untouched when no logon identity can be read.
                    if (logonUserIdentity != null && this.Page.Master.FindControl("lblUser") is Label masterUser)
                    {
                        masterUser.Text = $"Logged-In as: {logonUserIdentity.Name}";
                    }

                    // Runs on every request, postbacks included, and before any button or dropdown
                    // handler, since Web Forms raises Load before postback events. Those handlers
                    // rely on the configuration and attribute dictionary it loads.
                    this.ValidatePage();

                }
            }
            catch (Exception ex)
            {
                // Any failure while preparing the page is logged, and the user is sent to the
                // start page instead of seeing the form.
                Logger.Instance.WriteException(ex, string.Format(PageName, "Page_Load"));
                this.Response.Redirect("~/default.aspx");
            }
        }

        /// <summary>
        /// The populate page.
        /// </summary>
        private void PopulatePage()
        {
            // Cleared on every request so an earlier connection test result does not linger; a
            // test handler that runs later in the same request sets it again.
            this.lblTestConnectionResult.Text = string.Empty;
            // On postbacks the controls keep their posted and view-state values, so reloading them
            // from the configuration here would overwrite what the user typed.
            if (this.IsPostBack)
            {
                return;
            }

            if (this._configuration == null)
            {
                throw new Exception("Could not load configuration");
            }

            // The dropdown's text and values are both the EventSeverity names, which
            // btnUpdate_OnClick parses back into the enum.
            List<string> eventSeverityList = Enum.GetNames(typeof(EventSeverity)).Select(es => es).Distinct().ToList();

            this.ddlLoggingLevel.DataSource = eventSeverityList;
            this.ddlLoggingLevel.DataBind();
            
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            // `Invalid` is never offered as a choice.
            foreach (DataSourceProviderType dataSourceProviderType in 
                Enum.GetValues(typeof(DataSourceProviderType)).Cast<DataSourceProviderType>().Where(
                    dataSourceProviderType =>
                    dataSourceProviderType != DataSourceProviderType.Invalid))
            {
                // The key is the enum name, used as the item value and later parsed by the
                // handlers; the value is the display text from GetEnumDescription.
                dictionary.Add(dataSourceProviderType.ToString(), dataSourceProviderType.GetEnumDescription());
            }

            this.ddlDataProvider.DataSource = dictionary;
            // DataTextField and DataValueField name the Value and Key properties of each
            // KeyValuePair in the bound dictionary.
            this.ddlDataProvider.DataTextField = "Value";
            this.ddlDataProvider.DataValueField = "Key";
            this.ddlDataProvider.DataBind();
            this.ddlDataProvider.SelectedValue = this.SelectedDataSourceProviderType.GetEnumDescription();
            // Setting Text on a list control selects the item whose value matches. The item for
            // the saved configuration's provider, for example "Database", therefore ends up
            // selected rather than the session's choice.
            this.ddlDataProvider.Text = this._configuration.DataSourceProviderType.ToString();
            this.ddlLoggingLevel.Text = this._configuration.LoggingLevel.ToString();

            // The password box is not filled from the configuration; GetEnteredDataSourcePassword
            // supplies the stored password whenever the box is left empty.
            this.txtDataSourceUser.Text = this._configuration.DataSourceUser;
            this.txtMaximumConcurrentDownloads.Text = this._configuration.MaximumConcurrentDownloads.ToString();
            this.txtDatabaseConnectionString.Text = this._configuration.DatabaseConnectionString;
            this.txtDatabaseUserExistsCommand.Text = this._configuration.DatabaseUserExistsCommand;
            this.txtDatabaseUserDisabledCommand.Text = this._configuration.DatabaseUserDisabledCommand;
            this.txtDatabaseUserExpiredCommand.Text = this._configuration.DatabaseUserExpiredCommand;
            this.txtDatabaseGetPropertyCommand.Text = this._configuration.DatabaseGetPropertyCommand;
            this.txtDatabaseUserLockedCommand.Text = this._configuration.DatabaseUserLockedCommand;
            this.txtActiveDirectoryDomainName.Text = this._configuration.ActiveDirectoryDomainName;
            this.txtActiveDirectoryDomainDn.Text = this._configuration.ActiveDirectoryDomainDn;
            this.txtActiveDirectoryServerFqdn.Text = this._configuration.ActiveDirectoryServerFqdn;
            this.txtActiveDirectoryLdapPort.Text = this._configuration.ActiveDirectoryLdapPort.ToString();

            // Exactly one of the two radio buttons is checked from the stored SSL flag.
            if (this._configuration.ActiveDirectoryUseSsl)
            {
                this.rbSSL.Checked = true;
            }
            else
            {
                this.rbNoSSL.Checked = true;
            }
        }
        
        /// <summary>
        /// The validate page.
        /// </summary>
        private void ValidatePage()
        {
            // The configuration is fetched from the service client on every call, so each request
            // works on a fresh copy and earlier in-memory edits are discarded.
            try
            {
                // Load Configuration
                this._configuration = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                    .GetUnifiedSignatureServiceConfiguration();
                if (this._configuration == null)
                {
                    throw new Exception("Configuration could not be loaded");
                }
                
                // Starts empty, so a provider the switch does not match, such as Invalid, leaves
                // an empty dictionary that fails the check below.
                this._currentUserAttributes = new DataSourceUserAttributes();

                // Each provider family maps to its own default dictionary in the configuration,
                // and the plain and Preloaded variants share one. For example, a session choice of
                // DatabasePreloaded selects DatabaseDefaultDictionary.
                switch (this.SelectedDataSourceProviderType)
                {
                    case DataSourceProviderType.CustomDictionary:
                        this._currentUserAttributes = this._configuration.CustomDictionaryDefaultDictionary;
                        break;
                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:
                        this._currentUserAttributes = this._configuration.ActiveDirectoryDefaultDictionary;
                        break;
                    case DataSourceProviderType.Database:
                    case DataSourceProviderType.DatabasePreloaded:
                        this._currentUserAttributes = this._configuration.DatabaseDefaultDictionary;
                        break;
                    case DataSourceProviderType.MicrosoftOnline:
                    case DataSourceProviderType.MicrosoftOnlinePreloaded:
                        this._currentUserAttributes = this._configuration.MicrosoftOnlineDefaultDictionary;
                        break;
                }

                // An empty dictionary is treated as an unusable configuration. A null one makes
                // Any throw ArgumentNullException, which ends in the same catch and redirect.
                if (!this._currentUserAttributes.Any())
                {
                    throw new Exception("UserAttributes object is empty");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"{PageName} - {"ValidatePage: "}");
                this.Response.Redirect("~/default.aspx");
            }
            
            // Sits outside the try, so it is reached after a successful load; Response.Redirect in
            // the catch ends the response before this line.
            this.PopulatePage();
        }

        /// <summary>
        /// Gets the data source password entered on the form, or the stored one when the field is left empty.
        /// </summary>
        /// <returns>
        /// The data source password.
        /// </returns>
        private string GetEnteredDataSourcePassword()
        {
            // An empty box means keep the stored password, so a blank field with a stored value
            // returns that value. With no configuration loaded, the empty text itself is returned,
            // which ValidateFormFields then rejects.
            return string.IsNullOrEmpty(this.txtDataSourcePassword.Text) && this._configuration != null
                       ? this._configuration.DataSourcePassword
                       : this.txtDataSourcePassword.Text;
        }

        /// <summary>
        /// The validate form fields.
        /// </summary>
        /// <param name="dataSourceProviderType">
        /// The data source provider type.
        /// </param>
        /// <returns>
        /// Flag indicating if the operation was successful
        /// </returns>
        private bool ValidateFormFields(DataSourceProviderType dataSourceProviderType)
        {
            // The update button starts disabled and is re-enabled only when every check below
            // passes, so any early return leaves it disabled.
            this.btnUpdate.Enabled = false;
            this.btnUpdate.CssClass = "DisabledButton";

            // Checks run in order and stop at the first failure, which is the only field marked
            // red. Fields that passed before it are reset to the neutral #CCC border.
            if (String.IsNullOrWhiteSpace(this.txtDataSourceUser.Text)
                || this.txtDataSourceUser.Text.Length > 255)
            {
                this.txtDataSourceUser.BorderColor = Color.Red;
                return false;
            }

            this.txtDataSourceUser.BorderColor = ColorTranslator.FromHtml("#CCC");

            // Uses the fallback password, so a blank box passes when a stored password exists.
            string dataSourcePassword = this.GetEnteredDataSourcePassword();
            if (String.IsNullOrWhiteSpace(dataSourcePassword)
                || dataSourcePassword.Length > 255)
            {
                this.txtDataSourcePassword.BorderColor = Color.Red;
                return false;
            }

            this.txtDataSourcePassword.BorderColor = ColorTranslator.FromHtml("#CCC");

            int maximumConcurrentDownloads;
            // Non-numeric text fails TryParse and zero or negative values fail the range: "abc"
            // and "0" are both rejected, while "4" passes.
            if (!int.TryParse(this.txtMaximumConcurrentDownloads.Text, out maximumConcurrentDownloads)
                || maximumConcurrentDownloads < 1)
            {
                this.txtMaximumConcurrentDownloads.BorderColor = Color.Red;
                return false;
            }

            this.txtMaximumConcurrentDownloads.BorderColor = ColorTranslator.FromHtml("#CCC");

            // Only the Active Directory and Database families get extra checks; other providers
            // pass on the common fields alone.
            switch (dataSourceProviderType)
            {
                case DataSourceProviderType.ActiveDirectory:
                case DataSourceProviderType.ActiveDirectoryPreloaded:
                    // The domain name, DN and server fields are only limited to 255 characters and
                    // may be empty.
                    if (this.txtActiveDirectoryDomainName.Text.Length > 255)
                    {
                        this.txtActiveDirectoryDomainName.BorderColor = Color.Red;
                        return false;
                    }

                    this.txtActiveDirectoryDomainName.BorderColor = ColorTranslator.FromHtml("#CCC");

                    if (this.txtActiveDirectoryDomainDn.Text.Length > 255)
                    {
                        this.txtActiveDirectoryDomainDn.BorderColor = Color.Red;
                        return false;
                    }

                    this.txtActiveDirectoryDomainDn.BorderColor = ColorTranslator.FromHtml("#CCC");

                    if (this.txtActiveDirectoryServerFqdn.Text.Length > 255)
                    {
                        this.txtActiveDirectoryServerFqdn.BorderColor = Color.Red;
                        return false;
                    }

                    this.txtActiveDirectoryServerFqdn.BorderColor = ColorTranslator.FromHtml("#CCC");

                    int activeDirectoryLdapPort;
                    // A failed parse leaves the port at 0, which the range check rejects, so "" or
                    // "ldap" fail just like "70000"; "636" passes.
                    int.TryParse(this.txtActiveDirectoryLdapPort.Text, out activeDirectoryLdapPort);
                    if (activeDirectoryLdapPort < 1 || activeDirectoryLdapPort > 65535)
                    {
                        this.txtActiveDirectoryLdapPort.BorderColor = Color.Red;
                        return false;
                    }

                    this.txtActiveDirectoryLdapPort.BorderColor = ColorTranslator.FromHtml("#CCC");

                    break;
                case DataSourceProviderType.Database:
                case DataSourceProviderType.DatabasePreloaded:
                    // The connection string, user-exists and get-property commands are required;
                    // the locked, expired and disabled commands are not checked.
                    if (String.IsNullOrWhiteSpace(this.txtDatabaseConnectionString.Text)
                        || this.txtDatabaseConnectionString.Text.Length > 255)
                    {
                        this.txtDatabaseConnectionString.BorderColor = Color.Red;
                        return false;
                    }

                    this.txtDatabaseConnectionString.BorderColor = ColorTranslator.FromHtml("#CCC");

                    if (String.IsNullOrWhiteSpace(this.txtDatabaseUserExistsCommand.Text)
                        || this.txtDatabaseUserExistsCommand.Text.Length > 255)
                    {
                        this.txtDatabaseUserExistsCommand.BorderColor = Color.Red;
                        return false;
                    }

                    this.txtDatabaseUserExistsCommand.BorderColor = ColorTranslator.FromHtml("#CCC");

                    if (String.IsNullOrWhiteSpace(this.txtDatabaseGetPropertyCommand.Text)
                        || this.txtDatabaseGetPropertyCommand.Text.Length > 255)
                    {
                        this.txtDatabaseGetPropertyCommand.BorderColor = Color.Red;
                        return false;
                    }

                    this.txtDatabaseGetPropertyCommand.BorderColor = ColorTranslator.FromHtml("#CCC");

                    break;
            }

            this.btnUpdate.Enabled = true;
            this.btnUpdate.CssClass = "SubmitButton";

            return true;
        }
        
        /// <summary>
        /// The btn update_ on click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnUpdate_OnClick(object sender, EventArgs e)
        {
            // A click arrives as a postback; this guard stops the handler when it is called
            // outside one.
            if (!this.IsPostBack)
            {
                return;
            }

            try
            {
                // _currentUserAttributes was set by ValidatePage during Page_Load of this same
                // request; an empty one aborts the save.
                if (this._currentUserAttributes.Count == 0)
                {
                    throw new Exception("UserAttributes are empty");
                }

                // Parse the selected value
                DataSourceProviderType dataSourceProviderType = (DataSourceProviderType)Enum.Parse(typeof(DataSourceProviderType), this.ddlDataProvider.SelectedValue, true);

                // A validation failure throws here, so unlike the connection test the failure is
                // logged and the user redirected rather than shown the red field.
                if (!this.ValidateFormFields(dataSourceProviderType))
                {
                    throw new Exception("Form validation failed");
                }

                // Parsed case-insensitively from the names bound in PopulatePage.
                EventSeverity eventSeverity = (EventSeverity)Enum.Parse(typeof(EventSeverity), this.ddlLoggingLevel.SelectedValue, true);

                // The provider type is set before UpdateConfiguration, so the configuration passed
                // in already names the chosen provider.
                this._configuration.DataSourceProviderType = dataSourceProviderType;
                // The current attribute dictionary (the chosen provider's) is put in that provider's
                // slot before the form values are copied over the configuration.
                this._configuration = DictionaryHandler.UpdateConfiguration(this._configuration, this._currentUserAttributes);
                // Form values are applied after UpdateConfiguration returns, so they land on the
                // object it returned rather than on the one passed in.
                this._configuration.LoggingLevel = eventSeverity;
                string dataSourcePassword = this.GetEnteredDataSourcePassword();
                this._configuration.DataSourceUser = this.txtDataSourceUser.Text;
                this._configuration.DataSourcePassword = dataSourcePassword;
                // Validation only ensured an integer of at least 1. Convert.ToInt16 throws
                // OverflowException above 32767, which ends in the catch and redirect.
                this._configuration.MaximumConcurrentDownloads = Convert.ToInt16(this.txtMaximumConcurrentDownloads.Text);
                this._configuration.DataSourcePassword = dataSourcePassword;
                this._configuration.DataSourcePassword = dataSourcePassword;
                // Database and Active Directory fields are saved whatever provider is selected, so
                // switching providers keeps the other family's settings.
                this._configuration.DatabaseConnectionString = this.txtDatabaseConnectionString.Text;
                this._configuration.DatabaseUserExistsCommand = this.txtDatabaseUserExistsCommand.Text;
                this._configuration.DatabaseUserLockedCommand = this.txtDatabaseUserLockedCommand.Text;
                this._configuration.DatabaseUserExpiredCommand = this.txtDatabaseUserExpiredCommand.Text;
                this._configuration.DatabaseUserDisabledCommand = this.txtDatabaseUserDisabledCommand.Text;
                this._configuration.DatabaseGetPropertyCommand = this.txtDatabaseGetPropertyCommand.Text;
                this._configuration.ActiveDirectoryDomainName = this.txtActiveDirectoryDomainName.Text;
                this._configuration.ActiveDirectoryDomainDn = this.txtActiveDirectoryDomainDn.Text;
                this._configuration.ActiveDirectoryServerFqdn = this.txtActiveDirectoryServerFqdn.Text;
                // Convert.ToInt32 throws on text that is not a number. The port is only validated
                // for Active Directory providers, so for other providers such input ends in the
                // catch.
                this._configuration.ActiveDirectoryLdapPort = Convert.ToInt32(this.txtActiveDirectoryLdapPort.Text);
                // The SSL flag is taken from rbSSL alone; rbNoSSL is not read when saving.
                this._configuration.ActiveDirectoryUseSsl = this.rbSSL.Checked;

                // The whole edited configuration is sent back through the service client in one
                // call.
                var response =
                    UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.
                        SetUnifiedSignatureServiceConfiguration(this._configuration);

                // Any status other than Success shows a failure message, and the details are left
                // to the log.
                if (response.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
                {
                    this.lblMessage.Text = "Failed to save configuration. Please check log for more details.";
                }
                else
                {
                    this.lblMessage.Text = "Configuration was saved successfully";
                }

                // Scrolls the browser to the bottom of the document once the page loads. It is
                // keyed as CallMyFunction, so registering it twice in one request adds it only
                // once.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "CallMyFunction", "window.scroll(0, document.documentElement.scrollHeight)", true);
            }
            catch (Exception ex)
            {
                // Parse, validation, conversion and service-call failures all end here.
                Logger.Instance.WriteException(ex, $"{PageName} - {"btnUpdate_OnClick: "}");
                this.Response.Redirect("~/default.aspx");
            }
        }

        /// <summary>
        /// The txt data source password_ on pre render.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void txtDataSourcePassword_OnPreRender(object sender, EventArgs e)
        {
            // Writing the typed text into a Value attribute makes the box show it again after a
            // postback. This is skipped when the text is empty or equals the stored password, so
            // the stored password is not written into the page markup.
            if (!string.IsNullOrEmpty(this.txtDataSourcePassword.Text)
                && (this._configuration == null
                    || !string.Equals(this.txtDataSourcePassword.Text, this._configuration.DataSourcePassword, StringComparison.Ordinal)))
            {
                this.txtDataSourcePassword.Attributes.Add("Value", this.txtDataSourcePassword.Text);
            }
        }

        /// <summary>
        /// The btn test connection_ on click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnTestConnection_OnClick(object sender, EventArgs e)
        {
            // Clears any save message so only the test outcome is shown.
            this.lblMessage.Text = string.Empty;
            try
            {
                // Parse the selected value
                DataSourceProviderType dataSourceProviderType = (DataSourceProviderType)Enum.Parse(typeof(DataSourceProviderType), this.ddlDataProvider.Text, true);

                // ddlDataProvider.Text returns the selected item's value, the enum name. Unlike
                // saving, a validation failure returns quietly, leaving the marked field and a
                // disabled update button.
                if (!this.ValidateFormFields(dataSourceProviderType))
                {
                    return;
                }

                // Success is shown only when the provider call completes without throwing.
                // CustomDictionary has no case, so nothing is tested for it and the result label
                // stays empty.
                switch (dataSourceProviderType)
                {
                    case DataSourceProviderType.Database:
                    case DataSourceProviderType.DatabasePreloaded:

                        // A connection string and the entered credentials are all the database
                        // test uses.
                        DatabaseDataSourceProvider databaseProvider = new DatabaseDataSourceProvider();
                        databaseProvider.SqlConnectionString = this.txtDatabaseConnectionString.Text;
                        databaseProvider.Connect(this.txtDataSourceUser.Text, this.GetEnteredDataSourcePassword());
                        this.lblTestConnectionResult.Text = "Success";
                        this.lblTestConnectionResult.ForeColor = Color.Green;
                        this.hfConnectivityTest.Value = "Database";
                        break;

                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:

                        int ldapPort;
                        // Uses the same parse-and-range rule as ValidateFormFields. A valid port
                        // is also written into the loaded configuration, which this handler does
                        // not save.
                        int.TryParse(this.txtActiveDirectoryLdapPort.Text, out ldapPort);
                        if (ldapPort < 1
                            || ldapPort > 65535)
                        {
                            this.txtActiveDirectoryLdapPort.BorderColor = Color.Red;
                        }
                        else
                        {
                            this._configuration.ActiveDirectoryLdapPort = ldapPort;
                        }

                        ActiveDirectoryDataSourceProvider activeDirectoryProvider = new ActiveDirectoryDataSourceProvider();
                        activeDirectoryProvider.DomainDn = this.txtActiveDirectoryDomainDn.Text;
                        activeDirectoryProvider.DomainName = this.txtActiveDirectoryDomainName.Text;
                        // The provider type is set to ActiveDirectory here, including when
                        // ActiveDirectoryPreloaded is selected.
                        activeDirectoryProvider.ProviderType = DataSourceProviderType.ActiveDirectory;
                        activeDirectoryProvider.ServerName = this.txtActiveDirectoryServerFqdn.Text;
                        activeDirectoryProvider.UseSsl = this.rbSSL.Checked;
                        activeDirectoryProvider.ServerPort = ldapPort;
                        activeDirectoryProvider.Connect(this.txtDataSourceUser.Text, this.GetEnteredDataSourcePassword());
                        // Connecting alone is not taken as success: the data source user's own
                        // distinguishedName must be readable, and an empty result is turned into a
                        // failure.
                        if (String.IsNullOrEmpty(activeDirectoryProvider.GetUserProperty(this.txtDataSourceUser.Text, "distinguishedName")))
                        {
                            throw new Exception("Could not connect to Data Source");
                        }

                        this.lblTestConnectionResult.Text = "Success";
                        this.lblTestConnectionResult.ForeColor = Color.Green;
                        this.hfConnectivityTest.Value = "ActiveDirectory";
                        break;

                    case DataSourceProviderType.MicrosoftOnline:
                    case DataSourceProviderType.MicrosoftOnlinePreloaded:

                        MicrosoftOnlineDataSourceProvider microsoftOnlineProvider = new MicrosoftOnlineDataSourceProvider();
                        // Only the credentials are passed; no other form field is used for this
                        // test.
                        microsoftOnlineProvider.Connect(this.txtDataSourceUser.Text, this.GetEnteredDataSourcePassword());
                        this.lblTestConnectionResult.Text = "Success";
                        this.lblTestConnectionResult.ForeColor = Color.Green;
                        this.hfConnectivityTest.Value = "MicrosoftOnline";
                        break;
                }

                // The hidden field posts back its value, so a value set by an earlier successful
                // test on this page also enables the button here.
                if (this.hfConnectivityTest.Value != string.Empty)
                {
                    this.btnUpdate.Enabled = true;
                    this.btnUpdate.CssClass = "SubmitButton";
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, connecting or the lookup is shown as Failure in red
                // rather than redirecting.
                Logger.Instance.WriteException(ex, $"{PageName} - {"btnTestConnection_OnClick: "}");
                this.lblTestConnectionResult.Text = "Failure";
                this.lblTestConnectionResult.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// The ddl data provider_ on text changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void ddlDataProvider_OnTextChanged(object sender, EventArgs e)
        {
            try
            {
                // Changing provider disables saving until a later validation or connection test
                // re-enables the button.
                this.btnUpdate.Enabled = false;
                this.btnUpdate.CssClass = "DisabledButton";

                // Stored in session so later requests pick the new provider's dictionary. This
                // parse is case-sensitive on the item value, the enum name.
                this.SelectedDataSourceProviderType = (DataSourceProviderType)Enum.Parse(typeof(DataSourceProviderType), this.ddlDataProvider.SelectedItem.Value);
                // Reloads the configuration and swaps _currentUserAttributes to the new provider's
                // dictionary. This is the second ValidatePage call in the request, and because it
                // is a postback, PopulatePage leaves the fields as posted.
                this.ValidatePage();
            }
            catch (Exception ex)
            {
                // Failures are logged and redirected, as in Page_Load.
                Logger.Instance.WriteException(ex, $"{PageName} - {"ddlDataProvider_OnTextChanged: "}");
                this.Response.Redirect("~/default.aspx");
            }
        }
        #endregion
    }
}
