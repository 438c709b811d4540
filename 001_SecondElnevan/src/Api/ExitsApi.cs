/*
 * Sends the exit-related HTTP calls of the wallet service and wraps each reply in a typed response
 * object. Each operation comes as a pair. The Async method validates its arguments and builds an
 * absolute URI from HttpClient.BaseAddress plus a fixed route. It adds query values or a JSON
 * body, attaches a bearer token and usually an Accept header, then sends. It reads the whole body
 * into a string, logs the timing, raises the matching Events callback, and puts the token into
 * rate limiting after a 429. The OrDefaultAsync twin turns any exception into null, while the
 * Async method logs, raises the error event and rethrows. The nested response classes map the
 * status codes their operation knows to Is checks and parse RawContent into models only when
 * asked.
 */
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed class ExitsApi : IExitsApi, IApi
    {
        /// <summary>
        /// Read once from the options provider in the constructor. Request bodies are serialized
        /// with it, and every response object built here receives it for later parsing, so requests
        /// and responses share one naming and converter setup.
        /// </summary>
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// The logger factory
        /// </summary>
        public ILogger<ExitsApi> Logger { get; }

        /// <summary>
        /// The <see cref="HttpClient"/> instance to use for making requests.
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// Provides a collection of events for all of the operations.
        /// </summary>
        public ExitsApiEvents Events { get; }

        /// <summary>
        /// A token provider for automatically setting up authorization.
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitsApi"/> class using Dependency Injection.
        /// </summary>
        /// <param name="logger">The logger factory</param>
        /// <param name="httpClient">An <see cref="HttpClient"/> instance to use for making requests.</param>
        /// <param name="jsonSerializerOptionsProvider">The JSON serializer options.</param>
        /// <param name="exitsApiEvents">A class containing methods for interacting with the API.</param>
        /// <param name="bearerTokenProvider">A token provider for automatically setting up authorization.</param>
        public ExitsApi(ILogger<ExitsApi> logger, HttpClient httpClient, JsonSerializerOptionsProvider jsonSerializerOptionsProvider, ExitsApiEvents exitsApiEvents, TokenProvider<BearerToken> bearerTokenProvider)
        {
            // Only the Options object is kept; the provider itself is not stored, so later calls
            // use this one captured instance.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;

            // None of the injected values is null-checked here. A missing HttpClient or
            // BaseAddress shows up only when an operation first reads BaseAddress inside its try
            // block, where it goes through the usual log, error-event and rethrow path.
            Logger = logger;
            HttpClient = httpClient;
            Events = exitsApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        /// <summary>
        /// Only the two string options are checked. An Option that is set but holds null is
        /// rejected with the parameter's name. An Option whose IsSet is false passes, and its query
        /// key is simply left out. The two double options have no null state to check.
        /// </summary>
        private void ValidateEmergencyExitFee(Option<string?> vtxoIds, Option<string?> destination)
        {
            // Example: vtxoIds set to null throws ArgumentNullException("vtxoIds") before any URI
            // or token work, and the caller's catch path then logs it.
            if (vtxoIds.IsSet && vtxoIds.Value == null)
                throw new ArgumentNullException(nameof(vtxoIds));

            if (destination.IsSet && destination.Value == null)
                throw new ArgumentNullException(nameof(destination));
        }

        private void AfterEmergencyExitFeeDefaultImplementation(IEmergencyExitFeeApiResponse apiResponseLocalVar, Option<string?> vtxoIds, Option<double> feeRateSatPerVb, Option<string?> destination, Option<double> feeMargin)
        {
            // Logs one information line under ApiRequestCompleted: elapsed seconds (DownloadedAt
            // minus RequestedAt), left-aligned in a nine-character column, then the status code
            // and Path. For 0.42 seconds and 200 this reads "0.42      | OK | " followed by the
            // path. It runs for every status, including 4xx and 5xx, because those are not
            // exceptions.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorEmergencyExitFeeDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<string?> vtxoIds, Option<double> feeRateSatPerVb, Option<string?> destination, Option<double> feeMargin)
        {
            // Called from the catch block of EmergencyExitFeeAsync before the error event and the
            // rethrow. It logs the exception at error level under ApiRequestFailed with fixed
            // text.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Estimate fee for an emergency exit
        /// </summary>
        /// <param name="vtxoIds">Filter by VTXO IDs (optional)</param>
        /// <param name="feeRateSatPerVb">Fee rate in sat/vB (optional, uses server default if not set) (optional)</param>
        /// <param name="destination">Destination address (optional, uses wallet&#39;s default address if not set) (optional)</param>
        /// <param name="feeMargin">Fee rate multiplier, must be &gt;&#x3D; 1.0 (optional, defaults to 1.0) (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (EmergencyExitFeeEstimateResponse)</returns>
        public async Task<IEmergencyExitFeeApiResponse?> EmergencyExitFeeOrDefaultAsync(Option<string?> vtxoIds = default, Option<double> feeRateSatPerVb = default, Option<string?> destination = default, Option<double> feeMargin = default, CancellationToken cancellationToken = default)
        {

            // Wraps the throwing variant. Validation errors, network failures, timeouts and
            // cancellation all become null here, so a caller can't tell them apart. The inner call
            // has already logged and raised its error event before rethrowing. HTTP error statuses
            // are not exceptions, so a 400 or 500 still yields a non-null response.
            try
            {
                return await EmergencyExitFeeAsync(vtxoIds, feeRateSatPerVb, destination, feeMargin, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only when the awaited call threw. The exception is dropped without further
            // logging at this level.
            return null;
        }

        /// <summary>
        /// Estimate fee for an emergency exit
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="vtxoIds">Filter by VTXO IDs (optional)</param>
        /// <param name="feeRateSatPerVb">Fee rate in sat/vB (optional, uses server default if not set) (optional)</param>
        /// <param name="destination">Destination address (optional, uses wallet&#39;s default address if not set) (optional)</param>
        /// <param name="feeMargin">Fee rate multiplier, must be &gt;&#x3D; 1.0 (optional, defaults to 1.0) (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (EmergencyExitFeeEstimateResponse)</returns>
        public async Task<IEmergencyExitFeeApiResponse?> EmergencyExitFeeAsync(Option<string?> vtxoIds = default, Option<double> feeRateSatPerVb = default, Option<string?> destination = default, Option<double> feeMargin = default, CancellationToken cancellationToken = default)
        {

            // Declared outside the try so the catch block can pass its Path to the error hook. If
            // validation fails first, that Path still holds the builder's initial value rather
            // than the endpoint route.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // Runs inside the try, so an ArgumentNullException from validation is also logged,
                // reported to Events.ExecuteOnErrorEmergencyExitFee and rethrown, just like a
                // transport failure.
                ValidateEmergencyExitFee(vtxoIds, destination);
                // The request message lives only for this block. It is disposed after the response
                // has been read into a string and wrapped, so nothing returned depends on reading
                // from it later.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    // Scheme, host and port are copied one by one from BaseAddress. A null
                    // BaseAddress throws a NullReferenceException here, which takes the error
                    // path.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The base address path is kept as a prefix. "/" gives "/api/v1/exits/fee",
                    // and "/elnevan/" gives "/elnevan/api/v1/exits/fee" because the trailing slash is
                    // trimmed before joining.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/fee" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/fee";

                    // ParseQueryString on an empty string gives an empty, writable collection. Its
                    // ToString URL-encodes names and values and joins the pairs with '&' in the
                    // order they were added.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // Each query key is added only when its Option is set. An unset Option leaves
                    // its key out entirely rather than sending an empty value, so the server falls
                    // back to its own default.
                    if (vtxoIds.IsSet)
                        parseQueryStringLocalVar["vtxo_ids"] = ClientUtils.ParameterToString(vtxoIds.Value, "o");

                    // The double is turned into text by ClientUtils.ParameterToString with the "o"
                    // format argument. The exact text the server sees therefore depends on that
                    // helper.
                    if (feeRateSatPerVb.IsSet)
                        parseQueryStringLocalVar["fee_rate_sat_per_vb"] = ClientUtils.ParameterToString(feeRateSatPerVb.Value, "o");

                    if (destination.IsSet)
                        parseQueryStringLocalVar["destination"] = ClientUtils.ParameterToString(destination.Value, "o");

                    if (feeMargin.IsSet)
                        parseQueryStringLocalVar["fee_margin"] = ClientUtils.ParameterToString(feeMargin.Value, "o");

                    // With only destination and fee_margin set, the query holds those two pairs,
                    // joined by '&' in that order. With nothing set the query is empty and the
                    // final URI carries no '?'.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    // Holds every token applied to this request, so a 429 reply can put each of
                    // them into rate-limit mode. In this method it only ever receives the single
                    // bearer token.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    // The URI is absolute, assembled from BaseAddress parts, so HttpClient sends
                    // it as is instead of resolving a relative URI against BaseAddress itself.
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is requested on every call, after the URI is built and before
                    // sending. The await does not resume on the caller's context. A failure or
                    // cancellation inside the provider goes through the same catch block as a send
                    // failure.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    // The same token object is both applied to the request here and remembered in
                    // the list above, so the 429 handling acts on exactly the token that was sent.
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    // ClientUtils chooses the Accept values from this one-entry list. Each value
                    // it returns is added as its own entry of the request's Accept header.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // GET with no content. Setting the method this late is harmless because nothing before
        // SendAsync reads it.
        httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // Taken right before SendAsync. The logged duration therefore starts at
                    // sending and leaves out URI building and token retrieval.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // SendAsync returns normally for any status code, since nothing here checks
                    // for success. Only transport problems, timeouts and cancellation throw. The
                    // response message is disposed when this block exits.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        EmergencyExitFeeApiResponse apiResponseLocalVar;

                        // The whole body is read into a string while the response is still open.
                        // Later Ok(), BadRequest() and InternalServerError() calls parse this
                        // string rather than a live stream.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The response is given the route template "/api/v1/exits/fee" as its
                        // path, not the full URI with base prefix and query, along with the
                        // request start time and the shared serializer options.
                        apiResponseLocalVar = new EmergencyExitFeeApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/fee", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        // The completion log is written before Events hears about the response. A
                        // handler that throws is still preceded by a log line, but it then skips
                        // the 429 step and lands in the catch block.
                        AfterEmergencyExitFeeDefaultImplementation(apiResponseLocalVar, vtxoIds, feeRateSatPerVb, destination, feeMargin);

                        Events.ExecuteOnEmergencyExitFee(apiResponseLocalVar);

                        // For a 429 reply, each token used for this request is told to begin its
                        // rate limit. The 429 response is still returned normally rather than
                        // thrown.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // Returned for any status the server sent. The caller decides what to do
                        // by checking IsOk, IsBadRequest or IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Reached for failures in validation, URI building, token retrieval, sending,
                // reading the body, or event handlers. It passes the route template and whatever
                // path the builder holds at that moment.
                OnErrorEmergencyExitFeeDefaultImplementation(e, "/api/v1/exits/fee", uriBuilderLocalVar.Path, vtxoIds, feeRateSatPerVb, destination, feeMargin);
                // Error subscribers are notified after the error log line and before the exception
                // leaves this method.
                Events.ExecuteOnErrorEmergencyExitFee(e);
                // A bare throw keeps the original exception and stack trace, so the OrDefault
                // wrapper and other callers see the real cause.
                throw;
            }
        }

        /// <summary>
        /// vtxoId is a required path segment, so null is rejected before anything is sent. An empty
        /// string passes and produces a path ending in "cancel/" with nothing after the slash.
        /// </summary>
        private void ValidateExitCancel(string vtxoId)
        {
            if (vtxoId == null)
                throw new ArgumentNullException(nameof(vtxoId));
        }

        private void AfterExitCancelDefaultImplementation(IExitCancelApiResponse apiResponseLocalVar, string vtxoId)
        {
            // Writes the same ApiRequestCompleted line as the other operations. The Path shown is
            // the template still containing {vtxo_id}, so log lines for different VTXOs look the
            // same.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorExitCancelDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string vtxoId)
        {
            // Error-level log under ApiRequestFailed, invoked from ExitCancelAsync's catch block
            // before ExecuteOnErrorExitCancel and the rethrow.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Cancel a progressing exit
        /// </summary>
        /// <param name="vtxoId">The VTXO ID that is being exited</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitCancelResponse)</returns>
        public async Task<IExitCancelApiResponse?> ExitCancelOrDefaultAsync(string vtxoId, CancellationToken cancellationToken = default)
        {

            // Returns null whenever ExitCancelAsync throws, including for a null vtxoId, which
            // ExitCancelAsync rejects during validation. A 404 for an unknown VTXO is not an
            // exception and comes back as a response.
            try
            {
                return await ExitCancelAsync(vtxoId, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Only reached after a swallowed exception. The inner method has already logged it and
            // raised the error event.
            return null;
        }

        /// <summary>
        /// Cancel a progressing exit
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="vtxoId">The VTXO ID that is being exited</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitCancelResponse)</returns>
        public async Task<IExitCancelApiResponse?> ExitCancelAsync(string vtxoId, CancellationToken cancellationToken = default)
        {

            // Kept outside the try so the catch block can report the path built so far. After
            // substitution that path includes the escaped VTXO id, which gives the error log its
            // specific target.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // Validation runs inside the try, so a null vtxoId is logged and reported through
                // Events before the ArgumentNullException reaches the caller.
                ValidateExitCancel(vtxoId);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    // Scheme, host and port come from BaseAddress, and reading it throws inside
                    // the try when it is null.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // At this point the path still contains the literal {vtxo_id} placeholder.
                    // Setting UriBuilder.Path escapes the braces, which is why the next step
                    // searches for %7Bvtxo_id%7D instead of {vtxo_id}.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/cancel/{vtxo_id}" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/cancel/{vtxo_id}";
                    // vtxoId is percent-encoded with EscapeDataString before it replaces the
                    // placeholder, so a '/' or ':' in it cannot split the route. For example,
                    // txid:0 becomes txid%3A0. With base "/elnevan/" and id abc the path is
                    // "/elnevan/api/v1/exits/cancel/abc".
                    uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bvtxo_id%7D", Uri.EscapeDataString(vtxoId.ToString()));

                    // Only the bearer token is collected here, to be rate-limited if the reply is
                    // a 429.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is fetched for every call. A failure or cancellation in the provider
                    // ends in the catch block with the already substituted path.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    // Only application/json is offered as an acceptable reply type.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // POST without content: the VTXO id in the path is the only data sent. Because no content
        // is created, no Content-Type header is set.
        httpRequestMessageLocalVar.Method = HttpMethod.Post;


                    // Captured just before SendAsync, so the logged time covers the exchange with
                    // the server only.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // The reply is returned whatever its status, so 400, 404 and 500 arrive as
                    // ExitCancelApiResponse values rather than exceptions.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        ExitCancelApiResponse apiResponseLocalVar;

                        // Buffered fully into a string before the response is disposed, so
                        // NotFound() and the other parsers can run later.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The template "/api/v1/exits/cancel/{vtxo_id}" is handed over as the
                        // response path, not the filled-in route.
                        apiResponseLocalVar = new ExitCancelApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/cancel/{vtxo_id}", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterExitCancelDefaultImplementation(apiResponseLocalVar, vtxoId);

                        // Handlers see the response after it has been logged. An exception from a
                        // handler skips the 429 handling and is rethrown through the catch block.
                        Events.ExecuteOnExitCancel(apiResponseLocalVar);

                        // Only status 429 triggers rate limiting. Other error statuses leave the
                        // token untouched.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller inspects IsOk, IsBadRequest, IsNotFound or
                        // IsInternalServerError to tell the outcomes apart.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // The path passed here is the substituted one if the failure happened after URI
                // building, and the builder's initial path if validation failed first.
                OnErrorExitCancelDefaultImplementation(e, "/api/v1/exits/cancel/{vtxo_id}", uriBuilderLocalVar.Path, vtxoId);
                Events.ExecuteOnErrorExitCancel(e);
                // Rethrows the same exception object with its stack intact, after logging and the
                // error event.
                throw;
            }
        }

        /// <summary>
        /// The whole request object is the JSON body, so null is refused up front instead of being
        /// serialized as the JSON literal null.
        /// </summary>
        private void ValidateExitClaimAll(ExitClaimAllRequest exitClaimAllRequest)
        {
            if (exitClaimAllRequest == null)
                throw new ArgumentNullException(nameof(exitClaimAllRequest));
        }

        private void AfterExitClaimAllDefaultImplementation(IExitClaimAllApiResponse apiResponseLocalVar, ExitClaimAllRequest exitClaimAllRequest)
        {
            // Same timing line as the other operations; the path printed is
            // "/api/v1/exits/claim/all".
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorExitClaimAllDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, ExitClaimAllRequest exitClaimAllRequest)
        {
            // Logs the failure with its exception under ApiRequestFailed; the catch block calls it
            // before raising ExecuteOnErrorExitClaimAll.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Claim all claimable exits to an onchain address
        /// </summary>
        /// <param name="exitClaimAllRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitClaimResponse)</returns>
        public async Task<IExitClaimAllApiResponse?> ExitClaimAllOrDefaultAsync(ExitClaimAllRequest exitClaimAllRequest, CancellationToken cancellationToken = default)
        {

            // Turns any exception from ExitClaimAllAsync into null, including the
            // ArgumentNullException for a null request, so null from here means no response at
            // all.
            try
            {
                return await ExitClaimAllAsync(exitClaimAllRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after ExitClaimAllAsync threw; the exception itself is not passed on.
            return null;
        }

        /// <summary>
        /// Claim all claimable exits to an onchain address
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="exitClaimAllRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitClaimResponse)</returns>
        public async Task<IExitClaimAllApiResponse?> ExitClaimAllAsync(ExitClaimAllRequest exitClaimAllRequest, CancellationToken cancellationToken = default)
        {

            // Lives outside the try so that its path can be reported when a later step fails.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // A null request is rejected here, and the exception still passes through the
                // catch block's logging and error event.
                ValidateExitClaimAll(exitClaimAllRequest);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // No placeholder and no query string: the route is fixed. With base "/" the
                    // path is "/api/v1/exits/claim/all".
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/claim/all" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/claim/all";

                    // If the request object is a FileParameter, its Content stream is sent as raw
                    // bytes. Otherwise the object is serialized to JSON text with the shared
                    // options.
                    httpRequestMessageLocalVar.Content = (exitClaimAllRequest is FileParameter exitClaimAllRequestAsFileParameter)
                        ? new StreamContent(exitClaimAllRequestAsFileParameter.Content)
                        : new StringContent(JsonSerializer.Serialize(exitClaimAllRequest, _jsonSerializerOptions));

                    // Collects the tokens applied below so that a 429 reply can put them into rate
                    // limiting.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // The token is requested after the body is prepared. A failure here still
                    // leaves the prepared content owned by the request message, which is disposed
                    // by the using block.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    // to determine the Content-Type header
                    String?[] httpContentTypes = new String?[] {
                            "application/json"
                                };
                    // ClientUtils picks one type from the list, or null. When it returns a type
                    // and the request has content, the content's Content-Type is replaced.
                    String? httpContentType = ClientUtils.SelectHeaderContentType(httpContentTypes);
                    // StringContent starts out as text/plain with a UTF-8 charset. Assigning a new
                    // MediaTypeHeaderValue swaps that for plain application/json with no charset
                    // parameter, which is what the server receives.
                    if (httpContentType != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(httpContentType);

                    // Accept is limited to application/json, chosen by ClientUtils from this list.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // POST carrying the JSON body prepared above.
        httpRequestMessageLocalVar.Method = HttpMethod.Post;


                    // The timer starts only after the body is serialized and the token fetched, so
                    // those costs do not appear in the logged duration.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Any HTTP status comes back as a response object; only transport errors,
                    // timeouts and cancellation throw out of this call.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        ExitClaimAllApiResponse apiResponseLocalVar;

                        // The reply body is read completely before the using blocks close, which
                        // keeps it available to the response's parsing methods.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The response receives the logger for its own deserialization-error
                        // logging, plus the route template as its path.
                        apiResponseLocalVar = new ExitClaimAllApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/claim/all", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterExitClaimAllDefaultImplementation(apiResponseLocalVar, exitClaimAllRequest);

                        // Subscribers are notified only after logging. A throwing handler turns a
                        // completed call into an exception for the caller.
                        Events.ExecuteOnExitClaimAll(apiResponseLocalVar);

                        // Rate limiting is started only for status 429; the response is still
                        // returned afterwards.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // Returned for every status, including 400 and 500, which the caller
                        // checks through the response's Is properties.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Reports the route template and the builder's path along with the request to the
                // error hook before notifying Events.
                OnErrorExitClaimAllDefaultImplementation(e, "/api/v1/exits/claim/all", uriBuilderLocalVar.Path, exitClaimAllRequest);
                Events.ExecuteOnErrorExitClaimAll(e);
                // Rethrows unchanged after logging and the error event.
                throw;
            }
        }

        /// <summary>
        /// The request object becomes the JSON body, so a null argument is refused before any
        /// network work.
        /// </summary>
        private void ValidateExitClaimVtxos(ExitClaimVtxosRequest exitClaimVtxosRequest)
        {
            if (exitClaimVtxosRequest == null)
                throw new ArgumentNullException(nameof(exitClaimVtxosRequest));
        }

        private void AfterExitClaimVtxosDefaultImplementation(IExitClaimVtxosApiResponse apiResponseLocalVar, ExitClaimVtxosRequest exitClaimVtxosRequest)
        {
            // Completion line for the claim-specific-VTXOs call, with elapsed seconds, status and
            // the "/api/v1/exits/claim/vtxos" path.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorExitClaimVtxosDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, ExitClaimVtxosRequest exitClaimVtxosRequest)
        {
            // Error log used by ExitClaimVtxosAsync's catch block; it precedes
            // ExecuteOnErrorExitClaimVtxos and the rethrow.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Claim specific claimable exits to an onchain address
        /// </summary>
        /// <param name="exitClaimVtxosRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitClaimResponse)</returns>
        public async Task<IExitClaimVtxosApiResponse?> ExitClaimVtxosOrDefaultAsync(ExitClaimVtxosRequest exitClaimVtxosRequest, CancellationToken cancellationToken = default)
        {

            // Returns null for any exception from ExitClaimVtxosAsync; a 400 or 500 reply is still
            // returned as a response.
            try
            {
                return await ExitClaimVtxosAsync(exitClaimVtxosRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Only reached when the wrapped call threw.
            return null;
        }

        /// <summary>
        /// Claim specific claimable exits to an onchain address
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="exitClaimVtxosRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitClaimResponse)</returns>
        public async Task<IExitClaimVtxosApiResponse?> ExitClaimVtxosAsync(ExitClaimVtxosRequest exitClaimVtxosRequest, CancellationToken cancellationToken = default)
        {

            // Outside the try so its path stays readable in the catch block.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // Validation happens inside the try, so even a null-argument failure is logged and
                // reported to Events.
                ValidateExitClaimVtxos(exitClaimVtxosRequest);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Fixed route with no placeholder or query; a base path "/x/" becomes
                    // "/x/api/v1/exits/claim/vtxos" after the trailing slash is trimmed.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/claim/vtxos" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/claim/vtxos";

                    // A FileParameter request is streamed as raw bytes. Any other request is
                    // serialized with the shared JSON options into a string body.
                    httpRequestMessageLocalVar.Content = (exitClaimVtxosRequest is FileParameter exitClaimVtxosRequestAsFileParameter)
                        ? new StreamContent(exitClaimVtxosRequestAsFileParameter.Content)
                        : new StringContent(JsonSerializer.Serialize(exitClaimVtxosRequest, _jsonSerializerOptions));

                    // Holds the one bearer token for possible rate limiting.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is fetched per call. Cancellation requested through
                    // cancellationToken during this await is reported through the catch block.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    // to determine the Content-Type header
                    String?[] httpContentTypes = new String?[] {
                            "application/json"
                                };
                    // ClientUtils chooses the content type from the one-entry list; a null choice
                    // leaves StringContent's default in place.
                    String? httpContentType = ClientUtils.SelectHeaderContentType(httpContentTypes);
                    // Both the chosen type and the content must be present. The assignment then
                    // replaces text/plain; charset=utf-8 with application/json.
                    if (httpContentType != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(httpContentType);

                    // The reply is requested as application/json only.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // POST with the JSON body.
        httpRequestMessageLocalVar.Method = HttpMethod.Post;


                    // The start time is taken after the body and token are ready, just before the
                    // send.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Non-success statuses are returned like success, not thrown.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        ExitClaimVtxosApiResponse apiResponseLocalVar;

                        // Reads the entire body while the response is still open.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // Built with the route template as its path and the shared serializer
                        // options.
                        apiResponseLocalVar = new ExitClaimVtxosApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/claim/vtxos", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterExitClaimVtxosDefaultImplementation(apiResponseLocalVar, exitClaimVtxosRequest);

                        // Event handlers run after the log line; an exception from them ends in
                        // the catch block below.
                        Events.ExecuteOnExitClaimVtxos(apiResponseLocalVar);

                        // On 429 the token used for this call begins its rate limit, and the
                        // response is still returned.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller must check the status through the response's Is properties.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Logs with the route template and current path, then notifies
                // Events.ExecuteOnErrorExitClaimVtxos.
                OnErrorExitClaimVtxosDefaultImplementation(e, "/api/v1/exits/claim/vtxos", uriBuilderLocalVar.Path, exitClaimVtxosRequest);
                Events.ExecuteOnErrorExitClaimVtxos(e);
                // Preserves the original exception and stack trace.
                throw;
            }
        }

        /// <summary>
        /// The presign request is the JSON body, so null is refused before anything else.
        /// </summary>
        private void ValidateExitPresign(ExitPresignRequest exitPresignRequest)
        {
            if (exitPresignRequest == null)
                throw new ArgumentNullException(nameof(exitPresignRequest));
        }

        private void AfterExitPresignDefaultImplementation(IExitPresignApiResponse apiResponseLocalVar, ExitPresignRequest exitPresignRequest)
        {
            // Same completion line format, for the "/api/v1/exits/presign" path.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorExitPresignDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, ExitPresignRequest exitPresignRequest)
        {
            // Error-level log under ApiRequestFailed, called before ExecuteOnErrorExitPresign and
            // the rethrow.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Presign exit for specific VTXOs
        /// </summary>
        /// <param name="exitPresignRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (PresignedExits)</returns>
        public async Task<IExitPresignApiResponse?> ExitPresignOrDefaultAsync(ExitPresignRequest exitPresignRequest, CancellationToken cancellationToken = default)
        {

            // Any exception from ExitPresignAsync, including a null request, turns into null here.
            try
            {
                return await ExitPresignAsync(exitPresignRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after the inner call threw.
            return null;
        }

        /// <summary>
        /// Presign exit for specific VTXOs
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="exitPresignRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (PresignedExits)</returns>
        public async Task<IExitPresignApiResponse?> ExitPresignAsync(ExitPresignRequest exitPresignRequest, CancellationToken cancellationToken = default)
        {

            // Declared before the try so the catch block can still read its path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // Null checking inside the try keeps argument errors on the same logging and
                // error-event path as network errors.
                ValidateExitPresign(exitPresignRequest);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Fixed route with no placeholder and no query string.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/presign" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/presign";

                    // A FileParameter request is sent as its raw stream; any other request is
                    // serialized to JSON with the shared options.
                    httpRequestMessageLocalVar.Content = (exitPresignRequest is FileParameter exitPresignRequestAsFileParameter)
                        ? new StreamContent(exitPresignRequestAsFileParameter.Content)
                        : new StringContent(JsonSerializer.Serialize(exitPresignRequest, _jsonSerializerOptions));

                    // Collects the tokens used so a 429 can put them into rate limiting.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // One token per request, fetched after the body is prepared and before
                    // sending.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    // to determine the Content-Type header
                    String?[] httpContentTypes = new String?[] {
                            "application/json"
                                };
                    // The content type comes from ClientUtils' choice among the listed types.
                    String? httpContentType = ClientUtils.SelectHeaderContentType(httpContentTypes);
                    // The JSON body's default text/plain type is overwritten with application/json
                    // when a type was chosen.
                    if (httpContentType != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(httpContentType);

                    // Only JSON replies are requested.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // POST with the serialized presign request.
        httpRequestMessageLocalVar.Method = HttpMethod.Post;


                    // Timing covers only the send and download.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Any status code comes back here without an exception; callers examine the
                    // returned response.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        ExitPresignApiResponse apiResponseLocalVar;

                        // The body is held as a string so PresignedExits can be parsed after the
                        // response message is disposed.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The route template "/api/v1/exits/presign" is stored as the response
                        // path.
                        apiResponseLocalVar = new ExitPresignApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/presign", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterExitPresignDefaultImplementation(apiResponseLocalVar, exitPresignRequest);

                        // Handlers run after logging; an exception from them is treated like any
                        // other failure.
                        Events.ExecuteOnExitPresign(apiResponseLocalVar);

                        // A 429 starts rate limiting on the bearer token and still returns the
                        // response.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks IsOk, IsBadRequest or IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Passes the path built so far and the request to the error hook.
                OnErrorExitPresignDefaultImplementation(e, "/api/v1/exits/presign", uriBuilderLocalVar.Path, exitPresignRequest);
                Events.ExecuteOnErrorExitPresign(e);
                // Rethrows the same exception after the error event.
                throw;
            }
        }

        /// <summary>
        /// The progress request is sent as the JSON body and must not be null.
        /// </summary>
        private void ValidateExitProgress(ExitProgressRequest exitProgressRequest)
        {
            if (exitProgressRequest == null)
                throw new ArgumentNullException(nameof(exitProgressRequest));
        }

        private void AfterExitProgressDefaultImplementation(IExitProgressApiResponse apiResponseLocalVar, ExitProgressRequest exitProgressRequest)
        {
            // Writes the completion line with seconds, status and "/api/v1/exits/progress".
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorExitProgressDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, ExitProgressRequest exitProgressRequest)
        {
            // Logs the exception for a failed progress call; it runs before
            // ExecuteOnErrorExitProgress.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Progress pending exits
        /// </summary>
        /// <param name="exitProgressRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (ExitProgressResponse)</returns>
        public async Task<IExitProgressApiResponse?> ExitProgressOrDefaultAsync(ExitProgressRequest exitProgressRequest, CancellationToken cancellationToken = default)
        {

            // Swallows any exception from ExitProgressAsync and returns null in its place.
            try
            {
                return await ExitProgressAsync(exitProgressRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Only reached after an exception.
            return null;
        }

        /// <summary>
        /// Progress pending exits
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="exitProgressRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitProgressResponse)</returns>
        public async Task<IExitProgressApiResponse?> ExitProgressAsync(ExitProgressRequest exitProgressRequest, CancellationToken cancellationToken = default)
        {

            // Outside the try so its path can be reported on failure.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // Null requests are rejected inside the try and still raise the error event.
                ValidateExitProgress(exitProgressRequest);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Fixed route with the base path kept as a prefix.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/progress" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/progress";

                    // A FileParameter request is streamed raw; otherwise the request is serialized
                    // with the shared JSON options.
                    httpRequestMessageLocalVar.Content = (exitProgressRequest is FileParameter exitProgressRequestAsFileParameter)
                        ? new StreamContent(exitProgressRequestAsFileParameter.Content)
                        : new StringContent(JsonSerializer.Serialize(exitProgressRequest, _jsonSerializerOptions));

                    // Tokens applied to this request, kept for 429 handling.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is fetched for each call; a failure here is logged and rethrown like
                    // a send failure.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    // to determine the Content-Type header
                    String?[] httpContentTypes = new String?[] {
                            "application/json"
                                };
                    // Selects the content type from the single JSON entry.
                    String? httpContentType = ClientUtils.SelectHeaderContentType(httpContentTypes);
                    // The StringContent default text/plain type is replaced only when a type was
                    // chosen and content exists.
                    if (httpContentType != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(httpContentType);

                    // Asks for JSON replies only.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // POST carrying the progress request.
        httpRequestMessageLocalVar.Method = HttpMethod.Post;


                    // The duration starts here, after body and token preparation.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // The reply is returned for any status code; this operation's response class
                    // knows 200 and 500.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        ExitProgressApiResponse apiResponseLocalVar;

                        // The body is read in full before disposal, so Ok() can parse
                        // ExitProgressResponse later.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // Uses the route template as the response path.
                        apiResponseLocalVar = new ExitProgressApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/progress", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterExitProgressDefaultImplementation(apiResponseLocalVar, exitProgressRequest);

                        // Subscribers run after logging, and their exceptions go to the catch
                        // block.
                        Events.ExecuteOnExitProgress(apiResponseLocalVar);

                        // A 429 begins the bearer token's rate limit and is still returned to the
                        // caller.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller tells success from failure through IsOk and
                        // IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Error hook with route template, current path and the request object.
                OnErrorExitProgressDefaultImplementation(e, "/api/v1/exits/progress", uriBuilderLocalVar.Path, exitProgressRequest);
                Events.ExecuteOnErrorExitProgress(e);
                // Rethrow keeps the original stack.
                throw;
            }
        }

        private void AfterExitStartAllDefaultImplementation(IExitStartAllApiResponse apiResponseLocalVar)
        {
            // Completion log for the start-all call. This operation has no arguments, so no
            // validation step runs before the request.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorExitStartAllDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            // Logs a failed start-all request; called from the catch block only.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Start exit process for all VTXOs in wallet
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (ExitStartResponse)</returns>
        public async Task<IExitStartAllApiResponse?> ExitStartAllOrDefaultAsync(CancellationToken cancellationToken = default)
        {

            // Any exception from ExitStartAllAsync, including cancellation, becomes null.
            try
            {
                return await ExitStartAllAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only when the wrapped call threw.
            return null;
        }

        /// <summary>
        /// Start exit process for all VTXOs in wallet
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (ExitStartResponse)</returns>
        public async Task<IExitStartAllApiResponse?> ExitStartAllAsync(CancellationToken cancellationToken = default)
        {

            // Kept outside the try so its path is visible to the error hook.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // There is no argument to validate, so the first thing that can throw is reading
                // BaseAddress.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Fixed route; with base "/" the path is "/api/v1/exits/start/all".
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/start/all" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/start/all";

                    // Holds the bearer token so that a 429 reply can begin its rate limit.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A fresh token call for each request; a failure here ends in the catch block.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    // Only JSON replies are accepted.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // POST without content, so no Content-Type header is set. Only the route and the token go
        // to the server.
        httpRequestMessageLocalVar.Method = HttpMethod.Post;


                    // Timing starts just before sending.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Any status is returned as a response; only transport failures and
                    // cancellation throw.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        ExitStartAllApiResponse apiResponseLocalVar;

                        // The full body is buffered as a string before the response is disposed.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // Stores the route template as the response path.
                        apiResponseLocalVar = new ExitStartAllApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/start/all", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterExitStartAllDefaultImplementation(apiResponseLocalVar);

                        // Handlers are notified after logging; a throwing handler turns the call
                        // into an exception.
                        Events.ExecuteOnExitStartAll(apiResponseLocalVar);

                        // A 429 starts rate limiting on the token used.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // Callers distinguish 200 and 500 through the response's Is properties.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Only the route template and path are reported, since this operation takes no
                // arguments.
                OnErrorExitStartAllDefaultImplementation(e, "/api/v1/exits/start/all", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorExitStartAll(e);
                // Rethrows after logging and the error event.
                throw;
            }
        }

        /// <summary>
        /// The start request is the JSON body and must not be null.
        /// </summary>
        private void ValidateExitStartVtxos(ExitStartRequest exitStartRequest)
        {
            if (exitStartRequest == null)
                throw new ArgumentNullException(nameof(exitStartRequest));
        }

        private void AfterExitStartVtxosDefaultImplementation(IExitStartVtxosApiResponse apiResponseLocalVar, ExitStartRequest exitStartRequest)
        {
            // Completion log for the start-specific-VTXOs call, path "/api/v1/exits/start/vtxos".
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorExitStartVtxosDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, ExitStartRequest exitStartRequest)
        {
            // Error log for this operation, called before ExecuteOnErrorExitStartVtxos.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Start exit process for specific VTXOs
        /// </summary>
        /// <param name="exitStartRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitStartResponse)</returns>
        public async Task<IExitStartVtxosApiResponse?> ExitStartVtxosOrDefaultAsync(ExitStartRequest exitStartRequest, CancellationToken cancellationToken = default)
        {

            // Converts any exception from ExitStartVtxosAsync into null; a 404 or 400 reply is
            // still a response.
            try
            {
                return await ExitStartVtxosAsync(exitStartRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Only reached after the inner call threw.
            return null;
        }

        /// <summary>
        /// Start exit process for specific VTXOs
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="exitStartRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitStartResponse)</returns>
        public async Task<IExitStartVtxosApiResponse?> ExitStartVtxosAsync(ExitStartRequest exitStartRequest, CancellationToken cancellationToken = default)
        {

            // Outside the try so the catch block can report its path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // Validation inside the try sends argument errors through the same logging and
                // events as other failures.
                ValidateExitStartVtxos(exitStartRequest);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Fixed route with no placeholder or query.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/start/vtxos" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/start/vtxos";

                    // A FileParameter request is streamed raw; any other request is JSON text made
                    // with the shared options.
                    httpRequestMessageLocalVar.Content = (exitStartRequest is FileParameter exitStartRequestAsFileParameter)
                        ? new StreamContent(exitStartRequestAsFileParameter.Content)
                        : new StringContent(JsonSerializer.Serialize(exitStartRequest, _jsonSerializerOptions));

                    // Tokens collected for 429 handling; only the bearer token is added.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // The token is fetched per request after the body is prepared.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    // to determine the Content-Type header
                    String?[] httpContentTypes = new String?[] {
                            "application/json"
                                };
                    // Content type chosen by ClientUtils from the single JSON entry.
                    String? httpContentType = ClientUtils.SelectHeaderContentType(httpContentTypes);
                    // Replaces StringContent's default text/plain; charset=utf-8 with
                    // application/json when possible.
                    if (httpContentType != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(httpContentType);

                    // Accept is set to the JSON type only.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // POST carrying the start request.
        httpRequestMessageLocalVar.Method = HttpMethod.Post;


                    // The logged duration starts here.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Non-success statuses come back as response objects rather than exceptions.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        ExitStartVtxosApiResponse apiResponseLocalVar;

                        // The body is buffered as a string for later parsing.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The route template is stored as the response path.
                        apiResponseLocalVar = new ExitStartVtxosApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/start/vtxos", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterExitStartVtxosDefaultImplementation(apiResponseLocalVar, exitStartRequest);

                        // Handlers run after the log line; their exceptions go to the catch block.
                        Events.ExecuteOnExitStartVtxos(apiResponseLocalVar);

                        // A 429 begins rate limiting on the bearer token, and the response is
                        // still returned.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks IsOk, IsBadRequest, IsNotFound or
                        // IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Reports the template, the current path and the request to the error hook.
                OnErrorExitStartVtxosDefaultImplementation(e, "/api/v1/exits/start/vtxos", uriBuilderLocalVar.Path, exitStartRequest);
                Events.ExecuteOnErrorExitStartVtxos(e);
                // Rethrows the original exception.
                throw;
            }
        }

        private void AfterGetAllExitStatusDefaultImplementation(IGetAllExitStatusApiResponse apiResponseLocalVar, Option<bool> history, Option<bool> transactions)
        {
            // Completion log for the all-exits status query. The two boolean options have no null
            // state, so this operation has no validation method.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorGetAllExitStatusDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<bool> history, Option<bool> transactions)
        {
            // Logs a failed status query at error level; called from the catch block.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get the status of all exits
        /// </summary>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (List<ExitTransactionStatus>)</returns>
        public async Task<IGetAllExitStatusApiResponse?> GetAllExitStatusOrDefaultAsync(Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Returns null for any exception from GetAllExitStatusAsync; a 500 reply is still
            // returned as a response.
            try
            {
                return await GetAllExitStatusAsync(history, transactions, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only when the wrapped call threw.
            return null;
        }

        /// <summary>
        /// Get the status of all exits
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (List<ExitTransactionStatus>)</returns>
        public async Task<IGetAllExitStatusApiResponse?> GetAllExitStatusAsync(Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Outside the try so the catch block can read its path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // No argument check runs first, so the earliest possible failure is reading
                // BaseAddress.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Fixed route "/api/v1/exits/status/all" with the base path kept as a prefix.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/status/all" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/status/all";

                    // Starts an empty, writable query collection that URL-encodes on ToString.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // history is sent only when its Option is set, so an unset Option and a set
                    // false are not the same request.
                    if (history.IsSet)
                        parseQueryStringLocalVar["history"] = ClientUtils.ParameterToString(history.Value, "o");

                    // transactions follows the same rule: its text comes from
                    // ClientUtils.ParameterToString and it is sent only when set.
                    if (transactions.IsSet)
                        parseQueryStringLocalVar["transactions"] = ClientUtils.ParameterToString(transactions.Value, "o");

                    // With only history set, the query holds just the history pair; with neither
                    // set the URI has no query string.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    // Tokens applied to this request, for 429 handling.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is requested for every call before sending.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    // JSON is the only accepted reply type.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // GET with no body; the filters travel in the query string.
        httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // Timing starts just before the send.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Any status code is returned as a response rather than thrown.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        GetAllExitStatusApiResponse apiResponseLocalVar;

                        // The list body is read in full before disposal, so Ok() can parse it
                        // later.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The response path is the template, without the query string.
                        apiResponseLocalVar = new GetAllExitStatusApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/status/all", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterGetAllExitStatusDefaultImplementation(apiResponseLocalVar, history, transactions);

                        // Handlers are notified after logging; their exceptions go to the catch
                        // block.
                        Events.ExecuteOnGetAllExitStatus(apiResponseLocalVar);

                        // A 429 puts the bearer token into rate limiting and the response is still
                        // returned.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // Callers check IsOk or IsInternalServerError on the result.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Passes the query options along with the path to the error hook.
                OnErrorGetAllExitStatusDefaultImplementation(e, "/api/v1/exits/status/all", uriBuilderLocalVar.Path, history, transactions);
                Events.ExecuteOnErrorGetAllExitStatus(e);
                // Rethrows unchanged.
                throw;
            }
        }

        private void AfterGetAllExitStatusDeprecatedDefaultImplementation(IGetAllExitStatusDeprecatedApiResponse apiResponseLocalVar)
        {
            // Completion log for the older status route; it takes no arguments.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorGetAllExitStatusDeprecatedDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            // Logs a failed call to the older status route.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get the status of all exits (deprecated)
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (ExitStatusResponse)</returns>
        public async Task<IGetAllExitStatusDeprecatedApiResponse?> GetAllExitStatusDeprecatedOrDefaultAsync(CancellationToken cancellationToken = default)
        {

            // Turns any exception from GetAllExitStatusDeprecatedAsync into null.
            try
            {
                return await GetAllExitStatusDeprecatedAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after the wrapped call threw.
            return null;
        }

        /// <summary>
        /// Get the status of all exits (deprecated)
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (ExitStatusResponse)</returns>
        public async Task<IGetAllExitStatusDeprecatedApiResponse?> GetAllExitStatusDeprecatedAsync(CancellationToken cancellationToken = default)
        {

            // Outside the try so its path is available to the error hook.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // No validation runs because there are no arguments.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Route "/api/v1/exits/status" with no query string.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/status" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/status";

                    // Collects the bearer token for 429 handling.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is fetched for this call too.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    // Unlike the other operations, this one adds no Accept header, so the token is
                    // the only header this method sets before the GET goes out.
                    httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // The logged duration starts here.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // The response is returned for any status; its class recognizes only 308.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        GetAllExitStatusDeprecatedApiResponse apiResponseLocalVar;

                        // The body is still read in full, even though this response class has no
                        // parser for it.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // Route template stored as the response path.
                        apiResponseLocalVar = new GetAllExitStatusDeprecatedApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/status", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterGetAllExitStatusDeprecatedDefaultImplementation(apiResponseLocalVar);

                        // Handlers run after logging.
                        Events.ExecuteOnGetAllExitStatusDeprecated(apiResponseLocalVar);

                        // A 429 begins rate limiting on the token.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks IsPermanentRedirect or reads StatusCode and RawContent
                        // directly.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Only the route template and path are reported for this argument-free call.
                OnErrorGetAllExitStatusDeprecatedDefaultImplementation(e, "/api/v1/exits/status", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorGetAllExitStatusDeprecated(e);
                // Rethrows the original exception.
                throw;
            }
        }

        /// <summary>
        /// vtxoId fills a path segment, so null is refused. An empty string passes and leaves the
        /// path ending in "vtxo/".
        /// </summary>
        private void ValidateGetExitStatusByVtxoId(string vtxoId)
        {
            if (vtxoId == null)
                throw new ArgumentNullException(nameof(vtxoId));
        }

        private void AfterGetExitStatusByVtxoIdDefaultImplementation(IGetExitStatusByVtxoIdApiResponse apiResponseLocalVar, string vtxoId, Option<bool> history, Option<bool> transactions)
        {
            // Completion log; the printed path is the template with {vtxo_id}, not the specific
            // id.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorGetExitStatusByVtxoIdDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string vtxoId, Option<bool> history, Option<bool> transactions)
        {
            // Error log for a failed by-id status query, called before
            // ExecuteOnErrorGetExitStatusByVtxoId.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get the status of a specific VTXO&#39;s exit
        /// </summary>
        /// <param name="vtxoId"></param>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitTransactionStatus)</returns>
        public async Task<IGetExitStatusByVtxoIdApiResponse?> GetExitStatusByVtxoIdOrDefaultAsync(string vtxoId, Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Returns null for any exception, including a null vtxoId. An unknown id comes back as
            // a 404 response, not as null.
            try
            {
                return await GetExitStatusByVtxoIdAsync(vtxoId, history, transactions, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after the inner call threw.
            return null;
        }

        /// <summary>
        /// Get the status of a specific VTXO&#39;s exit
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="vtxoId"></param>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitTransactionStatus)</returns>
        public async Task<IGetExitStatusByVtxoIdApiResponse?> GetExitStatusByVtxoIdAsync(string vtxoId, Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Outside the try so its substituted path can be reported on failure.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // A null id is rejected inside the try, so it is logged and raised as an error
                // event.
                ValidateGetExitStatusByVtxoId(vtxoId);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The placeholder is still literal here, and the path setter escapes its
                    // braces to %7B and %7D.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/status/vtxo/{vtxo_id}" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/status/vtxo/{vtxo_id}";
                    // The escaped placeholder is replaced with the percent-encoded id. With base
                    // "/" and id abc the path becomes "/api/v1/exits/status/vtxo/abc".
                    uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bvtxo_id%7D", Uri.EscapeDataString(vtxoId.ToString()));

                    // Fresh writable query collection for the optional flags.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // history is added only when set.
                    if (history.IsSet)
                        parseQueryStringLocalVar["history"] = ClientUtils.ParameterToString(history.Value, "o");

                    // transactions is added only when set; both values are formatted by
                    // ClientUtils.ParameterToString.
                    if (transactions.IsSet)
                        parseQueryStringLocalVar["transactions"] = ClientUtils.ParameterToString(transactions.Value, "o");

                    // Path and query together identify the VTXO and which extra data to include;
                    // with neither flag set there is no query string.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    // Bearer token kept for 429 handling.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is requested for every call.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    // Requests JSON replies only.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // GET with no body.
        httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // Timing starts immediately before the send.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // A 404 or 500 is returned as a response, not thrown.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        GetExitStatusByVtxoIdApiResponse apiResponseLocalVar;

                        // The body is buffered for later parsing by Ok(), NotFound() or
                        // InternalServerError().
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The route template with {vtxo_id} is stored as the response path.
                        apiResponseLocalVar = new GetExitStatusByVtxoIdApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/status/vtxo/{vtxo_id}", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterGetExitStatusByVtxoIdDefaultImplementation(apiResponseLocalVar, vtxoId, history, transactions);

                        // Handlers run after logging; a throwing handler sends the call into the
                        // catch block.
                        Events.ExecuteOnGetExitStatusByVtxoId(apiResponseLocalVar);

                        // A 429 starts rate limiting on the bearer token.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks the status through the response's Is properties.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Reports the substituted path when the failure came after URI building.
                OnErrorGetExitStatusByVtxoIdDefaultImplementation(e, "/api/v1/exits/status/vtxo/{vtxo_id}", uriBuilderLocalVar.Path, vtxoId, history, transactions);
                Events.ExecuteOnErrorGetExitStatusByVtxoId(e);
                // Rethrows the same exception.
                throw;
            }
        }

        private void ValidateGetExitStatusByVtxoIdDeprecated(string vtxoId)
        {
            // The id fills the path segment of the older by-id route, so null is refused before
            // any request work.
            if (vtxoId == null)
                throw new ArgumentNullException(nameof(vtxoId));
        }

        private void AfterGetExitStatusByVtxoIdDeprecatedDefaultImplementation(IGetExitStatusByVtxoIdDeprecatedApiResponse apiResponseLocalVar, string vtxoId, Option<bool> history, Option<bool> transactions)
        {
            // Completion log for the older by-id route.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorGetExitStatusByVtxoIdDeprecatedDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string vtxoId, Option<bool> history, Option<bool> transactions)
        {
            // Error log for the older by-id route.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get the status of a specific VTXO&#39;s exit (deprecated)
        /// </summary>
        /// <param name="vtxoId"></param>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitTransactionStatus)</returns>
        public async Task<IGetExitStatusByVtxoIdDeprecatedApiResponse?> GetExitStatusByVtxoIdDeprecatedOrDefaultAsync(string vtxoId, Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Any exception becomes null; 404 and 500 replies are still returned as responses.
            try
            {
                return await GetExitStatusByVtxoIdDeprecatedAsync(vtxoId, history, transactions, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after the inner call threw.
            return null;
        }

        /// <summary>
        /// Get the status of a specific VTXO&#39;s exit (deprecated)
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="vtxoId"></param>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (ExitTransactionStatus)</returns>
        public async Task<IGetExitStatusByVtxoIdDeprecatedApiResponse?> GetExitStatusByVtxoIdDeprecatedAsync(string vtxoId, Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Outside the try so its path stays available to the error hook.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // Validation inside the try keeps argument errors on the logged path.
                ValidateGetExitStatusByVtxoIdDeprecated(vtxoId);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Route "/api/v1/exits/status/{vtxo_id}" sits directly under the status
                    // prefix. An id of all, finished or live therefore builds the same path as
                    // GetAllExitStatusAsync, GetFinishedExitsAsync or GetLiveExitStatusAsync.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/status/{vtxo_id}" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/status/{vtxo_id}";
                    // The id is percent-encoded before it replaces the escaped placeholder, so a
                    // '/' in it becomes %2F rather than a new segment.
                    uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bvtxo_id%7D", Uri.EscapeDataString(vtxoId.ToString()));

                    // Empty writable query collection for the optional flags.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // history is sent only when set.
                    if (history.IsSet)
                        parseQueryStringLocalVar["history"] = ClientUtils.ParameterToString(history.Value, "o");

                    // transactions is sent only when set.
                    if (transactions.IsSet)
                        parseQueryStringLocalVar["transactions"] = ClientUtils.ParameterToString(transactions.Value, "o");

                    // Without flags the query stays empty and no '?' is added.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    // Bearer token kept for 429 handling.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is requested for each call.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    // JSON is the only accepted reply type.
                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // GET with no body.
        httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // The duration is measured from here.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Any status is returned as a response.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        GetExitStatusByVtxoIdDeprecatedApiResponse apiResponseLocalVar;

                        // The body is buffered as a string before disposal.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The template with {vtxo_id} is stored as the response path.
                        apiResponseLocalVar = new GetExitStatusByVtxoIdDeprecatedApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/status/{vtxo_id}", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterGetExitStatusByVtxoIdDeprecatedDefaultImplementation(apiResponseLocalVar, vtxoId, history, transactions);

                        // Handlers run after logging.
                        Events.ExecuteOnGetExitStatusByVtxoIdDeprecated(apiResponseLocalVar);

                        // On 429 the token begins its rate limit, and the response is still
                        // returned.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks IsOk, IsNotFound or IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Reports the current path and all arguments to the error hook.
                OnErrorGetExitStatusByVtxoIdDeprecatedDefaultImplementation(e, "/api/v1/exits/status/{vtxo_id}", uriBuilderLocalVar.Path, vtxoId, history, transactions);
                Events.ExecuteOnErrorGetExitStatusByVtxoIdDeprecated(e);
                // Rethrows with the stack trace kept.
                throw;
            }
        }

        private void AfterGetFinishedExitsDefaultImplementation(IGetFinishedExitsApiResponse apiResponseLocalVar, Option<bool> history, Option<bool> transactions)
        {
            // Completion log for the finished-exits query; the boolean options need no validation.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorGetFinishedExitsDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<bool> history, Option<bool> transactions)
        {
            // Error log for a failed finished-exits query.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get the status of all finished exits
        /// </summary>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (List<ExitTransactionStatus>)</returns>
        public async Task<IGetFinishedExitsApiResponse?> GetFinishedExitsOrDefaultAsync(Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Returns null for any exception from GetFinishedExitsAsync.
            try
            {
                return await GetFinishedExitsAsync(history, transactions, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after the wrapped call threw.
            return null;
        }

        /// <summary>
        /// Get the status of all finished exits
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (List<ExitTransactionStatus>)</returns>
        public async Task<IGetFinishedExitsApiResponse?> GetFinishedExitsAsync(Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Outside the try so the catch block can report its path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // No argument check precedes the URI work.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Route "/api/v1/exits/status/finished", prefixed with the trimmed base path.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/status/finished" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/status/finished";

                    // Empty writable query collection.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // history is sent only when its Option is set.
                    if (history.IsSet)
                        parseQueryStringLocalVar["history"] = ClientUtils.ParameterToString(history.Value, "o");

                    // transactions is sent only when its Option is set.
                    if (transactions.IsSet)
                        parseQueryStringLocalVar["transactions"] = ClientUtils.ParameterToString(transactions.Value, "o");

                    // The query ends up with zero, one or two pairs depending on which options are
                    // set.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // GET with the filters in the query string.
        httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // Timing starts just before the send.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Any status comes back as a response.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        GetFinishedExitsApiResponse apiResponseLocalVar;

                        // The list body is buffered before disposal.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The route template is stored as the response path.
                        apiResponseLocalVar = new GetFinishedExitsApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/status/finished", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterGetFinishedExitsDefaultImplementation(apiResponseLocalVar, history, transactions);

                        // Handlers are notified after logging.
                        Events.ExecuteOnGetFinishedExits(apiResponseLocalVar);

                        // A 429 puts the bearer token into rate limiting.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks IsOk or IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Passes the options and the current path to the error hook.
                OnErrorGetFinishedExitsDefaultImplementation(e, "/api/v1/exits/status/finished", uriBuilderLocalVar.Path, history, transactions);
                Events.ExecuteOnErrorGetFinishedExits(e);
                // Rethrows the original exception.
                throw;
            }
        }

        private void AfterGetLiveExitStatusDefaultImplementation(IGetLiveExitStatusApiResponse apiResponseLocalVar, Option<bool> history, Option<bool> transactions)
        {
            // Completion log for the live-exits query.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorGetLiveExitStatusDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<bool> history, Option<bool> transactions)
        {
            // Error log for a failed live-exits query.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get the status of all live exits
        /// </summary>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of IApiResponse (List<ExitTransactionStatus>)</returns>
        public async Task<IGetLiveExitStatusApiResponse?> GetLiveExitStatusOrDefaultAsync(Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Returns null for any exception from GetLiveExitStatusAsync.
            try
            {
                return await GetLiveExitStatusAsync(history, transactions, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after the wrapped call threw.
            return null;
        }

        /// <summary>
        /// Get the status of all live exits
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="history">Include history of exit (optional)</param>
        /// <param name="transactions">Include exit transactions in response. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (List<ExitTransactionStatus>)</returns>
        public async Task<IGetLiveExitStatusApiResponse?> GetLiveExitStatusAsync(Option<bool> history = default, Option<bool> transactions = default, CancellationToken cancellationToken = default)
        {

            // Outside the try so its path is readable on failure.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // No argument check runs before the URI is built.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Route "/api/v1/exits/status/live" under the trimmed base path.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/status/live" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/status/live";

                    // Empty writable query collection for the flags.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // history is sent only when set.
                    if (history.IsSet)
                        parseQueryStringLocalVar["history"] = ClientUtils.ParameterToString(history.Value, "o");

                    // transactions is sent only when set.
                    if (transactions.IsSet)
                        parseQueryStringLocalVar["transactions"] = ClientUtils.ParameterToString(transactions.Value, "o");

                    // With neither option set the URI carries no query string.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // GET with no body.
        httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // The logged duration starts here.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Non-success statuses are returned, not thrown.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        GetLiveExitStatusApiResponse apiResponseLocalVar;

                        // The body is read in full before the response is disposed.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The route template is stored as the response path.
                        apiResponseLocalVar = new GetLiveExitStatusApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/status/live", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterGetLiveExitStatusDefaultImplementation(apiResponseLocalVar, history, transactions);

                        // Handlers run after logging; their exceptions reach the catch block.
                        Events.ExecuteOnGetLiveExitStatus(apiResponseLocalVar);

                        // A 429 begins rate limiting on the bearer token.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks IsOk or IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Error hook with options and current path.
                OnErrorGetLiveExitStatusDefaultImplementation(e, "/api/v1/exits/status/live", uriBuilderLocalVar.Path, history, transactions);
                Events.ExecuteOnErrorGetLiveExitStatus(e);
                // Rethrows unchanged.
                throw;
            }
        }

        private void ValidateRemainingExitTransactions(Option<string?> vtxoIds)
        {
            // Only an Option that is set to null is rejected; an unset vtxoIds leaves the filter
            // out of the query.
            if (vtxoIds.IsSet && vtxoIds.Value == null)
                throw new ArgumentNullException(nameof(vtxoIds));
        }

        private void AfterRemainingExitTransactionsDefaultImplementation(IRemainingExitTransactionsApiResponse apiResponseLocalVar, Option<string?> vtxoIds)
        {
            // Completion log for the remaining-transactions query.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorRemainingExitTransactionsDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<string?> vtxoIds)
        {
            // Error log for a failed remaining-transactions query.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get all remaining transaction that need to be confirmed for a unilateral exit to succeed
        /// </summary>
        /// <param name="vtxoIds">Filter by VTXO IDs (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (RemainingExitTransactions)</returns>
        public async Task<IRemainingExitTransactionsApiResponse?> RemainingExitTransactionsOrDefaultAsync(Option<string?> vtxoIds = default, CancellationToken cancellationToken = default)
        {

            // Returns null for any exception, including a vtxoIds Option that is set to null.
            try
            {
                return await RemainingExitTransactionsAsync(vtxoIds, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Reached only after the inner call threw.
            return null;
        }

        /// <summary>
        /// Get all remaining transaction that need to be confirmed for a unilateral exit to succeed
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="vtxoIds">Filter by VTXO IDs (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IApiResponse (RemainingExitTransactions)</returns>
        public async Task<IRemainingExitTransactionsApiResponse?> RemainingExitTransactionsAsync(Option<string?> vtxoIds = default, CancellationToken cancellationToken = default)
        {

            // Outside the try so its path can be reported.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                // The null check runs inside the try, so a rejected filter is logged and raised as
                // an error event.
                ValidateRemainingExitTransactions(vtxoIds);
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // Route "/api/v1/exits/remaining" under the trimmed base path.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/exits/remaining" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/exits/remaining";

                    // Empty writable query collection.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // The single filter string is passed through ClientUtils.ParameterToString and
                    // sent as vtxo_ids only when set.
                    if (vtxoIds.IsSet)
                        parseQueryStringLocalVar["vtxo_ids"] = ClientUtils.ParameterToString(vtxoIds.Value, "o");

                    // When vtxoIds is unset the query stays empty and the URI has no '?'.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    

                    var accepts = ClientUtils.SelectHeaderAcceptArray(new string[] { 
                        "application/json"
                    });
                    foreach (var accept in accepts)
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(accept);
                    }

        // GET with no body.
        httpRequestMessageLocalVar.Method = HttpMethod.Get;


                    // Timing starts just before the send.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // Any status, including 400 and 500, comes back as a response.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        Object responseContentLocalVar = httpResponseMessageLocalVar.StatusCode;

                        RemainingExitTransactionsApiResponse apiResponseLocalVar;

                        // The body is buffered as a string for later parsing.
                        String rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The route template is stored as the response path.
                        apiResponseLocalVar = new RemainingExitTransactionsApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/exits/remaining", requestedAtLocalVar, _jsonSerializerOptions);
                        
                        AfterRemainingExitTransactionsDefaultImplementation(apiResponseLocalVar, vtxoIds);

                        // Handlers are notified after logging.
                        Events.ExecuteOnRemainingExitTransactions(apiResponseLocalVar);

                        // A 429 starts rate limiting on the bearer token, and the response is
                        // still returned.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }
                        
                        // The caller checks IsOk, IsBadRequest or IsInternalServerError.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Reports the filter and the current path to the error hook.
                OnErrorRemainingExitTransactionsDefaultImplementation(e, "/api/v1/exits/remaining", uriBuilderLocalVar.Path, vtxoIds);
                Events.ExecuteOnErrorRemainingExitTransactions(e);
                // Rethrows the original exception.
                throw;
            }
        }
        /// <summary>
        /// A Response Object from a EmergencyExitFee operation
        /// </summary>
        public class EmergencyExitFeeApiResponse : ApiResponse, IEmergencyExitFeeApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The EmergencyExitFee op result constructor.
            /// </summary>
            public EmergencyExitFeeApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Both constructors only store the logger and pass everything else to
                  // ApiResponse. EmergencyExitFeeAsync uses this string form, handing over the
                  // body it has already read.
                  Logger = logger;
            }

            /// <summary>
            /// The EmergencyExitFee op result constructor.
            /// </summary>
            public EmergencyExitFeeApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // The alternative form gives ApiResponse the body as a Stream instead of a
                  // string; nothing in EmergencyExitFeeAsync calls it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact comparison with 200. Other 2xx codes, such as 201 or 204, make IsOk false.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.EmergencyExitFeeEstimateResponse"/> if the response is 200 OK.
        /// </summary>
        public Model.EmergencyExitFeeEstimateResponse? Ok()
        {
            // Returns null for any status other than 200. A malformed body makes JsonSerializer
            // throw, and that exception reaches the caller here, unlike in TryOk.
            return DefaultOk();
        }



        private Model.EmergencyExitFeeEstimateResponse? DefaultOk()
        {
            // A status mismatch returns null without reading RawContent, so asking for the wrong
            // outcome is cheap and not an error.
            if(IsOk == false)
                return null;

            // Parses RawContent on every call and keeps nothing, so repeated calls return new
            // objects. A body that is the JSON literal null yields null even on a 200.
            return JsonSerializer.Deserialize<Model.EmergencyExitFeeEstimateResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.EmergencyExitFeeEstimateResponse"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.EmergencyExitFeeEstimateResponse? result)
        {
            // result starts as null, so a wrong status, a JSON null body or a parse failure all
            // end with a false return.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // The parse error is logged under the status that was expected and then
                // suppressed; the caller only sees false.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // A 200 with a valid body returns true with result set. A 200 with broken JSON logs
            // and returns false. A 400 returns false without logging anything.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 400 BadRequest.
        /// </summary>
        public bool IsBadRequest
        {
            // True only for exactly 400.
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public Model.BadRequestError? BadRequest()
        {
            // Null unless the status is 400; a malformed error body throws from here.
            return DefaultBadRequest();
        }



        private Model.BadRequestError? DefaultBadRequest()
        {
            // Any status other than 400 skips parsing entirely.
            if(IsBadRequest == false)
                return null;

            // The 400 body is parsed into BadRequestError with the serializer options given to
            // this response.
            return JsonSerializer.Deserialize<Model.BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public bool TryBadRequest([NotNullWhen(true)] out Model.BadRequestError? result)
        {
            // result stays null unless parsing succeeds with a non-null value.
            result = default;

            try
            {
                result = BadRequest();
            }
            catch(Exception e)
            {
                // Logs the failure as a 400 deserialization error and keeps it from reaching the
                // caller.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
            }

            // True only when the status was 400 and the body parsed to a non-null object.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // True only for exactly 500; other 5xx codes such as 502 or 503 have no check in this
            // class.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500; otherwise it parses the error body and may throw on
            // bad JSON.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Non-500 statuses return null without parsing.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into the InternalServerError model.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null so every failure case returns false.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs the parse error with status 500 and suppresses it.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a 500 whose body parsed to a non-null object.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Shared by the Try methods of this class. It logs at error level under
                // ApiDeserializationFailed, and the status code fills the {code} placeholder.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a ExitCancel operation
        /// </summary>
        public class ExitCancelApiResponse : ApiResponse, IExitCancelApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The ExitCancel op result constructor.
            /// </summary>
            public ExitCancelApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Stores the logger for deserialization-error logging. ExitCancelAsync builds
                  // the response through this string form.
                  Logger = logger;
            }

            /// <summary>
            /// The ExitCancel op result constructor.
            /// </summary>
            public ExitCancelApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream-based alternative that passes the content stream to ApiResponse;
                  // ExitCancelAsync does not call it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200 only.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitCancelResponse"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitCancelResponse? Ok()
        {
            // Null for any status but 200; bad JSON in a 200 body throws to the caller.
            return DefaultOk();
        }



        private Model.ExitCancelResponse? DefaultOk()
        {
            // Skips parsing when the status is not 200.
            if(IsOk == false)
                return null;

            // A new ExitCancelResponse is parsed from RawContent on each call.
            return JsonSerializer.Deserialize<Model.ExitCancelResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitCancelResponse"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitCancelResponse? result)
        {
            // result is null unless parsing yields an object.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // A parse failure is logged against status 200 and swallowed.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a 200 with a body that parses to a non-null value.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 400 BadRequest.
        /// </summary>
        public bool IsBadRequest
        {
            // Exact match on 400.
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public Model.BadRequestError? BadRequest()
        {
            // Null unless the status is 400.
            return DefaultBadRequest();
        }



        private Model.BadRequestError? DefaultBadRequest()
        {
            // Other statuses return null without reading the body.
            if(IsBadRequest == false)
                return null;

            // Parses the 400 body into BadRequestError.
            return JsonSerializer.Deserialize<Model.BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public bool TryBadRequest([NotNullWhen(true)] out Model.BadRequestError? result)
        {
            // Defaults to null so mismatches return false.
            result = default;

            try
            {
                result = BadRequest();
            }
            catch(Exception e)
            {
                // Logs the parse failure under status 400.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
            }

            // True only when a 400 body parsed successfully.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 404 NotFound.
        /// </summary>
        public bool IsNotFound
        {
            // Exact match on 404, which this operation can return for an unknown VTXO id.
            get { return System.Net.HttpStatusCode.NotFound == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public Model.NotFoundError? NotFound()
        {
            // Null unless the status is 404.
            return DefaultNotFound();
        }



        private Model.NotFoundError? DefaultNotFound()
        {
            // Other statuses skip parsing.
            if(IsNotFound == false)
                return null;

            // Parses the 404 body into NotFoundError.
            return JsonSerializer.Deserialize<Model.NotFoundError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public bool TryNotFound([NotNullWhen(true)] out Model.NotFoundError? result)
        {
            // result stays null unless a 404 body parses.
            result = default;

            try
            {
                result = NotFound();
            }
            catch(Exception e)
            {
                // A parse failure is logged under status 404 and not rethrown.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
            }

            // True only for a parsed 404 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Null by default, so failures yield false.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs the parse failure under status 500.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only when a 500 body parsed to an object.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Error log used by every Try method of ExitCancelApiResponse, tagged with the
                // status that was being parsed.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a ExitClaimAll operation
        /// </summary>
        public class ExitClaimAllApiResponse : ApiResponse, IExitClaimAllApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The ExitClaimAll op result constructor.
            /// </summary>
            public ExitClaimAllApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger for parse-error logging; ExitClaimAllAsync uses this
                  // string-based constructor.
                  Logger = logger;
            }

            /// <summary>
            /// The ExitClaimAll op result constructor.
            /// </summary>
            public ExitClaimAllApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream variant for ApiResponse; ExitClaimAllAsync does not use it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // True only for exactly 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitClaimResponse"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitClaimResponse? Ok()
        {
            // Null unless 200; a malformed body throws from here.
            return DefaultOk();
        }



        private Model.ExitClaimResponse? DefaultOk()
        {
            // No parsing happens for other statuses.
            if(IsOk == false)
                return null;

            // Parses RawContent into ExitClaimResponse, the same model ExitClaimVtxos returns.
            return JsonSerializer.Deserialize<Model.ExitClaimResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitClaimResponse"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitClaimResponse? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Parse failures are logged as 200 errors and suppressed.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 400 BadRequest.
        /// </summary>
        public bool IsBadRequest
        {
            // True only for exactly 400.
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public Model.BadRequestError? BadRequest()
        {
            // Null unless the status is 400.
            return DefaultBadRequest();
        }



        private Model.BadRequestError? DefaultBadRequest()
        {
            // Other statuses skip parsing.
            if(IsBadRequest == false)
                return null;

            // Parses the 400 body into BadRequestError.
            return JsonSerializer.Deserialize<Model.BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public bool TryBadRequest([NotNullWhen(true)] out Model.BadRequestError? result)
        {
            // Null unless parsing succeeds.
            result = default;

            try
            {
                result = BadRequest();
            }
            catch(Exception e)
            {
                // Logs a 400 parse failure without rethrowing.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
            }

            // True only for a parsed 400 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // True only for exactly 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for any other status.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs deserialization failures for this response at error level, tagged with the
                // status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a ExitClaimVtxos operation
        /// </summary>
        public class ExitClaimVtxosApiResponse : ApiResponse, IExitClaimVtxosApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The ExitClaimVtxos op result constructor.
            /// </summary>
            public ExitClaimVtxosApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Stores the logger; ExitClaimVtxosAsync uses this string form of the
                  // constructor.
                  Logger = logger;
            }

            /// <summary>
            /// The ExitClaimVtxos op result constructor.
            /// </summary>
            public ExitClaimVtxosApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream-based alternative for ApiResponse; ExitClaimVtxosAsync does not use it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitClaimResponse"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitClaimResponse? Ok()
        {
            // Null for non-200 statuses; throws on malformed JSON.
            return DefaultOk();
        }



        private Model.ExitClaimResponse? DefaultOk()
        {
            // Non-200 statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses RawContent into ExitClaimResponse anew on every call.
            return JsonSerializer.Deserialize<Model.ExitClaimResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitClaimResponse"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitClaimResponse? result)
        {
            // result is null unless parsing yields an object.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure and suppresses it.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a 200 body that parsed to a non-null value.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 400 BadRequest.
        /// </summary>
        public bool IsBadRequest
        {
            // Exact match on 400.
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public Model.BadRequestError? BadRequest()
        {
            // Null unless the status is 400.
            return DefaultBadRequest();
        }



        private Model.BadRequestError? DefaultBadRequest()
        {
            // Skips parsing for other statuses.
            if(IsBadRequest == false)
                return null;

            // Parses the 400 body into BadRequestError.
            return JsonSerializer.Deserialize<Model.BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public bool TryBadRequest([NotNullWhen(true)] out Model.BadRequestError? result)
        {
            // Null by default.
            result = default;

            try
            {
                result = BadRequest();
            }
            catch(Exception e)
            {
                // Logs a 400 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
            }

            // True only for a parsed 400 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Other statuses skip parsing.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Error log for this class's parse failures, with the status code filled in.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a ExitPresign operation
        /// </summary>
        public class ExitPresignApiResponse : ApiResponse, IExitPresignApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The ExitPresign op result constructor.
            /// </summary>
            public ExitPresignApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; ExitPresignAsync constructs the response with this string
                  // overload.
                  Logger = logger;
            }

            /// <summary>
            /// The ExitPresign op result constructor.
            /// </summary>
            public ExitPresignApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload passing content to ApiResponse; ExitPresignAsync does not call
                  // it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.PresignedExits"/> if the response is 200 OK.
        /// </summary>
        public Model.PresignedExits? Ok()
        {
            // Null unless 200; a malformed body throws.
            return DefaultOk();
        }



        private Model.PresignedExits? DefaultOk()
        {
            // No parsing for other statuses.
            if(IsOk == false)
                return null;

            // Parses RawContent into PresignedExits on every call.
            return JsonSerializer.Deserialize<Model.PresignedExits>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.PresignedExits"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.PresignedExits? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure and returns normally.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 400 BadRequest.
        /// </summary>
        public bool IsBadRequest
        {
            // Exact match on 400.
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public Model.BadRequestError? BadRequest()
        {
            // Null unless the status is 400.
            return DefaultBadRequest();
        }



        private Model.BadRequestError? DefaultBadRequest()
        {
            // Other statuses skip parsing.
            if(IsBadRequest == false)
                return null;

            // Parses the 400 body into BadRequestError.
            return JsonSerializer.Deserialize<Model.BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public bool TryBadRequest([NotNullWhen(true)] out Model.BadRequestError? result)
        {
            // Null by default.
            result = default;

            try
            {
                result = BadRequest();
            }
            catch(Exception e)
            {
                // Logs a 400 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
            }

            // True only for a parsed 400 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs presign-response parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a ExitProgress operation
        /// </summary>
        public class ExitProgressApiResponse : ApiResponse, IExitProgressApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The ExitProgress op result constructor.
            /// </summary>
            public ExitProgressApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; ExitProgressAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The ExitProgress op result constructor.
            /// </summary>
            public ExitProgressApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; ExitProgressAsync does not use it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200. This class has checks only for 200 and 500, so a 400 or 404
            // reply is recognized by neither.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitProgressResponse"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitProgressResponse? Ok()
        {
            // Null unless 200; a malformed body throws.
            return DefaultOk();
        }



        private Model.ExitProgressResponse? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses RawContent into ExitProgressResponse on every call.
            return JsonSerializer.Deserialize<Model.ExitProgressResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitProgressResponse"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitProgressResponse? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure and suppresses it.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs progress-response parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a ExitStartAll operation
        /// </summary>
        public class ExitStartAllApiResponse : ApiResponse, IExitStartAllApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The ExitStartAll op result constructor.
            /// </summary>
            public ExitStartAllApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; ExitStartAllAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The ExitStartAll op result constructor.
            /// </summary>
            public ExitStartAllApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; ExitStartAllAsync does not call it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200; only 200 and 500 have checks in this class.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitStartResponse"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitStartResponse? Ok()
        {
            // Null unless 200; throws on malformed JSON.
            return DefaultOk();
        }



        private Model.ExitStartResponse? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses RawContent into ExitStartResponse, the same model the start-specific-VTXOs
            // call returns.
            return JsonSerializer.Deserialize<Model.ExitStartResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitStartResponse"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitStartResponse? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure and suppresses it.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs start-all parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a ExitStartVtxos operation
        /// </summary>
        public class ExitStartVtxosApiResponse : ApiResponse, IExitStartVtxosApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The ExitStartVtxos op result constructor.
            /// </summary>
            public ExitStartVtxosApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; ExitStartVtxosAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The ExitStartVtxos op result constructor.
            /// </summary>
            public ExitStartVtxosApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; ExitStartVtxosAsync does not use it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitStartResponse"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitStartResponse? Ok()
        {
            // Null unless 200; throws on a malformed body.
            return DefaultOk();
        }



        private Model.ExitStartResponse? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses RawContent into ExitStartResponse on every call.
            return JsonSerializer.Deserialize<Model.ExitStartResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitStartResponse"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitStartResponse? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 400 BadRequest.
        /// </summary>
        public bool IsBadRequest
        {
            // Exact match on 400.
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public Model.BadRequestError? BadRequest()
        {
            // Null unless the status is 400.
            return DefaultBadRequest();
        }



        private Model.BadRequestError? DefaultBadRequest()
        {
            // Skips parsing for other statuses.
            if(IsBadRequest == false)
                return null;

            // Parses the 400 body into BadRequestError.
            return JsonSerializer.Deserialize<Model.BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public bool TryBadRequest([NotNullWhen(true)] out Model.BadRequestError? result)
        {
            // Null by default.
            result = default;

            try
            {
                result = BadRequest();
            }
            catch(Exception e)
            {
                // Logs a 400 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
            }

            // True only for a parsed 400 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 404 NotFound.
        /// </summary>
        public bool IsNotFound
        {
            // Exact match on 404.
            get { return System.Net.HttpStatusCode.NotFound == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public Model.NotFoundError? NotFound()
        {
            // Null unless the status is 404.
            return DefaultNotFound();
        }



        private Model.NotFoundError? DefaultNotFound()
        {
            // Other statuses skip parsing.
            if(IsNotFound == false)
                return null;

            // Parses the 404 body into NotFoundError.
            return JsonSerializer.Deserialize<Model.NotFoundError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public bool TryNotFound([NotNullWhen(true)] out Model.NotFoundError? result)
        {
            // Null unless parsing succeeds.
            result = default;

            try
            {
                result = NotFound();
            }
            catch(Exception e)
            {
                // Logs a 404 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
            }

            // True only for a parsed 404 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs start-VTXOs parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a GetAllExitStatus operation
        /// </summary>
        public class GetAllExitStatusApiResponse : ApiResponse, IGetAllExitStatusApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The GetAllExitStatus op result constructor.
            /// </summary>
            public GetAllExitStatusApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; GetAllExitStatusAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The GetAllExitStatus op result constructor.
            /// </summary>
            public GetAllExitStatusApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; GetAllExitStatusAsync does not call it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="List<Model.ExitTransactionStatus>"/> if the response is 200 OK.
        /// </summary>
        public List<Model.ExitTransactionStatus>? Ok()
        {
            // Returns the parsed list for a 200, or null otherwise. A JSON empty array gives an
            // empty list, not null.
            return DefaultOk();
        }



        private List<Model.ExitTransactionStatus>? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses the body as a JSON array of ExitTransactionStatus into a new List on every
            // call.
            return JsonSerializer.Deserialize<List<Model.ExitTransactionStatus>>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="List<Model.ExitTransactionStatus>"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out List<Model.ExitTransactionStatus>? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True for any parsed 200 array, including an empty one; false for a JSON null body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs all-status parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a GetAllExitStatusDeprecated operation
        /// </summary>
        public class GetAllExitStatusDeprecatedApiResponse : ApiResponse, IGetAllExitStatusDeprecatedApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The GetAllExitStatusDeprecated op result constructor.
            /// </summary>
            public GetAllExitStatusDeprecatedApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; GetAllExitStatusDeprecatedAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The GetAllExitStatusDeprecated op result constructor.
            /// </summary>
            public GetAllExitStatusDeprecatedApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; GetAllExitStatusDeprecatedAsync does not call
                  // it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 308 PermanentRedirect.
        /// </summary>
        public bool IsPermanentRedirect
        {
            // 308 is the only status this class recognizes, and it offers no body parser. For
            // other outcomes the caller reads StatusCode or RawContent directly.
            get { return System.Net.HttpStatusCode.PermanentRedirect == StatusCode; }
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a GetExitStatusByVtxoId operation
        /// </summary>
        public class GetExitStatusByVtxoIdApiResponse : ApiResponse, IGetExitStatusByVtxoIdApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The GetExitStatusByVtxoId op result constructor.
            /// </summary>
            public GetExitStatusByVtxoIdApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; GetExitStatusByVtxoIdAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The GetExitStatusByVtxoId op result constructor.
            /// </summary>
            public GetExitStatusByVtxoIdApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; GetExitStatusByVtxoIdAsync does not call it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitTransactionStatus"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitTransactionStatus? Ok()
        {
            // Null unless 200; throws on malformed JSON.
            return DefaultOk();
        }



        private Model.ExitTransactionStatus? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses a single ExitTransactionStatus object, not a list, on every call.
            return JsonSerializer.Deserialize<Model.ExitTransactionStatus>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitTransactionStatus"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitTransactionStatus? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 404 NotFound.
        /// </summary>
        public bool IsNotFound
        {
            // Exact match on 404, the reply for an id the server does not know.
            get { return System.Net.HttpStatusCode.NotFound == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public Model.NotFoundError? NotFound()
        {
            // Null unless the status is 404.
            return DefaultNotFound();
        }



        private Model.NotFoundError? DefaultNotFound()
        {
            // Skips parsing for other statuses.
            if(IsNotFound == false)
                return null;

            // Parses the 404 body into NotFoundError.
            return JsonSerializer.Deserialize<Model.NotFoundError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public bool TryNotFound([NotNullWhen(true)] out Model.NotFoundError? result)
        {
            // Null by default.
            result = default;

            try
            {
                result = NotFound();
            }
            catch(Exception e)
            {
                // Logs a 404 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
            }

            // True only for a parsed 404 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Other statuses skip parsing.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs by-id parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a GetExitStatusByVtxoIdDeprecated operation
        /// </summary>
        public class GetExitStatusByVtxoIdDeprecatedApiResponse : ApiResponse, IGetExitStatusByVtxoIdDeprecatedApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The GetExitStatusByVtxoIdDeprecated op result constructor.
            /// </summary>
            public GetExitStatusByVtxoIdDeprecatedApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; GetExitStatusByVtxoIdDeprecatedAsync uses this string
                  // overload.
                  Logger = logger;
            }

            /// <summary>
            /// The GetExitStatusByVtxoIdDeprecated op result constructor.
            /// </summary>
            public GetExitStatusByVtxoIdDeprecatedApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; GetExitStatusByVtxoIdDeprecatedAsync does not
                  // call it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.ExitTransactionStatus"/> if the response is 200 OK.
        /// </summary>
        public Model.ExitTransactionStatus? Ok()
        {
            // Null unless 200; throws on malformed JSON.
            return DefaultOk();
        }



        private Model.ExitTransactionStatus? DefaultOk()
        {
            // Skips parsing for other statuses.
            if(IsOk == false)
                return null;

            // Parses a single ExitTransactionStatus from RawContent on each call.
            return JsonSerializer.Deserialize<Model.ExitTransactionStatus>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.ExitTransactionStatus"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.ExitTransactionStatus? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 404 NotFound.
        /// </summary>
        public bool IsNotFound
        {
            // Exact match on 404.
            get { return System.Net.HttpStatusCode.NotFound == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public Model.NotFoundError? NotFound()
        {
            // Null unless the status is 404.
            return DefaultNotFound();
        }



        private Model.NotFoundError? DefaultNotFound()
        {
            // Other statuses skip parsing.
            if(IsNotFound == false)
                return null;

            // Parses the 404 body into NotFoundError.
            return JsonSerializer.Deserialize<Model.NotFoundError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.NotFoundError"/> if the response is 404 NotFound.
        /// </summary>
        public bool TryNotFound([NotNullWhen(true)] out Model.NotFoundError? result)
        {
            // Null by default.
            result = default;

            try
            {
                result = NotFound();
            }
            catch(Exception e)
            {
                // Logs a 404 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
            }

            // True only for a parsed 404 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs parse failures for the older by-id route with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a GetFinishedExits operation
        /// </summary>
        public class GetFinishedExitsApiResponse : ApiResponse, IGetFinishedExitsApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The GetFinishedExits op result constructor.
            /// </summary>
            public GetFinishedExitsApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; GetFinishedExitsAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The GetFinishedExits op result constructor.
            /// </summary>
            public GetFinishedExitsApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; GetFinishedExitsAsync does not call it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="List<Model.ExitTransactionStatus>"/> if the response is 200 OK.
        /// </summary>
        public List<Model.ExitTransactionStatus>? Ok()
        {
            // Returns the parsed list for a 200; an empty JSON array gives an empty list.
            return DefaultOk();
        }



        private List<Model.ExitTransactionStatus>? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses a JSON array of ExitTransactionStatus into a new List on every call.
            return JsonSerializer.Deserialize<List<Model.ExitTransactionStatus>>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="List<Model.ExitTransactionStatus>"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out List<Model.ExitTransactionStatus>? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True for any parsed array, even an empty one.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs finished-exits parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a GetLiveExitStatus operation
        /// </summary>
        public class GetLiveExitStatusApiResponse : ApiResponse, IGetLiveExitStatusApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The GetLiveExitStatus op result constructor.
            /// </summary>
            public GetLiveExitStatusApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; GetLiveExitStatusAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The GetLiveExitStatus op result constructor.
            /// </summary>
            public GetLiveExitStatusApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; GetLiveExitStatusAsync does not call it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="List<Model.ExitTransactionStatus>"/> if the response is 200 OK.
        /// </summary>
        public List<Model.ExitTransactionStatus>? Ok()
        {
            // Returns the parsed list for a 200, otherwise null.
            return DefaultOk();
        }



        private List<Model.ExitTransactionStatus>? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses a JSON array of ExitTransactionStatus on every call.
            return JsonSerializer.Deserialize<List<Model.ExitTransactionStatus>>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="List<Model.ExitTransactionStatus>"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out List<Model.ExitTransactionStatus>? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True for any parsed array, including an empty one.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Skips parsing for other statuses.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs live-exits parse failures with the status code.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
        /// <summary>
        /// A Response Object from a RemainingExitTransactions operation
        /// </summary>
        public class RemainingExitTransactionsApiResponse : ApiResponse, IRemainingExitTransactionsApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<ExitsApi> Logger { get; }

            /// <summary>
            /// The RemainingExitTransactions op result constructor.
            /// </summary>
            public RemainingExitTransactionsApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                  // Keeps the logger; RemainingExitTransactionsAsync uses this string overload.
                  Logger = logger;
            }

            /// <summary>
            /// The RemainingExitTransactions op result constructor.
            /// </summary>
            public RemainingExitTransactionsApiResponse(ILogger<ExitsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) :
                       base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                  // Stream overload for ApiResponse; RemainingExitTransactionsAsync does not call
                  // it.
                  Logger = logger;
            }

        /// <summary>
        /// Returns true if the response is 200 OK.
        /// </summary>
        public bool IsOk
        {
            // Exact match on 200.
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.RemainingExitTransactions"/> if the response is 200 OK.
        /// </summary>
        public Model.RemainingExitTransactions? Ok()
        {
            // Null unless 200; throws on malformed JSON.
            return DefaultOk();
        }



        private Model.RemainingExitTransactions? DefaultOk()
        {
            // Other statuses skip parsing.
            if(IsOk == false)
                return null;

            // Parses RawContent into RemainingExitTransactions on every call.
            return JsonSerializer.Deserialize<Model.RemainingExitTransactions>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.RemainingExitTransactions"/> if the response is 200 OK.
        /// </summary>
        public bool TryOk([NotNullWhen(true)] out Model.RemainingExitTransactions? result)
        {
            // result begins as null.
            result = default;

            try
            {
                result = Ok();
            }
            catch(Exception e)
            {
                // Logs a 200 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
            }

            // True only for a parsed 200 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 400 BadRequest.
        /// </summary>
        public bool IsBadRequest
        {
            // Exact match on 400, the status this operation can return for a rejected filter.
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public Model.BadRequestError? BadRequest()
        {
            // Null unless the status is 400.
            return DefaultBadRequest();
        }



        private Model.BadRequestError? DefaultBadRequest()
        {
            // Skips parsing for other statuses.
            if(IsBadRequest == false)
                return null;

            // Parses the 400 body into BadRequestError.
            return JsonSerializer.Deserialize<Model.BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.BadRequestError"/> if the response is 400 BadRequest.
        /// </summary>
        public bool TryBadRequest([NotNullWhen(true)] out Model.BadRequestError? result)
        {
            // Null by default.
            result = default;

            try
            {
                result = BadRequest();
            }
            catch(Exception e)
            {
                // Logs a 400 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
            }

            // True only for a parsed 400 body.
            return result != null;
        }


        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// </summary>
        public bool IsInternalServerError
        {
            // Exact match on 500.
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public Model.InternalServerError? InternalServerError()
        {
            // Null unless the status is 500.
            return DefaultInternalServerError();
        }



        private Model.InternalServerError? DefaultInternalServerError()
        {
            // Other statuses skip parsing.
            if(IsInternalServerError == false)
                return null;

            // Parses the 500 body into InternalServerError.
            return JsonSerializer.Deserialize<Model.InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// <see cref="Model.InternalServerError"/> if the response is 500 InternalServerError.
        /// </summary>
        public bool TryInternalServerError([NotNullWhen(true)] out Model.InternalServerError? result)
        {
            // Starts as null.
            result = default;

            try
            {
                result = InternalServerError();
            }
            catch(Exception e)
            {
                // Logs a 500 parse failure.
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
            }

            // True only for a parsed 500 body.
            return result != null;
        }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logs remaining-transactions parse failures at error level, with the status code
                // filling the {code} placeholder.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
    }
}
