/*
 * Fixed set of ApVersion instances, each pairing a name with an integer value; the private
 * constructor keeps these static fields the only ones.
 */
using FuturesAI.SharedKernel;

namespace Evtavik.StrategyClient.Domain;

public sealed class ApVersion : Enumeration<ApVersion>
{
    public static readonly ApVersion iPhone = new ApVersion("J1", 0);
    public static readonly ApVersion iPad = new ApVersion("J2", 1);
    /// <summary>
    /// Six members share value 2, so only their names tell them apart.
    /// </summary>
    public static readonly ApVersion gPhone = new ApVersion("J3", 2);
    public static readonly ApVersion gPad = new ApVersion("J4", 2);
    public static readonly ApVersion WinPhone = new ApVersion("J5", 2);
    public static readonly ApVersion GTV = new ApVersion("J6", 2);
    public static readonly ApVersion Java = new ApVersion("J7", 2);
    public static readonly ApVersion Pda = new ApVersion("J8", 2);
    private ApVersion(string name, int value) : base(name, value)
    { 
    }
}
