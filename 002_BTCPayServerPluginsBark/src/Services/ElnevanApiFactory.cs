using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Second.Elnevan;
using Second.Elnevan.Api;
using Second.Elnevan.Client;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Hands out API bundles for a store's daemon. The daemon is started on first use, and a store
/// whose servers need approval or whose wallet has a problem gets an exception instead of a
/// bundle.
/// </summary>
public sealed class ElnevanApiFactory : IElnevanApiFactory
{
    private readonly BarkProcessManager _processManager;
    private readonly IServiceProvider _services;

    public ElnevanApiFactory(BarkProcessManager processManager, IServiceProvider services)
    {
        _processManager = processManager;
        _services = services;
    }

    public async Task<ElnevanApis> GetApisAsync(string storeId, TimeSpan? httpTimeout = null)
    {
        var baseAddress = await _processManager.GetReadyAddressAsync(storeId, CancellationToken.None);
        return Create(_services, baseAddress, httpTimeout);
    }

    public IReadOnlyList<string> GetRunningStoreIds() => _processManager.GetRunningStoreIds();

    public bool IsRunning(string storeId) => _processManager.IsRunning(storeId);

    /// <summary>
    /// Builds the bundle on a new "BarkApi" client. The daemon listens on loopback only and checks
    /// no token, so every request carries the same placeholder bearer token.
    /// </summary>
    internal static ElnevanApis Create(IServiceProvider services, Uri baseAddress, TimeSpan? httpTimeout)
    {
        var httpClient = services.GetRequiredService<IHttpClientFactory>().CreateClient("BarkApi");
        httpClient.BaseAddress = baseAddress;
        if (httpTimeout is { } timeout)
            httpClient.Timeout = timeout;

        var loggers = services.GetRequiredService<ILoggerFactory>();
        var json = services.GetRequiredService<JsonSerializerOptionsProvider>();
        var token = new LocalDaemonToken();
        return new ElnevanApis(
            httpClient,
            new WalletApi(loggers.CreateLogger<WalletApi>(), httpClient, json, services.GetRequiredService<WalletApiEvents>(), token),
            new OnchainApi(loggers.CreateLogger<OnchainApi>(), httpClient, json, services.GetRequiredService<OnchainApiEvents>(), token),
            new LightningApi(loggers.CreateLogger<LightningApi>(), httpClient, json, services.GetRequiredService<LightningApiEvents>(), token),
            new HistoryApi(loggers.CreateLogger<HistoryApi>(), httpClient, json, services.GetRequiredService<HistoryApiEvents>(), token),
            new BitcoinApi(loggers.CreateLogger<BitcoinApi>(), httpClient, json, services.GetRequiredService<BitcoinApiEvents>(), token),
            new ExitsApi(loggers.CreateLogger<ExitsApi>(), httpClient, json, services.GetRequiredService<ExitsApiEvents>(), token),
            new FeesApi(loggers.CreateLogger<FeesApi>(), httpClient, json, services.GetRequiredService<FeesApiEvents>(), token));
    }

    private sealed class LocalDaemonToken : TokenProvider<BearerToken>
    {
        private static readonly BearerToken Token = new("elnevan");

        protected override ValueTask<BearerToken> GetAsync(string header = "", CancellationToken cancellation = default)
            => ValueTask.FromResult(Token);
    }
}
