using Evtavik.StrategyClient.Identity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Diagnostics;

namespace Evtavik.StrategyClient.Web.Pages;

/// <summary>
/// The view model for the Error page.
/// </summary>
[ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
[AllowAnonymous]
[IgnoreAntiforgeryToken]
public class ErrorViewModel : PageModel
{
    /// <summary>
    /// Gets or sets the request identifier.
    /// </summary>
    public required string RequestId { get; set; }

    /// <summary>
    /// Gets or sets the correlation identifier.
    /// </summary>
    public required string CorrelationId { get; set; }

    /// <summary>
    /// Gets or sets the timestamp.
    /// </summary>
    public required DateTimeOffset Timestamp { get; set; }

    /// <summary>
    /// Gets or sets the error identifier.
    /// </summary>
    [BindProperty(Name = "errorId", SupportsGet = true)]
    public required string ErrorId { get; init; }

    /// <summary>
    /// Gets or sets the error code.
    /// </summary>
    [BindProperty(Name = "errorCode", SupportsGet = true)]
    public required string ErrorCode { get; set; }

    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    [BindProperty(Name = "errorMessage", SupportsGet = true)]
    public required string ErrorMessage { get; set; }

    /// <summary>
    /// Gets or sets the status code.
    /// </summary>
    [BindProperty(Name = "status", SupportsGet = true)]
    public required string Status { get; init; }

    /// <summary>
    /// Handles the GET request.
    /// </summary>
    public IActionResult OnGet()
    {
        // Without an HttpContext the page renders with only the values bound from the query.
        if (this.HttpContext is null)
        {
            return Page();
        }

        // set CorrelationId
        if (!this.HttpContext.Request.Headers.TryGetValue("X-Correlation-ID", out var correlationId))
        {
            // A caller's X-Correlation-ID is reused so the error can be matched across services;
            // otherwise a new GUID is generated.
            this.CorrelationId = Guid.NewGuid().ToString();
        }
        else
        {
            this.CorrelationId = correlationId!;
        }

        // The current Activity id is preferred so RequestId matches the distributed trace;
        // TraceIdentifier is used when no activity exists.
        this.RequestId = Activity.Current?.Id ?? this.HttpContext.TraceIdentifier;
        this.Timestamp = DateTimeOffset.UtcNow;

        // 取得錯誤訊息資訊
        var exceptionHandlerFeature = this.HttpContext.Features.Get<IExceptionHandlerFeature>();
        // A message bound from the errorMessage query value, as ErrorPage sends, is kept.
        // Otherwise the exception captured by the exception handler supplies it, then a generic
        // text.
        ErrorMessage ??= exceptionHandlerFeature?.Error.Message ?? "An error occurred while processing your request.";

        return Page();
    }
}
