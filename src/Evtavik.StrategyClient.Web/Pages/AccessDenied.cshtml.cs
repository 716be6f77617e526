using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Evtavik.StrategyClient.Web.Pages;

/// <summary>
/// The view model for the Access Denied page.
/// </summary>
public sealed class AccessDeniedViewModel : PageModel
{
}
