/*
 * Two kinds of refresh alert; RefreshFailed, as the first member, is the enum's default value.
 */
namespace BTCPayServer.Plugins.Bark.Notifications;

public enum BarkRefreshAlertKind
{
    RefreshFailed,
    Overdue
}
