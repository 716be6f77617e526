using Evtavik.StrategyClient.ApiServices.Contracts.Auth;
using Evtavik.StrategyClient.Captcha;
using Evtavik.StrategyClient.Domain.Common.Identity;
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Evtavik.StrategyClient.Web.Extensions;
using FuturesAI.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Pages.Auth;

/// <summary>
/// The login page: account, password and the captcha of GET /api/captcha.
/// </summary>
[AllowAnonymous]
public sealed class AuthViewModel : ViewModel
{
    private readonly ICaptchaService captchaService;
    private readonly IApiService apiService;
    private readonly ISignInManager signInManager;

    public AuthViewModel(
        ILogger<AuthViewModel> _logger,
        ICaptchaService _captchaService,
        IApiService _apiService,
        ISignInManager _signInManager) : base(_logger)
    {
        this.captchaService = _captchaService;
        this.apiService = _apiService;
        this.signInManager = _signInManager;
    }

    [BindProperty]
    public string Account { get; set; } = string.Empty;

    [BindProperty]
    public string Password { get; set; } = string.Empty;

    [BindProperty]
    public string Captcha { get; set; } = string.Empty;

    public string? Message { get; private set; }

    public void OnGet()
    {
    }

    /// <summary>
    /// Checks the captcha against the session that GetCaptchaEndpoint keyed it by, then logs in
    /// and signs in with the values that the login returns.
    /// </summary>
    public async Task<IActionResult> OnPostAsync(CancellationToken cancellationToken = default)
    {
        // The session is loaded asynchronously before Session.Id is read, so the captcha lookup
        // does not trigger a blocking load.
        await HttpContext.Session.LoadAsync(cancellationToken);
        // A wrong captcha returns here, before LoginAsync, so the account and password are not
        // sent on.
        if (!captchaService.VerifyCaptcha(HttpContext.Session.Id, Captcha))
        {
            Message = "驗證碼錯誤";
            return Page();
        }

        var clientIp = HttpContext.GetClientIp();
        var login = await apiService.LoginAsync(new LoginRequest
        {
            Account = Account,
            Password = Password,
            ClientIp = clientIp
        }, cancellationToken);
        // A failed login skips sign-in and carries its error into signIn, so one message path
        // covers both failures. Account is passed as typed, without the '@' stripping done on the
        // trust-code routes.
        var signIn = login.IsFailure
            ? login.Error.ToResult()
            : await signInManager.TrustSequenceSignInAsync(
                Account, login.Value.TrustSequence, clientIp, login.Value.OriginServer, login.Value.Origin, cancellationToken);

        if (signIn.IsFailure)
        {
            // Page() re-renders the form with the bound Account and Captcha values and the error
            // text.
            Message = signIn.Error.Message;
            return Page();
        }

        return TradingPage();
    }
}
