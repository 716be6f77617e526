/*
 * Immutable record of one strategy signal with its price, quantity, side and two offset-aware
 * timestamps.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts;

using System.Text.Json.Serialization;

public sealed record SignalResponse
{
  public required int StrategyId { get; init; }
  public required string StrategyName { get; init; }
  public required string StrategyDisplayName { get; init; }
  public required string Symbol { get; init; }
  public required decimal Price { get; init; }
  /// <summary>
  /// These System.Text.Json attributes rename the wire fields, so bs binds to TradeType and qty to
  /// Quantity, while Newtonsoft.Json ignores them.
  /// </summary>
  [JsonPropertyName("datetime")]
  public required DateTimeOffset DateTime { get; init; }
  [JsonPropertyName("receiveDatetime")]
  public required DateTimeOffset ReceiveDateTime { get; init; }
  [JsonPropertyName("qty")]
  public required int Quantity { get; init; }
  [JsonPropertyName("bs")]
  public required string TradeType { get; init; }
  public required string PositionType { get; init; }
}
