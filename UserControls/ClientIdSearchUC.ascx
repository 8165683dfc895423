<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ClientIdSearchUC.ascx.cs" Inherits="UserControls_ClientIdSearchUC" %>
<asp:Label ID="lblGroupId" runat="server" Text="Group Id:" AssociatedControlID="ddlGroupId" />
<asp:DropDownList ID="ddlGroupId" runat="server" />
<asp:Label ID="lblClientId" runat="server" Text="Client Id:" AssociatedControlID="txtClientId" />
<asp:TextBox ID="txtClientId" runat="server" MaxLength="20" />
