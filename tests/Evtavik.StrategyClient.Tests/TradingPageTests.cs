/*
 * Drives the signed-in site over HTTP and checks the trading page, its partial handlers, the error
 * redirect, the index redirect and the access-denied page against data served by the back end.
 * Every test signs in first through the fixture, then asserts on decoded HTML or on Location
 * headers, which stay visible because the fixture's client does not follow redirects. Dates are
 * computed relative to today, so the expected values move with the run date.
 */
using System.Net;

namespace Evtavik.StrategyClient.Tests;

[Collection(nameof(SiteFixture))]
public sealed class TradingPageTests(SiteFixture fixture)
{
    /// <summary>
    /// Covers the last thirty days up to today, wide enough to include entries dated ten days ago.
    /// </summary>
    private static readonly string Range = $"start={SiteFixture.Today(30)}&end={SiteFixture.Today()}";

    [Fact]
    public async Task The_trading_page_shows_the_strategies_and_the_conditions_of_the_range()
    {
        var client = await fixture.SignedInClientAsync();

        var html = await SiteFixture.HtmlAsync(await client.GetAsync($"/trading?{Range}"));

        Assert.Contains("台指趨勢", html);
        Assert.Contains("小台波段", html);
        Assert.Contains($"交易條件 {SiteFixture.Today(30)} ~ {SiteFixture.Today()}", html);
        // A condition timestamped ten days ago at 09:00 lies inside Range and must be listed.
        Assert.Contains(DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd 09:00"), html);
        // The identity number from the portal form must reach the page script as userId.
        Assert.Contains($"const userId = '{SiteFixture.IdNumber}'", html);
    }

    [Fact]
    public async Task The_handlers_answer_their_partials_for_the_range()
    {
        var client = await fixture.SignedInClientAsync();

        // The Update handler is called without a range and must return only a fragment, hence the
        // check for no html tag.
        var strategies = await SiteFixture.HtmlAsync(await client.GetAsync("/trading?handler=Update"));
        var signals = await SiteFixture.HtmlAsync(await client.GetAsync($"/trading?handler=TradingSignals&{Range}"));
        var orderLogs = await SiteFixture.HtmlAsync(await client.GetAsync($"/trading?handler=OrderLogs&{Range}"));
        // This range ends ten days ago, so 22600 must still appear while 23080 must be filtered
        // out.
        var oldSignals = await SiteFixture.HtmlAsync(await client.GetAsync(
            $"/trading?handler=TradingSignals&start={SiteFixture.Today(30)}&end={SiteFixture.Today(10)}"));

        Assert.Contains("台指趨勢", strategies);
        Assert.DoesNotContain("<html", strategies);
        Assert.Contains("23080", signals);
        Assert.Contains("保證金不足", orderLogs);
        Assert.Contains("22600", oldSignals);
        Assert.DoesNotContain("23080", oldSignals);
    }

    [Fact]
    public async Task A_back_end_failure_ends_on_the_error_page()
    {
        var client = await fixture.SignedInClientAsync();

        // Start today and end yesterday puts start after end, which the back end rejects with 400;
        // the site answers with a redirect to the error page.
        var response = await client.GetAsync($"/trading?start={SiteFixture.Today()}&end={SiteFixture.Today(1)}");
        Assert.StartsWith("/error?status=400&errorCode=", response.Headers.Location!.OriginalString);

        // Following the redirect by hand shows the status, the reason phrase and the back end's
        // message.
        var html = await SiteFixture.HtmlAsync(await client.GetAsync(response.Headers.Location));
        Assert.Contains("<dd id=\"status\">400</dd>", html);
        Assert.Contains("<dd id=\"error-code\">Bad Request</dd>", html);
        Assert.Contains("does not lie after its end", html);
    }

    [Fact]
    public async Task The_index_goes_to_the_trading_page()
    {
        var client = await fixture.SignedInClientAsync();

        var response = await client.GetAsync("/");

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // With no range given, the index defaults to the seven days ending today.
        Assert.StartsWith($"/trading?start={SiteFixture.Today(7)}&end={SiteFixture.Today()}", response.Headers.Location!.OriginalString);
    }

    [Fact]
    public async Task The_access_denied_page_answers_a_signed_in_user()
    {
        var client = await fixture.SignedInClientAsync();

        // A signed-in user must get this page rendered, not a further redirect.
        Assert.Contains("Access Denied", await SiteFixture.HtmlAsync(await client.GetAsync("/accessdenied")));
    }
}
