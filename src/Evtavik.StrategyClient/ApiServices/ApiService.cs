/*
 * Sends each strategy-client API call over the injected HttpClient. When the call throws or
 * returns a status above 500, it answers the call from IFallbackApiService instead. Every public
 * override builds two lambdas: one sends a request to a relative route, and the other calls the
 * same-named method on the fallback service. Both go to SendWithRetryAsync. Responses that are not
 * diverted are turned into a Result by HandleResponseAsync from ApiServiceBase, which also
 * receives the logger and HttpClient in the constructor. Relative routes such as api/logs need the
 * HttpClient to have a BaseAddress.
 */
using System.Net.Http.Json;

using Newtonsoft.Json;

using Microsoft.Extensions.Logging;

using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;

using Evtavik.StrategyClient.Infrastructure.ApiService;
using Evtavik.StrategyClient.ApiServices.Contracts;
using Evtavik.StrategyClient.ApiServices.Contracts.Auth;
using Evtavik.StrategyClient.ApiServices.Contracts.Clients;
using Evtavik.StrategyClient.ApiServices.Contracts.Instruments;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;

namespace Evtavik.StrategyClient.ApiServices;

internal sealed class ApiService : ApiServiceBase, IApiService
{
    private ILogger<ApiService> _logger;

    private HttpClient _httpClient;

    /// <summary>
    /// The secondary source for every call. It is awaited only inside the fallback lambdas, never
    /// directly.
    /// </summary>
    private IFallbackApiService _fallbackApi;

    public ApiService(
        ILogger<ApiService> _logger,
        HttpClient _httpClient,
        IFallbackApiService _fallbackApi
    ) : base(_logger, _httpClient)
    {
        // The constructor parameters share the field names, so the this. prefix is what reaches
        // the fields. Without it the assignments would write to the parameters and leave the
        // fields null.
        this._logger = _logger;

        this._httpClient = _httpClient;

        this._fallbackApi = _fallbackApi;
    }

