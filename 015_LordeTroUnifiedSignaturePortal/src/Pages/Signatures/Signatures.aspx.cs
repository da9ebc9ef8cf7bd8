/*
 * Lists every e-mail signature in a grid showing its name, language, a published icon, its size
 * and a Details link. Page_Load reads an optional "operation" query value and fills the master
 * page labels, then PopulatePage fetches the list through ValidatePage and binds the grid on every
 * request, postbacks included. OnRowDataBound adds the icon and a LinkButton to each data row.
 * Clicking that button stores the row's id in the session under "SignatureId" and, unless an
 * operation was given, redirects to the details page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Management;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Portal.Classes;
using LordeTro.UnifiedSignature.Portal.Models;

namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class Signatures : BasePage
    {
        /// <summary>
        /// Log tag for this page. The methods pass it as the first argument of a "{0} - {1}"
        /// format, together with their own name.
        /// </summary>
        private const string PageName = "Signatures - {0}";


        

        /// <summary>
        /// Filled by ValidatePage on each request. BindGrid and paging read it later in that same
        /// request.
        /// </summary>
        private List<EMailSignature> _eMailSignatures;
        /// <summary>
        /// Only "edit" or "remove" (compared case-insensitively) are kept, so ?operation=EDIT
        /// yields "edit". Any other value leaves it null. When set, it stops GetSignatureDetails
        /// from redirecting.
        /// </summary>
        private string _operation;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["operation"] != null)
            {
                if (Request.QueryString["operation"].ToLower() == "edit")
                    _operation = "edit";
            }

            if (Request.QueryString["operation"] != null)
            {
                if (Request.QueryString["operation"].ToLower() == "remove")
                    _operation = "remove";
            }

            if (this.Page.Master != null)
            {
                Label lblMasterHeadLine = this.Page.Master.FindControl("lblMasterHeadLine") as Label;

                if (lblMasterHeadLine != null)
                    lblMasterHeadLine.Text = "Signatures";

                Panel pnlMasterMenu = this.Page.Master.FindControl("pnlMasterMenu") as Panel;

                if (pnlMasterMenu != null)
                {
                    pnlMasterMenu.Visible = true;
                }

                var userName = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                if (userName != null)
                {
                    Label lblLoginUser = this.Page.Master.FindControl("lblUser") as Label;
                    if (lblLoginUser != null)
                        lblLoginUser.Text = string.Format("Logged-In as: {0}", userName.Name);
                }
            }

            // Runs on postbacks too, so the grid is rebound and each row's Details button is
            // recreated on every request.
            PopulatePage();
        }
        
        private void PopulatePage()
        {
            try
            {
                // Errors from ValidatePage or binding are logged and shown in lblError, and the
                // page still renders.
                ValidatePage();

                ShowEmailSignaturesGridView();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format("{0} - {1}", Signatures.PageName, "PopulatePage: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        /// A NullReferenceException redirects without ending the response and leaves
        /// _eMailSignatures null. Any other exception is rethrown to PopulatePage.
        /// </summary>
        private void ValidatePage()
        {
            try
            {
                _eMailSignatures = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignatures(false);
            }
            catch (NullReferenceException exception)
            {
                Logger.Instance.WriteException(exception, string.Format("{0} - {1}", Signatures.PageName, "ValidatePage: "));
                Response.Redirect("~/default.aspx", false);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format("{0} - {1}", Signatures.PageName, "ValidatePage: "));
                throw;
            }
        }

        #region Emails
        /// <summary>
        /// Columns are added only on the first request. Indexes 2 ("Publishment") and 4
        /// ("Operation") are empty template columns that OnRowDataBound fills, so their order must
        /// stay as written.
        /// </summary>
        private void ShowEmailSignaturesGridView()
        {
            if (!IsPostBack)
            {
                var boundColumn = new BoundField();
                boundColumn.HeaderText = "Signature Name";
                boundColumn.DataField = "EmailSignatureName";
                boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatures.Columns.Add(boundColumn);

                boundColumn = new BoundField();
                boundColumn.HeaderText = "Language";
                boundColumn.DataField = "EmailSignatureLanguage";
                boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatures.Columns.Add(boundColumn);

                var templateColumn = new TemplateField { HeaderText = "Publishment" };
                templateColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                templateColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatures.Columns.Add(templateColumn);

                boundColumn = new BoundField();
                boundColumn.HeaderText = "Size";
                boundColumn.DataField = "EmailSignatureNameTotalLength";
                boundColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                boundColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatures.Columns.Add(boundColumn);

                templateColumn = new TemplateField { HeaderText = "Operation" };
                templateColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                templateColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatures.Columns.Add(templateColumn);
            }

            BindGrid();
        }

        private void BindGrid()
        {
            // "EmailSignatureIsPublished" and "EmailSignatureId" have no bound column. They are
            // read back from each row in OnRowDataBound.
            var items = new DataTable();

            items.Columns.AddRange(new[]
            {
                new DataColumn("EmailSignatureName", typeof (string)), 
                new DataColumn("EmailSignatureLanguage", typeof (string)),
                new DataColumn("EmailSignatureIsPublished", typeof (bool)), 
                new DataColumn("EmailSignatureNameTotalLength", typeof(string)), 
                new DataColumn("EmailSignatureId", typeof (string))
            });

            foreach (EMailSignature d in _eMailSignatures)
            {
                // The total length is turned into display text by FileIo.ConvertFileSize.
                var row = items.Rows.Add(d.EMailSignatureName, d.EMailSignatureLanguage, d.EMailSignatureIsPublished, FileIo.ConvertFileSize((double)d.EMailSignatureTotalLength), d.EMailSignatureItemId);
            }

            gvSignatures.DataSource = items;
            gvSignatures.DataBind();
        }

        /// <summary>
        /// Rebinds from the list already loaded earlier in this request, now with the new page
        /// index.
        /// </summary>
        protected void gvSignatures_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvSignatures.PageIndex = e.NewPageIndex;
            BindGrid();
        }

        protected void OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            
            // Header, footer and pager rows are skipped because they carry no DataRowView.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var row = ((DataRowView)e.Row.DataItem).Row;
                var signatureId = row.Field<string>("EmailSignatureId");

                var isPublished = row.Field<bool>("EmailSignatureIsPublished");

                var image = new Image { ImageUrl = isPublished ? "~/Images/V.png" : "~/Images/X.png" };
                // Cell 2 is the "Publishment" template column.
                e.Row.Cells[2].Controls.Add(image);

                // parameter is chosen in row creation
                var lb = new LinkButton { Text = "Details", CommandName = "SignatureDetails", CommandArgument = signatureId };
                // The row's id travels as CommandArgument, so one handler serves every row.
                lb.Command += GetSignatureDetails;
                lb.EnableViewState = true;

                // Cell 4 is the "Operation" template column.
                e.Row.Cells[4].Controls.Add(lb);
            }
        }

        private void GetSignatureDetails(object sender, CommandEventArgs e)
        {
            // Stores the id as a string, which SignatureDetails.ValidatePage parses with
            // Guid.Parse. The session entry is set even when no redirect follows.
            Session.Add("SignatureId", e.CommandArgument.ToString());

            if (string.IsNullOrEmpty(_operation))
                Response.Redirect(SiteUrls.SignatureDetailsUrl, false);
        }
        #endregion //Emails
    }
}
