namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

/// <summary>
/// One condition setting per subscribed strategy, and whether the client may trade at all.
/// </summary>
public sealed record ClientSettingResponse
{
    public required IEnumerable<ConditionSettingsResponse> ConditionSettings { get; init; }
    public required bool TradingPermission { get; init; }
}
