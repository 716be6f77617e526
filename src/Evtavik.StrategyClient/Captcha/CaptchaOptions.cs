namespace Evtavik.StrategyClient.Captcha;

/// <summary>
/// The "Captcha" section: the answer's length and characters, the picture's size in pixels and
/// how long an answer stays valid.
/// </summary>
public sealed class CaptchaOptions
{
    public const string SectionName = "Captcha";

    public int Length { get; set; }

    public string CharacterSet { get; set; } = string.Empty;

    public int Width { get; set; }

    public int Height { get; set; }

    public int ExpirationMinutes { get; set; }
}
