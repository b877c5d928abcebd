<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_TA_uc_OrganizationLeft" %>
<div id="mnu" runat="server" class="leftmenu"></div>
