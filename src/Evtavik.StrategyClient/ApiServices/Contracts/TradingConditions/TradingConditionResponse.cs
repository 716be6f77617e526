/*
 * Maps a trading condition read through Newtonsoft.Json, where three properties bind to JSON keys
 * spelled differently from their C# names.
 */
using Newtonsoft.Json;

namespace Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;

public sealed record TradingConditionResponse
{
    public required int Id { get; init; }
    public required int StrategyId { get; init; }
    public required string StrategyName { get; init; }
    public required string StrategyDisplayName { get; init; }

    public required string IdNumber { get; init; }
    /// <summary>
    /// The account arrives split into BranchCode and AccountNumber, unlike the single
    /// BrokerageAccount string in the create request.
    /// </summary>
    public required string BranchCode { get; init; }
    public required string AccountNumber { get; init; }
    public required string IpAddress { get; init; }

    [JsonProperty("activateDatetime")]
    public required DateTimeOffset ActivateDateTime { get; init; }

    /// <summary>
    /// Required yet nullable, so it must be assigned, but null is an accepted value.
    /// </summary>
    [JsonProperty("deactivateDatetime")]
    public required DateTimeOffset? DeactivateDateTime { get; init; }

    [JsonProperty("valid")]
    public required bool IsValid { get; init; }

    public required string SymbolRoot { get; init; }
    public required string ContractMonth { get; init; }
    public required int OrderMultiplier { get; init; }
}
