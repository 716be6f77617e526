/*
 * Bundles a strategy's settings into one immutable response, and the creator must set every
 * required member.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts;

using Evtavik.StrategyClient.ApiServices.Contracts.Clients;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;

public sealed record ConditionSettingsResponse
{
  public required StrategyMetaResponse Strategy { get; init; }
  public required PositionChangeResponse PositionChange { get; init; }
  /// <summary>
  /// This is the only member that may be left unset, so readers must handle null here.
  /// </summary>
  public TradingConditionResponse? TradingCondition { get; init; }
  public required List<TradableSymbolRootResponse> TradableSymbolRoots { get; init; }
  public required SubscriptionResponse Subscription { get; init; }
}
