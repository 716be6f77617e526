/*
 * Immutable record for one trading signal from a strategy, deserialized with Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

public sealed record TradingSignalResponse
{
    public required int StrategyId { get; init; }
    public required string StrategyName { get; init; }
    public required string StrategyDisplayName { get; init; }
    public required string Symbol { get; init; }
    public required decimal Price { get; init; }

    /// <summary>
    /// Explicit names map the wire keys datetime, receiveDatetime, qty and bs, while the other
    /// properties rely on Newtonsoft's default name matching.
    /// </summary>
    [JsonProperty("datetime")]
    public required DateTimeOffset Time { get; init; }

    [JsonProperty("receiveDatetime")]
    public required DateTimeOffset ReceiveDateTime { get; init; }

    [JsonProperty("qty")]
    public required int Quantity { get; init; }

    [JsonProperty("bs")]
    public required string TradeType { get; init; }
    public required string PositionType { get; init; }
}
