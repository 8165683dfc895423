/*
 * Runs the modification report end to end against the live site and its database. Each test first
 * inserts its own IPOs, clients and bids through Db, then signs in through Site and reads the
 * rendered page. Every fixture gets a fresh id and each report is filtered by IPO code, so a test
 * sees only its own rows. Filters gives Submit a complete filter form, so the request carries
 * known values rather than whatever the page last rendered.
 */
namespace ReportTests;

/// <summary>The report's jobs, each through the running site.</summary>
public class ReportTests
{
    /// <summary>
    /// Computed once per run, in the dd-MM-yyyy form the page's date boxes use, so it can be
    /// compared with them as text.
    /// </summary>
    static readonly string Today = DateTime.Now.ToString("dd-MM-yyyy");

    /// <summary>
    /// Builds a full filter set with neutral defaults: ALL exchanges and statuses, no client
    /// search, the manual box left out so it posts as unchecked, and sub-broker mode 1. The changes
    /// come last, and Post writes them into the field dictionary in order, so a change with a
    /// default's name replaces it; for example, adding ("ddlExch", "2") sends ddlExch=2.
    /// </summary>
    static (string, string?)[] Filters(string ipo, string from, params (string, string?)[] changes) =>
        [("ddlIPOCode", ipo), ("ddlExch", "-1"), ("ddlStatus", "-1"), ("rblClient", "0"), ("chkManual", null), ("ddlSubBroker", "1"),
         ("txtStartDate$txtDate", from), ("txtEndDate$txtDate", Today), .. changes];

    [Fact]
    public void AdminOpensTheReportWithItsListsAndTodaysBids()
    {
        string ipo = Db.Ipo(1), fpo = Db.Ipo(2), ofs = Db.Ipo(3), client = Db.Client();
        // The three IPOs differ only in offer type, and the rows below expect them to show as IPO,
        // FPO and OFS. The bid dated a day back shows that the default start date of today leaves
        // it out.
        int modified = Db.Bid(ipo, client), cancelled = Db.Bid(fpo, client, status: "C"), ofsBid = Db.Bid(ofs, client),
            yesterday = Db.Bid(ipo, client, daysAgo: 1);

        var site = Site.SignedIn(Db.User(admin: true));

        Assert.Equal(["ALL", "IPO", "FPO", "OFS"], site.Options("ddlOfferType"));
        Assert.Equal("ALL", site.Options("ddlIPOCode")[0]);
        Assert.Contains(fpo, site.Options("ddlIPOCode"));
        Assert.Equal(["ALL", "NSE", "BSE", "MSE"], site.Options("ddlExch"));
        Assert.Equal(["ALL", "Modified", "Cancelled"], site.Options("ddlStatus"));
        Assert.Equal(Today, site.Fields()["txtStartDate$txtDate"]);
        Assert.Equal(Today, site.Fields()["txtEndDate$txtDate"]);
        Assert.Contains("name=\"rblClient\"", site.Html);
        Assert.Contains("name=\"ClientIdSearchUC$txtClientId\"", site.Html);
        var rows = site.ByApplication();
        Assert.DoesNotContain(yesterday, rows.Keys);
        var m = rows[modified].Cells;
        // Stored amounts are shown divided by 100. The default price 12050 renders as 120.50, and
        // the best bid, quantity 100 times price, renders as 12050.00.
        Assert.Equal(["IPO", "Modified", "120.50", "12050.00", Today], [m[Col.OfferType], m[Col.Status], m[Col.Price], m[Col.BestBid], m[Col.BidDate]]);
        Assert.Equal(["FPO", "Cancelled"], [rows[cancelled].Cells[Col.OfferType], rows[cancelled].Cells[Col.Status]]);
        Assert.Equal("OFS", rows[ofsBid].Cells[Col.OfferType]);
    }

    [Fact]
    public void InvestorSeesOnlyOwnBidsWithoutClientSearchOrClientColumns()
    {
        string ipo = Db.Ipo(1), client = Db.Client(), other = Db.Client();
        Db.User(admin: false, id: client, group: "G1");
        // The user shares the client's id, so the bids placed for that client are the investor's
        // own.
        int own = Db.Bid(ipo, client), notOwn = Db.Bid(ipo, other);

        var site = Site.SignedIn(client);

        var rows = site.ByApplication();
        Assert.Contains(own, rows.Keys);
        Assert.DoesNotContain(notOwn, rows.Keys);
        Assert.All(rows.Values, r => Assert.Equal(client, r.Cells[Col.ClientId]));
        Assert.DoesNotContain("rblClient", site.Html);
        // For an investor the client columns are still rendered, but they carry display:none.
        Assert.All(new[] { Col.ClientId, Col.ClientName, Col.ClientStatus, Col.GroupId, Col.BrokerCode, Col.EnteredBy, Col.DPId,
            Col.BeneficiaryId }, c => Assert.True(rows[own].Hidden[c]));
    }

