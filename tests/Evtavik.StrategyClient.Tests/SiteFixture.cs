/*
 * Hosts the back-end application on Kestrel at a loopback port chosen by the operating system. It
 * then builds the web site in memory with its API addresses pointed at that port, so the site's
 * calls cross a real socket. The constructor must start the back end before building the site,
 * because the site's configuration needs an address that exists only once the server listens.
 * Tests take a client from Client or SignedInClientAsync and read decoded HTML through HtmlAsync.
 * xUnit shares one instance across the SiteFixture collection and disposes it once.
 */
using System.Net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SiteProgram = Evtavik.StrategyClient.Web.Program;

namespace Evtavik.StrategyClient.Tests;

/// <summary>
/// The stand-in back end on a loopback port, and the site pointed at it as appsettings points it.
/// </summary>
public sealed class SiteFixture : IDisposable
{
    /// <summary>
    /// The identity number sent as idaccounts in every portal form; pages are expected to echo it
    /// back as the user id.
    /// </summary>
    public const string IdNumber = "A123456789";

    private readonly WebApplicationFactory<Program> _backEnd = new();

    public SiteFixture()
    {
        // Port 0 lets the operating system pick a free port, so the address must be read back
        // after starting.
        _backEnd.UseKestrel(options => options.Listen(IPAddress.Loopback, 0));
        _backEnd.StartServer();
        // Kestrel reports the bound address only after StartServer; the first reported address is
        // taken and a slash appended to it.
        BackEndAddress = _backEnd.Services.GetRequiredService<IServer>()
            .Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";
        // Must follow the BackEndAddress assignment, since CreateSite reads that property for the
        // fallback address.
        Site = CreateSite(BackEndAddress);
    }

    public string BackEndAddress { get; }

    internal WebApplicationFactory<SiteProgram> Site { get; }

    internal BackEnd BackEnd => _backEnd.Services.GetRequiredService<BackEnd>();

    /// <summary>
    /// Formats the date daysAgo days before today as yyyy-MM-dd, the form the trading page takes in
    /// its start and end query values.
    /// </summary>
    public static string Today(int daysAgo = 0) => DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd");

    /// <summary>
    /// The site with its base address at baseAddress and its fallback at the stand-in; captcha
    /// answers are all 7s.
    /// </summary>
    internal WebApplicationFactory<SiteProgram> CreateSite(string baseAddress) =>
        new WebApplicationFactory<SiteProgram>().WithWebHostBuilder(builder =>
            builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["ApiService:BaseAddress"] = baseAddress,
                ["ApiService:FallbackAddress"] = BackEndAddress,
                ["Captcha:CharacterSet"] = "7"
            })));

    /// <summary>
    /// Redirects are not followed, so tests can assert on status codes and Location headers
    /// themselves.
    /// </summary>
    public HttpClient Client() => Site.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    public static FormUrlEncodedContent PortalForm(string origin = "U", string trustSequence = "seq") => new(new Dictionary<string, string>
    {
        ["idaccounts"] = IdNumber,
        ["orign"] = origin,
        ["orgserver"] = "server",
        ["trust_seq"] = trustSequence,
        ["orgclient"] = "10.0.0.1",
        ["applytype"] = "FO",
        ["apver"] = "J1"
    });

    /// <summary>
    /// A browser signed in through the portal form.
    /// </summary>
    public async Task<HttpClient> SignedInClientAsync()
    {
        var client = Client();
        var response = await client.PostAsync("/authorize", PortalForm());
        // A redirect into /trading confirms the sign-in; the same client is returned so later
        // requests carry the cookies the sign-in set.
        Assert.StartsWith("/trading", response.Headers.Location!.OriginalString);
        return client;
    }

    /// <summary>
    /// HTML entities are decoded so assertions can match Chinese text and quotes as written.
    /// </summary>
    public static async Task<string> HtmlAsync(HttpResponseMessage response) =>
        WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());

    public void Dispose()
    {
        // The site is disposed before the back end it calls.
        Site.Dispose();
        _backEnd.Dispose();
    }
}

/// <summary>
/// Test classes marked with this collection name share one SiteFixture and do not run in parallel
/// with each other.
/// </summary>
[CollectionDefinition(nameof(SiteFixture))]
public sealed class SiteCollection : ICollectionFixture<SiteFixture>
{
}
