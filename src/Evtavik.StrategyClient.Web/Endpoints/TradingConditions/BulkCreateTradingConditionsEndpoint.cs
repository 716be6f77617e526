/*
 * Creates several trading conditions from one posted body by calling the API service once per
 * item, in order, awaiting each call before starting the next. Every item is attempted even after
 * an earlier one fails. The response is No Content only when all items succeed; otherwise the
 * first failure's error goes to HandleFailure.
 */
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Evtavik.StrategyClient.ApiServices.Contracts;

using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;

namespace Evtavik.StrategyClient.Web.Endpoints.TradingConditions;

public sealed class BulkCreateTradingConditionsEndpoint : 
    AsyncEndpoint.WithRequest<BulkCreateTradingConditionsRequest>.WithActionResult
{
    private readonly IApiService _apiService;

    public BulkCreateTradingConditionsEndpoint(IApiService _apiService)
    {
        this._apiService = _apiService;
    }

    [HttpPost(InternalApiRoutes.TradingConditions.BulkCreate)]
    public override async Task<ActionResult> HandleAsync(
        [FromBody] BulkCreateTradingConditionsRequest request,
        CancellationToken cancellationToken = default)
    {
        // An empty list is rejected up front, before any call is made.
        if (!request.TradingConditions.Any())
        {
            var error = Error.Invalid("TradingConditions must not be empty");
            
            return HandleFailure(error);
        }

        var results = new List<Result<TradingConditionResponse>>();

        foreach (var createTradingConditionRequest in request.TradingConditions)
        {
            Result<TradingConditionResponse> result = await _apiService.CreateTradingConditionAsync(createTradingConditionRequest, cancellationToken);

            results.Add(result);
        }

        var hasFailure = results.Any(r => r.IsFailure);

        // Example: with three items where the second and third fail, all three calls still run and
        // the second item's error is returned. The first item's creation is not undone here.
        return hasFailure
            ? HandleFailure(results.First(r => r.IsFailure).Error)
            : NoContent();
    }
}

public sealed record BulkCreateTradingConditionsRequest
{
    public required IEnumerable<CreateTradingConditionRequest> TradingConditions { get; init; }
}
