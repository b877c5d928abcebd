<%@ WebHandler Language="C#" Class="Organization_OrgUnits" %>
