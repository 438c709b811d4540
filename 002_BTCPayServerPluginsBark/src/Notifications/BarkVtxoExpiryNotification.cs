/*
 * Alerts a store that its VTXOs need a manual refresh, either because automatic refresh failed or
 * because they are near expiry and unrefreshed. All alerts share one identifier whatever their
 * Kind. FormatBody builds the message from kind, count, amount and hours left, and the link goes
 * to the VTXOs page.
 */
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Configuration;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Notifications;

public class BarkVtxoExpiryNotification : BaseNotification
{
    private const string TYPE = "bark-vtxo-expiry";

    public override string Identifier => TYPE;
    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    public BarkRefreshAlertKind Kind { get; set; }

    public int VtxoCount { get; set; }

    public long AmountSat { get; set; }

    // Only meaningful for the overdue kind.
    public int HoursLeft { get; set; }

    internal class Handler(LinkGenerator linkGenerator, BTCPayServerOptions options)
        : BTCPayServer.Services.Notifications.NotificationHandler<BarkVtxoExpiryNotification>
    {
        public override string NotificationType => TYPE;

        public override (string identifier, string name)[] Meta =>
        [
            (TYPE, "VTXO refresh alert")
        ];

        protected override void FillViewModel(BarkVtxoExpiryNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;
            vm.Body = FormatBody(notification);
            vm.ActionLink = linkGenerator.GetPathByAction(nameof(Controllers.UIBarkController.VTXOs), "UIBark", new { storeId = notification.StoreId }, options.RootPath);
        }

        internal static string FormatBody(BarkVtxoExpiryNotification n)
        {
            // A count of zero or less gives a generic message that ignores kind, amount and hours.
            if (n.VtxoCount <= 0)
                return "Automatic VTXO refresh failed. Refresh your VTXOs manually now.";

            var countText =
                $"{n.VtxoCount} {BarkApiHelper.Pluralize(n.VtxoCount, "VTXO")}";
            // The sats clause is omitted when the amount is not positive.
            var amount = n.AmountSat > 0 ? $" ({n.AmountSat:N0} sats)" : "";

            // Only Overdue reads HoursLeft; every other kind gets the refresh-failed message.
            if (n.Kind == BarkRefreshAlertKind.Overdue)
            {
                // HoursLeft of 0 or below reads "less than an hour"; 5 reads "~5 " followed by the
                // Pluralize form of "hour".
                var when = n.HoursLeft < 1 ? "less than an hour" : $"~{n.HoursLeft} {BarkApiHelper.Pluralize(n.HoursLeft, "hour")}";
                return $"{countText}{amount} expire in {when} and automatic refresh has not completed. Refresh them manually now.";
            }

            return $"Automatic refresh failed for {countText}{amount}. Refresh them manually now.";
        }
    }
}
