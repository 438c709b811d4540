/*
 * Maps Bark wallet movements, plus the receives elnevan still lists, onto BTCPay's
 * LightningPayment and LightningInvoice shapes. Payments pages through Lightning send movements in
 * creation order, and Payment finds the best match for one payment hash. Invoices merges receive
 * movements with listed receives and keeps one record per hash. ToPayment and ToInvoice do the
 * per-item mapping and return null when no payment hash can be found, so those items drop out.
 * Rank chooses between duplicates, and Offset bounds the paging offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BTCPayServer.Lightning;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using NBitcoin;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Lightning;

internal static class BarkLightningHistory
{
    /// <summary>
    /// Upper bound on how many entries Payments or Invoices returns per call.
    /// </summary>
    public const int PageSize = 100;

    public static LightningPayment[] Payments(
        IEnumerable<Movement> movements,
        ListPaymentsParams? request)
    {
        // Sorting by creation time and then by id keeps page order stable between calls. The
        // pending filter runs before Skip, so the offset counts only entries the caller can see.
        return movements
            .Where(m => BarkLedger.KindOf(m) == BarkLedgerKind.LightningSend)
            .OrderBy(BarkLedger.CreatedAt)
            .ThenBy(m => m.Id)
            .Select(ToPayment)
            .OfType<LightningPayment>()
            .Where(payment => (request?.IncludePending ?? false) ||
                              payment.Status == LightningPaymentStatus.Complete)
            .Skip(Offset(request?.OffsetIndex))
            .Take(PageSize)
            .ToArray();
    }

    public static LightningPayment? Payment(
        IEnumerable<Movement> movements,
        string paymentHash,
        int? afterMovementId = null)
    {
        // afterMovementId keeps only movements with a larger id. Among matches, Complete beats
        // Pending, which beats Failed, and newer beats older, so a successful retry wins over an
        // earlier failed attempt for the same hash.
        return movements
            .Where(m => BarkLedger.KindOf(m) == BarkLedgerKind.LightningSend)
            .Where(movement => !afterMovementId.HasValue || movement.Id > afterMovementId.Value)
            .Select(ToPayment)
            .OfType<LightningPayment>()
            .Where(payment => string.Equals(
                payment.PaymentHash,
                paymentHash,
                StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(payment => Rank(payment.Status))
            .ThenByDescending(payment => payment.CreatedAt)
            .FirstOrDefault();
    }

    /// <summary>
    /// The wallet's Lightning receives: the receive movements of the history and the receives
    /// elnevan still lists. One invoice per payment hash, Paid over Unpaid over Expired, newest
    /// first; PendingOnly keeps the unpaid ones, and each call returns at most PageSize (100).
    /// </summary>
    public static LightningInvoice[] Invoices(
        IEnumerable<Movement> movements,
        IEnumerable<LightningReceiveInfo> receives,
        Network network,
        DateTimeOffset now,
        ListInvoicesParams? request)
    {
        // A failed or canceled receive movement is passed as failed, and a successful one is paid
        // at its completion time.
        var fromHistory = movements
            .Where(m => BarkLedger.KindOf(m) == BarkLedgerKind.LightningReceive)
            .Select(m => ToInvoice(BarkLedger.PaymentHashOf(m, parseInvoice: true), InvoiceOf(m.ReceivedOn),
                m.IntendedBalanceSat, m.Status == MovementStatus.Successful ? CompletedAt(m) : null,
                m.Status is MovementStatus.Failed or MovementStatus.Canceled, network, now));
        // Listed receives are never marked failed, and their settle time is taken as UTC.
        var fromReceives = receives.Select(r => ToInvoice(r.PaymentHash?.ToLowerInvariant(), r.Invoice, r.AmountSat,
            r.SettledAt is { } settledAt ? new DateTimeOffset(DateTime.SpecifyKind(settledAt, DateTimeKind.Utc)) : null,
            false, network, now));
        // Records with no PaidAt sort by ExpiresAt, and ties are broken by ordinal id so paging
        // order is deterministic.
        return fromHistory.Concat(fromReceives)
            .OfType<LightningInvoice>()
            .GroupBy(invoice => invoice.Id, StringComparer.OrdinalIgnoreCase)
            .Select(group => group.OrderByDescending(invoice => Rank(invoice.Status)).First())
            .Where(invoice => request?.PendingOnly != true || invoice.Status == LightningInvoiceStatus.Unpaid)
            .OrderByDescending(invoice => invoice.PaidAt ?? invoice.ExpiresAt)
            .ThenBy(invoice => invoice.Id, StringComparer.Ordinal)
            .Skip(Offset(request?.OffsetIndex))
            .Take(PageSize)
            .ToArray();
    }

    /// <summary>
    /// A receive without a payment hash maps to null. An unpaid receive is Expired once its
    /// invoice's expiry has passed, or when its movement failed.
    /// </summary>
    private static LightningInvoice? ToInvoice(string? hash, string? bolt11, long amountSat,
        DateTimeOffset? paidAt, bool failed, Network network, DateTimeOffset now)
    {
        if (hash is null)
            return null;
        var request = Parse(bolt11, network);
        // If no invoice parses, expiry becomes now, so an unpaid record of that kind is
        // immediately Expired.
        var expiresAt = request?.ExpiryDate ?? now;
        var status = paidAt is not null ? LightningInvoiceStatus.Paid
            : failed || expiresAt <= now ? LightningInvoiceStatus.Expired
            : LightningInvoiceStatus.Unpaid;
        // When no invoice parses, the amount falls back to the satoshi amount passed in.
        var amount = request?.MinimumAmount ?? LightMoney.Satoshis(amountSat);
        return new LightningInvoice
        {
            Id = hash,
            PaymentHash = hash,
            BOLT11 = bolt11 ?? "",
            Amount = amount,
            AmountReceived = paidAt is not null ? LightMoney.Satoshis(amountSat) : null,
            Status = status,
            ExpiresAt = expiresAt,
            PaidAt = paidAt
        };
    }

    private static LightningPayment? ToPayment(Movement movement)
    {
        var hash = BarkLedger.PaymentHashOf(movement, parseInvoice: true);
        if (hash is null)
            return null;
        // Every movement status other than Pending and Successful is reported as Failed.
        var status = movement.Status switch
        {
            MovementStatus.Pending => LightningPaymentStatus.Pending,
            MovementStatus.Successful => LightningPaymentStatus.Complete,
            _ => LightningPaymentStatus.Failed
        };
        // A send's intended balance change is negative, so it is negated. For example, -1000 sat
        // with a 5 sat fee gives Amount 1000 and AmountSent 1005.
        var amount = LightMoney.Satoshis(-movement.IntendedBalanceSat);
        var fee = LightMoney.Satoshis(movement.OffchainFeeSat);
        return new LightningPayment
        {
            Id = hash,
            PaymentHash = hash,
            BOLT11 = InvoiceOf(movement.SentTo),
            Preimage = status == LightningPaymentStatus.Complete
                ? BarkApiHelper.TryGetMetadataString(movement.Metadata, "payment_preimage")
                : null,
            Status = status,
            CreatedAt = BarkLedger.CreatedAt(movement),
            Amount = amount,
            AmountSent = amount + fee,
            Fee = fee
        };
    }

    /// <summary>
    /// Paid ranks 2, Unpaid 1, and any other status 0.
    /// </summary>
    private static int Rank(LightningInvoiceStatus status) =>
        status switch { LightningInvoiceStatus.Unpaid => 1, LightningInvoiceStatus.Paid => 2, _ => 0 };

    private static int Rank(LightningPaymentStatus status) =>
        status switch { LightningPaymentStatus.Pending => 1, LightningPaymentStatus.Complete => 2, _ => 0 };

    /// <summary>
    /// A null or negative offset becomes 0, and values above int.MaxValue are capped so the cast
    /// cannot overflow.
    /// </summary>
    private static int Offset(long? offsetIndex) =>
        (int)Math.Clamp(offsetIndex ?? 0, 0, int.MaxValue);

    private static string? InvoiceOf(IEnumerable<MovementDestination>? destinations)
    {
        var destination = destinations?.FirstOrDefault(d =>
            d.Destination?.Type == PaymentMethod.TypeEnum.Invoice);
        // Uses the first destination of invoice type and ignores the others.
        return destination is null ? null : BarkApiHelper.GetDestinationValue(destination);
    }

    private static BOLT11PaymentRequest? Parse(string? bolt11, Network network)
    {
        if (bolt11 is null)
            return null;
        // Tries the caller's network first, then each candidate network once, and returns the
        // first successful parse.
        foreach (var candidate in BarkNetworks.GetCandidateNetworks().Prepend(network).Distinct())
        {
            if (BOLT11PaymentRequest.TryParse(bolt11, out var request, candidate))
                return request;
        }

        return null;
    }

    private static DateTimeOffset CompletedAt(Movement movement)
    {
        // Completion time is taken as UTC, with creation time used when the movement has no
        // completion time.
        if (movement.Time?.CompletedAt is { } completedAt)
            return new DateTimeOffset(DateTime.SpecifyKind(completedAt, DateTimeKind.Utc));
        return BarkLedger.CreatedAt(movement);
    }
}
