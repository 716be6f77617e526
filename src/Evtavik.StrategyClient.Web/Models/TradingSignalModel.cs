/*
 * Copies trading-signal API responses field for field into an immutable record, singly or as a
 * lazily mapped sequence.
 */
using Evtavik.StrategyClient.ApiServices.Contracts.Clients;

namespace Evtavik.StrategyClient.Web.Models;

public sealed record TradingSignalModel
{
    public required DateTimeOffset Time { get; init; }
    public required string StrategyName { get; init; }
    public required string StrategyDisplayName { get; init; }
    public required string Symbol { get; init; }
    public required string TradeType { get; init; }
    public required string PositionType { get; init; }
    public required int Quantity { get; init; }
    public required decimal Price { get; init; }
}

internal static class TradingSignalModelMapping
{
    internal static TradingSignalModel ToModel(this TradingSignalResponse tradingSignalResponse)
    {
        // Unlike the trading-condition mapping, both names are kept as received with no fallback
        // between them, so an empty display name stays empty.
        return new TradingSignalModel()
        {
            Time = tradingSignalResponse.Time,
            StrategyName = tradingSignalResponse.StrategyName,
            StrategyDisplayName = tradingSignalResponse.StrategyDisplayName,
            Symbol = tradingSignalResponse.Symbol,
            TradeType = tradingSignalResponse.TradeType,
            PositionType = tradingSignalResponse.PositionType,
            Quantity = tradingSignalResponse.Quantity,
            Price = tradingSignalResponse.Price,
        };
    }

    internal static IEnumerable<TradingSignalModel> ToModels(this IEnumerable<TradingSignalResponse> tradingSignalResponses)
    {
        // Select defers mapping, so the responses are read again on every iteration; call ToList
        // when the source is expensive to enumerate.
        return tradingSignalResponses.Select(ToModel);
    }
}
