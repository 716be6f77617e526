using Evtavik.StrategyClient.UseCases.Common;

using Microsoft.Extensions.DependencyInjection;

namespace Evtavik.StrategyClient.UseCases;

/// <summary>
/// 應用層擴充方法
/// </summary>
public static class ApplicationExtensions
{
    /// <summary>
    /// 加入訂單倍數提供者
    /// </summary>
    /// <param name="services">
    /// 服務集合
    /// </param>
    /// <returns>
    /// 服務集合
    /// </returns>
    public static IServiceCollection AddOrderMultiplierProvider(this IServiceCollection services)
    {
        // Singleton, so every consumer shares one instance and a Maximum or Minimum set anywhere
        // is seen by all resolvers.
        services.AddSingleton<IOrderMultiplierProvider, OrderMultiplierProvider>();
        // Returns the same collection so registrations can be chained.
        return services;
    }
}
