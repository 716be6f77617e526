using System.Net.Http.Json;

using Newtonsoft.Json;

using Microsoft.Extensions.Logging;

using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;

using Evtavik.StrategyClient.Infrastructure.ApiService;
using Evtavik.StrategyClient.ApiServices.Contracts;
using Evtavik.StrategyClient.ApiServices.Contracts.Auth;
using Evtavik.StrategyClient.ApiServices.Contracts.Instruments;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;

namespace Evtavik.StrategyClient.ApiServices;

/// <summary>
/// Sends each call of IApiService once, on the routes of ApiRoutes, and maps the answer to a
/// Result. A call that cannot be sent fails as Unavailable.
/// </summary>
internal abstract class ApiServiceBase : IApiService
{
    private readonly ILogger _logger;

    private readonly HttpClient _httpClient;

    protected ApiServiceBase(ILogger _logger, HttpClient _httpClient)
    {
        this._logger = _logger;

        this._httpClient = _httpClient;
    }

    public virtual Task<Result<InstrumentInfoResponse>> GetInstrumentInfoAsync(
        string symbolRoot,
        CancellationToken cancellationToken = default)
        => SendAsync<InstrumentInfoResponse>(() => _httpClient.GetAsync(
            ApiRoutes.Instruments.Info.Replace("{symbolRoot}", symbolRoot), cancellationToken));

    public virtual Task<Result<GetClientResponse>> GetClientAsync(CancellationToken cancellationToken = default)
        => SendAsync<GetClientResponse>(() => _httpClient.GetAsync(ApiRoutes.Clients.Get, cancellationToken));

    public virtual Task<Result<UpdateClientResponse>> UpdateClientAsync(
        UpdateClientRequest request,
        CancellationToken cancellationToken = default)
        => SendAsync<UpdateClientResponse>(() => _httpClient.PatchAsJsonAsync(ApiRoutes.Clients.Update, request, cancellationToken));

    public virtual Task<Result<LoginResponse>> LoginAsync(
        LoginRequest request,
        CancellationToken cancellationToken = default)
        => SendAsync<LoginResponse>(() => _httpClient.PostAsJsonAsync(ApiRoutes.Auth.Login, request, cancellationToken));

    public virtual Task<Result<TokenResponse>> GetTokenAsync(
        GetTokenRequest request,
        CancellationToken cancellationToken = default)
        => SendAsync<TokenResponse>(() => _httpClient.PostAsJsonAsync(ApiRoutes.Auth.GetToken, request, cancellationToken));

    public virtual Task<Result<TradingConditionResponse>> CreateTradingConditionAsync(
        CreateTradingConditionRequest request,
        CancellationToken cancellationToken = default)
        => SendAsync<TradingConditionResponse>(() => _httpClient.PostAsJsonAsync(
            ApiRoutes.TradingConditions.Create, request, cancellationToken));

    public virtual Task<Result<IEnumerable<TradingConditionResponse>>> ListTradingConditionsAsync(
        ListTradingConditionsRequest request,
        CancellationToken cancellationToken = default)
        => SendAsync<IEnumerable<TradingConditionResponse>>(() => _httpClient.GetAsync(
            ApiRoutes.TradingConditions.List + Range(request.Start, request.End) +
            (request.Valid.HasValue ? $"&valid={request.Valid.Value}" : string.Empty), cancellationToken));

    public virtual Task<Result<TradingConditionResponse>> DeleteTradingConditionAsync(
        string conditionId,
        CancellationToken cancellationToken = default)
        => SendAsync<TradingConditionResponse>(() => _httpClient.DeleteAsync(
            ApiRoutes.TradingConditions.Delete.Replace("{conditionId}", conditionId), cancellationToken));

    public virtual Task<Result<IEnumerable<TradingSignalResponse>>> ListTradingSignalsAsync(
        ListTradingSignalsRequest request,
        CancellationToken cancellationToken = default)
        => SendAsync<IEnumerable<TradingSignalResponse>>(() => _httpClient.GetAsync(
            ApiRoutes.Clients.ListTradingSignals + Range(request.Start, request.End), cancellationToken));

