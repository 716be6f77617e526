/*
 * Request payload carrying one required token, which can only be set when the record is created.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

public sealed record UpdateClientRequest
{
    public required string LineNotifyToken { get; init; }
}
