/*
 * Immutable record of integer schedule fields plus a condition expiry in days; the record itself
 * applies no range or consistency checks.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts.Clients;

public sealed record DeactivateCronJobSettingsResponse
{
    public required int Mode { get; init; }
    public required int DayOfWeek { get; init; }
    public required int DayOfMonth { get; init; }
    public required int Hour { get; init; }
    public required int Minute { get; init; }
    public required int ConditionExpiryDays { get; init; }
}