    public virtual Task<Result<IEnumerable<OrderLogResponse>>> ListOrderLogsAsync(
        ListOrderLogsRequest request,
        CancellationToken cancellationToken = default)
        => SendAsync<IEnumerable<OrderLogResponse>>(() => _httpClient.GetAsync(
            ApiRoutes.Clients.ListOrderLogs + Range(request.Start, request.End), cancellationToken));

    public virtual Task<Result<IEnumerable<StrategyResponse>>> ListStrategiesAsync(
        CancellationToken cancellationToken = default)
        => SendAsync<IEnumerable<StrategyResponse>>(() => _httpClient.GetAsync(ApiRoutes.Clients.ListStrategies, cancellationToken));

    public virtual Task<Result<ClientSettingResponse>> ListSettingsAsync(
        CancellationToken cancellationToken = default)
        => SendAsync<ClientSettingResponse>(() => _httpClient.GetAsync(ApiRoutes.Clients.ListSettings, cancellationToken));

    public virtual Task<Result<ClientOrderSettingsResponse>> GetClientOrderSettingsAsync(
        CancellationToken cancellationToken = default)
        => SendAsync<ClientOrderSettingsResponse>(() => _httpClient.GetAsync(ApiRoutes.Clients.GetOrderSettings, cancellationToken));

    public virtual Task<Result<object>> CreateLogAsync(
        string message,
        CancellationToken cancellationToken = default)
        => SendAsync<object>(() => _httpClient.PostAsJsonAsync(ApiRoutes.Logs.Create, new { Message = message }, cancellationToken));

    public virtual Task<Result<object>> CreateLogAsync(
        Error error,
        CancellationToken cancellationToken = default)
        => CreateLogAsync($"{error}", cancellationToken);

    /// <summary>
    /// The date range query that the list routes take, e.g. ?datetime[gte]=2024-03-01&amp;datetime[lte]=2024-03-08.
    /// </summary>
    private static string Range(DateOnly start, DateOnly end)
        => $"?datetime[gte]={start:yyyy-MM-dd}&datetime[lte]={end:yyyy-MM-dd}";

    private async Task<Result<TResponse>> SendAsync<TResponse>(Func<Task<HttpResponseMessage>> requestHandler)
    {
        try
        {
            return await HandleResponseAsync<TResponse>(await requestHandler());
        }
        catch (Exception ex)
        {
            _logger.LogError("Failed to send request: {Error}", ex.Message);
            return Result<TResponse>.Failure(Error.Unavailable("系統服務暫時無法使用，請稍後再試。"));
        }
    }

    protected async Task<Result<TResponse>> HandleResponseAsync<TResponse>(
        HttpResponseMessage response,
        CancellationToken cancellationToken = default)
    {
        try
        {
            if (!response.IsSuccessStatusCode)
            {
                var error = await response.Content.ReadFromJsonAsync<ErrorResponse>(cancellationToken);
                // The error type comes from the Status field in the JSON body, not from the HTTP
                // status line. Statuses not listed map to Unavailable.
                var type = error.Status switch
                {
                    400 => Error.Invalid(error.Title, error.Detail),
                    401 => Error.Unauthorized(error.Title, error.Detail),
                    403 => Error.Forbidden(error.Title, error.Detail),
                    404 => Error.NotFound(error.Title, error.Detail),
                    409 => Error.Conflict(error.Title, error.Detail),
                    500 => Error.Unexpected(error.Title, error.Detail),
                    _ => Error.Unavailable(error.Title, error.Detail)
                };
                _logger.LogError("Failed to handle response: {Error}", type);
                return Result<TResponse>.Failure(type);
            }

            var content = await response.Content.ReadAsStringAsync(cancellationToken);
            // A successful empty body deserializes to null and is wrapped as is, so callers can
            // receive a successful result holding null.
            var result = JsonConvert.DeserializeObject<TResponse>(content);
            return Result<TResponse>.With(result);
        }
        catch(Exception ex)
        {
            _logger.LogError("Failed to handle response: {Error}", ex.Message);
            return Result<TResponse>.Failure(
                Error.Unexpected("系統服務暫時無法使用，請稍後再試。"));
        }
    }
}
