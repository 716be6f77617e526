/*
 * Immutable record of a client's order multiplier bounds and daily order cap, with a nested
 * deactivation schedule.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

public sealed record ClientOrderSettingsResponse
{
    public required int MaxOrderMultiplier { get; init; }
    public required int MinOrderMultiplier { get; init; }
    public required int MaxDailyOrderLimit { get; init; }
    public required DeactivateCronJobSettingsResponse DeactivateCronJobSettings { get; init; }

}
