<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Signatures.NewSignature" %>
<asp:Content ContentPlaceHolderID="HeadContentPlaceHolder" runat="server">
    <style type="text/css">.row { margin: 4px 0; } .lbl { display: inline-block; width: 200px; vertical-align: top; }</style>
</asp:Content>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <ajaxToolkit:ToolkitScriptManager ID="toolkitScriptManager" runat="server" />
    <asp:Panel ID="pnlSignatureDetails" runat="server">
        <asp:Panel ID="pnlSignatureCreationDetails" runat="server">
            <div class="row"><span class="lbl">Name:</span> <asp:TextBox ID="txtSignatureName" runat="server" MaxLength="255" Width="250" /></div>
            <div class="row"><span class="lbl">Language:</span> <asp:DropDownList ID="ddlLanguages" runat="server" Width="256" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlSignatureEdit" runat="server" Visible="false">
            <div class="row"><span class="lbl">Name:</span> <asp:Label ID="lblSignatureName" runat="server" /></div>
            <div class="row"><span class="lbl">Language:</span> <asp:Label ID="lblLanguage" runat="server" /></div>
        </asp:Panel>
        <div class="row"><span class="lbl">Groups:</span> 
            <asp:ListBox ID="lbGroups" runat="server" Rows="4" Width="256" /><br />
            <asp:Button ID="btnShowADGroups" runat="server" Text="Choose Groups..." OnClick="btnShowADGroups_OnClick" />
        </div>
        <div class="row"><span class="lbl">Use for new e-mails:</span> <asp:CheckBox ID="chkUsedForNewEmails" runat="server" Checked="true" /></div>
        <div class="row"><span class="lbl">Use for replies and forwards:</span> <asp:CheckBox ID="chkUsedForReply" runat="server" /></div>
        <div class="row"><span class="lbl">Configure automatically:</span> <asp:CheckBox ID="chkAutoConfigure" runat="server" /></div>
        <div class="row"><span class="lbl">Enforce by policy:</span> <asp:CheckBox ID="chkEnforcePolicy" runat="server" /></div>
        <asp:Panel ID="pnlIsPublished" runat="server" Visible="false">
            <div class="row"><span class="lbl">Published:</span> <asp:CheckBox ID="chkPublished" runat="server" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlSignatureImages" runat="server">
            <div class="row"><span class="lbl">Images:</span> 
                <asp:FileUpload ID="fuSignatureFile" runat="server" />
                <asp:Button ID="btnUploadFile" runat="server" Text="Upload" OnClick="btnUploadFile_OnClick" />
            </div>
        </asp:Panel>
        <asp:Panel ID="pnlShowImages" runat="server">
            <asp:PlaceHolder ID="phShowUploadedImages" runat="server" />
        </asp:Panel>
    </asp:Panel>
    <asp:Panel ID="pnlNewSignatureSubmit" runat="server">
        <asp:Button ID="btnCreateNewSignature" runat="server" Text="Create and Design" OnClick="btnCreateNewSignature_OnClick" />
        <asp:Button ID="btnBackToSignaturesList" runat="server" Text="Back" OnClick="btnBackToSignaturesList_OnClick" />
    </asp:Panel>
    <asp:Panel ID="pnlUpdateSignatureSubmit" runat="server" Visible="false">
        <asp:HiddenField ID="hfSignature" runat="server" />
        <asp:Button ID="btnSaveSignatureChanges" runat="server" Text="Save Changes" CommandArgument="SaveChanges" OnClick="btnUpdateExistingSignature_OnClick" />
        <asp:Button ID="btnUpdateExistingSignature" runat="server" Text="Save and Design" CommandArgument="Design" OnClick="btnUpdateExistingSignature_OnClick" />
        <asp:Button ID="btnBackToSignatureDetails" runat="server" Text="Back" OnClick="btnBackToSignatureDetails_OnClick" />
    </asp:Panel>
    <asp:Panel ID="pnlMissingConfiguration" runat="server" Visible="false">
        The service is not configured yet: <asp:HyperLink ID="hlConfiguration" runat="server" NavigateUrl="~/Pages/Configuration/Configuration.aspx" Text="configure it" />.
    </asp:Panel>
    <p><asp:Label ID="lblMessage" runat="server" CssClass="error" /></p>
    <asp:HiddenField ID="hfImages" runat="server" />
    <asp:HiddenField ID="hfGroupSearch" runat="server" />

    <asp:Panel ID="pnlPopup" runat="server">
        <h3>Choose Groups</h3>
        <asp:UpdatePanel ID="upPnlPopup" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="txtGroupSearch" runat="server" MaxLength="255" />
                <asp:Button ID="btnSearchGroup" runat="server" Text="Search" OnClick="btnSearchGroup_OnClick" />
                <asp:Button ID="btnClearResults" runat="server" Text="Clear" CommandArgument="Clear" OnClick="btnSearchGroup_OnClick" />
                <table class="form"><tr>
                    <td>
                        <asp:GridView ID="gvADGroups" runat="server" CssClass="grid" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                            EmptyDataText="No groups." OnPageIndexChanging="gvADGroups_OnPageIndexChanging">
                            <Columns>
                                <asp:BoundField HeaderText="Group" DataField="ADGroupName" />
                                <asp:TemplateField>
                                    <ItemTemplate>
                                        <asp:LinkButton ID="lbAddToGroup" runat="server" Text="Add" CommandArgument='<%# Eval("ADGroupName") %>' OnClick="lbAddToGroup_OnClick" />
                                        <asp:LinkButton ID="lbShowMembers" runat="server" Text="Members" CommandArgument='<%# Eval("ADGroupName") %>' OnClick="lbShowMembers_OnClick" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                    </td>
                    <td>
                        <asp:Label ID="lblGroupMembers" runat="server" />
                        <asp:GridView ID="gvGroupMembers" runat="server" CssClass="grid" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                            OnPageIndexChanging="gvGroupMembers_OnPageIndexChanging">
                            <Columns>
                                <asp:BoundField HeaderText="Member" DataField="FullName" />
                            </Columns>
                        </asp:GridView>
                    </td>
                    <td>
                        Chosen groups:<br />
                        <asp:ListBox ID="lbChosenGroups" runat="server" Rows="6" Width="200" SelectionMode="Multiple" /><br />
                        <asp:Button ID="btnRemoveGroups" runat="server" Text="Remove Selected" OnClick="btnRemoveGroups_OnClick" />
                        <asp:Button ID="btnClearList" runat="server" Text="Remove All" CommandArgument="RemoveAll" OnClick="btnRemoveGroups_OnClick" />
                    </td>
                </tr></table>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:Button ID="btnClosePopup" runat="server" Text="Done" OnClick="btnClosePopup_OnClick" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender" runat="server" TargetControlID="btnShowADGroups" PopupControlID="pnlPopup" />
</asp:Content>
