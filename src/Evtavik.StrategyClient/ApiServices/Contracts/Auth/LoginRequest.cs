/*
 * Credentials and client IP sent for the first sign-in step.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Auth;

public sealed record LoginRequest
{
    public required string Account { get; init; }
    public required string Password { get; init; }
    public required string ClientIp { get; init; }
}
