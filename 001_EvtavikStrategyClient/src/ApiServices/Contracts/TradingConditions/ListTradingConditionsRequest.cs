namespace Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;
public sealed record ListTradingConditionsRequest
{
    /// <summary>
    /// Required bool: omitting it is an error, not an implicit false.
    /// </summary>
    public required bool OnlyValid { get; init; }
    public required DateOnly Start { get; init; }
    public required DateOnly End { get; init; }
}
