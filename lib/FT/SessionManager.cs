using System;
using System.Web;

namespace FT
{
    #region UserInfo
    /// <summary>Connection details of the signed-in user.</summary>
    [Serializable]
    public class UserInfo
    {
        public string IPOWEBConString { get; set; }
    }
    #endregion

    #region LoggedinUser
    /// <summary>The signed-in user, as kept in the session.</summary>
    [Serializable]
    public class LoggedinUser
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public bool IsAdmin { get; set; }
        public int Status { get; set; }
        public bool LoginThroughOdin { get; set; }
        public UserInfo UserInfo { get; set; }
    }
    #endregion

    #region SessionManager
    public static class SessionManager
    {
        private const string C_LOGGEDIN_USER = "LoggedinUser";

        /// <summary>The signed-in user kept in the session, null when nobody is signed in.</summary>
        public static LoggedinUser GetLoggedinUser
        {
            get { return HttpContext.Current.Session[C_LOGGEDIN_USER] as LoggedinUser; }
            set { HttpContext.Current.Session[C_LOGGEDIN_USER] = value; }
        }
    }
    #endregion
}
