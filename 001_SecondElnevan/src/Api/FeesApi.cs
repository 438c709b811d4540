#pragma warning disable CS0168, CS1591

#nullable enable

using Microsoft.Extensions.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Sends requests to the fee routes of the wallet daemon. Each ...Async method sends one
    /// request, logs its timing, raises the matching event and returns a typed response for any
    /// HTTP status. It throws when the URI cannot be built, validation fails, the token fetch, send
    /// or read fails, or an event subscriber throws. Each ...OrDefaultAsync variant returns null
    /// instead of throwing.
    /// </summary>
    public sealed class FeesApi : IFeesApi
    {
        /// <summary>
        /// A <see cref="System.Text.Json.JsonSerializerOptions"/> for deserializing the response.
        /// </summary>
        private System.Text.Json.JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// An <see cref="ILogger"/> for this service.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<FeesApi> Logger {get;}

        /// <summary>
        /// The <see cref="HttpClient"/>.
        /// </summary>
        public System.Net.Http.HttpClient HttpClient {get;}

        /// <summary>
        /// The <see cref="FeesApiEvents"/>.
        /// </summary>
        public FeesApiEvents Events { get; }

        /// <summary>
        /// The <see cref="Second.Elnevan.TokenProvider{BearerToken}"/>.
        /// </summary>
        public Second.Elnevan.TokenProvider<Second.Elnevan.Client.BearerToken> BearerTokenProvider { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeesApi"/>.
        /// </summary>
        /// <param name="logger"><see cref="Microsoft.Extensions.Logging.ILogger"/>.</param>
        /// <param name="httpClient"><see cref="HttpClient"/>.</param>
        /// <param name="jsonSerializerOptionsProvider"><see cref="Second.Elnevan.Client.JsonSerializerOptionsProvider"/>.</param>
        /// <param name="feesApiEvents"><see cref="FeesApiEvents"/>.</param>
        /// <param name="bearerTokenProvider"><see cref="Second.Elnevan.TokenProvider{Second.Elnevan.Client.BearerToken}"/>.</param>
        public FeesApi(Microsoft.Extensions.Logging.ILogger<FeesApi> logger, System.Net.Http.HttpClient httpClient, Second.Elnevan.Client.JsonSerializerOptionsProvider jsonSerializerOptionsProvider, FeesApiEvents feesApiEvents, Second.Elnevan.TokenProvider<Second.Elnevan.Client.BearerToken> bearerTokenProvider)
        {
            // The options are read once at construction and shared by every request body and every
            // response this instance parses.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            Logger = logger;
            HttpClient = httpClient;
            Events = feesApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        private void AfterBoardFeeDefaultImplementation(IBoardFeeApiResponse apiResponseLocalVar, long amountSat)
        {
            // Writes the elapsed seconds left-aligned in a nine-character column, then the status
            // and the path. An elapsed time of 0.25 shows as "0.25" followed by five spaces. The
            // amount is not written to the log.
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorBoardFeeDefaultImplementation(
            System.Exception exceptionLocalVar, 
            string pathFormatLocalVar, 
            string pathLocalVar,
            long amountSat
            )
        {
            // Logs the exception with a fixed message at error level. The route and the amount
            // handed to this method do not appear in the entry.
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Compute onboarding fee 
        /// </summary>
        /// <param name="amountSat">Amount in sats to compute fee for the onboarding output.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <response code="400">Bad Request response</response>
        /// <response code="500">Internal Server Error response</response>
        public async System.Threading.Tasks.Task<IBoardFeeApiResponse?> BoardFeeOrDefaultAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default)
        {
            // Every exception from BoardFeeAsync becomes null here, including
            // OperationCanceledException and network failures, so null cannot tell a cancelled
            // call from a failed one. The inner call has already logged the failure and raised the
            // error event before this catch runs. HTTP error statuses such as 400, 429 or 500 do
            // not throw and come back as a non-null response.
            try
            {
                return (await BoardFeeAsync(amountSat, cancellationToken).ConfigureAwait(false));
            }
            catch(System.Exception)
            {
                // Null here means the request produced no response object. It says nothing about
                // the HTTP status.
                return null;
            }
        }

        /// <summary>
        /// Compute onboarding fee 
        /// </summary>
        /// <param name="amountSat">Amount in sats to compute fee for the onboarding output.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Second.Elnevan.Client.ApiResponse{T}"/> where T is <see cref="FeeEstimateResponse"/></returns>
        public async System.Threading.Tasks.Task<IBoardFeeApiResponse?> BoardFeeAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default)
        {
            // The builder is created before the try so the catch block can still hand its Path to
            // the error hook. If the failure comes before the path is assigned, the builder still
            // holds its default path.
            var uriBuilderLocalVar = new System.UriBuilder();

            try
            {
                using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    // HttpClient.BaseAddress must be set before any call. With no base address
                    // this line throws, and the exception goes through the logging and error event
                    // below before it is rethrown.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // This joins the route onto any path prefix in BaseAddress. A root base keeps
                    // the route as it is; otherwise trailing slashes are trimmed first, so a base
                    // path of "/elnevan/" gives "/elnevan/api/v1/fees/board" with no double slash.
                    // Only scheme, host, port and path are copied, so a query or user info on
                    // BaseAddress is not carried over.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/fees/board" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/fees/board";
                    // An empty parsed collection is used because its ToString() URL-encodes names
                    // and values and joins pairs with '&'. With amountSat = 1500 the query becomes
                    // "amount_sat=1500".
                    var parseQueryStringLocalVar = System.Web.HttpUtility.ParseQueryString(string.Empty);
                    // amountSat is not range-checked on this side. Zero or a negative value is
                    // sent as it is and left to the server to accept or reject.
                    parseQueryStringLocalVar["amount_sat"] = Second.Elnevan.Client.ClientUtils.ParameterToString(amountSat, "o");
            
                    // The query must be in place before Uri is read below, because that read fixes
                    // the address used for this message.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    // This list holds every token attached to this request, so that a 429 can
                    // pause each of them; here it holds just the bearer token.
                    var tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();
                    // Reading Uri here snapshots path and query for this request; later changes to
                    // the builder do not reach the message.
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    // A token is fetched for every call, and the cancellation token is passed
                    // through so a caller can abandon the wait. The cast expects the provider to
                    // hand out BearerToken instances; any other TokenBase type throws
                    // InvalidCastException, which goes through the error path below.
                    var bearerTokenLocalVar = (Second.Elnevan.Client.BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    // The token writes itself into this message's headers, so it has to run before
                    // SendAsync.
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    // Only application/json is offered, and every value the helper returns is
                    // added to the Accept header.
                    foreach (var headerValueLocalVar in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(headerValueLocalVar);
                    }
                    // This is a GET with no body; the amount travels only in the query string.
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;
                    // The request timestamp is taken after the token is fetched and the headers
                    // are set. The logged duration therefore covers the send and the body read,
                    // but not any wait inside the token provider.
                    var requestedAtLocalVar = System.DateTime.UtcNow;
                    // Disposing here ends the HTTP response before the method returns, so
                    // everything the typed response needs has to be read inside this block.
                    using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        Api.FeesApi.BoardFeeApiResponse apiResponseLocalVar;
                        // The body is read fully into a string while the response is still open,
                        // because the using block disposes the message before the caller sees the
                        // result. Ok() and the other parsers deserialize RawContent rather than
                        // the stream.
                        var stringContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new Api.FeesApi.BoardFeeApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, stringContentLocalVar, "/api/v1/fees/board", requestedAtLocalVar, _jsonSerializerOptions);
                        // Logging runs before the event hook, so a completed request is timed in
                        // the log even if a subscriber throws. A throwing subscriber sends control
                        // to the catch below, where the same request is also logged as failed and
                        // the 429 step is skipped.
                        AfterBoardFeeDefaultImplementation(apiResponseLocalVar, amountSat);

                        // This is called before the status check, so subscribers receive every
                        // completed response, 429 ones included, before any token is paused.
                        Events.ExecuteOnBoardFee(apiResponseLocalVar);
                        // A 429 does not throw. It comes back to the caller like any other status.
                        // The only extra effect is that each token used on this request is told to
                        // begin its rate limit, which bears on later calls that fetch the same
                        // token. No other status touches the tokens.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (var tokenLocalVar in tokenBaseLocalVars)
                            {
                                tokenLocalVar.BeginRateLimit();
                            }
                        }
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(System.Exception e)
            {
                // This catch covers every step from building the URI to the event hook: a missing
                // BaseAddress, a failed or cancelled token fetch, a network error, a cancelled
                // body read and a throwing subscriber. Each is logged and raised through the error
                // event once, then rethrown with a bare throw so the caller keeps the original
                // stack trace.
                OnErrorBoardFeeDefaultImplementation(e, "/api/v1/fees/board", uriBuilderLocalVar.Path, amountSat);
                Events.ExecuteOnErrorBoardFee(e);
                throw;
            }
        }

        private void AfterLightningReceiveFeeDefaultImplementation(ILightningReceiveFeeApiResponse apiResponseLocalVar, long amountSat)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorLightningReceiveFeeDefaultImplementation(
            System.Exception exceptionLocalVar, 
            string pathFormatLocalVar, 
            string pathLocalVar,
            long amountSat
            )
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Compute lightning receive fee 
        /// </summary>
        /// <param name="amountSat">Amount in sats to compute fee for the receiving lightning payment.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <response code="400">Bad Request response</response>
        /// <response code="500">Internal Server Error response</response>
        public async System.Threading.Tasks.Task<ILightningReceiveFeeApiResponse?> LightningReceiveFeeOrDefaultAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default)
        {
            // Any exception becomes null, including cancellation. Non-success statuses still come
            // back as a response object.
            try
            {
                return (await LightningReceiveFeeAsync(amountSat, cancellationToken).ConfigureAwait(false));
            }
            catch(System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compute lightning receive fee 
        /// </summary>
        /// <param name="amountSat">Amount in sats to compute fee for the receiving lightning payment.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Second.Elnevan.Client.ApiResponse{T}"/> where T is <see cref="FeeEstimateResponse"/></returns>
        public async System.Threading.Tasks.Task<ILightningReceiveFeeApiResponse?> LightningReceiveFeeAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default)
        {
            var uriBuilderLocalVar = new System.UriBuilder();

            try
            {
                using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The route is joined onto the base path the same way as for the board route:
                    // a base path of "/elnevan/" gives "/elnevan/api/v1/fees/lightning/receive", and a
                    // root base gives the route unchanged.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/fees/lightning/receive" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/fees/lightning/receive";
                    var parseQueryStringLocalVar = System.Web.HttpUtility.ParseQueryString(string.Empty);
                    // amountSat is sent as it is, with no range check, so zero or a negative
                    // amount reaches the server.
                    parseQueryStringLocalVar["amount_sat"] = Second.Elnevan.Client.ClientUtils.ParameterToString(amountSat, "o");
            
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    var tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    var bearerTokenLocalVar = (Second.Elnevan.Client.BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    foreach (var headerValueLocalVar in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(headerValueLocalVar);
                    }
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;
                    // Timing starts after the token fetch, so any wait inside the token provider
                    // is not part of the logged duration.
                    var requestedAtLocalVar = System.DateTime.UtcNow;
                    using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        Api.FeesApi.LightningReceiveFeeApiResponse apiResponseLocalVar;
                        var stringContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new Api.FeesApi.LightningReceiveFeeApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, stringContentLocalVar, "/api/v1/fees/lightning/receive", requestedAtLocalVar, _jsonSerializerOptions);
                        // The request is logged before subscribers run, so a throwing subscriber
                        // still leaves a completion entry as well as a failure entry.
                        AfterLightningReceiveFeeDefaultImplementation(apiResponseLocalVar, amountSat);

                        Events.ExecuteOnLightningReceiveFee(apiResponseLocalVar);
                        // A 429 is returned to the caller, not thrown, and every token used on
                        // this request begins its rate limit for later calls.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (var tokenLocalVar in tokenBaseLocalVars)
                            {
                                tokenLocalVar.BeginRateLimit();
                            }
                        }
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(System.Exception e)
            {
                // Validation, token, send, read and subscriber failures all end here. Each is
                // logged once, raised through the error event and rethrown unchanged.
                OnErrorLightningReceiveFeeDefaultImplementation(e, "/api/v1/fees/lightning/receive", uriBuilderLocalVar.Path, amountSat);
                Events.ExecuteOnErrorLightningReceiveFee(e);
                throw;
            }
        }

        private void AfterLightningSendFeeDefaultImplementation(ILightningSendFeeApiResponse apiResponseLocalVar, long amountSat)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorLightningSendFeeDefaultImplementation(
            System.Exception exceptionLocalVar, 
            string pathFormatLocalVar, 
            string pathLocalVar,
            long amountSat
            )
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Compute lightning send (pay) fee 
        /// </summary>
        /// <param name="amountSat">Amount in sats to compute fee for sending the lightning payment.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <response code="400">Bad Request response</response>
        /// <response code="500">Internal Server Error response</response>
        public async System.Threading.Tasks.Task<ILightningSendFeeApiResponse?> LightningSendFeeOrDefaultAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default)
        {
            // Any exception becomes null, including cancellation. Non-success statuses still come
            // back as a response object.
            try
            {
                return (await LightningSendFeeAsync(amountSat, cancellationToken).ConfigureAwait(false));
            }
            catch(System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compute lightning send (pay) fee 
        /// </summary>
        /// <param name="amountSat">Amount in sats to compute fee for sending the lightning payment.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Second.Elnevan.Client.ApiResponse{T}"/> where T is <see cref="FeeEstimateResponse"/></returns>
        public async System.Threading.Tasks.Task<ILightningSendFeeApiResponse?> LightningSendFeeAsync(long amountSat, System.Threading.CancellationToken cancellationToken = default)
        {
            var uriBuilderLocalVar = new System.UriBuilder();

            try
            {
                using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The route is joined onto the base path: a root base gives
                    // "/api/v1/fees/lightning/pay", and a base path of "/x/" gives
                    // "/x/api/v1/fees/lightning/pay".
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/fees/lightning/pay" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/fees/lightning/pay";
                    var parseQueryStringLocalVar = System.Web.HttpUtility.ParseQueryString(string.Empty);
                    // amountSat is sent as it is, with no range check.
                    parseQueryStringLocalVar["amount_sat"] = Second.Elnevan.Client.ClientUtils.ParameterToString(amountSat, "o");
            
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    var tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    var bearerTokenLocalVar = (Second.Elnevan.Client.BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    foreach (var headerValueLocalVar in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(headerValueLocalVar);
                    }
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;
                    var requestedAtLocalVar = System.DateTime.UtcNow;
                    using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        Api.FeesApi.LightningSendFeeApiResponse apiResponseLocalVar;
                        var stringContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new Api.FeesApi.LightningSendFeeApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, stringContentLocalVar, "/api/v1/fees/lightning/pay", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterLightningSendFeeDefaultImplementation(apiResponseLocalVar, amountSat);

                        Events.ExecuteOnLightningSendFee(apiResponseLocalVar);
                        // A 429 is returned to the caller, not thrown, and every token used on
                        // this request begins its rate limit for later calls.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (var tokenLocalVar in tokenBaseLocalVars)
                            {
                                tokenLocalVar.BeginRateLimit();
                            }
                        }
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(System.Exception e)
            {
                // Every failure after the builder exists ends here and is logged, raised and
                // rethrown with its stack trace intact.
                OnErrorLightningSendFeeDefaultImplementation(e, "/api/v1/fees/lightning/pay", uriBuilderLocalVar.Path, amountSat);
                Events.ExecuteOnErrorLightningSendFee(e);
                throw;
            }
        }

        /// <summary>
        /// Rejects only null. An empty address passes and is sent as an empty query value.
        /// </summary>
        private void ValidateOffboardAllFee(string address)
        {
            if (address == null)
                throw new System.ArgumentNullException(nameof(address));
        }

        private void AfterOffboardAllFeeDefaultImplementation(IOffboardAllFeeApiResponse apiResponseLocalVar, string address)
        {
            // The address is not written to this log entry, only the timing, status and path.
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOffboardAllFeeDefaultImplementation(
            System.Exception exceptionLocalVar, 
            string pathFormatLocalVar, 
            string pathLocalVar,
            string address
            )
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Compute offboard fee for all available balance. 
        /// </summary>
        /// <param name="address">The Bitcoin address to send the offboard all funds to. This can be a regular onchain address, a boarding address, or a lightning invoice. </param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <response code="400">Bad Request response</response>
        /// <response code="500">Internal Server Error response</response>
        public async System.Threading.Tasks.Task<IOffboardAllFeeApiResponse?> OffboardAllFeeOrDefaultAsync(string address, System.Threading.CancellationToken cancellationToken = default)
        {
            // Any exception becomes null, including the ArgumentNullException for a null address
            // and cancellation.
            try
            {
                return (await OffboardAllFeeAsync(address, cancellationToken).ConfigureAwait(false));
            }
            catch(System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compute offboard fee for all available balance. 
        /// </summary>
        /// <param name="address">The Bitcoin address to send the offboard all funds to. This can be a regular onchain address, a boarding address, or a lightning invoice. </param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Second.Elnevan.Client.ApiResponse{T}"/> where T is <see cref="FeeEstimateResponse"/></returns>
        public async System.Threading.Tasks.Task<IOffboardAllFeeApiResponse?> OffboardAllFeeAsync(string address, System.Threading.CancellationToken cancellationToken = default)
        {
            var uriBuilderLocalVar = new System.UriBuilder();

            try
            {
                // Validation runs inside the try, so a null address is logged, raised through the
                // error event and rethrown as ArgumentNullException. Through
                // OffboardAllFeeOrDefaultAsync the same case returns null.
                ValidateOffboardAllFee(address);
                using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The route is joined onto the base path the same way as the other routes, so
                    // "/elnevan/" becomes "/elnevan/api/v1/fees/offboard-all".
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/fees/offboard-all" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/fees/offboard-all";
                    var parseQueryStringLocalVar = System.Web.HttpUtility.ParseQueryString(string.Empty);
                    // The collection percent-encodes the address, so characters such as ':', '?',
                    // '&' or '=' in an address or invoice do not split or end the query.
                    parseQueryStringLocalVar["address"] = Second.Elnevan.Client.ClientUtils.ParameterToString(address, "o");
            
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    var tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    var bearerTokenLocalVar = (Second.Elnevan.Client.BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    foreach (var headerValueLocalVar in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(headerValueLocalVar);
                    }
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;
                    var requestedAtLocalVar = System.DateTime.UtcNow;
                    using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        Api.FeesApi.OffboardAllFeeApiResponse apiResponseLocalVar;
                        var stringContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new Api.FeesApi.OffboardAllFeeApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, stringContentLocalVar, "/api/v1/fees/offboard-all", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterOffboardAllFeeDefaultImplementation(apiResponseLocalVar, address);

                        Events.ExecuteOnOffboardAllFee(apiResponseLocalVar);
                        // A 429 is returned to the caller, not thrown, and every token used on
                        // this request begins its rate limit for later calls.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (var tokenLocalVar in tokenBaseLocalVars)
                            {
                                tokenLocalVar.BeginRateLimit();
                            }
                        }
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(System.Exception e)
            {
                // Null-argument, token, send, read and subscriber failures all end here and are
                // rethrown after logging and the error event.
                OnErrorOffboardAllFeeDefaultImplementation(e, "/api/v1/fees/offboard-all", uriBuilderLocalVar.Path, address);
                Events.ExecuteOnErrorOffboardAllFee(e);
                throw;
            }
        }

        /// <summary>
        /// Rejects only a null request object. Its fields are not checked on this side.
        /// </summary>
        private void ValidateOffboardFee(Second.Elnevan.Model.OffboardFeeEstimateRequest offboardFeeEstimateRequest)
        {
            if (offboardFeeEstimateRequest == null)
                throw new System.ArgumentNullException(nameof(offboardFeeEstimateRequest));
        }

        private void AfterOffboardFeeDefaultImplementation(IOffboardFeeApiResponse apiResponseLocalVar, Second.Elnevan.Model.OffboardFeeEstimateRequest offboardFeeEstimateRequest)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOffboardFeeDefaultImplementation(
            System.Exception exceptionLocalVar, 
            string pathFormatLocalVar, 
            string pathLocalVar,
            Second.Elnevan.Model.OffboardFeeEstimateRequest offboardFeeEstimateRequest
            )
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Compute offboard fee for a specific address 
        /// </summary>
        /// <param name="offboardFeeEstimateRequest">The offboard fee estimate request.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <response code="400">Bad Request response</response>
        /// <response code="404">The requested resource could not be found.</response>
        /// <response code="500">Internal Server Error response</response>
        public async System.Threading.Tasks.Task<IOffboardFeeApiResponse?> OffboardFeeOrDefaultAsync(Second.Elnevan.Model.OffboardFeeEstimateRequest offboardFeeEstimateRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            // Any exception becomes null, including a null request and cancellation. A 404 reply
            // still comes back as a response object.
            try
            {
                return (await OffboardFeeAsync(offboardFeeEstimateRequest, cancellationToken).ConfigureAwait(false));
            }
            catch(System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compute offboard fee for a specific address 
        /// </summary>
        /// <param name="offboardFeeEstimateRequest">The offboard fee estimate request.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Second.Elnevan.Client.ApiResponse{T}"/> where T is <see cref="FeeEstimateResponse"/></returns>
        public async System.Threading.Tasks.Task<IOffboardFeeApiResponse?> OffboardFeeAsync(Second.Elnevan.Model.OffboardFeeEstimateRequest offboardFeeEstimateRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            var uriBuilderLocalVar = new System.UriBuilder();

            try
            {
                // Validation runs inside the try, so a null request is logged and raised through
                // the error event before it is rethrown as ArgumentNullException.
                ValidateOffboardFee(offboardFeeEstimateRequest);
                using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // No query is built for this route, so the builder's empty query stays and the
                    // URI has just the joined path.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/fees/offboard" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/fees/offboard";
                    // The request object is sent as JSON, serialized with the same options used to
                    // read responses. The stream branch is taken only when the argument is a
                    // FileParameter at run time, and its stream is read when the request is sent.
                    httpRequestMessageLocalVar.Content = ((object)offboardFeeEstimateRequest as Second.Elnevan.Client.FileParameter) == null 
                    ? new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(offboardFeeEstimateRequest, _jsonSerializerOptions))
                    : (System.Net.Http.HttpContent)(new System.Net.Http.StreamContent(((object)offboardFeeEstimateRequest as Second.Elnevan.Client.FileParameter)!.Content));
                    var tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    var bearerTokenLocalVar = (Second.Elnevan.Client.BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    // StringContent defaults to text/plain with a UTF-8 charset, so the content
                    // type is replaced with application/json here. The new header carries no
                    // charset parameter.
                    string mediaType2 = Second.Elnevan.Client.ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
                    // The header is set only when the helper returns a media type and a body
                    // exists; otherwise the content keeps its default type.
                    if (mediaType2 != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mediaType2);
                    foreach (var headerValueLocalVar in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(headerValueLocalVar);
                    }
                    // This is the only POST in the class, because the request object travels in
                    // the body rather than in the query string.
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;
                    var requestedAtLocalVar = System.DateTime.UtcNow;
                    using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        Api.FeesApi.OffboardFeeApiResponse apiResponseLocalVar;
                        var stringContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new Api.FeesApi.OffboardFeeApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, stringContentLocalVar, "/api/v1/fees/offboard", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterOffboardFeeDefaultImplementation(apiResponseLocalVar, offboardFeeEstimateRequest);

                        Events.ExecuteOnOffboardFee(apiResponseLocalVar);
                        // A 429 is returned to the caller, not thrown, and every token used on
                        // this request begins its rate limit for later calls.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (var tokenLocalVar in tokenBaseLocalVars)
                            {
                                tokenLocalVar.BeginRateLimit();
                            }
                        }
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(System.Exception e)
            {
                // Serialization, token, send, read and subscriber failures all end here and are
                // rethrown after logging and the error event.
                OnErrorOffboardFeeDefaultImplementation(e, "/api/v1/fees/offboard", uriBuilderLocalVar.Path, offboardFeeEstimateRequest);
                Events.ExecuteOnErrorOffboardFee(e);
                throw;
            }
        }

        private void AfterOnchainFeeRatesDefaultImplementation(IOnchainFeeRatesApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorOnchainFeeRatesDefaultImplementation(
            System.Exception exceptionLocalVar, 
            string pathFormatLocalVar, 
            string pathLocalVar
            )
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get onchain fee rates 
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <response code="500">Internal Server Error response</response>
        public async System.Threading.Tasks.Task<IOnchainFeeRatesApiResponse?> OnchainFeeRatesOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // Any exception becomes null, including cancellation. Non-success statuses still come
            // back as a response object.
            try
            {
                return (await OnchainFeeRatesAsync(cancellationToken).ConfigureAwait(false));
            }
            catch(System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get onchain fee rates 
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Second.Elnevan.Client.ApiResponse{T}"/> where T is <see cref="OnchainFeeRatesResponse"/></returns>
        public async System.Threading.Tasks.Task<IOnchainFeeRatesApiResponse?> OnchainFeeRatesAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            var uriBuilderLocalVar = new System.UriBuilder();

            try
            {
                using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // This route takes no parameters, so no query is built and the URI has just
                    // the joined path.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/fees/onchain" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/fees/onchain";
            
                    var tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    var bearerTokenLocalVar = (Second.Elnevan.Client.BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    foreach (var headerValueLocalVar in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(headerValueLocalVar);
                    }
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;
                    var requestedAtLocalVar = System.DateTime.UtcNow;
                    using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        Api.FeesApi.OnchainFeeRatesApiResponse apiResponseLocalVar;
                        var stringContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new Api.FeesApi.OnchainFeeRatesApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, stringContentLocalVar, "/api/v1/fees/onchain", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterOnchainFeeRatesDefaultImplementation(apiResponseLocalVar);

                        Events.ExecuteOnOnchainFeeRates(apiResponseLocalVar);
                        // A 429 is returned to the caller, not thrown, and every token used on
                        // this request begins its rate limit for later calls.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (var tokenLocalVar in tokenBaseLocalVars)
                            {
                                tokenLocalVar.BeginRateLimit();
                            }
                        }
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(System.Exception e)
            {
                // Token, send, read and subscriber failures all end here and are rethrown after
                // logging and the error event.
                OnErrorOnchainFeeRatesDefaultImplementation(e, "/api/v1/fees/onchain", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorOnchainFeeRates(e);
                throw;
            }
        }

        /// <summary>
        /// Only the address is checked, and only for null. amountSat is sent with no range check,
        /// and an empty address is sent as an empty value.
        /// </summary>
        private void ValidateSendOnchainFee(string address)
        {
            if (address == null)
                throw new System.ArgumentNullException(nameof(address));
        }

        private void AfterSendOnchainFeeDefaultImplementation(ISendOnchainFeeApiResponse apiResponseLocalVar, long amountSat, string address)
        {
            // Writes the elapsed seconds padded to nine characters, then the status and the path.
            // Neither the amount nor the address is logged.
            Logger.LogInformation(Second.Elnevan.Logging.RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorSendOnchainFeeDefaultImplementation(
            System.Exception exceptionLocalVar, 
            string pathFormatLocalVar, 
            string pathLocalVar,
            long amountSat,
            string address
            )
        {
            Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Compute onchain send fee 
        /// </summary>
        /// <param name="amountSat">The amount in satoshis to send. </param>
        /// <param name="address">The destination onchain address. </param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <response code="400">Bad Request response</response>
        /// <response code="500">Internal Server Error response</response>
        public async System.Threading.Tasks.Task<ISendOnchainFeeApiResponse?> SendOnchainFeeOrDefaultAsync(long amountSat, string address, System.Threading.CancellationToken cancellationToken = default)
        {
            // Any exception becomes null, including a null address and cancellation.
            try
            {
                return (await SendOnchainFeeAsync(amountSat, address, cancellationToken).ConfigureAwait(false));
            }
            catch(System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compute onchain send fee 
        /// </summary>
        /// <param name="amountSat">The amount in satoshis to send. </param>
        /// <param name="address">The destination onchain address. </param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Second.Elnevan.Client.ApiResponse{T}"/> where T is <see cref="FeeEstimateResponse"/></returns>
        public async System.Threading.Tasks.Task<ISendOnchainFeeApiResponse?> SendOnchainFeeAsync(long amountSat, string address, System.Threading.CancellationToken cancellationToken = default)
        {
            var uriBuilderLocalVar = new System.UriBuilder();

            try
            {
                // Validation runs inside the try, so a null address is logged, raised through the
                // error event and rethrown as ArgumentNullException.
                ValidateSendOnchainFee(address);
                using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/fees/send-onchain" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/fees/send-onchain";
                    var parseQueryStringLocalVar = System.Web.HttpUtility.ParseQueryString(string.Empty);
                    // Both parameters go into one collection and keep this order. With amountSat =
                    // 25000 the query reads "amount_sat=25000&address=" followed by the
                    // percent-encoded address.
                    parseQueryStringLocalVar["amount_sat"] = Second.Elnevan.Client.ClientUtils.ParameterToString(amountSat, "o");
                    parseQueryStringLocalVar["address"] = Second.Elnevan.Client.ClientUtils.ParameterToString(address, "o");
            
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    var tokenBaseLocalVars = new System.Collections.Generic.List<Second.Elnevan.Client.TokenBase>();
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    var bearerTokenLocalVar = (Second.Elnevan.Client.BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    foreach (var headerValueLocalVar in Second.Elnevan.Client.ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(headerValueLocalVar);
                    }
                    httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;
                    var requestedAtLocalVar = System.DateTime.UtcNow;
                    using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        Api.FeesApi.SendOnchainFeeApiResponse apiResponseLocalVar;
                        var stringContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new Api.FeesApi.SendOnchainFeeApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, stringContentLocalVar, "/api/v1/fees/send-onchain", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterSendOnchainFeeDefaultImplementation(apiResponseLocalVar, amountSat, address);

                        Events.ExecuteOnSendOnchainFee(apiResponseLocalVar);
                        // A 429 is returned to the caller, not thrown, and every token used on
                        // this request begins its rate limit for later calls.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (var tokenLocalVar in tokenBaseLocalVars)
                            {
                                tokenLocalVar.BeginRateLimit();
                            }
                        }
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(System.Exception e)
            {
                // Validation, token, send, read and subscriber failures all end here. The amount
                // and address passed along are not written by the default error log.
                OnErrorSendOnchainFeeDefaultImplementation(e, "/api/v1/fees/send-onchain", uriBuilderLocalVar.Path, amountSat, address);
                Events.ExecuteOnErrorSendOnchainFee(e);
                throw;
            }
        }

        /// <summary>
        /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
        /// </summary>
        public class BoardFeeApiResponse : Second.Elnevan.Client.ApiResponse, IBoardFeeApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<Api.FeesApi> Logger { get; }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public BoardFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is kept for deserialization failures reported by the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public BoardFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Builds from a stream instead of a string; FeesApi itself uses the string form.
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 200.
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;
            /// <summary>
            /// Returns <see cref="FeeEstimateResponse"/>
            /// </summary>
            public FeeEstimateResponse? Ok()
            {
                FeeEstimateResponse? result = null;
                if (null == result)
                {
                    result = DefaultOk();
                }
                return result;
            }


            private FeeEstimateResponse? DefaultOk()
            {
                // A status other than 200 returns null without looking at the body, so a null
                // result from Ok() on its own does not mean the body was empty.
                if (!IsOk)
                {
                    return null;
                }
                // Throws JsonException when a 200 body is empty or not valid JSON for this type,
                // and returns null for a literal JSON null. TryOk catches that exception; Ok()
                // lets it through.
                return System.Text.Json.JsonSerializer.Deserialize<FeeEstimateResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="FeeEstimateResponse"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="FeeEstimateResponse"/></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out FeeEstimateResponse? result)
            {
                // Any deserialization failure is logged and turned into false, so callers of the
                // Try form never see the exception. False also covers a status other than 200 and
                // a body of JSON null.
                result = null;
                try
                {
                    result = Ok();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 400.
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;
            /// <summary>
            /// Returns <see cref="BadRequestError"/>
            /// </summary>
            public BadRequestError? BadRequest()
            {
                BadRequestError? result = null;
                if (null == result)
                {
                    result = DefaultBadRequest();
                }
                return result;
            }


            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                {
                    return null;
                }
                // Parsed only for a 400 reply. Malformed JSON throws JsonException here and is
                // caught only by TryBadRequest.
                return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="BadRequestError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="BadRequestError"/></returns>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BadRequestError? result)
            {
                // False means the status was not 400, the body was JSON null, or parsing failed,
                // in which case the failure has been logged.
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 500.
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;
            /// <summary>
            /// Returns <see cref="InternalServerError"/>
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result = null;
                if (null == result)
                {
                    result = DefaultInternalServerError();
                }
                return result;
            }


            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                {
                    return null;
                }
                // Parsed only for a 500 reply. Malformed JSON throws JsonException here and is
                // caught only by TryInternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="InternalServerError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="InternalServerError"/></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                // False means the status was not 500, the body was JSON null, or parsing failed,
                // in which case the failure has been logged.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(
                System.Exception exception,
                System.Net.HttpStatusCode httpStatusCode
                )
            {
                // Logged at error level under ApiDeserializationFailed, with the status as the
                // {code} value. The raw body is not included in the entry.
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
        /// </summary>
        public class LightningReceiveFeeApiResponse : Second.Elnevan.Client.ApiResponse, ILightningReceiveFeeApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<Api.FeesApi> Logger { get; }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public LightningReceiveFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is kept for deserialization failures reported by the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public LightningReceiveFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 200.
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;
            /// <summary>
            /// Returns <see cref="FeeEstimateResponse"/>
            /// </summary>
            public FeeEstimateResponse? Ok()
            {
                FeeEstimateResponse? result = null;
                if (null == result)
                {
                    result = DefaultOk();
                }
                return result;
            }


            private FeeEstimateResponse? DefaultOk()
            {
                if (!IsOk)
                {
                    return null;
                }
                // Throws JsonException for an empty or malformed 200 body and returns null for
                // JSON null. Only TryOk catches the exception.
                return System.Text.Json.JsonSerializer.Deserialize<FeeEstimateResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="FeeEstimateResponse"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="FeeEstimateResponse"/></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out FeeEstimateResponse? result)
            {
                // False covers a status other than 200, a body of JSON null, and a parse failure
                // that has been logged.
                result = null;
                try
                {
                    result = Ok();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 400.
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;
            /// <summary>
            /// Returns <see cref="BadRequestError"/>
            /// </summary>
            public BadRequestError? BadRequest()
            {
                BadRequestError? result = null;
                if (null == result)
                {
                    result = DefaultBadRequest();
                }
                return result;
            }


            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                {
                    return null;
                }
                // Parsed only for a 400 reply, and a parse failure throws unless it comes through
                // TryBadRequest.
                return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="BadRequestError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="BadRequestError"/></returns>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 500.
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;
            /// <summary>
            /// Returns <see cref="InternalServerError"/>
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result = null;
                if (null == result)
                {
                    result = DefaultInternalServerError();
                }
                return result;
            }


            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                {
                    return null;
                }
                // Parsed only for a 500 reply, and a parse failure throws unless it comes through
                // TryInternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="InternalServerError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="InternalServerError"/></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(
                System.Exception exception,
                System.Net.HttpStatusCode httpStatusCode
                )
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
        /// </summary>
        public class LightningSendFeeApiResponse : Second.Elnevan.Client.ApiResponse, ILightningSendFeeApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<Api.FeesApi> Logger { get; }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public LightningSendFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is kept for deserialization failures reported by the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public LightningSendFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 200.
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;
            /// <summary>
            /// Returns <see cref="FeeEstimateResponse"/>
            /// </summary>
            public FeeEstimateResponse? Ok()
            {
                FeeEstimateResponse? result = null;
                if (null == result)
                {
                    result = DefaultOk();
                }
                return result;
            }


            private FeeEstimateResponse? DefaultOk()
            {
                if (!IsOk)
                {
                    return null;
                }
                // Throws JsonException for an empty or malformed 200 body and returns null for
                // JSON null. Only TryOk catches the exception.
                return System.Text.Json.JsonSerializer.Deserialize<FeeEstimateResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="FeeEstimateResponse"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="FeeEstimateResponse"/></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out FeeEstimateResponse? result)
            {
                // False covers a status other than 200, a body of JSON null, and a parse failure
                // that has been logged.
                result = null;
                try
                {
                    result = Ok();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 400.
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;
            /// <summary>
            /// Returns <see cref="BadRequestError"/>
            /// </summary>
            public BadRequestError? BadRequest()
            {
                BadRequestError? result = null;
                if (null == result)
                {
                    result = DefaultBadRequest();
                }
                return result;
            }


            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                {
                    return null;
                }
                // Parsed only for a 400 reply, and a parse failure throws unless it comes through
                // TryBadRequest.
                return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="BadRequestError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="BadRequestError"/></returns>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 500.
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;
            /// <summary>
            /// Returns <see cref="InternalServerError"/>
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result = null;
                if (null == result)
                {
                    result = DefaultInternalServerError();
                }
                return result;
            }


            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                {
                    return null;
                }
                // Parsed only for a 500 reply, and a parse failure throws unless it comes through
                // TryInternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="InternalServerError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="InternalServerError"/></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(
                System.Exception exception,
                System.Net.HttpStatusCode httpStatusCode
                )
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
        /// </summary>
        public class OffboardAllFeeApiResponse : Second.Elnevan.Client.ApiResponse, IOffboardAllFeeApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<Api.FeesApi> Logger { get; }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public OffboardAllFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is kept for deserialization failures reported by the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public OffboardAllFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 200.
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;
            /// <summary>
            /// Returns <see cref="FeeEstimateResponse"/>
            /// </summary>
            public FeeEstimateResponse? Ok()
            {
                FeeEstimateResponse? result = null;
                if (null == result)
                {
                    result = DefaultOk();
                }
                return result;
            }


            private FeeEstimateResponse? DefaultOk()
            {
                if (!IsOk)
                {
                    return null;
                }
                // Throws JsonException for an empty or malformed 200 body and returns null for
                // JSON null. Only TryOk catches the exception.
                return System.Text.Json.JsonSerializer.Deserialize<FeeEstimateResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="FeeEstimateResponse"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="FeeEstimateResponse"/></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out FeeEstimateResponse? result)
            {
                // False covers a status other than 200, a body of JSON null, and a parse failure
                // that has been logged.
                result = null;
                try
                {
                    result = Ok();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 400.
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;
            /// <summary>
            /// Returns <see cref="BadRequestError"/>
            /// </summary>
            public BadRequestError? BadRequest()
            {
                BadRequestError? result = null;
                if (null == result)
                {
                    result = DefaultBadRequest();
                }
                return result;
            }


            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                {
                    return null;
                }
                // Parsed only for a 400 reply, and a parse failure throws unless it comes through
                // TryBadRequest.
                return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="BadRequestError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="BadRequestError"/></returns>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 500.
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;
            /// <summary>
            /// Returns <see cref="InternalServerError"/>
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result = null;
                if (null == result)
                {
                    result = DefaultInternalServerError();
                }
                return result;
            }


            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                {
                    return null;
                }
                // Parsed only for a 500 reply, and a parse failure throws unless it comes through
                // TryInternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="InternalServerError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="InternalServerError"/></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(
                System.Exception exception,
                System.Net.HttpStatusCode httpStatusCode
                )
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
        /// </summary>
        public class OffboardFeeApiResponse : Second.Elnevan.Client.ApiResponse, IOffboardFeeApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<Api.FeesApi> Logger { get; }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public OffboardFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is kept for deserialization failures reported by the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public OffboardFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 200.
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;
            /// <summary>
            /// Returns <see cref="FeeEstimateResponse"/>
            /// </summary>
            public FeeEstimateResponse? Ok()
            {
                FeeEstimateResponse? result = null;
                if (null == result)
                {
                    result = DefaultOk();
                }
                return result;
            }


            private FeeEstimateResponse? DefaultOk()
            {
                if (!IsOk)
                {
                    return null;
                }
                // Throws JsonException for an empty or malformed 200 body and returns null for
                // JSON null. Only TryOk catches the exception.
                return System.Text.Json.JsonSerializer.Deserialize<FeeEstimateResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="FeeEstimateResponse"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="FeeEstimateResponse"/></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out FeeEstimateResponse? result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 400.
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;
            /// <summary>
            /// Returns <see cref="BadRequestError"/>
            /// </summary>
            public BadRequestError? BadRequest()
            {
                BadRequestError? result = null;
                if (null == result)
                {
                    result = DefaultBadRequest();
                }
                return result;
            }


            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                {
                    return null;
                }
                // Parsed only for a 400 reply, and a parse failure throws unless it comes through
                // TryBadRequest.
                return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="BadRequestError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="BadRequestError"/></returns>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 404.
            /// </summary>
            public bool IsNotFound => System.Net.HttpStatusCode.NotFound == StatusCode;
            /// <summary>
            /// Returns <see cref="NotFoundError"/>
            /// </summary>
            public NotFoundError? NotFound()
            {
                NotFoundError? result = null;
                if (null == result)
                {
                    result = DefaultNotFound();
                }
                return result;
            }


            private NotFoundError? DefaultNotFound()
            {
                // A 404 is handled only on this response type, since this is the only route here
                // that lists it. Any other status returns null without reading the body.
                if (!IsNotFound)
                {
                    return null;
                }
                // A malformed 404 body throws JsonException here, and only TryNotFound catches and
                // logs it.
                return System.Text.Json.JsonSerializer.Deserialize<NotFoundError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="NotFoundError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="NotFoundError"/></returns>
            public bool TryNotFound([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NotFoundError? result)
            {
                // False means the status was not 404, the body was JSON null, or parsing failed,
                // in which case the failure has been logged.
                result = null;
                try
                {
                    result = NotFound();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 500.
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;
            /// <summary>
            /// Returns <see cref="InternalServerError"/>
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result = null;
                if (null == result)
                {
                    result = DefaultInternalServerError();
                }
                return result;
            }


            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                {
                    return null;
                }
                // Parsed only for a 500 reply, and a parse failure throws unless it comes through
                // TryInternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="InternalServerError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="InternalServerError"/></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(
                System.Exception exception,
                System.Net.HttpStatusCode httpStatusCode
                )
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
        /// </summary>
        public class OnchainFeeRatesApiResponse : Second.Elnevan.Client.ApiResponse, IOnchainFeeRatesApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<Api.FeesApi> Logger { get; }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public OnchainFeeRatesApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is kept for deserialization failures reported by the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public OnchainFeeRatesApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 200.
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;
            /// <summary>
            /// Returns <see cref="OnchainFeeRatesResponse"/>
            /// </summary>
            public OnchainFeeRatesResponse? Ok()
            {
                OnchainFeeRatesResponse? result = null;
                if (null == result)
                {
                    result = DefaultOk();
                }
                return result;
            }


            private OnchainFeeRatesResponse? DefaultOk()
            {
                if (!IsOk)
                {
                    return null;
                }
                // This parses into OnchainFeeRatesResponse rather than FeeEstimateResponse. The
                // class has no BadRequest accessor, so a 400 reply has no typed reader here.
                return System.Text.Json.JsonSerializer.Deserialize<OnchainFeeRatesResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="OnchainFeeRatesResponse"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="OnchainFeeRatesResponse"/></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out OnchainFeeRatesResponse? result)
            {
                // False covers a status other than 200, a body of JSON null, and a parse failure
                // that has been logged.
                result = null;
                try
                {
                    result = Ok();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 500.
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;
            /// <summary>
            /// Returns <see cref="InternalServerError"/>
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result = null;
                if (null == result)
                {
                    result = DefaultInternalServerError();
                }
                return result;
            }


            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                {
                    return null;
                }
                // Parsed only for a 500 reply, and a parse failure throws unless it comes through
                // TryInternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="InternalServerError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="InternalServerError"/></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(
                System.Exception exception,
                System.Net.HttpStatusCode httpStatusCode
                )
            {
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
        /// </summary>
        public class SendOnchainFeeApiResponse : Second.Elnevan.Client.ApiResponse, ISendOnchainFeeApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<Api.FeesApi> Logger { get; }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public SendOnchainFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is kept for deserialization failures reported by the Try methods.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="ApiResponse"/> class for HTTP response status code 200 - .
            /// </summary>
            /// <param name="httpRequestMessage"><see cref="System.Net.Http.HttpRequestMessage"/></param>
            /// <param name="httpResponseMessage"><see cref="System.Net.Http.HttpResponseMessage"/></param>
            public SendOnchainFeeApiResponse(Microsoft.Extensions.Logging.ILogger<Api.FeesApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 200.
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;
            /// <summary>
            /// Returns <see cref="FeeEstimateResponse"/>
            /// </summary>
            public FeeEstimateResponse? Ok()
            {
                FeeEstimateResponse? result = null;
                if (null == result)
                {
                    result = DefaultOk();
                }
                return result;
            }


            private FeeEstimateResponse? DefaultOk()
            {
                if (!IsOk)
                {
                    return null;
                }
                // Throws JsonException for an empty or malformed 200 body and returns null for
                // JSON null. Only TryOk catches the exception.
                return System.Text.Json.JsonSerializer.Deserialize<FeeEstimateResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="FeeEstimateResponse"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="FeeEstimateResponse"/></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out FeeEstimateResponse? result)
            {
                // False covers a status other than 200, a body of JSON null, and a parse failure
                // that has been logged.
                result = null;
                try
                {
                    result = Ok();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 400.
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;
            /// <summary>
            /// Returns <see cref="BadRequestError"/>
            /// </summary>
            public BadRequestError? BadRequest()
            {
                BadRequestError? result = null;
                if (null == result)
                {
                    result = DefaultBadRequest();
                }
                return result;
            }


            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                {
                    return null;
                }
                // Parsed only for a 400 reply, and a parse failure throws unless it comes through
                // TryBadRequest.
                return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="BadRequestError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="BadRequestError"/></returns>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }
                return result != null;
            }

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is 500.
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;
            /// <summary>
            /// Returns <see cref="InternalServerError"/>
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result = null;
                if (null == result)
                {
                    result = DefaultInternalServerError();
                }
                return result;
            }


            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                {
                    return null;
                }
                // Parsed only for a 500 reply, and a parse failure throws unless it comes through
                // TryInternalServerError.
                return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response can deserialize to <see cref="InternalServerError"/>
            /// </summary>
            /// <returns>true if the response can deserialize to <see cref="InternalServerError"/></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(System.Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(
                System.Exception exception,
                System.Net.HttpStatusCode httpStatusCode
                )
            {
                // Logged at error level with the status as the {code} value. The raw body, which
                // may hold the address, is not included.
                Logger.LogError(Second.Elnevan.Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
    }
}
