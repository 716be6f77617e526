/*
 * Holds one order log entry for display and maps order log API responses into it. The mapping
 * copies each response field onto a differently named model property, and the sequence overload
 * applies the same mapping to each element.
 */
using Evtavik.StrategyClient.ApiServices.Contracts;

namespace Evtavik.StrategyClient.Web.Models;

/// <summary>
/// 下單記錄
/// </summary>
/// <param name="Time">時間</param>
/// <param name="AccountId">帳號</param>
/// <param name="Symbol">品項</param>
/// <param name="StrategyName">策略名稱</param>
/// <param name="TradeType">買賣別</param>
/// <param name="Price">成交價</param>
/// <param name="Quantity">成交/委託量</param>
/// <param name="Status">狀態</param>
/// <param name="AdditionalMessage">附加訊息</param>
public sealed record OrderLogModel
{
    public required DateTimeOffset Time { get; init; }
    public required string AccountId { get; init; }
    public required string Symbol { get; init; }
    public required string StrategyName { get; init; }
    public required string TradeType { get; init; }
    public required string Price { get; init; }
    /// <summary>
    /// Quantity is the only member that is not required, so an initializer that omits it leaves it
    /// at 0.
    /// </summary>
    public int Quantity { get; init; }
    public required string Status { get; init; }
    public required string AdditionalMessage { get; init; }
}

internal static class OrderLogModelMapping
{
    /// <summary>
    /// Renames fields one to one: OrderDateTime becomes Time, BrokerageAccount becomes AccountId,
    /// StrategyDisplayName becomes StrategyName, and ErrorMessage becomes AdditionalMessage; Price
    /// stays a string.
    /// </summary>
    internal static OrderLogModel ToModel(this OrderLogResponse response) => new()
    {
        Time = response.OrderDateTime,
        AccountId = response.BrokerageAccount,
        StrategyName = response.StrategyDisplayName,
        Symbol = response.Symbol,
        TradeType = response.BuySell,
        Price = response.OrderPrice,
        Quantity = response.OrderQty,
        Status = response.Status,
        AdditionalMessage = response.ErrorMessage,
    };

    /// <summary>
    /// The mapping is deferred through Select, so each enumeration of the result maps the responses
    /// again and creates new model instances.
    /// </summary>
    internal static IEnumerable<OrderLogModel> ToModels(this IEnumerable<OrderLogResponse> responses) => responses.Select(ToModel);
}
