/*
 * Token request for the second sign-in step, echoing the TrustSequence, OriginServer and Origin
 * that LoginResponse carries.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Auth;

public sealed record GetTokenRequest
{
    public required string IdNumber { get; init; }
    public required string ClientIp { get; init; }
    public required string OriginServer { get; init; }
    public required string TrustSequence { get; init; }
    public required string Origin { get; init; }
}
