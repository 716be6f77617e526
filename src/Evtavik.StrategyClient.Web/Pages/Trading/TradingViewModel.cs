/*
 * Builds the model for a trading dashboard page and its partial refreshes from several API calls.
 * The full page load and the strategy-pane refresh both run the trading-condition history load and
 * the client/strategy load concurrently. Each load writes its own properties, and any failure
 * turns into an error page or an empty pane. Two separate handlers fetch trading signals and order
 * logs for a date range and render them as tab partials. On failure these handlers fall back to
 * empty lists instead of reporting an error.
 */
using Evtavik.StrategyClient.ApiServices.Contracts;
using Evtavik.StrategyClient.ApiServices.Contracts.Clients;
using Evtavik.StrategyClient.ApiServices.Contracts.TradingConditions;
using Evtavik.StrategyClient.ApiServices.Extensions;
using Evtavik.StrategyClient.Infrastructure.ApiService;
using Evtavik.StrategyClient.UseCases.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Evtavik.StrategyClient.ApiServices;
using Evtavik.StrategyClient.Web.Models;
using FuturesAI.SharedKernel.Monads;

namespace Evtavik.StrategyClient.Web.Pages.Trading;

public sealed class TradingViewModel : ViewModel
{
    private IApiService apiService;
    private IEvtavikUser evtavikUser;
    private IOptionsSnapshot<ApiServiceOptions> apiServiceOptions;

    public TradingViewModel(
        ILogger<TradingViewModel> _logger,
        IApiService _apiService,
        IEvtavikUser _evtavikUser,
        IOptionsSnapshot<ApiServiceOptions> _apiServiceOptions) : base(_logger)
    {
        // Dependencies are kept in fields because the handlers copy values out of them into the
        // public properties, which the views read.
        this.apiService = _apiService;
        this.evtavikUser = _evtavikUser;
        this.apiServiceOptions = _apiServiceOptions;

        // Starting every collection empty means a view still has something to enumerate when a
        // load fails before it assigns the collection.
        Strategies = [];
        TradingConditions = [];
        TradingSignals = [];
        OrderLogs = [];
    }

    public required IEnumerable<StrategyModel> Strategies { get;  set; }

    public required IEnumerable<TradingConditionModel> TradingConditions { get; set; }

    public required IEnumerable<TradingSignalModel> TradingSignals { get; set; }
    
    public required IEnumerable<OrderLogModel> OrderLogs { get; set; }
    
    public required ClientOrderSettingsResponse ClientOrderSettings { get; set; }
    
    [BindProperty]
    public required QueryFilter Filter { get; set; }

    [BindProperty]
    public required string AccessToken { get; set; }

    public required IEvtavikUser EvtavikUser { get; set; }

    public required string BaseAddress { get; set; }
    
    public required string Account { get; set; }
    
    public required bool HasTradingPermission { get; set; }
    
    public async Task<IActionResult> OnGetAsync(DateOnly start, DateOnly end, bool? valid, CancellationToken cancellationToken = default)
    {
        // Only the full page load fills the user, base address and account; the update handler
        // leaves them unset.
        EvtavikUser = evtavikUser;
        BaseAddress = apiServiceOptions.Value.BaseAddress;
        Account = EvtavikUser.Account;
        // The filter echoes the requested range back to the view as ISO date strings, so the page
        // can show or resubmit it.
        Filter = new QueryFilter
        {
            Start = start.ToString("yyyy-MM-dd"),
            End = end.ToString("yyyy-MM-dd"),
            Valid = valid
        };
        
        // Both loads run at the same time. This is sound only because each one assigns different
        // properties. The results array keeps the argument order, so when both fail, the history
        // error is the one shown.
        var results = await Task.WhenAll(
            InitializeHistoryDataAsync(start, end, valid, cancellationToken),
            InitializeClientAsync(cancellationToken));

        // Error handling: Check if any task failed
        return results.Any(result => result.IsFailure)
            ? ErrorPage(results.First(r => r.IsFailure).Error)
            : Page();
    }

    /// <summary>
    /// 更新Dashboard頁面，當使用者點擊左側功能選單內的
    /// <br/>「策略試算與控制面板」時觸發
    /// </summary>
    public async Task<IActionResult> OnGetUpdateAsync(DateOnly start, DateOnly end, bool? valid, CancellationToken cancellationToken = default)
    {
        // Set default start date if not provided
        if (start == default)
        {
            // A missing query value binds to DateOnly's default, which is the earliest
            // representable date. This check replaces it with a window that starts thirty days
            // before today.
            start = DateOnly.FromDateTime(DateTime.Today).AddDays(-30); // Default: 過去30日
        }

        // Set default end date if not provided
        if (end == default)
        {
            end = DateOnly.FromDateTime(DateTime.Today); // Default: 今日
        }
        
        // Update the filter
        Filter = new QueryFilter
        {
            Start = start.ToString("yyyy-MM-dd"),
            End = end.ToString("yyyy-MM-dd"),
            Valid = valid
        };
        
        // A failure here does not produce an error page, because this is a partial refresh. The
        // strategy pane is rendered with an empty list instead. Both hand the pane the model that
        // the page hands it.
        var results = await Task.WhenAll(
            InitializeHistoryDataAsync(start, end, valid, cancellationToken),
            InitializeClientAsync(cancellationToken));       
        
        // Error handling: Check if any task failed
        return results.Any(result => result.IsFailure)
            ? Partial("_StrategyControlPane", (false, Enumerable.Empty<StrategyModel>()))
            : Partial("_StrategyControlPane", (HasTradingPermission, Strategies));
    }

