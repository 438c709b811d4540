/*
 * Flags a store whose Bark wallet data is missing or belongs to another wallet, and sends the user
 * to the restore page. Problem selects between two identifiers, two messages and two Meta entries,
 * so each cause is raised and cleared on its own.
 */
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Configuration;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Notifications;

public class BarkWalletNotification : BaseNotification
{
    private const string TYPE = "bark-wallet";

    // One notification per (store, cause) so both can be raised and resolved independently.
    public override string Identifier => Problem == BTCPayServer.Plugins.Bark.Services.BarkWalletProblem.Missing
        ? $"{TYPE}_missing"
        : $"{TYPE}_mismatch";

    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    /// <summary>
    /// Only Missing is tested by value; any other value is treated as a mismatch in both Identifier
    /// and Body.
    /// </summary>
    public BTCPayServer.Plugins.Bark.Services.BarkWalletProblem Problem { get; set; }

    internal class Handler(LinkGenerator linkGenerator, BTCPayServerOptions options)
        : BTCPayServer.Services.Notifications.NotificationHandler<BarkWalletNotification>
    {
        public override string NotificationType => TYPE;

        /// <summary>
        /// The suffixes must match the two Identifier values; the bare type entry covers both.
        /// </summary>
        public override (string identifier, string name)[] Meta =>
        [
            (TYPE, "All wallet data events"),
            ($"{TYPE}_missing", "Wallet data missing"),
            ($"{TYPE}_mismatch", "Wallet data belongs to another wallet")
        ];

        protected override void FillViewModel(BarkWalletNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;
            vm.Body = notification.Problem == BTCPayServer.Plugins.Bark.Services.BarkWalletProblem.Missing
                ? "Bark wallet data is missing. Ark and Lightning payments are paused until you restore the wallet from its seed phrase."
                : "Bark wallet data does not belong to this store's wallet. Ark and Lightning payments are paused until you restore the wallet from its seed phrase.";
            // Both problems link to RestoreWallet, because the message for either one asks for a
            // restore from the seed phrase.
            vm.ActionLink = linkGenerator.GetPathByAction(nameof(Controllers.UIBarkController.RestoreWallet), "UIBark", new { storeId = notification.StoreId }, options.RootPath);
        }
    }
}
