using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IMessageApi : IApi
{
    /// <summary>
    /// Events
    /// </summary>
    MessageApiEvents Events { get; }
    /// <summary>
    /// Sign a message with a key from the wallet.
    /// </summary>
    /// <remarks>
    /// This will sign a message with the specified key and return the message, message hash, signature and public key.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ISignMessageApiResponse"/></returns>
    System.Threading.Tasks.Task<ISignMessageApiResponse> SignMessageAsync(SignMessageRequest signMessageRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Sign a message with a key from the wallet.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ISignMessageApiResponse"/></returns>
    System.Threading.Tasks.Task<ISignMessageApiResponse> SignMessageOrDefaultAsync(SignMessageRequest signMessageRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Verify that a message was signed correctly by a certain key.
    /// </summary>
    /// <remarks>
    /// This will verify the signature of a message with whether it was correctly signed by the specified public key.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IVerifyMessageApiResponse"/></returns>
    System.Threading.Tasks.Task<IVerifyMessageApiResponse> VerifyMessageAsync(VerifyMessageRequest verifyMessageRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Verify that a message was signed correctly by a certain key.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IVerifyMessageApiResponse"/></returns>
    System.Threading.Tasks.Task<IVerifyMessageApiResponse> VerifyMessageOrDefaultAsync(VerifyMessageRequest verifyMessageRequest, System.Threading.CancellationToken cancellationToken = default);

}
