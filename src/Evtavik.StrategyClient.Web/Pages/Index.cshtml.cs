/*
 * Page model whose GET handler always redirects to the trading page with the base class's
 * seven-day date range.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Evtavik.StrategyClient.Web.Pages;

public sealed class IndexViewModel : ViewModel
{
    public IndexViewModel(ILogger<IndexViewModel> _logger) : base(_logger)
    {

    }

    public IActionResult OnGet()
    {
        return TradingPage();
    }
}
