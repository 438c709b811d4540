using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Second.Elnevan;
using BTCPayServer.Configuration;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// One API bundle per store, keyed by store id; a null httpTimeout leaves the timeout to the
/// factory.
/// </summary>
public interface IElnevanApiFactory
{
    /// <summary>
    /// Returns the API bundle for a store.
    /// </summary>
    Task<ElnevanApis> GetApisAsync(string storeId, TimeSpan? httpTimeout = null);

    /// <summary>Store ids that currently have a live client.</summary>
    IReadOnlyList<string> GetRunningStoreIds();

    /// <summary>True when the store has a live client.</summary>
    bool IsRunning(string storeId);
}
