/*
 * Claim type keys for the ID number, token, trust sequence and origin.
 */
namespace Evtavik.StrategyClient.Identity;

public static class CustomClaimTypes
{
    public const string IdNumber = "idNumber";
    public const string Token = "token";
    public const string TrustSequence = "trustSequence";
    public const string Origin = "origin";
}
