/*
 * Shows the signatures that apply to the logged-in Windows user as a paged grid, each row with a
 * Details link to the details page. Page_Load fills the master page's headline, menu and user
 * label, then ValidatePage loads every signature from the shared portal client into a field, and
 * the grid is built from it. Columns are added on the first request only, while BindGrid rebuilds
 * the rows on every request. BindGrid keeps valid, published signatures that the client says apply
 * to the user, and OnRowDataBound adds a status image and a Details button to each row. Errors are
 * logged and shown in lblError rather than thrown, except in Page_Load, which redirects to the
 * home page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.PreviewPortal.Classes;
using LordeTro.UnifiedSignature.PreviewPortal.Models;

namespace LordeTro.UnifiedSignature.PreviewPortal.Pages.Signatures
{
    public partial class Signatures : BasePage
    {
        #region Fields

        private const string PageName = "Signatures";
        /// <summary>
        /// Filled by ValidatePage on each request and then read by BindGrid.
        /// </summary>
        private List<EMailSignature> _eMailSignatures;
        /// <summary>
        /// Null when no logon identity is found. BindGrid then matches signatures against an empty
        /// user name.
        /// </summary>
        private WindowsIdentity _identity;
        #endregion //Fields

        #region Constructors

        public Signatures()
        {
        }

        #endregion //Constructors

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Without a master page, the headline and user label are left alone, but the grid
                // is still filled.
                if (Page.Master != null)
                {
                    var lblMasterHeadLine = Page.Master.FindControl("lblMasterHeadLine") as Label;
                    if (lblMasterHeadLine != null) lblMasterHeadLine.Text = PageName;

                    var pnlMasterMenu = Page.Master.FindControl("pnlMasterMenu") as Panel;
                    if (pnlMasterMenu != null)
                    {
                        pnlMasterMenu.Visible = true;
                    }

                    _identity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                    if (_identity != null)
                    {
                        var lblUser = Page.Master.FindControl("lblUser") as Label;
                        if (lblUser != null)
                            lblUser.Text = string.Format(@"Logged-In as: {0}", _identity.Name);
                    }
                }

                PopulatePage();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"Page_Load: "));
                // Mostly reached from the master-page setup, since PopulatePage catches its own
                // exceptions.
                Response.Redirect(@"~/Default.aspx");
            }
        }        

        #endregion //Event Handlers

        #region Methods

        private void PopulatePage()
        {
            try
            {
                // The signature list must be loaded before the grid binds it, so this order
                // matters.
                ValidatePage();
                GenerateEmailSignaturesGridView();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"PopulatePage: "));
                lblError.Text = exception.Message;
            }
        }

        private void ValidatePage()
        {
            try
            {
                // The false argument is passed to GetEMailSignatures unchanged. A null result
                // becomes an error whose message is shown on the page.
                _eMailSignatures = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignatures(false);
                if (_eMailSignatures == null) throw new Exception(@"No Email Signatures were available.");
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"ValidatePage: "));
                lblError.Text = exception.Message;
            }
        }

        private void GenerateEmailSignaturesGridView()
        {
            // On a postback only the rows are rebound, and the columns are not added a second time
            // here.
            if (IsPostBack)
            {
                BindGrid();
                return;
            }

            try
            {
                // Column order sets the cell indexes used in OnRowDataBound. Publishment is cell 2
                // and Operation is cell 4 (0-based), and both are template fields filled in code.
                var boundFieldSignatureName = new BoundField { HeaderText = @"Signature Name", DataField = @"EmailSignatureName", HeaderStyle = { HorizontalAlign = HorizontalAlign.Center }, ItemStyle = { HorizontalAlign = HorizontalAlign.Center } };
                gvSignatures.Columns.Add(boundFieldSignatureName);

                var boundFieldSignatureLanguage = new BoundField { HeaderText = @"Language", DataField = @"EmailSignatureLanguage", HeaderStyle = { HorizontalAlign = HorizontalAlign.Center }, ItemStyle = { HorizontalAlign = HorizontalAlign.Center } };
                gvSignatures.Columns.Add(boundFieldSignatureLanguage);

                var templateFieldPublishment = new TemplateField { HeaderText = @"Publishment" };
                templateFieldPublishment.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                templateFieldPublishment.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatures.Columns.Add(templateFieldPublishment);

                // The Size column binds the formatted string built in BindGrid, not the raw
                // length.
                var boundFieldTotalSize = new BoundField { HeaderText = @"Size", DataField = @"EmailSignatureNameTotalLength", HeaderStyle = { HorizontalAlign = HorizontalAlign.Center }, ItemStyle = { HorizontalAlign = HorizontalAlign.Center } };
                gvSignatures.Columns.Add(boundFieldTotalSize);

                var templateFieldOperation = new TemplateField { HeaderText = @"Operation" };
                templateFieldOperation.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                templateFieldOperation.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatures.Columns.Add(templateFieldOperation);

                BindGrid();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"GenerateEmailSignaturesGridView: "));
                lblError.Text = exception.Message;
            }
        }

        private void BindGrid()
        {
            try
            {
                var table = new DataTable();
                // These column names must match the DataField values of the bound columns and the
                // names read in OnRowDataBound.
                table.Columns.AddRange(new[]
                                      {
                                          new DataColumn(@"EmailSignatureName", typeof (string)),
                                          new DataColumn(@"EmailSignatureLanguage", typeof (string)),
                                          new DataColumn(@"EmailSignatureIsPublished", typeof (bool)),
                                          new DataColumn(@"EmailSignatureNameTotalLength", typeof (string)),
                                          new DataColumn(@"EmailSignatureId", typeof (string))
                                      });

                foreach (var email in _eMailSignatures)
                {
                    // A signature becomes a row only if it is valid, published and meant for this
                    // user. An invalid one is skipped before any of its other properties are read.
                    if (!EMailSignature.IsValid(email)) continue;
                    if (!email.EMailSignatureIsPublished) continue;
                    if (!UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.ShouldConfigureEmailSignatureForUser(email, _identity != null ? _identity.Name : string.Empty)) continue;
                    // The id comes from casting each signature to EMailSignatureItem. It is not
                    // shown in the grid but is carried for the Details button.
                    table.Rows.Add(email.EMailSignatureName, email.EMailSignatureLanguage, email.EMailSignatureIsPublished,
                        FileIo.ConvertFileSize(email.EMailSignatureTotalLength), ((EMailSignatureItem)email).EMailSignatureItemId);
                }

                gvSignatures.DataSource = table;
                gvSignatures.DataBind();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"BindGrid: "));
                lblError.Text = exception.Message;
            }
        }

        protected void GridViewEmailSignaturesOnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                // The new index has to be set and the grid rebound for the chosen page to appear.
                gvSignatures.PageIndex = e.NewPageIndex;
                BindGrid();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"GridViewEmailSignaturesOnPageIndexChanging: "));
                lblError.Text = exception.Message;
            }
        }

        protected void OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                // Header, footer and pager rows carry no data item, so they are skipped.
                if (e.Row.RowType != DataControlRowType.DataRow) return;
                var row = ((DataRowView)e.Row.DataItem).Row;

                var signatureId = row.Field<string>(@"EmailSignatureId");
                var isPublished = row.Field<bool>(@"EmailSignatureIsPublished");
                const string xImg = @"~/Images/X.png";
                const string vImg = @"~/Images/V.png";
                // BindGrid drops unpublished signatures, so rows that reach this point have
                // isPublished true and get vImg.
                var image = new Image {ImageUrl = isPublished == false ? xImg : vImg};
                e.Row.Cells[2].Controls.Add(image);

                var button = new LinkButton { Text = @"Details", CommandName = @"SignatureDetails", CommandArgument = signatureId};
                // The handler is attached each time rows are bound, and BindGrid also runs on
                // postbacks, so each postback rebuilds the button together with its handler.
                button.Command += GetSignatureDetails;
                button.EnableViewState = true;
                e.Row.Cells[4].Controls.Add(button);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"OnRowDataBound: "));
                lblError.Text = exception.Message;
            }
        }

        private void GetSignatureDetails(object sender, CommandEventArgs e)
        {
            try
            {
                // The chosen id travels to the details page in session state under SignatureId
                // rather than in the URL.
                Session[@"SignatureId"] = e.CommandArgument.ToString();
                // Passing false keeps the current response from being ended with a thread abort,
                // and the redirect is still sent.
                Response.Redirect(SiteUrls.SignatureDetailsUrl, false);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, String.Format("{0} - {1}", PageName, @"GetSignatureDetails: "));
                lblError.Text = exception.Message;
            }
        }

        #endregion //Methods
    }
}
