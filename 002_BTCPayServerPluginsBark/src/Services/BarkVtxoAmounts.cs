using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Second.Elnevan.Api;
using Second.Elnevan.Client;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Per-request memo of the wallet VTXO set, indexed by VTXO id with ordinal lookups.
/// The fetch runs at most once per instance; a failed fetch yields <c>null</c>.
/// </summary>
public sealed class BarkVtxoAmounts
{
    private readonly Func<CancellationToken, Task<IReadOnlyDictionary<string, long>>> _fetch;

    /// <summary>
    /// Holds the task, not its result, so concurrent awaits in one request share one fetch.
    /// </summary>
    private Task<IReadOnlyDictionary<string, long>>? _amounts;

    public BarkVtxoAmounts(Func<CancellationToken, Task<IReadOnlyDictionary<string, long>>> fetch)
        => _fetch = fetch;

    /// <summary>Builds a memo that fetches the wallet VTXOs from elnevan.</summary>
    public static BarkVtxoAmounts FromElnevan(ElnevanApis apis)
        => new(async cancellationToken =>
        {
            IVtxosApiResponse vtxos;
            try
            {
                vtxos = await apis.Wallet.VtxosAsync(new Option<bool>(true), cancellationToken);
            }
            catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            if (!vtxos.TryOk(out var items))
                return null;
            var amounts = new Dictionary<string, long>(StringComparer.Ordinal);
            foreach (var item in items)
            {
                // Entries without an id are skipped; for a repeated id the first amount is kept.
                if (!string.IsNullOrEmpty(item.Id))
                    amounts.TryAdd(item.Id, item.AmountSat);
            }
            return amounts;
        });

    /// <summary>The amount for every wallet VTXO id; <c>null</c> after a failed fetch.</summary>
    public Task<IReadOnlyDictionary<string, long>> GetAsync(CancellationToken cancellationToken)
        => _amounts ??= _fetch(cancellationToken);
}
