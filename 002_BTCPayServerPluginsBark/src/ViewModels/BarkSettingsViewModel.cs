using System;
using System.Collections.Generic;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// On-chain amounts are in sats. For example, a balance of 5000 with 3000 spendable gives
/// OnchainNotSpendableSat of 2000, and with the default 1000 minimum
/// OnchainConfirmationWouldCoverExit is true. The total balance, not the unconfirmed part, is what
/// gets compared with the minimum. A spendable amount above the balance clamps to 0.
/// </summary>
public sealed class BarkSettingsViewModel : BarkBaseViewModel
{
    public bool PaymentsEnabled { get; set; }
    public string? BarkServerAddress { get; set; }
    public string? BitcoinNodeAddress { get; set; }
    /// <summary>
    /// Starts enabled, so a new model has Branta verification on until it is set otherwise.
    /// </summary>
    public bool BrantaVerificationEnabled { get; set; } = true;
    public bool RefreshOnReceive { get; set; }
    /// <summary>
    /// Null means no threshold is chosen. Nothing here caps the posted value;
    /// MaxAutoRefreshThresholdHours only feeds the view.
    /// </summary>
    public int? AutoRefreshThresholdHours { get; set; }

    /// <summary>
    /// Upper bound for <see cref="AutoRefreshThresholdHours"/>, populated by the server at GET time
    /// so the view's slider/input max stays in lock-step with the backend. Marked <c>BindNever</c>
    /// so the posted form value can't override what the server actually enforces.
    /// </summary>
    [BindNever]
    public int? MaxAutoRefreshThresholdHours { get; set; }

    /// <summary>
    /// These BindNever members are ignored on post. The server must repopulate them before
    /// re-rendering, or the view sees an empty directory, no threshold options, an incomplete setup
    /// and no wallet problem.
    /// </summary>
    [BindNever]
    public string DataDirectory { get; set; } = string.Empty;

    [BindNever]
    public IReadOnlyList<RefreshThresholdOption> AutoRefreshThresholdOptions { get; set; } = new List<RefreshThresholdOption>();
    [BindNever]
    public bool SetupComplete { get; set; }
    [BindNever]
    public BarkWalletProblem? WalletProblem { get; set; }

    /// <summary>
    /// On-chain wallet balance, or 0 when it could not be loaded. The emergency-exit gate is
    /// independent of <see cref="SetupComplete"/>.
    /// </summary>
    [BindNever]
    public long OnchainBalanceSat { get; set; }

    /// <summary>
    /// Portion of the confirmed (trusted) on-chain balance. The unconfirmed remainder isn't
    /// spendable, so the page surfaces it and recommends confirming before exiting.
    /// </summary>
    [BindNever]
    public long OnchainSpendableSat { get; set; }

    /// <summary>On-chain sats that exist but aren't spendable yet (still unconfirmed). Zero when everything is spendable.</summary>
    public long OnchainNotSpendableSat => Math.Max(0, OnchainBalanceSat - OnchainSpendableSat);

    /// <summary>
    /// The unspendable on-chain balance is plausibly at least the recommended minimum, so
    /// confirming it would fund an emergency exit: recommend waiting rather than warn it
    /// falls short and initiate early.
    /// </summary>
    public bool OnchainConfirmationWouldCoverExit =>
        OnchainNotSpendableSat > 0 && OnchainBalanceSat >= MinimumEmergencyExitOnchainBalanceSat;

    /// <summary>
    /// Best-effort live estimate of what this wallet's own emergency exit would cost, or null
    /// when it can't be computed.
    /// </summary>
    [BindNever]
    public BarkExitFeeEstimate? EmergencyExitFeeEstimate { get; set; }

    /// <summary>
    /// True when the wallet's spendable on-chain balance covers its current minimum for an
    /// emergency exit.
    /// </summary>
    [BindNever]
    public bool HasSufficientEmergencyExitBalance { get; set; }

    /// <summary>
    /// True when the wallet reports at least one spendable vtxo-level balance.
    /// </summary>
    [BindNever]
    public bool HasSpendableVtxos { get; set; }

    /// <summary>
    /// True when this store already has an emergency exit on the books, so a second exit is refused.
    /// </summary>
    [BindNever]
    public bool HasEmergencyExitInProgress { get; set; }

    /// <summary>
    /// Drives the "your exit is in progress" panel.
    /// </summary>
    [BindNever]
    public bool ShowEmergencyExitInProgress { get; set; }

    /// <summary>
    /// Minimum on-chain sats recommended before confirming an emergency exit. The fallback for
    /// when no live estimate is available.
    /// </summary>
    [BindNever]
    public long MinimumEmergencyExitOnchainBalanceSat { get; set; } = BarkExitStatusService.MinimumOnchainBalanceSat;
}
