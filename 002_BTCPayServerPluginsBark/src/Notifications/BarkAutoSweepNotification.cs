/*
 * Describes one automatic sweep event for a store: Kind selects the event and the optional fields
 * fill in its details. Identifier joins the type and the kind, as in "bark-auto-sweep_failed", so
 * each kind matches its own Meta entry and is raised separately. The handler renders the text
 * through Describe and links to the store's Bark settings at the auto sweep section.
 */
using BTCPayServer.Abstractions.Contracts;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Notifications;

public class BarkAutoSweepNotification : BaseNotification
{
    private const string TYPE = "bark-auto-sweep";

    /// <summary>
    /// Each value appears as an Identifier suffix, a Meta entry and a Describe case, so a new kind
    /// needs all three.
    /// </summary>
    public static class Kinds
    {
        public const string Swept = "swept";
        public const string Failed = "failed";
        public const string Paused = "paused";
        public const string DestinationChanged = "destination_changed";
        public const string Enabled = "enabled";
        public const string Disabled = "disabled";
        public const string FeesChanged = "fees_changed";
    }

    public override string Identifier => $"{TYPE}_{Kind}";

    public override string NotificationType => TYPE;

    public string StoreId { get; set; } = "";

    // "swept", "failed", "paused", "destination_changed", "enabled", "disabled", "fees_changed".
    public string Kind { get; set; } = Kinds.Swept;

    public long? AmountSat { get; set; }

    public long? FeeSat { get; set; }

    public string? Destination { get; set; }

    public string? Actor { get; set; }

    public string? Reason { get; set; }

    public int? RetryInMinutes { get; set; }

    /// <summary>
    /// Kind picks the template, and unknown kinds fall back to a generic line. The fee clause
    /// appears only when FeeSat is set, and the retry clause only when RetryInMinutes is set.
    /// </summary>
    internal static string Describe(BarkAutoSweepNotification n)
    {
        // Empty when no actor is given; otherwise a suffix with a leading space that is appended
        // directly to the change messages.
        var who = string.IsNullOrWhiteSpace(n.Actor) ? "" : $" by {n.Actor}";
        // A null destination reads as a generic phrase instead of leaving a gap in the sentence.
        var destination = n.Destination ?? "the sweep destination";
        return n.Kind switch
        {
            Kinds.Swept => n.FeeSat is { } fee
                ? $"Swept {n.AmountSat:N0} sats to {destination} (fee {fee:N0} sats)"
                : $"Swept {n.AmountSat:N0} sats to {destination}",
            Kinds.Failed => n.RetryInMinutes is { } retry
                ? $"Automatic sweep to {destination} failed, retrying in {FormatMinutes(retry)}"
                : $"Automatic sweep to {destination} failed",
            Kinds.Paused => $"Automatic sweeps paused: {n.Reason ?? "check Bark settings"}",
            Kinds.DestinationChanged => $"Automatic sweep destination changed to {destination}{who}",
            Kinds.Enabled => $"Automatic sweeps to {destination} turned on{who}",
            Kinds.Disabled => $"Automatic sweeps turned off{who}",
            Kinds.FeesChanged => "The Ark server changed its on-chain payment fees. Review the fee tier of your automatic sweeps",
            _ => "Automatic sweep update"
        };
    }

    /// <summary>
    /// Values below 60 are shown as minutes. Larger values become whole hours, truncated: 90 gives
    /// "1 hour" and 150 gives "2 hours".
    /// </summary>
    private static string FormatMinutes(int minutes) => minutes < 60
        ? $"{minutes} minutes"
        : $"{minutes / 60} {(minutes / 60 == 1 ? "hour" : "hours")}";

    internal class Handler(LinkGenerator linkGenerator, BTCPayServer.Configuration.BTCPayServerOptions options)
        : BTCPayServer.Services.Notifications.NotificationHandler<BarkAutoSweepNotification>
    {
        public override string NotificationType => TYPE;

        /// <summary>
        /// The bare type entry covers every kind; the remaining entries match the Identifier values
        /// one to one.
        /// </summary>
        public override (string identifier, string name)[] Meta =>
        [
            (TYPE, "All automatic sweep events"),
            ($"{TYPE}_{Kinds.Swept}", "Automatic sweep completed"),
            ($"{TYPE}_{Kinds.Failed}", "Automatic sweep failed"),
            ($"{TYPE}_{Kinds.Paused}", "Automatic sweeps paused"),
            ($"{TYPE}_{Kinds.DestinationChanged}", "Automatic sweep destination changed"),
            ($"{TYPE}_{Kinds.Enabled}", "Automatic sweeps turned on"),
            ($"{TYPE}_{Kinds.Disabled}", "Automatic sweeps turned off"),
            ($"{TYPE}_{Kinds.FeesChanged}", "Ark server on-chain payment fees changed")
        ];

        protected override void FillViewModel(BarkAutoSweepNotification notification, NotificationViewModel vm)
        {
            vm.Identifier = notification.Identifier;
            vm.Type = notification.NotificationType;
            vm.StoreId = notification.StoreId;
            vm.Body = Describe(notification);
            var link = linkGenerator.GetPathByAction(nameof(Controllers.UIBarkController.Settings),
                "UIBark",
                new { storeId = notification.StoreId },
                options.RootPath);
            // The section anchor is added only when a path was generated; otherwise the link stays
            // null.
            vm.ActionLink = link is null ? null : link + "#auto-sweep";
        }
    }
}
