/*
 * Deletes several trading conditions, named by id, in one DELETE request by calling the API
 * service once per id. Ids are handled in array order, and each call is awaited in turn. The
 * incoming request and each id are written to the information log. All ids are tried even after a
 * failure; the reply is No Content only if every deletion succeeds, otherwise the first failing
 * id's error goes to HandleFailure.
 */
using Evtavik.StrategyClient.Infrastructure.ApiService;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Evtavik.StrategyClient.ApiServices.Contracts;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;
using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;

namespace Evtavik.StrategyClient.Web.Endpoints.TradingConditions;

public sealed class BulkDeleteTradingConditionsEndpoint : 
    AsyncEndpoint.WithRequest<BulkDeleteTradingConditionsRequest>.WithActionResult
{
    private readonly ILogger<BulkDeleteTradingConditionsEndpoint> _logger;
    private readonly IApiService _apiService;

    public BulkDeleteTradingConditionsEndpoint(
        ILogger<BulkDeleteTradingConditionsEndpoint> _logger,
        IApiService _apiService)
    {
        this._logger = _logger;
        this._apiService = _apiService;
    }

    [HttpDelete(InternalApiRoutes.TradingConditions.BulkDelete)]
    public override async Task<ActionResult> HandleAsync(
        [FromBody] BulkDeleteTradingConditionsRequest request,
        CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("{request}", request);

        // An empty id array fails as invalid before any id is logged or deleted.
        if (!request.ConditionIds.Any())
        {
            var error = Error.Invalid("ConditionIds must not be empty");
            
            return HandleFailure(error);
        }

        var results = new List<Result<TradingConditionResponse>>();

        foreach (var conditionId in request.ConditionIds)
        {
            _logger.LogInformation("Deleting trading condition with id {id}", conditionId);

            Result<TradingConditionResponse> result = await _apiService.DeleteTradingConditionAsync(conditionId, cancellationToken);

            results.Add(result);
        }

        var hasFailure = results.Any(r => r.IsFailure);

        // Deletions made before or after a failing id stay done. For ids a, b, c where only b
        // fails, a and c are still deleted and b's error is returned.
        return hasFailure
            ? HandleFailure(results.First(r => r.IsFailure).Error)
            : NoContent();
    }
}

public sealed record BulkDeleteTradingConditionsRequest
{
    public required string[] ConditionIds { get; init; }
}
