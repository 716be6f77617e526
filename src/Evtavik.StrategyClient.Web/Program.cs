/*
 * Builds and runs the web host by registering logging, authentication, API, captcha, session,
 * page, middleware, controller, cookie, data protection and CORS services, then building the app
 * and wiring the request pipeline. Development shows the developer exception page, while other
 * environments send unhandled exceptions to /error and add HSTS. The custom client IP, security
 * header and encoding middleware run first, session is set up before routing, and the trust
 * authorization middleware sits between routing and authentication.
 */
using Evtavik.StrategyClient.ApiServices;
using Evtavik.StrategyClient.Captcha;
using Evtavik.StrategyClient.Identity;
using Evtavik.StrategyClient.Logging;
using Evtavik.StrategyClient.Web.Endpoints;
using Evtavik.StrategyClient.Web.Middlewares;
using Evtavik.StrategyClient.Web.Pages;
using Microsoft.AspNetCore.DataProtection;
using Serilog;
using System.Reflection;

namespace Evtavik.StrategyClient.Web;

/// <summary>
/// The entry point of this program
/// </summary>
internal class Program
{
    private static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        builder.Services.AddSerilog();
        builder.WebHost.UseStrategyClientLogger();

        builder.Services.AddEvtavikAuthentication();

        // api service
        builder.Services.AddApiServices();

        // captcha service
        builder.Services.AddCaptcha();

        // configure session with expiration time 10 minutes
        builder.Services.AddDistributedMemoryCache();
        builder.Services.AddSession(options =>
        {
            // Sessions end after ten minutes without a request, and the cookie is marked essential
            // so it is still written while consent is pending.
            options.IdleTimeout = TimeSpan.FromMinutes(10);
            options.Cookie.HttpOnly = true;
            options.Cookie.IsEssential = true;
            options.Cookie.SecurePolicy = CookieSecurePolicy.SameAsRequest;
        });

        // configure pages
        builder.Services.AddPages();

        // configure middleware
        builder.Services.AddMiddlewares();

        // configure controller
        builder.Services.AddControllers(options => { });

        // configure cookie policy
        builder.Services.Configure<Microsoft.AspNetCore.Builder.CookiePolicyOptions>(options =>
        {
            // Consent is treated as needed for every request, so only cookies marked essential are
            // written until the user consents.
            options.CheckConsentNeeded = context => true;
            options.MinimumSameSitePolicy = SameSiteMode.None;
            options.Secure = CookieSecurePolicy.None;
        });

        // configure data protection
        var dataProtectionBuilder = builder.Services.AddDataProtection()
            .PersistKeysToFileSystem(new DirectoryInfo(builder.Environment.ContentRootPath));

        // set application discriminator to be unique across different applications
        _ = dataProtectionBuilder.SetApplicationName(Assembly.GetExecutingAssembly().GetName().Name ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "Evtavik.StrategyClient.Web");

        builder.Services.AddCors(options =>
        {
            options.AddPolicy("AllowAll", policy =>
            {
                _ = policy.AllowAnyHeader()
                    .WithMethods("GET", "POST")
                    .WithOrigins("http://localhost:8080", "https://test.portal.example", "https://portal.example");
            });
        });

        var app = builder.Build();

        // Configure the HTTP request pipeline.
        if (app.Environment.IsDevelopment())
        {
            _ = app.UseDeveloperExceptionPage();
        }
        else
        {
            // Outside development, unhandled exceptions re-execute the /error page, where
            // ErrorViewModel reads the exception message.
            _ = app.UseExceptionHandler("/error");
            _ = app.UseHsts();
        }


        _ = app.UseClientIpMiddleware();
        _ = app.UseSecurityHeadersMiddleware();
        _ = app.UseEncodingMiddleware();

        _ = app.UseStaticFiles();
        _ = app.UseCors("AllowAll");
        _ = app.UseCookiePolicy();
        _ = app.UseSession();

        _ = app.UseRouting();
        _ = app.UseTrustAuthorizationMiddleware();

        // Authentication must come before authorization so the user is known when policies are
        // checked.
        _ = app.UseAuthentication();
        _ = app.UseLoggingRequestMiddleware();
        _ = app.UseAuthorization();

        _ = app.UseFetchClientTokenMiddleware();

        // Every Razor page requires an authorized user unless it is marked AllowAnonymous, as the
        // Authorize and Error pages are.
        _ = app.MapRazorPages().RequireAuthorization();
        _ = app.MapEndpoints();

        await app.RunAsync();
    }
}
