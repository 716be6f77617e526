// Stand-in for the strategy back end, which is not part of this project. It serves only the routes
// that the site's ApiService calls, from data.json beside it, and keeps its state in memory. Its
// sign-in is a plain rule in place of the broker's: a known id number with any trust sequence
// gets a token.
using System.Collections.Concurrent;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(_ => BackEnd.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
var app = builder.Build();

app.MapPost("api/kgicli/sso/login", (LoginRequest request, BackEnd backEnd) =>
{
    var client = backEnd.Data.Clients.FirstOrDefault(c => c.IdNumber == request.Account);
    return client is null || client.Password != request.Password
        ? Errors.Problem(401, "Unauthorized", "帳號或密碼錯誤")
        : Results.Json(new { trustSequence = Guid.NewGuid().ToString("N"), originServer = "StrategyBackEnd", origin = "U" });
});

app.MapPost("api/kgicli/sso/check", (TokenRequest request, BackEnd backEnd) =>
{
    var client = backEnd.Data.Clients.FirstOrDefault(c => c.IdNumber == request.IdNumber);
    if (client is null || string.IsNullOrEmpty(request.TrustSequence))
    {
        return Errors.Problem(401, "Unauthorized", "Unknown id number or empty trust sequence");
    }
    var token = Guid.NewGuid().ToString("N");
    backEnd.Tokens[token] = client;
    return Results.Json(new { token });
});

app.MapGet("api/instruments/{symbolRoot}/info", (string symbolRoot, BackEnd backEnd) =>
    backEnd.Data.Instruments.FirstOrDefault(i => i.SymbolRoot == symbolRoot) is { } instrument
        ? Results.Json(new { instrument.SymbolRoot, instrument.Exchange, instrument.DisplayName, instrument.ContractMonths, instrument.LastTradeDates })
        : Errors.Problem(404, "Not Found", $"Unknown symbol root: {symbolRoot}"));

app.MapPost("api/logs", (LogRequest request, BackEnd backEnd) =>
{
    backEnd.Logs.Add(request.Message);
    Console.WriteLine($"Client log: {request.Message}");
    return Results.NoContent();
});

app.MapGet("api/clientOrderSettings", (BackEnd backEnd) => Results.Json(backEnd.Data.OrderSettings))
    .AddEndpointFilter(Errors.Authenticate);

var client = app.MapGroup("api/client").AddEndpointFilter(Errors.Authenticate);

client.MapGet("", (HttpContext context) => Results.Json(BackEnd.Me(context).ToResponse()));

client.MapPatch("", (UpdateClientRequest request, HttpContext context) =>
{
    var me = BackEnd.Me(context);
    me.LineNotifyToken = request.LineNotifyToken;
    return Results.Json(me.ToResponse());
});

client.MapGet("settings", (HttpContext context, BackEnd backEnd) =>
{
    var me = BackEnd.Me(context);
    return Results.Json(new
    {
        conditionSettings = backEnd.SubscribedStrategies(me).Select(s => new
        {
            strategy = s.Strategy,
            positionChange = backEnd.PositionOf(s.Strategy.Id),
            tradingCondition = backEnd.Conditions.FirstOrDefault(c => c.IdNumber == me.IdNumber && c.StrategyId == s.Strategy.Id && c.Valid),
            tradableSymbolRoots = backEnd.Data.Instruments.Where(i => s.Strategy.TradableSymbolRoots.Contains(i.SymbolRoot)),
            subscription = s.Subscription
        }),
        tradingPermission = me.TradingPermission
    });
});

client.MapGet("strategies", (HttpContext context, BackEnd backEnd) => Results.Json(
    backEnd.SubscribedStrategies(BackEnd.Me(context)).Select(s => new { strategy = s.Strategy, positionChange = backEnd.PositionOf(s.Strategy.Id) })));

client.MapGet("tradingConditions", (HttpContext context, BackEnd backEnd) =>
{
    var me = BackEnd.Me(context);
    var valid = bool.TryParse(context.Request.Query["valid"], out var v) ? v : (bool?)null;
    return Errors.InRange(context.Request, (start, end) => backEnd.Conditions.Where(c => c.IdNumber == me.IdNumber
        && Within(c.ActivateDatetime, start, end) && (valid is null || c.Valid == valid)));
});

client.MapPost("tradingConditions", (CreateConditionRequest request, HttpContext context, BackEnd backEnd) =>
{
    var me = BackEnd.Me(context);
    var settings = backEnd.Data.OrderSettings;
    if (!backEnd.SubscribedStrategies(me).Any(s => s.Strategy.Id == request.StrategyId))
    {
        return Errors.Problem(400, "Bad Request", $"Strategy {request.StrategyId} is not subscribed");
    }
    if (!me.BrokerageAccounts.Contains(request.BrokerageAccount))
    {
        return Errors.Problem(400, "Bad Request", $"Unknown brokerage account: {request.BrokerageAccount}");
    }
    if (request.OrderMultiplier < settings.MinOrderMultiplier || request.OrderMultiplier > settings.MaxOrderMultiplier)
    {
        return Errors.Problem(400, "Bad Request",
            $"Order multiplier must lie within {settings.MinOrderMultiplier} and {settings.MaxOrderMultiplier}");
    }
    return Results.Json(backEnd.AddCondition(me.IdNumber, request, DateTimeOffset.Now));
});

client.MapDelete("tradingConditions/{id:int}", (int id, HttpContext context, BackEnd backEnd) =>
{
    var me = BackEnd.Me(context);
    var condition = backEnd.Conditions.FirstOrDefault(c => c.Id == id && c.IdNumber == me.IdNumber);
    if (condition is null)
    {
        return Errors.Problem(404, "Not Found", $"Unknown trading condition: {id}");
    }
    condition.End(DateTimeOffset.Now);
    return Results.Json(condition);
});

client.MapGet("tradingSignals", (HttpContext context, BackEnd backEnd) =>
{
    var strategies = backEnd.SubscribedStrategies(BackEnd.Me(context)).Select(s => s.Strategy).ToList();
    return Errors.InRange(context.Request, (start, end) =>
        from signal in backEnd.Data.Signals
        join strategy in strategies on signal.StrategyId equals strategy.Id
        let time = BackEnd.At(signal.DaysAgo, signal.Time)
        where Within(time, start, end)
        select new
        {
            signal.StrategyId, strategyName = strategy.Name, strategyDisplayName = strategy.DisplayName, signal.Symbol,
            signal.Price, datetime = time, receiveDatetime = time.AddSeconds(1), signal.Qty, signal.Bs, signal.PositionType
        });
});

client.MapGet("orderLogs", (HttpContext context, BackEnd backEnd) =>
{
    var me = BackEnd.Me(context);
    return Errors.InRange(context.Request, (start, end) =>
        from log in backEnd.Data.OrderLogs
        join strategy in backEnd.Data.Strategies on log.StrategyId equals strategy.Id
        let time = BackEnd.At(log.DaysAgo, log.Time)
        where me.BrokerageAccounts.Contains(log.BrokerageAccount) && Within(time, start, end)
        select new
        {
            log.TradingConditionId, log.StrategyId, strategyName = strategy.Name, strategyDisplayName = strategy.DisplayName,
            log.OrderSerialNumber, log.BrokerageAccount, log.Symbol, log.SymbolChineseName, log.BuySell, log.OrderPrice,
            log.PositionType, log.OrderType, log.ContractMonth, orderDatetime = time, recordDatetime = time.AddSeconds(1),
            log.Status, log.ErrorMessage, log.OrderQty
        });
});

app.Run();

static bool Within(DateTimeOffset time, DateOnly start, DateOnly end)
    => DateOnly.FromDateTime(time.LocalDateTime) is var day && day >= start && day <= end;

internal static class Errors
{
    /// <summary>
    /// The ErrorResponse shape that ApiService reads: type, title, status, detail, traceId.
    /// </summary>
    internal static IResult Problem(int status, string title, string detail) => Results.Json(
        new { type = $"https://httpstatuses.io/{status}", title, status, detail, traceId = Guid.NewGuid().ToString("N") },
        statusCode: status);

    internal static async ValueTask<object?> Authenticate(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        var header = context.HttpContext.Request.Headers.Authorization.ToString();
        var backEnd = context.HttpContext.RequestServices.GetRequiredService<BackEnd>();
        if (!header.StartsWith("Bearer ") || !backEnd.Tokens.TryGetValue(header["Bearer ".Length..], out var client))
        {
            return Problem(401, "Unauthorized", "A valid bearer token is required");
        }
        context.HttpContext.Items[nameof(Client)] = client;
        return await next(context);
    }

    /// <summary>
    /// Answers the list for the range of datetime[gte] and datetime[lte]; a range that is missing
    /// or whose start lies after its end is 400.
    /// </summary>
    internal static IResult InRange<T>(HttpRequest request, Func<DateOnly, DateOnly, IEnumerable<T>> list)
        => DateOnly.TryParse(request.Query["datetime[gte]"], out var start)
           && DateOnly.TryParse(request.Query["datetime[lte]"], out var end)
           && start <= end
            ? Results.Json(list(start, end))
            : Problem(400, "Bad Request", "The range must have a start that does not lie after its end");
}

internal sealed class BackEnd
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private int _nextConditionId;

    public required Data Data { get; init; }
    public ConcurrentDictionary<string, Client> Tokens { get; } = [];
    public List<Condition> Conditions { get; } = [];
    public List<string> Logs { get; } = [];

    public static BackEnd Load(string path)
    {
        var backEnd = new BackEnd { Data = JsonSerializer.Deserialize<Data>(File.ReadAllText(path), JsonOptions)! };
        foreach (var seed in backEnd.Data.TradingConditions)
        {
            var condition = backEnd.AddCondition(seed.IdNumber, seed, At(seed.DaysAgo, TimeSpan.FromHours(9)));
            if (!seed.Valid)
            {
                condition.End(condition.ActivateDatetime.AddHours(4));
            }
        }
        return backEnd;
    }

    public static Client Me(HttpContext context) => (Client)context.Items[nameof(Client)]!;

    /// <summary>
    /// A time that many days before today, so the data stays recent.
    /// </summary>
    public static DateTimeOffset At(int daysAgo, TimeSpan time) => new DateTimeOffset(DateTime.Today.AddDays(-daysAgo)).Add(time);

    public IEnumerable<(Strategy Strategy, Subscription Subscription)> SubscribedStrategies(Client client) =>
        from subscription in Data.Subscriptions
        where subscription.IdNumber == client.IdNumber
        join strategy in Data.Strategies on subscription.StrategyId equals strategy.Id
        select (strategy, subscription);

    public object? PositionOf(int strategyId) => Data.Positions.Where(p => p.StrategyId == strategyId)
        .Select(p => new { p.Symbol, p.PreviousPosition, p.CurrentPosition, p.Price, dateTime = At(p.DaysAgo, TimeSpan.FromHours(10)) })
        .FirstOrDefault();

    /// <summary>
    /// Stores a valid condition and ends the strategy's earlier valid one.
    /// </summary>
    public Condition AddCondition(string idNumber, CreateConditionRequest request, DateTimeOffset now)
    {
        lock (Conditions)
        {
            foreach (var earlier in Conditions.Where(c => c.IdNumber == idNumber && c.StrategyId == request.StrategyId && c.Valid))
            {
                earlier.End(now);
            }
            var strategy = Data.Strategies.First(s => s.Id == request.StrategyId);
            var account = request.BrokerageAccount.Split('-', 2);
            var condition = new Condition
            {
                Id = ++_nextConditionId, StrategyId = strategy.Id, StrategyName = strategy.Name,
                StrategyDisplayName = strategy.DisplayName, IdNumber = idNumber, BranchCode = account[0],
                AccountNumber = account.ElementAtOrDefault(1) ?? string.Empty, IpAddress = request.IpAddress ?? string.Empty,
                ActivateDatetime = now, SymbolRoot = request.SymbolRoot,
                ContractMonth = request.ContractMonth, OrderMultiplier = request.OrderMultiplier
            };
            Conditions.Add(condition);
            return condition;
        }
    }
}

