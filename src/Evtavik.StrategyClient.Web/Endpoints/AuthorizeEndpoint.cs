/*
 * Handles the anonymous POST to authorize, which brings a caller in from an outside origin. The
 * body's fields are checked and its Origin name is resolved to an EvtavikOrigin. On any failure,
 * the error is logged locally and through IApiService, then the caller is redirected to the auth
 * page. The two Windows origins go on to the /authorize page with the whole request encrypted as a
 * code. Every other origin is signed in by trust sequence, then sent to the trading page on
 * success or back to auth on failure.
 */
using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;
using Evtavik.StrategyClient.Domain;
using Evtavik.StrategyClient.Domain.Common.Identity;
using Evtavik.StrategyClient.Identity;
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Evtavik.StrategyClient.UseCases.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Newtonsoft.Json;

namespace Evtavik.StrategyClient.Web.Endpoints;

/// <summary>
/// Not validated on binding: AuthorizeEndpoint checks the fields itself and redirects.
/// </summary>
[ValidateNever]
public sealed record AuthorizeRequest
{
    public required string IdAccounts { get; init; }
    /// <summary>
    /// ApplyType and ApVersion default to empty and are never checked here; they only travel inside
    /// the encrypted JSON sent for the Windows origins.
    /// </summary>
    public string ApplyType { get; init; } = string.Empty;
    public required string Origin { get; init; }
    public required string OriginServer { get; init; }
    public required string TrustSequence { get; init; }
    public string ApVersion { get; init; } = string.Empty;
    /// <summary>
    /// ClientIp may be omitted when binding, but the Ensure check below rejects an empty value, so
    /// a missing ClientIp ends in the auth redirect.
    /// </summary>
    public string ClientIp { get; init; } = string.Empty;
}


public sealed class AuthorizeEndpoint : AsyncEndpoint.WithRequest<AuthorizeRequest>.WithActionResult
{
    private readonly ILogger<AuthorizeEndpoint> _logger;
    private readonly ISignInManager              _signInManager;
    private readonly IEncryptionService          _encryptionService;
    private readonly IApiService                 _apiService;

    public AuthorizeEndpoint(
        ILogger<AuthorizeEndpoint> _logger,
        ISignInManager _signInManager,
        IEncryptionService _encryptionService,
        IApiService _apiService)
    {
        this._logger           = _logger;
        this._signInManager    = _signInManager;
        this._encryptionService = _encryptionService;
        this._apiService       = _apiService;
    }

    [HttpPost("authorize")]
    [AllowAnonymous] // 允許匿名訪問，驗證邏輯在控制器內部處理
    public override async Task<ActionResult> HandleAsync(
        [FromBody] AuthorizeRequest request,
        CancellationToken           cancellationToken = default)
    {
        // The with-expression logs a copy whose TrustSequence is masked, while the request keeps
        // its real value. The count is the character length of IdAccounts, because Count()
        // enumerates the string's chars.
        _logger.LogInformation("Authorize request: {Request}, id accounts: {count}", request with { TrustSequence = "***" }, request.IdAccounts.Count());
        var check = Result<AuthorizeRequest>
                             .With(request)
                             .Ensure(args => !string.IsNullOrEmpty(args.TrustSequence), Error.Invalid("TrustSequence should not be null or empty"))
                             .Ensure(req     => !string.IsNullOrEmpty(req.ClientIp),     Error.Invalid("ClientIp should not be null or empty"))
                             .Ensure(req     => !string.IsNullOrEmpty(req.OriginServer), Error.Invalid("OriginServer should not be null or empty"))
                             .Ensure(req     => !string.IsNullOrEmpty(req.IdAccounts),   Error.Invalid("IdAccounts should not be null or empty"));

        // Fails if the origin name matches no EvtavikOrigin or if any of the field checks above
        // failed.
        var valid = Result<(EvtavikOrigin, AuthorizeRequest)>.Combine(
            Enumeration<EvtavikOrigin, int>
                .FromName(request.Origin, true)
                .ToResult(Error.Invalid($"Invalid origin: {request.Origin}")),
            check);

        if (valid.IsFailure)
        {
            _logger.LogError("Invalid request: {Error}. Redirecting to /auth", valid.Error);
            // The error is also reported through the API service; the client itself only ever sees
            // the redirect, never the error text.
            await _apiService.CreateLogAsync(valid.Error, cancellationToken);
            return Auth();
        }

        var (origin, req) = valid.Value;

        // No sign-in happens for these two origins. The full request, TrustSequence included, is
        // serialized to JSON, encrypted with EvtavikEncryptKey.Key and passed as the code query
        // value.
        if (origin == EvtavikOrigin.Windows_S3 || origin == EvtavikOrigin.Windows_SPEED)
        {
            var encrypted = _encryptionService.Encrypt(JsonConvert.SerializeObject(request), EvtavikEncryptKey.Key);
            return RedirectToPage("/authorize", new { code = encrypted.ValueOrDefault });
        }

        // A leading run of '@' is stripped from the account id, so "@@A123" becomes "A123". The
        // raw Origin string, not the resolved enumeration, is passed on.
        var result = await _signInManager.TrustSequenceSignInAsync(
            request.IdAccounts.StartsWith('@') ? req.IdAccounts.TrimStart('@') : req.IdAccounts,
            request.TrustSequence,
            req.ClientIp,
            req.OriginServer,
            req.Origin,
            cancellationToken);

        return result.Match(
            TradingPage,
            error =>
            {
                _logger.LogError("Sign in failed: {Error}. Redirecting to login page", error);
                return Auth();
            });
    }

    /// <summary>
    /// Both failure paths in HandleAsync end here, so those failures reach the client as a redirect
    /// rather than as an error response.
    /// </summary>
    private ActionResult Auth()
    {
        _logger.LogInformation("Redirecting to /auth");
        return RedirectToPage("/auth/index");
    }

    private ActionResult TradingPage()
    {
        _logger.LogInformation("Redirecting to /trading/index");
        // Opens on a seven-day window in server local time: start is today minus 7 days and end
        // is today, both as yyyy-MM-dd.
        return RedirectToPage("/trading/index", new { start = DateOnly.FromDateTime(DateTime.Now).AddDays(-7).ToString("yyyy-MM-dd"), end = DateOnly.FromDateTime(DateTime.Now).ToString("yyyy-MM-dd"), reLogin = true });
    }
}
