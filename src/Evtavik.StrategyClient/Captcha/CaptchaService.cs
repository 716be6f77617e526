/*
 * Issues image captchas tied to a session id and checks answers against them, keeping the expected
 * text in IMemoryCache under a Captcha_ prefixed key. GenerateCaptchaImage must run before
 * VerifyCaptcha for a session: it draws random characters, caches them with an expiration from
 * CaptchaOptions and renders them as a PNG. A correct answer removes the entry so it cannot be
 * reused. A wrong answer leaves it in place until it expires, a new image replaces it or
 * ClearCaptcha removes it.
 */
using System.Security.Cryptography;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Caching.Memory;
using SkiaSharp;

namespace Evtavik.StrategyClient.Captcha;

public sealed class CaptchaService : ICaptchaService
{
    private readonly ILogger<CaptchaService> _logger;
    private readonly CaptchaOptions _options;
    /// <summary>
    /// Drives only the visual randomness, such as rotation, colours and noise positions. The
    /// characters themselves come from RandomNumberGenerator.
    /// </summary>
    private readonly Random _random = new();
    private readonly IMemoryCache _cache;

    public CaptchaService(
        ILogger<CaptchaService> logger,
        IOptions<CaptchaOptions> options,
        IMemoryCache cache)
    {
        _logger = logger;
        _options = options.Value;
        _cache = cache;
    }

    public byte[] GenerateCaptchaImage(string sessionId)
    {
        var text = GenerateRandomText();
        var cacheKey = GetCacheKey(sessionId);
        
        // Set overwrites any earlier captcha for the same session, so only the most recently
        // issued image can be answered. The expiration is counted from this call.
        _cache.Set(cacheKey, text, TimeSpan.FromMinutes(_options.ExpirationMinutes));
        
        _logger.LogDebug("Generated captcha for session {SessionId} with cache key {CacheKey}",
            sessionId, cacheKey);
        
        return GenerateImage(text);
    }

    public bool VerifyCaptcha(string sessionId, string userInput)
    {
        _logger.LogDebug("Verifying captcha for session {SessionId}, user input: '{UserInput}'",
            sessionId, userInput);

        // Blank input is rejected before the cache is read, so it never consumes or touches the
        // stored entry.
        if (string.IsNullOrWhiteSpace(userInput))
        {
            _logger.LogWarning("Captcha verification failed: empty input for session {SessionId}", sessionId);
            return false;
        }

        var cacheKey = GetCacheKey(sessionId);
        if (!_cache.TryGetValue(cacheKey, out string? storedCaptcha))
        {
            _logger.LogWarning("Captcha verification failed: no captcha found for session {SessionId} with cache key {CacheKey}", 
                sessionId, cacheKey);
            return false;
        }

        _logger.LogDebug("Comparing stored captcha with user input '{UserInput}'",
            userInput);

        // The comparison is ordinal and case-insensitive, so an answer of abc matches a stored
        // ABC. No trimming is done, so surrounding spaces make the answer fail.
        var isValid = string.Equals(storedCaptcha, userInput, StringComparison.OrdinalIgnoreCase);
        
        if (isValid)
        {
            _logger.LogDebug("Captcha verification successful for session {SessionId}", sessionId);
            _cache.Remove(cacheKey);
        }
        else
        {
            _logger.LogWarning("Captcha verification failed for session {SessionId}", sessionId);
        }

        return isValid;
    }

    public void ClearCaptcha(string sessionId)
    {
        var cacheKey = GetCacheKey(sessionId);
        _cache.Remove(cacheKey);
        _logger.LogDebug("Cleared captcha for session {SessionId}", sessionId);
    }

    private string GenerateRandomText()
    {
        // Each position is drawn independently from CharacterSet, so characters can repeat. Length
        // sets the exact text length.
        var captcha = new char[_options.Length];
        for (var i = 0; i < _options.Length; i++)
        {
            captcha[i] = _options.CharacterSet[RandomNumberGenerator.GetInt32(_options.CharacterSet.Length)];
        }
        return new string(captcha);
    }

