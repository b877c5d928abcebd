<%@ Page Language="C#" AutoEventWireup="true" Inherits="Organization_TA_UI_Organization_LevelsModify" %>
<%@ Register TagPrefix="uc" TagName="LevelsModify" Src="~/UserControls/TA/uc_LevelsModify.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Organization - Modify Unit</title>
    <script type="text/javascript" src="../js/levels.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <uc:MainMenu ID="MainMenu" runat="server" />
    <uc:OrganizationLeft ID="OrganizationLeft" runat="server" />
    <h2>Modify <asp:Label ID="lbl_UnitName" runat="server" /></h2>
    <p>Parent units:</p>
    <uc:LevelsModify ID="LevelsModify" runat="server" />
</form>
</body>
</html>
