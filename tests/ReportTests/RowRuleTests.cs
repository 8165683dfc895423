/*
 * Checks how each report row is rendered and when its Modify link appears, for admins and for
 * investors. Tests create IPOs whose end times sit at chosen offsets from now and place bids on
 * them. Each test then reads one report per IPO through Report, and CanModify on the parsed row
 * tells whether a link with an href was rendered.
 */
namespace ReportTests;

/// <summary>The rules by which each row of the report is shown and its Modify link offered.</summary>
public class RowRuleTests
{
    /// <summary>
    /// Signs in afresh and submits only the IPO code and a start date of yesterday, leaving the
    /// other filters at the page's own defaults, so every bid placed today on that IPO comes back.
    /// </summary>
    static Dictionary<int, Row> Report(string user, string ipo)
    {
        var site = Site.SignedIn(user);
        site.Submit(("ddlIPOCode", ipo), ("txtStartDate$txtDate", DateTime.Now.AddDays(-1).ToString("dd-MM-yyyy")));
        return site.ByApplication();
    }

    [Fact]
    public void CodesBecomeTextsAndHelperCellsAreHidden()
    {
        string ipo = Db.Ipo(1), active = Db.Client(), inactive = Db.Client(status: 2), suspended = Db.Client(status: 3);
        string[] statuses = ["M", "C", "RR", "CR", "UC", "AC", "EC", "PIR", "PIM", "PIMR"];
        // Clients and payment modes cycle with the index. The first three bids therefore cover an
        // active, an inactive and a suspended client, with payment modes 1, 2 and 3.
        var bids = statuses.Select((s, i) => Db.Bid(ipo, new[] { active, inactive, suspended }[i % 3], status: s, paymentMode: i % 3 + 1,
            quantity: 3, price: 10005, revision: 2, enteredBy: "OPER1")).ToList();

        var rows = Report(Db.User(admin: true), ipo);

        Assert.Equal(["Modified", "Cancelled", "Revision Request", "Cancellation Request", "User Cancelled", "Admin Cancelled - OPER1",
            "Exchange Cancelled", "Post Issues Rejection", "PI Modified", "PI Modification Request"], bids.Select(b => rows[b].Cells[Col.Status]));
        Assert.Equal(["Payment Gateway", "Cheque", "ASBA"], bids.Take(3).Select(b => rows[b].Cells[Col.PaymentMode]));
        Assert.Equal(["Active", "Inactive", "Suspended"], bids.Take(3).Select(b => rows[b].Cells[Col.ClientStatus]));
        // With quantity 3 and price 10005, the price shows as 100.05. The best bid is 3 × 10005 =
        // 30015, shown as 300.15. The margin is 30015 / 2 = 15007 in integer arithmetic, shown as
        // 150.07.
        Assert.Equal(["100.05", "300.15", "150.07"], [rows[bids[0]].Cells[Col.Price], rows[bids[0]].Cells[Col.BestBid], rows[bids[0]].Cells[Col.Margin]]);
        // The revision number shows only for M, RR, PIR, PIM and PIMR; the other statuses show a
        // blank.
        Assert.Equal(["2", "", "2", "", "", "", "", "2", "2", "2"], bids.Select(b => rows[b].Cells[Col.Revision]));
        var row = rows[bids[0]];
        Assert.All(new[] { Col.ApplicationNo, 24, 25, 26, 27, 28, 29 }, c => Assert.True(row.Hidden[c]));
        // The three visible trailing cells hold the bank name, city and account number; the branch
        // inserted with the bid is not among them.
        Assert.Equal(33, row.Cells.Length);
        Assert.Equal(["Test Bank", "Test City", "12345678"], row.Cells[30..]);
        Assert.False(row.Hidden[30]);
    }

