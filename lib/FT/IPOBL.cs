/*
 * Domain helpers for the IPO bid screens: enums that mirror ids stored in the database,
 * appSettings accessors, small lookup queries and the Reports class that runs the modification and
 * cancellation report. Every query goes through DBHelper.GetDataset, so a failed lookup comes back
 * as a GenericResponse with ResponseStatus false rather than as an exception. The report takes
 * every filter as a parameter and switches off unused filters inside the SQL with sentinel values.
 * One fixed statement therefore serves every combination of filters.
 */
using System;
using System.Configuration;
using System.Globalization;
using FT.GenericBL;
using Npgsql;

namespace FT.IPOBL
{
    #region Enums
    /// <summary>Offer types after the offer type list's 1 IPO and 2 FPO.</summary>
    public enum ListingType
    {
        OFS = 3
    }

    /// <summary>Ids of the exchange table.</summary>
    public enum Exchange
    {
        NSE = 1,
        BSE = 2,
        MCX = 3
    }

    public enum PaymentMode
    {
        Gateway = 1,
        Cheque = 2,
        ASBA = 3
    }

    public enum ClientStatus
    {
        Active = 1,
        Inactive = 2,
        Suspended = 3
    }

    /// <summary>Menu ids of the rights table.</summary>
    public enum RootMenus
    {
        IPO_BID_MODIFY = 301
    }
    #endregion

    #region IPOConfigManager
    public static class IPOConfigManager
    {
        public static string OFS_ALLOWED
        {
            get { return ConfigurationManager.AppSettings["OFS_ALLOWED"]; }
        }

        public static string IPO_PAYMENT_MODES
        {
            get { return ConfigurationManager.AppSettings["IPO_PAYMENT_MODES"]; }
        }

        public static string IPO_ASBA_BRANCH_FIELD_DISPLAY
        {
            get { return ConfigurationManager.AppSettings["IPO_ASBA_BRANCH_FIELD_DISPLAY"]; }
        }

        public static int IPO_NO_OF_REVISIONS_ALLOWED
        {
            // Convert.ToInt32 gives 0 when the key is missing and throws FormatException for a
            // non-numeric value.
            get { return Convert.ToInt32(ConfigurationManager.AppSettings["IPO_NO_OF_REVISIONS_ALLOWED"]); }
        }

        public static string IPO_ALLOW_MODIFY_IN_EI
        {
            get { return ConfigurationManager.AppSettings["IPO_ALLOW_MODIFY_IN_EI"]; }
        }

        public static string IPO_PIMODIFICATION_ALLOWED_DAYS
        {
            get { return ConfigurationManager.AppSettings["IPO_PIMODIFICATION_ALLOWED_DAYS"]; }
        }

        public static string OFS_BUFFER_TIME
        {
            get { return ConfigurationManager.AppSettings["OFS_BUFFER_TIME"]; }
        }
    }
    #endregion

    #region IPOCommonMethods
    public static class IPOCommonMethods
    {
        /// <summary>IPO codes of an offer type; 0 gives every type.</summary>
        public static GenericResponse GetIPOCodes(string sConString, int iOfferType)
        {
            // The @offer = 0 test switches off the type filter. The quoted alias keeps the
            // mixed-case name sIPOCode, which PostgreSQL would otherwise fold to lower case.
            return DBHelper.GetDataset(sConString,
                "SELECT sipocode AS \"sIPOCode\" FROM ipo WHERE @offer = 0 OR noffertype = @offer ORDER BY sipocode",
                new NpgsqlParameter("offer", iOfferType));
        }

        public static GenericResponse GetExchanges(string sConString)
        {
            // The quoted aliases keep the mixed-case column names nExchangeID and sExchangeName.
            return DBHelper.GetDataset(sConString,
                "SELECT nexchangeid AS \"nExchangeID\", sexchangename AS \"sExchangeName\" FROM exchange ORDER BY nexchangeid");
        }

        public static GenericResponse GetOrderStatus(string sConString)
        {
            // Ordered by nid rather than by code, so statuses keep the table's own order.
            return DBHelper.GetDataset(sConString,
                "SELECT sbidstatuscode AS \"sBidStatusCode\", sbidstatus AS \"sBidStatus\" FROM bidstatus ORDER BY nid");
        }

        /// <summary>Doubles each apostrophe.</summary>
        public static string ReplaceApostrophe(string sText)
        {
            // Null input throws. For example, it's becomes it''s.
            return sText.Replace("'", "''");
        }

        /// <summary>"dd-MM-yyyy" to "dd-MMM-yyyy"; "" stays "".</summary>
        public static string ConvertToNormalDate(string sDate)
        {
            // Only the exact empty string is handled here; null or whitespace reaches ParseExact
            // and throws.
            if (sDate == string.Empty)
            {
                return string.Empty;
            }
            // The month number becomes its English three-letter abbreviation under the invariant
            // culture, and day and year are kept as they were.
            return DateTime.ParseExact(sDate, "dd-MM-yyyy", CultureInfo.InvariantCulture).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }
    }
    #endregion

