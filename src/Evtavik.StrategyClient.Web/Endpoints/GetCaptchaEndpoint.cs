/*
 * Serves a captcha PNG bound to the caller's session. The session is loaded and written to so that
 * its id is kept, then the captcha service renders an image for that id. Any exception becomes a
 * bare 500 response.
 */
using Evtavik.StrategyClient.Captcha;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

public sealed class GetCaptchaEndpoint : AsyncEndpoint.WithoutRequest.WithActionResult
{
    private readonly ILogger<GetCaptchaEndpoint> _logger;
    private readonly ICaptchaService             _captchaService;

    public GetCaptchaEndpoint(
        ILogger<GetCaptchaEndpoint> _logger,
        ICaptchaService _captchaService)
    {
        this._logger        = _logger;
        this._captchaService = _captchaService;
    }

    [HttpGet("api/captcha")]
    [AllowAnonymous]
    [ProducesResponseType(typeof(FileContentResult), 200)]
    public override async Task<ActionResult> HandleAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            await HttpContext.Session.LoadAsync(cancellationToken);

            // 確保這個 session 被初始化了
            HttpContext.Session.SetString("CaptchaInit", DateTime.UtcNow.ToString());

            // ASP.NET Core keeps a new session, and issues its cookie, only once something is
            // written to it. Without the write above, this id would not come back on the next
            // request.
            var sessionId = HttpContext.Session.Id;
            _logger.LogDebug("Generating captcha for session {SessionId}", sessionId);

            var imageBytes = _captchaService.GenerateCaptchaImage(sessionId);

            return File(imageBytes, "image/png");

        }
        catch (Exception ex)
        {
            // The exception is only logged; no error detail reaches the client.
            _logger.LogError(ex, "Error generating captcha");
            return StatusCode(500);
        }
    }
}
