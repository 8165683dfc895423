<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmBidTransactionNew.aspx.cs" Inherits="IPO_frmBidTransactionNew" %>

<%@ Register Assembly="FTWebControl" Namespace="FTWebControl" TagPrefix="cc2" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Bid</title>
    <link type="text/css" rel="Stylesheet" href="<%=FT.BasePage.CSSFolder%>styles.css" />
</head>
<body>
    <form id="frmBidTransaction" runat="server">
        <div class="boxNB stTxt pA2">
            <cc2:FTWebLabel ID="lblMessage" runat="server" CssClass="tcR" />
            <asp:Panel ID="pnlBid" runat="server">
                <table border="0" cellpadding="3" cellspacing="0">
                    <tr><td class="lblFld">Code:</td><td><asp:Label ID="lblIPOCode" runat="server" /></td></tr>
                    <tr><td class="lblFld">Application No:</td><td><asp:Label ID="lblApplicationNo" runat="server" /></td></tr>
                    <tr><td class="lblFld">Revision No:</td><td><asp:Label ID="lblRevisionNo" runat="server" /></td></tr>
                    <tr><td class="lblFld">Status:</td><td><asp:Label ID="lblStatus" runat="server" /></td></tr>
                    <tr><td class="lblFld">Client:</td><td><asp:Label ID="lblClient" runat="server" /></td></tr>
                    <tr><td class="lblFld">Exchange:</td><td><asp:Label ID="lblExchange" runat="server" /></td></tr>
                    <tr><td class="lblFld">Bid Date:</td><td><asp:Label ID="lblBidDate" runat="server" /></td></tr>
                    <tr><td class="lblFld">Bid Quantity:</td><td><asp:TextBox ID="txtQuantity" runat="server" CssClass="txtboxSizeNormal" /></td></tr>
                    <tr><td class="lblFld">Bid Price:</td><td><asp:TextBox ID="txtPrice" runat="server" CssClass="txtboxSizeNormal" /></td></tr>
                </table>
                <cc2:FTWebButton ID="btnSave" runat="server" Text="Save" CssClass="btn mR4" OnClick="btnSave_Click" />
            </asp:Panel>
            <a href="frmModificationReport.aspx" class="lnkTxt">Back to the report</a>
        </div>
    </form>
</body>
</html>
