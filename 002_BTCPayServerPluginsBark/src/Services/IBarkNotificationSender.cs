using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Services;
using BTCPayServer.Services.Notifications;
using BTCPayServer.Services.Stores;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Implementers only supply SendNotification; SendToSettingsManagers is a default method whose
/// scope limits recipients to the store's Owner role.
/// </summary>
public interface IBarkNotificationSender
{
    /// <summary>
    /// Sends the notification through the existing notification pipeline.
    /// </summary>
    Task SendNotification(INotificationScope scope, BaseNotification notification);
    
    /// <summary>
    /// Broadcast to store managers with Owner privilege in the given store.
    /// </summary>
    public Task SendToSettingsManagers(string storeId, BaseNotification notification)
    => SendNotification(new StoreScope(storeId, [StoreRoleId.Owner]), notification);
}
