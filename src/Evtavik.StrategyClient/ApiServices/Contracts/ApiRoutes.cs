/*
 * Collects the relative request paths for the strategy API as compile-time constants, grouped by
 * area. Paths carry no leading slash, and parts in braces stay literal placeholders for callers to
 * fill.
 */
namespace Evtavik.StrategyClient.ApiServices.Contracts;

public static class ApiRoutes
{
    public static class Auth
    {
        public const string Login = "api/kgicli/sso/login";
        public const string GetToken = "api/kgicli/sso/check";
        public const string GetTrustSequence = "api/kgicli/sso/get";
    }

    public static class Instruments
    {
        private const string InstrumentsBase = "api/instruments";

        /// <summary>
        /// Doubled braces in the interpolated constant yield literal braces, so the value is
        /// api/instruments/{symbolRoot}/info.
        /// </summary>
        public const string Info = $"{InstrumentsBase}/{{symbolRoot}}/info";
    }

    public static class Clients
    {
        private const string ClientsBase = "api/client";

        /// <summary>
        /// Get and Update are the same string, so only the request method tells them apart.
        /// </summary>
        public const string Get = $"{ClientsBase}";
        public const string Update = $"{ClientsBase}";
        public const string ListSettings = $"{ClientsBase}/settings";
        public const string ListStrategies = $"{ClientsBase}/strategies";
        public const string ListOrderLogs = $"{ClientsBase}/orderLogs";
        public const string ListTradingSignals = $"{ClientsBase}/tradingSignals";
        /// <summary>
        /// Sits outside ClientsBase, at api/clientOrderSettings rather than under api/client/.
        /// </summary>
        public const string GetOrderSettings = $"api/clientOrderSettings";
    }

    public static class Logs
    {
        public const string Create = $"api/logs";
    }

    public static class TradingConditions
    {
        private const string TradingConditionsBase = $"api/client/tradingConditions";

        public const string List = $"{TradingConditionsBase}";
        public const string Create = $"{TradingConditionsBase}";
        public const string Delete = $"{TradingConditionsBase}/{{conditionId}}";
    }
}
