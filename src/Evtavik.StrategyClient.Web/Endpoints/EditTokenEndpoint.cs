/*
 * Handles an HTTP PATCH to api/client/token by passing the request body to the API service's
 * client update, then maps the result to an HTTP response. Match sends the value to Ok or the
 * failure to HandleFailure.
 */
using FuturesAI.SharedKernel.Monads;
using Evtavik.StrategyClient.ApiServices.Contracts.Clients;
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Evtavik.StrategyClient.Web.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Evtavik.StrategyClient.Web.Endpoints;

public sealed class EditTokenEndpoint : AsyncEndpoint
    .WithRequest<UpdateClientRequest>
    .WithActionResult
{
    private readonly ILogger<EditTokenEndpoint> _logger;
    private readonly IApiService _apiService;

    public EditTokenEndpoint(
        ILogger<EditTokenEndpoint> _logger,
        IApiService _apiService)
    {
        this._logger = _logger;
        this._apiService = _apiService;
    }

    /// <summary>
    /// AllowAnonymous lets callers reach this route without authenticating.
    /// </summary>
    [HttpPatch("api/client/token")]
    [AllowAnonymous]
    public override async Task<ActionResult> HandleAsync(
        [FromBody] UpdateClientRequest request,
        CancellationToken cancellationToken = default)
    {
        return await _apiService.UpdateClientAsync(request, cancellationToken)
            .Then(v =>
            {
                _logger.LogInformation("Update token success");
                // Returning the value unchanged means logging only adds a side effect, and Match
                // still receives the service's own result.
                return v;
            })
            .Match(Ok, HandleFailure);
    }
}
