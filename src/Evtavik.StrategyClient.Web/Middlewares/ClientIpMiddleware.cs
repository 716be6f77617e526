/*
 * Stores each request's client address in Items, preferring the first X-Forwarded-For entry over
 * the socket address.
 */
using Microsoft.Extensions.Primitives;

namespace Evtavik.StrategyClient.Web.Middlewares;

internal sealed class ClientIpMiddleware : IMiddleware
{
    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        StringValues forwardHeader = context.Request.Headers["X-Forwarded-For"];
        // "client, proxy" yields "client"; a missing header gives null, falling back to
        // RemoteIpAddress.
        string? rawClientIp = forwardHeader.FirstOrDefault()?.Split(',', StringSplitOptions.TrimEntries).FirstOrDefault();
        string? clientIp = string.IsNullOrEmpty(rawClientIp)
                            ? context.Connection.RemoteIpAddress?.ToString()
                            : rawClientIp;

        context.Items["ClientIp"] = clientIp;

        await next(context);
    }
}
