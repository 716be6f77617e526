using FuturesAI.SharedKernel.Monads;

namespace Evtavik.StrategyClient.UseCases.Common;

/// <summary>
/// 加密服務
/// </summary>
public interface IEncryptionService
{
    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="text">
    /// 文字
    /// </param>
    /// <param name="key">
    /// 密鑰
    /// </param>
    /// <returns>
    /// 加密後的文字
    /// </returns>
    Result<string> Encrypt(string text, byte[] key);

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="text">
    /// 文字
    /// </param>
    /// <param name="key">
    /// 密鑰
    /// </param>
    /// <returns>
    /// 解密後的文字
    /// </returns>
    Result<string> Decrypt(string text, byte[] key);

    /// <summary>
    /// 判斷是否已加密
    /// </summary>
    /// <param name="text">
    /// 文字
    /// </param>
    /// <returns>
    /// 是否已加密
    /// </returns>
    bool IsEncrypted(string text);
}
