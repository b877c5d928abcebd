<%@ Page Language="C#" AutoEventWireup="true" Inherits="Transactions_TA_UI_Transactions_WFHList" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web" TagPrefix="dx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Work From Home</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <uc:MainMenu ID="MainMenu" runat="server" />
    <uc:OrganizationLeft ID="OrganizationLeft" runat="server" />
    <h2><asp:Label ID="lbl_Header" runat="server" Text="My Work From Home Requests" /></h2>
    <asp:HiddenField ID="Hidden1" runat="server" />
    <div id="trEmployeeDetails" runat="server" class="row">
        Employee Name <asp:TextBox ID="txt_EmpName" runat="server" />
        Employee ID <asp:TextBox ID="txtEmployeeId" runat="server" />
    </div>
    <div class="row">
        From Date <asp:TextBox ID="txtStartDate" runat="server" />
        To Date <asp:TextBox ID="txtEndDate" runat="server" />
    </div>
    <div class="row">
        Reason
        <asp:DropDownList ID="ddlReason" runat="server">
            <asp:ListItem Value="">All</asp:ListItem><asp:ListItem>Medical</asp:ListItem><asp:ListItem>Personal</asp:ListItem>
            <asp:ListItem>Family Care</asp:ListItem><asp:ListItem>Commute Issues</asp:ListItem><asp:ListItem>Others</asp:ListItem>
        </asp:DropDownList>
        Status
        <asp:DropDownList ID="ddlStatus" runat="server">
            <asp:ListItem Value="">All</asp:ListItem><asp:ListItem>Pending</asp:ListItem><asp:ListItem>Approved</asp:ListItem>
            <asp:ListItem>Forwarded</asp:ListItem><asp:ListItem>Rejected</asp:ListItem><asp:ListItem>Withdrawn</asp:ListItem><asp:ListItem>Deleted</asp:ListItem>
        </asp:DropDownList>
    </div>
    <asp:LinkButton ID="btn_Search" runat="server" Text="Search" OnClick="btn_Search_Click" />
    <asp:LinkButton ID="btn_Clear" runat="server" Text="Clear" OnClick="btn_Clear_Click" />
    <asp:LinkButton ID="btn_add" runat="server" Text="Apply" OnClick="btn_add_Click" />
    <asp:Label ID="lbl_Error" runat="server" ForeColor="Red" />
    <dx:ASPxGridView ID="grv_WFH" runat="server" OnPageIndexChanged="grv_WFH_PageIndexChanged">
        <Columns>
            <dx:GridViewDataColumn FieldName="Employee_Code_Id" Caption="Employee ID" />
            <dx:GridViewDataColumn FieldName="Employee_Name" Caption="Employee Name" />
            <dx:GridViewDataColumn FieldName="FromDateDisplay" Caption="From Date" />
            <dx:GridViewDataColumn FieldName="ToDateDisplay" Caption="To Date" />
            <dx:GridViewDataColumn FieldName="WFH_Reason" Caption="Reason" />
            <dx:GridViewDataColumn FieldName="Remarks" Caption="Remarks" />
            <dx:GridViewDataColumn FieldName="WFH_Status" Caption="Status" />
            <dx:GridViewDataColumn Caption="Warning">
                <DataItemTemplate><%# Convert.ToBoolean(Eval("WarningGenerated")) ? "Yes" : "No" %></DataItemTemplate>
            </dx:GridViewDataColumn>
            <dx:GridViewDataColumn FieldName="SubmittedOnDisplay" Caption="Submitted On" />
            <dx:GridViewDataColumn FieldName="WFH_Id" Caption="WFH Id" Visible="false" />
            <dx:GridViewDataColumn FieldName="Emp_Id" Caption="Emp Id" Visible="false" />
            <dx:GridViewDataColumn FieldName="TimeStamp" Caption="Time Stamp" Visible="false" />
            <dx:GridViewDataColumn Caption="View">
                <DataItemTemplate>
                    <asp:HyperLink ID="lnkView" runat="server" Text="View"
                        NavigateUrl='<%# "TA_UI_Transactions_WFHEntryModify.aspx?WID=" + Eval("WFH_Id") %>' Visible='<%# CanShowWFHViewIcon(Eval("Emp_Id")) %>' />
                </DataItemTemplate>
            </dx:GridViewDataColumn>
            <dx:GridViewDataColumn Caption="Edit">
                <DataItemTemplate>
                    <asp:LinkButton ID="btnEdit" runat="server" Text="Edit" CommandArgument='<%# Eval("WFH_Id") %>' OnClick="btnEdit_Click" />
                </DataItemTemplate>
            </dx:GridViewDataColumn>
            <dx:GridViewDataColumn Caption="Withdraw">
                <DataItemTemplate>
                    <asp:LinkButton ID="btnWithdraw" runat="server" Text="Withdraw" CommandArgument='<%# Eval("WFH_Id") %>' OnClick="btnWithdraw_Click"
                        OnClientClick="return confirm('Withdraw this WFH request?');"
                        Visible='<%# Convert.ToString(Eval("Emp_Id")) == Convert.ToString(Session["EmpAutoID"]) && Convert.ToString(Eval("WFH_Status")) == "Pending" %>' />
                </DataItemTemplate>
            </dx:GridViewDataColumn>
            <dx:GridViewDataColumn Caption="Delete">
                <DataItemTemplate>
                    <asp:LinkButton ID="btnDelete" runat="server" Text="Delete" CommandArgument='<%# Eval("WFH_Id") %>' OnClick="btnDelete_Click"
                        OnClientClick="return confirm('Delete this WFH request?');" />
                </DataItemTemplate>
            </dx:GridViewDataColumn>
        </Columns>
    </dx:ASPxGridView>
</form>
</body>
</html>
