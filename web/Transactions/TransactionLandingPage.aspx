<%@ Page Language="C#" AutoEventWireup="true" Inherits="Base.BasePage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Time &amp; Attendance</title></head>
<body>
<form id="form1" runat="server">
    <uc:MainMenu ID="MainMenu" runat="server" />
    <uc:OrganizationLeft ID="OrganizationLeft" runat="server" />
    <h2>Transactions</h2>
</form>
</body>
</html>
