namespace Evtavik.StrategyClient.ApiServices.Contracts;

/// <summary>
/// A symbol root that a strategy may trade, with its contract months and hot contract.
/// </summary>
public sealed record TradableSymbolRootResponse
{
    public required string SymbolRoot { get; init; }
    public required string Exchange { get; init; }
    public required string DisplayName { get; init; }
    public required string HotContract { get; init; }
    public required IEnumerable<string> ContractMonths { get; init; }
    public required int MaxMultiplier { get; init; }
}
