using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Text.Json;

using Microsoft.Extensions.Hosting;
using Second.Elnevan.Client;
using System.Web;


namespace Second.Elnevan.Api;

/// <summary>
/// Represents an Api
/// </summary>
public interface IOnchainApi : IApi
{
    /// <summary>
    /// An event to set the HTTP request, after the request has been made
    /// </summary>
    OnchainApiEvents Events { get; }

    /// <summary>
    /// Receive a bitcoin address from the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Address" /></returns>
    System.Threading.Tasks.Task<IOnchainAddressApiResponse> OnchainAddressAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Receive a bitcoin address from the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Address" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainAddressApiResponse> OnchainAddressOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get balance from the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OnchainBalance" /></returns>
    System.Threading.Tasks.Task<IOnchainBalanceApiResponse> OnchainBalanceAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get balance from the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OnchainBalance" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainBalanceApiResponse> OnchainBalanceOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Drain all from the onchain wallet to some destination
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="onchainDrainRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Send" /></returns>
    System.Threading.Tasks.Task<IOnchainDrainApiResponse> OnchainDrainAsync( Model.OnchainDrainRequest? onchainDrainRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Drain all from the onchain wallet to some destination
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="onchainDrainRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Send" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainDrainApiResponse> OnchainDrainOrDefaultAsync( Model.OnchainDrainRequest? onchainDrainRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Send onchain
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="onchainSendRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Send" /></returns>
    System.Threading.Tasks.Task<IOnchainSendApiResponse> OnchainSendAsync( Model.OnchainSendRequest? onchainSendRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Send onchain
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="onchainSendRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Send" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainSendApiResponse> OnchainSendOrDefaultAsync( Model.OnchainSendRequest? onchainSendRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Send onchain to multiple destinations
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="onchainSendManyRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Send" /></returns>
    System.Threading.Tasks.Task<IOnchainSendManyApiResponse> OnchainSendManyAsync( Model.OnchainSendManyRequest? onchainSendManyRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Send onchain to multiple destinations
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="onchainSendManyRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="Send" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainSendManyApiResponse> OnchainSendManyOrDefaultAsync( Model.OnchainSendManyRequest? onchainSendManyRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Sync the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse</returns>
    System.Threading.Tasks.Task<IOnchainSyncApiResponse> OnchainSyncAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Sync the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainSyncApiResponse> OnchainSyncOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get all known onchain transactions
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;WalletTxInfo&gt;?" /></returns>
    System.Threading.Tasks.Task<IOnchainTransactionsApiResponse> OnchainTransactionsAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get all known onchain transactions
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;WalletTxInfo&gt;?" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainTransactionsApiResponse> OnchainTransactionsOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get all known onchain unspent transaction outputs
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;UtxoInfo&gt;?" /></returns>
    System.Threading.Tasks.Task<IOnchainUtxosApiResponse> OnchainUtxosAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get all known onchain unspent transaction outputs
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;UtxoInfo&gt;?" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOnchainUtxosApiResponse> OnchainUtxosOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );

}
