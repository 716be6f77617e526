/*
 * Appends a UTF-8 HTML Content-Type header to every response before the rest of the pipeline runs.
 */
using Microsoft.Net.Http.Headers;

namespace Evtavik.StrategyClient.Web.Middlewares;

internal sealed class EncodingMiddleware : IMiddleware
{
    private const string ContentType = "text/html; charset=utf-8";

    public Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        context.Response.Headers.Append(HeaderNames.ContentType, ContentType);
        return next(context);
    }
}
