/*
 * Immutable record giving the date range for listing order logs.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.OrderLogs;

public sealed record ListOrderLogsRequest
{
    public required DateOnly Start { get; init; }
    public required DateOnly End { get; init; }
}
