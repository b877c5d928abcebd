<%@ Page Language="C#" AutoEventWireup="true" Inherits="Index" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Time &amp; Attendance - Login</title></head>
<body>
<form id="form1" runat="server">
    <h2>Time &amp; Attendance</h2>
    <div>User ID <asp:TextBox ID="txtUserId" runat="server" /></div>
    <div>Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></div>
    <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
    <asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
</form>
</body>
</html>
