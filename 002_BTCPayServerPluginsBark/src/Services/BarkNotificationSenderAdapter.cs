using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Services.Notifications;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Hands the plugin's notifications to the host's notification sender.
/// </summary>
public sealed class BarkNotificationSenderAdapter(NotificationSender sender) : IBarkNotificationSender
{
    public Task SendNotification(INotificationScope scope, BaseNotification notification)
        => sender.SendNotification(scope, notification);
}
