using Evtavik.StrategyClient.Identity;
using Evtavik.StrategyClient.Web.Endpoints;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace Evtavik.StrategyClient.Web.Pages;

/// <summary>
/// The view model for the Authorize page.
/// </summary>
[AllowAnonymous]
public sealed class AuthorizeViewModel : ViewModel
{
    private readonly ILogger<AuthorizeViewModel> logger;
    private readonly UseCases.Common.IEncryptionService encryptionService;
    private readonly Domain.Common.Identity.ISignInManager signInManager;

    public AuthorizeViewModel(
        ILogger<AuthorizeViewModel> _logger,
        UseCases.Common.IEncryptionService _encryptionService,
        Domain.Common.Identity.ISignInManager _signInManager) : base(_logger)
    {
        this.logger = _logger;
        this.encryptionService = _encryptionService;
        this.signInManager = _signInManager;
    }

    /// <summary>
    /// The handler for GET request page
    /// </summary>
    /// <param name="code">Authentication code</param>
    /// <returns>The result of sign in process</returns>
    public async Task<IActionResult> OnGetAsync(string code, CancellationToken cancellationToken = default)
    {
        // A code that fails to decrypt goes to the login page. Unlike a failed sign-in, this case
        // is not logged.
        var decryptResult = encryptionService.Decrypt(code, EvtavikEncryptKey.Key);
        if (decryptResult.IsFailure)
        {
            return LoginPage();
        }
        string decrypted = decryptResult.Value;
        // The decrypted text is JSON for an AuthorizeRequest. Leading '@' characters in IdAccounts
        // are stripped before sign-in: TrimStart removes them all, so "@@abc" becomes "abc".
        AuthorizeRequest request = JsonConvert.DeserializeObject<AuthorizeRequest>(decrypted)!;

        // sign in with trust sequence
        var signInResult = await signInManager.TrustSequenceSignInAsync(request.IdAccounts.StartsWith('@') ? request.IdAccounts.TrimStart('@') : request.IdAccounts, request.TrustSequence, request.ClientIp, request.OriginServer, request.Origin, cancellationToken);
        // A failed sign-in is logged with its error and, like a decryption failure, ends on the
        // login page.
        if (signInResult.IsFailure)
        {
            logger.LogError("Sign in failed: {Error}. Redirecting to login page", signInResult.Error);
            // if sign in fails, redirect to login page
            return LoginPage();
        }

        // if sign in successful, redirect to trading page
        return TradingPage();
    }
}
