using Microsoft.Extensions.DependencyInjection;

namespace Evtavik.StrategyClient.Captcha;

public static class CaptchaExtensions
{
    /// <summary>
    /// The captcha service, its options from configuration and the memory cache of its answers.
    /// </summary>
    public static IServiceCollection AddCaptcha(this IServiceCollection services)
    {
        services.AddOptions<CaptchaOptions>().BindConfiguration(CaptchaOptions.SectionName);
        services.AddMemoryCache();
        services.AddScoped<ICaptchaService, CaptchaService>();
        return services;
    }
}
