/*
 * Provides the plumbing for the report tests. Site keeps one cookie-carrying HttpClient per
 * simulated browser and remembers the last response's Html and Url. Post rebuilds the form from
 * that Html, so each request must follow the page it belongs to, as in a browser. Rows, Row and
 * Col turn the grid's HTML into cells, and Db inserts fixtures straight into the PostgreSQL
 * database through Npgsql. The tests share that database and site, and parallel test runs are
 * switched off for the assembly.
 */
using System.Net;
using System.Text.RegularExpressions;
using Npgsql;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ReportTests;

/// <summary>One row of the report as the page renders it: its cells' texts, and which cells are hidden.</summary>
public record Row(string Html, string[] Cells, bool[] Hidden)
{
    /// <summary>
    /// An anchor whose id contains lnkModify counts only when it carries an href, so a link
    /// rendered without one reads as not offered.
    /// </summary>
    public bool CanModify => Regex.IsMatch(Html, "<a id=\"[^\"]*lnkModify[^\"]*\"[^>]*href=");
}

/// <summary>Drives the running site over HTTP as a browser does.</summary>
public class Site
{
    public const string ReportPath = "/src/frmModificationReport.aspx";
    public static readonly string BaseUrl = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8088";
    /// <summary>
    /// The cookie container keeps the session cookie from sign-in for every later request made
    /// through this client.
    /// </summary>
    public readonly HttpClient Client = new(new HttpClientHandler { CookieContainer = new CookieContainer() })
        { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
    public string Html = "";
    public Uri Url = new(BaseUrl);
    public HttpResponseMessage Response = null!;

    /// <summary>
    /// The login stub is fetched first so that Post has its form action and hidden fields. The
    /// assertion requires the sign-in to land on the report.
    /// </summary>
    public static Site SignedIn(string userId)
    {
        var site = new Site();
        site.Get("/stubs/frmLogin.aspx");
        site.Post(("txtUserId", userId), ("btnSignIn", "Sign in"));
        Assert.EndsWith(ReportPath, site.Url.AbsolutePath);
        return site;
    }

    public string Get(string path) => Read(Client.GetAsync(path).Result);

    /// <summary>Posts the form back with the fields a browser sends, changed as given (null leaves a field out).</summary>
    public string Post(params (string Name, string? Value)[] changes)
    {
        // Starts from the fields the last page would submit, which carries its hidden state into
        // the next request.
        var fields = Fields();
        foreach (var (name, value) in changes)
        {
            if (value == null) fields.Remove(name); else fields[name] = value;
        }
        // The form's action is decoded and resolved against the current Url, so a relative action
        // posts to the right place. A page without a form yields an empty action, which resolves
        // to Url itself.
        var action = new Uri(Url, WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value));
        return Read(Client.PostAsync(action, new FormUrlEncodedContent(fields)).Result);
    }

    /// <summary>A postback raised by a control, as __doPostBack sends it.</summary>
    public string PostBack(string target, string argument, params (string Name, string? Value)[] changes) =>
        Post([("__EVENTTARGET", target), ("__EVENTARGUMENT", argument), .. changes]);

    /// <summary>Submit with the given filters.</summary>
    public string Submit(params (string Name, string? Value)[] changes) => Post([.. changes, ("btnSubmit", "Submit")]);

    string Read(HttpResponseMessage response)
    {
        Response = response;
        // RequestMessage holds the last URI after any redirects the handler followed, which is how
        // a redirect to sign-in shows up in Url.
        Url = response.RequestMessage!.RequestUri!;
        return Html = response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Mirrors what a browser posts. An input needs a name, and submit or image buttons and
    /// disabled inputs are skipped. Radios and checkboxes count only when checked, and a checked
    /// box without a value sends "on". A select sends its option marked selected, otherwise its
    /// first option, and nothing when it has no options.
    /// </summary>
    public Dictionary<string, string> Fields()
    {
        var fields = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            string tag = m.Value, type = Attr(tag, "type") ?? "text";
            var name = Attr(tag, "name");
            if (name == null || type is "submit" or "image" || tag.Contains("disabled=")) continue;
            if (type is "radio" or "checkbox" && !tag.Contains("checked=")) continue;
            fields[name] = Attr(tag, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            var option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
            if (option.Success) fields[Attr(m.Groups[1].Value, "name")!] = WebUtility.HtmlDecode(option.Groups[1].Value);
        }
        return fields;
    }

    public static string? Attr(string tag, string name)
    {
        // The leading whitespace stops a longer attribute name ending in the same letters, such as
        // data-name, from matching. The value is returned HTML-decoded.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    /// <summary>
    /// Collects the decoded text of each option in the named select, in page order; a select that
    /// is not found gives an empty list.
    /// </summary>
    public List<string> Options(string select) => Regex.Matches(
            Regex.Match(Html, "<select name=\"" + Regex.Escape(select) + "\".*?</select>", RegexOptions.Singleline).Value, ">([^<]*)</option>")
        .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();

    public string Grid => Regex.Match(Html, "<table[^>]*id=\"grdModificationReport\".*?</table>", RegexOptions.Singleline).Value;

    /// <summary>
    /// Only rows whose class starts with grdRows or grdAltRows are data rows, which leaves out the
    /// header and pager rows. Each cell's text is stripped of tags, decoded and trimmed. A cell
    /// counts as hidden when its td attributes contain display:none.
    /// </summary>
    public List<Row> Rows() => Regex.Matches(Grid, "<tr class=\"grd(?:Rows|AltRows)[^\"]*\">(.*?)</tr>", RegexOptions.Singleline)
        .Select(r =>
        {
            var cells = Regex.Matches(r.Groups[1].Value, "<td([^>]*)>(.*?)</td>", RegexOptions.Singleline);
            return new Row(r.Value, cells.Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[2].Value, "<[^>]*>", "")).Trim()).ToArray(),
                cells.Select(c => c.Groups[1].Value.Contains("display:none")).ToArray());
        }).ToList();

    /// <summary>The rows by the application number in their hidden cell.</summary>
    public Dictionary<int, Row> ByApplication() => Rows().ToDictionary(r => int.Parse(r.Cells[Col.ApplicationNo]));

    public List<string> Headers() => Regex.Matches(Grid, "<th[^>]*>(.*?)</th>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
}