internal sealed record Data(
    List<Client> Clients, List<Strategy> Strategies, List<Instrument> Instruments, List<Subscription> Subscriptions,
    List<Position> Positions, List<Signal> Signals, List<OrderLog> OrderLogs, OrderSettings OrderSettings,
    List<SeedCondition> TradingConditions);

internal sealed record Client(string IdNumber, string Password, List<string> BrokerageAccounts, bool TradingPermission)
{
    public string LineNotifyToken { get; set; } = string.Empty;

    public object ToResponse() => new { IdNumber, LineNotifyToken, BrokerageAccounts };
}

internal sealed record Strategy(
    int Id, string Name, string DisplayName, string SymbolRoot, string Currency, string SymbolRootDisplayName,
    List<string> TradableSymbolRoots);

internal sealed record Instrument(
    string SymbolRoot, string Exchange, string DisplayName, string HotContract, List<string> ContractMonths,
    List<string> LastTradeDates, int MaxMultiplier);

internal sealed record Subscription(string IdNumber, int StrategyId, DateTimeOffset StartedAt, DateTimeOffset ExpiredAt);

internal sealed record Position(int StrategyId, string Symbol, int PreviousPosition, int CurrentPosition, decimal Price, int DaysAgo);

internal sealed record Signal(int StrategyId, string Symbol, decimal Price, int DaysAgo, TimeSpan Time, int Qty, string Bs, string PositionType);

