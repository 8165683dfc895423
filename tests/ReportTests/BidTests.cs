/*
 * End-to-end tests that seed bids through Db, sign in through Site and drive the report page over
 * HTTP. One test checks the Excel export. The others open a bid through the grid's View or Modify
 * link and check how frmBidTransactionNew shows it, saves it and refuses bad input. OpenBid seeds
 * a single bid, so it sits in the row that the ctl02 postback target addresses.
 */
using System.Text.RegularExpressions;

namespace ReportTests;

/// <summary>The Excel export, and the bid page that View and Modify open.</summary>
public class BidTests
{
    /// <summary>
    /// Takes the text of the element with that id up to the next tag; a missing id gives an empty
    /// string.
    /// </summary>
    static string Label(Site site, string id) => Regex.Match(site.Html, "id=\"" + id + "\">([^<]*)<").Groups[1].Value;

    static (Site, string, int) OpenBid(string link)
    {
        string ipo = Db.Ipo(1);
        // Exchange 2 shows as BSE, matching the Exchange enum's numbering. A price of 12345 in
        // hundredths should show as 123.45.
        int bid = Db.Bid(ipo, Db.Client(), status: "RR", exchange: 2, quantity: 40, price: 12345);
        var site = Site.SignedIn(Db.User(admin: true));
        site.Submit(("ddlIPOCode", ipo));
        site.PostBack("grdModificationReport$ctl02$" + link, "");
        return (site, ipo, bid);
    }

    [Fact]
    public void ExportHoldsEveryPageOfTheSearchWithoutTheDroppedColumns()
    {
        string ipo = Db.Ipo(1), client = Db.Client();
        var bids = Enumerable.Range(0, 12).Select(_ => Db.Bid(ipo, client)).ToList();
        var site = Site.SignedIn(Db.User(admin: true));
        site.Submit(("ddlIPOCode", ipo));

        // Posting the image button's click coordinates triggers the export postback.
        site.Post(("imgExcel.x", "4"), ("imgExcel.y", "4"));

        Assert.Equal($"ModificationCancellationReport_{DateTime.Now:ddMMMyyyy}.xls", site.Response.Content.Headers.ContentDisposition!.FileName);
        // All 12 seeded bids come back, which shows the export holds every grid page, not only the
        // visible one.
        Assert.Equal(bids, site.Rows().Select(r => int.Parse(r.Cells[0])).Order());
        Assert.Equal(["Application No", "Code"], site.Headers().Take(2));
        Assert.Empty(site.Headers().Intersect(["Modify", "BidExport Flag", "BidConfirm Flag", "EndDate", "ConfigureTime", "AddFlag"]));
        Assert.EndsWith("</table>\n</div>", site.Html.Replace("\r", "").Replace("\t", "").TrimEnd());
    }

    [Fact]
    public void ViewShowsTheBidAndAMissingBidGetsAMessage()
    {
        var (site, ipo, bid) = OpenBid("lnkView");

        Assert.Contains("BidMode=3", site.Url.Query);
        Assert.Equal([ipo, bid.ToString(), "1", "Revision Request", "BSE", DateTime.Now.ToString("dd-MM-yyyy")],
            new[] { "lblIPOCode", "lblApplicationNo", "lblRevisionNo", "lblStatus", "lblExchange", "lblBidDate" }.Select(id => Label(site, id)));
        Assert.Equal(("40", "123.45"), (site.Fields()["txtQuantity"], site.Fields()["txtPrice"]));
        Assert.DoesNotContain("btnSave", site.Html);

        // Application number 0 matches no seeded bid, so the page takes its not-found path.
        site.Get("/src/frmBidTransactionNew.aspx?IPOCode=" + ipo + "&ApplicationNo=0&BidMode=3");
        Assert.Contains("The bid was not found", site.Html);
    }

    [Fact]
    public void ModifySavesAndTheReportShowsTheNewBid()
    {
        var (site, ipo, bid) = OpenBid("lnkModify");

        site.Post(("txtQuantity", "60"), ("txtPrice", "130.25"), ("btnSave", "Save"));

        Assert.Contains("The bid was modified", site.Html);
        site.Get(Site.ReportPath);
        site.Submit(("ddlIPOCode", ipo));
        var cells = site.ByApplication()[bid].Cells;
        // 7815.00 is 60 times 130.25, stored as 781500 in hundredths. The revision number is 2
        // because the save added one to 1.
        Assert.Equal(["60", "130.25", "7815.00", "2", "Modified"], [cells[Col.Quantity], cells[Col.Price], cells[Col.BestBid], cells[Col.Revision], cells[Col.Status]]);
    }

    [Fact]
    public void ModifyRefusesAnEmptyOrNonNumericQuantityOrPrice()
    {
        var (site, _, bid) = OpenBid("lnkModify");

        foreach (var (quantity, price) in new[] { ("abc", "10"), ("", "10"), ("5", "x1"), ("5", "") })
        {
            site.Post(("txtQuantity", quantity), ("txtPrice", price), ("btnSave", "Save"));
            Assert.Contains("Please enter a numeric bid quantity and bid price", site.Html);
        }
        // After four refused saves the seeded quantity of 40 is unchanged.
        Assert.Equal(40, Db.Scalar("SELECT nquantity FROM bids WHERE napplicationno = $1", bid));
    }
}
