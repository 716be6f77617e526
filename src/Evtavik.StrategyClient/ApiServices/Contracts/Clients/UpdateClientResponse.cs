/*
 * Response record returning an IdNumber, a token and a sequence of brokerage accounts, all
 * required and set only at creation.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

public sealed record UpdateClientResponse
{
    public required string IdNumber { get; init; }

    public required string LineNotifyToken { get; init; }

    public required IEnumerable<string> BrokerageAccounts { get; init; }
}
