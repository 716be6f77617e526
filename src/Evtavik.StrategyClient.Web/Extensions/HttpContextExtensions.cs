/*
 * Reads the client address ClientIpMiddleware stored in request Items, or empty when absent.
 */
namespace Evtavik.StrategyClient.Web.Extensions;

internal static class HttpContextExtensions
{
    private const string ClientIp = "ClientIp";

    internal static string GetClientIp(this HttpContext context)
    {
        return context.Items[ClientIp] as string ?? string.Empty;
    }
}
