using Microsoft.AspNetCore.Hosting;
using Serilog;

namespace Evtavik.StrategyClient.Logging;

public static class LoggingExtensions
{
    /// <summary>
    /// Writes the site's logs through Serilog, set up from the "Serilog" section of configuration.
    /// </summary>
    public static IWebHostBuilder UseStrategyClientLogger(this IWebHostBuilder builder)
        => builder.ConfigureServices((context, _) =>
            Log.Logger = new LoggerConfiguration().ReadFrom.Configuration(context.Configuration).CreateLogger());
}
