/*
 * Immutable record describing a strategy: numeric id, internal and display names, symbol root with
 * its display name, and currency.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.TradingSignals;

public sealed record StrategyMetaResponse
{
    public required int Id { get; init; }
    public required string Name { get; init; }
    public required string DisplayName { get; init; }
    public required string SymbolRoot { get; init; }
    public required string Currency { get; init; }
    public required string SymbolRootDisplayName { get; init; }
}
