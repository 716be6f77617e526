/*
 * Calls the site's API over HTTP and then checks the fixture's in-memory back end through
 * fixture.BackEnd. The collection shares one fixture, so conditions, logs and client fields
 * outlive each test. Tests therefore find their own records by id, or by a multiplier only they
 * use.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace Evtavik.StrategyClient.Tests;

[Collection(nameof(SiteFixture))]
public sealed class ApiTests(SiteFixture fixture)
{
    /// <summary>
    /// The back end answers 400 unless the signed-in client subscribes to strategy 2 and owns this
    /// brokerage account. Its AddCondition splits the account at the first '-' into branch code
    /// 9A95 and account number 7654321. Only the multiplier varies between tests.
    /// </summary>
    private static object Condition(int multiplier) => new
    {
        signature = "sig", strategyId = 2, brokerageAccount = "9A95-7654321", idNumber = SiteFixture.IdNumber,
        ipAddress = "10.0.0.1", symbolRoot = "MXF", contractMonth = "202701", orderMultiplier = multiplier,
        cert = "cert", certSeq = "1", deviceType = "PC"
    };

    [Fact]
    public async Task Create_answers_the_stored_condition_and_delete_the_ended_one()
    {
        var client = await fixture.SignedInClientAsync();

        // Creating also ends any earlier valid condition of this client on strategy 2, so only the
        // newest stays valid.
        var created = await client.PostAsJsonAsync("/api/tradingConditions", Condition(3));
        Assert.Equal(HttpStatusCode.OK, created.StatusCode);
        var condition = await created.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(3, condition.GetProperty("orderMultiplier").GetInt32());
        var id = condition.GetProperty("id").GetInt32();
        Assert.Contains(fixture.BackEnd.Conditions, c => c.Id == id && c.Valid);

        var deleted = await (await client.DeleteAsync($"/api/tradingConditions/{id}")).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(id, deleted.GetProperty("id").GetInt32());
        // The site's answer carries the back end's Valid flag as isValid. Ending the condition
        // also sets its deactivate time.
        Assert.False(deleted.GetProperty("isValid").GetBoolean());
    }

    [Fact]
    public async Task Back_end_errors_come_back_as_problem_details_with_their_status()
    {
        var client = await fixture.SignedInClientAsync();

        // 99 lies outside the back end's bounds, which the detail below shows are 1 and 10. The
        // back end's message comes through unchanged.
        var outOfBounds = await client.PostAsJsonAsync("/api/tradingConditions", Condition(99));
        // The back end looks the id up among this client's conditions, finds none, and its 404
        // reaches the caller.
        var unknown = await client.DeleteAsync("/api/tradingConditions/99999");

        Assert.Equal(HttpStatusCode.BadRequest, outOfBounds.StatusCode);
        var problem = await outOfBounds.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(400, problem.GetProperty("status").GetInt32());
        Assert.Equal("Order multiplier must lie within 1 and 10", problem.GetProperty("detail").GetString());
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
    }

    [Fact]
    public async Task Bulk_create_and_bulk_delete_answer_204_and_an_empty_list_400()
    {
        var client = await fixture.SignedInClientAsync();

        var created = await client.PostAsJsonAsync("/api/tradingConditions/bulk", new { tradingConditions = new[] { Condition(4) } });
        // Conditions only grows by appending, so Last gives the condition this bulk call just
        // created.
        var id = fixture.BackEnd.Conditions.Last(c => c.OrderMultiplier == 4).Id;
        var deleted = await client.SendAsync(new HttpRequestMessage(HttpMethod.Delete, "/api/tradingConditions/bulk")
        {
            Content = JsonContent.Create(new { conditionIds = new[] { $"{id}" } })
        });
        var emptyCreate = await client.PostAsJsonAsync("/api/tradingConditions/bulk", new { tradingConditions = Array.Empty<object>() });
        var emptyDelete = await client.SendAsync(new HttpRequestMessage(HttpMethod.Delete, "/api/tradingConditions/bulk")
        {
            Content = JsonContent.Create(new { conditionIds = Array.Empty<string>() })
        });

        Assert.Equal(HttpStatusCode.NoContent, created.StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, deleted.StatusCode);
        Assert.False(fixture.BackEnd.Conditions.Single(c => c.Id == id).Valid);
        Assert.Equal(HttpStatusCode.BadRequest, emptyCreate.StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, emptyDelete.StatusCode);
    }

    [Fact]
    public async Task Contract_months_show_the_hot_month_and_an_unknown_root_is_404()
    {
        var client = fixture.Client();

        Assert.Equal(["熱門月", "202701", "202702", "202703"], await client.GetFromJsonAsync<string[]>("/api/instruments/TXF"));
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/api/instruments/ZZZ")).StatusCode);
    }

    [Fact]
    public async Task The_public_key_is_a_pem_public_key()
    {
        var key = await fixture.Client().GetFromJsonAsync<JsonElement>("/api/crypto/public-key");

        using var rsa = System.Security.Cryptography.RSA.Create();
        rsa.ImportFromPem(key.GetProperty("publicKey").GetString());
        Assert.Equal(2048, rsa.KeySize);
    }

    [Fact]
    public async Task A_browser_log_reaches_the_back_end()
    {
        // The back end's log route needs no token, so a caller that is not signed in still lands
        // its message in Logs.
        var response = await fixture.Client().PostAsJsonAsync("/api/logs", new { message = "browser log 42" });

        Assert.True(response.IsSuccessStatusCode);
        Assert.Contains("browser log 42", fixture.BackEnd.Logs);
    }

    [Fact]
    public async Task A_caller_not_signed_in_sets_the_line_notify_token_with_its_bearer_token()
    {
        var backEnd = new HttpClient { BaseAddress = new Uri(fixture.BackEndAddress) };
        // The token comes straight from the back end's check route, which gives one for any known
        // id number and non-empty trust sequence. The site holds no cookie for this client.
        var token = (await (await backEnd.PostAsJsonAsync("api/kgicli/sso/check", new { idNumber = SiteFixture.IdNumber, trustSequence = "seq" }))
            .Content.ReadFromJsonAsync<JsonElement>()).GetProperty("token").GetString();
        var client = fixture.Client();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

        var response = await client.PatchAsJsonAsync("/api/client/token", new { lineNotifyToken = "line-token-1" });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The back end's token table maps to the same Client object that Data.Clients holds, so
        // the patch shows on the record looked up here.
        Assert.Equal("line-token-1", fixture.BackEnd.Data.Clients.Single(c => c.IdNumber == SiteFixture.IdNumber).LineNotifyToken);
    }

    [Fact]
    public async Task A_call_is_answered_through_the_fallback_when_the_base_address_is_down()
    {
        // The second site's base address points at a local port with no server, so MXF's months
        // can only come from the fallback.
        using var site = fixture.CreateSite("http://127.0.0.1:9/");

        var months = await site.CreateClient().GetFromJsonAsync<string[]>("/api/instruments/MXF");

        Assert.Equal(["熱門月", "202701", "202702"], months);
    }
}
