/*
 * Wraps two history endpoints of a REST service: a GET that lists transactions, filtered by
 * optional type and value query parameters, and a POST that sends a metadata body for one
 * transaction id. Each call builds its URI from HttpClient.BaseAddress, attaches a bearer token
 * from the shared provider, sends the request, reads the whole body into a string and wraps it in
 * a nested response object. It then logs the timing, raises the matching success event on the
 * shared HistoryApiEvents and, on status 429, starts a rate limit on the token it used. Failures
 * are logged, raised as error events and rethrown, while the OrDefault variants turn any exception
 * into null. The nested response types deserialize RawContent into a model only when the status
 * code matches the accessor.
 */
using Microsoft.Extensions.Logging;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Web;
using Second.Elnevan.Client;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Holds one success event and one error event per history operation. Only the internal Execute
    /// methods raise them, and with no subscribers the null-conditional invoke does nothing.
    /// Handlers run synchronously inside the API call, before it returns or rethrows.
    /// </summary>
    public class HistoryApiEvents
    {
        /// <summary>
        /// Raised with the wrapped response for every reply that was received, whatever its status
        /// code, so a handler must check the status itself.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnList;
        internal void ExecuteOnList(HistoryApi.ListApiResponse apiResponse) => OnList?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        /// <summary>
        /// Raised for any exception thrown inside ListAsync, including validation errors,
        /// cancellation and exceptions thrown by OnList handlers.
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorList;
        internal void ExecuteOnErrorList(Exception exception) => OnErrorList?.Invoke(this, new ExceptionEventArgs(exception));

        public event EventHandler<ApiResponseEventArgs>? OnUpdateMetadata;
        internal void ExecuteOnUpdateMetadata(HistoryApi.UpdateMetadataApiResponse apiResponse) => OnUpdateMetadata?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorUpdateMetadata;
        internal void ExecuteOnErrorUpdateMetadata(Exception exception) => OnErrorUpdateMetadata?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>
    /// Both request methods follow the same sequence: build the URI, attach the token and headers,
    /// send, wrap the body, log, raise the event, then react to 429. A change to that sequence in
    /// one operation should be mirrored in the other.
    /// </summary>
    public sealed class HistoryApi : IHistoryApi
    {
        /// <summary>
        /// Taken once from the provider in the constructor and handed to every response object,
        /// which deserializes RawContent with it.
        /// </summary>
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// The logger
        /// </summary>
        public ILogger<HistoryApi> Logger { get; }

        /// <summary>
        /// The <see cref="HttpClient"/>.
        /// </summary>
        /// <value>An instance of HttpClient</value>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// Provides all the events you can hook into
        /// </summary>
        public HistoryApiEvents Events { get; }

        /// <summary>
        /// A token provider
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }
        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryApi"/> class
        /// using Dependency Injection.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="httpClient">An instance of HttpClient.</param>
        /// <param name="jsonSerializerOptionsProvider">A configured instance of JsonSerializerOptions.</param>
        /// <param name="historyApiEvents">Events</param>
        /// <param name="bearerTokenProvider">A token provider</param>
        public HistoryApi(ILogger<HistoryApi> logger, HttpClient httpClient, JsonSerializerOptionsProvider jsonSerializerOptionsProvider, HistoryApiEvents historyApiEvents, TokenProvider<BearerToken> bearerTokenProvider)
        {
            // BaseAddress is not checked here. The request methods read it with the null-forgiving
            // operator, so a client without a BaseAddress fails at call time with a
            // NullReferenceException that goes through the error path.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            Logger = logger;
            HttpClient = httpClient;
            Events = historyApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        private void ValidateList(Option<string?> type, Option<string?> value)
        {
            // An unset Option is skipped and adds no query parameter; only an Option explicitly
            // set to null is rejected. The check runs inside ListAsync's try block, so the
            // ArgumentNullException is also logged and raised as an error event before it
            // propagates.
            if (type.IsSet && type.Value == null)
                throw new ArgumentNullException(nameof(type));

            if (value.IsSet && value.Value == null)
                throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Logs the completed request.
        /// </summary>
        private void AfterListDefaultImplementation(IListApiResponse apiResponseLocalVar, Option<string?> type = default, Option<string?> value = default)
        {
            // The first column is the elapsed time in seconds between RequestedAt and
            // DownloadedAt, left-aligned in nine characters, followed by the status code and the
            // path template.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs the failed request.
        /// </summary>
        private void OnErrorListDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<string?> type = default, Option<string?> value = default)
        {
            // Logged at error level under the ApiRequestFailed event id with the exception
            // attached, so its stack trace reaches the log.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Returns a list of transactions.
        /// </summary>
        /// <param name="type">Only return outgoing (&#39;send&#39;) or incoming (&#39;receive&#39;) transactions. If empty, both are returned.</param>
        /// <param name="value">Only return transactions with value &gt;, &lt; or &#x3D; &#x60;value&#x60; satoshis. Mandatory preceding operator for EQ is required. </param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IListApiResponse</returns>
        public async Task<IListApiResponse?> ListOrDefaultAsync(Option<string?> type = default, Option<string?> value = default, CancellationToken cancellationToken = default)
        {
            // Any exception, including a cancellation or a validation failure, becomes a null
            // result. ListAsync has already logged it and raised OnErrorList before rethrowing, so
            // subscribers still see the failure.
            try
            {
                return await ListAsync(type, value, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a list of transactions.
        /// </summary>
        /// <param name="type">Only return outgoing (&#39;send&#39;) or incoming (&#39;receive&#39;) transactions. If empty, both are returned.</param>
        /// <param name="value">Only return transactions with value &gt;, &lt; or &#x3D; &#x60;value&#x60; satoshis. Mandatory preceding operator for EQ is required. </param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IListApiResponse</returns>
        public async Task<IListApiResponse> ListAsync(Option<string?> type = default, Option<string?> value = default, CancellationToken cancellationToken = default)
        {
            // Created before the try block so the catch can pass its Path to the error handler
            // even when the failure happens before the path is built.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
                ValidateList(type, value);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    // Scheme, host and port come from BaseAddress, while path and query are
                    // rebuilt here, so any query string on BaseAddress is not carried over.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    // A base path is kept as a prefix: a BaseAddress whose AbsolutePath is /base/
                    // is trimmed to /base, giving /base/api/v1/history. For a root address only
                    // /api/v1/history is used.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/history" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/history";

                    // Parsing an empty string yields an empty collection whose ToString produces a
                    // URL-encoded query, so characters such as > or < in the value filter are
                    // percent-encoded.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    if (type.IsSet)
                        parseQueryStringLocalVar["type"] = ClientUtils.ParameterToString(type.Value);
                    if (value.IsSet)
                        parseQueryStringLocalVar["value"] = ClientUtils.ParameterToString(value.Value);

                    // With only type set to send the query is type=send. With neither option set
                    // it is empty and the URI carries no query.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    var tokenBaseLocalVars = new List<TokenBase>();

                    // The URI is assigned only after path and query are final, because
                    // UriBuilder.Uri builds a new Uri from the current parts.
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // to determine the Accept header
                    string[] acceptLocalVars = new string[] {
                        "application/json"
                    };

                    // The token is fetched before sending and recorded in the list, so a 429 reply
                    // can put exactly the tokens used by this request into a rate limit.
                    BearerToken accessToken = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(accessToken);
                    accessToken.UseInHeader(httpRequestMessageLocalVar, string.Empty);

                    // Adds one Accept header value for each entry the selector returns for the
                    // single JSON media type.
                    foreach (MediaTypeWithQualityHeaderValue contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(acceptLocalVars))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = HttpMethod.Get;

                    // Taken immediately before SendAsync, so the logged duration starts when the
                    // request is sent.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode httpResponseCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        // The body is read fully into a string while the response message is still
                        // open; the wrapper keeps that string as RawContent. The constant path
                        // template is recorded rather than the URI with its query.
                        var apiResponseLocalVar = new ListApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/history", requestedAtLocalVar, _jsonSerializerOptions);

                        // Logging comes before the event, so the completion entry is written even
                        // if a handler later throws.
                        AfterListDefaultImplementation(apiResponseLocalVar, type, value);

                        // Subscribers run synchronously here. An exception thrown by a handler is
                        // caught below, reported as a failed request through OnErrorList and
                        // rethrown, so the caller gets the exception instead of the response.
                        Events.ExecuteOnList(apiResponseLocalVar);

                        // Handle status code 429
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            // A 429 does not throw. BeginRateLimit is called on each token used
                            // for this request, and the response is still returned.
                            foreach (var tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        // Any other status, including 4xx and 5xx, comes back as a normal response
                        // for the caller to inspect through the Is and Try members.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception e)
            {
                 // Logs the failure, raises OnErrorList and then rethrows with the original stack
                 // trace, so both subscribers and the caller see the failure.
                 OnErrorListDefaultImplementation(e, "/api/v1/history", uriBuilderLocalVar.Path, type, value);
                Events.ExecuteOnErrorList(e);
                throw;
            }
        }

        /// <summary>
        /// Logs the completed request.
        /// </summary>
        private void AfterUpdateMetadataDefaultImplementation(IUpdateMetadataApiResponse apiResponseLocalVar, int id, object? body = default)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs the failed request.
        /// </summary>
        private void OnErrorUpdateMetadataDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, int id, object? body = default)
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Attaches a description and optionally a tag to a transaction.
        /// </summary>
        /// <param name="id">ID of the transaction to update</param>
        /// <param name="body"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IUpdateMetadataApiResponse</returns>
        public async Task<IUpdateMetadataApiResponse?> UpdateMetadataOrDefaultAsync(int id, object? body = default, CancellationToken cancellationToken = default)
        {
            // Unlike the list call there is no parameter validation step, since id is a
            // non-nullable int.
            try
            {
                return await UpdateMetadataAsync(id, body, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                // Returns null for any failure, after UpdateMetadataAsync has logged it and raised
                // OnErrorUpdateMetadata.
                return null;
            }
        }

        /// <summary>
        /// Attaches a description and optionally a tag to a transaction.
        /// </summary>
        /// <param name="id">ID of the transaction to update</param>
        /// <param name="body"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IUpdateMetadataApiResponse</returns>
        public async Task<IUpdateMetadataApiResponse> UpdateMetadataAsync(int id, object? body = default, CancellationToken cancellationToken = default)
        {
            // Created before the try block so the catch can pass its Path to the error handler.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    // Same base-path rule as the list call, with an {id} placeholder in the
                    // template.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/history/{id}/metadata" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/history/{id}/metadata";
                    // Setting UriBuilder.Path percent-encodes the braces, so the placeholder is
                    // matched in its escaped form %7Bid%7D. An id of 42 gives
                    // /api/v1/history/42/metadata; a negative id keeps its minus sign, which
                    // EscapeDataString leaves as is.
                    uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bid%7D", Uri.EscapeDataString(id.ToString()));

                    // A FileParameter body is streamed from its Content unchanged. Anything else,
                    // including null, is serialized to JSON with the shared options, so a null
                    // body sends the literal null.
                    httpRequestMessageLocalVar.Content = (body as FileParameter) != null
                        ? new StreamContent((body as FileParameter)!.Content)
                        : new StringContent(JsonSerializer.Serialize(body, _jsonSerializerOptions));
                    var tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // to determine the Accept header
                    string[] acceptLocalVars = new string[] {
                        "application/json"
                    };

                    // Same token handling as the list call; the token is kept so a 429 reply can
                    // start its rate limit.
                    BearerToken accessToken = await BearerTokenProvider.GetAsync(string.Empty, cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(accessToken);
                    accessToken.UseInHeader(httpRequestMessageLocalVar, string.Empty);


                    // When the selector returns a type, the body is labelled as merge-patch JSON,
                    // replacing the default content type of StringContent. The null check on
                    // Content always passes here because Content was assigned above.
                    string? contentType = ClientUtils.SelectHeaderContentType(new string[] {
                        "application/merge-patch+json"
                    });
                    if (contentType != null)
                    {
                        if (httpRequestMessageLocalVar.Content != null)
                        {
                            httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                        }
                    }

                    foreach (MediaTypeWithQualityHeaderValue contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(acceptLocalVars))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = HttpMethod.Post;

                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // The request message is disposed when the outer using ends, after the
                    // response has been wrapped and returned.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode httpResponseCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        // The path stored on the response is the template with {id} unreplaced, so
                        // the completion log line shows the operation rather than the transaction.
                        var apiResponseLocalVar = new UpdateMetadataApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/history/{id}/metadata", requestedAtLocalVar, _jsonSerializerOptions);

                        // Logging comes first, then the event; as with the list call, a handler
                        // exception is reported as a failed request and rethrown.
                        AfterUpdateMetadataDefaultImplementation(apiResponseLocalVar, id, body);

                        Events.ExecuteOnUpdateMetadata(apiResponseLocalVar);

                        // Handle status code 429
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            // On 429 the response is still returned after BeginRateLimit has been
                            // called on the token used.
                            foreach (var tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception e)
            {
                 OnErrorUpdateMetadataDefaultImplementation(e, "/api/v1/history/{id}/metadata", uriBuilderLocalVar.Path, id, body);
                // Error subscribers are notified before the exception reaches the caller or is
                // turned into null by UpdateMetadataOrDefaultAsync.
                Events.ExecuteOnErrorUpdateMetadata(e);
                throw;
            }
        }

        /// <summary>
        /// A Response Event Object
        /// </summary>
        public class ListApiResponse : ApiResponse, IListApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<HistoryApi> Logger { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ListApiResponse"/> class from the raw content.
            /// </summary>
            public ListApiResponse(ILogger<HistoryApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is used by the Try accessors to report deserialization failures.
                Logger = logger;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ListApiResponse"/> class from a content stream.
            /// </summary>
            public ListApiResponse(ILogger<HistoryApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based counterpart; the request methods above use the string constructor.
                Logger = logger;
            }

            /// <summary>
            /// Indicates if API call was successful
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// A transaction list
            /// </summary>
            public List<Movement> Ok(
            )
            {
                // Returns null when the status is not 200 and throws if RawContent is not valid
                // JSON for a transaction list; TryOk gives a bool instead.
                return DefaultOk();
            }

            /// <summary>
            /// A transaction list
            /// </summary>
            private List<Movement>? DefaultOk()
            {
                // Keeps an error body from being read as a list: a 400 reply yields null here
                // without any deserialization attempt.
                if (!IsOk)
                    return null;

                // A body that is the JSON literal null also deserializes to null.
                return JsonSerializer.Deserialize<List<Movement>>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// A transaction list
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out List<Movement>? result)
            {
                // Starts as null, so a thrown deserialization error leaves result null and the
                // method returns false.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // The exception is logged and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // False covers three cases: a status other than 200, a body that deserialized to
                // null, and a deserialization exception. Only the last one is logged.
                return result != null;
            }
            /// <summary>
            /// Indicates if the response has status code 400
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// invalid body or parameters (see https://github.com/bitcoin/bitcoin/blob/master/src/httprpc.cpp) 
            /// </summary>
            public BadRequestError BadRequest(
            )
            {
                // Returns null unless the status is 400; throws if the body does not match
                // BadRequestError.
                return DefaultBadRequest();
            }

            /// <summary>
            /// invalid body or parameters (see https://github.com/bitcoin/bitcoin/blob/master/src/httprpc.cpp) 
            /// </summary>
            private BadRequestError? DefaultBadRequest()
            {
                // Same status guard as the list accessor, tied to 400.
                if (!IsBadRequest)
                    return null;

                return JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// invalid body or parameters (see https://github.com/bitcoin/bitcoin/blob/master/src/httprpc.cpp) 
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError? result)
            {
                // Same pattern as TryOk: false for a non-400 status, a null body or a logged
                // deserialization error.
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }

                return result != null;
            }
            /// <summary>
            /// Indicates if the response has status code 500
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// error 
            /// </summary>
            public InternalServerError InternalServerError(
            )
            {
                // Returns null unless the status is 500; throws on a malformed body.
                return DefaultInternalServerError();
            }

            /// <summary>
            /// error 
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // Only a 500 reply is read as an InternalServerError model.
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// error 
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                // A non-500 status returns false without logging.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// Logs a deserialization error
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // The status code becomes a structured log property named code, so log entries can
                // be filtered by it.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// A Response Event Object
        /// </summary>
        public class UpdateMetadataApiResponse : ApiResponse, IUpdateMetadataApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<HistoryApi> Logger { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="UpdateMetadataApiResponse"/> class from the raw content.
            /// </summary>
            public UpdateMetadataApiResponse(ILogger<HistoryApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Same logger role as in ListApiResponse: it reports deserialization failures from
                // TryInternalServerError.
                Logger = logger;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="UpdateMetadataApiResponse"/> class from a content stream.
            /// </summary>
            public UpdateMetadataApiResponse(ILogger<HistoryApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream-based counterpart; UpdateMetadataAsync uses the string constructor.
                Logger = logger;
            }

            /// <summary>
            /// Indicates if API call was successful
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Indicates if the response has status code 500
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// error 
            /// </summary>
            public InternalServerError InternalServerError(
            )
            {
                // Returns null unless the status is 500; throws on a malformed body.
                return DefaultInternalServerError();
            }

            /// <summary>
            /// error 
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // The 500 guard keeps other error bodies from being read as this model.
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// error 
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                // Starts as null, so an exception leaves it null and the result false.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                // False for a non-500 status, a null body or a logged deserialization error.
                return result != null;
            }

            /// <summary>
            /// Logs a deserialization error
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // Logged under ApiDeserializationFailed with the expected status as the code
                // property.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
    }
}
