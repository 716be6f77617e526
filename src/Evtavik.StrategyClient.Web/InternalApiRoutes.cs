/// <summary>
/// Holds the internal API's route templates as constants, grouped by resource, for endpoints to use
/// in their HTTP method attributes. Braces such as {id} mark route parameters.
/// </summary>
internal static class InternalApiRoutes
{
    internal const string Authorize = "authorize";
    internal const string Captcha = "api/captcha";

    internal static class Instruments
    {
        internal const string Info = "api/instruments/{symbolRoot}";
    }

    internal static class Crypto
    {
        internal const string PublicKey = "api/crypto/public-key";
    }

    internal static class Logs
    {
        internal const string Create = "api/logs";
    }
    
    internal static class TradingConditions
    {
        internal const string Delete = "api/tradingConditions/{id}";
        internal const string Create = "api/tradingConditions";
        /// <summary>
        /// BulkCreate and BulkDelete share one path; the POST and DELETE attributes on their
        /// endpoints keep them apart.
        /// </summary>
        internal const string BulkCreate = "api/tradingConditions/bulk";
        internal const string BulkDelete = "api/tradingConditions/bulk";
    }
}
