using Microsoft.Extensions.Logging;

namespace Evtavik.StrategyClient.ApiServices;

/// <summary>
/// Client of the fallback address: each call is sent once, with no further fallback.
/// </summary>
internal sealed class FallbackApiService : ApiServiceBase, IFallbackApiService
{
    public FallbackApiService(ILogger<FallbackApiService> _logger, HttpClient _httpClient)
        : base(_logger, _httpClient)
    {
    }
}
