/*
 * Serves a report page listing bid modifications and cancellations, filtered by offer type, IPO
 * code, exchange, status, dates, client and sub-broker. On the first load it fills the filter
 * lists and binds the grid. Later, offer type changes, submit and paging each call
 * BindModificationReport, which gathers the filters and binds the returned table; admins may pick
 * a client, while other users are limited to their own group and user id. For each row,
 * RowDataBound turns stored codes into labels, scales amounts, hides helper cells and decides from
 * status, export flags, revision count, end date and configuration whether the Modify link stays
 * enabled. RowCreated stores each row's index on its links so RowCommand can read that row's data
 * keys and redirect to the bid page in view or modify mode. The Excel export rebinds every row
 * without paging and writes the rendered grid as the response.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using FT.IPOBL;
using FT.GenericBL;
using FT;
using System.IO;

public partial class IPO_frmModificationReport : FT.BasePage
{
    #region Constants
    /// <summary>
    /// Cell and column positions in grdModificationReport. RowDataBound, SetACLRestrictions and the
    /// Excel export index Cells and Columns with these numbers, so they must follow the grid's
    /// declared column order; inserting a column shifts every later index.
    /// </summary>
    private const int iColIndex_Modify = 0;
    private const int iColIndex_ApplicationNo = 1;
    private const int iColIndex_ApplicationNoLink = 2;
    private const int iColIndex_Exchange = 3;
    private const int iColIndex_IPOCode = 4;
    private const int iColIndex_OfferType = 5;
    private const int iColIndex_BidDate = 6;
    private const int iColIndex_BidQuantity = 7;
    private const int iColIndex_BidPrice = 8;
    private const int iColIndex_BestBidAmt = 9;
    private const int iColIndex_MarginAmt = 10;
    private const int iColIndex_PaymentMode = 11;
    private const int iColIndex_BidNo = 12;
    private const int iColIndex_BidStatus = 13;
    private const int iColIndex_BidId = 14;
    private const int iColIndex_RevisionNo = 15;
    private const int iColIndex_ClientId = 16;
    private const int iColIndex_ClientName = 17;
    private const int iColIndex_ClientStatus = 18;
    private const int iColIndex_GroupId = 19;
    private const int iColIndex_BrokerCode = 20;
    private const int iColIndex_SubBrokerCode = 21;
    private const int iColIndex_BidEnteredBy = 22;
    private const int iColIndex_DPId = 23;
    private const int iColIndex_BeneficiaryId = 24;
    private const int iColIndex_ExportFlag = 25;
    private const int iColIndex_ImportFlag = 26;
    private const int iColIndex_IPOEndDate = 27;
    private const int iColIndex_TimeConfigure = 28;
    private const int iColIndex_TimeFlag = 29;
    private const int iColIndex_BidModifyFlag = 30;
    #endregion
    #region Page Events
    /// <summary>
    /// On the first request it fills the filter lists and binds the report once; later requests
    /// leave rebinding to the event handlers.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!Page.IsPostBack)
            {
                // BindOffers runs before BindIPOCodes so the offer list, with the OFS entry
                // possibly added, is complete when its selected value is read for the first IPO
                // code lookup.
                BindOffers();
                BindIPOCodes(Convert.ToInt32(ddlOfferType.SelectedValue));
                BindExchange();
                BindStatus();

                // Admins get the client search, first disabled and then set from the current radio
                // selection, and the ACL check that can hide the Modify column; SetACLRestrictions
                // runs only here, for admins.
                if (GenericConfigManager.IsAdminUser)
                {
                    ClientIdSearchUC.BindGroupId();
                    EnableClientId(false);
                    ClientSelectionChanged();
                    SetACLRestrictions();
                }                
                else 
                {
                    // Non-admins have the report fixed to their own group and user id in
                    // BindModificationReport, and here the broker label and sub-broker list are
                    // hidden with CSS.
                    lblBroker.Style.Add("display", "none");
                    ddlSubBroker.Style.Add("display", "none"); //As “Broker Code” dropdown is non-editable Dropdown control we cannot set Enabled to False This made the control hide from User
                }                

                txtStartDate.TodayDate = "Y";
                txtEndDate.TodayDate = "Y";
                imgExcel.ImageUrl = BasePage.IMAGESFolder + "excel.gif";
                imgPrint.ImageUrl = BasePage.IMAGESFolder + "print.gif";
                // The grid is bound only after every filter list has its entries, since
                // BindModificationReport reads their selected values.
                BindModificationReport();
            }
            
            // These client-side handlers are added on every request, postbacks included;
            // attributes set on ListItem objects are not kept in view state, so the radio item
            // handlers would be lost if they were only added on the first load.
            chkManual.Attributes.Add("OnClick", "javascript:WalkinClientChanged();");
            rblClient.Items[0].Attributes.Add("OnClick", "javascript:ClientSelectionChanged('0');");
            rblClient.Items[1].Attributes.Add("OnClick", "javascript:ClientSelectionChanged('1');");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOTransactionBook.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region BindOffers
    /// <summary>
    /// Adds an OFS entry to the offer type list only when OFS_ALLOWED is exactly "ON"; any other
    /// value leaves the list unchanged.
    /// </summary>
    private void BindOffers()
    {
        try
        {
            if (IPOConfigManager.OFS_ALLOWED == "ON")
            {
                ddlOfferType.Items.Add(new ListItem("OFS", ((int)ListingType.OFS).ToString()));
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModificationReport.aspx.cs", "BindOffers", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion 
    #region SetACLRestrictions
    private void SetACLRestrictions()
    {
        // Only the Modify column is affected. It is hidden when the user lacks the bid-modify ACL;
        // when it is shown, the per-row rules in RowDataBound still decide whether each link is
        // enabled.
        bool isEditAllowed = ACLManager.IsACLAllowed((int)RootMenus.IPO_BID_MODIFY);
        grdModificationReport.Columns[iColIndex_Modify].Visible = isEditAllowed;
    }
    #endregion
    #region BindIPOCodes
    /// <summary>
    /// Bind IPO Codes
    /// </summary>
    public void BindIPOCodes(int iOfferType)
    {
        try
        {
            GenericResponse response = new GenericResponse();
            DataTable dtIPOCodes = null;

            // Fetches the IPO codes for the given offer type, using the code as both text and
            // value. When the call fails or returns no dataset, the list keeps its previous items
            // and no ALL entry is added.
            response = IPOCommonMethods.GetIPOCodes(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString, iOfferType);
            if (response.ResponseDataset != null && response.ResponseStatus)
            {
                dtIPOCodes = response.ResponseDataset.Tables[0];
                ddlIPOCode.DataSource = dtIPOCodes;
                ddlIPOCode.DataTextField = "sIPOCode";
                ddlIPOCode.DataValueField = "sIPOCode";
                ddlIPOCode.DataBind();

                // The ALL entry with value -1 is inserted after DataBind so the bind does not
                // overwrite it. BindModificationReport passes -1 on when no single code is chosen.
                ListItem li = new ListItem();
                li.Value = "-1";
                li.Text = "ALL";
                ddlIPOCode.Items.Insert(0, li);
            }
            ddlOfferType.Focus();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOTransactionBook.aspx", "BindIPOCodes", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region ddlOfferType_SelectedIndexChanged
    /// <summary>
    /// Reloads the IPO codes for the newly chosen offer type and rebinds the report, so the grid
    /// and the code list always match the offer type.
    /// </summary>
    protected void ddlOfferType_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            int iOfferType = Convert.ToInt32(ddlOfferType.SelectedValue);

            // The manual check box is disabled for OFS and re-enabled for any other offer type.
            if (iOfferType == ((int)ListingType.OFS))
            {
                chkManual.Enabled = false;
            }
            else
            {
                chkManual.Enabled = true;
            }
            
            BindIPOCodes(iOfferType);
            BindModificationReport();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmRejectionReport.aspx", "ddlOfferType_SelectedIndexChanged", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region BindExchange
    /// <summary>
    /// Bind Exchange
    /// </summary>
    public void BindExchange()
    {
        try
        {
            GenericResponse response = new GenericResponse();
            DataTable dtExchange = null;

            // Exchanges are listed by name with their numeric id as value, and the ALL entry with
            // value -1 is placed first, as in BindIPOCodes.
            response = IPOCommonMethods.GetExchanges(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
            if (response.ResponseDataset != null && response.ResponseStatus)
            {
                dtExchange = response.ResponseDataset.Tables[0];
                ddlExch.DataSource = dtExchange;
                ddlExch.DataTextField = "sExchangeName";
                ddlExch.DataValueField = "nExchangeID";
                ddlExch.DataBind();

                ListItem li = new ListItem();
                li.Value = "-1";
                li.Text = "ALL";
                ddlExch.Items.Insert(0, li);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOTransactionBook.aspx", "BindExchange", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region BindStatus
    /// <summary>
    /// Bind Bid status
    /// </summary>
    private void BindStatus()
    {
        try
        {
            GenericResponse response = new GenericResponse();
            DataTable dtOrderStatus = null;

            // Only the M and C status codes are offered, after the ALL entry; the default case
            // skips every other row of the status table. This runs only on the first load, so the
            // items are not added twice.
            response = IPOCommonMethods.GetOrderStatus(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
            if (response.ResponseDataset != null && response.ResponseStatus)
            {
                dtOrderStatus = response.ResponseDataset.Tables[0];
                ListItem li = new ListItem();
                li.Value = "-1";
                li.Text = "ALL";
                ddlStatus.Items.Insert(0, li);

                foreach (DataRow dr in dtOrderStatus.Rows)
                {
                    switch (dr["sBidStatusCode"].ToString())
                    {
                        case "M":
                        case "C":
                            li = new ListItem();
                            li.Value = dr["sBidStatusCode"].ToString();
                            li.Text = dr["sBidStatus"].ToString();
                            ddlStatus.Items.Add(li);
                            break;
                        default:                        
                            continue;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOTransactionBook.aspx", "BindStatus", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region EnableClientId
    /// <summary>
    /// For non-admins the client search control is left as it is.
    /// </summary>
    private void EnableClientId(bool bValue)
    {
        if (GenericConfigManager.IsAdminUser)
        {
            ClientIdSearchUC.Enabled = bValue;
        }
    }
    #endregion
    #region rblClient_SelectionChanged
    protected void rblClient_SelectionChanged(object sender, EventArgs e)
    {
        ClientSelectionChanged();
    }
    #endregion
    #region ClientSelectionChanged
    /// <summary>
    /// A radio value of "0" disables the client search; any other value, including no selection,
    /// enables it. BindModificationReport and the validator test the same list for "1" to filter on
    /// one client.
    /// </summary>
    private void ClientSelectionChanged()
    {
        if (rblClient.SelectedValue == "0")
        {
            EnableClientId(false);
        }
        else
        {
            EnableClientId(true);
        }
    }
    #endregion
    #region grdModificationReport_RowDataBound
    /// <summary>
    /// Runs for each grid row as it is bound. It hides helper cells, turns stored codes into
    /// display text, formats amounts and decides whether the row's Modify link stays enabled. No
    /// step sets the link back to enabled, so any single rule that disables it wins. Several checks
    /// compare cell text that an earlier step may already have rewritten, so the order of the steps
    /// matters.
    /// </summary>
    protected void grdModificationReport_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType != DataControlRowType.Pager && e.Row.RowType != DataControlRowType.EmptyDataRow)
            {
                // Header, data and footer rows get the same hiding so the cells stay aligned
                // across rows. The cells are hidden by style, not removed, so their text can still
                // be read further down: the application number, and the export, import and modify
                // flags.
                e.Row.Cells[iColIndex_ApplicationNo].Style.Add("display", "none");
                
                /*Making these columns as non visibles as these are required for page functionality*/
                e.Row.Cells[iColIndex_ExportFlag].Style.Add("display", "none");
                e.Row.Cells[iColIndex_ImportFlag].Style.Add("display", "none");
                e.Row.Cells[iColIndex_IPOEndDate].Style.Add("display", "none");
                e.Row.Cells[iColIndex_TimeConfigure].Style.Add("display", "none");
                e.Row.Cells[iColIndex_TimeFlag].Style.Add("display", "none");
                e.Row.Cells[iColIndex_BidModifyFlag].Style.Add("display", "none");


                // For non-admins the client, group, broker and depository cells are hidden too;
                // the Excel export hides the same columns through Visible.
                if (!GenericConfigManager.IsAdminUser)
                {
                    e.Row.Cells[iColIndex_ClientId].Style.Add("display", "none");
                    e.Row.Cells[iColIndex_ClientName].Style.Add("display", "none");
                    e.Row.Cells[iColIndex_ClientStatus].Style.Add("display", "none");
                    e.Row.Cells[iColIndex_GroupId].Style.Add("display", "none");
                    e.Row.Cells[iColIndex_BrokerCode].Style.Add("display", "none");
                    e.Row.Cells[iColIndex_BidEnteredBy].Style.Add("display", "none");
                    e.Row.Cells[iColIndex_DPId].Style.Add("display", "none");
                    e.Row.Cells[iColIndex_BeneficiaryId].Style.Add("display", "none");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The raw data row is kept so values can be read as stored even after their cells
                // have been rewritten to display text.
                DataRowView drv = (DataRowView)e.Row.DataItem;
                LinkButton lnkView = (LinkButton)e.Row.Cells[iColIndex_ApplicationNoLink].FindControl("lnkView");
                // The link shows the application number copied from the hidden plain cell.
                lnkView.Text = e.Row.Cells[iColIndex_ApplicationNo].Text;
                lnkView.Enabled = true;

                // Offer type codes "1" and "2" and the OFS code become labels; any other value is
                // left as it is. Later checks look for the label "OFS", not the code.
                if (e.Row.Cells[iColIndex_OfferType].Text.Trim() == "1")
                {
                    e.Row.Cells[iColIndex_OfferType].Text = "IPO";
                }
                else if (e.Row.Cells[iColIndex_OfferType].Text.Trim() == "2")
                {
                    e.Row.Cells[iColIndex_OfferType].Text = "FPO";
                }
                else if (e.Row.Cells[iColIndex_OfferType].Text.Trim() == ((int)ListingType.OFS).ToString())
                {
                    e.Row.Cells[iColIndex_OfferType].Text = "OFS";
                }

                LinkButton lnkModify = (LinkButton)e.Row.Cells[iColIndex_Modify].FindControl("lnkModify");

                // Exchange ids become names and an id of "0" becomes blank; other values stay
                // unchanged.
                if (e.Row.Cells[iColIndex_Exchange].Text.Trim() == ((int)Exchange.NSE).ToString())
                {
                    e.Row.Cells[iColIndex_Exchange].Text = "NSE";
                }
                else if (e.Row.Cells[iColIndex_Exchange].Text.Trim() == ((int)Exchange.BSE).ToString())
                {
                    e.Row.Cells[iColIndex_Exchange].Text = "BSE";
                }
                else if (e.Row.Cells[iColIndex_Exchange].Text.Trim() == ((int)Exchange.MCX).ToString())
                {
                    e.Row.Cells[iColIndex_Exchange].Text = "MSE";
                }
                else if (e.Row.Cells[iColIndex_Exchange].Text.Trim() == "0")
                {
                    e.Row.Cells[iColIndex_Exchange].Text = "";
                }
                
                //Changes done to Display Bid Price to 2 decimal place.
                if (e.Row.Cells[iColIndex_BidPrice].Text.Length > 0)
                {
                    // Amounts are stored in hundredths, so a cell of 12345 becomes 123.45. The
                    // best bid and margin amounts below are scaled the same way.
                    double dBidPrice = Convert.ToDouble(e.Row.Cells[iColIndex_BidPrice].Text)/100;
                    e.Row.Cells[iColIndex_BidPrice].Text = dBidPrice.ToString("0.00");
                }

                //Changes done to Display Best Bid Amount to 2 decimal place.
                if (e.Row.Cells[iColIndex_BestBidAmt].Text.Length > 0)
                {
                    double dBestBidAmount = Convert.ToDouble(e.Row.Cells[iColIndex_BestBidAmt].Text)/100;
                    e.Row.Cells[iColIndex_BestBidAmt].Text = dBestBidAmount.ToString("0.00");
                }

                //Changes done to Display Margin Amount to 2 decimal place.
                if (e.Row.Cells[iColIndex_MarginAmt].Text.Length > 0)
                {
                    double dMarginAmount = Convert.ToDouble(e.Row.Cells[iColIndex_MarginAmt].Text)/100;
                    e.Row.Cells[iColIndex_MarginAmt].Text = dMarginAmount.ToString("0.00");
                }

                // Payment mode and client status codes are replaced by labels; a code matching
                // none of these enum values is left as a number.
                if (e.Row.Cells[iColIndex_PaymentMode].Text.Trim() == ((int)PaymentMode.Gateway).ToString())
                {
                    e.Row.Cells[iColIndex_PaymentMode].Text = "Payment Gateway";
                }

                if (e.Row.Cells[iColIndex_PaymentMode].Text.Trim() == ((int)PaymentMode.Cheque).ToString())
                {
                    e.Row.Cells[iColIndex_PaymentMode].Text = "Cheque";
                }                

                if (e.Row.Cells[iColIndex_PaymentMode].Text.Trim() == ((int)PaymentMode.ASBA).ToString())
                {
                    e.Row.Cells[iColIndex_PaymentMode].Text = "ASBA";
                }

                if (e.Row.Cells[iColIndex_ClientStatus].Text.Trim() == ((int)ClientStatus.Active).ToString())
                {
                    e.Row.Cells[iColIndex_ClientStatus].Text = "Active";
                }

                if (e.Row.Cells[iColIndex_ClientStatus].Text.Trim() == ((int)ClientStatus.Inactive).ToString())
                {
                    e.Row.Cells[iColIndex_ClientStatus].Text = "Inactive";
                }

                if (e.Row.Cells[iColIndex_ClientStatus].Text.Trim() == ((int)ClientStatus.Suspended).ToString())
                {
                    e.Row.Cells[iColIndex_ClientStatus].Text = "Suspended";
                }

                // The cancelled flag is worked out from the raw status code before that code is
                // replaced by its label. The comparisons below could not match the codes once the
                // cell holds a label.
                bool bIsCancelled = false;

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "C"
                    || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "UC"
                    || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "AC"
                    || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "EC"
                    || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "CR")
                {
                    bIsCancelled = true;
                }

                // Each status code is swapped for its label. No label equals another code, so at
                // most one of these blocks changes the cell. The cancelled statuses and the
                // cancellation request also disable the Modify link.
                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "M")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "Modified";
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "C")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "Cancelled";
                    lnkModify.Enabled = false;
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "RR")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "Revision Request";
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "CR")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "Cancellation Request";
                    lnkModify.Enabled = false;
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "UC")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "User Cancelled";
                    lnkModify.Enabled = false;
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "AC")
                {
                    // For an admin cancellation the label also carries the text of the
                    // BidEnteredBy cell.
                    e.Row.Cells[iColIndex_BidStatus].Text = "Admin Cancelled" + " - " + e.Row.Cells[iColIndex_BidEnteredBy].Text;
                    lnkModify.Enabled = false;
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "EC")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "Exchange Cancelled";
                    lnkModify.Enabled = false;
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "PIR")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "Post Issues Rejection";
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "PIM")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "PI Modified";
                }

                if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "PIMR")
                {
                    e.Row.Cells[iColIndex_BidStatus].Text = "PI Modification Request";
                }

                // Outside OFS, a bid that has been exported and has reached the allowed revision
                // count can't be modified. With an allowed count of 3, revision 3 or higher
                // disables the link.
                if (e.Row.Cells[iColIndex_OfferType].Text != "OFS")
                {
                    if (e.Row.Cells[iColIndex_ExportFlag].Text.Trim() == "Y" && Convert.ToInt32(e.Row.Cells[iColIndex_RevisionNo].Text.Trim())
                    >= IPOConfigManager.IPO_NO_OF_REVISIONS_ALLOWED)
                    {
                        lnkModify.Enabled = false;
                    }
                }

                // Unless IPO_ALLOW_MODIFY_IN_EI is "ON", a bid that is exported but not yet
                // imported (flags Y and N) can't be modified.
                if (IPOConfigManager.IPO_ALLOW_MODIFY_IN_EI != "ON" && e.Row.Cells[iColIndex_ExportFlag].Text.Trim() == "Y"
                    && e.Row.Cells[iColIndex_ImportFlag].Text.Trim() == "N")
                {
                    lnkModify.Enabled = false;
                }

                // An inactive non-admin user can't modify any row. Otherwise the client status is
                // read from the data row, because its cell already holds the label and not the
                // code.
                if (!GenericConfigManager.IsAdminUser && IsInactiveUser)
                {
                    lnkModify.Enabled = false;
                }
                else if (drv["ClientStatus"].ToString().Trim() == ((int)ClientStatus.Inactive).ToString())
                {
                    lnkModify.Enabled = false;
                }

                #region Check IPO End Date

                string sAddSubtract;
                DateTime dLastBidTime;
                // The end date from the row is the base for both the admin day check and the
                // non-admin cut-off time. A row without one is not closed by any end date check.
                DateTime dIPOEnddate = DateTime.MaxValue;
                // Admins compare dates only, while non-admins compare date and time against a
                // cut-off derived from the end date.
                if (Convert.ToString(drv["EndDate"]) != "")
                {
                    dIPOEnddate = Convert.ToDateTime(Convert.ToString(drv["EndDate"]));
                    if (GenericConfigManager.IsAdminUser)
                    {
                        //If IPO End Date is prior to Current Date, Modify Link should not be enabled.
                        if (dIPOEnddate.Date < DateTime.Now.Date)
                        {
                            // These labels are the rewritten PIMR and PIR statuses, so this check
                            // depends on the translation above. For admins, once the end date has
                            // passed, every other status is closed to modification.
                            if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() != "PI Modification Request"
                                && e.Row.Cells[iColIndex_BidStatus].Text.Trim() != "Post Issues Rejection")
                            {
                                lnkModify.Enabled = false;
                            }
                            else if ((e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "PI Modification Request")
                                || (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "Post Issues Rejection"))
                            {
                                // A post-issue modification request or rejection stays modifiable only
                                // while it is not exported and is within the configured number of days
                                // after the end date. For example, with 2 days and an end date of
                                // the 10th, it can be modified until the 12th.
                                if (e.Row.Cells[iColIndex_ExportFlag].Text.Trim() == "Y"
                                    || (dIPOEnddate.AddDays(Convert.ToInt32(IPOConfigManager.IPO_PIMODIFICATION_ALLOWED_DAYS)).Date < DateTime.Now.Date))
                                {
                                    lnkModify.Enabled = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For non-admins, the hour and minute of dtConfigureTime are added to the
                        // end date, or subtracted when sAddSubtract is "-". An end date of the
                        // 10th at 00:00 with a time of 17:30 gives 17:30 on the 10th, or 06:30 on
                        // the 9th with "-". The seconds and the date part of the configured time
                        // are not used.
                        if (Convert.ToString(drv["dtConfigureTime"]) != "")
                        {
                            dLastBidTime = Convert.ToDateTime(Convert.ToString(drv["dtConfigureTime"]));
                            sAddSubtract = drv["sAddSubtract"].ToString();
                            int n = 1;
                            if (sAddSubtract == "-")
                            {
                                n = -1;
                            }
                            else
                            {
                                n = 1;
                            }

                            int iHour = (dLastBidTime.Hour) * n;
                            int iMinute = (dLastBidTime.Minute) * n;

                            dIPOEnddate = dIPOEnddate.AddHours(iHour);
                            dIPOEnddate = dIPOEnddate.AddMinutes(iMinute);
                        }
                        // Without a configured time, the stored end date itself is the cut-off;
                        // the link is disabled once the current time reaches it.
                        if (dIPOEnddate <= DateTime.Now)
                        {
                            lnkModify.Enabled = false;
                        }
                    }
                }
                #endregion

                // Cancelled rows show no revision number.
                if (bIsCancelled == true)
                {
                    e.Row.Cells[iColIndex_RevisionNo].Text = string.Empty;
                }

                // OFS rows get their own rules: the modify flag, the revision limit and a buffer
                // before closing.
                if (e.Row.Cells[iColIndex_OfferType].Text == "OFS")
                {
                    //SME Open Offer Modification with no. of modifications
                    if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "Rejected" || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "Confirmed"
                        || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "Modified")
                    {
                        // A BidModifyFlag of "1" keeps a rejected, confirmed or modified OFS bid
                        // from being modified again. "Modified" here is the label set from code M
                        // above.
                        if (e.Row.Cells[iColIndex_BidModifyFlag].Text == "1" && lnkModify.Enabled)
                        {
                            lnkModify.Enabled = false;
                        }
                    }
                    //BuyBack Issue Application Modify
                    if (e.Row.Cells[iColIndex_ExportFlag].Text.Trim() == "Y" && Convert.ToInt32(e.Row.Cells[iColIndex_RevisionNo].Text.Trim())
                    >= IPOConfigManager.IPO_NO_OF_REVISIONS_ALLOWED)
                    {
                        lnkModify.Enabled = false;
                    }

                    //Disable Modify Button
                    string sDisableOFSModifyCancelBeforeClosing = IPOConfigManager.OFS_BUFFER_TIME;
                    // OFS_BUFFER_TIME is read as minutes before the end date. With 30 and an end
                    // date of 15:30, rejected, confirmed and modified bids lose the Modify link
                    // from 15:00. An empty setting turns the check off, and a row without an end
                    // date keeps DateTime.MaxValue and is never caught.
                    if (sDisableOFSModifyCancelBeforeClosing.Length != 0 && dIPOEnddate.AddMinutes(-System.Convert.ToDouble(sDisableOFSModifyCancelBeforeClosing)) < System.DateTime.Now)
                    {
                        if (e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "Rejected" || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "Confirmed"
                        || e.Row.Cells[iColIndex_BidStatus].Text.Trim() == "Modified")
                        {
                            if (lnkModify.Enabled == true)
                            {
                                lnkModify.Enabled = false;
                            }
                        }
                    }
                }
            }

            // Header texts are passed through ResourceManager to get the names for the current
            // culture.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                for (int cellcount = 0; cellcount < e.Row.Cells.Count; cellcount++)
                {
                    e.Row.Cells[cellcount].Text = ResourceManager.GetCultureSpecificNames(e.Row.Cells[cellcount].Text);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOTransactionBook.aspx", "grdModificationReport_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region grdModificationReport_RowCommand
    /// <summary>
    /// The command argument is the row index stored by RowCreated. It selects the row's DataKeys
    /// entry, so the grid's data key names must include the five fields read here.
    /// </summary>
    protected void grdModificationReport_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            int index = Convert.ToInt32(e.CommandArgument);
            DataKey key = grdModificationReport.DataKeys[index];

            string ipoCode = key["sIPOCode"].ToString().ToUpper();
            string applNo = key["nApplicationNo"].ToString();
            string bidStatus = key["sBidStatus"].ToString();
            string revisionNo = key["nRevisionNo"].ToString();
            string offerType = key["nOfferType"].ToString();

            // View opens the bid page with BidMode 3 and Modify opens it with BidMode 2; both pass
            // the same keys. Redirect is called with endResponse false, so the request continues
            // without a ThreadAbortException.
            if (e.CommandName == "View")
            {
                Response.Redirect("frmBidTransactionNew.aspx?IPOCode=" + ipoCode
                    + "&ApplicationNo=" + applNo + "&BidMode=3&Revision=" + revisionNo + "&BidStatus=" + bidStatus + "&OfferType=" + offerType, false);
            }

            if ((e.CommandName == "Modify"))
            {
                Response.Redirect("frmBidTransactionNew.aspx?IPOCode=" + ipoCode
                    + "&ApplicationNo=" + applNo + "&BidMode=2&Revision=" + revisionNo + "&BidStatus=" + bidStatus + "&OfferType=" + offerType, false);
            }           
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "grdModificationReport_RowCommand", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region grdModificationReport_RowCreated
    /// <summary>
    /// Runs for every row as it is created, both when binding and when the grid is rebuilt on
    /// postback, so the link buttons always carry the row index that RowCommand expects as its
    /// command argument.
    /// </summary>
    protected void grdModificationReport_RowCreated(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lnkView = (LinkButton)e.Row.Cells[iColIndex_ApplicationNoLink].FindControl("lnkView");
                lnkView.CommandArgument = Convert.ToString(e.Row.RowIndex);

                LinkButton lnkModify = (LinkButton)e.Row.Cells[iColIndex_Modify].FindControl("lnkModify");
                lnkModify.CommandArgument = Convert.ToString(e.Row.RowIndex);                
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "grdModificationReport_RowCreated", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region grdModificationReport_RowEditing
    /// <summary>
    /// Cancels any switch to inline edit mode, so the grid is never put into editing.
    /// </summary>
    protected void grdModificationReport_RowEditing(object sender, GridViewEditEventArgs e)
    {
        e.Cancel = true;
    }
    #endregion
    #region grdModificationReport_PageIndexChanging
    /// <summary>
    /// The grid's data comes from a fresh query rather than a data source control, so it must be
    /// rebound after the page index changes.
    /// </summary>
    protected void grdModificationReport_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            grdModificationReport.PageIndex = e.NewPageIndex;
            BindModificationReport();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "grdModificationReport_PageIndexChanging", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region BindModificationReport
    /// <summary>
    /// Bind Modification Report
    /// </summary>
    public void BindModificationReport()
    {
        // Gathers the filter values from the page controls, asks
        // Reports.GetModificationRejectionReport for the rows and binds them, then sets the
        // payment-related columns from configuration. It is called on first load, offer type
        // change, submit, paging and Excel export.
        try
        {
            string subBrokerName = string.Empty;
            string subBrokerCode = string.Empty;

            // Sub-broker option "2" shows the name and code boxes and reads them as filters; for
            // any other option both filters stay empty. The option itself is always passed on as a
            // number.
            if (ddlSubBroker.SelectedValue == "2")
            {
                txtSubBroker.Style.Add("display", "block");
                lblSubBroker.Style.Add("display", "block");
                txtSubBrokerCode.Style.Add("display", "block");
                lblSubBrokerCode.Style.Add("display", "block");

                subBrokerName = txtSubBroker.Text.ToUpper().Trim();
                subBrokerCode = IPOCommonMethods.ReplaceApostrophe(txtSubBrokerCode.Text.Trim());
            }
            
            GenericResponse ipoResponse = new GenericResponse();
            string sFromDate = string.Empty;
            string sToDate = string.Empty;
            string sIPOCode = ddlIPOCode.SelectedValue;
            string sExchange = ddlExch.SelectedValue;
            string sStatus = ddlStatus.SelectedValue;
            bool bisSpecified = false;
            bool bIsManual = false;
            string group = string.Empty;
            string client = string.Empty;

            sFromDate = IPOCommonMethods.ConvertToNormalDate(txtStartDate.Text);
            sToDate = IPOCommonMethods.ConvertToNormalDate(txtEndDate.Text);            

            // Admins can filter on manual entries and, with radio value "1", on one client and
            // group from the search control; otherwise no client is specified. Non-admins are
            // always limited to their own group and user id.
            if (GenericConfigManager.IsAdminUser)
            {
                if (chkManual.Checked == true)
                {
                    bIsManual = true;
                }

                if (rblClient.SelectedValue == "1")
                {
                    bisSpecified = true;
                    client = ClientIdSearchUC.ClientId;
                    group = ClientIdSearchUC.GroupId;
                }
            }
            else
            {
                bisSpecified = true;
                group = SessionManager.GetLoggedinUser.GroupId;
                client = SessionManager.GetLoggedinUser.UserId;
            }

            Reports report = new Reports(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);

            ipoResponse = report.GetModificationRejectionReport(sIPOCode, sExchange, sStatus, bisSpecified, bIsManual, client, group, sFromDate, sToDate,
                                                                Convert.ToInt32(ddlSubBroker.SelectedValue), subBrokerName, GenericConfigManager.IsAdminUser, SessionManager.GetLoggedinUser.UserId,
                                                                SessionManager.GetLoggedinUser.GroupId,subBrokerCode, Convert.ToInt32(ddlOfferType.SelectedValue));

            // When the call fails or returns no dataset, the grid keeps whatever it was bound to
            // before.
            if (ipoResponse.ResponseDataset != null && ipoResponse.ResponseStatus)
            {
                DataTable dtModReport = ipoResponse.ResponseDataset.Tables[0];
                DataView dvModReport = dtModReport.DefaultView;

                // The export area is first set from the row count, but the validator check below
                // sets it again, so the later setting is the one that stays.
                if (dtModReport.Rows.Count > 0)
                {
                    divExport.Style.Add("display", "block");
                }
                else
                {
                    divExport.Style.Add("display", "none");
                }
                // Only a valid request gets the view as its data source; DataBind runs either way.
                // On the first load the validator has not run and IsValid is true by default.
                if (cvIPOTransaction.IsValid)
                {
                    grdModificationReport.DataSource = dvModReport;
                    divExport.Style.Add("display", "block");
                }
                else
                {
                    divExport.Style.Add("display", "none");
                }
                grdModificationReport.DataBind();
            }

            // Columns 31 to 34 are shown only when IPO_PAYMENT_MODES equals the gateway or ASBA
            // code. Column 32 is only turned off here, never on, so when the branch field display
            // is not OFF it keeps whatever visibility it already had.
            if ((IPOConfigManager.IPO_PAYMENT_MODES == ((int)PaymentMode.Gateway).ToString()) || (IPOConfigManager.IPO_PAYMENT_MODES == ((int)PaymentMode.ASBA).ToString()))
            {
                grdModificationReport.Columns[31].Visible = true;
                if (IPOConfigManager.IPO_ASBA_BRANCH_FIELD_DISPLAY == "OFF")
                {
                    grdModificationReport.Columns[32].Visible = false;
                }
                grdModificationReport.Columns[33].Visible = true;
                grdModificationReport.Columns[34].Visible = true;
            }
            else
            {
                grdModificationReport.Columns[31].Visible = false;
                grdModificationReport.Columns[32].Visible = false;
                grdModificationReport.Columns[33].Visible = false;
                grdModificationReport.Columns[34].Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "BindModificationReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region btnSubmit_Click
    /// <summary>
    /// Rebinds with the current filters, then enables the sub-broker name box only when manual
    /// entries are not selected.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            BindModificationReport();

            if (chkManual.Checked == true)
            {
                txtSubBroker.Enabled = false;
            }
            else
            {
                txtSubBroker.Enabled = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "btnSubmit_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region cvIPOReport_ServerValidate
    /// <summary>
    /// Collects every error as a list item in one string and fails validation if any was added,
    /// showing them all together. Today's date is formatted without a time, so a date equal to
    /// today passes. From the 5th to the 3rd adds only the order error, because the check against
    /// today for the from date sits in an else branch. The to-date check runs on its own. A date
    /// that can't be parsed throws and is only logged.
    /// </summary>
    protected void cvIPOReport_ServerValidate(object source, ServerValidateEventArgs args)
    {
        try
        {
            string str = string.Empty;
            string sFromDate, sToDate;
            string sCurrentDate = string.Empty;

            sFromDate = IPOCommonMethods.ConvertToNormalDate(txtStartDate.Text);
            sToDate = IPOCommonMethods.ConvertToNormalDate(txtEndDate.Text);
            sCurrentDate = System.DateTime.Now.ToString("dd-MMM-yyyy");

            if (GenericConfigManager.IsAdminUser)
            {
                // The client check applies only to admins who chose a specific client; an empty id
                // and an id not valid for the chosen group each give their own message.
                if (rblClient.SelectedValue == "1")
                {
                    if (ClientIdSearchUC.ClientId == string.Empty)
                    {
                        str += "<br/><li>Please enter ClientId";
                    }
                    else if (!ClientIdSearchUC.ValidateClientId(ClientIdSearchUC.ClientId, ClientIdSearchUC.GroupId))
                    {
                        str = str + "<br/><li>" + MsgManager.GetMsgCodeValue("WA287");
                    }
                }
            }

            if (Convert.ToDateTime(sFromDate) > Convert.ToDateTime(sToDate))
            {
                str = str + "<br/><li>From date cannot be greater than end date";
            }
            else if (Convert.ToDateTime(sFromDate) > Convert.ToDateTime(sCurrentDate))
            {
                str = str + "<br/><li>From date should be less than or equal to current date";
            }

            if (Convert.ToDateTime(sToDate) > Convert.ToDateTime(sCurrentDate))
            {
                str = str + "<br/><li>To date should be less than or equal to current date";
            }

            if (str.Length > 0)
            {
                args.IsValid = false;
                BasePage.ShowCustomizedErrorMessage(str, Page, GetType());
            }
            else
            {
                args.IsValid = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "cvIPOTransaction_ServerValidate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region imgExcel_Click
    /// <summary>
    /// Exports the whole report as an HTML table sent with an Excel file name. The link, flag and
    /// end-date columns are hidden, and for non-admins the client columns too. Paging is turned off
    /// and the grid is rebound so every row is rendered, not just the current page.
    /// </summary>
    protected void imgExcel_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            //Columns which are not required to display
            grdModificationReport.Columns[iColIndex_Modify].Visible = false;
            grdModificationReport.Columns[iColIndex_ApplicationNoLink].Visible = false;
            grdModificationReport.Columns[iColIndex_ExportFlag].Visible = false;
            grdModificationReport.Columns[iColIndex_ImportFlag].Visible = false;
            grdModificationReport.Columns[iColIndex_IPOEndDate].Visible = false;
            grdModificationReport.Columns[iColIndex_TimeConfigure].Visible = false;
            grdModificationReport.Columns[iColIndex_TimeFlag].Visible = false;
            
            if (!GenericConfigManager.IsAdminUser)
            {
                grdModificationReport.Columns[iColIndex_ClientId].Visible = false;
                grdModificationReport.Columns[iColIndex_ClientName].Visible = false;
                grdModificationReport.Columns[iColIndex_ClientStatus].Visible = false;
                grdModificationReport.Columns[iColIndex_GroupId].Visible = false;
                grdModificationReport.Columns[iColIndex_BrokerCode].Visible = false;
                grdModificationReport.Columns[iColIndex_BidEnteredBy].Visible = false;
                grdModificationReport.Columns[iColIndex_DPId].Visible = false;
                grdModificationReport.Columns[iColIndex_BeneficiaryId].Visible = false;
            }

            grdModificationReport.AllowPaging = false;
            BindModificationReport();

            string attachment = "ModificationCancellationReport" + "_" + System.DateTime.Now.ToString("ddMMMyyyy") + ".xls";
            // The style block defines a text class that sets the Excel text number format for any
            // cells that use it.
            string style = @"<style> .text { mso-number-format:\@; } </style>";
            Response.ClearContent();
            Response.AddHeader("content-disposition", "attachment; filename=" + attachment);
            Response.ContentType = "application/excel";
            StringWriter stringWrite = new StringWriter();
            HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);

            // Rendering the grid outside the normal page cycle relies on the empty
            // VerifyRenderingInServerForm override below.
            grdModificationReport.RenderControl(htmlWrite);
            Response.Write(style);
            Response.Write(stringWrite.ToString());
            grdModificationReport.AllowPaging = true;
            // Response.End stops the request by throwing ThreadAbortException, which is rethrown
            // below so it is not logged as an error.
            Response.End();
        }
        catch (System.Threading.ThreadAbortException)
        {
            throw;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOTransactionBook.aspx", "imgExcel_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region VerifyRenderingInServerForm
    /// <summary>
    /// Left empty so RenderControl can render the grid outside a server form during the Excel
    /// export.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }
    #endregion
}
