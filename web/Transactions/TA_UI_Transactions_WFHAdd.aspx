<%@ Page Language="C#" AutoEventWireup="true" Inherits="Transactions_TA_UI_Transactions_WFHAdd" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Work From Home - Apply</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <uc:MainMenu ID="MainMenu" runat="server" />
    <uc:OrganizationLeft ID="OrganizationLeft" runat="server" />
    <asp:SiteMapPath ID="site" runat="server" />
    <h2><asp:Label ID="lbl_Header" runat="server" /></h2>
    <p><asp:Label ID="lblManCount" runat="server" Text="*" ForeColor="Red" /> <asp:Label ID="lbl_IndicatesMandatoryFields" runat="server" /></p>
    <input type="hidden" id="hdnEmployeeId" runat="server" />
    <asp:HiddenField ID="Hidden1" runat="server" />
    <div id="trEmployeeID" runat="server" class="row">
        <asp:Label ID="lbl_Employee" runat="server" /> <asp:TextBox ID="txt_EmployeeId" runat="server" />
        <asp:LinkButton ID="btn_Search" runat="server" Text="Search" OnClick="btn_Search_Click" />
    </div>
    <div class="row"><asp:Label ID="lbl_EmployeeName" runat="server" Text="Employee Name" /> <asp:TextBox ID="txt_Name" runat="server" ReadOnly="true" /></div>
    <div id="trWFHEligibility" runat="server" class="row">
        <asp:Label ID="lbl_WFHEligibilityCaption" runat="server" Text="WFH Eligibility" /> <asp:Label ID="lbl_WFHEligibility" runat="server" />
    </div>
    <div class="row">
        <asp:Label ID="lbl_FromDate" runat="server" /> * <asp:TextBox ID="txt_FromDate" runat="server" />
        <asp:Label ID="lbl_SessionFrom" runat="server" Text="Session" />
        <asp:DropDownList ID="ddl_SessionFrom" runat="server">
            <asp:ListItem>Full Day</asp:ListItem><asp:ListItem>First Half</asp:ListItem><asp:ListItem>Second Half</asp:ListItem>
        </asp:DropDownList>
    </div>
    <div class="row">
        <asp:Label ID="lbl_ToDate" runat="server" /> * <asp:TextBox ID="txt_ToDate" runat="server" />
        <asp:Label ID="lbl_SessionTo" runat="server" Text="Session" />
        <asp:DropDownList ID="ddl_SessionTo" runat="server">
            <asp:ListItem>Full Day</asp:ListItem><asp:ListItem>First Half</asp:ListItem><asp:ListItem>Second Half</asp:ListItem>
        </asp:DropDownList>
        <asp:LinkButton ID="btn_CheckLimit" runat="server" Text="Check clubbing limit" OnClick="btn_CheckLimit_Click" />
    </div>
    <div class="row">
        <asp:Label ID="lbl_WFHReason" runat="server" /> *
        <asp:DropDownList ID="ddl_WFHReason" runat="server">
            <asp:ListItem Value=""></asp:ListItem><asp:ListItem>Medical</asp:ListItem><asp:ListItem>Personal</asp:ListItem>
            <asp:ListItem>Family Care</asp:ListItem><asp:ListItem>Commute Issues</asp:ListItem><asp:ListItem>Others</asp:ListItem>
        </asp:DropDownList>
    </div>
    <div class="row"><asp:Label ID="lbl_Remarks" runat="server" /> <asp:TextBox ID="txt_Remarks" runat="server" TextMode="MultiLine" /></div>
    <div id="div_WarningPanel" runat="server" class="warning" style="display:none">
        <asp:Label ID="lbl_WarningText" runat="server" ForeColor="Red" /><br />
        <asp:CheckBox ID="chk_WarningAck" runat="server" />
    </div>
    <asp:LinkButton ID="btn_Submit" runat="server" Text="Submit" OnClick="btn_Submit_Click" />
    <asp:LinkButton ID="btn_Cancel" runat="server" Text="Cancel" OnClick="btn_Cancel_Click" />
</form>
</body>
</html>
