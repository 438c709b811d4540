using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The wallet's balance by category, Ark and on-chain together. The totals are derived, so a copy
/// made with <c>with</c> stays consistent.
/// </summary>
public sealed record BarkBalanceTotals
{
    public static BarkBalanceTotals Empty { get; } = new();

    /// <summary>Spendable VTXOs. NeedsRefreshSat is part of it, not added to it.</summary>
    public long OffchainSat { get; init; }
    public long NeedsRefreshSat { get; init; }
    public long PendingBoardSat { get; init; }
    public long PendingInRoundSat { get; init; }
    public long PendingArkoorSendSat { get; init; }
    public long PendingLightningSendSat { get; init; }
    public long PendingOffboardSat { get; init; }
    public long PendingExitSat { get; init; }
    public long ClaimableLightningReceiveSat { get; init; }
    /// <summary>Confirmed on-chain coins.</summary>
    public long OnchainSat { get; init; }
    /// <summary>On-chain coins waiting for confirmation, exit change excepted.</summary>
    public long OnchainPendingSat { get; init; }
    /// <summary>Unconfirmed change of an exit's fee-bump (CPFP) transaction.</summary>
    public long ExitChangePendingSat { get; init; }

    public long OffchainTotalSat => OffchainSat + PendingBoardSat + PendingInRoundSat + PendingArkoorSendSat
        + PendingLightningSendSat + PendingOffboardSat + ClaimableLightningReceiveSat;

    public long OnchainTotalSat => OnchainSat + OnchainPendingSat + ExitChangePendingSat;

    /// <summary>Pending exits are counted once, between the Ark and the on-chain side.</summary>
    public long TotalSat => OffchainTotalSat + PendingExitSat + OnchainTotalSat;

    /// <summary>True when the total is more than the spendable Ark balance alone.</summary>
    public bool HasBreakdown => TotalSat != OffchainSat || NeedsRefreshSat > 0;

    /// <summary>The Ark series leaves out the on-chain side, as BarkBalanceSnapshot does.</summary>
    public long ValueSat(BarkBalanceSeries series)
        => series == BarkBalanceSeries.Ark ? TotalSat - OnchainTotalSat : TotalSat;

    /// <summary>
    /// Any part may be missing. Transactions and UTXOs only split exit change out of the pending
    /// on-chain amount; without them it all stays pending on-chain.
    /// </summary>
    public static BarkBalanceTotals From(Balance? balance, OnchainBalance? onchain,
        IReadOnlyList<WalletTxInfo>? onchainTransactions, IReadOnlyList<UtxoInfo>? onchainUtxos)
    {
        var onchainPending = onchain is null ? 0 : onchain.TotalSat - onchain.ConfirmedSat;
        var exitChange = 0L;
        if (onchainTransactions is not null && onchainUtxos is not null)
        {
            var cpfpTxids = onchainTransactions
                .Where(tx => tx.IsCpfp && tx.Confirmation is null)
                .Select(tx => tx.Txid)
                .ToHashSet();
            exitChange = onchainUtxos
                .Where(utxo => utxo.ConfirmationHeight is null
                    && cpfpTxids.Contains(BarkApiHelper.GetTxidFromOutpoint(utxo.Outpoint) ?? string.Empty))
                .Sum(utxo => utxo.AmountSat);
            exitChange = System.Math.Min(exitChange, System.Math.Max(onchainPending, 0));
        }

        return new BarkBalanceTotals
        {
            OffchainSat = balance?.SpendableSat ?? 0,
            NeedsRefreshSat = balance?.NeedsRefreshSat ?? 0,
            PendingBoardSat = balance?.PendingBoardSat ?? 0,
            PendingInRoundSat = balance?.PendingInRoundSat ?? 0,
            PendingArkoorSendSat = balance?.PendingArkoorSendSat ?? 0,
            PendingLightningSendSat = balance?.PendingLightningSendSat ?? 0,
            PendingOffboardSat = balance?.PendingOffboardSat ?? 0,
            PendingExitSat = balance?.PendingExitSat ?? 0,
            ClaimableLightningReceiveSat = balance?.ClaimableLightningReceiveSat ?? 0,
            OnchainSat = onchain?.ConfirmedSat ?? 0,
            OnchainPendingSat = onchainPending - exitChange,
            ExitChangePendingSat = exitChange
        };
    }
}
