/*
 * Immutable record of one position change on a symbol: holdings before and after, with the price
 * and timestamp.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

public sealed record PositionChangeResponse
{
    public required string Symbol { get; init; }
    public required int PreviousPosition { get; init; }
    public required int CurrentPosition { get; init; }
    public required decimal Price { get; init; }
    public required DateTimeOffset DateTime { get; init; }
}