    /// <summary>
    /// The Error is posted as its interpolated string form, so the logged text is whatever
    /// Error.ToString yields. The fallback receives the Error object itself.
    /// </summary>
    public override async Task<Result<object>> CreateLogAsync(
        Error error,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<object>(
            requestHandler: async () => await _httpClient.PostAsJsonAsync("api/logs", new { Message = $"{error}" }),
            fallbackHandler: async () => await _fallbackApi.CreateLogAsync(error, cancellationToken));
    /// <summary>
    /// Same route and body shape as the Error overload, but the message string is posted unchanged
    /// as the Message property.
    /// </summary>
    public override async Task<Result<object>> CreateLogAsync(
        string message,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<object>(
            requestHandler: async () => await _httpClient.PostAsJsonAsync("api/logs", new { Message = message }),
            fallbackHandler: async () => await _fallbackApi.CreateLogAsync(message, cancellationToken));

    public override async Task<Result<ClientOrderSettingsResponse>> GetClientOrderSettingsAsync(
        CancellationToken cancellationToken = default)
    {
        return await SendWithRetryAsync<ClientOrderSettingsResponse>(
            requestHandler: async () => await _httpClient.GetAsync("api/clientOrderSettings", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.GetClientOrderSettingsAsync(cancellationToken));
    }

    /// <summary>
    /// symbolRoot becomes a single path segment; for example, the root ES gives
    /// api/instruments/ES/info.
    /// </summary>
    public override async Task<Result<InstrumentInfoResponse>> GetInstrumentInfoAsync(
        string symbolRoot,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<InstrumentInfoResponse>(
            requestHandler: async () => await _httpClient.GetAsync($"api/instruments/{symbolRoot}/info", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.GetInstrumentInfoAsync(symbolRoot, cancellationToken));

    /// <summary>
    /// Login and the token check post to the same sso prefix. Like every other call, both go to the
    /// fallback on failure, so a login can be answered by the fallback service.
    /// </summary>
    public override async Task<Result<LoginResponse>> LoginAsync(
        LoginRequest request,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<LoginResponse>(
            requestHandler: async () => await _httpClient.PostAsJsonAsync("api/kgicli/sso/login", request, cancellationToken),
            fallbackHandler: async () => await _fallbackApi.LoginAsync(request, cancellationToken));

    public override async Task<Result<TokenResponse>> GetTokenAsync(
        GetTokenRequest request,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<TokenResponse>(
            requestHandler: async () => await _httpClient.PostAsJsonAsync("api/kgicli/sso/check", request, cancellationToken),
            fallbackHandler: async () => await _fallbackApi.GetTokenAsync(request, cancellationToken));

    public override async Task<Result<TradingConditionResponse>> CreateTradingConditionAsync(
        CreateTradingConditionRequest request,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<TradingConditionResponse>(
            requestHandler: async () => await _httpClient.PostAsJsonAsync("api/client/tradingConditions", request, cancellationToken),
            fallbackHandler: async () => await _fallbackApi.CreateTradingConditionAsync(request, cancellationToken));

    /// <summary>
    /// Start and End are formatted to calendar days, so any time of day is dropped, and the gte/lte
    /// operators make both bounds inclusive. The valid parameter is appended only when Valid has a
    /// value; otherwise the query carries no valid filter at all.
    /// </summary>
    public override async Task<Result<IEnumerable<TradingConditionResponse>>> ListTradingConditionsAsync(
        ListTradingConditionsRequest request,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<IEnumerable<TradingConditionResponse>>(
            requestHandler: async () => await _httpClient.GetAsync(
            $"api/client/tradingConditions" +
            $"?datetime[gte]={request.Start:yyyy-MM-dd}" +
            $"&datetime[lte]={request.End:yyyy-MM-dd}" +
            $"{(request.Valid.HasValue ? $"&valid={request.Valid.Value}" : string.Empty)}", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.ListTradingConditionsAsync(request, cancellationToken));

    /// <summary>
    /// The deleted condition is expected back as the response body, typed as
    /// TradingConditionResponse.
    /// </summary>
    public override async Task<Result<TradingConditionResponse>> DeleteTradingConditionAsync(
        string conditionId,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<TradingConditionResponse>(
            requestHandler: async () => await _httpClient.DeleteAsync($"api/client/tradingConditions/{conditionId}", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.DeleteTradingConditionAsync(conditionId, cancellationToken));

    /// <summary>
    /// Uses the same day-precision date window as the trading-condition list, without the valid
    /// filter.
    /// </summary>
    public override async Task<Result<IEnumerable<TradingSignalResponse>>> ListTradingSignalsAsync(
        ListTradingSignalsRequest request,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<IEnumerable<TradingSignalResponse>>(
            requestHandler: async () => await _httpClient.GetAsync($"api/client/tradingSignals" +
                $"?datetime[gte]={request.Start:yyyy-MM-dd}" +
                $"&datetime[lte]={request.End:yyyy-MM-dd}", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.ListTradingSignalsAsync(request, cancellationToken));

    public override async Task<Result<IEnumerable<OrderLogResponse>>> ListOrderLogsAsync(
        ListOrderLogsRequest request,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<IEnumerable<OrderLogResponse>>(
            requestHandler: async () => await _httpClient.GetAsync($"api/client/orderLogs" +
            $"?datetime[gte]={request.Start:yyyy-MM-dd}" +
            $"&datetime[lte]={request.End:yyyy-MM-dd}", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.ListOrderLogsAsync(request, cancellationToken));

    public override async Task<Result<IEnumerable<StrategyResponse>>> ListStrategiesAsync(
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<IEnumerable<StrategyResponse>>(
            requestHandler: async () => await _httpClient.GetAsync($"api/client/strategies", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.ListStrategiesAsync(cancellationToken));

    public override async Task<Result<ClientSettingResponse>> ListSettingsAsync(
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<ClientSettingResponse>(
            requestHandler: async () => await _httpClient.GetAsync($"api/client/settings", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.ListSettingsAsync(cancellationToken)
        );

    public override async Task<Result<GetClientResponse>> GetClientAsync(CancellationToken cancellationToken = default)
    {
        return await SendWithRetryAsync<GetClientResponse>(
            requestHandler: async () => await _httpClient.GetAsync($"api/client", cancellationToken),
            fallbackHandler: async () => await _fallbackApi.GetClientAsync(cancellationToken)
        );
    }

    /// <summary>
    /// Unlike the other routes, this path comes from ApiRoutes.Clients.Update, and the body is sent
    /// with PATCH.
    /// </summary>
    public override async Task<Result<UpdateClientResponse>> UpdateClientAsync(
        UpdateClientRequest request,
        CancellationToken cancellationToken = default)
        => await SendWithRetryAsync<UpdateClientResponse>(
            requestHandler: async () => await _httpClient.PatchAsJsonAsync(ApiRoutes.Clients.Update, request, cancellationToken),
            fallbackHandler: async () => await _fallbackApi.UpdateClientAsync(request, cancellationToken));

    /// <summary>
    /// Makes a single attempt with requestHandler and never repeats it. It switches to
    /// fallbackHandler exactly once when that attempt throws or its status code is above 500. A
    /// status of exactly 500, and every 4xx, goes to HandleResponseAsync just as a success would.
    /// Exceptions thrown by fallbackHandler itself are not caught here and propagate to the caller.
    /// </summary>
    private async Task<Result<TResponse>> SendWithRetryAsync<TResponse>(
        Func<Task<HttpResponseMessage>> requestHandler,
        Func<Task<Result<TResponse>>> fallbackHandler)
    {
        try
        {
            var response = await requestHandler();
            // Casting to int compares the numeric code. For example, 503 gives 503 > 500 and is
            // diverted, while 500 fails the test and 501 is the lowest code that reaches the
            // fallback.
            if ((int)response.StatusCode > 500)
            {
                _logger.LogError("Service is unavailable, Retrying ...");
                return await fallbackHandler();
            }
            return await HandleResponseAsync<TResponse>(response);
        }
        catch(Exception ex)
        {
            // Any exception from the request lambda lands here, including an
            // OperationCanceledException from the token or a relative-URI error when no
            // BaseAddress is set. Only ex.Message is logged, and then the fallback is tried.
            _logger.LogError("Failed to send request: {Error}, Retrying ...", ex.Message);
            return await fallbackHandler();
        }
    }
}
