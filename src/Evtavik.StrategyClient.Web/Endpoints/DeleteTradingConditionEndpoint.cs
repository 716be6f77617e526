using FuturesAI.SharedKernel.Monads;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;
using Evtavik.StrategyClient.Identity;
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

/// <summary>
/// A public endpoint for deleting a trading condition
/// </summary>
public sealed class DeleteTradingConditionEndpoint : AsyncEndpoint.WithRequest<string>.WithActionResult
{
    private readonly ILogger<DeleteTradingConditionEndpoint> logger;
    private readonly IApiService apiService;

    /// <summary>
    /// Constructs a new instance of <see cref="DeleteTradingConditionEndpoint"/>
    /// </summary>
    public DeleteTradingConditionEndpoint(ILogger<DeleteTradingConditionEndpoint> _logger,
        IApiService _apiService)
    {
        logger = _logger;
        apiService = _apiService;
    }

    /// <summary>
    /// Deletes a trading condition
    /// </summary>
    /// <param name="id">The id to delete of trading condition</param>
    /// <returns>
    /// The result of deleting a trading condition.
    /// </returns>
    [HttpDelete("api/tradingConditions/{id}")]
    public override async Task<ActionResult> HandleAsync([FromRoute] string id, CancellationToken cancellationToken = default) =>
        await apiService.DeleteTradingConditionAsync(id, cancellationToken)
            .Match((TradingConditionResponse value) =>
                    {
                        // The id logged here comes from the route, not from the response. The API
                        // response body is still returned with 200 OK.
                        logger.LogInformation("Deleted trading condition with id {id}", id);
                        return Ok(value);
                    },
                    error =>
                    {
                        // HandleFailure decides the status code for the failure. The route id is
                        // not part of this log entry.
                        logger.LogError("Failed to delete trading condition: {error}", error);
                        return HandleFailure(error);
                    });
}
