namespace Evtavik.StrategyClient.UseCases.Common;

/// <summary>
/// 訂單倍數提供者
/// </summary>
public interface IOrderMultiplierProvider
{
    /// <summary>
    /// 取得或設置最大值
    /// </summary>
    int Maximum { get; set; }

    /// <summary>
    /// 取得或設置最小值
    /// </summary>
    int Minimum { get; set; }
}