    /// <summary>
    /// 初始化使用者執行策略交易時的相關戶頭及部位資訊
    /// </summary>
    private async Task<Result> InitializeClientAsync(CancellationToken cancellationToken = default)
    {
        // The three calls are awaited one after another, so a slow client lookup delays the
        // settings requests.
        var clientResult = await apiService.GetClientAsync(cancellationToken);
        var settingsResult = await apiService.ListSettingsAsync(cancellationToken);
        var orderSettingsResult = await apiService.GetClientOrderSettingsAsync(cancellationToken);

        // Combine packs the three results into a tuple in call order: client, settings, then order
        // settings. The following steps read Item2 and Item3 by that position.
        var fillContractMonthsResult = clientResult.Combine(settingsResult, orderSettingsResult)
            .Then(tuple =>
            {
                ClientOrderSettings = tuple.Item3;
                // The permission comes from the client settings response, not the client response.
                // OnGetUpdateAsync later passes it to the strategy pane.
                HasTradingPermission = tuple.Item2.TradingPermission;
            })
            .Then(tuple => FillTradableContractMonths(tuple, cancellationToken))
            .Then(strategies => Strategies = strategies);

        // Only the failure is passed back to the caller. On success, the data is already stored in
        // the properties.
        return fillContractMonthsResult.IsFailure
            ? fillContractMonthsResult.Error.ToResult()
            : Result.Success;
    }

    /// <summary>
    /// Fills the tradable contract months for each strategy based on its tradable instruments.
    /// </summary>
    private Result<IEnumerable<StrategyModel>> FillTradableContractMonths(
        (GetClientResponse Client, ClientSettingResponse ClientSetting, ClientOrderSettingsResponse ClientOrderSettings) data,
        CancellationToken cancellationToken = default)
    {
        // ToModels derives the strategy list from the combined tuple. The rest of the method only
        // adjusts each model's contract months.
        var strategyModels = data.ToModels();
        
        // Select is lazy, so this lookup runs again each time Strategies is enumerated, not once
        // here.
        var updatedStrategyModels = strategyModels.Select(m =>
        {
            if(string.IsNullOrWhiteSpace(m.Symbol))
            {
                return m.WithContractMonths([]);
            }
            
            // The match is an exact, case-sensitive string comparison on the symbol root. If
            // several instruments share the root, the first one wins. For example, a strategy with
            // symbol ABC gets the months of the first instrument whose SymbolRoot is ABC.
            var instrument = m.TradableInstruments
                .FirstOrDefault(i => i.SymbolRoot == m.Symbol);
                
            if (instrument != null)
            {
               return m.WithContractMonths(instrument.ContractMonths);
            }
                
            // A symbol with no matching instrument ends up like a blank symbol: it has no contract
            // months, so nothing is offered.
            return m.WithContractMonths([]);
        });
        
        return Result<IEnumerable<StrategyModel>>.With(updatedStrategyModels);
    }

    public async Task<IActionResult> OnGetTradingSignalsAsync(DateOnly start, DateOnly end, CancellationToken cancellationToken = default)
    {
        // The signals call takes no validity filter, only the date range.
        var tradingSignalsResult = await apiService.ListTradingSignalsAsync(new ListTradingSignalsRequest
        {
            Start = start,
            End = end
        }, cancellationToken);

        // Transform into a domain model
        TradingSignals = tradingSignalsResult.IsFailure
            ? Array.Empty<TradingSignalModel>()
            : tradingSignalsResult.Value.Select(item => item.ToModel());

        // A failed call renders the tab as empty rather than as an error, so a user cannot tell a
        // failure from an empty period.
        return Partial("_TradingSignalsTabContent", TradingSignals);
    }

    public async Task<IActionResult> OnGetOrderLogsAsync(DateOnly start, DateOnly end, CancellationToken cancellationToken = default)
    {
        // This mirrors the signals handler, with order logs as the source and their own partial.
        var orderLogsResult = await apiService.ListOrderLogsAsync(new ListOrderLogsRequest
        {
            Start = start,
            End = end
        }, cancellationToken);

        // Transform into a domain model
        OrderLogs = orderLogsResult.IsFailure
            ? Array.Empty<OrderLogModel>()
            : orderLogsResult.Value.Select(item => item.ToModel());

        return Partial("_OrderLogsTabContent", OrderLogs);
    }

    /// <summary>
    /// Initializes the trading conditions history data for the Trading page
    /// for the specified date range and validity filter.
    /// </summary>
    private async Task<Result> InitializeHistoryDataAsync(
        DateOnly start,
        DateOnly end,
        bool? valid,
        CancellationToken cancellationToken = default)
    {
        // The validity flag is passed through as given. When it is null, the request carries no
        // validity value.
        var tradingConditionsResult = await apiService.ListTradingConditionsAsync(new ListTradingConditionsRequest
        {
            Valid = valid,
            Start = start,
            End = end
        }, cancellationToken);

        if (tradingConditionsResult.IsFailure)
        {
            // On failure, TradingConditions keeps its empty value from the constructor. The caller
            // then decides between the error page and the empty pane.
            return tradingConditionsResult.Error.ToResult();
        }

        // Transform into a domain model
        TradingConditions = tradingConditionsResult.Value.Select(item => item.ToModel());

        return Result.Success;
    }
}
