/*
 * A positional record carrying one store's widget data: total, Ark and chain balances as longs,
 * three optional series and their optional labels.
 */
using System.Collections.Generic;
using BTCPayServer.Plugins.Bark.Services;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public record BarkBalanceDashboardWidgetViewModel(
    string StoreId,
    string FiatCurrency,
    int FiatDivisibility,
    long BalanceSat,
    long ArkBalanceSat,
    long ChainBalanceSat,
    List<long>? Series,
    List<long>? ArkSeries,
    List<long>? ChainSeries,
    List<string>? Labels);
