using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using Evtavik.StrategyClient.Infrastructure.ApiService;

namespace Evtavik.StrategyClient.ApiServices;

public static class ApiServiceExtensions
{
    /// <summary>
    /// Typed clients of the back end at BaseAddress and of its fallback at FallbackAddress, both
    /// sending the current user's token.
    /// </summary>
    public static IServiceCollection AddApiServices(this IServiceCollection services)
    {
        services.AddOptions<ApiServiceOptions>().BindConfiguration(ApiServiceOptions.SectionName);
        services.AddTransient<BearerTokenHandler>();

        services.AddHttpClient<IApiService, ApiService>((provider, client) =>
                client.BaseAddress = new Uri(provider.GetRequiredService<IOptions<ApiServiceOptions>>().Value.BaseAddress))
            .AddHttpMessageHandler<BearerTokenHandler>();
        services.AddHttpClient<IFallbackApiService, FallbackApiService>((provider, client) =>
                client.BaseAddress = new Uri(provider.GetRequiredService<IOptions<ApiServiceOptions>>().Value.FallbackAddress))
            .AddHttpMessageHandler<BearerTokenHandler>();

        return services;
    }
}
