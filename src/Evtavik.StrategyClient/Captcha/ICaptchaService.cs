/*
 * Per-session captcha: generate an image, verify input, then clear it.
 */
namespace Evtavik.StrategyClient.Captcha;

public interface ICaptchaService
{
    byte[] GenerateCaptchaImage(string sessionId);

    bool VerifyCaptcha(string sessionId, string userInput);

    void ClearCaptcha(string sessionId);
}
