/*
 * Lists every client of the signature service in a grid, with a status image and a Details link on
 * each row. Page_Load first finishes any approval change stored in session, then reloads the list
 * and rebinds on every request. OnRowDataBound adds the per-row controls and wires their Command
 * handlers. A status click does not act at once: ChangeClientApproval stores ClientId, Operation
 * and CurrentValue in session and redirects to the list URL, and the next Page_Load calls
 * ChangeClientApprovalAction, which blocks or approves the client and clears those keys. A Details
 * click stores ClientId, which the details page reads, and redirects there.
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
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Portal.Classes;
using LordeTro.UnifiedSignature.Portal.Models;
using LordeTro.Shared.Infrastructure;
using Control = System.Web.UI.Control;

namespace LordeTro.UnifiedSignature.Portal.Pages.Clients
{
    public partial class Clients : BasePage
    {
        /// <summary>
        /// Format string for log context; the methods append their own name after it.
        /// </summary>
        private const string PageName = "Clients - {0}";

        /// <summary>
        /// All clients from the service, reloaded by ValidatePage on each request and read by
        /// BindGrid.
        /// </summary>
        private List<UnifiedSignatureServiceClient> _clients;
        /// <summary>
        /// Set to "remove" by the query string; when set, ClientOperation stores the id but does
        /// not go to the details page.
        /// </summary>
        private string _operation;

        protected void Page_Load(object sender, EventArgs e)
        {
            // if operation is ChangeClientStatus
            if (Session["Operation"] != null)
            {
                // A pending change left in session by ChangeClientApproval runs before the list is
                // loaded, so the grid below already shows the new state.
                if (string.CompareOrdinal(Session["Operation"].ToString(), "ChangeClientStatus") == 0)
                {
                    ChangeClientApprovalAction();
                }
            }

            // Lower-cased first, so "Remove" or "REMOVE" also selects remove mode.
            if (Request.QueryString["operation"] != null && Request.QueryString["operation"].ToLower() == "remove")
            {
                _operation = "remove";
            }

            if (Page.Master != null)
            {
                if (Page.Master.FindControl("lblMasterHeadLine") is Label lblMasterHeadLine)
                {
                    lblMasterHeadLine.Text = "Clients";
                }

                if (Page.Master.FindControl("pnlMasterMenu") is Panel pnlMasterMenu)
                {
                    pnlMasterMenu.Visible = true;
                }

                if (Page.Master.FindControl("lblMasterHeadLine") is Label lblMaster)
                {
                    lblMaster.Text = "Clients";
                }

                var windowsIdentity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);

                if (windowsIdentity != null && Page.Master.FindControl("lblUser") is Label lblUser)
                {
                    lblUser.Text = $@"Logged-In as: {windowsIdentity.Name}";
                }
            }
            
            // Binding on every request, postbacks included, recreates the row buttons and their
            // Command handlers so their clicks can be raised.
            PopulatePage();
        }

        /// <summary>
        /// Loads the clients and shows the grid; if an error leaves _clients null the user goes to
        /// the default page, otherwise the message is shown above the grid.
        /// </summary>
        private void PopulatePage()
        {
            try
            {
                ValidatePage();

                ShowClientsGridView();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{PageName} - PopulatePage: ");

                if (_clients == null)
                {
                    Response.Redirect("~/default.aspx");
                }

                lblError.Text = exception.Message;
            }
        }

        private void ValidatePage()
        {
            try
            {
                _clients = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceClients();
            }
            catch (NullReferenceException exception)
            {
                // A null reference while fetching is logged and redirects without ending the
                // response.
                Logger.Instance.WriteException(exception, $"{PageName} - ValidatePage: ");

                Response.Redirect("~/default.aspx", false);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{PageName} - ValidatePage: ");

                // Other errors are rethrown so PopulatePage can decide between redirecting and
                // showing the message.
                throw;
            }
        }

        /// <summary>
        /// Adds the six columns only on the first request, then binds on every call. Cells 2, 4 and
        /// 5 are the template columns OnRowDataBound fills (Type, Status, Operation).
        /// </summary>
        private void ShowClientsGridView()
        {
            if (!IsPostBack)
            {
                var templateField1 = new BoundField
                {
                    HeaderText = "Client Name",
                    DataField = "ClientName",
                    HeaderStyle = {HorizontalAlign = HorizontalAlign.Center},
                    ItemStyle = {HorizontalAlign = HorizontalAlign.Center}
                };

                gvClients.Columns.Add(templateField1);

                var templateField4 = new BoundField
                {
                    HeaderText = "IP",
                    DataField = "ClientIP",
                    HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
                };

                gvClients.Columns.Add(templateField4);

                var templateField2 = new TemplateField
                {
                    HeaderText = "Type",
                    HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Left }
                };

                gvClients.Columns.Add(templateField2);

                var templateField5 = new BoundField
                {
                    HeaderText = "Last Synced",
                    DataField = "LastSynced",
                    HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
                };

                gvClients.Columns.Add(templateField5);

                var templateField3 = new TemplateField
                {
                    HeaderText = "Status",
                    HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
                };

                gvClients.Columns.Add(templateField3);

                var templateField = new TemplateField
                {
                    HeaderText = "Operation",
                    HeaderStyle = { HorizontalAlign = HorizontalAlign.Center },
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
                };

                gvClients.Columns.Add(templateField);
            }

            BindGrid();
        }

        /// <summary>
        /// Builds one table row per client and binds it; ClientID, ClientType and Approved feed
        /// OnRowDataBound rather than bound columns.
        /// </summary>
        private void BindGrid()
        {
            var table = new DataTable();

            table.Columns.AddRange(new[]
            {
                new DataColumn("ClientID", typeof(Guid)),
                new DataColumn("ClientName", typeof(string)), 
                new DataColumn("ClientIP", typeof(string)), 
                new DataColumn("ClientType", typeof(UnifiedSignatureServiceClientType)), 
                new DataColumn("LastSynced", typeof(DateTime)), 
                new DataColumn("Approved", typeof(bool))
            });

                // ReSharper disable once ForeachCanBeConvertedToQueryUsingAnotherGetEnumerator
                foreach (var c in _clients)
                {
                    var client = c;

                    var clientIPs = client.UnifiedSignatureServiceClientIpAddresses;
                    var startValue = string.Empty;
                    // Joins the addresses with a space after each, so A and B give "A B " and an
                    // empty list gives an empty string.
                    var aggregatedClientIPs = clientIPs.Aggregate(startValue,
                        (current, item) => current + item.UnifiedSignatureServiceClientIpAddressIpAddress + " ");

                    table.Rows.Add(
                        client.UnifiedSignatureServiceClientId.ToString(),
                        client.UnifiedSignatureServiceClientName,
                        aggregatedClientIPs,
                        client.UnifiedSignatureServiceClientType,
                        client.UnifiedSignatureServiceClientLastSynched,
                        client.UnifiedSignatureServiceClientApproved
                        );
                }
 
            gvClients.DataSource = table;
            gvClients.DataBind();
        }

        // ReSharper disable once Rename
        protected void OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a DataRowView with the hidden ClientID, Approved and ClientType
            // values.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var row = ((DataRowView)e.Row.DataItem).Row;

                var clientId = row.Field<Guid>("ClientID");
                var clientApproved = row.Field<bool>("Approved");
                var clientType = row.Field<UnifiedSignatureServiceClientType>("ClientType");

                // client type

                var label = new Label {Text = clientType.ToString()};
                // Writes the type name as text into the Type column.
                e.Row.Cells[2].Controls.Add(label);

                // client approved / not approved

                if (clientType == UnifiedSignatureServiceClientType.UnifiedSignatureOther ||
                    clientType == UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal ||
                    clientType == UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)
                {
                    // Protected types get a plain image that shows the state but cannot be
                    // clicked.
                    var linkStatus = new Image
                    {
                        ImageUrl = clientApproved ? "~/Images/V.png" : "~/Images/X.png",
                        ToolTip = "Status of Portal and Service cannot be changed"
                    };

                    e.Row.Cells[4].Controls.Add(linkStatus);
                }
                else
                {
                    // Other types get a clickable image whose argument is "id|True" or "id|False",
                    // split again by ChangeClientApproval.
                    var linkStatus = new ImageButton
                    {
                        ImageUrl = clientApproved ? "~/Images/V.png" : "~/Images/X.png",
                        ToolTip = "Click to change client status",
                        CommandName = "ChangeClientApproval",
                        CommandArgument = clientId + @"|" + clientApproved
                    };

                    // Attached on every bind; the click is handled by ChangeClientApproval.
                    linkStatus.Command += ChangeClientApproval;

                    e.Row.Cells[4].Controls.Add(linkStatus);
                }

                // client details

                var linkDetails = new LinkButton
                {
                    Text = "Details",
                    CommandName = "ClientDetails",
                    CommandArgument = clientId.ToString()
                };

                // Opens the client through ClientOperation, which receives the id as its argument.
                linkDetails.Command += ClientOperation;

                e.Row.Cells[5].Controls.Add(linkDetails);
            }
        }

        /// <summary>
        /// Moves to the requested page and rebinds the freshly loaded list.
        /// </summary>
        protected void gvClients_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvClients.PageIndex = e.NewPageIndex;
            BindGrid();
        }

        /// <summary>
        /// Defers the toggle to the next request: splits the command argument at the first '|' and
        /// stores both parts plus the operation marker in session.
        /// </summary>
        private void ChangeClientApproval(object sender, CommandEventArgs e)
        {
            if(!IsPostBack)
                return;

            // For "abc|False" the '|' is at index 3, so ClientId becomes "abc".
            Session.Add("ClientId", e.CommandArgument.ToString().Substring(0, e.CommandArgument.ToString().IndexOf(@"|", StringComparison.Ordinal)));
            Session.Add("Operation", "ChangeClientStatus");
            // The rest after the '|' is taken: for "abc|False", Substring(4, 9 - 3 - 1 = 5) gives
            // "False".
            Session.Add("CurrentValue", e.CommandArgument.ToString().Substring(e.CommandArgument.ToString().IndexOf(@"|", StringComparison.Ordinal) + 1,
                e.CommandArgument.ToString().Length - e.CommandArgument.ToString().IndexOf(@"|", StringComparison.Ordinal) - 1));

            // Reloading the list URL makes Page_Load find the Operation marker and run
            // ChangeClientApprovalAction.
            Response.Redirect(SiteUrls.ClientsUrl);
        }

        /// <summary>
        /// Applies the stored toggle: "True" (currently approved) blocks the client, "False"
        /// approves it, and any other value does nothing.
        /// </summary>
        private void ChangeClientApprovalAction()
        {
            try
            {
                // All three keys are needed; if one is missing, the throw shows the message and
                // the finally block still clears the keys.
                if (Session["ClientId"] == null || Session["Operation"] == null || Session["CurrentValue"] == null)
                    throw new Exception("Missing data. Operation could not be completed.");

                // An unparseable id leaves clientId as Guid.Empty, which the next check rejects.
                Guid.TryParse(Session["ClientId"].ToString(), out var clientId);

                if(clientId == Guid.Empty)
                    throw new Exception("Wrong client ID.");

                // Stays Acknowledged when CurrentValue is neither "True" nor "False".
                var result = new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Acknowledged, "");

                // Ordinal comparison matches bool.ToString output exactly, so "true" in lower case
                // would match neither branch.
                if (string.CompareOrdinal(Session["CurrentValue"].ToString(), "True") == 0)
                {
                    result =
                        UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                            .BlockUnifiedSignatureServiceClient(clientId);
                }
                else if (string.CompareOrdinal(Session["CurrentValue"].ToString(), "False") == 0)
                {
                    result =
                        UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                            .ApproveUnifiedSignatureServiceClient(clientId);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{PageName} - ChangeClientApprovalAction: ");

                lblError.Text = exception.Message;
            }
            finally
            {
                // Cleared whether the action succeeded or not, so a later load of the list does
                // not repeat the toggle.
                Session["ClientId"] = null;
                Session["Operation"] = null;
                Session["CurrentValue"] = null;
            }
        }

        /// <summary>
        /// Stores the selected id for the details page, which reads Session["ClientId"].
        /// </summary>
        private void ClientOperation(object sender, CommandEventArgs e)
        {
            Session.Add("ClientId", e.CommandArgument.ToString());

            // ReSharper disable once InvertIf
            if (string.IsNullOrEmpty(_operation))
            {
                // Leaves the details page this marker; remove mode skips the redirect and stays on
                // the list.
                Session.Add("operation", "details");
                Response.Redirect(SiteUrls.ClientsDetailsUrl);
            }
        }

        // ReSharper disable once UnusedParameter.Local
        
        protected void Timer_OnTick(object sender, EventArgs e)
        {
            // Reloads the client list and rebinds the grid on each tick.
            PopulatePage();
        }
    }
}
