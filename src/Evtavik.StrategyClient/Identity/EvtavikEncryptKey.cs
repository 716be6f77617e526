using System.Security.Cryptography;

namespace Evtavik.StrategyClient.Identity;

/// <summary>
/// The AES key of the desktop sign-in, which AuthorizeEndpoint encrypts with and the Authorize
/// page decrypts with. Both run in this site, so the key is made anew each time the site starts.
/// </summary>
public static class EvtavikEncryptKey
{
    public static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);
}
