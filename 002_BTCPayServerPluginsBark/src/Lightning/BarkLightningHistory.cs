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
    public const int PageSize = 100;

    /// <summary>
    /// Pending payments are dropped before Skip, so OffsetIndex counts only the payments the caller
    /// can see. Ordering by creation time and then Id keeps pages stable, and each call returns at
    /// most PageSize (100).
    /// </summary>
    public static LightningPayment[] Payments(
        IEnumerable<Movement> movements,
        ListPaymentsParams? request)
    {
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

    /// <summary>
    /// Several send movements can share a hash. Complete wins over Pending, Pending wins over
    /// Failed, and on a tie the newest CreatedAt wins. With afterMovementId set, only movements
    /// with a larger Id are considered. Hashes match case-insensitively.
    /// </summary>
    public static LightningPayment? Payment(
        IEnumerable<Movement> movements,
        string paymentHash,
        int? afterMovementId = null)
    {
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

    private static LightningPayment? ToPayment(Movement movement)
    {
        // A movement without a payment hash maps to null, and OfType removes it from the results.
        var hash = BarkLedger.PaymentHashOf(movement, includePendingSend: true);
        if (hash is null)
            return null;
        // Every status other than Pending or Successful is reported as Failed.
        var status = movement.Status switch
        {
            MovementStatus.Pending => LightningPaymentStatus.Pending,
            MovementStatus.Successful => LightningPaymentStatus.Complete,
            _ => LightningPaymentStatus.Failed
        };
        // A send's intended balance is negative, so it is negated. For example, -1000 sat with a 3
        // sat fee gives Amount 1000 and AmountSent 1003.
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

    private static int Rank(LightningInvoiceStatus status) =>
        status switch { LightningInvoiceStatus.Unpaid => 1, LightningInvoiceStatus.Paid => 2, _ => 0 };

    private static int Rank(LightningPaymentStatus status) =>
        status switch { LightningPaymentStatus.Pending => 1, LightningPaymentStatus.Complete => 2, _ => 0 };

    /// <summary>
    /// A null or negative offset becomes 0, and anything above int.MaxValue is capped so the cast
    /// cannot overflow.
    /// </summary>
    private static int Offset(long? offsetIndex) =>
        (int)Math.Clamp(offsetIndex ?? 0, 0, int.MaxValue);

    /// <summary>
    /// Uses the first Bolt11 destination only. Returns null when there are no destinations or none
    /// is an invoice.
    /// </summary>
    private static string? InvoiceOf(IEnumerable<MovementDestination>? destinations)
    {
        var destination = destinations?.FirstOrDefault(d =>
            d.Destination?.Type == PaymentMethod.TypeEnum.Bolt11Invoice);
        return destination is null ? null : BarkApiHelper.GetDestinationValue(destination);
    }

    private static BOLT11PaymentRequest? Parse(string? bolt11, Network network)
    {
        if (bolt11 is null)
            return null;
        foreach (var candidate in BarkNetworks.GetCandidateNetworks().Prepend(network).Distinct())
        {
            if (BOLT11PaymentRequest.TryParse(bolt11, out var request, candidate))
                return request;
        }

        return null;
    }

    private static DateTimeOffset CompletedAt(Movement movement)
    {
        if (movement.Time?.CompletedAt is { } completedAt)
            return new DateTimeOffset(DateTime.SpecifyKind(completedAt, DateTimeKind.Utc));
        return BarkLedger.CreatedAt(movement);
    }
}
