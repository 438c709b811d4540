/*
 * Reports that a store's wallet daemon could not be restarted, or that it recovered. Healthy
 * chooses the identifier, the message and so the matching Meta entry, and the handler links to the
 * store's Bark settings.
 */
using BTCPayServer.Abstractions.Contracts;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Notifications;

public class BarkDaemonNotification : BaseNotification
{
    private const string TYPE = "bark-daemon";

    /// <summary>
    /// Two identifiers keep failure and recovery as separate notifications: "bark-daemon_recovered"
    /// when Healthy, "bark-daemon_failed" otherwise.
    /// </summary>
    public override string Identifier => Healthy ? $"{TYPE}_recovered" : $"{TYPE}_failed";
    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    /// True once the wallet is stable again; false when we have given up restarting it.
    public bool Healthy { get; set; }

    internal class Handler(LinkGenerator linkGenerator, BTCPayServer.Configuration.BTCPayServerOptions options)
        : BTCPayServer.Services.Notifications.NotificationHandler<BarkDaemonNotification>
    {
        public override string NotificationType => TYPE;

        /// <summary>
        /// The suffixes here must match the two Identifier values.
        /// </summary>
        public override (string identifier, string name)[] Meta =>
        [
            (TYPE, "All daemon health events"),
            ($"{TYPE}_failed", "Daemon crash alert"),
            ($"{TYPE}_recovered", "Daemon recovery")
        ];

        protected override void FillViewModel(BarkDaemonNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;
            vm.Body = notification.Healthy
                ? "Wallet daemon recovered after repeated crashes"
                : "Wallet daemon has stopped unexpectedly and could not be restarted";
            // Both states point to the same Settings page.
            vm.ActionLink = linkGenerator.GetPathByAction(nameof(Controllers.UIBarkController.Settings), "UIBark",
                new { storeId = notification.StoreId }, options.RootPath);
        }
    }
}
