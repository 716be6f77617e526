/*
 * Logs one line when a request arrives and another after the rest of the pipeline returns,
 * covering method, path, socket address, user and elapsed time.
 */
using System.Diagnostics;
using Evtavik.StrategyClient.UseCases.Common;

namespace Evtavik.StrategyClient.Web.Middlewares;

internal sealed class IncomingRequestMiddleware : IMiddleware
{
    private ILogger<IncomingRequestMiddleware> _logger;
    private IEvtavikUser _evtavikUser;

    public IncomingRequestMiddleware(ILogger<IncomingRequestMiddleware> _logger, IEvtavikUser _currentUser)
    {
        this._logger = _logger;
        this._evtavikUser = _currentUser;
    }

    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();

        string method = context.Request.Method;
        PathString path = context.Request.Path;
        System.Net.IPAddress? clientIp = context.Connection.RemoteIpAddress;
        // Read once before next runs, so both lines report the same user even if the pipeline
        // changes authentication.
        string userId = _evtavikUser.IsAuthenticated ? _evtavikUser.Account : "Anonymous";

        _logger.LogInformation(
        "Incoming requset {method} {path} from {address} by user '{userId}'",
        ReplaceCrlf(method),
        ReplaceCrlf(path), // Escape the path to avoid CRLF injection attacks
        clientIp,
        userId);
        // The response line is written only when next completes without throwing.
        await next(context);

        int statusCode = context.Response.StatusCode;
        // Truncates rather than rounds: 12.9 ms logs as 12.
        int elapsedMilliseconds = (int)stopwatch.Elapsed.TotalMilliseconds;
        _logger.LogInformation(
        "Response {method} {path} from. StatusCode: {statusCode} for user '{userId}'. Elapsed: {elapsed} (ms)",
        ReplaceCrlf(method),
        ReplaceCrlf(path), // Escape the path to avoid CRLF injection attacks
        statusCode,
        userId,
        elapsedMilliseconds);
    }

    private static string ReplaceCrlf(string text)
    {
        // Turns CR and LF characters into the two-character texts \r and \n, so a crafted method
        // or path cannot split a log entry.
        return text.Replace("\r", "\\r").Replace("\n", "\\n");
    }
}
