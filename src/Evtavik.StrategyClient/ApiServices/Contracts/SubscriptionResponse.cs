/*
 * Immutable record of a strategy subscription: the holder's identifier plus its start and expiry
 * instants.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts;

public sealed record SubscriptionResponse
{
  public required string IdNumber { get; init; }
  public required int StrategyId { get; init; }
  public required DateTimeOffset StartedAt { get; init; }
  public required DateTimeOffset ExpiredAt { get; init; }
}
