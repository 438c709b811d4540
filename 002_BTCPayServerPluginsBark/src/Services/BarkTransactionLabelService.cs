using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using NBitcoin;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The store's own labels on its wallet transactions, keyed like the ledger rows: a movement by
/// <see cref="BarkLedger.MovementKey"/>, a transaction without a movement by
/// <see cref="BarkLedger.TransactionKey"/>. They are kept in the host's settings store, one entry a
/// store, and come back with their label color.
///
/// Labels given before a movement existed (on the receive page, or on a send recorded by movement
/// id only) are carried over to their movement, or an on-chain receive's to its transaction, by
/// <see cref="EnsureMigratedAsync"/>.
/// </summary>
public sealed class BarkTransactionLabelService
{
    private readonly ISettingsRepository _settings;
    private readonly IBarkDataService _dataService;
    // Every write reads, changes and writes back a store's whole entry, so writes take turns.
    private readonly SemaphoreSlim _writeLock = new(1, 1);

    public BarkTransactionLabelService(ISettingsRepository settings, IBarkDataService dataService)
    {
        _settings = settings;
        _dataService = dataService;
    }

    /// <summary>Replaces the labels of a movement. An empty list removes them.</summary>
    public Task SetAsync(string storeId, Movement movement, string[] labels)
        => UpdateAsync(storeId, BarkLedger.MovementKey(movement), _ => labels);

    /// <summary>Replaces the labels of an on-chain transaction that has no movement.</summary>
    public Task SetTransactionAsync(string storeId, string txid, string[] labels)
        => UpdateAsync(storeId, BarkLedger.TransactionKey(txid), _ => labels);

    /// <summary>
    /// Carries labels over to the movements they belong to. Once per store, send records linked by
    /// movement id only get their movement key. On every call, receive labels are joined to the
    /// first movement that received on their destination, or else to the first of the
    /// <paramref name="transactions"/> that paid it; a label with neither yet waits for a later call.
    /// </summary>
    public async Task EnsureMigratedAsync(string storeId, IReadOnlyList<Movement> movements,
        IReadOnlyList<WalletTxInfo>? transactions = null, CancellationToken cancellationToken = default)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken);
        if (settings is null)
            return;

        if (!settings.MovementLabelsMigrated)
        {
            // Movement ids restart with a new wallet, so the latest movement under an id is the
            // one a record names.
            var byId = movements.GroupBy(movement => movement.Id)
                .ToDictionary(group => group.Key, group => group.MaxBy(BarkLedger.CreatedAt)!);
            foreach (var record in await _dataService.GetSendRecordsForKeyMigrationAsync(storeId, cancellationToken))
            {
                if (record.MovementId is not { } movementId || !byId.TryGetValue(movementId, out var movement))
                    continue;
                var labels = Split(record.Labels);
                if (labels.Length > 0)
                    await SetAsync(storeId, movement, labels);
                await _dataService.SetSendRecordMovementAsync(storeId, record.Id, movement.Id,
                    BarkLedger.MovementKey(movement), cancellationToken);
            }
            await _dataService.SetMovementLabelsMigratedAsync(storeId, cancellationToken);
        }

        foreach (var receiveLabel in await _dataService.GetReceiveLabelsForCorrelationAsync(storeId, cancellationToken))
        {
            var match = movements
                .Where(movement => movement.ReceivedOn.Any(destination =>
                    BarkApiHelper.GetDestinationValue(destination) == receiveLabel.Destination))
                .OrderBy(BarkLedger.CreatedAt)
                .FirstOrDefault();
            var labels = Split(receiveLabel.Labels);
            if (match is null)
            {
                // An on-chain receive has no movement: its labels go to the first wallet transaction
                // that paid the address, and the receive label, now carried over, is dropped.
                var paid = transactions?.FirstOrDefault(tx => Pays(tx, receiveLabel.Destination, settings.Network));
                if (paid is null)
                    continue;
                await UpdateAsync(storeId, BarkLedger.TransactionKey(paid.Txid),
                    existing => [.. (existing ?? []).Concat(labels)]);
                await _dataService.SaveReceiveLabelAsync(storeId, receiveLabel.Destination, receiveLabel.DestinationType, [], cancellationToken);
                continue;
            }
            // Labels already on the movement are kept beside the receive labels.
            await UpdateAsync(storeId, BarkLedger.MovementKey(match),
                existing => [.. (existing ?? []).Concat(labels).Distinct(StringComparer.Ordinal)]);
            await _dataService.SetReceiveLabelMovementIdAsync(storeId, receiveLabel.Id, match.Id, cancellationToken);
        }
    }

    /// <summary>The labels of the movements, by movement key.</summary>
    public Task<Dictionary<string, (string Text, string Color)[]>> GetAsync(string storeId,
        IReadOnlyList<Movement> movements, CancellationToken cancellationToken = default)
        => GetAsync(storeId, movements.Select(BarkLedger.MovementKey).ToList(), cancellationToken);

    /// <summary>
    /// Each label of each key that has any, with its color. Keys without labels get no entry.
    /// </summary>
    public async Task<Dictionary<string, (string Text, string Color)[]>> GetAsync(string storeId,
        IReadOnlyCollection<string> keys, CancellationToken cancellationToken = default)
    {
        var stored = await LoadAsync(storeId);
        var result = new Dictionary<string, (string Text, string Color)[]>(StringComparer.Ordinal);
        foreach (var key in keys)
        {
            if (stored.TryGetValue(key, out var labels) && labels.Length > 0)
                result[key] = [.. labels.Select(label => (label, ColorPalette.Default.DeterministicColor(label)))];
        }
        return result;
    }

    /// <summary>
    /// How far apart, in seconds, a movement and a send recorded at <paramref name="sentAt"/> are.
    /// A movement with no time is as far as it can be.
    /// </summary>
    public static double SendTimeDistance(Movement movement, DateTimeOffset sentAt)
        => movement.Time is null
            ? double.MaxValue
            : Math.Abs((BarkLedger.CreatedAt(movement) - sentAt).TotalSeconds);

    private async Task UpdateAsync(string storeId, string key, Func<string[]?, string[]> change)
    {
        await _writeLock.WaitAsync();
        try
        {
            var stored = await LoadAsync(storeId);
            var labels = change(stored.GetValueOrDefault(key))
                .Select(label => label.Trim())
                .Where(label => label.Length > 0)
                .Distinct(StringComparer.Ordinal)
                .ToArray();
            if (labels.Length > 0)
                stored[key] = labels;
            else if (!stored.Remove(key))
                return;
            await _settings.UpdateSetting(stored, SettingName(storeId));
        }
        finally
        {
            _writeLock.Release();
        }
    }

    private async Task<Dictionary<string, string[]>> LoadAsync(string storeId)
        => new(await _settings.GetSettingAsync<Dictionary<string, string[]>>(SettingName(storeId))
               ?? new Dictionary<string, string[]>(), StringComparer.Ordinal);

    private static string SettingName(string storeId) => $"BTCPayServer.Plugins.Bark.TransactionLabels.{storeId}";

    private static bool Pays(WalletTxInfo transaction, string address, string? network)
        => Transaction.Parse(transaction.Tx, Network.Main).Outputs.Any(output =>
            BarkNetworks.GetCandidateNetworks(network).Any(candidate =>
                output.ScriptPubKey.GetDestinationAddress(candidate)?.ToString() == address));

    private static string[] Split(string? labels)
        => labels?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? [];
}
