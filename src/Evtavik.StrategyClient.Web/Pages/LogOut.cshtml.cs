using Evtavik.StrategyClient.Identity;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Evtavik.StrategyClient.Web.Pages;

/// <summary>
/// The view model for the logout page.
/// </summary>
public sealed class LogOutViewModel : PageModel
{
    /// <summary>
    /// Handles the GET request.
    /// </summary>
    /// <returns>A redirect result to the login page.</returns>
    public async Task<IActionResult> OnGetAsync(CancellationToken cancellationToken = default)
    {
        // Signs out of the default scheme, then sends the user to the login page with redirect set
        // to the site root.
        await HttpContext.SignOutAsync();

        return RedirectToPage("/auth/index", new { redirect = "/" });
    }
}