    #region Reports
    public class Reports
    {
        private const string C_MODIFICATION_REPORT_QUERY = @"SELECT b.napplicationno AS ""nApplicationNo"", b.nexchangeid AS ""ExchangeID"",
 b.sipocode AS ""sIPOCode"", i.noffertype AS ""nOfferType"", b.dtbiddate AS ""nDate"", b.nquantity AS ""nQuantity"",
 b.nprice AS ""nPrice"", b.nbestbidamount AS ""nBestBidAmount"", b.nmarginamount AS ""nMarginAmount"",
 b.npaymentmode AS ""nPaymentMode"", b.nbidno AS ""nBidNo"", b.sbidstatus AS ""sBidStatus"", b.sbidid AS ""sBidId"",
 b.nrevisionno AS ""nRevisionNo"", c.sclientid AS ""ClientId"", c.sclientname AS ""ClientName"", c.nstatus AS ""ClientStatus"",
 c.sgroupid AS ""GroupID"", c.sbrokercode AS ""BrokerCode"", c.ssubbrokercode AS ""SubBrokerCode"", b.senteredby AS ""EnteredBy"",
 c.sdpid AS ""sDPID"", c.sbeneficiaryid AS ""sBeneficiaryId"", b.sbidexportflag AS ""sBidExportFlag"",
 b.sbidconfirmflag AS ""sBidConfirmFlag"", i.dtenddate AS ""EndDate"", i.dtconfiguretime AS ""dtConfigureTime"",
 i.saddsubtract AS ""sAddSubtract"", b.nbidmodifyflag AS ""nBidModifyFlag"", b.sbankname AS ""sBankName"",
 b.sasbabranchname AS ""sASBABranchName"", b.scitydesc AS ""sCityDesc"", b.sasbaaccountnumber AS ""sASBAAccountNumber""
FROM bids b JOIN ipo i ON i.sipocode = b.sipocode JOIN clients c ON c.sgroupid = b.sgroupid AND c.sclientid = b.sclientid
WHERE b.sbidstatus IN ('M', 'C', 'RR', 'CR', 'UC', 'AC', 'EC', 'PIR', 'PIM', 'PIMR')
 AND (@ipo = '-1' OR b.sipocode = @ipo) AND (@exch = -1 OR b.nexchangeid = @exch) AND (@status = '-1' OR b.sbidstatus = @status)
 AND (@offer = 0 OR i.noffertype = @offer) AND (NOT @spec OR (b.sclientid = @client AND b.sgroupid = @grp))
 AND (NOT @manual OR b.bmanual) AND b.dtbiddate >= @from AND b.dtbiddate < @to + interval '1 day'
 AND (@sbtype <> 2 OR ((@sbname = '' OR upper(c.ssubbrokerid) = @sbname) AND (@sbcode = '' OR c.ssubbrokercode = @sbcode)))
 AND (@admin OR (b.sclientid = @user AND b.sgroupid = @usergrp))
ORDER BY b.dtbiddate DESC, b.napplicationno";

        /// <summary>
        /// Fixed at construction; each report call opens its own connection through DBHelper.
        /// </summary>
        private readonly string sConString;

        public Reports(string sConString)
        {
            this.sConString = sConString;
        }

        /// <summary>
        /// The modification and cancellation bids that match the filters, one row each, with their IPO's end date
        /// and time setting and their client's details. "-1" for code, exchange or status and 0 for offer type
        /// mean all; dates are "dd-MMM-yyyy", whole days.
        /// </summary>
        public GenericResponse GetModificationRejectionReport(string sIPOCode, string sExchange, string sStatus, bool bIsSpecified,
            bool bIsManual, string sClientId, string sGroupId, string sFromDate, string sToDate, int iSubBrokerType,
            string sSubBrokerName, bool bIsAdmin, string sUserId, string sUserGroupId, string sSubBrokerCode, int iOfferType)
        {
            // Starts as a failed response, so an exception while the parameters are being built
            // still returns ResponseStatus false.
            GenericResponse response = new GenericResponse();
            try
            {
                // Convert.ToInt32 on the exchange and ParseExact on both dates run here, inside
                // the try, so a bad value is logged and returned as a failure instead of thrown.
                // Null strings become empty strings, which the query treats as "no filter" for the
                // sub-broker name and code.
                response = DBHelper.GetDataset(sConString, C_MODIFICATION_REPORT_QUERY,
                    new NpgsqlParameter("ipo", sIPOCode), new NpgsqlParameter("exch", Convert.ToInt32(sExchange)),
                    new NpgsqlParameter("status", sStatus), new NpgsqlParameter("offer", iOfferType),
                    new NpgsqlParameter("spec", bIsSpecified), new NpgsqlParameter("client", sClientId ?? string.Empty),
                    new NpgsqlParameter("grp", sGroupId ?? string.Empty), new NpgsqlParameter("manual", bIsManual),
                    new NpgsqlParameter("from", DateTime.ParseExact(sFromDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture)),
                    new NpgsqlParameter("to", DateTime.ParseExact(sToDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture)),
                    new NpgsqlParameter("sbtype", iSubBrokerType), new NpgsqlParameter("sbname", sSubBrokerName ?? string.Empty),
                    new NpgsqlParameter("sbcode", sSubBrokerCode ?? string.Empty), new NpgsqlParameter("admin", bIsAdmin),
                    new NpgsqlParameter("user", sUserId ?? string.Empty), new NpgsqlParameter("usergrp", sUserGroupId ?? string.Empty));
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports", "GetModificationRejectionReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return response;
        }
    }
    #endregion
}
