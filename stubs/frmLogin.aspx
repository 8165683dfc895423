<%-- Stand-in for the site's sign-in service, which is not part of this project: it signs in any user id found in
     the users table, with no password check, and goes on to the Modification & Cancellation Report. --%>
<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="System.Configuration" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="FT" %>
<%@ Import Namespace="FT.GenericBL" %>
<%@ Import Namespace="Npgsql" %>
<script runat="server">
    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        string sConString = ConfigurationManager.ConnectionStrings["IPOWEB"].ConnectionString;
        GenericResponse response = DBHelper.GetDataset(sConString,
            "SELECT suserid, sgroupid, badmin, nstatus FROM users WHERE suserid = @user", new NpgsqlParameter("user", txtUserId.Text.Trim()));
        if (!response.ResponseStatus || response.ResponseDataset.Tables[0].Rows.Count == 0)
        {
            lblMessage.Text = "Unknown user id";
            return;
        }
        DataRow dr = response.ResponseDataset.Tables[0].Rows[0];
        LoggedinUser user = new LoggedinUser();
        user.UserId = dr["suserid"].ToString();
        user.GroupId = dr["sgroupid"].ToString();
        user.IsAdmin = (bool)dr["badmin"];
        user.Status = (int)dr["nstatus"];
        user.UserInfo = new UserInfo();
        user.UserInfo.IPOWEBConString = sConString;
        SessionManager.GetLoggedinUser = user;
        Response.Redirect("~/src/frmModificationReport.aspx", false);
    }
</script>
<html>
<head><title>Sign in</title></head>
<body>
    <form id="frmLogin" runat="server">
        User Id: <asp:TextBox ID="txtUserId" runat="server" />
        <asp:Button ID="btnSignIn" runat="server" Text="Sign in" OnClick="btnSignIn_Click" />
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
