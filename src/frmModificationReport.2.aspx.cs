/*
 * Builds the modification and cancellation report for IPO and FPO bids and lets the user open a
 * selected bid for editing. btnSubmit_Click fetches the report and stores the DataSet in session.
 * Paging, sorting, Excel export and row editing all read that stored DataSet back, so they only
 * work after a submit. Double-clicking a row posts back an Edit command, and
 * grdModificationReport_RowEditing then decides whether the bid may be modified and, if so, opens
 * a popup with the row's details.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using FT;
using FT.GenericBL;
using FT.GenericBL.OutwardDocs;
using FT.TradingBL;
using FT.BO.OutwardDocs;
using FT.GenericForms;
using FT.BO.Trading;
using FT.IPOBL;


/// <summary>
/// Modification &amp; Cancellation Report Screen.
/// </summary>
public partial class IPO_frmModificationReport : BasePage        
{

    #region Screen_Onload

    /// <summary>
    /// OnPage Load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Exceptions are logged and swallowed here, so a failed first load still renders the page.
        try
        {
            // Setup runs only on the first request; postbacks keep the state the controls already
            // hold.
            if (false == Page.IsPostBack)
            {
                // When the report frame cannot be sized, the user is sent to the login page
                // instead.
                if (ExchangeForms.SetReportFrameDimensions())
                {
                    vsTransaction.DisplayMode = ValidationSummaryDisplayMode.List;
                }
                else
                {
                    // Passing false lets the request finish normally, so the finally block still
                    // closes the logger.
                    Response.Redirect("../Members/frmLogin.aspx", false);
                }
            }

        }
        catch (Exception ex)
        {
            Logger.DLog("", Logger.LogLevel.Error, Logger.LogDest.Any, ex);
        }
        finally
        {
            // Runs on every request, whether or not the load failed.
            Logger.Close();
        }

    }
    #endregion

    #region Events

    /// <summary>
    /// OnSelect Changes
    /// </summary>
    protected void ddlOfferType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Each offer type fills ddlIPOCode in one of two ways: by its numeric value, or, when
        // chkManual is checked, by a fixed literal chosen for that type.
        if (Convert.ToInt32(ddlOfferType.SelectedItem.Value) == (int)Constants.eInvestmentType.FPO)
        {
            // For FPO in manual mode, C_LITERAL_FPO is passed instead of the numeric value.
            if (chkManual.Checked == false)
                ExchangeForms.FillIPOCodes(ddlIPOCode, Convert.ToInt32(ddlOfferType.SelectedItem.Value));
            else
                ExchangeForms.FillIPOCodes(ddlIPOCode, Constants.C_LITERAL_FPO);
        }
        else if (Convert.ToInt32(ddlOfferType.SelectedItem.Value) == (int)Constants.eInvestmentType.IPO)
        {
            // For IPO in manual mode, C_INVESTMENT_IPO is passed instead.
            if (chkManual.Checked == false)
                ExchangeForms.FillIPOCodes(ddlIPOCode, Convert.ToInt32(ddlOfferType.SelectedItem.Value));
            else
                ExchangeForms.FillIPOCodes(ddlIPOCode, Constants.C_INVESTMENT_IPO);
        }
        else
        {
            // Any other offer type uses C_INVESTMENT_ALL in manual mode.
            if (chkManual.Checked == false)
                ExchangeForms.FillIPOCodes(ddlIPOCode, Convert.ToInt32(ddlOfferType.SelectedItem.Value));
            else
                ExchangeForms.FillIPOCodes(ddlIPOCode, Constants.C_INVESTMENT_ALL);
        }
    }

    /// <summary>
    /// On RadioButton Selection Changes
    /// </summary>
    protected void rblClient_SelectionChanged(object sender, EventArgs e)
    {
        String sTabFocus = "";

        // A value of 1 selects client search; any other value selects group search.
        if (Convert.ToInt32(rblClient.SelectedItem.Value) == 1)
        {
            sTabFocus = "ClientIdSearchUC_txtClientId";
        }else{
            sTabFocus = "ClientIdSearchUC_txtGroupId";
        }

        // Both search boxes are cleared so a value typed under the previous mode is not carried
        // into the new one.
        ClientIdSearchUC.TxtClientID.Text = "";
        ClientIdSearchUC.TxtGroupID.Text = "";
        // The startup script calls fnTbSrchIdFocus on the browser side to move focus to the box
        // that matches the selected mode.
        ScriptManager.RegisterStartupScript(Page, this.GetType(), "alert", "<Script>fnTbSrchIdFocus('"+sTabFocus+"');</Script>", false);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Check condition for Sub Broker 
    /// If yes, assign the Sub Broker Code else
    /// do nothing
    /// </summary>
    private string GetSubbroker()
    {

        // Returns an empty string when there is no sub-broker filter or the lookup fails.
        string sSubBrokerCode = "";
        
        // The non-short-circuit | and & evaluate every operand. A non-numeric SelectedValue throws
        // from the conversion on the next line, which sits outside the try, so the exception
        // reaches the caller.
        if ((GenericConfigManager.IsBrokerUser | GenericConfigManager.IsBranchUser) & ddlSubBroker.SelectedItem.Text != "All")

            if (Convert.ToInt64(ddlSubBroker.SelectedValue) > 0)
            {
                try
                {
                    // Only a positive id is looked up. For example, selecting id 12 returns that
                    // sub-broker's code, while 0 or a negative id leaves the result empty.
                    sSubBrokerCode = TradingForms.GetSubBrokerCodeForBX(Convert.ToInt64(ddlSubBroker.SelectedValue));
                }
                catch (Exception Ex)
                {
                    // A failed lookup is logged and the method still returns an empty code.
                    Logger.DLog("GetSubbroker", Logger.LogLevel.Error, Logger.LogDest.Database, Ex);
                    Logger.Close();
                }
            }

        return sSubBrokerCode;
    }

    /// <summary>
    /// Export to Excel
    /// </summary>
    protected void imgExcel_Click(object sender, EventArgs e)
    {
        // A separate grid with no paging settings is bound, so the export contains every stored
        // row rather than just the visible page.
        GridView grdExport = new GridView();

        // Reads the DataSet saved by the last submit, which includes any order applied by
        // BindGrid.
        DataSet dsReport = (DataSet)Session[Constants.C_SESSION_MODIFICATIONREPORT];
        grdExport.DataSource = dsReport;
        grdExport.DataBind();

        // The bound grid is placed in session before ExportToExcel is called, because that call
        // takes no arguments and this key is the hand-off shown here.
        Session[Constants.C_SESSION_GRIDOBJECT] = grdExport;
        ExchangeForms.ExportToExcel();
    }

    /// <summary>
    /// for sortable, Bind Grid Event
    /// </summary>
    public void BindGrid(string pColName1, string pColName2, string pSortExpression, string pColSrtOption, string pColFltr)
    {
        // The empty DataSet is kept for the no-session case below, where it is bound so the
        // empty-data text appears.
        DataSet dsExport = new DataSet();
        DataTable dtTemp = new DataTable();
         // When there is no stored report, the empty message is shown. When the stored table has
         // no rows, nothing is rebound.
         if (Session[Constants.C_SESSION_MODIFICATIONREPORT] != null)
        {

            // This is the same DataSet object that is held in session, so replacing its table
            // below also changes what paging, editing and export read later.
            dsExport = (DataSet)Session[Constants.C_SESSION_MODIFICATIONREPORT];

            DataView dvExport = new DataView(dsExport.Tables[0]);

            if (dsExport.Tables[0].Rows.Count > 0)
            {
                StringBuilder strColumnError = new StringBuilder();

                // An empty sort expression rebinds the stored rows in their current order.
                if (pSortExpression != "")
                {
                    try
                    {
                        dtTemp = dsExport.Tables[0];
                        switch (pSortExpression)
                        {
                            default:
                                // The switch has only a default branch, so every sort expression
                                // goes through the shared helper. The helper also returns column
                                // errors, which are written to the log if the sort fails.
                                dvExport = Utilities.GetSortedColumnDataTable(dtTemp, pSortExpression, out strColumnError, pColName1, pSortExpression, pColSrtOption, pColFltr);
                                break;

                        }

                        if (dvExport != null)
                        {

                            // The DataView sort string is the column name followed by the option;
                            // for example, "IPOCode" and "DESC" become "IPOCode DESC".
                            dvExport.Sort = String.Concat(pSortExpression, " ", pColSrtOption);

                            // The table is taken out of the DataSet, emptied, refilled in the
                            // view's order and added back. This leaves one table at index 0
                            // holding the sorted rows.
                            dsExport.Tables.Remove(dsExport.Tables[0]);
                            dtTemp.Clear();
                            foreach (DataRowView dRow in dvExport)
                            {
                                dtTemp.ImportRow(dRow.Row);
                            }
                            dsExport.Tables.Add(dtTemp);
                        }
                        // Binding happens even when the helper returns null, in which case the
                        // table is shown unsorted.
                        grdModificationReport.DataSource = dsExport.Tables[0];
                        grdModificationReport.DataBind();
                    }
                    catch (Exception Ex)
                    {
                        // Sort failures are logged along with any column errors the helper
                        // collected, and the grid keeps its previous binding.
                        Logger.DLog("Click Event: \t" + strColumnError, Logger.LogLevel.Error, Logger.LogDest.Database, Ex);
                    }

                }
                else
                {
                    grdModificationReport.DataSource = dsExport.Tables[0];
                    grdModificationReport.DataBind();
                }
            }
        }
        else
        {
            // Shown when no report has been generated yet in this session.
            grdModificationReport.EmptyDataText = "No Records Found.";
            grdModificationReport.DataSource = dsExport;
            grdModificationReport.DataBind();
        }


    }
    #endregion

    #region Grid Events
    /// <summary>
    /// Row created grdModificationReport
    /// </summary>
    protected void grdModificationReport_RowCreated(object sender, GridViewRowEventArgs e)
    {

        // Builds the same double-click postback for every row type. Header and footer rows have a
        // RowIndex of -1, which RowEditing ignores.
        Utilities.HighlightRow(e);
        // The "Edit$n" argument makes the GridView raise RowEditing with NewEditIndex set to n.
        e.Row.Attributes["ondblclick"] = Page.ClientScript.GetPostBackClientHyperlink(grdModificationReport, "Edit$" + e.Row.RowIndex.ToString());
    }


    /// <summary>
    /// OnPage_Index grdModificationReport
    /// </summary>
    protected void grdModificationReport_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            grdModificationReport.PageIndex = e.NewPageIndex;
            // Rebinds from the stored DataSet, because the page does not keep the data between
            // postbacks.
            DataSet dsMod = (DataSet)Session[Constants.C_SESSION_MODIFICATIONREPORT];
            grdModificationReport.DataSource = dsMod;
            grdModificationReport.DataBind();

        }
        catch (Exception Ex)
        {
            // A missing session DataSet ends up here and is logged. The grid keeps its previous
            // page.
            Logger.DLog("", Logger.LogLevel.Error, Logger.LogDest.Database, Ex);
        }

    }

    /// <summary>
    /// Before Row DataBound grdModificationReport
    /// </summary>
    protected void grdModificationReport_RowDataBound(object sender, GridViewRowEventArgs e)
    {
    }

    /// <summary>
    /// grdModificationReport_RowEditing - Used to navigate to Edit Screen when User opted to Edit a Operation Mode
    /// </summary>
    protected void grdModificationReport_RowEditing(object sender, GridViewEditEventArgs e)
    {
        Int64 nApplicationNo;
        Int32 nOfferType;
        string sIPOCode;
        string sDPId; 
        Int64 nRevisionNo;
        string nBidStatus;
        Int32 nExchange;
        string nBrokerCode;
        string nGroupId;    
        string nGroupName;    
        Int64 nClientID;
        Int64 nDMATUniqNo;
        Int64 nIncBankAccNo;
        // Stays 0 in this method, so the walk-in flag from the row is the one stored in session
        // below.
        Int32 nReportType = 0;
        Int32 nWalkinFlag = 0;
        Int64 nClientLength = 0;
        bool isAnyRecord = false;
        // Starts as editable; each check below can only turn it off.
        bool bEdit = true;
       Int64 nBranchUser = 0; 
        string sBrokerName = "";
        Int64 nTerminalId = 0;
        

        Int32  Confirm=0;
        Int32 ApplicationStatus = 0;

        // The current branch or group user id, which the terminal check compares against.
        nBranchUser = GenericConfigManager.BranchGroup_UserID;

        // A negative index comes from a header or footer double-click and is ignored.
        if (e.NewEditIndex >= 0)
        {
            ViewState["EditID"] = e.NewEditIndex;

            GridViewRow gvrSelected = grdModificationReport.Rows[e.NewEditIndex];
            DataSet dsMod = (DataSet)Session[Constants.C_SESSION_MODIFICATIONREPORT];
            // The grid shows one page, so the page offset is added to the row index; for example,
            // page 2 with a page size of 10 and row 3 reads stored row 23.
            DataRow drSelected = dsMod.Tables[0].Rows[grdModificationReport.PageIndex * grdModificationReport.PageSize + e.NewEditIndex];
           
            // Values are read by column position from the stored table, so any change to the
            // report's column order shifts every field taken here.
            nApplicationNo = (long)drSelected.ItemArray.GetValue(0);
            nOfferType = Convert.ToInt32(drSelected.ItemArray.GetValue(1));
            sIPOCode = Convert.ToString(drSelected.ItemArray.GetValue(2));
            nRevisionNo = (long)drSelected.ItemArray.GetValue(3);
            // The bid status comes from the rendered cell text, not the DataRow, so it matches
            // what the user sees in column 3.
            nBidStatus = Convert.ToString(gvrSelected.Cells[3].Text);
            nExchange = Convert.ToInt32(drSelected.ItemArray.GetValue(14));
            nBrokerCode = Convert.ToString(drSelected.ItemArray.GetValue(16));
            nGroupId = Convert.ToString(drSelected.ItemArray.GetValue(17));
            
            nGroupName = Convert.ToString(drSelected.ItemArray.GetValue(18));
            // The client id passed to the popup is the application number.
            nClientID = nApplicationNo;
            nDMATUniqNo = (long)drSelected.ItemArray.GetValue(22);
            sDPId = Convert.ToString(drSelected.ItemArray.GetValue(21));
            sBrokerName = Convert.ToString(drSelected.ItemArray.GetValue(76));
            
            // The broker name from column 76 is written into shared configuration before the popup
            // is opened.
            GenericConfigManager.BranchGroup_BranchID = sBrokerName;
            nIncBankAccNo = (long)drSelected.ItemArray.GetValue(23);
            nWalkinFlag = Convert.ToInt32(drSelected.ItemArray.GetValue(75));


            nTerminalId = Convert.ToInt64(drSelected.ItemArray.GetValue(68));
            

            // Editing is kept only if the user id is 5, the terminal matches the user, or the
            // terminal is 5; for example, user 12 with terminal 7 is blocked, and user 12 with
            // terminal 12 is not.
            if (nBranchUser != 5 && nTerminalId != nBranchUser && nTerminalId != 5)
            {
                bEdit = false;
            }

            // Any bid status other than "0" blocks editing unless the offer type is IPO.
            if (nBidStatus != "0" && nOfferType != (int)Constants.eIPOType.IPO)
            {
                bEdit = false;
            }

            if (nOfferType == (int)Constants.eIPOType.IPO || nOfferType == (int)Constants.eIPOType.IPO4)
            {
                // The confirmation flag is fetched only for IPO and IPO4 bids. An IPO4 bid whose
                // flag is 0 cannot be edited.
                Confirm = InvestmentForms.GetConfirmAccFlag(nApplicationNo, sIPOCode, nRevisionNo);
                if (nOfferType == (int)Constants.eIPOType.IPO4 && Confirm == 0)
                {
                    bEdit = false;
                }
                if (Confirm == 1)
                {
                    ApplicationStatus = InvestmentForms.GetApplicationStatus(nApplicationNo, sIPOCode, nRevisionNo);

                    // The extra check runs only for confirmed bids whose application status is 5
                    // or higher. Below 5, isAnyRecord stays false.
                    if (ApplicationStatus >= 5)
                    {
                        isAnyRecord = InvestmentForms.Get(nApplicationNo, sIPOCode, nRevisionNo);


                    }
                    if (isAnyRecord == true)
                    {
                        bEdit = false;
                        // This is the only case that tells the user why editing was refused; the
                        // other blocks simply open nothing.
                        ScriptManager.RegisterStartupScript(Page, this.GetType(), "alert", "<Script>alert('Edit Operation cannot be performed as the selected bid is not eligible for modification');</Script>",false);
                        

                    }
                }
                
             }
            
            // Broker code, group id and group name are joined with the combo separator to look up
            // the client-id length.
            string sCombo = nBrokerCode + Constants.C_COMBO_SEPERATOR + nGroupId + Constants.C_COMBO_SEPERATOR + nGroupName;
            // The shared length is reset to 0 here; the looked-up length is passed to the popup
            // rather than stored back.
            GenericConfigManager.ClientIdLength = 0;
            if (sCombo != "--")
            {
                // The lookup is skipped when the joined text equals "--", and nClientLength then
                // stays 0.
                nClientLength = InvestmentForms.GetClientIdLength(sCombo);
            }
            
            if (nReportType == 0)
             {
                 Session[Constants.C_SESSION_WALKINFLAG] = nWalkinFlag;
            }
            else 
            {
                Session[Constants.C_SESSION_WALKINFLAG] = 0;
            }

            String sFlag = "FALSE";

            // The values are joined in a fixed order with ", " between them. The two empty strings
            // hold their positions, so fnOpenPopup receives one positional string.
            string sFirstPart = String.Concat
                (nBidStatus, ", ", nBrokerCode, ", ", nApplicationNo, ", ", sIPOCode, ", ", nRevisionNo, ", ", nOfferType, ", ", nWalkinFlag, ", ", nExchange, ", ",
                GenericConfigManager.UserName, ", ", string.Empty, ", ", string.Empty, ", ", GenericConfigManager.OdinUrl, ", ", nReportType, ", ",
                nClientLength);
            string sSecondPart = String.Concat
                (nGroupId, ", ", nClientID, ", ", nDMATUniqNo, ", ", sDPId, ", ", nIncBankAccNo, ", ",nTerminalId, ", ", nBranchUser
                );
            // "FALSE" sits between the two halves, so the group id and the fields after it follow
            // the client-id length.
            string sPopupArgs = String.Concat(sFirstPart, ", ", sFlag, ", ", sSecondPart);
            // JavaScriptStringEncode escapes quotes and backslashes so the joined text stays
            // inside the single-quoted script literal.
            string sConfirmedScript1 = String.Concat("<script>fnOpenPopup('", HttpUtility.JavaScriptStringEncode(sPopupArgs), "');</Script>");
            if (bEdit)
            {
                // The popup opens only if every check above left editing allowed.
                ScriptManager.RegisterStartupScript(Page, this.GetType(), "alert", sConfirmedScript1, false);
            }
        }
    }
    #endregion

    #region btnSubmit_Click
    /// <summary>
    /// btnSubmit_Click
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {

        // The parameters left null stay null when the chosen search mode does not set them.
        System.Data.DataSet dsReport = new System.Data.DataSet();
        string sBrokerCode = null;
        string sGroupId = null;
        string sGroupName = null;
        string cClientId = null;

        try
        {
            //Bind CustomValidator Session
            Session[Constants.C_SESSION_VALIDATION] = cvIPOTransaction;
            // The validator is stored in session and its message is cleared before the data call.
            cvIPOTransaction.ErrorMessage = "";


            // The hidden sub-broker text forces the dropdown to 1, 3 or 4 and sets the code box to
            // "ALL"; any other text leaves both unchanged.
            if (txtSubBroker.Text == "Client")
            {
                ddlSubBroker.SelectedValue = "1";
                txtSubBrokerCode.Text = "ALL";
            }
            else if (txtSubBroker.Text == "Branch")
            {
                ddlSubBroker.SelectedValue = "3";
                txtSubBrokerCode.Text = "ALL";
            }
            else if (txtSubBroker.Text == "Subbroker")
            {
                ddlSubBroker.SelectedValue = "4";
                txtSubBrokerCode.Text = "ALL";
            }



            // In client mode the group filters are "ALL", the client id comes from the search box,
            // and sBrokerCode stays null.
            if (rblClient.SelectedValue == "1")
            {
                sGroupId = "ALL";
                sGroupName = "ALL";
                cClientId = ClientIdSearchUC.TxtClientID.Text;
            }
            else
            {

                // In group mode, a blank broker code means no group filter, so all three group
                // parameters become "ALL" and the client id stays null.
                if (ClientIdSearchUC.Brokercode == "")
                {
                    sBrokerCode = "ALL";
                    sGroupId = "ALL";
                    sGroupName = "ALL";
                }
                else
                {
                    sBrokerCode = ClientIdSearchUC.Brokercode;
                    sGroupId = ClientIdSearchUC.TxtGroupID.Text;
                    sGroupName = ClientIdSearchUC.Groupname;
                }
            }

            //added for Bid Dates ==> For IPO INvestor
            string[] sBidDates = null, sStartDate = null, sEndDate = null,sTmpStartDateENDDATE;
            string sStartEndDates;

            // The start and end dates come back as one string: a ';' separates the start list from
            // the end list, and each list is comma-separated.
            ExchangeForms.GetBidandConfirmDate(out sBidDates, out sStartEndDates, ddlOfferType.SelectedItem.Value.ToString(),
                ddlIPOCode.SelectedItem.Value.ToString());
            // For example, "a,b;c,d" yields start "a" and end "c". Only the first element of each
            // list is used, and text without a ';' throws here and is logged.
            sTmpStartDateENDDATE = sStartEndDates.Split(';');
            sStartDate = sTmpStartDateENDDATE[0].ToString().Split(',');
 

             sEndDate = sTmpStartDateENDDATE[1].ToString().Split(',');

            // GetSubbroker is evaluated as the last argument, after the date parsing above has
            // succeeded.
            dsReport = InvestmentForms.PopulateModificationReport(
            Convert.ToInt32(ddlOfferType.SelectedItem.Value),
            ddlIPOCode.SelectedItem.Value,
            Convert.ToInt32(ddlExch.SelectedItem.Value),
            Convert.ToInt32(ddlStatus.SelectedItem.Value),
            Convert.ToInt32(rblClient.SelectedItem.Value),
            cClientId,
            sBrokerCode, sGroupId, sGroupName,
            sBidDates[0], sStartDate[0], sEndDate[0], //added for Bid Dates ==> For IPO INvestor
            GetSubbroker());

            // IsValid is read only after PopulateModificationReport has run. When it is false, the
            // grid and export area are hidden and the new result is not stored in session.
            if (!cvIPOTransaction.IsValid)
            {
                ClearDetails();

                return;
            }
            // Stored before binding so that later paging, sorting, export and editing all read
            // this result.
            Session[Constants.C_SESSION_MODIFICATIONREPORT] = dsReport;
            grdModificationReport.Visible = true;
            grdModificationReport.DataSource = dsReport;
            grdModificationReport.DataBind();
            
            // Sorting is set up from the table's columns after binding.
            Utilities.EnableGridSorting(dsReport.Tables[0], grdModificationReport);

            // The export link is shown only when the report has at least one row.
            if (dsReport.Tables[0].Rows.Count > 0)
            {
                divExport.Visible = true;
            }
            else
            {
                divExport.Visible = false;
            }
        }
        catch (Exception Ex)
        {
            // Any failure, including date parsing or the data call, is logged with its message and
            // stack trace. The page then keeps its previous grid.
            Logger.DLog("btnGenerate_Click" + Ex.Message + "\n " + Ex.StackTrace, Logger.LogLevel.Error, Logger.LogDest.Database, Ex);
        }
        finally
        {
            Logger.Close();
        }
    }
    #endregion

    #region ValidationCustom
    /// <summary>
    /// Hides both the grid and the export area so no earlier result stays visible after a failed
    /// validation.
    /// </summary>
    private void ClearDetails()
    {
        grdModificationReport.Visible = false;
        divExport.Visible = false;
    }


    /// <summary>
    /// Custom Validation On Form Submit.
    /// </summary>
    protected void cvIPOReport_ServerValidate(object sender, ServerValidateEventArgs e)
    {
    }
    #endregion

}
