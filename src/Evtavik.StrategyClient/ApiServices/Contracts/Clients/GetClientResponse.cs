/*
 * Immutable record of a client's identity number, notify token and brokerage account list.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

public sealed record GetClientResponse
{
    public required string IdNumber { get; init; }
    public required string LineNotifyToken { get; init; }
    public required IEnumerable<string> BrokerageAccounts { get; init; }
}
