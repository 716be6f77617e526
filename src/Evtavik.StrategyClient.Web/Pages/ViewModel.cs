using Evtavik.StrategyClient.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Evtavik.StrategyClient.Web.Pages;

/// <summary>
/// Logs from derived pages go under the ViewModel category, because the logger is typed to this
/// base.
/// </summary>
public class ViewModel : PageModel
{
    private readonly ILogger<ViewModel> _logger;

    public ViewModel(ILogger<ViewModel> _logger)
    {
        this._logger = _logger;
    }

    /// <summary>
    /// Redirects to the trading page.
    /// </summary>
    /// <returns>A redirect result to the trading page.</returns>
    protected IActionResult TradingPage()
    {
        _logger.LogInformation("Redirect to trading page");

        // start is seven days before end, and both use the server's local date as
        // yyyy-MM-dd. For example, a today of day 15 gives day 8 to day 15.
        var start = DateOnly.FromDateTime(DateTime.Now).AddDays(-7).ToString("yyyy-MM-dd");
        var end = DateOnly.FromDateTime(DateTime.Now).ToString("yyyy-MM-dd");
        return this.RedirectToPage("/trading/index", new { start, end, refresh = true });
    }

    /// <summary>
    /// Redirects to the login page.
    /// </summary>
    /// <returns>A redirect result to the login page.</returns>
    protected ActionResult LoginPage()
    {
        _logger.LogInformation("Redirect to login page");
        return RedirectToPage("/auth/index");
    }

    /// <summary>
    /// Redirects to the error page.
    /// </summary>
    /// <returns>A redirect result to the error page.</returns>
    protected IActionResult ErrorPage(FuturesAI.SharedKernel.Error error)
    {
        _logger.LogInformation("Redirect to error page: {Error}", error);
        // Error types map to HTTP statuses: Validation 400, Unauthorized 401, Forbidden 403,
        // NotFound 404, Conflict 409, anything else 500. They are sent as query values status,
        // errorCode and errorMessage.
        return RedirectToPage("/error", new
        {
            status = error.Type switch
            {
                FuturesAI.SharedKernel.ErrorType.Validation => 400,  // 驗證錯誤轉為 400
                FuturesAI.SharedKernel.ErrorType.Unauthorized => 401,  // 未授權轉為 401
                FuturesAI.SharedKernel.ErrorType.Forbidden => 403,  // 禁止轉為 403
                FuturesAI.SharedKernel.ErrorType.NotFound => 404,  // 找不到轉為 404
                FuturesAI.SharedKernel.ErrorType.Conflict => 409,  // 衝突轉為 409
                _ => 500     // 其他錯誤（內部伺服器錯誤等）轉為 500
            }, errorCode = error.Code, errorMessage = error.Message
        });
    }
}
