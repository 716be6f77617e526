namespace Evtavik.StrategyClient.Web.Models;

/// <summary>
/// 訂閱
/// </summary>
/// <param name="IdNumber">身分證字號</param>
/// <param name="StrategyId">策略 ID</param>
/// <param name="StartedAt">訂閱開始時間</param>
/// <param name="ExpiredAt">訂閱結束時間</param>
public sealed record SubscriptionModel
{
    public required string IdNumber { get; init; }
    public required int StrategyId { get; init; }
    /// <summary>
    /// StartedAt and ExpiredAt are stored as given, with no check here that the start comes before
    /// the end.
    /// </summary>
    public required DateTimeOffset StartedAt { get; init; }
    public required DateTimeOffset ExpiredAt { get; init; }
}
