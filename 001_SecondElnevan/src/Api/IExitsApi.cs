using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IExitsApi : IApi
{
    /// <summary>
    /// Events
    /// </summary>
    ExitsApiEvents Events { get; }
    /// <summary>
    /// Estimate the fee required to perform an emergency exit for the provided VTXOs.
    /// </summary>
    /// <remarks>
    /// For each VTXO ID the package is fetched, the validated exit fee child transaction is extracted, and the combined fee is returned.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IEmergencyExitFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IEmergencyExitFeeApiResponse> EmergencyExitFeeAsync(Second.Elnevan.Client.Option<string> vtxoIds = default, Second.Elnevan.Client.Option<double> feeRateSatPerVb = default, Second.Elnevan.Client.Option<string> destination = default, Second.Elnevan.Client.Option<double> feeMargin = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the fee required to perform an emergency exit for the provided VTXOs.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IEmergencyExitFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IEmergencyExitFeeApiResponse> EmergencyExitFeeOrDefaultAsync(Second.Elnevan.Client.Option<string> vtxoIds = default, Second.Elnevan.Client.Option<double> feeRateSatPerVb = default, Second.Elnevan.Client.Option<string> destination = default, Second.Elnevan.Client.Option<double> feeMargin = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Cancel an ongoing exit
    /// </summary>
    /// <remarks>
    /// Cancel an ongoing exit for a specific vtxo. Note that this only works if the exit is still pending, and has not been broadcast.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitCancelApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitCancelApiResponse> ExitCancelAsync(string vtxoId, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Cancel an ongoing exit
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitCancelApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitCancelApiResponse> ExitCancelOrDefaultAsync(string vtxoId, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Claim a set or an entire exit
    /// </summary>
    /// <remarks>
    /// This will create a transaction to claim a completed exit at a destination address of your choice.<br/>If a destination address is not provided, the funds will go to your onchain wallet - effectively &#x60;emergency-exit&#x60;.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitClaimAllApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitClaimAllApiResponse> ExitClaimAllAsync(ExitClaimAllRequest exitClaimAllRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Claim a set or an entire exit
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitClaimAllApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitClaimAllApiResponse> ExitClaimAllOrDefaultAsync(ExitClaimAllRequest exitClaimAllRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Claim a set or an entire exit
    /// </summary>
    /// <remarks>
    /// This will create a transaction to claim a completed exit at a destination address of your choice.<br/>If a destination address is not provided, the funds will go to your onchain wallet - effectively &#x60;emergency-exit&#x60;.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitClaimVtxosApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitClaimVtxosApiResponse> ExitClaimVtxosAsync(ExitClaimVtxosRequest exitClaimVtxosRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Claim a set or an entire exit
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitClaimVtxosApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitClaimVtxosApiResponse> ExitClaimVtxosOrDefaultAsync(ExitClaimVtxosRequest exitClaimVtxosRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Pre-sign the exit child transaction for the provided VTXOs
    /// </summary>
    /// <remarks>
    /// This will pre-sign the exit child transaction of the provided VTXOs.<br/>For runtimes that signal that pre-signing is expected and beneficial.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitPresignApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitPresignApiResponse> ExitPresignAsync(ExitPresignRequest exitPresignRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Pre-sign the exit child transaction for the provided VTXOs
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitPresignApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitPresignApiResponse> ExitPresignOrDefaultAsync(ExitPresignRequest exitPresignRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Advance an exit process (OUTDATED)
    /// </summary>
    /// <remarks>
    /// This will attempt to advance the exit process for the wallet. It will broadcast transactions and wait for confirmations as needed.<br/>This function will return the wallet status after the process is complete.<br/>This function is only available to continue a partially going exits started with elnevan.<br/>You can't use this function to start a unilateral exit from scratch with a mnemonic that was already used in elnevan.<br/><h4>Deprecated</h4> Please use the &#x60;sync-progress&#x60; endpoint to advance the exit process, and the &#x60;claim&#x60; endpoint to claim the exits when they are done.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitProgressApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitProgressApiResponse> ExitProgressAsync(ExitProgressRequest exitProgressRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Advance an exit process (OUTDATED)
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitProgressApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitProgressApiResponse> ExitProgressOrDefaultAsync(ExitProgressRequest exitProgressRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Start a unilateral exit for all VTXOs in the wallet
    /// </summary>
    /// <remarks>
    /// This will start the unilateral exit process for all VTXOs in the wallet.<br/>It will mark the VTXOs to be exited, and then progress the exit.<br/>If you want more control over the process, you should use &#x60;start-vtxos-exit&#x60; instead.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitStartAllApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitStartAllApiResponse> ExitStartAllAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Start a unilateral exit for all VTXOs in the wallet
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitStartAllApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitStartAllApiResponse> ExitStartAllOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Start unilateral exits for the specified VTXOs
    /// </summary>
    /// <remarks>
    /// This will mark specific VTXOs to be exited.<br/>It will mark the specified VTXOs to be exited, and then wait for the next &#x60;sync&#x60; call to progress the exit.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitStartVtxosApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitStartVtxosApiResponse> ExitStartVtxosAsync(ExitStartRequest exitStartRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Start unilateral exits for the specified VTXOs
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IExitStartVtxosApiResponse"/></returns>
    System.Threading.Tasks.Task<IExitStartVtxosApiResponse> ExitStartVtxosOrDefaultAsync(ExitStartRequest exitStartRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for all VTXOs in the exit process
    /// </summary>
    /// <remarks>
    /// This will return the exit status, which may include a tx package, to unilaterally exit offchain VTXOs.<br/>You can use this to periodically poll the status of your exits.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetAllExitStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetAllExitStatusApiResponse> GetAllExitStatusAsync(Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for all VTXOs in the exit process
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetAllExitStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetAllExitStatusApiResponse> GetAllExitStatusOrDefaultAsync(Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for all VTXOs in the exit process (OUTDATED)
    /// </summary>
    /// <remarks>
    /// This will return the exit status, which may include a tx package, to unilaterally exit offchain VTXOs.<br/>This endpoint is deprecated and will be removed.<br/>To get a status of a specific VTXO, use the &#x60;status/{vtxo_id}&#x60; endpoint instead.<br/>To get the status of all VTXOs, use the &#x60;list/status&#x60; endpoint instead.<br/><h4>Deprecated</h4> Use the new &#x60;status/{vtxo_id}&#x60; to get the exit status for a single vtxo, or use the &#x60;list/status&#x60; endpoint to get the status of all VTXOs.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetAllExitStatusDeprecatedApiResponse"/></returns>
    [System.Obsolete]
    System.Threading.Tasks.Task<IGetAllExitStatusDeprecatedApiResponse> GetAllExitStatusDeprecatedAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for all VTXOs in the exit process (OUTDATED)
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetAllExitStatusDeprecatedApiResponse"/></returns>
    [System.Obsolete]
    System.Threading.Tasks.Task<IGetAllExitStatusDeprecatedApiResponse> GetAllExitStatusDeprecatedOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for a vtxo
    /// </summary>
    /// <remarks>
    /// This will return the exit status, which may include a tx package, to unilaterally exit offchain VTXOs.<br/>You can use this to periodically poll the status of your exit.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetExitStatusByVtxoIdApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetExitStatusByVtxoIdApiResponse> GetExitStatusByVtxoIdAsync(string vtxoId, Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for a vtxo
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetExitStatusByVtxoIdApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetExitStatusByVtxoIdApiResponse> GetExitStatusByVtxoIdOrDefaultAsync(string vtxoId, Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for a vtxo (OUTDATED)
    /// </summary>
    /// <remarks>
    /// This will return the exit status, which may include a tx package, to unilaterally exit offchain VTXOs.<br/>You can use this to periodically poll the status of your exit.<br/><h4>Deprecated</h4> This API route will be removed. Use &#x60;exits/status/{vtxo_id}&#x60; instead.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetExitStatusByVtxoIdDeprecatedApiResponse"/></returns>
    [System.Obsolete]
    System.Threading.Tasks.Task<IGetExitStatusByVtxoIdDeprecatedApiResponse> GetExitStatusByVtxoIdDeprecatedAsync(string vtxoId, Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for a vtxo (OUTDATED)
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetExitStatusByVtxoIdDeprecatedApiResponse"/></returns>
    [System.Obsolete]
    System.Threading.Tasks.Task<IGetExitStatusByVtxoIdDeprecatedApiResponse> GetExitStatusByVtxoIdDeprecatedOrDefaultAsync(string vtxoId, Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the all exit completed since you started the latest unilateral exit
    /// </summary>
    /// <remarks>
    /// This will return the exit status of all exit transactions that are already completed.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetFinishedExitsApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetFinishedExitsApiResponse> GetFinishedExitsAsync(Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the all exit completed since you started the latest unilateral exit
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetFinishedExitsApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetFinishedExitsApiResponse> GetFinishedExitsOrDefaultAsync(Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for all vtxos killed via unilateral exit
    /// </summary>
    /// <remarks>
    /// This will return the exit status, which may include a tx package, to unilaterally exit offchain VTXOs.<br/>You can use this to periodically poll the status of your exits.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetLiveExitStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetLiveExitStatusApiResponse> GetLiveExitStatusAsync(Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the exit status for all vtxos killed via unilateral exit
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetLiveExitStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetLiveExitStatusApiResponse> GetLiveExitStatusOrDefaultAsync(Second.Elnevan.Client.Option<bool> history = default, Second.Elnevan.Client.Option<bool> transactions = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Compute the remaining steps to unroll exit VTXOs
    /// </summary>
    /// <remarks>
    /// This will return the transactions needed to complete the unilateral exit of the specified VTXOs.<br/>It will not broadcast any transactions, but will return the unsigned tx package that can be used to unilaterally exit the offchain VTXOs.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IRemainingExitTransactionsApiResponse"/></returns>
    System.Threading.Tasks.Task<IRemainingExitTransactionsApiResponse> RemainingExitTransactionsAsync(Second.Elnevan.Client.Option<string> vtxoIds = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Compute the remaining steps to unroll exit VTXOs
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IRemainingExitTransactionsApiResponse"/></returns>
    System.Threading.Tasks.Task<IRemainingExitTransactionsApiResponse> RemainingExitTransactionsOrDefaultAsync(Second.Elnevan.Client.Option<string> vtxoIds = default, System.Threading.CancellationToken cancellationToken = default);

}
