/*
 * Sets a fixed group of security and caching response headers on every request before passing it
 * on.
 */
namespace Evtavik.StrategyClient.Web.Middlewares;

internal sealed class SecurityHeadersMiddleware : IMiddleware
{
    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        // Rebuilt for each request. The Content-Security-Policy lists which external and local
        // origins may serve scripts, accept connections or be framed, and it limits framing of
        // this site to its own origin, as X-Frame-Options does.
        Dictionary<string, string> headers = new()
        {
            { "Strict-Transport-Security", "max-age=31536000; includeSubDomains" },
            {
                "Content-Security-Policy",
                "default-src 'self'; " +
                "style-src 'self' 'unsafe-inline'; " +
                // allow ga script
                "script-src 'self' 'unsafe-inline' https://static.cloudflareinsights.com https://www.google.com https://www.gstatic.com; " +
                // allow websocket connection
                "connect-src 'self' https://www.google.com https://www.gstatic.com https://uat.portal.example https://portal.example wss://localhost:52098 wss://localhost:51781 https://localhost:56312 https://localhost:56322 https://localhost:56342 https://127.0.0.1:56312 https://127.0.0.1:56322 https://127.0.0.1:56342; " +
                // allow dynamic page
                "frame-src https://www.google.com; " +
                "frame-ancestors 'self';"
            },
            {"Permissions-Policy", "geolocation=(), microphone=(), camera=()"},
            {"Feature-Policy", "camera 'none'"},
            {"Referrer-Policy", "strict-origin-when-cross-origin"},
            {"X-Content-Type-Options", "nosniff"},
            {"X-Frame-Options", "SAMEORIGIN"},
            {"X-XSS-Protection", "1; mode=block"},
            {"Cache-Control", "no-cache, no-store, must-revalidate" },
            {"Pragma", "no-cache" },
            {"Expires", "0" }
        };

        foreach (KeyValuePair<string, string> header in headers)
        {
            // Indexer assignment replaces any value already set under that name; later middleware
            // or endpoints can still overwrite these.
            context.Response.Headers[header.Key] = header.Value;
        }

        // Headers are set before next so they are in place before the response starts.
        await next(context);
    }
}
