/*
 * Exposes one success event and one error event for each wallet operation, each pair backed by two
 * internal raise methods. A raise method wraps either a typed response or an exception in a shared
 * event-args type and invokes the matching event, passing this instance as sender; with no handler
 * attached it does nothing. The class holds no state besides the event delegates, so nothing is
 * stored or replayed. Subscribers attach handlers, and code inside the assembly calls the raise
 * methods when an operation completes or fails.
 */
using Second.Elnevan.Client;

namespace Second.Elnevan.Api;

/// <summary>
/// The events are public but every raise method is internal, so code outside the assembly can
/// subscribe and unsubscribe yet can never fire an event itself.
/// </summary>
public class WalletApiEvents
{
    /// <summary>
    /// All success events share ApiResponseEventArgs, so the args type alone does not say which
    /// response it carries; the event a handler is attached to does, because this one is only
    /// raised with a WalletApi.AddressApiResponse.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnAddress;

    /// <summary>
    /// The exception is delivered as data inside ExceptionEventArgs, not thrown; nothing in this
    /// class rethrows it, so a caller relying on this path sees a failure only if it subscribes
    /// here.
    /// </summary>
    public event EventHandler<ExceptionEventArgs> OnErrorAddress;

    /// <summary>
    /// The null-conditional invoke reads the delegate once, so a handler removed on another thread
    /// between the check and the call cannot cause a NullReferenceException; with no subscribers
    /// the args object is never allocated.
    /// </summary>
    internal void ExecuteOnAddress(WalletApi.AddressApiResponse apiResponse)
    {
        OnAddress?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    /// <summary>
    /// Handlers run synchronously on the caller's thread in subscription order; if one throws,
    /// later handlers are skipped and that exception propagates out of this method to whoever
    /// raised it.
    /// </summary>
    internal void ExecuteOnErrorAddress(Exception exception)
    {
        OnErrorAddress?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// The raise method's parameter type limits this event to WalletApi.ArkInfoApiResponse; passing
    /// a response of another operation would not compile, even though the args type is shared.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnArkInfo;

    public event EventHandler<ExceptionEventArgs> OnErrorArkInfo;

    /// <summary>
    /// apiResponse is not checked for null here; it goes straight into the args constructor, so the
    /// effect of a null response depends on that constructor.
    /// </summary>
    internal void ExecuteOnArkInfo(WalletApi.ArkInfoApiResponse apiResponse)
    {
        OnArkInfo?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorArkInfo(Exception exception)
    {
        OnErrorArkInfo?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// A handler attached after a balance result was raised does not receive it, because no
    /// response is kept once the invoke returns.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnBalance;

    public event EventHandler<ExceptionEventArgs> OnErrorBalance;

    internal void ExecuteOnBalance(WalletApi.BalanceApiResponse apiResponse)
    {
        OnBalance?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    /// <summary>
    /// One ExceptionEventArgs is built per raise, so every handler of a single failure sees the
    /// same args instance, while two failures produce two separate instances.
    /// </summary>
    internal void ExecuteOnErrorBalance(Exception exception)
    {
        OnErrorBalance?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnBip321Uri;

    public event EventHandler<ExceptionEventArgs> OnErrorBip321Uri;

    internal void ExecuteOnBip321Uri(WalletApi.Bip321UriApiResponse apiResponse)
    {
        OnBip321Uri?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorBip321Uri(Exception exception)
    {
        OnErrorBip321Uri?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Success and failure for connecting are separate events; code tracking connection state needs
    /// handlers on both to observe every outcome, since a failure never raises the success event.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnConnected;

    public event EventHandler<ExceptionEventArgs> OnErrorConnected;

    internal void ExecuteOnConnected(WalletApi.ConnectedApiResponse apiResponse)
    {
        OnConnected?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorConnected(Exception exception)
    {
        OnErrorConnected?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// The sender argument is this events object rather than the response, so one handler shared by
    /// several instances can tell them apart by comparing sender.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnCreateWallet;

    public event EventHandler<ExceptionEventArgs> OnErrorCreateWallet;

    internal void ExecuteOnCreateWallet(WalletApi.CreateWalletApiResponse apiResponse)
    {
        OnCreateWallet?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorCreateWallet(Exception exception)
    {
        OnErrorCreateWallet?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Raising order between the success and error events of one operation is decided entirely by
    /// the callers; this class imposes no rule that only one of the pair fires per call.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnDebugInfo;

    public event EventHandler<ExceptionEventArgs> OnErrorDebugInfo;

    internal void ExecuteOnDebugInfo(WalletApi.DebugInfoApiResponse apiResponse)
    {
        OnDebugInfo?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorDebugInfo(Exception exception)
    {
        OnErrorDebugInfo?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// The two vtxo-fetching pairs, plain and encoded, are independent; a handler on one is not
    /// notified by the other's raise method.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnGetVtxo;

    public event EventHandler<ExceptionEventArgs> OnErrorGetVtxo;

    internal void ExecuteOnGetVtxo(WalletApi.GetVtxoApiResponse apiResponse)
    {
        OnGetVtxo?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorGetVtxo(Exception exception)
    {
        OnErrorGetVtxo?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnGetVtxoEncoded;

    public event EventHandler<ExceptionEventArgs> OnErrorGetVtxoEncoded;

    internal void ExecuteOnGetVtxoEncoded(WalletApi.GetVtxoEncodedApiResponse apiResponse)
    {
        OnGetVtxoEncoded?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorGetVtxoEncoded(Exception exception)
    {
        OnErrorGetVtxoEncoded?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Attaching the same handler twice means it runs twice per raise; removing it once leaves one
    /// copy attached, following normal multicast delegate rules.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnHistory;

    public event EventHandler<ExceptionEventArgs> OnErrorHistory;

    internal void ExecuteOnHistory(WalletApi.HistoryApiResponse apiResponse)
    {
        OnHistory?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorHistory(Exception exception)
    {
        OnErrorHistory?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnImportVtxo;

    public event EventHandler<ExceptionEventArgs> OnErrorImportVtxo;

    internal void ExecuteOnImportVtxo(WalletApi.ImportVtxoApiResponse apiResponse)
    {
        OnImportVtxo?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorImportVtxo(Exception exception)
    {
        OnErrorImportVtxo?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Whatever the mnemonic response holds reaches every subscriber of this event unchanged, since
    /// the raise method hands the same object to each handler.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnMnemonic;

    public event EventHandler<ExceptionEventArgs> OnErrorMnemonic;

    internal void ExecuteOnMnemonic(WalletApi.MnemonicApiResponse apiResponse)
    {
        OnMnemonic?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorMnemonic(Exception exception)
    {
        OnErrorMnemonic?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnMovements;

    public event EventHandler<ExceptionEventArgs> OnErrorMovements;

    internal void ExecuteOnMovements(WalletApi.MovementsApiResponse apiResponse)
    {
        OnMovements?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorMovements(Exception exception)
    {
        OnErrorMovements?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnNextRound;

    public event EventHandler<ExceptionEventArgs> OnErrorNextRound;

    internal void ExecuteOnNextRound(WalletApi.NextRoundApiResponse apiResponse)
    {
        OnNextRound?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorNextRound(Exception exception)
    {
        OnErrorNextRound?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Each offboard operation has its own pair; a subscriber interested in both must attach to
    /// both, because neither raise method forwards to the other.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnOffboardAll;

    public event EventHandler<ExceptionEventArgs> OnErrorOffboardAll;

    internal void ExecuteOnOffboardAll(WalletApi.OffboardAllApiResponse apiResponse)
    {
        OnOffboardAll?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorOffboardAll(Exception exception)
    {
        OnErrorOffboardAll?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnOffboardVtxos;

    public event EventHandler<ExceptionEventArgs> OnErrorOffboardVtxos;

    internal void ExecuteOnOffboardVtxos(WalletApi.OffboardVtxosApiResponse apiResponse)
    {
        OnOffboardVtxos?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorOffboardVtxos(Exception exception)
    {
        OnErrorOffboardVtxos?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnPeekAddress;

    public event EventHandler<ExceptionEventArgs> OnErrorPeekAddress;

    internal void ExecuteOnPeekAddress(WalletApi.PeekAddressApiResponse apiResponse)
    {
        OnPeekAddress?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorPeekAddress(Exception exception)
    {
        OnErrorPeekAddress?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Handler work blocks the raiser until it returns, so a slow handler here delays whatever code
    /// called the raise method.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnPendingRounds;

    public event EventHandler<ExceptionEventArgs> OnErrorPendingRounds;

    internal void ExecuteOnPendingRounds(WalletApi.PendingRoundsApiResponse apiResponse)
    {
        OnPendingRounds?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorPendingRounds(Exception exception)
    {
        OnErrorPendingRounds?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// The four refresh pairs are separate; raising one of them never triggers another, and each
    /// has its own error event.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnRefreshAll;

    public event EventHandler<ExceptionEventArgs> OnErrorRefreshAll;

    internal void ExecuteOnRefreshAll(WalletApi.RefreshAllApiResponse apiResponse)
    {
        OnRefreshAll?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorRefreshAll(Exception exception)
    {
        OnErrorRefreshAll?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnRefreshCounterparty;

    public event EventHandler<ExceptionEventArgs> OnErrorRefreshCounterparty;

    internal void ExecuteOnRefreshCounterparty(WalletApi.RefreshCounterpartyApiResponse apiResponse)
    {
        OnRefreshCounterparty?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorRefreshCounterparty(Exception exception)
    {
        OnErrorRefreshCounterparty?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnRefreshDelegated;

    public event EventHandler<ExceptionEventArgs> OnErrorRefreshDelegated;

    internal void ExecuteOnRefreshDelegated(WalletApi.RefreshDelegatedApiResponse apiResponse)
    {
        OnRefreshDelegated?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorRefreshDelegated(Exception exception)
    {
        OnErrorRefreshDelegated?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnRefreshVtxos;

    public event EventHandler<ExceptionEventArgs> OnErrorRefreshVtxos;

    internal void ExecuteOnRefreshVtxos(WalletApi.RefreshVtxosApiResponse apiResponse)
    {
        OnRefreshVtxos?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorRefreshVtxos(Exception exception)
    {
        OnErrorRefreshVtxos?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Sending has two pairs, off-chain and onchain, with distinct response types enforced by the
    /// raise methods' parameters.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnSend;

    public event EventHandler<ExceptionEventArgs> OnErrorSend;

    internal void ExecuteOnSend(WalletApi.SendApiResponse apiResponse)
    {
        OnSend?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorSend(Exception exception)
    {
        OnErrorSend?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnSendOnchain;

    public event EventHandler<ExceptionEventArgs> OnErrorSendOnchain;

    internal void ExecuteOnSendOnchain(WalletApi.SendOnchainApiResponse apiResponse)
    {
        OnSendOnchain?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorSendOnchain(Exception exception)
    {
        OnErrorSendOnchain?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Sync and mailbox sync are independent; a handler must subscribe to each pair whose results
    /// it needs.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnSync;

    public event EventHandler<ExceptionEventArgs> OnErrorSync;

    internal void ExecuteOnSync(WalletApi.SyncApiResponse apiResponse)
    {
        OnSync?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorSync(Exception exception)
    {
        OnErrorSync?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnSyncMailbox;

    public event EventHandler<ExceptionEventArgs> OnErrorSyncMailbox;

    internal void ExecuteOnSyncMailbox(WalletApi.SyncMailboxApiResponse apiResponse)
    {
        OnSyncMailbox?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorSyncMailbox(Exception exception)
    {
        OnErrorSyncMailbox?.Invoke(this, new ExceptionEventArgs(exception));
    }

    public event EventHandler<ApiResponseEventArgs> OnVtxos;

    public event EventHandler<ExceptionEventArgs> OnErrorVtxos;

    internal void ExecuteOnVtxos(WalletApi.VtxosApiResponse apiResponse)
    {
        OnVtxos?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorVtxos(Exception exception)
    {
        OnErrorVtxos?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Adding or removing handlers from several threads does not lose handlers, since field-like
    /// event accessors update the delegate atomically.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnWalletDelete;

    public event EventHandler<ExceptionEventArgs> OnErrorWalletDelete;

    internal void ExecuteOnWalletDelete(WalletApi.WalletDeleteApiResponse apiResponse)
    {
        OnWalletDelete?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    internal void ExecuteOnErrorWalletDelete(Exception exception)
    {
        OnErrorWalletDelete?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// The last pair follows the same contract: the success event gets only
    /// WalletApi.WalletExistsApiResponse, and failures arrive only on the matching error event.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs> OnWalletExists;

    public event EventHandler<ExceptionEventArgs> OnErrorWalletExists;

    internal void ExecuteOnWalletExists(WalletApi.WalletExistsApiResponse apiResponse)
    {
        OnWalletExists?.Invoke(this, new ApiResponseEventArgs(apiResponse));
    }

    /// <summary>
    /// Like every error raise here, this wraps the exception without inspecting it, so null or any
    /// exception type is passed through as given.
    /// </summary>
    internal void ExecuteOnErrorWalletExists(Exception exception)
    {
        OnErrorWalletExists?.Invoke(this, new ExceptionEventArgs(exception));
    }
}
