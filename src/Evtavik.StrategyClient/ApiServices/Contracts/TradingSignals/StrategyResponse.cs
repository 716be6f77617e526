/*
 * Immutable record pairing a strategy's metadata with its position change.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.TradingSignals;

public sealed record StrategyResponse
{
    public required StrategyMetaResponse Strategy { get; init; }
    public required PositionChangeResponse PositionChange { get; init; }
}
