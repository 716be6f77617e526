/*
 * Holds an error payload with type, title and status. Detail and TraceId fall back to empty
 * strings when they are not set.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts;

public sealed record ErrorResponse
{
    public required string Type { get; init; }
    public required string Title { get; init; }
    public required int Status { get; init; }
    public string Detail { get; init; } = string.Empty;
    public string TraceId { get; init; } = string.Empty;
}
