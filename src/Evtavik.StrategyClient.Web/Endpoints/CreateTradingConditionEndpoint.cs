using FuturesAI.SharedKernel.Monads;
using Evtavik.StrategyClient.ApiServices.Contracts;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;
using Evtavik.StrategyClient.Identity;
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

/// <summary>
/// A public endpoint for creating new trading condition
/// </summary>
public sealed class CreateTradingConditionEndpoint : AsyncEndpoint.WithRequest<CreateTradingConditionRequest>.WithActionResult
{
    private readonly ILogger<CreateTradingConditionEndpoint> logger;
    private readonly IApiService apiService;

    /// <summary>
    /// Constructs a new instance of <see cref="CreateTradingConditionEndpoint"/>
    /// </summary>
    public CreateTradingConditionEndpoint(ILogger<CreateTradingConditionEndpoint> _logger,
        IApiService _apiService)
    {
        logger = _logger;
        apiService = _apiService;
    }

    /// <summary>
    /// Creates a new trading condition
    /// </summary>
    /// <param name="request">The request containing section number, trading subject, trend, start and end date</param>
    /// <param name="cancellationToken"></param>
    /// <returns>
    /// The result of creating a new trading condition.
    /// </returns>
    [HttpPost("api/tradingConditions")]
    public override async Task<ActionResult> HandleAsync([FromBody] CreateTradingConditionRequest request,
        CancellationToken cancellationToken = default) =>
        await apiService.CreateTradingConditionAsync(request, cancellationToken)
            .Match((TradingConditionResponse value) =>
                    {
                        // Success path: the API's response is returned with 200 OK, and the logged
                        // id comes from that response, not from the request.
                        logger.LogInformation("Created trading condition with id {id}", value.Id);
                        return Ok(value);
                    },
                    error =>
                    {
                        // Every failed create is logged before HandleFailure turns the error into
                        // the HTTP result, so each failure leaves an entry.
                        logger.LogError("Failed to create trading condition: {error}", error);
                        return HandleFailure(error);
                    });
}
