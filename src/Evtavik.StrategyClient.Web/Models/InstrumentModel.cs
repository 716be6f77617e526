namespace Evtavik.StrategyClient.Web.Models;

/// <summary>
/// 可交易品項
/// </summary>
/// <param name="SymbolRoot">品項代號</param>
/// <param name="Exchange">交易所</param>
/// <param name="Description">品項名稱</param>
/// <param name="NearMonth">熱門月</param>
/// <param name="ContractMonths">到期月</param>
/// <param name="MaxMultiplier">最大下單乘數</param>
public sealed record InstrumentModel
{
    public required string SymbolRoot { get; init; }
    public required string Exchange { get; init; }
    public required string Description { get; init; }
    public required string NearMonth { get; init; }
    public required IEnumerable<string> ContractMonths { get; init; }
    public required int MaxMultiplier { get; init; }
}
