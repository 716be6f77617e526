/*
 * For unauthenticated users, copies the token from the Authorization header into Items["JwtToken"]
 * before continuing.
 */
using Evtavik.StrategyClient.UseCases.Common;

namespace Evtavik.StrategyClient.Web.Middlewares;

internal sealed class FetchClientTokenMiddleware : IMiddleware
{
    private IEvtavikUser _evtavikUser;

    public FetchClientTokenMiddleware(IEvtavikUser _evtavikUser)
    {
        this._evtavikUser = _evtavikUser;
    }

    public Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        if (_evtavikUser.IsAuthenticated == false)
        {
            string authorizationHeader = context.Request.Headers["Authorization"].ToString();
            // Takes the second space-separated part: "Bearer abc" gives "abc"; a header with no
            // space, or with a double space, gives empty.
            string jwtToken = string.IsNullOrEmpty(authorizationHeader) ? string.Empty : authorizationHeader.Split(" ").ElementAtOrDefault(1) ?? string.Empty;
            context.Items["JwtToken"] = jwtToken;
        }

        return next(context);
    }
}
