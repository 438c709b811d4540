namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// What a send destination means for wallet accounting.
/// </summary>
public enum BarkSendDestinationKind
{
    Unknown,
    // Funds stay inside Ark: a send to a VTXO address.
    Ark,
    // A Lightning invoice.
    Lightning,
    // A Lightning address (user@domain).
    LightningAddress,
    // A bitcoin address.
    Onchain
}

/// <summary>
/// Stages of an exit; Unknown for a state not mapped here.
/// </summary>
public enum BarkExitStateKind
{
    Unknown,
    Started,
    Processing,
    AwaitingDelta,
    Claimable,
    ClaimInProgress,
    Claimed,
    AlreadySpent,
    Swept,
    Canceled
}

/// <summary>
/// Series for the balance chart: Total across the wallet, or the Ark part alone.
/// </summary>
public enum BarkBalanceSeries
{
    Total,
    Ark
}
