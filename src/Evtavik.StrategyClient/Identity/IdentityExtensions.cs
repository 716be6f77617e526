using Microsoft.Extensions.DependencyInjection;

using Evtavik.StrategyClient.Domain.Common.Identity;
using Evtavik.StrategyClient.UseCases.Common;

namespace Evtavik.StrategyClient.Identity;

public static class IdentityExtensions
{
    /// <summary>
    /// The sign-in cookie, the sign-in manager, the current user and the encryption services.
    /// </summary>
    public static IServiceCollection AddEvtavikAuthentication(this IServiceCollection services)
    {
        services.AddHttpContextAccessor();
        services.AddAuthentication(EvtavikAuthenticationSchemes.EvtavikAuthentication)
            .AddCookie(EvtavikAuthenticationSchemes.EvtavikAuthentication, options =>
            {
                options.LoginPath = "/auth";
                options.AccessDeniedPath = "/accessdenied";
                // Essential, since the cookie policy asks consent on every request and drops the
                // cookies that are not.
                options.Cookie.IsEssential = true;
            });
        services.AddAuthorization();

        services.AddScoped<ISignInManager, SignInManager>();
        services.AddScoped<IEvtavikUser, EvtavikUser>();
        services.AddSingleton<IEncryptionService, AesEncryptionService>();
        services.AddSingleton<IRsaEncryptionService, RsaEncryptionService>();

        return services;
    }
}
