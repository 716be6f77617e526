/*
 * Immutable record of one logged order with its strategy, account, symbol and order details.
 * Price, side and type are carried as strings, and both timestamps keep their offsets.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts;

using Newtonsoft.Json;

public sealed record OrderLogResponse
{
  public required int TradingConditionId { get; init; }
  public required int StrategyId { get; init; }
  public required string StrategyName { get; init; }
  public required string StrategyDisplayName { get; init; }
  public required string OrderSerialNumber { get; init; }
  public required string BrokerageAccount { get; init; }
  public required string Symbol { get; init; }
  public required string SymbolChineseName { get; init; }
  public required string BuySell { get; init; }
  public required string OrderPrice { get; init; }
  public required string PositionType { get; init; }
  public required string OrderType { get; init; }
  public required string ContractMonth { get; init; }
  /// <summary>
  /// Newtonsoft.Json binds the wire names orderDatetime here and recordDatetime below, while
  /// System.Text.Json ignores these attributes.
  /// </summary>
  [JsonProperty("orderDatetime")]
  public required DateTimeOffset OrderDateTime { get; init; }
  [JsonProperty("recordDatetime")]
  public required DateTimeOffset RecordDateTime { get; init; }
  public required string Status { get; init; }
  public required string ErrorMessage { get; init; }
  /// <summary>
  /// Quantity is the only numeric order detail, since the price stays as text.
  /// </summary>
  public required int OrderQty { get; init; }
}
