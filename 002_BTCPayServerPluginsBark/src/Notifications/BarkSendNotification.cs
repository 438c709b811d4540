/*
 * Models one Bark payment-send attempt as a server notification and renders it for display. A
 * caller fills the public properties, using InferNetworkLabel and TruncateDestination to derive
 * NetworkLabel and DestinationHint from the raw destination. The nested Handler turns the stored
 * notification into a view model with a body sentence and a link to the store's Bark page.
 * Identifier picks a success or failure sub-identifier from SendSuccess, and these strings must
 * match the ones Handler.Meta lists.
 */
using System;
using Microsoft.AspNetCore.Routing;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Client.Models;
using BTCPayServer.Configuration;
using BTCPayServer.Services.Notifications;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Notifications;


/// <summary>
/// Notification dispatched whenever a Bark wallet attempts to send funds. Sub-identifiers
/// split success vs. failure.
/// </summary>
public class BarkSendNotification : BaseNotification
{
    private const string TYPE = "bark-send";

    public override string Identifier =>
        SendSuccess? "bark-send_success" : "bark-send_failed";

    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    public string DestinationHint { get; set; } = "";

    public string NetworkLabel { get; set; } = "";

    public bool SendSuccess { get; set; }

    public long? AmountSat { get; set; }

    /// <summary>
    /// Destinations starting with any of the three prefixes (case-insensitive) are labelled
    /// Lightning, and anything else falls back to Ark. The destination must be non-null, because
    /// StartsWith is called on it.
    /// </summary>
    public static string InferNetworkLabel(string destination)
    {
        if (destination.StartsWith("lnbc", StringComparison.OrdinalIgnoreCase) ||
            destination.StartsWith("lntb", StringComparison.OrdinalIgnoreCase) ||
            destination.StartsWith("lnbcrt", StringComparison.OrdinalIgnoreCase))
            return "Lightning";
        return "Ark";
    }

    /// <summary>
    /// Keeps the first 10 characters and appends "..": a 15-character destination becomes 12
    /// characters, and one of 10 or fewer is returned unchanged.
    /// </summary>
    public static string TruncateDestination(string destination) =>
        destination.Length > 10 ? destination.Substring(0, 10) + ".." : destination;

    internal class Handler : NotificationHandler<BarkSendNotification>
    {
        private readonly LinkGenerator _linkGenerator;
        private readonly BTCPayServerOptions _options;

        public Handler(LinkGenerator linkGenerator, BTCPayServerOptions options)
        {
            _linkGenerator = linkGenerator;
            _options = options;
        }

        public override string NotificationType => TYPE;

        /// <summary>
        /// The first entry is the umbrella type, and the other two must equal the strings
        /// Identifier can return.
        /// </summary>
        public override (string identifier, string name)[] Meta =>
            new[]
            {
                (TYPE, "All payment sends"),
                ("bark-send_success", "Payment sent"),
                ("bark-send_failed", "Payment send failed")
            };

        protected override void FillViewModel(BarkSendNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;

            vm.Body = FormatBody(notification);
            // Links to the Index action of UIBark for this store, rooted at the configured
            // RootPath.
            vm.ActionLink = _linkGenerator.GetPathByAction("Index", "UIBark", new { storeId = notification.StoreId }, _options.RootPath);
        }

        private static string FormatBody(BarkSendNotification n)
        {
            var how = string.IsNullOrEmpty(n.NetworkLabel) ? "Ark" : n.NetworkLabel;
            // A null AmountSat compares false, so both null and zero omit the amount. For example,
            // an empty label, 1500 sats and hint "abc" give "Ark payment of 1,500 sats sent to
            // abc" on success. On failure they give "Ark payment of 1,500 sats to abc failed".
            // Digit grouping follows the current culture.
            var sats = n.AmountSat > 0 ? $" of {n.AmountSat:N0} sats" : "";
            var to = string.IsNullOrEmpty(n.DestinationHint) ? "" : $" to {n.DestinationHint}";

            if (!n.SendSuccess)
                return $"{how} payment{sats}{to} failed";

            return $"{how} payment{sats} sent{to}";
        }
    }
}
