using Evtavik.StrategyClient.Infrastructure.ApiService;

namespace Evtavik.StrategyClient.ApiServices;

/// <summary>
/// The same calls as IApiService, sent to the fallback address.
/// </summary>
internal interface IFallbackApiService : IApiService
{
}
