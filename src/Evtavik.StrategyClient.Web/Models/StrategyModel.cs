/*
 * Builds strategy view models from three combined API responses. The client response supplies the
 * brokerage accounts, the client settings supply one condition setting per strategy, and the order
 * settings supply the number of days a condition stays valid. One model is produced per condition
 * setting. Where a setting has no trading condition or position change, defaults are used instead.
 * WithContractMonths returns a copy with the contract months replaced.
 */
using Evtavik.StrategyClient.ApiServices.Contracts;
using Evtavik.StrategyClient.ApiServices.Contracts.Clients;

namespace Evtavik.StrategyClient.Web.Models;

/// <summary>
/// 策略資料
/// </summary>
/// <param name="Id">策略 ID</param>
/// <param name="Name">策略名稱</param>
/// <param name="InstrumentName">品項名稱</param>
/// <param name="SymbolRoot">品項代號</param>
/// <param name="CurrentPosition">目前策略未平倉部位</param>
/// <param name="CurrentPrice">目前策略未平倉部位成交均價</param>
/// <param name="TradableInstruments">可交易品項</param>
/// <param name="TradableContractMonths">可交易商品到期月</param>
/// <param name="Accounts">可選帳戶</param>
/// <param name="Multiplier">策略下單乘數</param>
/// <param name="IsActivated">策略是否啟用</param>
/// <param name="Subscription">訂閱</param>
/// <param name="CurrentConditionId">目前交易條件Id</param>
/// <param name="Symbol">目前交易條件的商品代號</param>
public sealed record StrategyModel
{
    public required int Id { get; init; }
    public required string Name { get; init; }
    public required string InstrumentName { get; init; }
    public required string SymbolRoot { get; init; }
    public required int CurrentPosition { get; init; }
    public required decimal CurrentPrice { get; init; }
    /// <summary>
    /// The mapping fills this with a deferred Select, so new InstrumentModel instances are created
    /// each time it is enumerated.
    /// </summary>
    public required IEnumerable<InstrumentModel> TradableInstruments { get; init; }
    public required IEnumerable<string> TradableContractMonths { get; init; }
    public required IEnumerable<string> Accounts { get; init; }
    public required int Multiplier { get; init; }
    public required bool IsActivated { get; init; }
    public required SubscriptionResponse Subscription { get; init; }
    public required int CurrentConditionId { get; init; }
    public required string Symbol { get; init; }
    public required string AccountId { get; init; }
    public required string ContractMonth { get; init; }
    public required DateTimeOffset? ExpiryDate { get; init; }

    /// <summary>
    /// Uses a non-destructive with-copy; the original record is unchanged and every other member
    /// keeps the same reference.
    /// </summary>
    public StrategyModel WithContractMonths(IEnumerable<string> contractMonths)=> this with { TradableContractMonths = contractMonths };
}

internal static class StrategyModelMapping
{
    /// <summary>
    /// Item1 gives the account list shared by every model, Item2.ConditionSettings gives one model
    /// each in its order, and Item3 gives the expiry offset; an empty ConditionSettings yields an
    /// empty list.
    /// </summary>
    internal static IEnumerable<StrategyModel> ToModels(this (GetClientResponse, ClientSettingResponse, ClientOrderSettingsResponse) tuple)
    {
        var list = new List<StrategyModel>();
        foreach (var item in tuple.Item2.ConditionSettings)
        {
            var model = new StrategyModel
            {
                Id = item.Strategy.Id,
                Name = string.IsNullOrEmpty(item.Strategy.DisplayName) ? item.Strategy.Name : item.Strategy.DisplayName,
                SymbolRoot = item.Strategy.SymbolRoot,
                InstrumentName = item.Strategy.SymbolRootDisplayName,
                CurrentPosition = item.PositionChange == null ? 0 : item.PositionChange.CurrentPosition,
                CurrentPrice = item.PositionChange == null ? 0 : item.PositionChange.CurrentPosition == 0 ? 0 : item.PositionChange.Price,
                TradableContractMonths = item.TradableSymbolRoots.FirstOrDefault()?.ContractMonths ?? [],
                TradableInstruments = item.TradableSymbolRoots.Select(item => new InstrumentModel
                {
                    SymbolRoot = item.SymbolRoot,
                    Exchange = item.Exchange,
                    Description = item.DisplayName,
                    NearMonth = item.HotContract,
                    ContractMonths = item.ContractMonths,
                    MaxMultiplier = item.MaxMultiplier,
                }),
                Subscription = item.Subscription,
                Multiplier = item.TradingCondition == null ? 0 : item.TradingCondition.OrderMultiplier,
                Accounts = tuple.Item1.BrokerageAccounts,
                IsActivated = item.TradingCondition != null && item.TradingCondition.IsValid,
                CurrentConditionId = item.TradingCondition == null ? 0 : item.TradingCondition.Id,
                Symbol = item.TradingCondition == null ? string.Empty : item.TradingCondition.SymbolRoot,
                AccountId = item.TradingCondition == null ? string.Empty : item.TradingCondition.BranchCode + "-" + item.TradingCondition.AccountNumber,
                ContractMonth = item.TradingCondition == null ? "000000" : item.TradingCondition.ContractMonth,
                ExpiryDate = item.TradingCondition?.ActivateDateTime.AddDays(tuple.Item3.DeactivateCronJobSettings.ConditionExpiryDays),
            };
            list.Add(model);
        }

        return list;
    }
}
