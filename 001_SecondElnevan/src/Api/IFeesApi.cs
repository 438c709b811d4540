using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IFeesApi : IApi
{
    /// <summary>
    /// Events
    /// </summary>
    FeesApiEvents Events { get; }
    /// <summary>
    /// Estimate the onchain fee for a board operation
    /// </summary>
    /// <remarks>
    /// This will return the estimate of the onchain fee that would be incurred for a board operation of a specific amount.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IBoardFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IBoardFeeApiResponse> BoardFeeAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the onchain fee for a board operation
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IBoardFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IBoardFeeApiResponse> BoardFeeOrDefaultAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get fee estimate for Lightning receiving LN payment with the Ark server
    /// </summary>
    /// <remarks>
    /// This will return the fee estimate for received a LN payment with the Ark server.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ILightningReceiveFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<ILightningReceiveFeeApiResponse> LightningReceiveFeeAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get fee estimate for Lightning receiving LN payment with the Ark server
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ILightningReceiveFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<ILightningReceiveFeeApiResponse> LightningReceiveFeeOrDefaultAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get fee estimate for Lightning sending LN payment with the Ark server
    /// </summary>
    /// <remarks>
    /// This will return the fee estimate for a Lighting Network payment with the Ark server.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ILightningSendFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<ILightningSendFeeApiResponse> LightningSendFeeAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get fee estimate for Lightning sending LN payment with the Ark server
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ILightningSendFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<ILightningSendFeeApiResponse> LightningSendFeeOrDefaultAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the onchain fee for a forced exit operation
    /// </summary>
    /// <remarks>
    /// This will return the estimate of the onchain fee that would be incurred for a forced exit operation of a specific amount.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IOffboardAllFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IOffboardAllFeeApiResponse> OffboardAllFeeAsync(string address, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the onchain fee for a forced exit operation
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IOffboardAllFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IOffboardAllFeeApiResponse> OffboardAllFeeOrDefaultAsync(string address, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the onchain fee for an offboard operation
    /// </summary>
    /// <remarks>
    /// This will return the estimate of the onchain fee that would be incurred for an offboard operation of a specific amount.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IOffboardFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IOffboardFeeApiResponse> OffboardFeeAsync(OffboardFeeEstimateRequest offboardFeeEstimateRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the onchain fee for an offboard operation
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IOffboardFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<IOffboardFeeApiResponse> OffboardFeeOrDefaultAsync(OffboardFeeEstimateRequest offboardFeeEstimateRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the fee rates for onchain operations
    /// </summary>
    /// <remarks>
    /// This will return the onchain fee rates for the current network.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IOnchainFeeRatesApiResponse"/></returns>
    System.Threading.Tasks.Task<IOnchainFeeRatesApiResponse> OnchainFeeRatesAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get the fee rates for onchain operations
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IOnchainFeeRatesApiResponse"/></returns>
    System.Threading.Tasks.Task<IOnchainFeeRatesApiResponse> OnchainFeeRatesOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the onchain fee for a manual send operation
    /// </summary>
    /// <remarks>
    /// This will return the estimate of the onchain fee that would be incurred for an onchain send operation of a specific amount and to an address.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ISendOnchainFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<ISendOnchainFeeApiResponse> SendOnchainFeeAsync(long amountSat, string address, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the onchain fee for a manual send operation
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ISendOnchainFeeApiResponse"/></returns>
    System.Threading.Tasks.Task<ISendOnchainFeeApiResponse> SendOnchainFeeOrDefaultAsync(long amountSat, string address, System.Threading.CancellationToken cancellationToken = default);

}
