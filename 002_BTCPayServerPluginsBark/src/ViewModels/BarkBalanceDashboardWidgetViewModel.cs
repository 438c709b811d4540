/*
 * An init-only widget model: a required store id, one balance, a fiat currency that defaults to
 * USD with divisibility 2, and a series and labels that default to empty.
 */
using System;
using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class BarkBalanceDashboardWidgetViewModel
{
    public required string StoreId { get; init; }
    public long BalanceSat { get; init; }
    public string FiatCurrency { get; init; } = "USD";
    public int FiatDivisibility { get; init; } = 2;
    public IReadOnlyList<decimal> Series { get; init; } = Array.Empty<decimal>();
    public IReadOnlyList<string> Labels { get; init; } = Array.Empty<string>();
}
