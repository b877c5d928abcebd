<%@ Page Language="C#" AutoEventWireup="true" Inherits="Transactions_TA_UI_Transactions_WFHEntryModify" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Work From Home - Modify</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <uc:MainMenu ID="MainMenu" runat="server" />
    <uc:OrganizationLeft ID="OrganizationLeft" runat="server" />
    <asp:SiteMapPath ID="site" runat="server" />
    <h2><asp:Label ID="lbl_Header" runat="server" Text="Modify Work From Home Request" /></h2>
    <p><asp:Label ID="lblManCount" runat="server" Text="*" ForeColor="Red" /> <asp:Label ID="lbl_IndicatesMandatoryFields" runat="server" Text="Indicates mandatory fields" /></p>
    <div class="row"><asp:Label ID="lbl_Employee" runat="server" Text="Employee Name" /> <asp:Label ID="lbl_EmployeeName" runat="server" /></div>
    <div class="row"><asp:Label ID="lbl_EmployeeIdCaption" runat="server" Text="Employee ID" /> <asp:Label ID="lbl_EmployeeCode" runat="server" /></div>
    <div class="row">
        <asp:Label ID="lbl_FromDateCaption" runat="server" Text="From Date" /> <asp:Label ID="lbl_FromDate" runat="server" />
        <asp:Label ID="lbl_FromSessionCaption" runat="server" Text="Session" /> <asp:Label ID="lbl_FromSession" runat="server" />
    </div>
    <div class="row">
        <asp:Label ID="lbl_ToDateCaption" runat="server" Text="To Date" /> <asp:Label ID="lbl_ToDate" runat="server" />
        <asp:Label ID="lbl_ToSessionCaption" runat="server" Text="Session" /> <asp:Label ID="lbl_ToSession" runat="server" />
    </div>
    <div class="row">
        <asp:Label ID="lbl_WFHReason" runat="server" Text="Reason" /> *
        <asp:DropDownList ID="ddl_WFHReason" runat="server">
            <asp:ListItem Value=""></asp:ListItem><asp:ListItem>Medical</asp:ListItem><asp:ListItem>Personal</asp:ListItem>
            <asp:ListItem>Family Care</asp:ListItem><asp:ListItem>Commute Issues</asp:ListItem><asp:ListItem>Others</asp:ListItem>
        </asp:DropDownList>
    </div>
    <div class="row"><asp:Label ID="lbl_StatusCaption" runat="server" Text="Status" /> <asp:Label ID="lbl_Status" runat="server" /></div>
    <div class="row"><asp:Label ID="lbl_Remarks" runat="server" Text="Remarks" /> <asp:TextBox ID="txt_Remarks" runat="server" TextMode="MultiLine" /></div>
    <div class="row"><asp:Label ID="lbl_WarningCaption" runat="server" Text="Clubbing Warning" /> <asp:Label ID="lbl_WarningGenerated" runat="server" /></div>
    <div id="trJustification" runat="server" class="row">
        <asp:Label ID="lbl_JustificationCaption" runat="server" Text="Justification" /> <asp:Label ID="lbl_Justification" runat="server" />
    </div>
    <h3><asp:Label ID="lbl_DatesHeader" runat="server" Text="WFH Dates" /></h3>
    <asp:GridView ID="grv_Dates" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="Date">
                <ItemTemplate><%# Convert.ToDateTime(Eval("WFHDate")).ToString(Convert.ToString(Session["MDateFormat"])) %></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Session" HeaderText="Session" />
        </Columns>
    </asp:GridView>
    <asp:LinkButton ID="btn_Update" runat="server" Text="Update" OnClick="btn_Update_Click" />
    <asp:LinkButton ID="btn_Cancel" runat="server" Text="Cancel" OnClick="btn_Cancel_Click" />
</form>
</body>
</html>