    private byte[] GenerateImage(string text)
    {
        // Layer order matters: lines are drawn before the text so the glyphs cover them, and dots
        // are drawn after so they speckle over the glyphs.
        using var surface = SKSurface.Create(new SKImageInfo(_options.Width, _options.Height));
        var canvas = surface.Canvas;

        // 填充白色背景
        canvas.Clear(SKColors.White);

        // 添加干擾線
        DrawNoise(canvas);

        // 繪製文字
        DrawText(canvas, text);

        // 添加噪點
        DrawNoisePoints(canvas);

        using var image = surface.Snapshot();
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        return data.ToArray();
    }

    private void DrawText(SKCanvas canvas, string text)
    {
        using var font = new SKFont(
            SKTypeface.FromFamilyName("Arial", SKFontStyle.Bold),
            22,
            1,
            0
        );

        using var paint = new SKPaint
        {
            Color = SKColors.Black,
            IsAntialias = true,
            Style = SKPaintStyle.Fill
        };

        // Leaves a 10 px margin on each side and splits the rest evenly with integer division. For
        // example, Width 120 with 4 characters gives charWidth 25, so the x positions are 22, 47,
        // 72 and 97. With Height 40, y is 40/2 + 8 = 28, a baseline below the middle.
        var charWidth = (_options.Width - 20) / text.Length;
        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i].ToString();
            var x = 10 + (charWidth * i) + charWidth / 2;
            var y = _options.Height / 2 + 8;

            // Next excludes its upper bound, so the tilt ranges from -12 to 11 degrees. Save and
            // Restore confine each rotation to one character.
            var rotation = _random.Next(-12, 12);
            canvas.Save();
            canvas.RotateDegrees(rotation, x, y);
            // Channels from 0 to 99 keep the glyphs dark against the white background and the
            // lighter noise.
            paint.Color = new SKColor(
                (byte)_random.Next(0, 100),
                (byte)_random.Next(0, 100),
                (byte)_random.Next(0, 100)
            );
            canvas.DrawText(c, x, y, font, paint);
            canvas.Restore();
        }
    }

    private void DrawNoise(SKCanvas canvas)
    {
        using var paint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 1,
            IsAntialias = true
        };

        // 干擾線數量 3-5 條
        var lineCount = _random.Next(3, 6);
        for (var i = 0; i < lineCount; i++)
        {
            // Channels from 150 to 199 keep the lines lighter than the text.
            paint.Color = new SKColor(
                (byte)_random.Next(150, 200),
                (byte)_random.Next(150, 200),
                (byte)_random.Next(150, 200)
            );

            var startX = _random.Next(_options.Width);
            var startY = _random.Next(_options.Height);
            var endX = _random.Next(_options.Width);
            var endY = _random.Next(_options.Height);

            canvas.DrawLine(startX, startY, endX, endY, paint);
        }
    }

    private void DrawNoisePoints(SKCanvas canvas)
    {
        using var paint = new SKPaint
        {
            Style = SKPaintStyle.Fill
        };

        // 噪點數量 20-40 個
        var pointsCount = _random.Next(20, 41);
        for (var i = 0; i < pointsCount; i++)
        {
            // Channels from 100 to 199 are used here. Each dot is a radius-1 circle at a random
            // pixel, with 20 to 40 dots in all because Next excludes 41.
            paint.Color = new SKColor(
                (byte)_random.Next(100, 200),
                (byte)_random.Next(100, 200),
                (byte)_random.Next(100, 200)
            );

            var x = _random.Next(_options.Width);
            var y = _random.Next(_options.Height);
            canvas.DrawCircle(x, y, 1, paint);
        }
    }

    /// <summary>
    /// The prefix keeps captcha entries apart from any other data stored in the same IMemoryCache.
    /// </summary>
    private static string GetCacheKey(string sessionId) => $"Captcha_{sessionId}";
}
