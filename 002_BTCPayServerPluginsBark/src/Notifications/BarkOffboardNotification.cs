/*
 * Reports the stages of moving a store's VTXOs on chain, where the nullable OffboardSuccess stands
 * for started, completed or failed. Each stage has its own identifier and Meta entry. The handler
 * builds the message from the stage and the destination address when one is known.
 */
using BTCPayServer.Abstractions.Contracts;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Notifications;

public class BarkOffboardNotification : BaseNotification
{
    private const string TYPE = "bark-offboard";

    // null = started, true = completed, false = failed
    public override string Identifier => OffboardSuccess switch
    {
        null => $"{TYPE}_started",
        true => $"{TYPE}_success",
        false => $"{TYPE}_failed"
    };
    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    /// null = started, true = completed, false = failed
    public bool? OffboardSuccess { get; set; }

    /// The on chain address the VTXOs were offboarded to, if known.
    public string? Destination { get; set; }

    internal class Handler(LinkGenerator linkGenerator, BTCPayServer.Configuration.BTCPayServerOptions options)
        : BTCPayServer.Services.Notifications.NotificationHandler<BarkOffboardNotification>
    {
        public override string NotificationType => TYPE;

        /// <summary>
        /// The suffixes mirror the three Identifier outcomes; the bare type entry covers all of
        /// them.
        /// </summary>
        public override (string identifier, string name)[] Meta =>
        [
            (TYPE, "All offboard events"),
            ($"{TYPE}_started", "Offboard started"),
            ($"{TYPE}_success", "Offboard complete"),
            ($"{TYPE}_failed", "Offboard failed")
        ];

        protected override void FillViewModel(BarkOffboardNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;
            // A null destination reads as "on-chain wallet" in every stage's message.
            var destination = notification.Destination ?? "on-chain wallet";
            // Null falls to the default arm and renders as started.
            vm.Body = notification.OffboardSuccess switch
            {
                true => $"VTXOs offboarded to {destination}",
                false => $"VTXO offboard to {destination} failed, check wallet for details",
                _ => $"VTXO offboard to {destination} started, you will be notified when it completes"
            };
            // Every stage links to the VTXOs page, unlike the exit notification, which sends
            // completed runs to Send.
            vm.ActionLink = linkGenerator.GetPathByAction(nameof(Controllers.UIBarkController.VTXOs), "UIBark", new { storeId = notification.StoreId }, options.RootPath);
        }
    }
}
