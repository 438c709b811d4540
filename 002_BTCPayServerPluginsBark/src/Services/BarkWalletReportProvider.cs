/*
 * Builds the "Bark Wallet" store report from the store's ledger. It declares a fixed set of
 * columns and two charts, loads the ledger, keeps the rows inside the query's date window and
 * emits them in time order. When the optional rate source is present, it then appends one rate
 * column per currency. A ledger failure or an incomplete ledger leaves the view definition in
 * place with no rows and logs a warning, while a rate-loading failure only drops the rate columns.
 * Each row's values must be added in the same order as the declared fields.
 */
using BTCPayServer.Client.Models;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Reporting;
using NBitcoin;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Surfaces the wallet history as a <see cref="ReportProvider"/>, with one
/// rate column per currency found on the related invoices.
/// </summary>
public sealed class BarkWalletReportProvider : ReportProvider
{
    private readonly BarkLedgerService _ledger;
    private readonly IBarkInvoiceRateSource? _rateSource;
    private readonly ILogger<BarkWalletReportProvider>? _logger;

    public BarkWalletReportProvider(
        BarkLedgerService ledgerService,
        IBarkInvoiceRateSource? rateSource = null,
        ILogger<BarkWalletReportProvider>? logger = null)
    {
        _ledger = ledgerService;
        _rateSource = rateSource;
        _logger = logger;
    }

    public override string Name => "Bark Wallet";

    public override async Task Query(QueryContext queryContext, CancellationToken cancellation)
    {
        queryContext.ViewDefinition = new ViewDefinition
        {
            Fields =
            {
                new StoreReportResponse.Field("Date", "datetime"),
                new StoreReportResponse.Field("Crypto", "string"),
                new StoreReportResponse.Field("TransactionId", "tx_id"),
                new StoreReportResponse.Field("InvoiceId", "invoice_id"),
                new StoreReportResponse.Field("Confirmed", "boolean"),
                new StoreReportResponse.Field("BalanceChange", "amount"),
                new StoreReportResponse.Field("Fee", "amount"),
                new StoreReportResponse.Field("FeeRate", "number"),
                new StoreReportResponse.Field("Type", "string"),
                new StoreReportResponse.Field("Status", "string"),
                new StoreReportResponse.Field("MovementId", "integer"),
                new StoreReportResponse.Field("PaymentHash", "string"),
                new StoreReportResponse.Field("Labels", "string")
            },
            Charts =
            {
                new ChartDefinition
                {
                    Name = "Group by Crypto",
                    Totals = { "Crypto" },
                    Groups = { "Crypto", "Confirmed" },
                    Aggregates = { "BalanceChange" }
                },
                new ChartDefinition
                {
                    Name = "Group by Type",
                    Groups = { "Type", "Status" },
                    Aggregates = { "BalanceChange", "Fee" }
                }
            }
        };

        BarkLedgerResult? result;
        try
        {
            result = await _ledger.GetAsync(
                queryContext.StoreId,
                TimeSpan.Zero,
                cancellationToken: cancellation);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellation.IsCancellationRequested)
        {
            _logger?.LogWarning(ex, "[bark] {EventName} store_id={StoreId}",
                "bark.wallet_report_failed",
                queryContext.StoreId);
            return;
        }
        if (result == null)
            return;
        // An incomplete ledger yields no rows at all rather than a partial history, and the
        // missing parts are named in the log.
        if (!result.IsComplete)
        {
            _logger?.LogWarning(
                "[bark] {EventName} store_id={StoreId} missing={Missing}",
                "bark.wallet_report_incomplete",
                queryContext.StoreId,
                string.Join(", ", result.Missing));
            return;
        }

        var now = DateTimeOffset.UtcNow;
        // A window end less than a minute in the past is moved to now, so movements recorded just
        // after the request was built still show. For example, To = now − 30 s becomes now, while
        // To = now − 5 min stays as it is.
        var to = queryContext.To < now && now - queryContext.To < TimeSpan.FromMinutes(1)
            ? now
            : queryContext.To;

        // MovementId breaks ties between rows with equal timestamps, which keeps their order
        // stable across runs.
        var rows = result.Rows
            .Where(row => row.Timestamp >= queryContext.From && row.Timestamp <= to)
            .OrderBy(row => row.Timestamp)
            .ThenBy(row => row.MovementId)
            .ToList();

        var rates = await LoadRatesAsync(queryContext.StoreId, rows, cancellation);
        // Rate columns go after all fixed columns, so the per-row loop below must add rate values
        // last and in this same currency order.
        foreach (var currency in rates.Currencies)
            queryContext.ViewDefinition.Fields.Add(new StoreReportResponse.Field("Rate (" + currency + ")", "number"));

        foreach (var row in rows)
        {
            var data = queryContext.AddData();
            data.Add(row.Timestamp);
            // The value for the "Crypto" column, which is always "BTC" here.
            data.Add("BTC");
            data.Add(row.Txid ?? "");
            data.Add(row.InvoiceId);
            data.Add(row.IsFinal);
            data.Add(FormatAmount(row.AmountSat));
            // A row without a fee gets a null cell instead of a zero amount.
            data.Add(row.FeeSat is { } feeSat ? FormatAmount(feeSat) : null);
            data.Add(row.FeeRate);
            // The row label fills the "Type" column, which the "Group by Type" chart groups on.
            data.Add(row.Label);
            data.Add(BarkApiHelper.StatusToString(row.Status));
            data.Add(row.MovementId);
            data.Add(row.PaymentHash);
            data.Add(string.Join(", ", row.Labels));
            foreach (var currency in rates.Currencies)
                data.Add(rates.RateOf(row.InvoiceId, currency));
        }
    }

    private async Task<BarkInvoiceRates> LoadRatesAsync(
        string storeId,
        IReadOnlyList<BarkLedgerRow> rows,
        CancellationToken cancellation)
    {
        if (_rateSource is null)
            return BarkInvoiceRates.Empty;
        try
        {
            // Invoice ids of every row are passed, duplicates included. Any rate-source exception
            // except a caller cancellation falls back to no rate columns.
            return await BarkInvoiceRates.LoadAsync(_rateSource, storeId, rows.Select(row => row.InvoiceId), true);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellation.IsCancellationRequested)
        {
            _logger?.LogWarning(ex, "[bark] {EventName} store_id={StoreId}",
                "bark.wallet_report_rates_failed",
                storeId);
            return BarkInvoiceRates.Empty;
        }
    }

    /// <summary>
    /// Converts satoshis to BTC with 8 decimals, e.g. 150000 sat becomes 0.00150000.
    /// </summary>
    private static object FormatAmount(long amountSat) =>
        new FormattedAmount(Money.Satoshis(amountSat).ToDecimal(MoneyUnit.BTC), 8).ToJObject();
}
