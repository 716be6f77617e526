namespace Evtavik.StrategyClient.UseCases.Common;

/// <summary>
/// 訂單倍數提供者
/// </summary>
internal sealed class OrderMultiplierProvider : IOrderMultiplierProvider
{
    /// <summary>
    /// 取得或設置最大值
    /// </summary>
    public int Maximum { get; set; }

    /// <summary>
    /// 取得或設置最小值
    /// </summary>
    public int Minimum { get; set; }
}
