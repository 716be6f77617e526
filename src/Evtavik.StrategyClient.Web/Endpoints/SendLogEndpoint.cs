/*
 * Accepts a posted log message and forwards only its Message text to the API service. A successful
 * result becomes an Ok response, and a failure is passed to HandleFailure.
 */
using Evtavik.StrategyClient.Infrastructure.ApiService;

using FuturesAI.SharedKernel.Monads;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

public sealed class SendLogEndpoint : 
    AsyncEndpoint.WithRequest<CreateLogRequest>.WithActionResult
{
    private readonly IApiService _apiService;
    public SendLogEndpoint(
        IApiService _apiService)
    {
        this._apiService = _apiService;
    }

    /// <summary>
    /// AllowAnonymous lets this route accept calls even where an authorization policy would
    /// otherwise apply.
    /// </summary>
    [HttpPost(InternalApiRoutes.Logs.Create)]
    [AllowAnonymous]
    public override async Task<ActionResult> HandleAsync(
        [FromBody] CreateLogRequest request,
        CancellationToken cancellationToken = default)
        => await _apiService.CreateLogAsync(request.Message, cancellationToken)
            .Match(Ok, HandleFailure);
}

public sealed record CreateLogRequest
{
    public required string Message { get; init; }
}
