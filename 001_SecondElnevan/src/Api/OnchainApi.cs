using Microsoft.Extensions.Logging;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed class OnchainApi : IOnchainApi, IApi
    {
        /// <summary>
        /// These serializer options are used both to serialize request models and to construct each
        /// response object.
        /// </summary>
        private System.Text.Json.JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }

        /// <summary>
        /// The http client.
        /// </summary>
        public System.Net.Http.HttpClient HttpClient { get; }

        /// <summary>
        /// Provides a wrapper around all events of <see cref="OnchainApi"/>.
        /// </summary>
        public OnchainApiEvents Events { get; }

        /// <summary>
        /// Provides a token for Bearer Authentication schemes 
        /// </summary>
        public TokenProvider<Second.Elnevan.Client.BearerToken> BearerTokenProvider { get; }

        /// <summary>
        /// A new instance of the <see cref="OnchainApi"/> class.
        /// </summary>
        /// <param name="logger">An instance of the logger interface.</param>
        /// <param name="httpClient">An instance of <see cref="System.Net.Http.HttpClient"/>.</param>
        /// <param name="jsonSerializerOptionsProvider">An instance of <see cref="System.Text.Json.JsonSerializerOptions"/> maintained within the <see cref="Second.Elnevan.Client.JsonSerializerOptionsProvider"/>.</param>
        /// <param name="onchainApiEvents">A wrapper for all <see cref="OnchainApi"/> events.</param>
        /// <param name="bearerTokenProvider">Provides a token for Bearer Authentication schemes.</param>
        public OnchainApi(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpClient httpClient, Second.Elnevan.Client.JsonSerializerOptionsProvider jsonSerializerOptionsProvider, OnchainApiEvents onchainApiEvents, TokenProvider<Second.Elnevan.Client.BearerToken> bearerTokenProvider)
        {
            // The options instance is taken once at construction and shared by every request body
            // and every response created here. Replacing the provider's Options later does not
            // affect this client.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            Logger = logger;
            HttpClient = httpClient;
            Events = onchainApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        /// <summary>
        /// The completion log line holds the elapsed seconds (DownloadedAt minus RequestedAt),
        /// padded left-aligned to nine characters, then the status code and the path.
        /// </summary>
        private void AfterOnchainAddressDefaultImplementation(IOnchainAddressApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Failures are logged with the exception attached, under the ApiRequestFailed event id,
        /// with a fixed message.
        /// </summary>
        private void OnErrorOnchainAddressDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get next address
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainAddressApiResponse> OnchainAddressOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Every exception is swallowed here, including OperationCanceledException and
            // ArgumentNullException. Callers get null and cannot tell cancellation apart from a
            // transport or parsing failure. The inner call has already logged the failure and
            // raised the error event before this catch runs.
            try
            {
                return await OnchainAddressAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                // The "default value" named in the summary is null.
                return null;
            }
        }

        /// <summary>
        /// Get next address
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <returns>Task of IOnchainAddressApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainAddressApiResponse> OnchainAddressAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // The builder is declared outside the try so the catch block can pass its Path to the
            // error hook. If the failure happens before the path is assigned, that Path is still
            // the builder's default.
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    // Only host, port and scheme are copied from the base address, so any query or
                    // fragment on the base address never reaches the request. If BaseAddress is
                    // null, the exception thrown here goes through the catch below, so it is
                    // logged and raised as an error event.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/addresses/next" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/addresses/next";

                    // The list collects every token applied to this request, so a 429 can start
                    // rate limiting on each of them.
                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // The token is awaited with the caller's cancellation token. A cancellation
                    // here skips the send entirely, but it still reaches the catch and is logged
                    // as a failed request.
                    Second.Elnevan.Client.BearerToken token4 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token4);
                    // The token is applied to this request message only. Nothing is set on the
                    // shared HttpClient's default headers.
                    token4.UseInHeader(httpRequestMessageLocalVar, "");

                    // The Accept values come from ClientUtils, and each one is added to the
                    // request headers.
                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    // This endpoint is sent as POST with no body, unlike the balance, transaction
                    // and utxo reads, which use GET.
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                    // The timestamp is taken in UTC just before sending, so the duration logged
                    // afterwards covers the send and the body read.
                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    // HttpClient.SendAsync applies the client's own handlers and timeout. The
                    // response message is disposed when this block exits.
                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainAddressApiResponse onchainAddressApiResponseLocalVar;
                        // The whole body is read into a string while the response message is still
                        // open. The returned object deserializes from this string later, after the
                        // using blocks have disposed both messages.
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The request and response messages are passed in, but both are disposed
                        // when this method returns. Only the raw string read above is certain to
                        // stay usable on the returned object.
                        onchainAddressApiResponseLocalVar = new OnchainApi.OnchainAddressApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/addresses/next", requestedAtLocalVar, _jsonSerializerOptions);

                        // Logging runs before the event handlers. If a handler throws, the catch
                        // below logs the same call a second time as a failure, raises the error
                        // event, and rethrows. In that case the rate-limit step is skipped.
                        AfterOnchainAddressDefaultImplementation(onchainAddressApiResponseLocalVar);

                        // Event handlers receive the same response object that is returned to the
                        // caller.
                        Events.ExecuteOnOnchainAddress(onchainAddressApiResponseLocalVar);

                        // A 429 does not throw. The response is still returned to the caller, and
                        // every token attached to this request is flagged with BeginRateLimit, so
                        // the tokens in the list must match the tokens put in the header.
                        if (onchainAddressApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        // Non-success status codes such as 400 or 500 come back here as normal
                        // responses. Callers must check StatusCode or the Is... properties rather
                        // than rely on an exception.
                        return onchainAddressApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // The path format (the template) and the built path are both passed to the hook,
                // even when the failure happened before the path was set.
                OnErrorOnchainAddressDefaultImplementation(e, "/api/v1/onchain/addresses/next", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorOnchainAddress(e);
                // A bare throw keeps the original stack trace. Only the OrDefault wrapper turns
                // the failure into null.
                throw;
            }
        }

        private void AfterOnchainBalanceDefaultImplementation(IOnchainBalanceApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainBalanceDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get onchain balance
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainBalanceApiResponse> OnchainBalanceOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Any failure of the balance call becomes null.
            try
            {
                return await OnchainBalanceAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get onchain balance
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <returns>Task of IOnchainBalanceApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainBalanceApiResponse> OnchainBalanceAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/balance" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/balance";

                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    Second.Elnevan.Client.BearerToken token5 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token5);
                    token5.UseInHeader(httpRequestMessageLocalVar, "");

                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    // Balance is sent as GET with no body.
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;

                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainBalanceApiResponse onchainBalanceApiResponseLocalVar;
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The raw body is read before disposal, so Ok can parse OnchainBalance
                        // later.
                        onchainBalanceApiResponseLocalVar = new OnchainApi.OnchainBalanceApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/balance", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterOnchainBalanceDefaultImplementation(onchainBalanceApiResponseLocalVar);

                        Events.ExecuteOnOnchainBalance(onchainBalanceApiResponseLocalVar);

                        // A 429 on the balance read flags the tokens and returns the response.
                        if (onchainBalanceApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return onchainBalanceApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Balance failures are logged and raised as an error event, then rethrown.
                OnErrorOnchainBalanceDefaultImplementation(e, "/api/v1/onchain/balance", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorOnchainBalance(e);
                throw;
            }
        }

        /// <summary>
        /// Only null is rejected. The fields of the request are not checked on the client.
        /// </summary>
        private void ValidateOnchainDrain(Second.Elnevan.Model.OnchainDrainRequest onchainDrainRequest)
        {
            if (onchainDrainRequest == null)
                throw new System.ArgumentNullException(nameof(onchainDrainRequest));
        }

        private void AfterOnchainDrainDefaultImplementation(IOnchainDrainApiResponse apiResponseLocalVar, Second.Elnevan.Model.OnchainDrainRequest onchainDrainRequest)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainDrainDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Second.Elnevan.Model.OnchainDrainRequest onchainDrainRequest)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Drain onchain funds to address
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="onchainDrainRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainDrainApiResponse> OnchainDrainOrDefaultAsync(Second.Elnevan.Model.OnchainDrainRequest onchainDrainRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null request, a network failure, cancellation and a JSON error all collapse to
            // null here.
            try
            {
                return await OnchainDrainAsync(onchainDrainRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Drain onchain funds to address
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="onchainDrainRequest"></param>
        /// <returns>Task of IOnchainDrainApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainDrainApiResponse> OnchainDrainAsync(Second.Elnevan.Model.OnchainDrainRequest onchainDrainRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                // Validation runs inside the try, so a null request is logged and raised as an
                // error event before the ArgumentNullException is rethrown. The OrDefault wrapper
                // turns it into null.
                ValidateOnchainDrain(onchainDrainRequest);
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/drain" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/drain";

                    // If the request value is a FileParameter, its stream is sent unchanged as the
                    // body. Otherwise the model is serialized to JSON with the shared options.
                    // Casting to object first lets the pattern match compile against the model
                    // type.
                    httpRequestMessageLocalVar.Content = ((object)onchainDrainRequest is Second.Elnevan.Client.FileParameter onchainDrainRequestAsFileParameter)
                        ? new System.Net.Http.StreamContent(onchainDrainRequestAsFileParameter.Content)
                        : new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(onchainDrainRequest, _jsonSerializerOptions));
                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // The token is applied after the body is built, so a serialization failure
                    // above skips the token fetch entirely.
                    Second.Elnevan.Client.BearerToken token6 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token6);
                    token6.UseInHeader(httpRequestMessageLocalVar, "");

                    string contentTypeLocalVar = Second.Elnevan.Client.ClientUtils.SelectHeaderContentType(new System.String[] { "application/json" });
                    // Content is always assigned above, so only a null from
                    // SelectHeaderContentType skips this. In that case a StringContent body keeps
                    // its default text/plain content type.
                    if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);

                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainDrainApiResponse onchainDrainApiResponseLocalVar;
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The raw body string is kept on the response object. The Ok, BadRequest
                        // and InternalServerError readers all parse it later, after both messages
                        // are disposed.
                        onchainDrainApiResponseLocalVar = new OnchainApi.OnchainDrainApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/drain", requestedAtLocalVar, _jsonSerializerOptions);

                        // The request model is passed to the after hook, but only response timing,
                        // status and path are logged. The request body never appears in the log.
                        AfterOnchainDrainDefaultImplementation(onchainDrainApiResponseLocalVar, onchainDrainRequest);

                        Events.ExecuteOnOnchainDrain(onchainDrainApiResponseLocalVar);

                        // A 429 from drain is returned like any other status after the tokens are
                        // flagged, and it is never retried here.
                        if (onchainDrainApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return onchainDrainApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // The request model is handed to the error hook as well. The shown hook logs only
                // the exception.
                OnErrorOnchainDrainDefaultImplementation(e, "/api/v1/onchain/drain", uriBuilderLocalVar.Path, onchainDrainRequest);
                Events.ExecuteOnErrorOnchainDrain(e);
                throw;
            }
        }

        /// <summary>
        /// This is the only client-side check on a send request.
        /// </summary>
        private void ValidateOnchainSend(Second.Elnevan.Model.OnchainSendRequest onchainSendRequest)
        {
            if (onchainSendRequest == null)
                throw new System.ArgumentNullException(nameof(onchainSendRequest));
        }

        private void AfterOnchainSendDefaultImplementation(IOnchainSendApiResponse apiResponseLocalVar, Second.Elnevan.Model.OnchainSendRequest onchainSendRequest)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainSendDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Second.Elnevan.Model.OnchainSendRequest onchainSendRequest)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Send onchain funds to address
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="onchainSendRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainSendApiResponse> OnchainSendOrDefaultAsync(Second.Elnevan.Model.OnchainSendRequest onchainSendRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            // Any failure of the send call, including a cancelled or rejected request, yields
            // null.
            try
            {
                return await OnchainSendAsync(onchainSendRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Send onchain funds to address
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="onchainSendRequest"></param>
        /// <returns>Task of IOnchainSendApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainSendApiResponse> OnchainSendAsync(Second.Elnevan.Model.OnchainSendRequest onchainSendRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                // A null send request is rejected inside the try, so it is logged, raised as an
                // error event and rethrown as ArgumentNullException.
                ValidateOnchainSend(onchainSendRequest);
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The endpoint path is appended to the trimmed base path. A base of "/" gives
                    // "/api/v1/onchain/send".
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/send" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/send";

                    // A FileParameter is streamed unchanged. Any other value becomes a JSON string
                    // body.
                    httpRequestMessageLocalVar.Content = ((object)onchainSendRequest is Second.Elnevan.Client.FileParameter onchainSendRequestAsFileParameter)
                        ? new System.Net.Http.StreamContent(onchainSendRequestAsFileParameter.Content)
                        : new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(onchainSendRequest, _jsonSerializerOptions));
                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // The token is fetched per call. The list below records it for the 429
                    // handling.
                    Second.Elnevan.Client.BearerToken token7 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token7);
                    token7.UseInHeader(httpRequestMessageLocalVar, "");

                    string contentTypeLocalVar = Second.Elnevan.Client.ClientUtils.SelectHeaderContentType(new System.String[] { "application/json" });
                    // Content is always non-null at this point. Only a null content type from
                    // ClientUtils leaves the body's default content type in place.
                    if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);

                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainSendApiResponse onchainSendApiResponseLocalVar;
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The response keeps the raw string so that Ok, BadRequest and
                        // InternalServerError can each parse it on demand.
                        onchainSendApiResponseLocalVar = new OnchainApi.OnchainSendApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/send", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterOnchainSendDefaultImplementation(onchainSendApiResponseLocalVar, onchainSendRequest);

                        Events.ExecuteOnOnchainSend(onchainSendApiResponseLocalVar);

                        // A 429 here flags the token and still returns the response to the caller.
                        if (onchainSendApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return onchainSendApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // The error hook receives the send request along with both path values.
                OnErrorOnchainSendDefaultImplementation(e, "/api/v1/onchain/send", uriBuilderLocalVar.Path, onchainSendRequest);
                Events.ExecuteOnErrorOnchainSend(e);
                throw;
            }
        }

        /// <summary>
        /// Rejects only a null request.
        /// </summary>
        private void ValidateOnchainSendMany(Second.Elnevan.Model.OnchainSendManyRequest onchainSendManyRequest)
        {
            if (onchainSendManyRequest == null)
                throw new System.ArgumentNullException(nameof(onchainSendManyRequest));
        }

        private void AfterOnchainSendManyDefaultImplementation(IOnchainSendManyApiResponse apiResponseLocalVar, Second.Elnevan.Model.OnchainSendManyRequest onchainSendManyRequest)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainSendManyDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Second.Elnevan.Model.OnchainSendManyRequest onchainSendManyRequest)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Send onchain funds to multiple outputs
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="onchainSendManyRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainSendManyApiResponse> OnchainSendManyOrDefaultAsync(Second.Elnevan.Model.OnchainSendManyRequest onchainSendManyRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            // Every exception from the send-many call becomes null here.
            try
            {
                return await OnchainSendManyAsync(onchainSendManyRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Send onchain funds to multiple outputs
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="onchainSendManyRequest"></param>
        /// <returns>Task of IOnchainSendManyApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainSendManyApiResponse> OnchainSendManyAsync(Second.Elnevan.Model.OnchainSendManyRequest onchainSendManyRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                // Send-many requests are checked for null inside the try, for the same logging and
                // event reasons as send and drain.
                ValidateOnchainSendMany(onchainSendManyRequest);
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The path is built from the base path plus "/api/v1/onchain/send-many", with
                    // a root base path giving the endpoint path alone.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/send-many" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/send-many";

                    // The request body is built from a FileParameter stream, or otherwise from
                    // JSON text.
                    httpRequestMessageLocalVar.Content = ((object)onchainSendManyRequest is Second.Elnevan.Client.FileParameter onchainSendManyRequestAsFileParameter)
                        ? new System.Net.Http.StreamContent(onchainSendManyRequestAsFileParameter.Content)
                        : new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(onchainSendManyRequest, _jsonSerializerOptions));
                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // The token fetch honours cancellation before any bytes are sent.
                    Second.Elnevan.Client.BearerToken token8 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token8);
                    token8.UseInHeader(httpRequestMessageLocalVar, "");

                    string contentTypeLocalVar = Second.Elnevan.Client.ClientUtils.SelectHeaderContentType(new System.String[] { "application/json" });
                    // This check skips the content type only when ClientUtils returns null,
                    // because the body is always set above.
                    if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);

                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainSendManyApiResponse onchainSendManyApiResponseLocalVar;
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The send-many response parses into the same Send model as send and
                        // drain.
                        onchainSendManyApiResponseLocalVar = new OnchainApi.OnchainSendManyApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/send-many", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterOnchainSendManyDefaultImplementation(onchainSendManyApiResponseLocalVar, onchainSendManyRequest);

                        Events.ExecuteOnOnchainSendMany(onchainSendManyApiResponseLocalVar);

                        // Only an HTTP 429 flags the tokens. Other failure codes leave them
                        // untouched.
                        if (onchainSendManyApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return onchainSendManyApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Both the template path and the built path go to the error hook, together with
                // the request.
                OnErrorOnchainSendManyDefaultImplementation(e, "/api/v1/onchain/send-many", uriBuilderLocalVar.Path, onchainSendManyRequest);
                Events.ExecuteOnErrorOnchainSendMany(e);
                throw;
            }
        }

        private void AfterOnchainSyncDefaultImplementation(IOnchainSyncApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainSyncDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Sync onchain wallet
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainSyncApiResponse> OnchainSyncOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Returns null on any failure, including cancellation.
            try
            {
                return await OnchainSyncAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sync onchain wallet
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <returns>Task of IOnchainSyncApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainSyncApiResponse> OnchainSyncAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Sync is a POST with no body, so no content type is set.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/sync" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/sync";

                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // Cancelling during the token fetch reaches the catch below and is logged as a
                    // failed request.
                    Second.Elnevan.Client.BearerToken token9 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token9);
                    token9.UseInHeader(httpRequestMessageLocalVar, "");

                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainSyncApiResponse onchainSyncApiResponseLocalVar;
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The body is kept even though the sync response only models the 500 case.
                        onchainSyncApiResponseLocalVar = new OnchainApi.OnchainSyncApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/sync", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterOnchainSyncDefaultImplementation(onchainSyncApiResponseLocalVar);

                        Events.ExecuteOnOnchainSync(onchainSyncApiResponseLocalVar);

                        // A 429 on sync flags the request's tokens in the same way as every other
                        // endpoint.
                        if (onchainSyncApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return onchainSyncApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Sync failures are logged and raised as an error event before rethrowing.
                OnErrorOnchainSyncDefaultImplementation(e, "/api/v1/onchain/sync", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorOnchainSync(e);
                throw;
            }
        }

        private void AfterOnchainTransactionsDefaultImplementation(IOnchainTransactionsApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainTransactionsDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// List wallet transactions
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainTransactionsApiResponse> OnchainTransactionsOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Returns null instead of throwing for any failure.
            try
            {
                return await OnchainTransactionsAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// List wallet transactions
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <returns>Task of IOnchainTransactionsApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainTransactionsApiResponse> OnchainTransactionsAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The transactions list uses GET on the joined path.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/transactions" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/transactions";

                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    Second.Elnevan.Client.BearerToken token10 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token10);
                    token10.UseInHeader(httpRequestMessageLocalVar, "");

                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;

                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainTransactionsApiResponse onchainTransactionsApiResponseLocalVar;
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The raw JSON array is kept for later parsing into a list of
                        // WalletTxInfo.
                        onchainTransactionsApiResponseLocalVar = new OnchainApi.OnchainTransactionsApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/transactions", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterOnchainTransactionsDefaultImplementation(onchainTransactionsApiResponseLocalVar);

                        Events.ExecuteOnOnchainTransactions(onchainTransactionsApiResponseLocalVar);

                        // A 429 on the transactions list flags the tokens and returns the
                        // response.
                        if (onchainTransactionsApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return onchainTransactionsApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Transaction-list failures are logged, raised as an error event, and rethrown.
                OnErrorOnchainTransactionsDefaultImplementation(e, "/api/v1/onchain/transactions", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorOnchainTransactions(e);
                throw;
            }
        }

        private void AfterOnchainUtxosDefaultImplementation(IOnchainUtxosApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainUtxosDefaultImplementation(System.Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// List wallet utxos
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>if the call fails or an exception occured during the request or on of the deserialization of the reponse, a default value is returned.</returns>
        public async System.Threading.Tasks.Task<IOnchainUtxosApiResponse> OnchainUtxosOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Returns null instead of throwing for any failure.
            try
            {
                return await OnchainUtxosAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// List wallet utxos
        /// </summary>
        /// <exception cref="System.Net.Http.HttpRequestException">Thrown when the requested fails</exception>
        /// <exception cref="System.Text.Json.JsonException">Thrown when the json deserialization fails</exception>
        /// <returns>Task of IOnchainUtxosApiResponse</returns>
        public async System.Threading.Tasks.Task<IOnchainUtxosApiResponse> OnchainUtxosAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            System.UriBuilder uriBuilderLocalVar = new System.UriBuilder();
            try
            {
                using (System.Net.Http.HttpRequestMessage httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The UTXO list uses GET on the joined path.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/onchain/utxos" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/onchain/utxos";

                    System.Collections.Generic.List<Second.Elnevan.Client.TokenBase> tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    Second.Elnevan.Client.BearerToken token11 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(token11);
                    token11.UseInHeader(httpRequestMessageLocalVar, "");

                    foreach (var _accept in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new System.String[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(_accept);
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;

                    System.DateTime requestedAtLocalVar = System.DateTime.UtcNow;

                    using (System.Net.Http.HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        OnchainApi.OnchainUtxosApiResponse onchainUtxosApiResponseLocalVar;
                        string rawContent = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The raw JSON array is kept for later parsing into a list of UtxoInfo.
                        onchainUtxosApiResponseLocalVar = new OnchainApi.OnchainUtxosApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContent, "/api/v1/onchain/utxos", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterOnchainUtxosDefaultImplementation(onchainUtxosApiResponseLocalVar);

                        Events.ExecuteOnOnchainUtxos(onchainUtxosApiResponseLocalVar);

                        // A 429 on the UTXO list flags the tokens and returns the response.
                        if (onchainUtxosApiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (Second.Elnevan.Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return onchainUtxosApiResponseLocalVar;
                    }
                }
            }
            catch (System.Exception e)
            {
                // UTXO-list failures are logged, raised as an error event, and rethrown.
                OnErrorOnchainUtxosDefaultImplementation(e, "/api/v1/onchain/utxos", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorOnchainUtxos(e);
                throw;
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/addresses/next
        /// </summary>
        public class OnchainAddressApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainAddressApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<Second.Elnevan.Model.Address>, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/addresses/next
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainAddressApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is used only to report body parse failures from the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/addresses/next
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainAddressApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.Address"/> response.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Address"/>
            /// </summary>
            public Second.Elnevan.Model.Address Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Address"/>
            /// </summary>
            private Second.Elnevan.Model.Address DefaultOk()
            {
                // Any status other than 200 returns null without parsing, so a null result does
                // not by itself mean the body was empty.
                if (!IsOk)
                    return null;
                // A malformed body throws JsonException here. A literal JSON null body returns
                // null without an error.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.Address>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.Address"/>
            /// </summary>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.Address result)
            {
                // Result starts as null so it is null whenever false is returned, as the
                // NotNullWhen(true) attribute promises.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (System.Exception e)
                {
                    // The parse error is logged with the expected status and then swallowed.
                    // Callers see only the false return.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                // False covers three cases: the status did not match, the body failed to parse, or
                // the body was JSON null. Only a parse failure is logged.
                return result != null;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.InternalServerError"/> response.
            /// </summary>
            public bool IsInternalServerError { get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            private Second.Elnevan.Model.InternalServerError DefaultInternalServerError()
            {
                // Returns null unless the status is exactly 500.
                if (!IsInternalServerError)
                    return null;
                // A malformed 500 body throws JsonException to the caller of InternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (System.Exception e)
                {
                    // A parse failure of the 500 body is logged and swallowed, leaving result
                    // null.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The status code is logged as the {code} template value, alongside the exception,
                // under ApiDeserializationFailed.
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/balance
        /// </summary>
        public class OnchainBalanceApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainBalanceApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<Second.Elnevan.Model.OnchainBalance>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/balance
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainBalanceApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/balance
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainBalanceApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.OnchainBalance"/> response.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.OnchainBalance"/>
            /// </summary>
            public Second.Elnevan.Model.OnchainBalance Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.OnchainBalance"/>
            /// </summary>
            private Second.Elnevan.Model.OnchainBalance DefaultOk()
            {
                if (!IsOk)
                    return null;
                // Parses OnchainBalance only for a 200. Any other status returns null.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.OnchainBalance>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.OnchainBalance"/>
            /// </summary>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.OnchainBalance result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (System.Exception e)
                {
                    // A bad balance body is logged as a 200 parse failure and yields false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/drain
        /// </summary>
        public class OnchainDrainApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainDrainApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<Second.Elnevan.Model.Send>, Second.Elnevan.Client.IBadRequest<Second.Elnevan.Model.BadRequestError>, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/drain
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainDrainApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/drain
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainDrainApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.Send"/> response.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            public Second.Elnevan.Model.Send Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            private Second.Elnevan.Model.Send DefaultOk()
            {
                if (!IsOk)
                    return null;
                // A 200 drain response is parsed as a Send model.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.Send>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.Send result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (System.Exception e)
                {
                    // A drain body that fails to parse is logged as a 200 failure and reported as
                    // false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.BadRequestError"/> response.
            /// </summary>
            public bool IsBadRequest { get { return System.Net.HttpStatusCode.BadRequest == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            public Second.Elnevan.Model.BadRequestError BadRequest()
            {
                return DefaultBadRequest();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            private Second.Elnevan.Model.BadRequestError DefaultBadRequest()
            {
                // The 400 error model is parsed only when the status is exactly 400.
                if (!IsBadRequest)
                    return null;
                // A malformed 400 body throws JsonException to callers of BadRequest.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.BadRequestError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.BadRequestError result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (System.Exception e)
                {
                    // A bad 400 body is logged under BadRequest and TryBadRequest returns false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.InternalServerError"/> response.
            /// </summary>
            public bool IsInternalServerError { get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            private Second.Elnevan.Model.InternalServerError DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (System.Exception e)
                {
                    // A bad 500 body on drain is logged and swallowed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/send
        /// </summary>
        public class OnchainSendApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainSendApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<Second.Elnevan.Model.Send>, Second.Elnevan.Client.IBadRequest<Second.Elnevan.Model.BadRequestError>, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/send
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainSendApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/send
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainSendApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.Send"/> response.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            public Second.Elnevan.Model.Send Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            private Second.Elnevan.Model.Send DefaultOk()
            {
                if (!IsOk)
                    return null;
                // A 200 send response is parsed as Send, and a malformed body throws
                // JsonException.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.Send>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.Send result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (System.Exception e)
                {
                    // A send body that fails to parse is logged and reported as false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.BadRequestError"/> response.
            /// </summary>
            public bool IsBadRequest { get { return System.Net.HttpStatusCode.BadRequest == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            public Second.Elnevan.Model.BadRequestError BadRequest()
            {
                return DefaultBadRequest();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            private Second.Elnevan.Model.BadRequestError DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;
                // The 400 error model is parsed only for status 400.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.BadRequestError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.BadRequestError result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (System.Exception e)
                {
                    // A bad 400 body on send is logged and TryBadRequest returns false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.InternalServerError"/> response.
            /// </summary>
            public bool IsInternalServerError { get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            private Second.Elnevan.Model.InternalServerError DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (System.Exception e)
                {
                    // A bad 500 body on send is logged and swallowed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/send-many
        /// </summary>
        public class OnchainSendManyApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainSendManyApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<Second.Elnevan.Model.Send>, Second.Elnevan.Client.IBadRequest<Second.Elnevan.Model.BadRequestError>, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/send-many
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainSendManyApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/send-many
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainSendManyApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.Send"/> response.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            public Second.Elnevan.Model.Send Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            private Second.Elnevan.Model.Send DefaultOk()
            {
                if (!IsOk)
                    return null;
                // A 200 send-many response is parsed as Send.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.Send>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.Send"/>
            /// </summary>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.Send result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (System.Exception e)
                {
                    // A send-many body that fails to parse is logged as a 200 failure.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.BadRequestError"/> response.
            /// </summary>
            public bool IsBadRequest { get { return System.Net.HttpStatusCode.BadRequest == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            public Second.Elnevan.Model.BadRequestError BadRequest()
            {
                return DefaultBadRequest();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            private Second.Elnevan.Model.BadRequestError DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;
                // Send-many parses its 400 body only when the status is 400.
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.BadRequestError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.BadRequestError"/>
            /// </summary>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.BadRequestError result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (System.Exception e)
                {
                    // A bad 400 body on send-many is logged, leaving result null.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.InternalServerError"/> response.
            /// </summary>
            public bool IsInternalServerError { get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            private Second.Elnevan.Model.InternalServerError DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (System.Exception e)
                {
                    // A bad 500 body on send-many is logged and swallowed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/sync
        /// </summary>
        public class OnchainSyncApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainSyncApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/sync
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainSyncApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/sync
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainSyncApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 OK.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns true if the response has a <see cref="Second.Elnevan.Model.InternalServerError"/> response.
            /// </summary>
            public bool IsInternalServerError { get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            private Second.Elnevan.Model.InternalServerError DefaultInternalServerError()
            {
                // Sync has no 200 body reader, so IsOk is the only success check. The error model
                // is parsed only for a 500.
                if (!IsInternalServerError)
                    return null;
                return System.Text.Json.JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="Second.Elnevan.Model.InternalServerError"/>
            /// </summary>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (System.Exception e)
                {
                    // A bad 500 body on sync is logged and TryInternalServerError returns false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/transactions
        /// </summary>
        public class OnchainTransactionsApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainTransactionsApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<System.Collections.Generic.List<Second.Elnevan.Model.WalletTxInfo>>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/transactions
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainTransactionsApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/transactions
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainTransactionsApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="System.Collections.Generic.List&lt;WalletTxInfo&gt;"/> response.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="System.Collections.Generic.List&lt;WalletTxInfo&gt;"/>
            /// </summary>
            public System.Collections.Generic.List<Second.Elnevan.Model.WalletTxInfo> Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="System.Collections.Generic.List&lt;WalletTxInfo&gt;"/>
            /// </summary>
            private System.Collections.Generic.List<Second.Elnevan.Model.WalletTxInfo> DefaultOk()
            {
                if (!IsOk)
                    return null;
                // A 200 body must be a JSON array. An empty array gives an empty list, so TryOk
                // returns true.
                return System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.List<Second.Elnevan.Model.WalletTxInfo>>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="System.Collections.Generic.List&lt;WalletTxInfo&gt;"/>
            /// </summary>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Collections.Generic.List<Second.Elnevan.Model.WalletTxInfo> result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (System.Exception e)
                {
                    // A malformed transaction list is logged and reported as false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The content of a successful response for /api/v1/onchain/utxos
        /// </summary>
        public class OnchainUtxosApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainUtxosApiResponse, Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<System.Collections.Generic.List<Second.Elnevan.Model.UtxoInfo>>
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<OnchainApi> Logger { get; }


            /// <summary>
            /// The content of a successful response for /api/v1/onchain/utxos
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainUtxosApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The content of a successful response for /api/v1/onchain/utxos
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public OnchainUtxosApiResponse(Microsoft.Extensions.Logging.ILogger<OnchainApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response has a <see cref="System.Collections.Generic.List&lt;UtxoInfo&gt;"/> response.
            /// </summary>
            public bool IsOk { get { return System.Net.HttpStatusCode.OK == StatusCode; } }

            /// <summary>
            /// Returns the response as an instance of <see cref="System.Collections.Generic.List&lt;UtxoInfo&gt;"/>
            /// </summary>
            public System.Collections.Generic.List<Second.Elnevan.Model.UtxoInfo> Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// Returns the response as an instance of <see cref="System.Collections.Generic.List&lt;UtxoInfo&gt;"/>
            /// </summary>
            private System.Collections.Generic.List<Second.Elnevan.Model.UtxoInfo> DefaultOk()
            {
                if (!IsOk)
                    return null;
                // A 200 body must be a JSON array of UtxoInfo. An empty array parses to an empty
                // list, not null.
                return System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.List<Second.Elnevan.Model.UtxoInfo>>(RawContent, _jsonSerializerOptions);
            }
            /// <summary>
            /// Tries to returns the response as an instance of <see cref="System.Collections.Generic.List&lt;UtxoInfo&gt;"/>
            /// </summary>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Collections.Generic.List<Second.Elnevan.Model.UtxoInfo> result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (System.Exception e)
                {
                    // A malformed UTXO list is logged and reported as false.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }
            private void OnDeserializationErrorDefaultImplementation(System.Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
    }
}
