/*
 * Checks how ApiService turns back-end answers into Results, with no network. Each test builds
 * services whose base client answers a chosen response or throws, while the fallback client counts
 * its calls and always answers a TXF instrument, so the count shows when ApiService turned to the
 * fallback.
 */
using System.Net;
using System.Text;
using Evtavik.StrategyClient.ApiServices;
using FuturesAI.SharedKernel;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evtavik.StrategyClient.Tests;

public sealed class ApiServiceTests
{
    /// <summary>
    /// Every service built in one test shares this count, so it grows over that test's calls. xUnit
    /// makes a new instance for each test, so each test starts at zero.
    /// </summary>
    private int _fallbackCalls;

    private sealed class Answer(Func<HttpResponseMessage> answer) : HttpMessageHandler
    {
        /// <summary>
        /// answer() runs inside SendAsync, so an answer that throws makes the send itself fail. The
        /// last test uses this to stand in for a server that gives no answer.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => Task.FromResult(answer());
    }

    private static HttpResponseMessage Json(HttpStatusCode status, string body)
        => new(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") };

    private static HttpResponseMessage Problem(HttpStatusCode status, int bodyStatus)
        => Json(status, $"{{\"type\":\"t\",\"title\":\"Title\",\"status\":{bodyStatus},\"detail\":\"Detail\"}}");

    private ApiService Service(Func<HttpResponseMessage> answer)
    {
        var fallback = new FallbackApiService(NullLogger<FallbackApiService>.Instance,
            new HttpClient(new Answer(() =>
            {
                _fallbackCalls++;
                return Json(HttpStatusCode.OK, "{\"symbolRoot\":\"TXF\",\"contractMonths\":[\"000000\"]}");
            })) { BaseAddress = new Uri("http://fallback/") });
        return new ApiService(NullLogger<ApiService>.Instance,
            new HttpClient(new Answer(answer)) { BaseAddress = new Uri("http://base/") }, fallback);
    }

    [Fact]
    public async Task The_error_kind_follows_the_status_in_the_body()
    {
        // The error kind comes from the status in the body, not the HTTP status: a 400 carrying
        // 409 gives Conflict. Code takes the title and Message takes the detail.
        var conflict = await Service(() => Problem(HttpStatusCode.BadRequest, 409)).GetInstrumentInfoAsync("TXF");
        Assert.Equal(ErrorType.Conflict, conflict.Error.Type);
        Assert.Equal(("Title", "Detail"), (conflict.Error.Code, conflict.Error.Message));

        var other = await Service(() => Problem(HttpStatusCode.BadRequest, 418)).GetInstrumentInfoAsync("TXF");
        Assert.Equal(ErrorType.Unavailable, other.Error.Type);
    }

    [Fact]
    public async Task Status_500_stays_while_503_and_no_answer_go_to_the_fallback()
    {
        var unexpected = await Service(() => Problem(HttpStatusCode.InternalServerError, 500)).GetInstrumentInfoAsync("TXF");
        Assert.Equal(ErrorType.Unexpected, unexpected.Error.Type);
        Assert.Equal(0, _fallbackCalls);

        var unavailable = await Service(() => Problem(HttpStatusCode.ServiceUnavailable, 503)).GetInstrumentInfoAsync("TXF");
        Assert.Equal("TXF", unavailable.Value.SymbolRoot);
        Assert.Equal(1, _fallbackCalls);

        var unreachable = await Service(() => throw new HttpRequestException("refused")).GetInstrumentInfoAsync("TXF");
        Assert.True(unreachable.IsSuccess);
        Assert.Equal(2, _fallbackCalls);
    }
}
