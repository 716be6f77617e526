namespace Evtavik.StrategyClient.Web.Models;

/// <summary>
/// 查詢條件: the date range as yyyy-MM-dd and the validity of the trading conditions listed.
/// </summary>
public sealed record QueryFilter
{
    public required string Start { get; init; }
    public required string End { get; init; }
    public bool? Valid { get; init; }
}
