/*
 * Calls six endpoints under /api/v1/nwc: it adds, lists and removes relays, and it creates, lists
 * and revokes connections. Each call is an async method that checks its argument, builds the URL
 * from the HttpClient base address, attaches a bearer token, sends the request and wraps the
 * reply. Every call reads the body into a string, logs the elapsed time and raises a success
 * event. After a 429 reply it also calls BeginRateLimit on its token. Failures are logged, raised
 * as error events and rethrown, and the OrDefault variants turn them into null. A nested wrapper
 * for each call exposes status flags and typed parsing of the saved body.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Http;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class NwcApi : INwcApi, IApi
    {
        /// <summary>
        /// Serializer options shared by the whole client. They serialize each JSON request body and
        /// are passed to every response wrapper built here.
        /// </summary>
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// An instance of ILogger
        /// </summary>
        public ILogger<NwcApi> Logger { get; }

        /// <summary>
        /// The <see cref="HttpClient"/> to use when making requests.
        /// </summary>
        /// <remarks>
        /// Explicative comment, telling developers they should cache this instance and 
        /// reuse it for multiple requests with various options affecting the final 
        /// <see cref="HttpRequestMessage"/>.
        /// </remarks>
        public HttpClient HttpClient { get; }
        /// <summary>
        /// Provides the API events.
        /// </summary>
        public NwcApiEvents Events { get; }
        /// <summary>
        /// Used on every call. Each method awaits GetAsync before sending and applies the returned
        /// token to that request. If the reply is 429, the method calls BeginRateLimit on that same
        /// token.
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }

        /// <summary>
        /// Creates the API client
        /// </summary>
        /// <param name="httpClient">An instance of HttpClient</param>
        /// <param name="jsonSerializerOptionsProvider">An instance of JsonSerializerOptionsProvider</param>
        /// <param name="nwcApiEvents">Events created for this instance of NwcApi</param>
        public NwcApi(
            ILogger<NwcApi> logger,
            HttpClient httpClient,
            JsonSerializerOptionsProvider jsonSerializerOptionsProvider,
            NwcApiEvents nwcApiEvents,
            TokenProvider<BearerToken> bearerTokenProvider
        )
        {
            // The provider's Options value is read once here and stored. Later calls use this
            // stored value and do not read the provider again.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            // None of the injected dependencies is checked for null here. A null dependency shows
            // up as an exception the first time a call uses it, inside that call's try block.
            Logger = logger;
            HttpClient = httpClient;
            Events = nwcApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        /// <summary>
        /// Partial hook that runs after ValidateAddRelay and before the URL and body are built, so
        /// an implementation can adjust the request object before it is serialized. With no
        /// implementing declaration, the call has no effect.
        /// </summary>
        partial void FormatAddRelay(NwcRelayRequest nwcRelayRequest);

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        private void ValidateAddRelay(NwcRelayRequest nwcRelayRequest)
        {
            // Only a null request is rejected here. Any non-null object passes unchanged and is
            // serialized as it stands.
            if (nwcRelayRequest == null)
                throw new ArgumentNullException(nameof(nwcRelayRequest));
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterAddRelayDefaultImplementation(IAddRelayApiResponse apiResponseLocalVar, NwcRelayRequest nwcRelayRequest)
        {
            
            // Logs the elapsed seconds (DownloadedAt minus RequestedAt) left-aligned in a
            // nine-character column, followed by the status code and the wrapper's Path. For
            // example, a 200 reply 0.25 seconds after sending prints "0.25" padded with five
            // spaces, then " | OK | " and the path.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Processes the server error
        /// </summary>
        private void OnErrorAddRelayDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, NwcRelayRequest nwcRelayRequest)
        {
            
            // Logs the exception under the ApiRequestFailed event id. It runs in AddRelayAsync's
            // catch block, before the error event is raised and the exception is rethrown.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IAddRelayApiResponse?> AddRelayOrDefaultAsync(NwcRelayRequest nwcRelayRequest, CancellationToken cancellationToken = default)
        {
            // Non-throwing variant: any exception from AddRelayAsync becomes a null result. This
            // includes an ArgumentNullException for a null request, a cancellation, a token
            // provider failure and a transport error. By the time this catch runs, the failure has
            // already been logged and raised through Events.ExecuteOnErrorAddRelay.
            try
            {
                return await AddRelayAsync(nwcRelayRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Null means no reply was wrapped. AddRelayAsync does not turn an error status
                // such as 404 or 500 into an exception, so such a reply still arrives as a wrapper
                // whose flags the caller must check.
                return null;
            }
        }
        /// <summary>
        /// Add a new relay
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task"/> of IAddRelayApiResponse</returns>
        public async Task<IAddRelayApiResponse> AddRelayAsync(NwcRelayRequest nwcRelayRequest, CancellationToken cancellationToken = default)
        {
            // Declared before the try so the catch can pass its Path to the error hook. If the
            // failure comes before the path is assigned, as with a null request, that value is not
            // the endpoint path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
            // Validation sits inside the try, so a null request is logged and raised as an error
            // event before the ArgumentNullException reaches the caller.
            ValidateAddRelay(nwcRelayRequest);

            // The hook runs only once the request is known to be non-null, and before anything is
            // serialized, so changes it makes are reflected in the body.
            FormatAddRelay(nwcRelayRequest);

            // The request message is disposed when this block exits, which is after the wrapper
            // that references it has been created and returned.
            using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
            {
                // Only scheme, host, port and path are copied from BaseAddress, so a query string
                // on the base address is dropped. A null BaseAddress throws a
                // NullReferenceException here, and a relative one throws when Host is read; the
                // catch below logs and rethrows either.
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                            ? "/api/v1/nwc/relays"
                                            : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/nwc/relays";

                // A FileParameter body is streamed as is; anything else is serialized to JSON with
                // the shared options. StringContent starts with a text/plain content type, which
                // the Content-Type step below replaces.
                httpRequestMessageLocalVar.Content = ((nwcRelayRequest as object) is FileParameter fileparam
                    ? new StreamContent(fileparam.Content)
                    : new StringContent(JsonSerializer.Serialize(nwcRelayRequest, _jsonSerializerOptions)));

                // Collects every token applied to this request so that a 429 reply can start rate
                // limiting on each of them. This call adds a single bearer token.
                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
                // UriBuilder.Uri reflects the parts set so far, so the path must be final before
                // this assignment.
                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                // The token is fetched per request and receives the cancellation token. An
                // exception from the provider is handled by the catch below like any other
                // failure, so no request is sent.
                BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);

                // The request is passed to the token's UseInHeader after the URI and content exist
                // and before the Content-Type and Accept headers are added.
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                // Replaces StringContent's default text/plain type with the type ClientUtils picks
                // from the list. If ClientUtils returns null, the existing header is kept. The new
                // MediaTypeHeaderValue carries no charset parameter.
                string contentType = ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
                if (contentType != null && httpRequestMessageLocalVar.Content != null)
                    httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);

                // Adds each Accept value ClientUtils derives from the list, declaring JSON as the
                // expected reply format.
                foreach (var _contentType in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    httpRequestMessageLocalVar.Headers.Accept.Add(_contentType);

                // POST is what separates this call from ListRelaysAsync, which sends GET to the
                // same path.
                httpRequestMessageLocalVar.Method = HttpMethod.Post;

                // Taken in UTC after the token and headers are ready, so the logged duration
                // leaves out token retrieval and covers the exchange from here on.
                DateTime requestedAtLocalVar = DateTime.UtcNow;

                // SendAsync returns normally for any HTTP status, including 4xx and 5xx. Only
                // transport errors, timeouts and cancellation throw into the catch below. The
                // response is disposed when this block exits.
                using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    int statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;

                    // The whole body is read into a string while the response is still open, so
                    // the wrapper is built from saved text rather than from the live stream. The
                    // cancellation token also covers this read.
                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    // The wrapper receives the endpoint path string and the send time, together
                    // with the logger and serializer options it needs to log and deserialize
                    // later.
                    AddRelayApiResponse apiResponseLocalVar = new AddRelayApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/nwc/relays", requestedAtLocalVar, _jsonSerializerOptions);

                    // The completion line is logged before subscribers are notified, so it is
                    // written even if an event handler then throws.
                    AfterAddRelayDefaultImplementation(apiResponseLocalVar, nwcRelayRequest);

                    // Subscribers see every wrapped reply, whatever its status. Because this runs
                    // inside the try, an exception from a handler is logged and raised as an error
                    // event, and the reply is not returned.
                    Events.ExecuteOnAddRelay(apiResponseLocalVar);

                    // A 429 reply does not throw. It triggers BeginRateLimit on each token used
                    // for this request and is then returned like any other reply.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            tokenBase.BeginRateLimit();
                    }

                    // The wrapper is returned whatever its status. The caller uses IsOk,
                    // IsBadRequest and the other flags to decide how to read it.
                    return apiResponseLocalVar;
                }
            }
            }
            catch (Exception e)
            {
                // The error hook receives the path string and whatever path the builder held when
                // the failure happened.
                OnErrorAddRelayDefaultImplementation(e, "/api/v1/nwc/relays", uriBuilderLocalVar.Path, nwcRelayRequest);
                // Error subscribers are notified after logging and before the rethrow.
                Events.ExecuteOnErrorAddRelay(e);
                // The bare throw keeps the original stack trace. AddRelayAsync therefore either
                // returns a new wrapper or throws, and never returns null; only
                // AddRelayOrDefaultAsync returns null.
                throw;
            }
        }

        /// <summary>
        /// Partial hook for the connection request, run after the null check and before
        /// serialization, so an implementing declaration can change what is sent. Without one, the
        /// call has no effect.
        /// </summary>
        partial void FormatCreateConnection(NwcConnectionRequest nwcConnectionRequest);

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        private void ValidateCreateConnection(NwcConnectionRequest nwcConnectionRequest)
        {
            // The connection request is only checked for null; its contents are serialized
            // unchanged.
            if (nwcConnectionRequest == null)
                throw new ArgumentNullException(nameof(nwcConnectionRequest));
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterCreateConnectionDefaultImplementation(ICreateConnectionApiResponse apiResponseLocalVar, NwcConnectionRequest nwcConnectionRequest)
        {
            
            // Writes the same timing line as the other calls. For example, a 400 reply 1.5 seconds
            // after sending prints "1.5" padded to nine characters, then " | BadRequest | " and
            // the wrapper's Path.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Processes the server error
        /// </summary>
        private void OnErrorCreateConnectionDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, NwcConnectionRequest nwcConnectionRequest)
        {
            
            // Called from CreateConnectionAsync's catch block. The exception may come from
            // validation, token retrieval, sending, reading the body or an event handler.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<ICreateConnectionApiResponse?> CreateConnectionOrDefaultAsync(NwcConnectionRequest nwcConnectionRequest, CancellationToken cancellationToken = default)
        {
            // Null-on-failure wrapper around CreateConnectionAsync. A 400 or 422 reply still comes
            // back as a wrapper. Exceptions such as a null request or a dropped connection yield
            // null after being logged and raised as error events.
            try
            {
                return await CreateConnectionAsync(nwcConnectionRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Create a new NWC connection
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task"/> of ICreateConnectionApiResponse</returns>
        public async Task<ICreateConnectionApiResponse> CreateConnectionAsync(NwcConnectionRequest nwcConnectionRequest, CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
            // A null connection request throws here. It is logged and raised through
            // ExecuteOnErrorCreateConnection before the rethrow.
            ValidateCreateConnection(nwcConnectionRequest);

            // The hook sees the same object that is serialized a few lines below.
            FormatCreateConnection(nwcConnectionRequest);

            using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
            {
                // BaseAddress must be an absolute URI. A relative or null one throws here, inside
                // the try, before any request is sent.
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                // Trailing slashes on the base path are trimmed before appending. For example, a
                // base path of "/api/" produces "/api/api/v1/nwc/connections".
                uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                            ? "/api/v1/nwc/connections"
                                            : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/nwc/connections";

                // The connection request is serialized with the shared options unless it is a
                // FileParameter, in which case its stream is sent directly.
                httpRequestMessageLocalVar.Content = ((nwcConnectionRequest as object) is FileParameter fileparam
                    ? new StreamContent(fileparam.Content)
                    : new StringContent(JsonSerializer.Serialize(nwcConnectionRequest, _jsonSerializerOptions)));

                // Holds the tokens applied to this request; here it holds exactly one, which is
                // the one rate-limited after a 429.
                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                // A new GetAsync call for each request; nothing is cached between calls in this
                // class.
                BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);

                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                // The JSON content type replaces StringContent's default text/plain, but only when
                // ClientUtils returns a value and content exists.
                string contentType = ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
                if (contentType != null && httpRequestMessageLocalVar.Content != null)
                    httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);

                foreach (var _contentType in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    httpRequestMessageLocalVar.Headers.Accept.Add(_contentType);

                // Same path as ListConnectionsAsync: POST here creates a connection, while GET
                // there lists them.
                httpRequestMessageLocalVar.Method = HttpMethod.Post;

                DateTime requestedAtLocalVar = DateTime.UtcNow;

                // Any HTTP status comes back as a response. Only transport-level failures and
                // cancellation throw into the catch below.
                using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    int statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;

                    // The body is stored as a string before disposal, so the wrapper's Ok,
                    // BadRequest and other parsers can read it after this method returns.
                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    // The wrapper keeps the path string, the send time and the serializer options
                    // used for the request body.
                    CreateConnectionApiResponse apiResponseLocalVar = new CreateConnectionApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/nwc/connections", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterCreateConnectionDefaultImplementation(apiResponseLocalVar, nwcConnectionRequest);

                    // Raised after logging and before the rate-limit check. A throwing handler
                    // sends control to the catch block instead of returning the reply.
                    Events.ExecuteOnCreateConnection(apiResponseLocalVar);

                    // For a 429 reply, only the token used for this request is rate-limited; the
                    // reply is still returned.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            tokenBase.BeginRateLimit();
                    }

                    // Returned for any status, including 422, which the wrapper reports through
                    // IsUnprocessableContent.
                    return apiResponseLocalVar;
                }
            }
            }
            catch (Exception e)
            {
                // Logs the exception with the path string and the built path.
                OnErrorCreateConnectionDefaultImplementation(e, "/api/v1/nwc/connections", uriBuilderLocalVar.Path, nwcConnectionRequest);
                // Error subscribers run before the exception propagates to the caller.
                Events.ExecuteOnErrorCreateConnection(e);
                // Rethrows unchanged; CreateConnectionOrDefaultAsync is the variant that converts
                // this into null.
                throw;
            }
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterListConnectionsDefaultImplementation(IListConnectionsApiResponse apiResponseLocalVar)
        {
            
            // Logs elapsed seconds, status and path for the listing call, in the same
            // nine-character column as the other calls.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Processes the server error
        /// </summary>
        private void OnErrorListConnectionsDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            
            // Runs for any exception in ListConnectionsAsync, from URL building through event
            // handlers, before the error event and the rethrow.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IListConnectionsApiResponse?> ListConnectionsOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            // There is no argument to validate, so a null result here comes from URL building,
            // token retrieval, transport, reading the body or a handler exception.
            try
            {
                return await ListConnectionsAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// List all connections
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task"/> of IListConnectionsApiResponse</returns>
        public async Task<IListConnectionsApiResponse> ListConnectionsAsync(CancellationToken cancellationToken = default)
        {
            // With no validation or hook step, the builder is set up inside the try's first block
            // and is kept outside the try only for the catch.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
            // The listing request has no body; only the URI, token, Accept header and method are
            // set.
            using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                // Same path as CreateConnectionAsync; only the HTTP method differs.
                uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                            ? "/api/v1/nwc/connections"
                                            : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/nwc/connections";

                // Tokens used by this request, kept so that a 429 reply can start rate limiting on
                // each of them.
                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                // Fetched for each call. A provider exception skips sending and goes to the catch
                // below.
                BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);

                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                // There is no body, so no Content-Type is set; only the Accept values for JSON are
                // added.
                foreach (var _contentType in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    httpRequestMessageLocalVar.Headers.Accept.Add(_contentType);

                // GET reads the list; the same path with POST creates a connection.
                httpRequestMessageLocalVar.Method = HttpMethod.Get;

                DateTime requestedAtLocalVar = DateTime.UtcNow;

                // SendAsync does not throw on error statuses, so a 404 or 500 reaches the wrapper
                // like a 200.
                using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    int statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;

                    // An empty body is read as an empty string, which would fail JSON parsing
                    // later and be caught by the wrapper's Try methods.
                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    // The wrapper gets the listing path and the time captured before sending.
                    ListConnectionsApiResponse apiResponseLocalVar = new ListConnectionsApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/nwc/connections", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterListConnectionsDefaultImplementation(apiResponseLocalVar);

                    // Subscribers are notified of every listing reply after it has been logged.
                    Events.ExecuteOnListConnections(apiResponseLocalVar);

                    // 429 marks each token used here with BeginRateLimit and does not throw.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            tokenBase.BeginRateLimit();
                    }

                    // The caller inspects IsOk, IsNotFound or IsInternalServerError on the
                    // returned wrapper.
                    return apiResponseLocalVar;
                }
            }
            }
            catch (Exception e)
            {
                // Passes the path string and the built path to the error hook.
                OnErrorListConnectionsDefaultImplementation(e, "/api/v1/nwc/connections", uriBuilderLocalVar.Path);
                // Raised before the rethrow, so subscribers hear of the failure even though the
                // caller also receives the exception.
                Events.ExecuteOnErrorListConnections(e);
                // Rethrows with the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterListRelaysDefaultImplementation(IListRelaysApiResponse apiResponseLocalVar)
        {
            
            // Timing line for the relay listing: elapsed seconds in a nine-character left-aligned
            // column, then status and path.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Processes the server error
        /// </summary>
        private void OnErrorListRelaysDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            
            // Logs the exception that ended ListRelaysAsync, before its error event is raised.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IListRelaysApiResponse?> ListRelaysOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            // Returns null for any exception from ListRelaysAsync. Error statuses are not
            // exceptions and still return a wrapper.
            try
            {
                return await ListRelaysAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// List configured relays
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task"/> of IListRelaysApiResponse</returns>
        public async Task<IListRelaysApiResponse> ListRelaysAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
            // No validation or formatting step exists for this call; the request is built straight
            // away.
            using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                // Same relays path as AddRelayAsync; GET here lists and POST there adds.
                uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                            ? "/api/v1/nwc/relays"
                                            : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/nwc/relays";

                // Holds the single bearer token, so a 429 reply can call BeginRateLimit on it.
                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                // Token fetched for each call, with the caller's cancellation token.
                BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);

                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                // Only Accept headers are needed, because a GET request here carries no body.
                foreach (var _contentType in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    httpRequestMessageLocalVar.Headers.Accept.Add(_contentType);

                // GET sets this request apart from AddRelayAsync on the same path.
                httpRequestMessageLocalVar.Method = HttpMethod.Get;

                DateTime requestedAtLocalVar = DateTime.UtcNow;

                // Transport failures, timeouts and cancellation throw to the catch; any HTTP
                // status returns normally.
                using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    int statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;

                    // The body is captured as text before the response is disposed at the end of
                    // this block.
                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    // The relay list wrapper parses a 200 body as NwcRelaysResponse, the same type
                    // AddRelay and RemoveRelay return on success.
                    ListRelaysApiResponse apiResponseLocalVar = new ListRelaysApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/nwc/relays", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterListRelaysDefaultImplementation(apiResponseLocalVar);

                    // Handlers run after the log line; an exception from one is treated as a
                    // failed call.
                    Events.ExecuteOnListRelays(apiResponseLocalVar);

                    // 429 starts rate limiting on the token used here, and the reply is still
                    // returned.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            tokenBase.BeginRateLimit();
                    }

                    // Returned for any status; the wrapper's flags tell the caller which parser
                    // applies.
                    return apiResponseLocalVar;
                }
            }
            }
            catch (Exception e)
            {
                // Logs the exception with the path string and the builder's path.
                OnErrorListRelaysDefaultImplementation(e, "/api/v1/nwc/relays", uriBuilderLocalVar.Path);
                // Error subscribers are notified before the rethrow.
                Events.ExecuteOnErrorListRelays(e);
                // Rethrows unchanged; ListRelaysOrDefaultAsync converts it into null.
                throw;
            }
        }

        /// <summary>
        /// Hook that receives the relay string after the null check. Because the string is passed
        /// by value, an implementation cannot change the value placed into the URL.
        /// </summary>
        partial void FormatRemoveRelay(string relay);

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        private void ValidateRemoveRelay(string relay)
        {
            // Only null is rejected. An empty string passes this check, and the substitution then
            // leaves the path ending in "/relays/".
            if (relay == null)
                throw new ArgumentNullException(nameof(relay));
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterRemoveRelayDefaultImplementation(IRemoveRelayApiResponse apiResponseLocalVar, string relay)
        {
            
            // The wrapper for this call was given the template path containing "{relay}", so the
            // logged path does not name the relay that was removed.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Processes the server error
        /// </summary>
        private void OnErrorRemoveRelayDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string relay)
        {
            
            // Logs removal failures, including an ArgumentNullException raised for a null relay.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IRemoveRelayApiResponse?> RemoveRelayOrDefaultAsync(string relay, CancellationToken cancellationToken = default)
        {
            // Null-on-failure form of RemoveRelayAsync. A 404 for an unknown relay still returns a
            // wrapper rather than null.
            try
            {
                return await RemoveRelayAsync(relay, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Remove a relay
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task"/> of IRemoveRelayApiResponse</returns>
        public async Task<IRemoveRelayApiResponse> RemoveRelayAsync(string relay, CancellationToken cancellationToken = default)
        {
            // Kept outside the try so the catch can report the path as far as it was built.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
            // A null relay is rejected here, inside the try, so it is logged and raised as an
            // error event before it propagates.
            ValidateRemoveRelay(relay);

            // Runs before the relay is escaped into the path.
            FormatRemoveRelay(relay);

            using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
            {
                // The base address supplies scheme, host and port; a missing or relative base
                // address throws here.
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                // Assigning the template through UriBuilder.Path percent-encodes its braces, so
                // "{relay}" is stored as "%7Brelay%7D". That encoded form is what the next line
                // searches for.
                uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                            ? "/api/v1/nwc/relays/{relay}"
                                            : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/nwc/relays/{relay}";
                // Swaps the encoded placeholder for the escaped relay value. EscapeDataString
                // percent-encodes reserved characters such as "/" and ":" before they enter the
                // path. For example, a relay of "r1" gives "/api/v1/nwc/relays/r1".
                uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Brelay%7D", Uri.EscapeDataString(relay.ToString()));

                // Tokens applied to this request, kept for rate limiting after a 429.
                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
                // Read only after the substitution, so the request targets the concrete relay and
                // not the placeholder.
                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                // Bearer token fetched for this removal; a provider failure prevents the DELETE
                // from being sent.
                BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);

                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                // Accept values only, because the DELETE carries no body.
                foreach (var _contentType in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    httpRequestMessageLocalVar.Headers.Accept.Add(_contentType);

                // DELETE on the per-relay path.
                httpRequestMessageLocalVar.Method = HttpMethod.Delete;

                // Send time in UTC, later used with DownloadedAt for the logged duration.
                DateTime requestedAtLocalVar = DateTime.UtcNow;

                // Error statuses return normally here; only transport failures and cancellation
                // throw.
                using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    int statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;

                    // The reply body is saved as a string before the response is disposed.
                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    // Passes the template path, not the substituted one, to the wrapper.
                    RemoveRelayApiResponse apiResponseLocalVar = new RemoveRelayApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/nwc/relays/{relay}", requestedAtLocalVar, _jsonSerializerOptions);

                    // Logs timing and status before event subscribers run.
                    AfterRemoveRelayDefaultImplementation(apiResponseLocalVar, relay);

                    // Raised for every wrapped removal reply, successful or not.
                    Events.ExecuteOnRemoveRelay(apiResponseLocalVar);

                    // A 429 calls BeginRateLimit on the token used here and still returns the
                    // reply.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            tokenBase.BeginRateLimit();
                    }

                    // On 200 the wrapper parses the body as NwcRelaysResponse; on 404 or 500 it
                    // parses the matching error type.
                    return apiResponseLocalVar;
                }
            }
            }
            catch (Exception e)
            {
                OnErrorRemoveRelayDefaultImplementation(e, "/api/v1/nwc/relays/{relay}", uriBuilderLocalVar.Path, relay);
                // Error subscribers are notified before the rethrow.
                Events.ExecuteOnErrorRemoveRelay(e);
                // Rethrows; RemoveRelayOrDefaultAsync is the form that returns null.
                throw;
            }
        }

        /// <summary>
        /// Receives the client key after its null check. Because the string is passed by value, an
        /// implementation cannot change the key used in the URL.
        /// </summary>
        partial void FormatRevokeConnection(string clientPubkey);

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        private void ValidateRevokeConnection(string clientPubkey)
        {
            // Null is rejected; an empty key passes and leaves the path ending in "/connections/".
            if (clientPubkey == null)
                throw new ArgumentNullException(nameof(clientPubkey));
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterRevokeConnectionDefaultImplementation(IRevokeConnectionApiResponse apiResponseLocalVar, string clientPubkey)
        {
            
            // The wrapper was given the template path with "{client_pubkey}", so the log line
            // shows the template and not the revoked key.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Processes the server error
        /// </summary>
        private void OnErrorRevokeConnectionDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string clientPubkey)
        {
            
            // Logs revocation failures with the exception, before the error event and rethrow.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IRevokeConnectionApiResponse?> RevokeConnectionOrDefaultAsync(string clientPubkey, CancellationToken cancellationToken = default)
        {
            // Any exception from RevokeConnectionAsync becomes null here, after being logged and
            // raised as an error event.
            try
            {
                return await RevokeConnectionAsync(clientPubkey, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Revoke/deactivate an NWC connection
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task"/> of IRevokeConnectionApiResponse</returns>
        public async Task<IRevokeConnectionApiResponse> RevokeConnectionAsync(string clientPubkey, CancellationToken cancellationToken = default)
        {
            // Kept outside the try so the catch can read its Path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
            // A null key throws inside the try and is therefore logged before reaching the caller.
            ValidateRevokeConnection(clientPubkey);

            // Runs before the key is escaped into the URL.
            FormatRevokeConnection(clientPubkey);

            using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
            {
                // Scheme, host and port come from BaseAddress, which must be set and absolute.
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                // The Path setter percent-encodes the braces of "{client_pubkey}" but not the
                // underscore, producing the "%7Bclient_pubkey%7D" that the next line replaces.
                uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                            ? "/api/v1/nwc/connections/{client_pubkey}"
                                            : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/nwc/connections/{client_pubkey}";
                // Inserts the escaped key. For example, a key of "abc123" gives
                // "/api/v1/nwc/connections/abc123", and characters such as "/" are percent-encoded
                // first.
                uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bclient_pubkey%7D", Uri.EscapeDataString(clientPubkey.ToString()));

                // Tokens used for this request, rate-limited together after a 429.
                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
                // Set after substitution so the DELETE targets the concrete connection.
                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                // Token fetched for each revocation; if the provider throws, nothing is sent.
                BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);

                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                // Only Accept headers, because no body accompanies the DELETE.
                foreach (var _contentType in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    httpRequestMessageLocalVar.Headers.Accept.Add(_contentType);

                // DELETE on the per-connection path revokes it.
                httpRequestMessageLocalVar.Method = HttpMethod.Delete;

                // Start time for the logged duration, taken in UTC.
                DateTime requestedAtLocalVar = DateTime.UtcNow;

                // The response is disposed when this block ends, after the wrapper has been built
                // from its saved body.
                using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    int statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;

                    // Read fully into a string so the wrapper no longer depends on the response
                    // stream.
                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    // The wrapper stores the template path and the send time.
                    RevokeConnectionApiResponse apiResponseLocalVar = new RevokeConnectionApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/nwc/connections/{client_pubkey}", requestedAtLocalVar, _jsonSerializerOptions);

                    // Logs before notifying subscribers, so the line appears even if a handler
                    // throws.
                    AfterRevokeConnectionDefaultImplementation(apiResponseLocalVar, clientPubkey);

                    // Every wrapped revocation reply reaches the event subscribers.
                    Events.ExecuteOnRevokeConnection(apiResponseLocalVar);

                    // 429 starts rate limiting on each token used, without throwing.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            tokenBase.BeginRateLimit();
                    }

                    // For a 200 reply the caller checks IsOk; this wrapper offers typed bodies
                    // only for 404 and 500.
                    return apiResponseLocalVar;
                }
            }
            }
            catch (Exception e)
            {
                // Logs the failure with the path string and the builder's current path.
                OnErrorRevokeConnectionDefaultImplementation(e, "/api/v1/nwc/connections/{client_pubkey}", uriBuilderLocalVar.Path, clientPubkey);
                // Error subscribers run before the exception leaves the method.
                Events.ExecuteOnErrorRevokeConnection(e);
                // Rethrows; RevokeConnectionOrDefaultAsync turns this into null.
                throw;
            }
        }

        /// <summary>
        /// A Response Wrapper for (addRelay)
        /// </summary>
        public partial class AddRelayApiResponse : ApiResponse, IAddRelayApiResponse
        {
            /// <summary>
            /// An instance of ILogger
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<NwcApi> Logger { get; }

            /// <summary>
            /// Creates the response wrapper from the raw content
            /// </summary>
            public AddRelayApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Keeps the logger for deserialization errors; the base constructor receives the
                // request, response, body text, path, send time and options.
                Logger = logger;
            }

            /// <summary>
            /// Creates the response wrapper from a content stream
            /// </summary>
            public AddRelayApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based constructor; AddRelayAsync uses the string-based one above.
                Logger = logger;
            }
            /// <summary>
            /// Returns true if OK
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the data if IsOk is true otherwise null
            /// </summary>
            public NwcRelaysResponse Ok()
            {
                // Returns null for any status other than 200, and otherwise the parsed body.
                // Malformed JSON throws out of this method; TryOk is the form that catches and
                // logs it.
                return DefaultOk();
            }
            /// <summary>
            /// Parsing is gated on the status, so an error body is never read as a relay list.
            /// </summary>
            private NwcRelaysResponse? DefaultOk()
            {
                if (!IsOk)
                    return null;

                // Deserializes the saved body with the wrapper's options. A body of JSON null
                // yields null rather than an exception.
                return JsonSerializer.Deserialize<NwcRelaysResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsOk is not true
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out NwcRelaysResponse? result)
            {
                // Cleared first so a caught exception leaves the out value null.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // A parse failure is logged with the status it was parsed for, then swallowed.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                // False in three cases: the status is not 200, the body is JSON null, or parsing
                // threw. Only the last case is logged.
                return result != null;
            }


            /// <summary>
            /// Returns true if BadRequest
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Returns the data if IsBadRequest is true otherwise null
            /// </summary>
            public BadRequestError BadRequest()
            {
                // Parses a 400 body as BadRequestError; for any other status it returns null
                // without reading the body.
                return DefaultBadRequest();
            }
            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;

                // Same saved text and options as Ok, read here as the 400 error shape.
                return JsonSerializer.Deserialize<BadRequestError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsBadRequest is not true
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    // Logs with BadRequest as the code, so the log shows which parser failed.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.BadRequest);
                }

                // True only when the status is 400 and the body parsed to a non-null
                // BadRequestError.
                return result != null;
            }


            /// <summary>
            /// Returns true if NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the data if IsNotFound is true otherwise null
            /// </summary>
            public NotFoundError NotFound()
            {
                // Returns a parsed NotFoundError for 404 replies and null otherwise; parse errors
                // propagate.
                return DefaultNotFound();
            }
            private NotFoundError? DefaultNotFound()
            {
                if (!IsNotFound)
                    return null;

                // Reads the saved body as the 404 error shape.
                return JsonSerializer.Deserialize<NotFoundError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsNotFound is not true
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError? result)
            {
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // A malformed 404 body is logged under ApiDeserializationFailed and the method
                    // reports false.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.NotFound);
                }

                // False when the status is not 404, the body is JSON null, or parsing failed.
                return result != null;
            }


            /// <summary>
            /// Returns true if InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the data if IsInternalServerError is true otherwise null
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Returns a parsed InternalServerError for a 500 reply and null for any other
                // status.
                return DefaultInternalServerError();
            }
            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Deserializes the saved body as the 500 error shape.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsInternalServerError is not true
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logs a failed 500 parse with its status code and swallows the exception.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // True only for a 500 reply whose body parsed to a non-null value.
                return result != null;
            }


            /// <summary>
            /// Shared by this wrapper's Try methods; the code argument fills the {code}
            /// placeholder, for example "NotFound".
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // Logged under ApiDeserializationFailed, separate from the request-level events
                // used in the API methods above.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// A Response Wrapper for (createConnection)
        /// </summary>
        public partial class CreateConnectionApiResponse : ApiResponse, ICreateConnectionApiResponse
        {
            /// <summary>
            /// An instance of ILogger
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<NwcApi> Logger { get; }

            /// <summary>
            /// Creates the response wrapper from the raw content
            /// </summary>
            public CreateConnectionApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Stores the logger for this wrapper's deserialization errors.
                Logger = logger;
            }

            /// <summary>
            /// Creates the response wrapper from a content stream
            /// </summary>
            public CreateConnectionApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based constructor, parallel to the string-based one used by
                // CreateConnectionAsync.
                Logger = logger;
            }
            /// <summary>
            /// Returns true if OK
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the data if IsOk is true otherwise null
            /// </summary>
            public NwcConnectionResponse Ok()
            {
                // Gives the parsed NwcConnectionResponse for a 200 reply and null for other
                // statuses; malformed JSON throws.
                return DefaultOk();
            }
            /// <summary>
            /// Status-gated, so a 4xx or 5xx body is never parsed as a connection.
            /// </summary>
            private NwcConnectionResponse? DefaultOk()
            {
                if (!IsOk)
                    return null;

                // Reads the saved body as a connection response with the wrapper's options.
                return JsonSerializer.Deserialize<NwcConnectionResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsOk is not true
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out NwcConnectionResponse? result)
            {
                // Starts null so the out value stays null if parsing throws.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // Logs a failed 200 parse and continues to the false result.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                // True only for a 200 reply with a non-null parsed connection.
                return result != null;
            }


            /// <summary>
            /// Returns true if BadRequest
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Returns the data if IsBadRequest is true otherwise null
            /// </summary>
            public BadRequestError BadRequest()
            {
                // Returns the parsed 400 error body, or null when the status is anything else.
                return DefaultBadRequest();
            }
            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;

                // Deserializes the saved 400 body.
                return JsonSerializer.Deserialize<BadRequestError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsBadRequest is not true
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    // Logs parse failures of a 400 body with the BadRequest code.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.BadRequest);
                }

                // True only for 400 replies that parse to a non-null error.
                return result != null;
            }


            /// <summary>
            /// Returns true if NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the data if IsNotFound is true otherwise null
            /// </summary>
            public NotFoundError NotFound()
            {
                // Returns the parsed 404 error, or null for other statuses.
                return DefaultNotFound();
            }
            private NotFoundError? DefaultNotFound()
            {
                if (!IsNotFound)
                    return null;

                // Reads the saved body as NotFoundError.
                return JsonSerializer.Deserialize<NotFoundError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsNotFound is not true
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError? result)
            {
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // A malformed 404 body is logged and treated as no result.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.NotFound);
                }

                // False unless the status is 404 and parsing produced a value.
                return result != null;
            }


            /// <summary>
            /// Returns true if UnprocessableContent
            /// </summary>
            public bool IsUnprocessableContent => HttpStatusCode.UnprocessableEntity == StatusCode;

            /// <summary>
            /// Returns true if InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the data if IsInternalServerError is true otherwise null
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Unlike the 422 flag above, which has no typed body accessor, a 500 reply is
                // parsed as InternalServerError here; other statuses give null.
                return DefaultInternalServerError();
            }
            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Deserializes the saved 500 body.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsInternalServerError is not true
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logs a failed 500 parse under the InternalServerError code.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // True only for a 500 reply that parsed to a non-null error.
                return result != null;
            }


            /// <summary>
            /// Used by every Try method in this wrapper; the HTTP status fills the {code}
            /// placeholder.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // Writes the exception with the ApiDeserializationFailed event id.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// A Response Wrapper for (listConnections)
        /// </summary>
        public partial class ListConnectionsApiResponse : ApiResponse, IListConnectionsApiResponse
        {
            /// <summary>
            /// An instance of ILogger
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<NwcApi> Logger { get; }

            /// <summary>
            /// Creates the response wrapper from the raw content
            /// </summary>
            public ListConnectionsApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Stores the logger for deserialization failures of the connection list.
                Logger = logger;
            }

            /// <summary>
            /// Creates the response wrapper from a content stream
            /// </summary>
            public ListConnectionsApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based constructor; ListConnectionsAsync uses the string one.
                Logger = logger;
            }
            /// <summary>
            /// Returns true if OK
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the data if IsOk is true otherwise null
            /// </summary>
            public NwcConnectionListResponse Ok()
            {
                // Parsed list for a 200 reply, null for other statuses; malformed JSON throws.
                return DefaultOk();
            }
            /// <summary>
            /// The status check runs first, so an error body is never parsed as a list.
            /// </summary>
            private NwcConnectionListResponse? DefaultOk()
            {
                if (!IsOk)
                    return null;

                // Deserializes the saved body into NwcConnectionListResponse.
                return JsonSerializer.Deserialize<NwcConnectionListResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsOk is not true
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out NwcConnectionListResponse? result)
            {
                // Initialised to null before trying, so failures leave it unset.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // A failed 200 parse is logged and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                // True only when a 200 body parsed to a non-null list.
                return result != null;
            }


            /// <summary>
            /// Returns true if NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the data if IsNotFound is true otherwise null
            /// </summary>
            public NotFoundError NotFound()
            {
                // Parsed 404 error for a 404 reply, otherwise null.
                return DefaultNotFound();
            }
            private NotFoundError? DefaultNotFound()
            {
                if (!IsNotFound)
                    return null;

                // Reads the saved body as the 404 error shape.
                return JsonSerializer.Deserialize<NotFoundError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsNotFound is not true
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError? result)
            {
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // Logs with the NotFound code and reports failure.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.NotFound);
                }

                // False for other statuses, a JSON null body or a parse error.
                return result != null;
            }


            /// <summary>
            /// Returns true if InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the data if IsInternalServerError is true otherwise null
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Returns the parsed 500 error body, or null for any other status.
                return DefaultInternalServerError();
            }
            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Deserializes the saved 500 body.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsInternalServerError is not true
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logs a malformed 500 body and swallows the exception.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // True only for a 500 reply with a non-null parsed error.
                return result != null;
            }


            /// <summary>
            /// Shared logging for the list wrapper's Try methods, tagged with the status being
            /// parsed.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // Uses the ApiDeserializationFailed event id with the exception attached.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// A Response Wrapper for (listRelays)
        /// </summary>
        public partial class ListRelaysApiResponse : ApiResponse, IListRelaysApiResponse
        {
            /// <summary>
            /// An instance of ILogger
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<NwcApi> Logger { get; }

            /// <summary>
            /// Creates the response wrapper from the raw content
            /// </summary>
            public ListRelaysApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Stores the logger for the relay list wrapper.
                Logger = logger;
            }

            /// <summary>
            /// Creates the response wrapper from a content stream
            /// </summary>
            public ListRelaysApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based constructor counterpart.
                Logger = logger;
            }
            /// <summary>
            /// Returns true if OK
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the data if IsOk is true otherwise null
            /// </summary>
            public NwcRelaysResponse Ok()
            {
                // Returns the parsed relay list for 200 and null for other statuses; malformed
                // JSON throws.
                return DefaultOk();
            }
            /// <summary>
            /// Status-gated so 404 and 500 bodies are not read as relay lists.
            /// </summary>
            private NwcRelaysResponse? DefaultOk()
            {
                if (!IsOk)
                    return null;

                // Deserializes the saved body into NwcRelaysResponse.
                return JsonSerializer.Deserialize<NwcRelaysResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsOk is not true
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out NwcRelaysResponse? result)
            {
                // Null until parsing succeeds.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // Logs a failed 200 parse and falls through to false.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                // True only when a 200 reply parsed to a non-null relay list.
                return result != null;
            }


            /// <summary>
            /// Returns true if NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the data if IsNotFound is true otherwise null
            /// </summary>
            public NotFoundError NotFound()
            {
                // Parsed 404 error, or null when the status differs.
                return DefaultNotFound();
            }
            private NotFoundError? DefaultNotFound()
            {
                if (!IsNotFound)
                    return null;

                // Reads the saved body as NotFoundError.
                return JsonSerializer.Deserialize<NotFoundError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsNotFound is not true
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError? result)
            {
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // A malformed 404 body is logged and yields false.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.NotFound);
                }

                // True only for 404 with a non-null parse.
                return result != null;
            }


            /// <summary>
            /// Returns true if InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the data if IsInternalServerError is true otherwise null
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Parsed 500 error, or null for other statuses.
                return DefaultInternalServerError();
            }
            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Deserializes the saved 500 body.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsInternalServerError is not true
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logs the failed 500 parse with its code.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // True only for a 500 reply that parsed successfully to a value.
                return result != null;
            }


            /// <summary>
            /// Logging helper for this wrapper's Try methods.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // The {code} placeholder receives the HTTP status name, such as
                // "InternalServerError".
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// A Response Wrapper for (removeRelay)
        /// </summary>
        public partial class RemoveRelayApiResponse : ApiResponse, IRemoveRelayApiResponse
        {
            /// <summary>
            /// An instance of ILogger
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<NwcApi> Logger { get; }

            /// <summary>
            /// Creates the response wrapper from the raw content
            /// </summary>
            public RemoveRelayApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Stores the logger for the removal wrapper.
                Logger = logger;
            }

            /// <summary>
            /// Creates the response wrapper from a content stream
            /// </summary>
            public RemoveRelayApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based constructor, parallel to the string one used by RemoveRelayAsync.
                Logger = logger;
            }
            /// <summary>
            /// Returns true if OK
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the data if IsOk is true otherwise null
            /// </summary>
            public NwcRelaysResponse Ok()
            {
                // On 200, the removal reply is parsed as a relay list; other statuses give null,
                // and malformed JSON throws.
                return DefaultOk();
            }
            /// <summary>
            /// The status check keeps error bodies out of the relay list parser.
            /// </summary>
            private NwcRelaysResponse? DefaultOk()
            {
                if (!IsOk)
                    return null;

                // Deserializes the saved body as NwcRelaysResponse.
                return JsonSerializer.Deserialize<NwcRelaysResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsOk is not true
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out NwcRelaysResponse? result)
            {
                // Null until Ok succeeds.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // Logs a failed 200 parse and continues.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                // True only for a 200 reply with a non-null relay list.
                return result != null;
            }


            /// <summary>
            /// Returns true if NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the data if IsNotFound is true otherwise null
            /// </summary>
            public NotFoundError NotFound()
            {
                // Parsed 404 error, for example when the relay is unknown to the server; null for
                // other statuses.
                return DefaultNotFound();
            }
            private NotFoundError? DefaultNotFound()
            {
                if (!IsNotFound)
                    return null;

                // Reads the saved body as the 404 error shape.
                return JsonSerializer.Deserialize<NotFoundError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsNotFound is not true
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError? result)
            {
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // A malformed 404 body is logged and reported as false.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.NotFound);
                }

                // False unless the status is 404 and parsing produced a value.
                return result != null;
            }


            /// <summary>
            /// Returns true if InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the data if IsInternalServerError is true otherwise null
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Parsed 500 error, or null for other statuses.
                return DefaultInternalServerError();
            }
            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Deserializes the saved 500 body.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsInternalServerError is not true
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logs the 500 parse failure under its code.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // True only for a 500 reply with a non-null parsed error.
                return result != null;
            }


            /// <summary>
            /// Shared logging helper for the removal wrapper.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // Writes the exception under ApiDeserializationFailed.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// A Response Wrapper for (revokeConnection)
        /// </summary>
        public partial class RevokeConnectionApiResponse : ApiResponse, IRevokeConnectionApiResponse
        {
            /// <summary>
            /// An instance of ILogger
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<NwcApi> Logger { get; }

            /// <summary>
            /// Creates the response wrapper from the raw content
            /// </summary>
            public RevokeConnectionApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Stores the logger for the revocation wrapper.
                Logger = logger;
            }

            /// <summary>
            /// Creates the response wrapper from a content stream
            /// </summary>
            public RevokeConnectionApiResponse(Microsoft.Extensions.Logging.ILogger<NwcApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
                : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based constructor; RevokeConnectionAsync uses the string one.
                Logger = logger;
            }
            /// <summary>
            /// Returns true if OK
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns true if NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the data if IsNotFound is true otherwise null
            /// </summary>
            public NotFoundError NotFound()
            {
                // This wrapper reports a 200 reply only through IsOk; the first typed body it can
                // parse is the 404 error returned here, with null for other statuses.
                return DefaultNotFound();
            }
            private NotFoundError? DefaultNotFound()
            {
                if (!IsNotFound)
                    return null;

                // Reads the saved body as NotFoundError.
                return JsonSerializer.Deserialize<NotFoundError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsNotFound is not true
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError? result)
            {
                // Null until NotFound returns a value.
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // A malformed 404 body is logged with the NotFound code.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.NotFound);
                }

                // True only for a 404 reply whose body parsed to a non-null error.
                return result != null;
            }


            /// <summary>
            /// Returns true if InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the data if IsInternalServerError is true otherwise null
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Parsed 500 error, or null when the status differs.
                return DefaultInternalServerError();
            }
            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Deserializes the saved 500 body with the wrapper's options.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the data and returns false if IsInternalServerError is not true
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                // Reset first so a caught exception leaves no partial result.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logs the failed 500 parse and swallows the exception.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // False for other statuses, a JSON null body or a parse failure.
                return result != null;
            }


            /// <summary>
            /// Logging helper for the revocation wrapper's Try methods.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // The attached exception and status name identify which parse failed.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

    }
}