    [Fact]
    public void OfferTypeChangeReloadsCodesAndReportAndOfsDisablesWalkin()
    {
        string ipo = Db.Ipo(1), ofs = Db.Ipo(3), client = Db.Client();
        int ipoBid = Db.Bid(ipo, client), ofsBid = Db.Bid(ofs, client);
        var site = Site.SignedIn(Db.User(admin: true));

        // Raising the offer type's own postback, without Submit, is expected to refresh both the
        // code list and the grid. The value 3 is the offer type this test's OFS IPO was made with.
        site.PostBack("ddlOfferType", "", ("ddlOfferType", "3"));

        Assert.Contains(ofs, site.Options("ddlIPOCode"));
        Assert.DoesNotContain(ipo, site.Options("ddlIPOCode"));
        var rows = site.ByApplication();
        Assert.Contains(ofsBid, rows.Keys);
        Assert.DoesNotContain(ipoBid, rows.Keys);
        Assert.All(rows.Values, r => Assert.Equal("OFS", r.Cells[Col.OfferType]));
        Assert.Matches("<input id=\"chkManual\"[^>]*disabled=", site.Html);
    }

    [Fact]
    public void SubmitShowsExactlyTheMatchingBids()
    {
        string ipo = Db.Ipo(1), otherIpo = Db.Ipo(1), subBroker = Db.NewId("S");
        string c1 = Db.Client("G1", subBrokerId: subBroker, subBrokerCode: subBroker + "C"), c2 = Db.Client("G2");
        int a = Db.Bid(ipo, c1), b = Db.Bid(ipo, c1, status: "C", exchange: 2, daysAgo: 3),
            c = Db.Bid(ipo, c2, "G2", exchange: 3, manual: true), d = Db.Bid(otherIpo, c2, "G2");
        // These two bids must never appear: the first because of its status, the second because
        // nine days back falls before the five-day start.
        Db.Bid(ipo, c1, status: "N");
        Db.Bid(ipo, c1, daysAgo: 9);
        var site = Site.SignedIn(Db.User(admin: true));
        string from = DateTime.Now.AddDays(-5).ToString("dd-MM-yyyy");

        void Check(int[] expected, string code, params (string, string?)[] changes)
        {
            site.Submit(Filters(code, from, changes));
            // Comparing sorted keys makes the grid's order irrelevant, while any missing or extra
            // row still fails.
            Assert.Equal(expected.Order(), site.ByApplication().Keys.Order());
        }

        // The manual box is unchecked in the defaults, yet the manual bid c is expected, so an
        // unchecked box applies no manual filter.
        Check([a, b, c], ipo);
        Check([a, c], ipo, ("txtStartDate$txtDate", Today));
        Check([d], otherIpo);
        Check([b], ipo, ("ddlExch", "2"));
        Check([b], ipo, ("ddlStatus", "C"));
        Check([c], ipo, ("rblClient", "1"), ("ClientIdSearchUC$ddlGroupId", "G2"), ("ClientIdSearchUC$txtClientId", c2));
        Check([c], ipo, ("chkManual", "on"));
        // Sub-broker mode 2 matches by id or by code. Here the id is sent in lower case and is
        // still expected to match c1's bids.
        Check([a, b], ipo, ("ddlSubBroker", "2"), ("txtSubBroker", subBroker.ToLower()), ("txtSubBrokerCode", ""));
        Check([a, b], ipo, ("ddlSubBroker", "2"), ("txtSubBroker", ""), ("txtSubBrokerCode", subBroker + "C"));
        Check([], ipo, ("ddlSubBroker", "2"), ("txtSubBroker", ""), ("txtSubBrokerCode", subBroker + "'C"));
    }

    [Fact]
    public void InvalidFiltersShowMessagesInsteadOfRows()
    {
        string ipo = Db.Ipo(1), client = Db.Client();
        Db.Bid(ipo, client);
        var site = Site.SignedIn(Db.User(admin: true));
        string tomorrow = DateTime.Now.AddDays(1).ToString("dd-MM-yyyy");

        void Check(string message, params (string, string?)[] changes)
        {
            site.Submit(Filters(ipo, Today, changes));
            Assert.Contains(message, site.Html);
            Assert.Empty(site.Rows());
        }

        Check("From date cannot be greater than end date", ("txtStartDate$txtDate", tomorrow));
        Check("To date should be less than or equal to current date", ("txtEndDate$txtDate", tomorrow));
        Check("Please enter ClientId", ("rblClient", "1"), ("ClientIdSearchUC$txtClientId", ""));
        // The group filter stays as the form renders it, and an id that no client has must fail
        // the group check.
        Check("The client id does not belong to the selected group id", ("rblClient", "1"), ("ClientIdSearchUC$txtClientId", client + "X"));
    }

    [Fact]
    public void PagerMovesToTheNextTenRows()
    {
        string ipo = Db.Ipo(1), client = Db.Client();
        var bids = Enumerable.Range(0, 12).Select(_ => Db.Bid(ipo, client)).ToList();
        var site = Site.SignedIn(Db.User(admin: true));
        site.Submit(Filters(ipo, Today));
        var first = site.ByApplication().Keys.ToList();

        site.PostBack("grdModificationReport", "Page$2");

        Assert.Equal(10, first.Count);
        // The first page holds ten rows and the second holds the remaining two, with no bid on
        // both pages and none skipped.
        Assert.Equal(bids.Order(), first.Concat(site.ByApplication().Keys).Order());
    }

    [Fact]
    public void WithoutSignedInUserTheReportSendsToSignIn()
    {
        var site = new Site();
        site.Get(Site.ReportPath);
        // HttpClient follows the redirect, so Url ends up at the sign-in stub.
        Assert.EndsWith("/stubs/frmLogin.aspx", site.Url.AbsolutePath);
    }
}
