/*
 * Carries the fields for creating a trading condition. Every property is required, so a caller
 * must set all eleven in the object initializer or the code will not compile.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts;

public sealed record CreateTradingConditionRequest
{
    public required string Signature { get; init; }
    public required int StrategyId { get; init; }
    public required string BrokerageAccount { get; init; }
    public required string IdNumber { get; init; }
    public required string IpAddress { get; init; }
    public required string SymbolRoot { get; init; }
    public required string ContractMonth { get; init; }
    /// <summary>
    /// A plain int with no range check here, so zero or negative values pass through unchanged.
    /// </summary>
    public required int OrderMultiplier { get; init; }
    public required string Cert { get; init; }
    public required string CertSeq { get; init; }
    public required string DeviceType { get; init; }
}
