/*
 * Runs the report page in headless Chromium to check behaviour that only happens in the browser:
 * sorting, showing and enabling filter boxes, alerts that stop a submit, the modal message and the
 * print window. The xunit class fixture shares one Chromium instance across every test in the
 * class and quits it once at the end. Each test signs in afresh through Open. A window.notPosted
 * flag set from script lasts only until the page reloads, so it shows whether a click caused a
 * postback.
 */
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;

namespace ReportTests;

/// <summary>Debian's Chromium, headless, through /usr/bin/chromedriver.</summary>
public sealed class Chromium : IDisposable
{
    public readonly ChromeDriver Driver;

    public Chromium()
    {
        var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
        // These switches let Chrome run headless without a display or sandbox privileges and stop
        // background network, sync and update traffic. A fresh temporary profile for each instance
        // keeps state from earlier runs out.
        options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
            "--disable-background-networking", "--disable-component-update", "--disable-sync", "--window-size=1400,900",
            "--user-data-dir=" + Directory.CreateTempSubdirectory().FullName);
        // ReportLoadsWithoutScriptErrors reads this browser console log, which captures every
        // level.
        options.SetLoggingPreference(LogType.Browser, LogLevel.All);
        // Three minutes is the timeout for each driver command.
        Driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options, TimeSpan.FromMinutes(3));
    }

    public void Dispose() => Driver.Quit();
}

/// <summary>The report's scripts, styles and icons in a real browser.</summary>
public class BrowserTests(Chromium chromium) : IClassFixture<Chromium>
{
    IWebDriver D => chromium.Driver;
    IWebElement E(string id) => D.FindElement(By.Id(id));
    object? Js(string script, params object[] args) => ((IJavaScriptExecutor)D).ExecuteScript(script, args);
    /// <summary>
    /// Polls the condition for up to 60 seconds and throws when it times out.
    /// </summary>
    void Until(Func<bool> condition) => new WebDriverWait(D, TimeSpan.FromSeconds(60)).Until(_ => condition());

    /// <summary>Signs in as a new admin and, given a code, submits the report of that code.</summary>
    void Open(string? ipo = null)
    {
        D.Navigate().GoToUrl(Site.BaseUrl + "/stubs/frmLogin.aspx");
        E("txtUserId").SendKeys(Db.User(admin: true));
        E("btnSignIn").Click();
        // Waiting for the report URL confirms the sign-in redirect has finished.
        Until(() => D.Url.EndsWith(Site.ReportPath));
        if (ipo == null) return;
        E("ddlIPOCode").FindElement(By.CssSelector($"option[value='{ipo}']")).Click();
        // The flag disappears when the postback reloads the page, so the wait below can tell the
        // new page from the old one.
        Js("window.notPosted = true;");
        E("btnSubmit").Click();
        Until(() => Js("return window.notPosted;") == null && D.PageSource.Contains($">{ipo}</td>"));
    }

    [Fact]
    public void ReportLoadsWithoutScriptErrors()
    {
        // Reading the log first empties it, so only entries from this page load are checked.
        D.Manage().Logs.GetLog(LogType.Browser);
        Open();
        Assert.Equal("Modification & Cancellation Report", D.Title);
        // A missing favicon logs a severe entry unrelated to the page's scripts, so such entries
        // are skipped.
        Assert.DoesNotContain(D.Manage().Logs.GetLog(LogType.Browser),
            entry => entry.Level == LogLevel.Severe && !entry.Message.Contains("favicon.ico"));
    }

    [Fact]
    public void HeaderClickSortsByNumberAndSecondClickReverses()
    {
        string ipo = Db.Ipo(1), client = Db.Client();
        foreach (var quantity in new[] { 40, 5, 300 }) Db.Bid(ipo, client, quantity: quantity);
        Open(ipo);
        // Reads the cell at index 6 of each data row, in grid order.
        string Quantities() => (string)Js("return $('#grdModificationReport tr:has(td)').map(function () { return $(this).children().eq(6).text(); }).get().join(',');");

        D.FindElements(By.CssSelector("#grdModificationReport th"))[Col.Quantity].Click();
        // The result 5,40,300 proves a numeric sort, because a text sort would give 300,40,5.
        Assert.Equal("5,40,300", Quantities());
        D.FindElements(By.CssSelector("#grdModificationReport th"))[Col.Quantity].Click();
        Assert.Equal("300,40,5", Quantities());
    }

