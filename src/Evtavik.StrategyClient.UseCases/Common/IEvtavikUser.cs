using Evtavik.StrategyClient.Domain;

namespace Evtavik.StrategyClient.UseCases.Common;

/// <summary>
/// Evtavik 使用者介面
/// </summary>
public interface IEvtavikUser
{
    /// <summary>
    /// 取得用戶帳號
    /// </summary>
    /// <value>
    /// 用戶帳號
    /// </value>
    string Account { get; }

    /// <summary>
    /// 取得存取權杖
    /// </summary>
    /// <value>
    /// 存取權杖
    /// </value>
    string AccessToken { get; }

    /// <summary>
    /// 取得可信序列
    /// </summary>
    /// <value>
    /// 可信序列
    /// </value>
    string TrustSequence { get; }

    /// <summary>
    /// 取得是否已驗證
    /// </summary>
    /// <value>
    /// 是否已驗證
    /// </value>
    bool IsAuthenticated { get; }

    /// <summary>
    /// 取得IP 位址
    /// </summary>
    /// <value>
    /// IP 位址
    /// </value>
    string IpAddress { get; }

    /// <summary>
    /// 取得來源
    /// </summary>
    /// <value>
    /// 來源
    /// </value>
    EvtavikOrigin Origin { get; }
}
