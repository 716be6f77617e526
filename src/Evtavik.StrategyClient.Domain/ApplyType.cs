/*
 * Fixed set of three ApplyType instances with distinct values 0 to 2; the private constructor
 * allows no others.
 */
using FuturesAI.SharedKernel;

namespace Evtavik.StrategyClient.Domain;

public sealed class ApplyType : Enumeration<ApplyType>
{
    public static readonly ApplyType MobileRedirect = new ApplyType("FO", 0);
    public static readonly ApplyType DesktopRedirect = new ApplyType("整合", 1);
    public static readonly ApplyType LocalSignIn = new ApplyType("LocalSignIn", 2);
    private ApplyType(string name, int value) : base(name, value)
    { 
    }
}
