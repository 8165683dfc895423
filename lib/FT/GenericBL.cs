/*
 * Shared data access and support helpers. DBHelper runs a parameterised PostgreSQL query through
 * Npgsql and wraps the filled DataSet in a GenericResponse, and callers check its ResponseStatus
 * before they read any table. Query errors are caught and appended to a log file by ErrorLog
 * rather than thrown. MsgManager and ACLManager build on DBHelper using the signed-in user's
 * connection string from the session. The config classes read appSettings on every access.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using Npgsql;

namespace FT.GenericBL
{
    #region GenericResponse
    /// <summary>Result of a data call: the rows read and whether the call succeeded.</summary>
    public class GenericResponse
    {
        /// <summary>
        /// Null when the call failed, so read it only after checking ResponseStatus.
        /// </summary>
        public DataSet ResponseDataset { get; set; }
        /// <summary>
        /// False by default, so a response left untouched by a failing call reports failure.
        /// </summary>
        public bool ResponseStatus { get; set; }
    }
    #endregion

    #region GenericConfigManager
    public static class GenericConfigManager
    {
        /// <summary>Whether the signed-in user is an admin user.</summary>
        public static bool IsAdminUser
        {
            // Checks for a signed-in user first, so when nobody is signed in the answer is "not
            // admin" rather than an exception.
            get { return SessionManager.GetLoggedinUser != null && SessionManager.GetLoggedinUser.IsAdmin; }
        }

        public static string EXCEPTION_STACKTRACE_STATUS
        {
            // ErrorLog.WriteLog compares this with "ON"; any other value, a missing key included,
            // leaves the stack trace out.
            get { return ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]; }
        }
    }
    #endregion

    #region ConfigManager
    public static class ConfigManager
    {
        public static string MENU_TYPE
        {
            get { return ConfigurationManager.AppSettings["MENU_TYPE"]; }
        }
    }
    #endregion

    #region ErrorLog
    public static class ErrorLog
    {
        /// <summary>
        /// One lock is shared by every caller, so concurrent requests append whole entries to the
        /// file one after another.
        /// </summary>
        private static readonly object oLock = new object();

        /// <summary>Appends the error to the log file; the stack trace only when the status is ON.</summary>
        public static void WriteLog(string sPage, string sMethod, string sStackTraceStatus, Exception ex)
        {
            string sEntry = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + sPage + " " + sMethod + ": " + ex.Message
                + (sStackTraceStatus == "ON" ? Environment.NewLine + ex.StackTrace : string.Empty) + Environment.NewLine;
            // The path is resolved through the current request, so logging needs an HttpContext.
            // The folder is created on demand before the entry is appended.
            string sPath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ERROR_LOG_PATH"]);
            lock (oLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sPath));
                File.AppendAllText(sPath, sEntry);
            }
        }
    }
    #endregion

    #region DBHelper
    public static class DBHelper
    {
        /// <summary>Runs a query with its parameters and returns its rows.</summary>
        public static GenericResponse GetDataset(string sConString, string sQuery, params NpgsqlParameter[] arrParams)
        {
            GenericResponse response = new GenericResponse();
            try
            {
                // The connection and the command are disposed as soon as the fill ends. The
                // adapter opens and closes the connection itself.
                using (NpgsqlConnection con = new NpgsqlConnection(sConString))
                using (NpgsqlCommand cmd = new NpgsqlCommand(sQuery, con))
                {
                    // Parameters bind by name to the @ placeholders in the query. With no
                    // parameters, params passes an empty array.
                    cmd.Parameters.AddRange(arrParams);
                    DataSet ds = new DataSet();
                    new NpgsqlDataAdapter(cmd).Fill(ds);
                    response.ResponseDataset = ds;
                    response.ResponseStatus = true;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so the caller sees ResponseStatus false and
                // no dataset.
                ErrorLog.WriteLog("DBHelper", "GetDataset", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return response;
        }
    }
    #endregion

    #region MsgManager
    public static class MsgManager
    {
        /// <summary>The message text of a code, or the code itself when it is not found.</summary>
        public static string GetMsgCodeValue(string sMsgCode)
        {
            GenericResponse response = DBHelper.GetDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
                "SELECT smsgtext FROM messages WHERE smsgcode = @code", new NpgsqlParameter("code", sMsgCode));
            if (response.ResponseStatus && response.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                // Returns the first column of the first row. The query has no ORDER BY, so if a
                // code is duplicated, whichever row comes back first wins.
                return response.ResponseDataset.Tables[0].Rows[0][0].ToString();
            }
            // A missing code and a failed query both fall back to the code itself, so the user
            // sees the code rather than nothing.
            return sMsgCode;
        }
    }
    #endregion

    #region ResourceManager
    public static class ResourceManager
    {
        /// <summary>The text's name in the current UI culture (App_GlobalResources/CultureSpecificNames), else the text itself.</summary>
        public static string GetCultureSpecificNames(string sText)
        {
            try
            {
                // A missing key gives null and falls back to the text. Any exception from the
                // lookup also falls back to the text below.
                return (HttpContext.GetGlobalResourceObject("CultureSpecificNames", sText) as string) ?? sText;
            }
            catch (Exception)
            {
                return sText;
            }
        }
    }
    #endregion

    #region ACLManager
    public static class ACLManager
    {
        /// <summary>Whether the signed-in user holds the right to that menu.</summary>
        public static bool IsACLAllowed(int iMenuId)
        {
            // Matches on the signed-in user's id and the menu id; a failed query denies the right.
            GenericResponse response = DBHelper.GetDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
                "SELECT 1 FROM userrights WHERE suserid = @user AND nmenuid = @menu",
                new NpgsqlParameter("user", SessionManager.GetLoggedinUser.UserId), new NpgsqlParameter("menu", iMenuId));
            return response.ResponseStatus && response.ResponseDataset.Tables[0].Rows.Count > 0;
        }
    }
    #endregion
}
