/*
 * Registers MVC controllers with default API-behaviour and JSON options, then maps them by their
 * route attributes so the attribute-routed endpoint classes can be reached.
 */
using Microsoft.AspNetCore.Routing;

namespace Evtavik.StrategyClient.Web.Endpoints;

internal static class EndpointExtensions
{
    internal static IServiceCollection AddEndpoints(this IServiceCollection services)
    {
        services.AddControllers()
            .ConfigureApiBehaviorOptions(options => { })
            .AddJsonOptions(options => { });

        return services;
    }

    internal static IEndpointRouteBuilder MapEndpoints(this IEndpointRouteBuilder endpoints)
    {
        endpoints.MapControllers();

        return endpoints;
    }
}