/// <summary>Cell indexes of the report's rendered rows (the exchange column is not rendered).</summary>
public static class Col
{
    /// <summary>
    /// Indexes count every td cell of a row, hidden ones included.
    /// </summary>
    public const int ApplicationNo = 1, IPOCode = 3, OfferType = 4, BidDate = 5, Quantity = 6, Price = 7, BestBid = 8, Margin = 9,
        PaymentMode = 10, Status = 12, Revision = 14, ClientId = 15, ClientName = 16, ClientStatus = 17, GroupId = 18,
        BrokerCode = 19, EnteredBy = 21, DPId = 22, BeneficiaryId = 23, ExportFlag = 24, ConfirmFlag = 25, EndDate = 26;
}

/// <summary>Rows that a test makes for itself in the site's database.</summary>
public static class Db
{
    public static readonly string ConString = Environment.GetEnvironmentVariable("IPOWEB_DB")
        ?? "Host=127.0.0.1;Port=5432;Database=ipoweb;Username=ipoweb;Password=ipoweb";

    /// <summary>
    /// Opens a new connection per call and binds the values by position to $1, $2 and so on,
    /// sending null as DBNull. It returns the first column of the first row, which for the INSERT
    /// in Bid is the RETURNING value.
    /// </summary>
    public static object? Scalar(string sql, params object?[] values)
    {
        using var con = new NpgsqlConnection(ConString);
        con.Open();
        using var cmd = new NpgsqlCommand(sql, con);
        foreach (var value in values) cmd.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
        return cmd.ExecuteScalar();
    }

    /// <summary>
    /// Appends to the prefix the first eight hex digits of a new GUID in upper case, giving each
    /// test's rows their own ids in the shared database.
    /// </summary>
    public static string NewId(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8].ToUpper();

    /// <summary>A new user; an admin gets the bid modify right unless told otherwise.</summary>
    public static string User(bool admin, string? id = null, string group = "ADMIN", int status = 1, bool right = true)
    {
        id ??= NewId("U");
        // The values go into the columns in table order: id, group, admin flag, status.
        Scalar("INSERT INTO users VALUES ($1, $2, $3, $4)", id, group, admin, status);
        if (admin && right) Scalar("INSERT INTO userrights VALUES ($1, 301)", id);
        return id;
    }

    /// <summary>A new IPO ending that many hours from now (the end date is what the report compares).</summary>
    public static string Ipo(int offerType, double endHours = 120, string? configureTime = null, string? addSubtract = null)
    {
        var code = NewId("T");
        // The end is now plus endHours × 3600 seconds; for example, endHours −24 gives 86400
        // seconds before now. A null configureTime stays null after the ::time cast.
        Scalar("INSERT INTO ipo VALUES ($1, $2, now()::timestamp + make_interval(secs => $3), $4::time, $5)",
            code, offerType, endHours * 3600, configureTime, addSubtract);
        return code;
    }

    public static string Client(string group = "G1", int status = 1, string? subBrokerId = null, string? subBrokerCode = null)
    {
        var id = NewId("C");
        // In this table's column order the group comes before the id.
        Scalar("INSERT INTO clients VALUES ($1, $2, $3, $4, 'BRK9', $5, $6, 'IN309999', '19999999')",
            group, id, "Name " + id, status, subBrokerId, subBrokerCode);
        return id;
    }

    /// <summary>A new bid, dated that many days before now; returns its application number.</summary>
    public static int Bid(string ipo, string client, string group = "G1", string status = "M", int exchange = 1, int daysAgo = 0,
        int quantity = 100, long price = 12050, int paymentMode = 1, int revision = 1, string export = "N", string confirm = "N",
        bool manual = false, int modifyFlag = 0, string enteredBy = "admin") =>
        (int)Scalar(@"INSERT INTO bids (sipocode, nexchangeid, dtbiddate, nquantity, nprice, nbestbidamount, nmarginamount,
            npaymentmode, nbidno, sbidstatus, sbidid, nrevisionno, sgroupid, sclientid, senteredby, sbidexportflag, sbidconfirmflag,
            bmanual, nbidmodifyflag, sbankname, sasbabranchname, scitydesc, sasbaaccountnumber)
            VALUES ($1, $2, now() - make_interval(days => $3), $4, $5, $4 * $5, $4 * $5 / 2, $6, 1, $7, 'CNF', $8, $9, $10, $11,
            $12, $13, $14, $15, 'Test Bank', 'Test Branch', 'Test City', '12345678') RETURNING napplicationno",
            ipo, exchange, daysAgo, quantity, price, paymentMode, status, revision, group, client, enteredBy, export, confirm,
            manual, modifyFlag)!;
}
