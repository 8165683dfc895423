<%@ Control Language="C#" AutoEventWireup="true" CodeFile="DateTimePickerUC.ascx.cs" Inherits="UserControls_DateTimePickerUC" %>
<table cellpadding="0" cellspacing="0" border="0">
    <tr>
        <td id="tdDate" runat="server">
            <asp:TextBox ID="txtDate" runat="server" />
            <asp:Button ID="btnCalendar" runat="server" Text="..." CausesValidation="false" OnClick="btnCalendar_Click" />
            <asp:Calendar ID="calDate" runat="server" Visible="false" OnSelectionChanged="calDate_SelectionChanged" />
        </td>
    </tr>
</table>
