using System.Security.Cryptography;
using System.Text;

using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;

using Evtavik.StrategyClient.UseCases.Common;

namespace Evtavik.StrategyClient.Identity;

/// <summary>
/// AES-GCM: the text is base64 of nonce, tag and cipher text, so a changed text fails to decrypt.
/// </summary>
internal sealed class AesEncryptionService : IEncryptionService
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    public Result<string> Encrypt(string text, byte[] key)
    {
        var plain = Encoding.UTF8.GetBytes(text);
        // Layout is nonce (12 bytes), tag (16), then cipher text as long as the plain bytes. A
        // 5-byte text gives 33 bytes, which is 44 base64 characters.
        var data = new byte[NonceSize + TagSize + plain.Length];
        // A fresh random nonce on every call, since GCM must never reuse a nonce under one key.
        RandomNumberGenerator.Fill(data.AsSpan(0, NonceSize));
        using var aes = new AesGcm(key, TagSize);
        aes.Encrypt(data.AsSpan(0, NonceSize), plain, data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize));
        return Result<string>.With(Convert.ToBase64String(data));
    }

    public Result<string> Decrypt(string text, byte[] key)
    {
        // This also ensures at least 28 bytes, so the length below is never negative.
        if (!IsEncrypted(text))
        {
            return Result<string>.Failure(Error.Invalid("The text is not encrypted."));
        }

        var data = Convert.FromBase64String(text);
        var plain = new byte[data.Length - NonceSize - TagSize];
        try
        {
            using var aes = new AesGcm(key, TagSize);
            aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
            return Result<string>.With(Encoding.UTF8.GetString(plain));
        }
        catch (CryptographicException)
        {
            return Result<string>.Failure(Error.Invalid("The text cannot be decrypted."));
        }
    }

    public bool IsEncrypted(string text)
        => text is not null
           && Convert.TryFromBase64String(text, new byte[text.Length], out var length)
           && length >= NonceSize + TagSize;
}
