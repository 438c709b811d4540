using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Globalization;
using Second.Elnevan.Model;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Plugins.Bark.ViewModels;

namespace BTCPayServer.Plugins.Bark.Services;

public static class BarkFormatting
{
	private const double AverageBlockIntervalMinutes = 10.0;
	/// <summary>
	/// Caps the estimate at 1,000 years (525,600 minutes a year × 1,000). Without it, a huge expiry
	/// height could overflow TimeSpan.FromMinutes.
	/// </summary>
	private const double MaxHorizonMinutes = 525_600_000.0;

	public static string FormatLabel(string subsystemName, string subsystemKind)
	{
		return subsystemName switch
		{
			"bark.lightning_receive" => "Lightning Receive",
			"bark.lightning_send" => "Lightning Send",
			"bark.arkoor" when subsystemKind == "receive" => "Ark Receive",
			"bark.arkoor" when subsystemKind == "send" => "Ark Send",
			"bark.round" when subsystemKind == "refresh" => "Refresh",
			"bark.board" => "Board",
			"bark.offboard" when subsystemKind == "send_onchain" => "Send On-chain",
			"bark.offboard" => "Offboard",
			"bark.exit" => "Exit",
			_ => $"{subsystemName} ({subsystemKind})"
		};
	}

	public static string FormatRelativeDate(DateTimeOffset? timestamp)
	{
		return FormatRelativeDate(timestamp, DateTimeOffset.UtcNow);
	}

	/// <summary>
	/// Formats a timestamp as a relative date (just now / min / hours / yesterday / days / absolute).
	/// Pure (testable): every wall-clock read is injected.
	/// </summary>
	public static string FormatRelativeDate(DateTimeOffset? timestamp, DateTimeOffset now)
	{
		if (timestamp is null)
			return "Unknown";

		// A timestamp later than now gives a negative diff, which shows as "Just now".
		var diff = now - timestamp.Value;

		// The thresholds are 1 hour, 24 hours, 48 hours and 7 days. For example, 90 minutes gives
		// "1 hour ago" and 30 hours gives "Yesterday".
		return diff.TotalMinutes switch
		{
			< 1 => "Just now",
			< 60 => $"{(int)diff.TotalMinutes} min ago",
			< 1440 => (int)diff.TotalHours == 1 ? "1 hour ago" : $"{(int)diff.TotalHours} hours ago",
			< 2880 => "Yesterday",
			< 10080 => $"{(int)diff.TotalDays} days ago",
			_ => timestamp.Value.ToString("MMM d, yyyy")
		};
	}

	/// <summary>
	/// Renders a human countdown to a block-height TTL inline (e.g. "in ~5 minutes"):
	/// seconds, minutes, hours, days, weeks, months and then years. Pure (tip height
	/// injected); non-positive expiry or unknown tip yields empty.
	/// </summary>
	public static string FormatExpiryLabel(long expiryHeight, int? tipHeight)
	{
		if (expiryHeight <= 0 || tipHeight is not > 0)
			return string.Empty;

		var blocksAhead = expiryHeight - tipHeight.Value;
		if (blocksAhead <= 0)
			return "Expired";

		// Estimated wall-clock span from now, using the average mainnet block
		// interval (10 min). Signet/regtest blocks are far more frequent, so
		// this skews long for them.
		var span = TimeSpan.FromMinutes(
			Math.Min(blocksAhead * AverageBlockIntervalMinutes, MaxHorizonMinutes));

		if (span.TotalMinutes < 1) return Relative(span.TotalSeconds, "second");
		if (span.TotalHours < 1) return Relative(span.TotalMinutes, "minute");
		if (span.TotalDays < 1) return Relative(span.TotalHours, "hour");
		// The singular words start at days: from 1 to under 1.5 days reads "tomorrow". Seconds,
		// minutes and hours read "in ~1 minute" and so on.
		if (span.TotalDays < 7) return Relative(span.TotalDays, "day", singularWord: "tomorrow");
		// Weeks are 7 days, months 30 days and years 365 days. For example, 29 days is 4.14 weeks,
		// shown as "in ~4 weeks".
		if (span.TotalDays < 30) return Relative(span.TotalDays / 7.0, "week", singularWord: "next week");
		if (span.TotalDays < 365) return Relative(span.TotalDays / 30.0, "month", singularWord: "next month");
		return Relative(span.TotalDays / 365.0, "year", singularWord: "next year");
	}

	private static string Relative(double value, string unit, string? singularWord = null)
	{
		// Midpoints round up, so 2.5 becomes 3. Rounding can cross into the next unit's number,
		// for example 6.6 days reads "in ~7 days".
		var rounded = (long)Math.Round(value, MidpointRounding.AwayFromZero);
		if (rounded == 1 && singularWord is not null)
			return singularWord;
		// N0 uses the current culture's group separator, for example "in ~1,000 years" at the cap.
		return rounded == 1
			? $"in ~1 {unit}"
			: $"in ~{rounded:N0} {unit}s";
	}

