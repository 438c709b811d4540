namespace BTCPayServer.Plugins.Bark.Services.Ledger;

/// <summary>
/// What bark movement BTCPay has decided the row represents.
/// </summary>
public enum BarkLedgerKind
{
    ArkReceive,
    ArkSend,
    LightningReceive,
    LightningSend,
    Refresh,
    Board,
    Offboard,
    SendOnchain,
    Exit,
    ExitFee,
    ExitClaim,
    OnchainReceive,
    OnchainSend,
    OnchainInternal,
    /// <summary>
    /// Unknown covers a movement that fits none of the other kinds.
    /// </summary>
    Unknown
}
