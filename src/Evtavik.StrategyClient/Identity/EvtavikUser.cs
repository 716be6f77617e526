using Microsoft.AspNetCore.Http;

using FuturesAI.SharedKernel;

using Evtavik.StrategyClient.Domain;
using Evtavik.StrategyClient.UseCases.Common;

namespace Evtavik.StrategyClient.Identity;

/// <summary>
/// The user of the current request, read from its sign-in claims and request items.
/// </summary>
internal sealed class EvtavikUser : IEvtavikUser
{
    private readonly IHttpContextAccessor _httpContextAccessor;

    public EvtavikUser(IHttpContextAccessor _httpContextAccessor)
    {
        this._httpContextAccessor = _httpContextAccessor;
    }

    private HttpContext? Context => _httpContextAccessor.HttpContext;

    public string Account => Claim(CustomClaimTypes.IdNumber);

    /// <summary>
    /// The token of the sign-in claim or, for a caller not signed in, the bearer token that
    /// FetchClientTokenMiddleware keeps as the JwtToken item.
    /// </summary>
    public string AccessToken => IsAuthenticated
        ? Claim(CustomClaimTypes.Token)
        : Context?.Items["JwtToken"] as string ?? string.Empty;

    public string TrustSequence => Claim(CustomClaimTypes.TrustSequence);

    public bool IsAuthenticated => Context?.User.Identity?.IsAuthenticated ?? false;

    public string IpAddress => Context?.Items["ClientIp"] as string ?? string.Empty;

    public EvtavikOrigin Origin =>
        Enumeration<EvtavikOrigin, int>.FromName(Claim(CustomClaimTypes.Origin), true).ValueOrDefault ?? EvtavikOrigin.Default;

    private string Claim(string type) => Context?.User.FindFirst(type)?.Value ?? string.Empty;
}
