<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeFile="frmModificationReport.aspx.cs"
    Inherits="IPO_frmModificationReport" %>

<%@ Register Src="../UserControls/DateTimePickerUC.ascx" TagName="DateTimePickerUC"
    TagPrefix="uc1" %>
<%@ Register Src="../UserControls/ClientIdSearchUC.ascx" TagName="ClientIdSearchUC"
    TagPrefix="uc2" %>
<%@ Register Assembly="FTWebControl" Namespace="FTWebControl" TagPrefix="cc2" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link type="text/css" rel="Stylesheet" href=<%=FT.BasePage.CSSFolder%>styles.css />

    <script language="javascript" type="text/javascript" src="<%=JSFolder%>jquery-1.5.1.js"></script>
    <script language="javascript" type="text/javascript" src="<%=JSFolder%>jquery.simplemodal.js"></script>
    <script language="javascript" type="text/javascript" src="<%=JSFolder%>Global.js"></script>
    <script language="javascript" type="text/javascript" src="<%=JSFolder%>Function.js"></script>
    <script language="javascript" type="text/javascript" src="<%=JSFolder%>IPORejectionReport.js"></script>
    <script language="javascript" type="text/javascript" src="<%=JSFolder%>Constants.js"></script>
    <script language="javascript" type="text/javascript" src="<%=JSFolder%>FTColumnSort.js"></script>
    <script language="javascript" type="text/javascript" src="<%=JSFolder%>IPOConstants.js"></script>

