/*
 * Registers the six IMiddleware classes in DI and exposes one Use extension per class for the app
 * builder. Because they implement IMiddleware, UseMiddleware resolves an instance from the request
 * scope, so AddMiddlewares must be called or the pipeline throws when a request reaches them. The
 * order of the Use calls sets execution order, and UseClientIpMiddleware must come before
 * UseTrustAuthorizationMiddleware for its address fallback.
 */
namespace Evtavik.StrategyClient.Web.Middlewares;

internal static class MiddlewareExtensions
{
    internal static IServiceCollection AddMiddlewares(this IServiceCollection services)
    {
        // Scoped lifetime lets each instance take request-scoped services such as IEvtavikUser.
        services.AddScoped<FetchClientTokenMiddleware>();
        services.AddScoped<ClientIpMiddleware>();
        services.AddScoped<EncodingMiddleware>();
        services.AddScoped<SecurityHeadersMiddleware>();
        services.AddScoped<IncomingRequestMiddleware>();
        services.AddScoped<TrustAuthorizationMiddleware>();

        return services;
    }

    internal static IApplicationBuilder UseTrustAuthorizationMiddleware(this IApplicationBuilder app)
    {
        return app.UseMiddleware<TrustAuthorizationMiddleware>();
    }

    internal static IApplicationBuilder UseLoggingRequestMiddleware(this IApplicationBuilder app)
    {
        return app.UseMiddleware<IncomingRequestMiddleware>();
    }

    internal static IApplicationBuilder UseFetchClientTokenMiddleware(this IApplicationBuilder app)
    {
        return app.UseMiddleware<FetchClientTokenMiddleware>();
    }

    internal static IApplicationBuilder UseEncodingMiddleware(this IApplicationBuilder app)
    {
        return app.UseMiddleware<EncodingMiddleware>();
    }

    internal static IApplicationBuilder UseClientIpMiddleware(this IApplicationBuilder app)
    {
        return app.UseMiddleware<ClientIpMiddleware>();
    }

    internal static IApplicationBuilder UseSecurityHeadersMiddleware(this IApplicationBuilder app)
    {
        return app.UseMiddleware<SecurityHeadersMiddleware>();
    }
}
