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
public interface IWalletApi : IApi
{
    /// <summary>
    /// An event to set the HTTP request, after the request has been made
    /// </summary>
    WalletApiEvents Events { get; }

    /// <summary>
    /// Receive a bitcoin address from the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /></returns>
    System.Threading.Tasks.Task<IAddressApiResponse> AddressAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Receive a bitcoin address from the onchain wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IAddressApiResponse> AddressOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get general Ark server info
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="ArkInfo" /></returns>
    System.Threading.Tasks.Task<IArkInfoApiResponse> ArkInfoAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get general Ark server info
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="ArkInfo" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IArkInfoApiResponse> ArkInfoOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get balance info
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletBalance" /></returns>
    System.Threading.Tasks.Task<IBalanceApiResponse> BalanceAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get balance info
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletBalance" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IBalanceApiResponse> BalanceOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Build a BIP-321 URI for an Ark address
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="bip321UriRequest"></param>
    /// <param name="uppercase"> (optional, query)</param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /></returns>
    System.Threading.Tasks.Task<IBip321UriApiResponse> Bip321UriAsync( Model.Bip321UriRequest? bip321UriRequest, Option<bool> uppercase = default, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Build a BIP-321 URI for an Ark address
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="bip321UriRequest"></param>
    /// <param name="uppercase"> (optional, query)</param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IBip321UriApiResponse> Bip321UriOrDefaultAsync( Model.Bip321UriRequest? bip321UriRequest, Option<bool> uppercase = default, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Check if the wallet is connected
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse</returns>
    System.Threading.Tasks.Task<IConnectedApiResponse> ConnectedAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Check if the wallet is connected
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IConnectedApiResponse> ConnectedOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Create a new Ark wallet
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="createWalletRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse</returns>
    System.Threading.Tasks.Task<ICreateWalletApiResponse> CreateWalletAsync( Model.CreateWalletRequest? createWalletRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Create a new Ark wallet
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="createWalletRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<ICreateWalletApiResponse> CreateWalletOrDefaultAsync( Model.CreateWalletRequest? createWalletRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get debug info
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletDebugInfo" /></returns>
    System.Threading.Tasks.Task<IDebugInfoApiResponse> DebugInfoAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get debug info
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletDebugInfo" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IDebugInfoApiResponse> DebugInfoOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get a VTXO by its ID
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletVtxoInfo" /></returns>
    System.Threading.Tasks.Task<IGetVtxoApiResponse> GetVtxoAsync( string id, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get a VTXO by its ID
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletVtxoInfo" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IGetVtxoApiResponse> GetVtxoOrDefaultAsync( string id, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Get a VTXO&#39;s encoded hex by its ID
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /></returns>
    System.Threading.Tasks.Task<IGetVtxoEncodedApiResponse> GetVtxoEncodedAsync( string id, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Get a VTXO&#39;s encoded hex by its ID
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IGetVtxoEncodedApiResponse> GetVtxoEncodedOrDefaultAsync( string id, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// List the wallet history (deprecated)
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse</returns>
    [Obsolete]
    System.Threading.Tasks.Task<IHistoryApiResponse> HistoryAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// List the wallet history (deprecated)
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse or null when the server response is 204 (NoContent)</returns>
    [Obsolete]
    System.Threading.Tasks.Task<IHistoryApiResponse> HistoryOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Import a VTXO into the manager
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="importVtxoRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse</returns>
    System.Threading.Tasks.Task<IImportVtxoApiResponse> ImportVtxoAsync( Model.ImportVtxoRequest? importVtxoRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Import a VTXO into the manager
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="importVtxoRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IImportVtxoApiResponse> ImportVtxoOrDefaultAsync( Model.ImportVtxoRequest? importVtxoRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Show the mnemonic
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /></returns>
    System.Threading.Tasks.Task<IMnemonicApiResponse> MnemonicAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Show the mnemonic
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="string" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IMnemonicApiResponse> MnemonicOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// List wallet movements
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;WalletMovement&gt;?" /></returns>
    [Obsolete]
    System.Threading.Tasks.Task<IMovementsApiResponse> MovementsAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// List wallet movements
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;WalletMovement&gt;?" /> or null when the server response is 204 (NoContent)</returns>
    [Obsolete]
    System.Threading.Tasks.Task<IMovementsApiResponse> MovementsOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Show the next board round
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="NextBoardRound" /></returns>
    System.Threading.Tasks.Task<INextRoundApiResponse> NextRoundAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Show the next board round
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="NextBoardRound" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<INextRoundApiResponse> NextRoundOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Perform an offboard of all wallet funds
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="offboardAllRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OffboardResult" /></returns>
    System.Threading.Tasks.Task<IOffboardAllApiResponse> OffboardAllAsync( Model.OffboardAllRequest? offboardAllRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Perform an offboard of all wallet funds
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="offboardAllRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OffboardResult" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOffboardAllApiResponse> OffboardAllOrDefaultAsync( Model.OffboardAllRequest? offboardAllRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Drain specific VTXOs onchain to an Address
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="offboardVtxosRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OffboardResult" /></returns>
    System.Threading.Tasks.Task<IOffboardVtxosApiResponse> OffboardVtxosAsync( Model.OffboardVtxosRequest? offboardVtxosRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Drain specific VTXOs onchain to an Address
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="offboardVtxosRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OffboardResult" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IOffboardVtxosApiResponse> OffboardVtxosOrDefaultAsync( Model.OffboardVtxosRequest? offboardVtxosRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Peek a VTXO address for a specific index without marking it as used
    /// </summary>
    /// <param name="index"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="ArkAddressResponse" /></returns>
    System.Threading.Tasks.Task<IPeekAddressApiResponse> PeekAddressAsync( int index, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Peek a VTXO address for a specific index without marking it as used
    /// </summary>
    /// <param name="index"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="ArkAddressResponse" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IPeekAddressApiResponse> PeekAddressOrDefaultAsync( int index, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// List all pending round participations
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;PendingRoundInfo&gt;?" /></returns>
    System.Threading.Tasks.Task<IPendingRoundsApiResponse> PendingRoundsAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// List all pending round participations
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;PendingRoundInfo&gt;?" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IPendingRoundsApiResponse> PendingRoundsOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Perform a refresh of due VTXOs
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /></returns>
    System.Threading.Tasks.Task<IRefreshAllApiResponse> RefreshAllAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Perform a refresh of due VTXOs
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IRefreshAllApiResponse> RefreshAllOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Perform a non-interactive refresh of all VTXOs where the counterparty is the ark server
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /></returns>
    System.Threading.Tasks.Task<IRefreshCounterpartyApiResponse> RefreshCounterpartyAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Perform a non-interactive refresh of all VTXOs where the counterparty is the ark server
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IRefreshCounterpartyApiResponse> RefreshCounterpartyOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Refresh delegated VTXOs
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="delegatedRefreshRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /></returns>
    System.Threading.Tasks.Task<IRefreshDelegatedApiResponse> RefreshDelegatedAsync( Model.DelegatedRefreshRequest? delegatedRefreshRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Refresh delegated VTXOs
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="delegatedRefreshRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IRefreshDelegatedApiResponse> RefreshDelegatedOrDefaultAsync( Model.DelegatedRefreshRequest? delegatedRefreshRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Perform a refresh of the provided vtxos
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="refreshRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /></returns>
    System.Threading.Tasks.Task<IRefreshVtxosApiResponse> RefreshVtxosAsync( Model.RefreshRequest? refreshRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Perform a refresh of the provided vtxos
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="refreshRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="PendingRoundInfo" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IRefreshVtxosApiResponse> RefreshVtxosOrDefaultAsync( Model.RefreshRequest? refreshRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Send using an onchain, Ark address, or BOLT11 invoice
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="sendRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="SendResponse" /></returns>
    System.Threading.Tasks.Task<ISendApiResponse> SendAsync( Model.SendRequest? sendRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Send using an onchain, Ark address, or BOLT11 invoice
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="sendRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="SendResponse" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<ISendApiResponse> SendOrDefaultAsync( Model.SendRequest? sendRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Send to an onchain address
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="sendOnchainRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OffboardResult" /></returns>
    System.Threading.Tasks.Task<ISendOnchainApiResponse> SendOnchainAsync( Model.SendOnchainRequest? sendOnchainRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Send to an onchain address
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="sendOnchainRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="OffboardResult" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<ISendOnchainApiResponse> SendOnchainOrDefaultAsync( Model.SendOnchainRequest? sendOnchainRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Sync the wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse</returns>
    System.Threading.Tasks.Task<ISyncApiResponse> SyncAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Sync the wallet
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<ISyncApiResponse> SyncOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Sync the mailbox service
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="MailboxSyncResponse" /></returns>
    System.Threading.Tasks.Task<ISyncMailboxApiResponse> SyncMailboxAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Sync the mailbox service
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="MailboxSyncResponse" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<ISyncMailboxApiResponse> SyncMailboxOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// List VTXOs
    /// </summary>
    /// <param name="all"> (optional, query)</param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;WalletVtxoInfo&gt;?" /></returns>
    System.Threading.Tasks.Task<IVtxosApiResponse> VtxosAsync( Option<bool> all = default, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// List VTXOs
    /// </summary>
    /// <param name="all"> (optional, query)</param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="List&lt;WalletVtxoInfo&gt;?" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IVtxosApiResponse> VtxosOrDefaultAsync( Option<bool> all = default, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Delete a wallet
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="walletDeleteRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletDeleteResponse" /></returns>
    System.Threading.Tasks.Task<IWalletDeleteApiResponse> WalletDeleteAsync( Model.WalletDeleteRequest? walletDeleteRequest, System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Delete a wallet
    /// </summary>
    /// <exception cref="Second.Elnevan.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="walletDeleteRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletDeleteResponse" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IWalletDeleteApiResponse> WalletDeleteOrDefaultAsync( Model.WalletDeleteRequest? walletDeleteRequest, System.Threading.CancellationToken cancellationToken = default );


    /// <summary>
    /// Check if a wallet exists
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletExistsResponse" /></returns>
    System.Threading.Tasks.Task<IWalletExistsApiResponse> WalletExistsAsync( System.Threading.CancellationToken cancellationToken = default );

    /// <summary>
    /// Check if a wallet exists
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>A Task containing an ApiResponse of <see cref="WalletExistsResponse" /> or null when the server response is 204 (NoContent)</returns>
    System.Threading.Tasks.Task<IWalletExistsApiResponse> WalletExistsOrDefaultAsync( System.Threading.CancellationToken cancellationToken = default );

}