</head>
<body>

    <script type="text/javascript" language="javascript">
        var  bAdminUser = IsAdminUser('<%=FT.GenericBL.GenericConfigManager.IsAdminUser%>');
        
        $(document).ready(function ()
        { 
            AssignColumnSorting('grdModificationReport');
            HidePopUpHeader('<%=FT.GenericBL.ResourceManager.GetCultureSpecificNames("Modification & Cancellation Report")%>','<%=FT.SessionManager.GetLoggedinUser.LoginThroughOdin%>');
            var  SCREEN_HEIGHT = C_V_ALLIED_REPORT_FRAME_HEIGHT-180;   
            //Check if not Admin User 
            if(!bAdminUser)
            {
                var strMenuType = '<%=FT.GenericBL.ConfigManager.MENU_TYPE%>';
            }
        });
        
        
    </script>

    <form id="frmModificationReport" runat="server">
        <asp:ScriptManager ID="scmanModReport" runat="server" />
        <div id="divResize" class="boxNB stTxt pA2">
            <div>
                <asp:ValidationSummary id="vsTransaction" cssclass='tcR' runat="server" 
                    enableclientscript="true" />
            <table width="100%" border="0" cellspacing="0" cellpadding="3">
                  <tr>
                    <td>
                      <table width="100%" border="0" cellpadding="3" cellspacing="0">
                        <tr>
                          <td class="lblFld"  align="left">
                              <cc2:FTWebLiteral ID="lblOfferType" runat="server" Text="Offer Type:" /></td>
                    <td colspan="3"  align="left">
                        <asp:DropDownList ID="ddlOfferType" runat="server" 
                               CssClass="dropdownSize"  OnSelectedIndexChanged="ddlOfferType_SelectedIndexChanged" 
                                AutoPostBack="true" TabIndex="1">
                                <asp:ListItem Text="ALL"  value="0" Selected="true" ></asp:ListItem>
                                <asp:ListItem Text="IPO" value="1" ></asp:ListItem>
                                <asp:ListItem Text="FPO" value="2" ></asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td width="15%" class="lblFld"  align="left">
                        <cc2:FTWebLiteral ID="FTWebLiteral1" runat="server" Text="Code:" />
                    </td>
                    <td  align="left">
                        <asp:DropDownList ID="ddlIPOCode" runat="server" CssClass="dropdownSize"
                               TabIndex="2">
                        </asp:DropDownList>
                    </td>
                    <td width="20%" class="lblFld txtRt"  align="left">
                        <cc2:FTWebLiteral ID="FTWebLiteral2" runat="server" Text="Exchange:" />
                    </td>
                    <td width="25%"  align="left">
                        <asp:DropDownList ID="ddlExch" runat="server" 
                               CssClass="dropdownSize" TabIndex="3">
                        </asp:DropDownList>
                    </td>
                    <td class="lblFld txtRt"  align="left">
                        <cc2:FTWebLiteral ID="FTWebLiteral3" runat="server" Text="Status:" /></td>
                    <td  align="left">
                        <asp:DropDownList ID="ddlStatus" runat="server" CssClass="dropdownSize"
                               TabIndex="4">
                        </asp:DropDownList>
                    </td>
                </tr>
                <%if (FT.GenericBL.GenericConfigManager.IsAdminUser)
                   {%>
                <tr>
                    <td class="lblFld">
                        Search:
                    </td>
                    <td>
                        <asp:RadioButtonList ID= "rblClient" runat="server" 
                                OnSelectedIndexChanged="rblClient_SelectionChanged" 
                               RepeatDirection="Horizontal" TabIndex="5">
                        <asp:ListItem Value="0" Text="All" Selected="true">      
                        </asp:ListItem>                          
                        <asp:ListItem Value="1" Text="Client">
                        </asp:ListItem>                          
                        </asp:RadioButtonList>
                    </td>
                    <td>
                        <asp:CheckBox ID="chkManual" runat="server" Text="Walkin Client" TabIndex="5"  /></td>
                    <td colspan="3">
                        <uc2:ClientIdSearchUC ID="ClientIdSearchUC" runat="server" tabindex="7" GroupIdWidth="80px" SpaceBetween="20px"/>
                    </td>
                </tr>
                <%} %>
                <tr>
                   <td width="15%" class="lblFld"  align="left">
                        <cc2:FTWebLiteral ID="FTWebLiteral4" runat="server" Text="From Date:" /></td>
                    <td  align="left">
                        <uc1:DateTimePickerUC id="txtStartDate" TextClass="txtboxSizeNormal" TdClass="td" AlphaAllowed="N" tabindex="7" Enabled="Y" DateFormat="dd-MM-yyyy" TodayDate="N" ReadOnly="Y" TabIndexCalendar="8" runat="server"/>
                    </td>
                    <td width="20%" class="lblFld txtRt"  align="left">
                        <cc2:FTWebLiteral ID="FTWebLiteral5" runat="server" Text="To Date:"  /></td>
                    <td colspan="3"  align="left">
                        <uc1:DateTimePickerUC id="txtEndDate" TextClass="txtboxSizeNormal" TdClass="td" AlphaAllowed="N" tabindex="8" Enabled="Y" DateFormat="dd-MM-yyyy" TodayDate="N" ReadOnly="Y" TabIndexCalendar="9" runat="server"/> 
                    </td>
                </tr>
                <tr>
                    <td class="lblFld">
                        <cc2:FTWebLabel ID="lblBroker" runat="server" Text="Sub Broker:" />
                    </td>
                    <td>
                        <asp:DropDownList ID="ddlSubBroker" runat="server" CssClass="dropdownSize"
                                TabIndex="10"  OnChange="javascript:fnShowClientID();">
                        <asp:ListItem Value="1" Text="All">
                        </asp:ListItem>
                        <asp:ListItem Value="2" Text="SubBroker">
                        </asp:ListItem>                            
                        </asp:DropDownList>
                    </td>
                    <td class="lblFld">
                        <cc2:FTWebLabel ID="lblSubBroker" runat="server" Text="Sub Broker Id" Style="display: none;" />
                    </td>
                    <td>
                        <asp:TextBox ID="txtSubBroker" runat="server" CssClass="txtboxSizeNormal" MaxLength="15"
                                TabIndex="11" Style="display: none;"/>
                    </td>
                    <td class="lblFld">
                        <cc2:FTWebLabel ID="lblSubBrokerCode" runat="server" Text="Sub Broker Code" Style="display: none;" />
                    </td>
                    <td>
                        <asp:TextBox ID="txtSubBrokerCode" runat="server" CssClass="txtboxSizeNormal" MaxLength="20"
                                TabIndex="11" Style="display: none;"/>
                    </td>
                </tr>
                <tr>
                    <td colspan="6" class="txtCt">
                        <cc2:FTWebButton ID="btnSubmit" runat="server" Text="Submit" CssClass="btn mR4"
                            TabIndex="13" OnClientClick="javascript:return ModificationReport()" 
                                        onclick="btnSubmit_Click" />
                    </td>
                </tr>
            </table>
            
          </td>
  </tr>
