/*
 * Exercises the AES and captcha services directly, without the site.
 */
using Evtavik.StrategyClient.Captcha;
using Evtavik.StrategyClient.Identity;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace Evtavik.StrategyClient.Tests;

public sealed class SecurityTests
{
    [Fact]
    public void Aes_round_trips_and_refuses_a_changed_text()
    {
        var aes = new AesEncryptionService();
        var encrypted = aes.Encrypt("{\"IdAccounts\":\"A1\"}", EvtavikEncryptKey.Key).Value;

        Assert.Equal("{\"IdAccounts\":\"A1\"}", aes.Decrypt(encrypted, EvtavikEncryptKey.Key).Value);

        // The character at index 20 is always changed: 'A' becomes 'B', and anything else becomes
        // 'A'. The altered text must then fail to decrypt.
        var changed = encrypted[..20] + (encrypted[20] == 'A' ? 'B' : 'A') + encrypted[21..];
        Assert.True(aes.Decrypt(changed, EvtavikEncryptKey.Key).IsFailure);
        Assert.True(aes.Decrypt("not encrypted", EvtavikEncryptKey.Key).IsFailure);
    }

    [Fact]
    public void Captcha_passes_once_ignores_case_and_refuses_blank_input()
    {
        var captcha = new CaptchaService(
            NullLogger<CaptchaService>.Instance,
            Options.Create(new CaptchaOptions { Length = 4, CharacterSet = "k", Width = 120, Height = 40, ExpirationMinutes = 5 }),
            new MemoryCache(new MemoryCacheOptions()));

        Assert.NotEmpty(captcha.GenerateCaptchaImage("session"));
        // A blank guess and a guess under another key fail without using up this key's captcha,
        // since the right answer still passes after them. Once it has passed, it does not pass
        // again.
        Assert.False(captcha.VerifyCaptcha("session", " "));
        Assert.False(captcha.VerifyCaptcha("other", "KKKK"));
        Assert.True(captcha.VerifyCaptcha("session", "KKKK"));
        Assert.False(captcha.VerifyCaptcha("session", "kkkk"));
    }
}
