/*
 * Wraps a group id drop-down and a client id box for search pages. The page calls BindGroupId to
 * fill the list from the clients table, reads GroupId and ClientId back on postback, and can check
 * the pair with ValidateClientId before it searches. Both queries run on the signed-in user's
 * connection string from the session, so there must be a signed-in user before either method is
 * called.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using FT;
using FT.GenericBL;
using Npgsql;

/// <summary>Group id and client id inputs of a client search.</summary>
public partial class UserControls_ClientIdSearchUC : UserControl
{
    #region Properties
    public string GroupIdWidth
    {
        // Unit.Parse accepts values such as "120px" or "50%"; a value it cannot parse throws while
        // the page is setting the property.
        set { ddlGroupId.Width = Unit.Parse(value); }
    }

    public string SpaceBetween
    {
        set { lblClientId.Style.Add("margin-left", value); }
    }

    public bool Enabled
    {
        // One value switches both inputs, so this setter never leaves one enabled and the other
        // disabled.
        set { ddlGroupId.Enabled = txtClientId.Enabled = value; }
    }

    public string ClientId
    {
        get { return txtClientId.Text.Trim(); }
    }

    public string GroupId
    {
        get { return ddlGroupId.SelectedValue; }
    }
    #endregion

    #region BindGroupId
    /// <summary>Fills the group ids from the database.</summary>
    public void BindGroupId()
    {
        try
        {
            GenericResponse response = DBHelper.GetDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
                "SELECT DISTINCT sgroupid FROM clients ORDER BY sgroupid");
            // On a failed query the list is left unbound and empty; DBHelper has already logged
            // the error.
            if (response.ResponseStatus)
            {
                ddlGroupId.DataSource = response.ResponseDataset.Tables[0];
                ddlGroupId.DataTextField = "sgroupid";
                ddlGroupId.DataValueField = "sgroupid";
                ddlGroupId.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ClientIdSearchUC.ascx", "BindGroupId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region ValidateClientId
    /// <summary>Whether that client is in that group.</summary>
    public bool ValidateClientId(string sClientId, string sGroupId)
    {
        GenericResponse response = DBHelper.GetDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
            "SELECT 1 FROM clients WHERE sclientid = @client AND sgroupid = @grp",
            new NpgsqlParameter("client", sClientId), new NpgsqlParameter("grp", sGroupId ?? string.Empty));
        // True only when the query succeeded and found a row, so a database failure reads the same
        // as "not in this group".
        return response.ResponseStatus && response.ResponseDataset.Tables[0].Rows.Count > 0;
    }
    #endregion
}
