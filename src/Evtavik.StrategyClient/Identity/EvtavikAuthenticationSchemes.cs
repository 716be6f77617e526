/*
 * Name of the custom authentication scheme, kept in one constant.
 */
namespace Evtavik.StrategyClient.Identity;

public static class EvtavikAuthenticationSchemes
{
    public const string EvtavikAuthentication = "EvtavikAuthentication";
}
