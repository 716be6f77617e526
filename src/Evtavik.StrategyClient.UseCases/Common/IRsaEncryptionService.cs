namespace Evtavik.StrategyClient.UseCases.Common;

/// <summary>
/// RSA 加密服務
/// </summary>
public interface IRsaEncryptionService
{
    /// <summary>
    /// 取得公鑰 (PEM)
    /// </summary>
    string GetPublicKey();
}