internal sealed record OrderLog(
    int TradingConditionId, int StrategyId, string OrderSerialNumber, string BrokerageAccount, string Symbol,
    string SymbolChineseName, string BuySell, string OrderPrice, string PositionType, string OrderType,
    string ContractMonth, int DaysAgo, TimeSpan Time, string Status, string ErrorMessage, int OrderQty);

internal sealed record OrderSettings(int MaxOrderMultiplier, int MinOrderMultiplier, int MaxDailyOrderLimit, JsonElement DeactivateCronJobSettings);

internal record CreateConditionRequest(int StrategyId, string BrokerageAccount, string? IpAddress, string SymbolRoot, string ContractMonth, int OrderMultiplier);

internal sealed record SeedCondition(
    string IdNumber, int StrategyId, string BrokerageAccount, string SymbolRoot, string ContractMonth, int OrderMultiplier, int DaysAgo, bool Valid)
    : CreateConditionRequest(StrategyId, BrokerageAccount, null, SymbolRoot, ContractMonth, OrderMultiplier);

internal sealed class Condition
{
    public int Id { get; init; }
    public int StrategyId { get; init; }
    public required string StrategyName { get; init; }
    public required string StrategyDisplayName { get; init; }
    public required string IdNumber { get; init; }
    public required string BranchCode { get; init; }
    public required string AccountNumber { get; init; }
    public required string IpAddress { get; init; }
    public DateTimeOffset ActivateDatetime { get; init; }
    public DateTimeOffset? DeactivateDatetime { get; private set; }
    public bool Valid { get; private set; } = true;
    public required string SymbolRoot { get; init; }
    public required string ContractMonth { get; init; }
    public int OrderMultiplier { get; init; }

    public void End(DateTimeOffset now)
    {
        Valid = false;
        DeactivateDatetime = now;
    }
}

internal sealed record LoginRequest(string Account, string Password);

internal sealed record TokenRequest(string IdNumber, string TrustSequence);

internal sealed record UpdateClientRequest(string LineNotifyToken);

internal sealed record LogRequest(string Message);
