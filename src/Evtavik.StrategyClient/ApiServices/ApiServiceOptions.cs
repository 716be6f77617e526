namespace Evtavik.StrategyClient.ApiServices;

/// <summary>
/// The addresses of the strategy back end: the fallback answers what the base address cannot.
/// </summary>
public sealed class ApiServiceOptions
{
    public const string SectionName = "ApiService";

    public string BaseAddress { get; set; } = string.Empty;

    public string FallbackAddress { get; set; } = string.Empty;
}
