/*
 * Rewrites form-encoded POSTs to /authorize into a JSON AuthorizeRequest body, and other requests
 * pass through unchanged. It copies selected form fields, falls back to the client address that
 * ClientIpMiddleware put in Items, and puts the serialized JSON in place of the body and content
 * type. So it must run after ClientIpMiddleware and before the endpoint reads the body.
 */
using Evtavik.StrategyClient.Web.Extensions;
using System.Text;
using Newtonsoft.Json;
using Evtavik.StrategyClient.Web.Endpoints;

namespace Evtavik.StrategyClient.Web.Middlewares;

internal sealed class TrustAuthorizationMiddleware : IMiddleware
{
    private ILogger<TrustAuthorizationMiddleware> _logger;

    public TrustAuthorizationMiddleware(ILogger<TrustAuthorizationMiddleware> _logger)
    {
        this._logger = _logger;
    }

    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        if (IsAuthRequest(context))
        {
            _logger.LogInformation("Converting content type from application/x-www-form-urlencoded to application/json");

            IFormCollection form = await context.Request.ReadFormAsync();
            // Keys now compare case-sensitively, so field names must match FormFieldNames exactly.
            // A missing field gives empty text, and repeated fields join with commas, so "a" and
            // "b" become "a,b".
            var fields = form.ToDictionary();

            string applytype = fields.GetValueOrDefault(FormFieldNames.ApplyType).ToString();
            string origin = fields.GetValueOrDefault(FormFieldNames.Origin).ToString();
            string trustSeq = fields.GetValueOrDefault(FormFieldNames.TrustSequence).ToString();
            string orgServer = fields.GetValueOrDefault(FormFieldNames.OriginServer).ToString();

            string? clientIp = fields.GetValueOrDefault(FormFieldNames.ClientIp)
                                     .ToString();

            string? idAccounts = fields.GetValueOrDefault(FormFieldNames.IdAccounts)
                                       .ToString();

            string? version = fields.GetValueOrDefault(FormFieldNames.ApVersion).ToString();

            // An empty or absent orgclient field uses the middleware-resolved address instead, or
            // empty when that is missing too.
            var request = new AuthorizeRequest
            {
                ApplyType = applytype,
                Origin = origin,
                OriginServer = orgServer,
                TrustSequence = trustSeq,
                ClientIp = string.IsNullOrEmpty(clientIp) ? context.Items["ClientIp"]?.ToString() ?? string.Empty : clientIp,
                IdAccounts = idAccounts ?? string.Empty,
                ApVersion = version
            };

            _logger.LogInformation("Trust sequence authorization with request: {request}, id accounts: {]}",
                                   request,
                                   request.IdAccounts);

            string requestBody = JsonConvert.SerializeObject(request);

            // ReadFormAsync has already consumed the form body, so a fresh stream holding the
            // UTF-8 JSON takes its place.
            context.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(requestBody));
            context.Request.ContentType = "application/json";
        }

        await next(context);
    }

    private bool IsAuthRequest(HttpContext context)
    {
        // The path may be in any case, but the content type must match exactly, so
        // "application/x-www-form-urlencoded; charset=utf-8" is left untouched.
        return context.Request.Method == "POST"
               && context.Request.Path.HasValue
               && context.Request.Path.Value.Equals("/authorize", StringComparison.InvariantCultureIgnoreCase)
               && context.Request.ContentType == "application/x-www-form-urlencoded";
    }

    private static class FormFieldNames
    {
        internal const string ApplyType = "applytype";
        internal const string Origin = "orign";
        internal const string CheckCode = "chkcode";
        internal const string Version = "verno";
        internal const string ApVersion = "apver";
        internal const string OriginServer = "orgserver";
        internal const string TrustSequence = "trust_seq";
        internal const string IdAccounts = "idaccounts";
        internal const string ClientIp = "orgclient";
    }
}
