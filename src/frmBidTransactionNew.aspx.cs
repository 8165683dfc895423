/*
 * Page behind the report's View and Modify links. On first load it reads the bid named by IPOCode
 * and ApplicationNo in the query string and fills labels and boxes. On Save it writes the new
 * quantity and price back and shows the bid again. Prices are stored as whole hundredths and shown
 * with two decimals, so display divides by 100 and saving multiplies by 100. BasePage sends a
 * request with no signed-in user to sign-in before any of this runs.
 */
using System;
using System.Data;
using System.Globalization;
using FT;
using FT.GenericBL;
using Npgsql;

/// <summary>Shows a bid (BidMode 3) or lets its quantity and price be modified (BidMode 2).</summary>
public partial class IPO_frmBidTransactionNew : FT.BasePage
{
    #region Page Events
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Only the first request binds. On a Save postback the boxes keep their posted values
            // for btnSave_Click to read.
            if (!Page.IsPostBack)
            {
                BindBid();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmBidTransactionNew.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region BindBid
    /// <summary>
    /// Shows the bid of the IPOCode and ApplicationNo in the query string, with its price in rupees.
    /// </summary>
    private void BindBid()
    {
        // The application number is compared as text, so the raw query string value is passed
        // without parsing and a non-numeric value simply matches no row. Status and exchange use
        // left joins, so a bid with no lookup row still shows, with empty names. The client join
        // is inner, so a bid without its client is treated as not found.
        GenericResponse response = DBHelper.GetDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
            @"SELECT b.sipocode, b.napplicationno, b.nrevisionno, s.sbidstatus, b.sclientid || ' - ' || c.sclientname AS sclient,
                x.sexchangename, b.dtbiddate, b.nquantity, b.nprice
              FROM bids b JOIN clients c ON c.sgroupid = b.sgroupid AND c.sclientid = b.sclientid
                LEFT JOIN bidstatus s ON s.sbidstatuscode = b.sbidstatus LEFT JOIN exchange x ON x.nexchangeid = b.nexchangeid
              WHERE b.sipocode = @ipo AND b.napplicationno::text = @appl",
            new NpgsqlParameter("ipo", Request.QueryString["IPOCode"] ?? string.Empty),
            new NpgsqlParameter("appl", Request.QueryString["ApplicationNo"] ?? string.Empty));

        if (!response.ResponseStatus || response.ResponseDataset.Tables[0].Rows.Count == 0)
        {
            // Hiding the panel keeps the empty boxes and the Save button off the page.
            pnlBid.Visible = false;
            lblMessage.Text = "The bid was not found";
            return;
        }

        DataRow dr = response.ResponseDataset.Tables[0].Rows[0];
        lblIPOCode.Text = dr["sipocode"].ToString();
        lblApplicationNo.Text = dr["napplicationno"].ToString();
        lblRevisionNo.Text = dr["nrevisionno"].ToString();
        lblStatus.Text = dr["sbidstatus"].ToString();
        lblClient.Text = dr["sclient"].ToString();
        lblExchange.Text = dr["sexchangename"].ToString();
        lblBidDate.Text = Convert.ToDateTime(dr["dtbiddate"]).ToString("dd-MM-yyyy");
        txtQuantity.Text = dr["nquantity"].ToString();
        // For example, a stored 12345 shows as 123.45.
        txtPrice.Text = (Convert.ToDouble(dr["nprice"]) / 100).ToString("0.00");

        // BidMode 2 modifies the bid; any other mode only shows it.
        bool bModify = Request.QueryString["BidMode"] == "2";
        txtQuantity.ReadOnly = !bModify;
        txtPrice.ReadOnly = !bModify;
        btnSave.Visible = bModify;
    }
    #endregion
    #region btnSave_Click
    /// <summary>
    /// Saves the new quantity and price (in paise) with the best bid amount, one revision more and status M.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            int iQuantity;
            decimal dPrice;
            // Both values must parse. An empty or non-numeric value stops here before the database
            // is touched. The price uses the invariant culture, so its decimal separator is a dot.
            if (!int.TryParse(txtQuantity.Text.Trim(), out iQuantity)
                || !decimal.TryParse(txtPrice.Text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out dPrice))
            {
                lblMessage.Text = "Please enter a numeric bid quantity and bid price";
                return;
            }

            // The best bid amount is quantity times the price in hundredths, and each save raises
            // the revision number by one. Example: 60 at 130.25 stores a price of 13025 and a best
            // bid amount of 781500. Math.Round rounds midpoints to even, so 10.005 becomes 1000.
            GenericResponse response = DBHelper.GetDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
                @"UPDATE bids SET nquantity = @qty, nprice = @price, nbestbidamount = @qty * @price, nrevisionno = nrevisionno + 1,
                    sbidstatus = 'M' WHERE sipocode = @ipo AND napplicationno::text = @appl RETURNING napplicationno",
                new NpgsqlParameter("qty", iQuantity), new NpgsqlParameter("price", (long)Math.Round(dPrice * 100)),
                new NpgsqlParameter("ipo", Request.QueryString["IPOCode"] ?? string.Empty),
                new NpgsqlParameter("appl", Request.QueryString["ApplicationNo"] ?? string.Empty));
            // An update that matched no row still succeeds; BindBid below then overwrites this
            // message with the not-found text.
            if (response.ResponseStatus)
            {
                lblMessage.Text = "The bid was modified";
            }
            // Rebinding reloads the saved values and the raised revision number from the database.
            BindBid();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmBidTransactionNew.aspx", "btnSave_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
}
