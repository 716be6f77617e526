using FuturesAI.SharedKernel.Monads;

namespace Evtavik.StrategyClient.Domain.Common.Identity;

/// <summary>
/// Signs a client in with the trust sequence that the broker issued.
/// </summary>
public interface ISignInManager
{
    Task<Result> TrustSequenceSignInAsync(
        string idNumber,
        string trustSequence,
        string clientIp,
        string originServer,
        string origin,
        CancellationToken cancellationToken = default);
}
