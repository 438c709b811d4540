namespace Second.Elnevan.Api;

using Second.Elnevan.Client;

/// <summary>
/// Represents the callbacks and events for the API client.
/// </summary>
public class OnchainApiEvents {
    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainAddress"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainAddress;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainAddress"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainAddress;

    /// <summary>
    /// The delegate is read once, so a handler removed on another thread between the null check and
    /// the call cannot cause a NullReferenceException. With no subscriber the whole call is
    /// skipped, and the event args are never built. Handlers run synchronously on the calling
    /// thread in subscription order. If one throws, later handlers do not run and the exception
    /// reaches the caller. The same holds for every Execute method in this class.
    /// </summary>
    internal void ExecuteOnOnchainAddress(OnchainApi.OnchainAddressApiResponse apiResponse)
        => OnOnchainAddress?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    /// <summary>
    /// This only reports the exception to subscribers. It is wrapped, not rethrown here, so with no
    /// subscriber nothing in this class surfaces it.
    /// </summary>
    internal void ExecuteOnErrorOnchainAddress(Exception exception)
        => OnErrorOnchainAddress?.Invoke(this, new ExceptionEventArgs(exception));

    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainBalance"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainBalance;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainBalance"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainBalance;

    /// <summary>
    /// The sender is this events object, not the OnchainApi that made the call. A handler attached
    /// to several instances can tell them apart only by that sender.
    /// </summary>
    internal void ExecuteOnOnchainBalance(OnchainApi.OnchainBalanceApiResponse apiResponse)
        => OnOnchainBalance?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    internal void ExecuteOnErrorOnchainBalance(Exception exception)
        => OnErrorOnchainBalance?.Invoke(this, new ExceptionEventArgs(exception));

    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainDrain"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainDrain;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainDrain"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainDrain;

    internal void ExecuteOnOnchainDrain(OnchainApi.OnchainDrainApiResponse apiResponse)
        => OnOnchainDrain?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    internal void ExecuteOnErrorOnchainDrain(Exception exception)
        => OnErrorOnchainDrain?.Invoke(this, new ExceptionEventArgs(exception));

    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainSend"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainSend;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainSend"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainSend;

    internal void ExecuteOnOnchainSend(OnchainApi.OnchainSendApiResponse apiResponse)
        => OnOnchainSend?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    internal void ExecuteOnErrorOnchainSend(Exception exception)
        => OnErrorOnchainSend?.Invoke(this, new ExceptionEventArgs(exception));

    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainSendMany"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainSendMany;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainSendMany"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainSendMany;

    internal void ExecuteOnOnchainSendMany(OnchainApi.OnchainSendManyApiResponse apiResponse)
        => OnOnchainSendMany?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    internal void ExecuteOnErrorOnchainSendMany(Exception exception)
        => OnErrorOnchainSendMany?.Invoke(this, new ExceptionEventArgs(exception));

    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainSync"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainSync;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainSync"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainSync;

    internal void ExecuteOnOnchainSync(OnchainApi.OnchainSyncApiResponse apiResponse)
        => OnOnchainSync?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    internal void ExecuteOnErrorOnchainSync(Exception exception)
        => OnErrorOnchainSync?.Invoke(this, new ExceptionEventArgs(exception));

    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainTransactions"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainTransactions;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainTransactions"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainTransactions;

    internal void ExecuteOnOnchainTransactions(OnchainApi.OnchainTransactionsApiResponse apiResponse)
        => OnOnchainTransactions?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    internal void ExecuteOnErrorOnchainTransactions(Exception exception)
        => OnErrorOnchainTransactions?.Invoke(this, new ExceptionEventArgs(exception));

    /// <summary>
    /// Event handler for responses from <see cref="OnchainApi.OnchainUtxos"/>.
    /// </summary>
    public event EventHandler<ApiResponseEventArgs>? OnOnchainUtxos;

    /// <summary>
    /// Event handler for exceptions from <see cref="OnchainApi.OnchainUtxos"/>.  
    /// </summary>
    public event EventHandler<ExceptionEventArgs>? OnErrorOnchainUtxos;

    internal void ExecuteOnOnchainUtxos(OnchainApi.OnchainUtxosApiResponse apiResponse)
        => OnOnchainUtxos?.Invoke(this, new ApiResponseEventArgs(apiResponse));

    internal void ExecuteOnErrorOnchainUtxos(Exception exception)
        => OnErrorOnchainUtxos?.Invoke(this, new ExceptionEventArgs(exception));
}
