/*
 * Maps trading-condition API responses into an immutable view record, singly or as a sequence.
 */
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;

namespace Evtavik.StrategyClient.Web.Models;

public sealed record TradingConditionModel
{
    public required DateTimeOffset ActivateDateTime { get; init; }
    public required DateTimeOffset DeactivateDateTime { get; init; }
    public required string StrategyName { get; init; }
    public required string Status { get; init; }
    public required string Symbol { get; init; }
    public required string ContractMonth { get; init; }
    public required int Multiplier { get; init; }
    public required string AccountId { get; init; }
}

internal static class TradingConditionModelMapping
{
    internal static TradingConditionModel ToModel(this TradingConditionResponse response)
    {
        // A null DeactivateDateTime becomes default(DateTimeOffset), and the display name wins
        // over StrategyName unless empty. Status is one of two fixed labels, the first when
        // IsValid is true. Branch "A1" and account "123" give AccountId "A1-123".
        return new TradingConditionModel()
        {
            ActivateDateTime = response.ActivateDateTime,
            DeactivateDateTime = response.DeactivateDateTime.GetValueOrDefault(),
            StrategyName = string.IsNullOrEmpty(response.StrategyDisplayName) ? response.StrategyName : response.StrategyDisplayName,
            Status = response.IsValid ? "啟用" : "關閉",
            Symbol = response.SymbolRoot,
            ContractMonth = response.ContractMonth,
            Multiplier = response.OrderMultiplier,
            AccountId = $"{response.BranchCode}-{response.AccountNumber}"
        };
    }

    internal static IEnumerable<TradingConditionModel> ToModels(this IEnumerable<TradingConditionResponse> responses)
    {
        // Deferred: the source is enumerated each time the result is iterated, and a null source
        // throws ArgumentNullException.
        return responses.Select(ToModel);
    }
}
