/*
 * Immutable record giving the date range for listing trading signals.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.TradingSignals;

public sealed record ListTradingSignalsRequest
{
    public required DateOnly Start { get; init; }
    public required DateOnly End { get; init; }
}
