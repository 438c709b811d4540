using System;
using System.Linq;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Plugins.Bark.ViewModels;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.ViewComponents;

/// <summary>
/// Dashboard widget listing the store's latest Bark transactions. The dashboard's own render
/// (linkTitle on) is only the shell, which fetches the list from the controller's
/// RecentTransactionsDashboard action; that call renders the rows. Empty output when the store has
/// no Bark setup.
/// </summary>
public sealed class BarkRecentTransactionsDashboardWidgetViewComponent : ViewComponent
{
    private const int TransactionCount = 5;

    private readonly IBarkDataService _dataService;
    private readonly BarkLedgerService _ledgerService;
    private readonly BarkTransactionTagService _transactionTagService;
    private readonly LinkGenerator _linkGenerator;
    private readonly ILogger<BarkRecentTransactionsDashboardWidgetViewComponent> _logger;

    public BarkRecentTransactionsDashboardWidgetViewComponent(
        IBarkDataService dataService,
        BarkLedgerService ledgerService,
        BarkTransactionTagService transactionTagService,
        LinkGenerator linkGenerator,
        ILogger<BarkRecentTransactionsDashboardWidgetViewComponent> logger)
    {
        _dataService = dataService;
        _ledgerService = ledgerService;
        _transactionTagService = transactionTagService;
        _linkGenerator = linkGenerator;
        _logger = logger;
    }

    public async Task<IViewComponentResult> InvokeAsync(string storeId, bool linkTitle = true)
    {
        if (string.IsNullOrWhiteSpace(storeId))
            return Content(string.Empty);

        var cancellationToken = HttpContext.RequestAborted;
        var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken);
        if (settings is not { SetupComplete: true })
            return Content(string.Empty);

        // The shell needs no transactions: its script asks for them right after the page loads.
        if (linkTitle)
            return View(new BarkRecentTransactionsDashboardWidgetViewModel { InitialRendering = true, StoreId = storeId });

        try
        {
            var ledger = await _ledgerService.GetAsync(storeId, BarkLedgerService.CacheDuration,
                cancellationToken: cancellationToken);
            if (ledger is null)
                return View(new BarkRecentTransactionsDashboardWidgetViewModel { StoreId = storeId });

            var entries = BarkLedgerDisplay.Group(ledger, settings.HideRefreshMovements)
                .Take(TransactionCount)
                .ToList();
            var tags = await _transactionTagService.BuildAsync(storeId, entries,
                BarkTagLinks.For(_linkGenerator, HttpContext.Request), cancellationToken);
            return View(new BarkRecentTransactionsDashboardWidgetViewModel
            {
                StoreId = storeId,
                Transactions = BarkLedgerDisplay.ToTransactions(entries, tags.Tags, tags.TransactionTags)
            });
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            // A ledger that cannot be built shows no rows rather than a broken dashboard.
            _logger.LogWarning(ex, "Failed to load the recent Bark transactions of store {StoreId}", storeId);
            return View(new BarkRecentTransactionsDashboardWidgetViewModel { StoreId = storeId });
        }
    }
}
