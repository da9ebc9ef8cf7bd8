/*
 * Shows one client of the signature service, chosen by the id in Session["ClientId"], and lets an
 * operator approve, block or remove it. Every path starts in ValidatePage, which parses that id,
 * finds the client in the full client list from UnifiedSignatureServicePortal and loads the e-mail
 * signature list into the two fields. PopulatePage copies the client into the labels and the
 * signature grid. OnRowDataBound then checks each signature against the client's own signatures to
 * draw the installation marks. The button handlers reload through ValidatePage before acting;
 * failures are logged and either shown in lblError or sent to the default page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Portal.Classes;
using LordeTro.UnifiedSignature.Portal.Models;
using LordeTro.Shared.Infrastructure;
using Control = System.Web.UI.Control;
using TextBox = System.Web.UI.WebControls.TextBox;

namespace LordeTro.UnifiedSignature.Portal.Pages.Clients
{
    // ReSharper disable once UnusedMember.Global
    public partial class ClientDetails : BasePage
    {
        /// <summary>
        /// Format string for log context: Page_Load fills its placeholder with the method name,
        /// while the other methods append their own name after it.
        /// </summary>
        private const string PageName = "ClientDetails - {0}";

        /// <summary>
        /// The client named by the session id, set by ValidatePage on each request and read by
        /// PopulatePage, the button handlers and OnRowDataBound.
        /// </summary>
        private UnifiedSignatureServiceClient _client;
        /// <summary>
        /// Every e-mail signature the service returns, one grid row each; filled by ValidatePage
        /// and read by BindGrid.
        /// </summary>
        private List<EMailSignature> _eMailSignatures;

        // ReSharper disable once UnusedMember.Local
        // ReSharper disable once UnusedParameter.Local
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Without a selected client nothing can be shown, so the throw goes to the catch
                // below, which logs it and sends the user to the default page.
                if (Session["ClientId"] == null)
                {
                    throw new Exception("No valid session");
                }

                if (Page.Master != null)
                {
                    if (Page.Master.FindControl("lblMasterHeadLine") is Label lblMasterHeadLine)
                    {
                        lblMasterHeadLine.Text = "Client Details";
                    }

                    if (Page.Master.FindControl("pnlMasterMenu") is Panel pnlMasterMenu)
                    {
                        pnlMasterMenu.Visible = true;
                    }

                    if (Page.Master.FindControl("lblMasterHeadLine") is Label lblMaster)
                    {
                        lblMaster.Text = "Client Details";
                    }

                    // Shows the caller's Windows identity in the master page, but only when one is
                    // resolved and the label exists.
                    var windowsIdentity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);

                    if (windowsIdentity != null && Page.Master.FindControl("lblUser") is Label lblUser)
                    {
                        lblUser.Text = $@"Logged-In as: {windowsIdentity.Name}";
                    }

                    // Runs on every request, postbacks included, so the labels reflect the client
                    // as the service reports it now; the grid is rebound only on the first request
                    // or by the timer and paging handlers.
                    PopulatePage();
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(PageName, "Page_Load"));
                Response.Redirect("~/default.aspx");
            }
        }

        /// <summary>
        /// Reloads the client, fills the detail labels and IP list, sets the approve/block caption
        /// and shows or hides the modifier panel by client type.
        /// </summary>
        private void PopulatePage()
        {
            try
            {
                ValidatePage();

                // Guards the field reads below in case ValidatePage returned without loading a
                // client.
                if(_client == null) 
                    throw new Exception("Client data was not loaded");

                lblClientID.Text = _client.UnifiedSignatureServiceClientId.ToString();
                lblClientName.Text = _client.UnifiedSignatureServiceClientName;
                lblClientOperatingSystem.Text = _client.UnifiedSignatureServiceClientOperatingSystem;
                lblClientType.Text = _client.UnifiedSignatureServiceClientType.ToString();
                
                // Cleared before refilling so each address appears once, each followed by a line
                // break; an empty address list leaves the placeholder empty.
                phIps.Controls.Clear();

                foreach (var item in _client.UnifiedSignatureServiceClientIpAddresses)
                {
                    phIps.Controls.Add(new Label {Text = item.UnifiedSignatureServiceClientIpAddressIpAddress});
                    phIps.Controls.Add(new LiteralControl("<br />"));
                }

                lblClientLastSynced.Text = _client.UnifiedSignatureServiceClientLastSynched.ToString();
                lblLastStatus.Text = _client.UnifiedSignatureServiceClientLastStatus.ToString();
                lblLastState.Text = _client.UnifiedSignatureServiceClientLastState.ToString();

                // The caption names the opposite of the current state: an approved client offers
                // Block and any other offers Approve, matching the branch
                // btnChangeClientState_OnClick takes.
                btnChangeClientState.Text = _client.UnifiedSignatureServiceClientApproved
                    ? "Block Client"
                    : "Approve Client";

                // Clients of type Other, ManagementPortal or ServiceHost get no remove or state
                // buttons; the two click handlers repeat this type test before calling the
                // service.
                if ((_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureOther) ||
                    (_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal) ||
                    (_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost))
                {
                    pnlClientModifiers.Visible = false;
                }
                else
                {
                    pnlClientModifiers.Visible = true;
                }

                ShowSignaturesGridView();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{PageName} - ClientDetails: ");

                // Without a loaded client the page has nothing to show, so the user leaves;
                // otherwise the labels filled so far stay and the error text is shown.
                if (_client == null)
                {
                    Response.Redirect("~/default.aspx");
                }

                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        /// Loads both fields for this request; any failure, including an id that matches no client,
        /// is logged and redirects to the default page.
        /// </summary>
        private void ValidatePage()
        {
            try
            {
                if (Session["ClientId"] == null)
                {
                    throw new Exception("ClientID session is null");
                }

                // A session value that is not a Guid becomes Guid.Empty and is then looked up like
                // any other id.
                var clientId = Guid.TryParse(Session["ClientId"].ToString(), out var cliienId)
                    ? cliienId
                    : Guid.Empty;

                // Fetches the whole client list and takes the first entry with a matching id; Find
                // returns null when none matches.
                _client = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceClients().Find(cl => cl.UnifiedSignatureServiceClientId == clientId);

                if(_client == null)
                    throw new Exception("Client object has no data");

                _eMailSignatures = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignatures(false);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{PageName} - ValidatePage: ");
                Response.Redirect("~/default.aspx");
            }
        }

        // ReSharper disable once UnusedParameter.Local
        // ReSharper disable once UnusedMember.Local
        protected void Timer_OnTick(object sender, EventArgs e)
        {
            // On a timer postback ShowSignaturesGridView returns before binding, so BindGrid is
            // called here to rebind with the freshly loaded signatures and client.
            PopulatePage();
            BindGrid();
        }

        /// <summary>
        /// Adds four columns: two bound to the table columns from BindGrid and two empty template
        /// columns that OnRowDataBound fills with images.
        /// </summary>
        private void ShowSignaturesGridView()
        {
            // Postbacks skip both the column setup and the binding here; Timer_OnTick and the
            // paging handler rebind on their own.
            if (IsPostBack) return;

            var templateFieldName = new BoundField
            {
                HeaderText = "Signature Name",
                DataField = "EmailSignatureName",
                HeaderStyle = { HorizontalAlign = HorizontalAlign.Center},
                ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
            };

            gvSignatures.Columns.Add(templateFieldName);

            var templateFieldLanguage = new BoundField
            {
                HeaderText = "Language",
                DataField = "EmailSignatureLanguage",
                HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
            };

            gvSignatures.Columns.Add(templateFieldLanguage);

            var templateFieldPublishment = new TemplateField
            {
                HeaderText = "Publishment",
                HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
            };

            gvSignatures.Columns.Add(templateFieldPublishment);

            var templateFieldClientInstallation = new TemplateField
            {
                HeaderText = "Client Installation",
                HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
            };

            gvSignatures.Columns.Add(templateFieldClientInstallation);

            BindGrid();
        }

        /// <summary>
        /// Builds a DataTable with one row per loaded signature and binds it; EmailSignatureStatus
        /// and EmailSignatureId get no visible column but are read back by OnRowDataBound.
        /// </summary>
        private void BindGrid()
        {
            var table = new DataTable();

            table.Columns.AddRange(new[]
            {
                new DataColumn("EmailSignatureName", typeof(string)),
                new DataColumn("EmailSignatureLanguage", typeof(string)), 
                new DataColumn("EmailSignatureStatus", typeof(bool)), 
                new DataColumn("EmailSignatureId", typeof(Guid))
            });

                foreach (var s in _eMailSignatures)
                {
                    var sig = s;

                    var row = table.Rows.Add(
                        sig.EMailSignatureName,
                        sig.EMailSignatureLanguage,
                        sig.EMailSignatureIsPublished,
                        sig.EMailSignatureItemId
                        );
                }

            gvSignatures.DataSource = table;
            gvSignatures.DataBind();
        }

        /// <summary>
        /// Moves to the requested page and rebinds, because postbacks otherwise skip binding.
        /// </summary>
        protected void gvSignatures_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvSignatures.PageIndex = e.NewPageIndex;
            BindGrid();
        }

        /// <summary>
        /// For each data row, puts a V or X image into cells 2 and 3, which are the Publishment and
        /// Client Installation columns in the order ShowSignaturesGridView adds them.
        /// </summary>
        protected void OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var row = ((DataRowView)e.Row.DataItem).Row;

                var signatureId = row.Field<Guid>("EmailSignatureId");
                var eMailSignatureStatus = row.Field<bool>("EmailSignatureStatus");

                // True when the client's own signature list has an entry with this signature's id.
                // For example, a signature that is published but absent from that list gets V
                // under Publishment and X under Client Installation.
                var containsSig =
                    _client.UnifiedSignatureServiceClientEmailSignatures.Exists(sig =>
                        sig.UnifiedSignatureServiceClientEMailSignatureItemId == signatureId);

                var imagePublishment = new Image {ImageUrl = eMailSignatureStatus ? "~/Images/V.png" : "~/Images/X.png"};
                e.Row.Cells[2].Controls.Add(imagePublishment);

                var imageClientInstallation = new Image {ImageUrl = containsSig ? "~/Images/V.png" : "~/Images/X.png"};
                e.Row.Cells[3].Controls.Add(imageClientInstallation);
            }
        }

        // ReSharper disable once UnusedParameter.Local
        // ReSharper disable once UnusedMember.Local
        protected void btnRemoveClient_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Reloads the client from the service so the type check and the removal use
                // current data rather than what the page last showed.
                ValidatePage();

                if(_client == null)
                    throw new Exception("Client data was not loaded");

                // Protected types are rejected here even though their buttons are hidden; the
                // exception message ends up in lblError.
                if ((_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureOther) ||
                    (_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal) ||
                    (_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost))
                {
                    throw new Exception("Cannot remove a client from this type");
                }

                var operationResponse = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.RemoveUnifiedSignatureServiceClient(_client.UnifiedSignatureServiceClientId);

                if (operationResponse.UnifiedSignatureServiceOperationResponseOperationStatus ==
                    UnifiedSignatureServiceOperationStatus.Success)
                {
                    // After a successful removal, returns to the client list without ending the
                    // response.
                    Response.Redirect(SiteUrls.ClientsUrl, false);
                }
                else
                {
                    // A non-success response passes its result text on as the exception message,
                    // which the catch shows to the user.
                    throw new Exception(operationResponse.UnifiedSignatureServiceOperationResponseOperationResult);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{PageName} - btnRemoveClient_OnClick: ");

                // A failure before any client was loaded leaves the page; a later failure keeps
                // the user here with the message.
                if (_client == null)
                {
                    Response.Redirect("~/default.aspx");
                }

                lblError.Text = exception.Message;
            }
        }

        // ReSharper disable once UnusedParameter.Local
        // ReSharper disable once UnusedMember.Local
        protected void btnChangeClientState_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Reloads the client so the choice between block and approve follows the current
                // approval flag.
                ValidatePage();

                if(_client == null)
                    throw new Exception("Client data was not loaded");

                if ((_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureOther) ||
                    (_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal) ||
                    (_client.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost))
                {
                    throw new Exception("Cannot change the state of client from this type");
                }

                UnifiedSignatureServiceOperationResponse operationResponse;

                // Toggles the state: an approved client is blocked and an unapproved one is
                // approved.
                if (_client.UnifiedSignatureServiceClientApproved)
                {
                    operationResponse =
                        UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                            .BlockUnifiedSignatureServiceClient(_client.UnifiedSignatureServiceClientId);
                }
                else
                {
                    operationResponse =
                        UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                            .ApproveUnifiedSignatureServiceClient(_client.UnifiedSignatureServiceClientId);
                }

                if (operationResponse.UnifiedSignatureServiceOperationResponseOperationStatus ==
                    UnifiedSignatureServiceOperationStatus.Success)
                {
                    Response.Redirect(SiteUrls.ClientsUrl);
                }
                else
                {
                    throw new Exception(operationResponse.UnifiedSignatureServiceOperationResponseOperationResult);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{PageName} - btnBlockClient_OnClick: ");

                // A failure before any client was loaded leaves the page; otherwise the service or
                // type error is shown in lblError.
                if (_client == null)
                {
                    Response.Redirect("~/default.aspx");
                }

                lblError.Text = exception.Message;
            }
        }

        // ReSharper disable once UnusedParameter.Local
        // ReSharper disable once UnusedMember.Local
        protected void btnBackToClients_OnClick(object sender, EventArgs e)
        {
            // Returns to the client list without changing anything.
            Response.Redirect(SiteUrls.ClientsUrl);
        }
    }
}
