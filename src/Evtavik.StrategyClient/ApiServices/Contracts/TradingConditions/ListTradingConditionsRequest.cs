namespace Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;
public sealed record ListTradingConditionsRequest
{
    /// <summary>
    /// Null lists the conditions of either validity; true or false only those of that validity.
    /// </summary>
    public required bool? Valid { get; init; }
    public required DateOnly Start { get; init; }
    public required DateOnly End { get; init; }
}
