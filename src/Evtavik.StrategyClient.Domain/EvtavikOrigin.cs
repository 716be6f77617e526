/*
 * Fixed set of EvtavikOrigin instances pairing one-letter names with values.
 */
using FuturesAI.SharedKernel;

namespace Evtavik.StrategyClient.Domain;

public sealed class EvtavikOrigin : Enumeration<EvtavikOrigin>
{
    public static readonly EvtavikOrigin Default = new EvtavikOrigin("U", 0);
    public static readonly EvtavikOrigin IOS = new EvtavikOrigin("L", 1);
    public static readonly EvtavikOrigin Android = new EvtavikOrigin("A", 2);
    public static readonly EvtavikOrigin Windows_S3 = new EvtavikOrigin("I", 3);
    public static readonly EvtavikOrigin Windows_SPEED = new EvtavikOrigin("G", 4);

    /// <summary>
    /// Private, so the five static fields above are the only instances, valued 0 to 4.
    /// </summary>
    private EvtavikOrigin(string name, int value) : base(name, value) { }
}