    [Fact]
    public void ChoosingSubBrokerShowsItsBoxes()
    {
        Open();
        string[] ids = ["lblSubBroker", "txtSubBroker", "lblSubBrokerCode", "txtSubBrokerCode"];

        // Sub-broker type 2 shows the name and code boxes and type 1 hides them, matching the
        // report query's @sbtype 2 test.
        E("ddlSubBroker").FindElement(By.CssSelector("option[value='2']")).Click();
        Assert.All(ids, id => Assert.True(E(id).Displayed));
        E("ddlSubBroker").FindElement(By.CssSelector("option[value='1']")).Click();
        Assert.All(ids, id => Assert.False(E(id).Displayed));
    }

    [Fact]
    public void ChoosingClientEnablesTheClientSearch()
    {
        Open();
        Assert.False(E("ClientIdSearchUC_txtClientId").Enabled);

        E("rblClient_1").Click();
        Assert.True(E("ClientIdSearchUC_txtClientId").Enabled && E("ClientIdSearchUC_ddlGroupId").Enabled);
        E("rblClient_0").Click();
        Assert.False(E("ClientIdSearchUC_txtClientId").Enabled || E("ClientIdSearchUC_ddlGroupId").Enabled);
    }

    [Fact]
    public void WalkinClientDisablesTheSubBrokerId()
    {
        Open();

        E("chkManual").Click();
        Assert.False(E("txtSubBroker").Enabled);
        E("chkManual").Click();
        Assert.True(E("txtSubBroker").Enabled);
    }

    [Fact]
    public void SubmitIsHeldBackWithAMessage()
    {
        Open();
        // Script sets the end date to yesterday, so the date check fires on the first submit.
        Js("$('#txtEndDate_txtDate').val(arguments[0]); window.notPosted = true;", DateTime.Now.AddDays(-1).ToString("dd-MM-yyyy"));

        // Each case must raise its alert and leave the flag set, which proves the click did not
        // post back. The second case first makes the dates equal, so the client id check is the
        // one that fires.
        foreach (var (prepare, message) in new (Action, string)[] {
            (() => { }, "From date cannot be greater than end date"),
            (() => { Js("$('#txtEndDate_txtDate').val($('#txtStartDate_txtDate').val());"); E("rblClient_1").Click(); }, "Please enter ClientId") })
        {
            prepare();
            E("btnSubmit").Click();
            Assert.Equal(message, D.SwitchTo().Alert().Text);
            D.SwitchTo().Alert().Accept();
            Assert.Equal(true, Js("return window.notPosted;"));
        }
    }

    [Fact]
    public void ServerMessageOpensInTheModalBox()
    {
        Open();
        E("rblClient_1").Click();
        // An unknown client id gets past the browser checks. The server refuses it, and its
        // message arrives in the modal box.
        E("ClientIdSearchUC_txtClientId").SendKeys("NOSUCHCLIENT");

        E("btnSubmit").Click();

        Until(() => D.FindElements(By.Id("simplemodal-container")).Count > 0);
        Assert.Contains("The client id does not belong to the selected group id", E("simplemodal-container").Text);
        // Closing the modal removes its container from the page.
        D.FindElement(By.CssSelector("#simplemodal-container .simplemodal-close")).Click();
        Assert.Empty(D.FindElements(By.Id("simplemodal-container")));
    }

    [Fact]
    public void PrintOpensTheGridInAPrintWindow()
    {
        string ipo = Db.Ipo(1);
        Db.Bid(ipo, Db.Client());
        Open(ipo);
        string report = D.CurrentWindowHandle;

        E("imgPrint").Click();

        // A second window handle means the print window has opened.
        Until(() => D.WindowHandles.Count == 2);
        D.SwitchTo().Window(D.WindowHandles.First(handle => handle != report));
        Assert.Contains($">{ipo}</td>", D.PageSource);
        D.Close();
        // Switching back confirms that the report window stayed on the report.
        D.SwitchTo().Window(report);
        Assert.EndsWith(Site.ReportPath, D.Url);
    }
}
