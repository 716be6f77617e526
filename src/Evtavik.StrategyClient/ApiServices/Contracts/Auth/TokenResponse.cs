namespace Evtavik.StrategyClient.ApiServices.Contracts.Auth;

/// <summary>
/// The token that ApiRoutes.Auth.GetToken issues for a trust sequence; later calls send it as a
/// bearer token.
/// </summary>
public sealed record TokenResponse
{
    public required string Token { get; init; }
}
