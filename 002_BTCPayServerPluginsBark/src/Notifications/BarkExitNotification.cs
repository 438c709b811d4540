/*
 * Reports the stages of a store's emergency exit, where the nullable ExitSuccess stands for
 * started, completed or failed. Each stage has its own identifier and Meta entry. The handler
 * picks both the message and the link target from that same value.
 */
using BTCPayServer.Abstractions.Contracts;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Notifications;

public class BarkExitNotification : BaseNotification
{
    private const string TYPE = "bark-exit";

    // null = started, true = completed, false = failed
    public override string Identifier => ExitSuccess switch
    {
        null => $"{TYPE}_started",
        true => $"{TYPE}_success",
        false => $"{TYPE}_failed"
    };
    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    /// null = started, true = completed, false = failed
    public bool? ExitSuccess { get; set; }

    internal class Handler(LinkGenerator linkGenerator, BTCPayServer.Configuration.BTCPayServerOptions options)
        : BTCPayServer.Services.Notifications.NotificationHandler<BarkExitNotification>
    {
        public override string NotificationType => TYPE;

        /// <summary>
        /// Entries mirror the three Identifier outcomes plus the bare type covering all of them.
        /// </summary>
        public override (string identifier, string name)[] Meta =>
        [
            (TYPE, "All emergency exit events"),
            ($"{TYPE}_started", "Emergency exit started"),
            ($"{TYPE}_success", "Emergency exit complete"),
            ($"{TYPE}_failed", "Emergency exit failed")
        ];

        protected override void FillViewModel(BarkExitNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;
            // A null value, and so any value that is neither true nor false, renders as the
            // started message.
            vm.Body = notification.ExitSuccess switch
            {
                true => "Emergency exit complete, bitcoin landed in your Bark on-chain wallet",
                false => "Emergency exit failed, check wallet for details",
                _ => "Emergency exit started, you will be notified when it completes"
            };
            // Only a completed exit links to Send; started and failed exits link to the VTXOs
            // page.
            var action = notification.ExitSuccess == true ? nameof(Controllers.UIBarkController.Send) : nameof(Controllers.UIBarkController.VTXOs);
            vm.ActionLink = linkGenerator.GetPathByAction(action, "UIBark", new { storeId = notification.StoreId }, options.RootPath);
        }
    }
}