	/// <summary>
	/// True when the movement is a round-participation "Refresh".
	/// </summary>
	public static bool IsRefresh(Movement movement) =>
		movement.Subsystem.Kind == "refresh";

	/// <summary>
	/// The balance shown for a movement: a failed round shows 0 and owes no fee.
	/// </summary>
	public static long DisplayBalanceSat(Movement movement) =>
		IsFailedRound(movement) ? 0 : movement.EffectiveBalanceSat;

	public static long DisplayFeeSat(Movement movement) =>
		IsFailedRound(movement) ? 0 : movement.OffchainFeeSat;

	/// <summary>
	/// Only a Failed status on "bark.round" counts. Failed movements of other subsystems keep their
	/// balance and fee.
	/// </summary>
	private static bool IsFailedRound(Movement movement) =>
		movement.Status == MovementStatus.Failed && movement.Subsystem.Name == "bark.round";

	/// <summary>
	/// Maps a Bark movement status string to a display label, icon slug and
	/// color utility class for the Transactions table's Status column.
	/// </summary>
	public static (string Label, string Icon, string CssClass) StatusDisplay(string status)
	{
		// Matching ignores case. An unknown status is shown as given, with a neutral icon.
		return status.ToLowerInvariant() switch
		{
			"successful" => ("Successful", "circle-check", "text-success"),
			"pending" => ("Pending", "circle-spinner", "text-muted bark-spin"),
			"failed" => ("Failed", "circle-x", "text-danger"),
			"canceled" => ("Canceled", "circle-minus", "text-muted"),
			_ => (status, "circle-minus", "text-muted")
		};
	}

	/// <summary>
	/// The fixed checks run before the destinations are looked at. Exit and board names and refresh
	/// kinds win over any destination type, and a board movement comes out as Ark, not Board.
	/// </summary>
	public static TransactionSource GetSource(Movement movement)
	{
		if (movement.Subsystem.Name == "bark.exit")
			return TransactionSource.Exit;
		if (movement.Subsystem.Name == "bark.board")
			return TransactionSource.Ark;
		if (movement.Subsystem.Kind == "refresh")
			return TransactionSource.Refresh;

		// Classify from the first destination whose payment type is known.
		foreach (var destination in movement.SentTo.Concat(movement.ReceivedOn))
		{
			var source = SourceForPaymentType(destination.Destination?.Type);
			if (source is not null)
				return source.Value;
		}

		// Fallback: classify from subsystem name
		var name = movement.Subsystem.Name.ToLowerInvariant();
		// Checked before the switch, so an offboard name is Ark even when it also contains an
		// on-chain word.
		if (name.Contains("offboard"))
			return TransactionSource.Ark;

		// Arm order matters: every "bark." name contains "ark". So "bark.lightning_send" reaches
		// Lightning only because that arm comes first, and any other bark name falls to Ark.
		return name switch
		{
			var n when n.Contains("lightning") || n == "ln" => TransactionSource.Lightning,
			var n when n.Contains("onchain") || n.Contains("on-chain") || n.Contains("bitcoin") => TransactionSource.OnChain,
			var n when n.Contains("ark") => TransactionSource.Ark,
			_ => TransactionSource.Unknown
		};
	}

	/// <summary>
	/// Maps elnevan's destination PaymentMethod.Type onto a record source; null
	/// for types the client doesn't track.
	/// </summary>
	public static TransactionSource? SourceForPaymentType(PaymentMethod.TypeEnum? type)
	{
		switch (type)
		{
			case PaymentMethod.TypeEnum.Ark:
				return TransactionSource.Ark;
			case PaymentMethod.TypeEnum.Bitcoin:
			case PaymentMethod.TypeEnum.OutputScript:
				return TransactionSource.OnChain;
			case PaymentMethod.TypeEnum.Invoice:
			case PaymentMethod.TypeEnum.Offer:
			case PaymentMethod.TypeEnum.LightningAddress:
			case PaymentMethod.TypeEnum.Lnurl:
				return TransactionSource.Lightning;
			default:
				return null;
		}
	}

	/// <summary>
	/// Maps a TransactionSource to its display label (Ark, Lightning, On-chain).
	/// </summary>
	public static string SourceDisplay(TransactionSource source)
	{
		return source switch
		{
			TransactionSource.Ark => "Ark",
			TransactionSource.Lightning => "Lightning",
			TransactionSource.OnChain => "On-chain",
			TransactionSource.Board => "On-chain: Board",
			TransactionSource.Exit => "On-chain: Exit",
			TransactionSource.ExitFee => "On-chain: Exit fee",
			TransactionSource.Refresh => "Ark: Refresh",
			_ => "—"
		};
	}

