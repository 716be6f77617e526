/*
 * Returns the contract months of an instrument root to anonymous callers as a JSON list of
 * strings. Failures from the API service become problem responses through the base HandleFailure.
 */
using FuturesAI.SharedKernel.Monads;
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

public sealed class GetInstrumentInfoEndpoint : AsyncEndpoint.WithRequest<string>.WithActionResult
{
    private readonly IApiService _apiService;

    public GetInstrumentInfoEndpoint(IApiService _apiService)
    {
        this._apiService = _apiService;
    }

    [HttpGet("api/instruments/{symbolRoot}")]
    [AllowAnonymous]
    public override async Task<ActionResult> HandleAsync(
        [FromRoute] string symbolRoot,
        CancellationToken  cancellationToken = default)
    {
        // The month "000000" is replaced by a display label; all other months pass through
        // unchanged and in their original order.
        return await _apiService.GetInstrumentInfoAsync(symbolRoot, cancellationToken)
                                .Match(
                                    value => Ok(value.ContractMonths.Select(m => m == "000000" ? "熱門月" : m).ToList()),
                                    HandleFailure);
    }
}
