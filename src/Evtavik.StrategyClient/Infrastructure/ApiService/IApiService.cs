/*
 * Declares the client's calls to the strategy API, one method per operation across instruments,
 * client profile, sign-in, trading conditions, signals, order logs, strategies, settings and
 * logging. Every method is asynchronous, takes an optional cancellation token and wraps its
 * outcome in Result<T>, so callers check success on the returned value. Sign-in runs in two steps:
 * LoginAsync yields the trust data that GetTokenAsync then needs.
 */
using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;

using Evtavik.StrategyClient.ApiServices.Contracts;
using Evtavik.StrategyClient.ApiServices.Contracts.Auth;
using Evtavik.StrategyClient.ApiServices.Contracts.Clients;
using Evtavik.StrategyClient.ApiServices.Contracts.Instruments;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;

namespace Evtavik.StrategyClient.Infrastructure.ApiService;

public interface IApiService
{
    #region Instruments

    Task<Result<InstrumentInfoResponse>> GetInstrumentInfoAsync(
        string symbolRoot,
        CancellationToken cancellationToken = default);

    #endregion

    #region Clients

    Task<Result<GetClientResponse>> GetClientAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Sent to ApiRoutes.Clients.Update, the path of Get with PATCH.
    /// </summary>
    Task<Result<UpdateClientResponse>> UpdateClientAsync(
        UpdateClientRequest request,
        CancellationToken cancellationToken = default);

    #endregion

    #region Auth

    Task<Result<LoginResponse>> LoginAsync(
        LoginRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Needs the TrustSequence, OriginServer and Origin from a prior LoginAsync response, so it
    /// cannot run first.
    /// </summary>
    Task<Result<TokenResponse>> GetTokenAsync(
        GetTokenRequest request,
        CancellationToken cancellationToken = default);

    #endregion

    #region Trading Conditions

    Task<Result<TradingConditionResponse>> CreateTradingConditionAsync(
        CreateTradingConditionRequest request,
        CancellationToken cancellationToken = default);

    Task<Result<IEnumerable<TradingConditionResponse>>> ListTradingConditionsAsync(
        ListTradingConditionsRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes the condition ID as a string and returns a single TradingConditionResponse rather than
    /// an empty result.
    /// </summary>
    Task<Result<TradingConditionResponse>> DeleteTradingConditionAsync(
        string conditionId,
        CancellationToken cancellationToken = default);

    #endregion

    #region Trading Signals

    Task<Result<IEnumerable<TradingSignalResponse>>> ListTradingSignalsAsync(
        ListTradingSignalsRequest request,
        CancellationToken cancellationToken = default);

    #endregion

    #region Order Logs

    Task<Result<IEnumerable<OrderLogResponse>>> ListOrderLogsAsync(
        ListOrderLogsRequest request,
        CancellationToken cancellationToken = default);

    #endregion

    #region Strategies

    Task<Result<IEnumerable<StrategyResponse>>> ListStrategiesAsync(
        CancellationToken cancellationToken = default);

    #endregion

    #region Client Settings

    /// <summary>
    /// Despite its name, returns one ClientSettingResponse, not a sequence.
    /// </summary>
    Task<Result<ClientSettingResponse>> ListSettingsAsync(
        CancellationToken cancellationToken = default);

    Task<Result<ClientOrderSettingsResponse>> GetClientOrderSettingsAsync(
        CancellationToken cancellationToken = default);

    #endregion

    #region Client Logs

    /// <summary>
    /// Both CreateLog overloads return Result&lt;object&gt;, giving callers success or failure but
    /// no typed payload; this one takes free text.
    /// </summary>
    Task<Result<object>> CreateLogAsync(
        string message,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// This overload takes a shared-kernel Error instead of a message string.
    /// </summary>
    Task<Result<object>> CreateLogAsync(
        Error error,
        CancellationToken cancellationToken = default);
    #endregion
}
