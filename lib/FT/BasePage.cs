using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using FT.IPOBL;

namespace FT
{
    /// <summary>Base of the site's pages: folders, messages and the signed-in user.</summary>
    public class BasePage : Page
    {
        #region Folders
        public static string CSSFolder
        {
            get { return VirtualPathUtility.ToAbsolute("~/CSS/"); }
        }

        public static string JSFolder
        {
            get { return VirtualPathUtility.ToAbsolute("~/JS/"); }
        }

        public static string IMAGESFolder
        {
            get { return VirtualPathUtility.ToAbsolute("~/Images/"); }
        }
        #endregion

        #region OnPreInit
        /// <summary>Sends the browser to the sign-in page when the session holds no signed-in user.</summary>
        protected override void OnPreInit(EventArgs e)
        {
            if (SessionManager.GetLoggedinUser == null)
            {
                Response.Redirect(ConfigurationManager.AppSettings["LOGIN_URL"], true);
            }
            base.OnPreInit(e);
        }
        #endregion

        #region IsInactiveUser
        protected bool IsInactiveUser
        {
            get { return SessionManager.GetLoggedinUser.Status == (int)ClientStatus.Inactive; }
        }
        #endregion

        #region ShowCustomizedErrorMessage
        /// <summary>Shows the given message list to the user in a modal box when the page has loaded.</summary>
        public static void ShowCustomizedErrorMessage(string sMessage, Page page, Type type)
        {
            string sScript = "$(function () { $.modal('<ul class=\"tcR\">"
                + HttpUtility.JavaScriptStringEncode(sMessage) + "</ul>'); });";
            ScriptManager.RegisterStartupScript(page, type, "FTErrorMessage", sScript, true);
        }
        #endregion
    }
}
