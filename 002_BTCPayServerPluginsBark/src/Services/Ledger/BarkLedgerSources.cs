using System;
using System.Collections.Generic;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services.Ledger;

/// <summary>
/// What a store's Bark wallet actually contains, gathered in a single pass. Each wallet field stays
/// <see langword="null"/> when its own fetch failed (<see cref="Missing"/>), so a caller can
/// leave the ledger alone rather than syncing it against data it never received.
/// </summary>
public sealed record BarkLedgerSources
{
	/// <summary>Recent Ark movements (send/receive/round rows).</summary>
	public required IReadOnlyList<Second.Elnevan.Model.Movement>? Movements { get; init; }

	/// <summary>All known vtxos, in every state.</summary>
	public IReadOnlyList<Second.Elnevan.Model.WalletVtxoInfo>? AllVtxos { get; init; }

	/// <summary>The wallet's on-chain transactions.</summary>
	public IReadOnlyList<Second.Elnevan.Model.WalletTxInfo>? OnchainTransactions { get; init; }

	/// <summary>One entry per unilateral exit the wallet is tracking.</summary>
	public IReadOnlyList<Second.Elnevan.Model.ExitTransactionStatus>? ExitStatuses { get; init; }

	/// <summary>The wallet's chain tip, the referee for confirmation depth.</summary>
	public int? TipHeight { get; init; }

	/// <summary>txids already known to be the wallet's own doing.</summary>
	public IReadOnlyCollection<string> RecordedInternalTxids { get; init; } = Array.Empty<string>();

	/// <summary>Recorded observed transactions, with the time each was first observed.</summary>
	public IReadOnlyDictionary<string, BarkOnchainTransaction> FirstSeen { get; init; } = new Dictionary<string, BarkOnchainTransaction>();

	/// <summary>Invoice ids known for the wallet's payments.</summary>
	public BarkPaymentInvoiceIds Invoices { get; init; } = BarkPaymentInvoiceIds.Empty;

	/// <summary>Authored labels keyed by row key, each carrying its text and its color.</summary>
	public IReadOnlyDictionary<string, (string Text, string Color)[]> UserLabels { get; init; } = new Dictionary<string, (string Text, string Color)[]>();

	/// <summary>When the wallet was read.</summary>
	public required DateTimeOffset Now { get; init; }

	/// <summary>Which pieces could not be fetched. Empty when <see cref="IsComplete"/>.</summary>
	public IReadOnlyList<string> Missing
	{
		// Built afresh on each read, in a fixed order. Only the three sources that IsComplete
		// depends on are listed; Movements and TipHeight are not checked here.
		get
		{
			var missing = new List<string>();
			if (AllVtxos is null)
				missing.Add("vtxos");
			if (OnchainTransactions is null)
				missing.Add("on-chain transactions");
			if (ExitStatuses is null)
				missing.Add("exit statuses");
			return missing;
		}
	}

	/// <summary>
	/// Must agree with Missing: true exactly when that list is empty. A source added to one check
	/// needs adding to the other, or a caller could sync the ledger against a partial read.
	/// </summary>
	public bool IsComplete => AllVtxos is not null && OnchainTransactions is not null && ExitStatuses is not null;
}
