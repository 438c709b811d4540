using BTCPayServer.Plugins.Bark.Services;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Both members are init-only. UnapprovedServers is required, so the page model cannot be built
/// without the pending list, even when that list is empty.
/// </summary>
public sealed class BarkServersViewModel : BarkBaseViewModel
{
    /// <summary>
    /// Endpoints the daemon presented but the operator hasn't approved. Surfaced
    /// at the top of the page (when non-empty) so the operator can't miss
    /// a pending approval.
    /// </summary>
    public required BarkUnapprovedEndpoints UnapprovedServers { get; init; }

    /// <summary>
    /// True when the current wallet is online enough for the approve/replace
    /// buttons to work. Drives "(offline)" hints and disabled buttons.
    /// </summary>
    public bool CanApproveServers { get; init; }
}