</table>
</div>
            <br />
            <div class="txtCt">
            <div id="divExport" runat="server" class="grdAppBg txtLf" style="width:98%">
                <asp:ImageButton ID="imgExcel" runat="server" ImageUrl="" AlternateText="Excelsheet"
                    ToolTip="Click to export in excel" ImageAlign="AbsMiddle" CssClass="pR4 pL4"
                    Style="border: 0; cursor: pointer" TabIndex="14" OnClick="imgExcel_Click" CausesValidation="False" />
                <asp:ImageButton ID="imgPrint" runat="server" ImageUrl="" Width="16px" Height="16px"
                    AlternateText="Printer" ToolTip="Click to print the report" ImageAlign="AbsMiddle"
                    CssClass="pR4 pL4" Style="border: 0; cursor: pointer" TabIndex="15" OnClientClick="javascript:return Print('divGrid');" />
            </div>
            </div>

            <div id="divGrid" class="row txtCt">
                <asp:UpdatePanel ID="upPnlModReport" runat="server">
			<ContentTemplate>
                        <asp:GridView ID="grdModificationReport" runat="server" 
                                AutoGenerateColumns="False" EmptyDataText="No records found" AllowPaging="True"
                    PageSize="10" CellPadding="4" OnPageIndexChanging="grdModificationReport_PageIndexChanging"
                    OnRowCommand="grdModificationReport_RowCommand" OnRowCreated="grdModificationReport_RowCreated"
                    OnRowDataBound="grdModificationReport_RowDataBound" OnRowEditing="grdModificationReport_RowEditing"
                    Width="98%" DataKeyNames="sIPOCode,nApplicationNo,sBidStatus,nRevisionNo,nOfferType"
                    HeaderStyle-CssClass="grdHead stTxt txtbd" RowStyle-CssClass="grdRows stTxt"
                    AlternatingRowStyle-CssClass="grdAltRows stTxt"
                    PagerStyle-CssClass="grdPager txtLt txtbd" EmptyDataRowStyle-CssClass="grdEmpty"
                    TabIndex="15">
                    <Columns>
                          <asp:TemplateField HeaderText="Modify">
                            <ItemTemplate>
                                <asp:LinkButton ID="lnkModify" runat="server" CssClass="lnkTxt" Text="Modify" Style="cursor: pointer"
                                    CommandName="Modify" CausesValidation="False"></asp:LinkButton>
                            </ItemTemplate>
                            <HeaderStyle CssClass="txtCt" />
                            <ItemStyle HorizontalAlign="Center" />
                          </asp:TemplateField>
                                
                             <asp:BoundField DataField="nApplicationNo" HeaderText="Application No" >
                            <HeaderStyle CssClass="txtCt" />
                            <ItemStyle CssClass="txtLf" />
                            </asp:BoundField>
                        <asp:TemplateField HeaderText="Application No">
                            <ItemTemplate>
                                <asp:LinkButton ID="lnkView" runat="server" CssClass="lnkTxt" Text="View"
                                    Style="cursor: pointer" CommandName="View" CausesValidation="False"></asp:LinkButton>
                            </ItemTemplate>
                            <HeaderStyle CssClass="txtCt" />
                            <ItemStyle HorizontalAlign="Center" />
                          </asp:TemplateField>
                          <asp:BoundField DataField="ExchangeID" HeaderText="Exchange" Visible="False" >
                            <HeaderStyle CssClass="txtCt" />
                            <ItemStyle CssClass="txtLf" />
                            </asp:BoundField>
                        <asp:BoundField DataField="sIPOCode" HeaderText="Code" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nOfferType" HeaderText="Offer Type" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nDate" HeaderText="Bid Date" DataFormatString="{0:dd-MM-yyyy}">
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" Wrap="False" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nQuantity" HeaderText="Bid Quantity" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nPrice" HeaderText="Bid Price" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nBestBidAmount" HeaderText="Best Bid Amount" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nMarginAmount" HeaderText="Margin Amount" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nPaymentMode" HeaderText="Mode of Payment" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nBidNo" HeaderText="Bid No" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sBidStatus" HeaderText="Status" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sBidId" HeaderText="Confirmation No" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nRevisionNo" HeaderText="Revision No" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="ClientId" HeaderText="Client ID" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="ClientName" HeaderText="Client Name" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="ClientStatus" HeaderText="Client Status" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="GroupID" HeaderText="Group ID" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="BrokerCode" HeaderText="BrokerCode">
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="SubBrokerCode" HeaderText="SubBrokerCode" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="EnteredBy" HeaderText="Entered By" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                         <asp:BoundField DataField="sDPID" HeaderText="DP Code" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sBeneficiaryId" HeaderText="Client Beneficiary ID" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sBidExportFlag" HeaderText="BidExport Flag" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sBidConfirmFlag" HeaderText="BidConfirm Flag" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="EndDate" HeaderText="EndDate" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="dtConfigureTime" HeaderText="ConfigureTime" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sAddSubtract" HeaderText="AddFlag" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="nBidModifyFlag" HeaderText="BidModify Flag" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sBankName" HeaderText="ASBA Bank" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sASBABranchName" HeaderText="ASBA Branch Name" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                         <asp:BoundField DataField="sCityDesc" HeaderText="ASBA Location" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                        <asp:BoundField DataField="sASBAAccountNumber" HeaderText="Account Number" >
                        <HeaderStyle CssClass="txtCt" />
                        <ItemStyle CssClass="txtLf" />
                        </asp:BoundField>
                    </Columns>
                                          
                </asp:GridView>
			</ContentTemplate>
                </asp:UpdatePanel>
            </div>
        </div>
        <div>
            <asp:CustomValidator ID="cvIPOTransaction" 
                runat="server" Display="None"
                onservervalidate="cvIPOReport_ServerValidate" />
        </div>
    </form>
</body>
</html>
