using System.Security.Claims;

using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

using FuturesAI.SharedKernel.Monads;

using Evtavik.StrategyClient.ApiServices.Contracts.Auth;
using Evtavik.StrategyClient.Domain.Common.Identity;
using Evtavik.StrategyClient.Infrastructure.ApiService;

namespace Evtavik.StrategyClient.Identity;

/// <summary>
/// Asks the back end for a token for the trust sequence and signs the client in with its claims.
/// </summary>
internal sealed class SignInManager : ISignInManager
{
    private readonly IApiService _apiService;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public SignInManager(IApiService _apiService, IHttpContextAccessor _httpContextAccessor)
    {
        this._apiService = _apiService;
        this._httpContextAccessor = _httpContextAccessor;
    }

    public async Task<Result> TrustSequenceSignInAsync(
        string idNumber,
        string trustSequence,
        string clientIp,
        string originServer,
        string origin,
        CancellationToken cancellationToken = default)
    {
        var token = await _apiService.GetTokenAsync(new GetTokenRequest
        {
            IdNumber = idNumber,
            ClientIp = clientIp,
            OriginServer = originServer,
            TrustSequence = trustSequence,
            Origin = origin
        }, cancellationToken);
        // On failure nothing is signed in, and the back end's error is passed on unchanged.
        if (token.IsFailure)
        {
            return token.Error.ToResult();
        }

        // EvtavikUser reads these claims back. Giving the scheme as the authentication type is
        // what makes IsAuthenticated true.
        var identity = new ClaimsIdentity(
        [
            new Claim(CustomClaimTypes.IdNumber, idNumber),
            new Claim(CustomClaimTypes.Token, token.Value.Token),
            new Claim(CustomClaimTypes.TrustSequence, trustSequence),
            new Claim(CustomClaimTypes.Origin, origin)
        ], EvtavikAuthenticationSchemes.EvtavikAuthentication);
        // Needs a current request. The cookie is set on its response, so this must run before the
        // response starts.
        await _httpContextAccessor.HttpContext!.SignInAsync(
            EvtavikAuthenticationSchemes.EvtavikAuthentication, new ClaimsPrincipal(identity));
        return Result.Success;
    }
}
