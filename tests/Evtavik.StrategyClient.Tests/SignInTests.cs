/*
 * Drives the site's sign-in flows over HTTP against the fixture's back end: portal forms posted to
 * /authorize, the desktop variant that redirects through a code, local sign-in with a captcha, and
 * log-out. Every refused attempt ends in a redirect to /auth. A successful one ends on /trading
 * with a range from seven days ago to today.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace Evtavik.StrategyClient.Tests;

[Collection(nameof(SiteFixture))]
public sealed class SignInTests(SiteFixture fixture)
{
    [Fact]
    public async Task A_visitor_not_signed_in_ends_on_the_login_page()
    {
        var response = await fixture.Client().GetAsync("/");

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.StartsWith("http://localhost/auth?ReturnUrl=", response.Headers.Location!.ToString());
    }

    [Fact]
    public async Task Portal_sign_in_lands_on_the_trading_page_with_a_seven_day_range_and_the_cookie()
    {
        var response = await fixture.Client().PostAsync("/authorize", SiteFixture.PortalForm());

        Assert.StartsWith($"/trading?start={SiteFixture.Today(7)}&end={SiteFixture.Today()}", response.Headers.Location!.OriginalString);
        Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.EvtavikAuthentication="));
    }

    [Fact]
    public async Task A_bad_origin_or_an_empty_field_is_logged_to_the_back_end_and_lands_on_auth()
    {
        var badOrigin = await fixture.Client().PostAsync("/authorize", SiteFixture.PortalForm(origin: "X"));
        var emptyField = await fixture.Client().PostAsync("/authorize", SiteFixture.PortalForm(trustSequence: ""));

        Assert.Equal("/auth", badOrigin.Headers.Location!.OriginalString);
        Assert.Equal("/auth", emptyField.Headers.Location!.OriginalString);
        // These messages appear in the back end's Logs, so the site sends a rejected form's reason
        // to the back end before redirecting.
        Assert.Contains(fixture.BackEnd.Logs, log => log.Contains("Invalid origin: X"));
        Assert.Contains(fixture.BackEnd.Logs, log => log.Contains("TrustSequence should not be null or empty"));
    }

    [Fact]
    public async Task A_refused_token_lands_on_auth()
    {
        // Z000000000 is not among the back end's clients, so its check route answers 401, and the
        // site must treat that as a refused sign-in.
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["idaccounts"] = "Z000000000", ["orign"] = "U", ["orgserver"] = "server", ["trust_seq"] = "seq"
        });

        var response = await fixture.Client().PostAsync("/authorize", form);

        Assert.Equal("/auth", response.Headers.Location!.OriginalString);
    }

    [Fact]
    public async Task Desktop_sign_in_goes_through_the_authorize_page_and_a_broken_code_lands_on_auth()
    {
        var client = fixture.Client();
        // Origin G does not sign in at once. It redirects to /authorize with a code, and following
        // that code with the same client completes the sign-in.
        var redirect = await client.PostAsync("/authorize", SiteFixture.PortalForm(origin: "G"));
        Assert.StartsWith("/authorize?code=", redirect.Headers.Location!.OriginalString);

        var signedIn = await client.GetAsync(redirect.Headers.Location);
        Assert.StartsWith($"/trading?start={SiteFixture.Today(7)}&end={SiteFixture.Today()}", signedIn.Headers.Location!.OriginalString);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(signedIn.Headers.Location)).StatusCode);

        var broken = await fixture.Client().GetAsync("/authorize?code=broken");
        Assert.Equal("/auth", broken.Headers.Location!.OriginalString);
    }

    [Fact]
    public async Task Local_sign_in_checks_the_captcha_then_signs_in()
    {
        var client = fixture.Client();

        // The wrong captcha is tried first. The wrong password then passes the captcha and fails
        // at the back end, whose login route sends this same text with its 401.
        Assert.Contains("驗證碼錯誤", await SiteFixture.HtmlAsync(await PostLoginAsync(client, "secret1", "8888")));
        Assert.Contains("帳號或密碼錯誤", await SiteFixture.HtmlAsync(await PostLoginAsync(client, "wrong", "7777")));

        // Each PostLoginAsync fetches a new captcha, so this attempt is checked against a fresh
        // one. The fixture's captcha answer is 7777.
        var response = await PostLoginAsync(client, "secret1", "7777");
        Assert.StartsWith("/trading?start=", response.Headers.Location!.OriginalString);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(response.Headers.Location)).StatusCode);
    }

    [Fact]
    public async Task Log_out_ends_the_sign_in()
    {
        var client = await fixture.SignedInClientAsync();

        var response = await client.GetAsync("/logout");

        Assert.StartsWith("/auth", response.Headers.Location!.OriginalString);
        // After log-out the cookie no longer signs in, so /trading sends the client back to the
        // login page.
        Assert.StartsWith("http://localhost/auth", (await client.GetAsync("/trading")).Headers.Location!.ToString());
    }

    private static async Task<HttpResponseMessage> PostLoginAsync(HttpClient client, string password, string captcha)
    {
        var page = await (await client.GetAsync("/auth")).Content.ReadAsStringAsync();
        // The pattern expects the hidden input's attributes in the order name, type, value.
        var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        // Fetching the image creates this client's captcha before the post, so the post has an
        // answer to be checked against.
        var image = await client.GetAsync("/api/captcha");
        Assert.Equal("image/png", image.Content.Headers.ContentType!.MediaType);

        return await client.PostAsync("/auth", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["Account"] = SiteFixture.IdNumber,
            ["Password"] = password,
            ["Captcha"] = captcha,
            ["__RequestVerificationToken"] = token
        }));
    }
}
