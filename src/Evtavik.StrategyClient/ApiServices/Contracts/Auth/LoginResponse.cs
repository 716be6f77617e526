/*
 * Result of login, whose three fields feed the matching properties of GetTokenRequest.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Auth;

public sealed record LoginResponse
{
    public required string TrustSequence { get; init; }
    public required string OriginServer { get; init; }
    public required string Origin { get; init; }
}
