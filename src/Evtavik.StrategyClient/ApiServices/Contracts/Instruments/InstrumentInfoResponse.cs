/*
 * Describes one instrument by symbol root, exchange and display name, along with its contract
 * months and last trade dates.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Instruments;

public sealed record InstrumentInfoResponse
{
    public required string SymbolRoot { get; init; }
    public required string Exchange { get; init; }
    public required string DisplayName { get; init; }

    /// <summary>
    /// Nothing here pairs these two sequences by position or requires them to have equal lengths.
    /// </summary>
    public required IEnumerable<string> ContractMonths { get; init; }

    public required IEnumerable<string> LastTradeDates { get; init; }
}