    [Fact]
    public void AdminIsOfferedModifyOnlyWhereTheRulesAllow()
    {
        // A negative endHours means the IPO has already ended, and 0.3 hours puts the end eighteen
        // minutes ahead.
        string open = Db.Ipo(1), open2 = Db.Ipo(1), closed = Db.Ipo(1, endHours: -48), closedYesterday = Db.Ipo(1, endHours: -24),
            closedLong = Db.Ipo(1, endHours: -72), ofs = Db.Ipo(3), ofsClosing = Db.Ipo(3, endHours: 0.3);
        string client = Db.Client(), inactive = Db.Client(status: 2), suspended = Db.Client(status: 3);
        var expected = new Dictionary<int, bool>
        {
            [Db.Bid(open, client)] = true,
            [Db.Bid(open, client, status: "C")] = false,
            [Db.Bid(open, client, status: "CR")] = false,
            [Db.Bid(open, client, status: "UC")] = false,
            [Db.Bid(open, client, status: "AC")] = false,
            [Db.Bid(open, client, status: "EC")] = false,
            [Db.Bid(open2, client, revision: 2, export: "Y", confirm: "Y")] = true,
            [Db.Bid(open2, client, revision: 3, export: "Y", confirm: "Y")] = false,
            [Db.Bid(open2, client, export: "Y", confirm: "N")] = false,
            [Db.Bid(open2, inactive)] = false,
            [Db.Bid(open2, suspended)] = true,
            [Db.Bid(closed, client)] = false,
            [Db.Bid(closedYesterday, client, status: "PIMR")] = true,
            [Db.Bid(closedYesterday, client, status: "PIMR", export: "Y", confirm: "Y")] = false,
            [Db.Bid(closedLong, client, status: "PIMR")] = false,
            [Db.Bid(closedYesterday, client, status: "PIR")] = true,
            [Db.Bid(closedLong, client, status: "PIR")] = false,
            [Db.Bid(ofs, client)] = true,
            [Db.Bid(ofs, client, modifyFlag: 1)] = false,
            [Db.Bid(ofs, client, revision: 3, export: "Y", confirm: "Y")] = false,
            [Db.Bid(ofsClosing, client)] = false,
        };
        var user = Db.User(admin: true);

        // Takes one report per IPO and merges them into a single map keyed by application number.
        var rows = new[] { open, open2, closed, closedYesterday, closedLong, ofs, ofsClosing }.SelectMany(ipo => Report(user, ipo)).ToDictionary();

        // Comparing whole dictionaries reports every bid whose link state differs in a single
        // failure.
        Assert.Equal(expected, expected.Keys.ToDictionary(b => b, b => rows[b].CanModify));
    }

    [Fact]
    public void InvestorIsOfferedModifyUntilTheShiftedEndTimeWhileActive()
    {
        string client = Db.Client(), inactiveClient = Db.Client();
        Db.User(admin: false, id: client, group: "G1");
        Db.User(admin: false, id: inactiveClient, group: "G1", status: 2);
        // The last two IPOs carry a time of three hours and a sign. The one ending in two hours
        // with "-" is expected closed, and the one that ended two hours ago with "+" is expected
        // open. This matches an end moved three hours in that direction: 2 − 3 = −1 hour and −2 +
        // 3 = +1 hour.
        string[] ipos = [Db.Ipo(1, endHours: 5), Db.Ipo(1, endHours: -1), Db.Ipo(1, 2, "03:00", "-"), Db.Ipo(1, -2, "03:00", "+")];
        var bids = ipos.Select(ipo => (ipo, own: Db.Bid(ipo, client), inactive: Db.Bid(ipo, inactiveClient))).ToList();

        Assert.Equal([true, false, false, true], bids.Select(b => Report(client, b.ipo)[b.own].CanModify));
        // An investor user with status 2 gets no Modify link on any of the four IPOs.
        Assert.Equal([false, false, false, false], bids.Select(b => Report(inactiveClient, b.ipo)[b.inactive].CanModify));
    }

    [Fact]
    public void ModifyColumnIsShownToAdminsHoldingTheRight()
    {
        string ipo = Db.Ipo(1);
        Db.Bid(ipo, Db.Client());

        var withRight = Site.SignedIn(Db.User(admin: true));
        // right: false leaves out the rights row that Db.User otherwise adds for admins.
        var withoutRight = Site.SignedIn(Db.User(admin: true, right: false));

        Assert.Equal(["Modify", "Application No"], withRight.Headers().Take(2));
        Assert.Equal("Application No", withoutRight.Headers()[0]);
    }
}