	public static TransactionType TypeForSource(TransactionSource source)
	{
		// The default arm sends Ark and Refresh to TransactionType.Ark.
		return source switch
		{
			TransactionSource.Lightning => TransactionType.Lightning,
			TransactionSource.OnChain or TransactionSource.Board or TransactionSource.Exit or TransactionSource.ExitFee => TransactionType.OnChain,
			TransactionSource.Unknown => TransactionType.Unknown,
			_ => TransactionType.Ark
		};
	}

	/// <summary>
	/// Formats a signed sat amount with a leading '+' for positive values and the
	/// 'sat'/'sats' suffix; used by the Transactions table and activity timeline.
	/// </summary>
	public static string FormatSats(long sats)
	{
		// Zero gets a "+" too: "+0 sats". With an English culture, -1500 reads "-1,500 sats".
		var prefix = sats >= 0 ? "+" : "";
		var suffix = Math.Abs(sats) == 1 ? "sat" : "sats";
		return $"{prefix}{sats:N0} {suffix}";
	}

	/// <summary>
	/// Formats a sat amount in whole bitcoin, for the wallet balance.
	/// </summary>
	public static string FormatBtc(long sats)
	{
		// 150,000 sats gives "0.00150000". The invariant culture keeps the point as '.'.
		return (sats / 100_000_000m).ToString("0.00000000", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Derives a ready-to-render table row from a raw API movement.
	/// </summary>
	public static TransactionViewModel ToTransactionViewModel(Movement movement,
		IReadOnlyList<TransactionTagViewModel>? tags = null,
		long? feeSat = null,
		IReadOnlyList<string>? txids = null,
		string? paymentHash = null)
	{
		// BarkLedger.CreatedAt is only reached when Time is present. Otherwise the date reads
		// "Unknown".
		var createdAt = movement.Time is null ? null : (DateTimeOffset?)BarkLedger.CreatedAt(movement);
		var amount = DisplayBalanceSat(movement);
		var source = GetSource(movement);

		return new TransactionViewModel
		{
			Id = movement.Id,
			Type = TypeForSource(source),
			Source = source,
			Timestamp = createdAt,
			Date = FormatRelativeDate(createdAt),
			Label = FormatLabel(movement.Subsystem.Name, movement.Subsystem.Kind),
			Status = BarkApiHelper.StatusToString(movement.Status),
			AmountSat = amount,
			AmountFormatted = FormatSats(amount),
			Txids = txids ?? Array.Empty<string>(),
			PaymentHash = paymentHash,
			MovementId = movement.Id,
			Tags = tags?.ToArray() ?? [],
			LabelKey = BarkLedger.MovementKey(movement),
			Details = BuildDetails(movement, feeSat)
		};
	}

	/// <summary>
	/// The detail panel's counterparty row: the first recipient for an outgoing
	/// movement, the first receiving destination for an incoming one.
	/// </summary>
	public static string? Counterparty(Movement movement)
	{
		// A zero balance counts as incoming.
		var destinations = movement.EffectiveBalanceSat >= 0 ? movement.ReceivedOn : movement.SentTo;
		var value = destinations.Count > 0 ? BarkApiHelper.GetDestinationValue(destinations[0]) : string.Empty;
		// An empty value becomes null, so the panel can drop the row.
		return value.Length > 0 ? value : null;
	}

	/// <summary>
	/// Shapes a movement's details panel.
	/// </summary>
	public static TransactionDetailsViewModel BuildDetails(Movement movement, long? feeSat = null)
	{
		var createdAt = movement.Time is { } time ? new DateTimeOffset(time.CreatedAt) : (DateTimeOffset?)null;
		// Null when completion equals creation, so an instant movement shows a single timestamp.
		var completedAt = movement.Time?.CompletedAt is { } completed && completed != movement.Time.CreatedAt
			? new DateTimeOffset(completed)
			: (DateTimeOffset?)null;

		return new TransactionDetailsViewModel
		{
			CounterpartyLabel = movement.EffectiveBalanceSat >= 0 ? "Received to" : "Sent to",
			Counterparty = Counterparty(movement),
			FeeSat = feeSat ?? DisplayFeeSat(movement),
			CreatedAt = createdAt,
			CompletedAt = completedAt,
			RawJson = RawJson(movement)
		};
	}

	/// <summary>
	/// One shared instance lets System.Text.Json reuse its cached metadata across calls.
	/// </summary>
	private static readonly JsonSerializerOptions RawJsonOptions = new() { WriteIndented = true };

	// Explicit shape so the output is stable across elnevan's additive model fields; these keys are the "Raw API response" contract.
	public static string RawJson(Movement movement) => JsonSerializer.Serialize(new
	{
		id = movement.Id,
		subsystem = new
		{
			name = movement.Subsystem.Name,
			kind = movement.Subsystem.Kind
		},
		status = BarkApiHelper.StatusToString(movement.Status),
		effective_balance_sat = movement.EffectiveBalanceSat,
		intended_balance_sat = movement.IntendedBalanceSat,
		offchain_fee_sat = movement.OffchainFeeSat,
		time = new
		{
			created_at = movement.Time?.CreatedAt,
			updated_at = movement.Time?.UpdatedAt,
			completed_at = movement.Time?.CompletedAt
		},
		received_on = movement.ReceivedOn.Select(RawDestination),
		sent_to = movement.SentTo.Select(RawDestination),
		input_vtxos = movement.InputVtxos,
		output_vtxos = movement.OutputVtxos,
		exited_vtxos = movement.ExitedVtxos,
		metadata = movement.Metadata
	}, RawJsonOptions);

	// Lowercases the destination type for display.
	private static object RawDestination(MovementDestination destination) => new
	{
		amount_sat = destination.AmountSat,
		destination = new
		{
			type = destination.Destination?.Type.ToString().ToLowerInvariant(),
			value = destination.Destination?.Value
		}
	};

	public static TransactionViewModel ToOnchainTransactionViewModel(BarkLedgerRow row,
		IReadOnlyList<TransactionTagViewModel>? tags = null)
	{
		// Anything other than Pending counts as confirmed. Only confirmed rows get CreatedAt in
		// the details.
		var confirmed = row.Status != MovementStatus.Pending;
		return new TransactionViewModel
		{
			Id = DeterministicIdFromTxid(row.Txid ?? ""),
			Type = TransactionType.OnChain,
			Source = row.Kind switch
			{
				BarkLedgerKind.ExitFee => TransactionSource.ExitFee,
				BarkLedgerKind.ExitClaim => TransactionSource.Exit,
				_ => TransactionSource.OnChain
			},
			Timestamp = row.Timestamp,
			Date = FormatRelativeDate(row.Timestamp),
			Label = row.Label,
			Status = BarkApiHelper.StatusToString(row.Status),
			AmountSat = row.AmountSat,
			AmountFormatted = FormatSats(row.AmountSat),
			Txid = row.Txid,
			Txids = row.Txid is null ? [] : [row.Txid],
			Tags = tags?.ToArray() ?? [],
			LabelKey = row.Txid is null ? null : BarkLedger.TransactionKey(row.Txid),
			Details = new TransactionDetailsViewModel
			{
				IsOnchain = true,
				CounterpartyLabel = "Transaction ID",
				Counterparty = row.Txid,
				FeeSat = row.FeeSat,
				BlockHeight = row.BlockHeight,
				CreatedAt = confirmed ? row.Timestamp : null
			}
		};
	}

	/// <summary>
	/// Two txids that share their first 8 hex characters get the same Id. Parsing with HexNumber
	/// into an int wraps, so "ffffffff" gives -1 and Ids can be negative.
	/// </summary>
	private static int DeterministicIdFromTxid(string txid)
	{
		// Use the first 8 hex chars of Txid as an int to ensure stability
		if (txid.Length >= 8 && int.TryParse(txid[..8], System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var id))
			return id;

		// Fallback: hash the txid
		var hash = 17;
		// Wraps silently in the default unchecked context. A null txid arrives as "" and yields
		// 17.
		foreach (var c in txid)
			hash = hash * 31 + c;
		return hash;
	}

	public static (string label, string color, string textColor)[] BuildUserLabels(string? labels)
	{
		// A null or blank input gives no labels.
		if (string.IsNullOrWhiteSpace(labels))
			return [];

		// Blank entries are dropped, so "a, ,b" gives two labels.
		return labels
			.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
			.Select(BuildUserLabel)
			.ToArray();
	}

	// Resolved labels carry their own color.
	public static (string label, string color, string textColor)[] BuildUserLabels((string Text, string Color)[] labels) =>
		labels.Select(label =>
		{
			var color = label.Color;
			return (label.Text, color, ColorPalette.Default.TextColor(color));
		}).ToArray();

	private static (string label, string color, string textColor) BuildUserLabel(string label)
	{
		var color = ColorPalette.Default.DeterministicColor(label);
		return (label, color, ColorPalette.Default.TextColor(color));
	}

	public static decimal CalculateFiat(long amountSat, decimal rate, int divisibility = 2)
	{
		// The sign is dropped and midpoints go to even. For example, 150,000 sats at a rate of
		// 60,000 gives 90.00, and 0.125 rounds to 0.12.
		return Math.Round(Math.Abs(amountSat) / 100_000_000m * rate, divisibility, MidpointRounding.ToEven);
	}
}
