/*
 * Notifies a store of an incoming payment, labelled Lightning or Ark, and includes the amount when
 * it is positive. Identifier is the fixed type, so every receipt shares one identifier and one
 * Meta entry. The link points to the store's Bark Index page.
 */
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Client.Models;
using BTCPayServer.Configuration;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Notifications;

public class BarkReceiveNotification : BaseNotification
{
    private const string TYPE = "bark-receive";

    public override string Identifier => TYPE;
    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    public long AmountSat { get; set; }

    // Derived from the event's subsystem name:
    // "bark.lightning_receive" = "Lightning", "bark.receive" = "Ark".
    public string NetworkLabel { get; set; } = "";

    /// <summary>
    /// Only the exact name "bark.lightning_receive" maps to Lightning; every other name, including
    /// "bark.receive", maps to Ark.
    /// </summary>
    public static string SubsystemToNetworkLabel(string subsystemName) =>
        subsystemName == "bark.lightning_receive" ? "Lightning" : "Ark";

    internal class Handler(LinkGenerator linkGenerator, BTCPayServerOptions options)
        : BTCPayServer.Services.Notifications.NotificationHandler<BarkReceiveNotification>
    {
        public override string NotificationType => TYPE;

        public override (string identifier, string name)[] Meta =>
        [
            (TYPE, "Payment received"),
        ];

        protected override void FillViewModel(BarkReceiveNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;
            // An empty label, as on a notification built without one, shows as Ark.
            var networkLabel = string.IsNullOrEmpty(notification.NetworkLabel) ? "Ark" : notification.NetworkLabel;
            // A zero or negative amount drops the clause. A Lightning receipt of 1500 sats reads
            // "Lightning payment of 1,500 sats received" (grouping follows the current culture);
            // with 0 it reads "Lightning payment received".
            var amount = notification.AmountSat > 0 ? $" of {notification.AmountSat:N0} sats" : "";
            vm.Body = $"{networkLabel} payment{amount} received";
            vm.ActionLink = linkGenerator.GetPathByAction(nameof(Controllers.UIBarkController.Index), "UIBark", new { storeId = notification.StoreId }, options.RootPath);
        }
    }
}
