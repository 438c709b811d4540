using System;
using System.Net.Http;
using System.Threading.Tasks;
using Second.Elnevan.Api;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The client APIs of one store's elnevan daemon, all over one HttpClient. Disposing the bundle
/// releases that client, so no call may outlive it.
/// </summary>
public sealed class ElnevanApis : IDisposable, IAsyncDisposable
{
    private readonly HttpClient _httpClient;

    internal ElnevanApis(HttpClient httpClient, IWalletApi wallet, IOnchainApi onchain, ILightningApi lightning,
        IHistoryApi history, IBitcoinApi bitcoin, IExitsApi exits, IFeesApi fees)
    {
        _httpClient = httpClient;
        Wallet = wallet;
        Onchain = onchain;
        Lightning = lightning;
        History = history;
        Bitcoin = bitcoin;
        Exits = exits;
        Fees = fees;
    }

    public IWalletApi Wallet { get; }
    public IOnchainApi Onchain { get; }
    public ILightningApi Lightning { get; }
    public IHistoryApi History { get; }
    public IBitcoinApi Bitcoin { get; }
    public IExitsApi Exits { get; }
    public IFeesApi Fees { get; }

    public void Dispose() => _httpClient.Dispose();

    public ValueTask DisposeAsync()
    {
        Dispose();
        return ValueTask.CompletedTask;
    }
}
