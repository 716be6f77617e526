using System.Security.Cryptography;

using Evtavik.StrategyClient.UseCases.Common;

namespace Evtavik.StrategyClient.Identity;

/// <summary>
/// One RSA key pair for the life of the site; the page's script encrypts with its public key.
/// </summary>
internal sealed class RsaEncryptionService : IRsaEncryptionService
{
    private readonly RSA _rsa = RSA.Create(2048);

    public string GetPublicKey() => _rsa.ExportSubjectPublicKeyInfoPem();
}
