/*
 * Exposes the RSA service's public key to anonymous callers as JSON. Unlike the other endpoints,
 * it derives from Endpoint directly and answers synchronously.
 */
using Evtavik.StrategyClient.UseCases.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

[ApiController]
public sealed class GetPublicKeyEndpoint : Endpoint
{
    private readonly IRsaEncryptionService _rsaService;

    public GetPublicKeyEndpoint(IRsaEncryptionService rsaService)
    {
        _rsaService = rsaService;
    }

    [HttpGet("api/crypto/public-key")]
    [AllowAnonymous]
    [ProducesResponseType(typeof(PublicKeyResponse), 200)]
    public ActionResult<PublicKeyResponse> Get() 
        => Ok(new PublicKeyResponse { PublicKey = _rsaService.GetPublicKey() });
}

/// <summary>
/// Response body whose PublicKey carries the text returned by GetPublicKey unchanged.
/// </summary>
public sealed record PublicKeyResponse
{
    public required string PublicKey { get; init; }
}
