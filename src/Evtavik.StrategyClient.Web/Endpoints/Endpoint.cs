/*
 * Base controller that turns domain Error values into problem-details responses for the endpoints
 * derived from it.
 */
using FuturesAI.SharedKernel;
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

[ApiController]
[Produces("application/json")]
public abstract class Endpoint : ControllerBase
{
    /// <summary>
    /// Prefers the first error of type Invalid, otherwise takes the first error of any type; an
    /// empty sequence makes First throw.
    /// </summary>
    protected virtual ActionResult HandleFailure(IEnumerable<Error> errors)
    {
        var error = errors.Any(error => error.Type == ErrorType.Invalid)
                        ? errors.First(error => error.Type == ErrorType.Invalid)
                        : errors.First();
        return HandleFailure(error);
    }

    /// <summary>
    /// Message becomes the detail, Code the title and RfcUrl the type, with the status code taken
    /// from StatusCode().
    /// </summary>
    protected virtual ActionResult HandleFailure(Error error) =>
        Problem(error.Message, null,
                error.StatusCode(),
                error.Code,
                error.RfcUrl());
}
