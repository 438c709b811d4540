/*
 * History enums: TransactionSource is finer than TransactionType, adding Board, Exit, ExitFee and
 * Refresh.
 */
namespace BTCPayServer.Plugins.Bark.ViewModels;

public enum TransactionSource
{
    Unknown,
    Ark,
    Lightning,
    OnChain,
    Board,
    Exit,
    ExitFee,
    Refresh
}

public enum TransactionType
{
    Ark,
    Lightning,
    OnChain,
    Unknown
}
