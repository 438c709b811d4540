using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface ILightningApi : IApi
{
    /// <summary>
    /// Events
    /// </summary>
    LightningApiEvents Events { get; }
    /// <summary>
    /// Cancel a pending Lightning receive
    /// </summary>
    /// <remarks>
    /// This will try to cancel a pending Lightning receive.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ICancelReceiveApiResponse"/></returns>
    System.Threading.Tasks.Task<ICancelReceiveApiResponse> CancelReceiveAsync(string identifier, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Cancel a pending Lightning receive
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ICancelReceiveApiResponse"/></returns>
    System.Threading.Tasks.Task<ICancelReceiveApiResponse> CancelReceiveOrDefaultAsync(string identifier, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Generate a new Lightning invoice to receive LN payment
    /// </summary>
    /// <remarks>
    /// This will generate a new Lightning invoice that can be used to receive LN payment.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGenerateInvoiceApiResponse"/></returns>
    System.Threading.Tasks.Task<IGenerateInvoiceApiResponse> GenerateInvoiceAsync(LightningInvoiceRequest lightningInvoiceRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Generate a new Lightning invoice to receive LN payment
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGenerateInvoiceApiResponse"/></returns>
    System.Threading.Tasks.Task<IGenerateInvoiceApiResponse> GenerateInvoiceOrDefaultAsync(LightningInvoiceRequest lightningInvoiceRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Generate a new invoice to receive payment on a static Ark address.
    /// </summary>
    /// <remarks>
    /// Generates a Lightning invoice for external payment that the recipient can then pay to deposit funds into their own Ark address.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGenerateInvoiceForAddressApiResponse"/></returns>
    System.Threading.Tasks.Task<IGenerateInvoiceForAddressApiResponse> GenerateInvoiceForAddressAsync(LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Generate a new invoice to receive payment on a static Ark address.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGenerateInvoiceForAddressApiResponse"/></returns>
    System.Threading.Tasks.Task<IGenerateInvoiceForAddressApiResponse> GenerateInvoiceForAddressOrDefaultAsync(LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the status of a Lightning receive
    /// </summary>
    /// <remarks>
    /// This will try to fetch the status of a Lightning receive.  The identifier can either be the payment hash or an Ark address.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetReceiveStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetReceiveStatusApiResponse> GetReceiveStatusAsync(string identifier, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the status of a Lightning receive
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetReceiveStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetReceiveStatusApiResponse> GetReceiveStatusOrDefaultAsync(string identifier, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the status of a Lightning send.
    /// </summary>
    /// <remarks>
    /// This will try to fetch the status of a prior Lightning send
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetSendStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetSendStatusApiResponse> GetSendStatusAsync(string identifier, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the status of a Lightning send.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IGetSendStatusApiResponse"/></returns>
    System.Threading.Tasks.Task<IGetSendStatusApiResponse> GetSendStatusOrDefaultAsync(string identifier, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// List all pending Lightning receives
    /// </summary>
    /// <remarks>
    /// This will list all Lightning receives tracked by the wallet, not just pending ones.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListReceiveStatusesApiResponse"/></returns>
    System.Threading.Tasks.Task<IListReceiveStatusesApiResponse> ListReceiveStatusesAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// List all pending Lightning receives
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListReceiveStatusesApiResponse"/></returns>
    System.Threading.Tasks.Task<IListReceiveStatusesApiResponse> ListReceiveStatusesOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Pay a bolt11 invoice, Lightning address or LNURL.
    /// </summary>
    /// <remarks>
    /// Pay a bolt11 invoice (BOLT 11), Lightning address (LNURL-pay), or LNURL (LUD-06/LUD-16).<br/>
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IPayApiResponse"/></returns>
    System.Threading.Tasks.Task<IPayApiResponse> PayAsync(LightningPayRequest lightningPayRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Pay a bolt11 invoice, Lightning address or LNURL.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IPayApiResponse"/></returns>
    System.Threading.Tasks.Task<IPayApiResponse> PayOrDefaultAsync(LightningPayRequest lightningPayRequest, System.Threading.CancellationToken cancellationToken = default);

}
