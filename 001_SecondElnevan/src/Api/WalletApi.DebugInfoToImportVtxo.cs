/*
 * Sends authenticated HTTP requests for wallet operations (creating a wallet, debug info, looking
 * up a VTXO or its encoded form, history, importing a VTXO) and wraps each reply in a typed
 * response object. Each *Async method builds the URL from the HttpClient base address plus a fixed
 * route, attaches a bearer token and JSON headers, sends the request, then hands the response to a
 * logging After…DefaultImplementation helper and the matching Events hook before returning it. A
 * 429 reply is still returned, but first every token used for the request is told to begin its
 * rate limit. Any exception is logged by the OnError…DefaultImplementation helper, raised through
 * the Events error hook and rethrown. The …OrDefaultAsync wrappers call the *Async method and turn
 * any exception into null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Mime;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Http;
using Polly;
using SD = System.Diagnostics;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using Second.Elnevan.Logging;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class WalletApi : IWalletApi, IApi
    {
        /// <summary>
        /// Create a wallet
        /// </summary>
        /// <param name="createWalletRequest"></param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of ICreateWalletApiResponse</returns>
        public async System.Threading.Tasks.Task<ICreateWalletApiResponse> CreateWalletAsync(CreateWalletRequest createWalletRequest, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Declared outside the try so the catch block can report whatever path the builder
            // holds when the failure happens, even if the failure comes before the path is set.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // Validation runs inside the try, so an invalid argument is also logged and raised
                // through the error event before it reaches the caller.
                ValidateCreateWallet(createWalletRequest);
                using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage())
                {
                    // Only host, port and scheme are copied from the base address; its query and
                    // fragment are dropped. The null-forgiving operator means a client with no
                    // BaseAddress fails here with a NullReferenceException, which goes through the
                    // catch.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/create" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/create";
                    // A FileParameter body is streamed as is; any other request object is
                    // serialized to JSON with the shared serializer options, so property naming
                    // follows those options.
                    if ((object)createWalletRequest is FileParameter fileParameter)
                        httpRequestMessage.Content = new System.Net.Http.StreamContent(fileParameter.Content);
                    else
                        httpRequestMessage.Content = new System.Net.Http.StringContent(JsonSerializer.Serialize(createWalletRequest, _jsonSerializerOptions));
                    // Every token attached to this request is kept here so that a 429 reply can
                    // put each of them into its rate-limit state afterwards.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    // Set only after the path is final, because the Uri property formats the
                    // builder's current values at the moment it is read.
                    httpRequestMessage.RequestUri = uriBuilderLocalVar.Uri;
                    // Awaiting the provider with the caller's token means a cancellation can end
                    // the call here, before anything is sent; that exception also goes through the
                    // catch.
                    BearerToken apiKeyToken0LocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(apiKeyToken0LocalVar);
                    // The token writes its own authorization value onto the request headers, so
                    // this must happen before SendAsync.
                    apiKeyToken0LocalVar.UseInHeader(httpRequestMessage, "");
                    string? contentTypeLocalVar = ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
                    // Content-Type is set only when a media type was selected and there is a body;
                    // otherwise the content keeps whatever type its constructor gave it.
                    if (contentTypeLocalVar != null && httpRequestMessage.Content != null) httpRequestMessage.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);
                    // Each media type returned by the helper is added as its own Accept header
                    // value.
                    foreach (System.Net.Http.Headers.MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessage.Headers.Accept.Add(acceptLocalVar);
                    }

                    httpRequestMessage.Method = HttpMethod.Post;
                    // Start time in UTC; the response object receives it, and the After helper
                    // logs the elapsed seconds from it.
                    System.DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // The response is disposed when this block exits, so its body is read into a
                    // string first and the returned object holds that text.
                    using (HttpResponseMessage httpResponseMessage = await HttpClient.SendAsync(httpRequestMessage, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessage.StatusCode;
                        // The whole body is buffered as a string; the response type gets the raw
                        // text along with the serializer options to parse it.
                        string responseContent = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The route template, not the expanded URL, is passed to the response
                        // object, so the logged path groups calls by endpoint.
                        CreateWalletApiResponse apiResponseLocalVar = new CreateWalletApiResponse(Logger, httpRequestMessage, httpResponseMessage, responseContent, "/api/v1/wallet/create", requestedAtLocalVar, _jsonSerializerOptions);
                        // Logging runs before the event hook; if a handler attached to the event
                        // throws, the catch below logs that exception as a failed request and
                        // rethrows it.
                        AfterCreateWalletDefaultImplementation(apiResponseLocalVar, createWalletRequest);
                        Events.ExecuteOnCreateWallet(apiResponseLocalVar);
                        // Only a 429 status is checked here; any other error status is returned to
                        // the caller as a normal response object without throwing.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                                tokenBase.BeginRateLimit();
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exception)
            {
                // The error helper receives both the route template and the path built so far,
                // plus the original request.
                OnErrorCreateWalletDefaultImplementation(exception, "/api/v1/wallet/create", uriBuilderLocalVar.Path, createWalletRequest);
                Events.ExecuteOnErrorCreateWallet(exception);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterDebugInfoDefaultImplementation(IDebugInfoApiResponse apiResponseLocalVar)
        {
            // Logs elapsed seconds left-aligned in a nine-character column, then status and path;
            // for example RequestedAt 12:00:00.000 and DownloadedAt 12:00:00.250 give "0.25      |
            // OK | /api/v1/wallet/debug-info".
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs exceptions that occur while retrieving the server response
        /// </summary>
        private void OnErrorDebugInfoDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            // Logs under the ApiRequestFailed event with the exception attached, so the stack
            // trace is kept in the log entry.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Displays debug info about the LN server and the Ark server.
        /// </summary>
        /// <remarks>
        /// Displays debug info about the LN server and the Ark server.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IDebugInfoApiResponse?</returns>
        public async System.Threading.Tasks.Task<IDebugInfoApiResponse?> DebugInfoOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            try
            {
                // The await sits inside the try so a faulted task is caught here; the inner method
                // has already logged the failure and raised the error event before this turns it
                // into null.
                return await DebugInfoAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Null means the call threw, including on cancellation; a reply with an error
                // status other than one that makes the inner method throw still comes back as a
                // response object.
                return null;
            }
        }

        /// <summary>
        /// Displays debug info about the LN server and the Ark server.
        /// </summary>
        /// <remarks>
        /// Displays debug info about the LN server and the Ark server.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IDebugInfoApiResponse</returns>
        public async System.Threading.Tasks.Task<IDebugInfoApiResponse> DebugInfoAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Held outside the try so the catch can log the path reached before a failure.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/debug-info" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/debug-info";
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessage.RequestUri = uriBuilderLocalVar.Uri;
                    // The token is fetched per call, and this endpoint has no validation step, so
                    // this await is the first point where the call can fail or be cancelled.
                    BearerToken apiKeyToken0LocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(apiKeyToken0LocalVar);
                    apiKeyToken0LocalVar.UseInHeader(httpRequestMessage, "");
                    foreach (System.Net.Http.Headers.MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessage.Headers.Accept.Add(acceptLocalVar);
                    }

                    // A GET with no body, so no Content-Type is selected here, only Accept
                    // headers.
                    httpRequestMessage.Method = HttpMethod.Get;
                    System.DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessage = await HttpClient.SendAsync(httpRequestMessage, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessage.StatusCode;
                        string responseContent = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The response object gets the route, the start time and the raw body text
                        // to parse with the shared options.
                        DebugInfoApiResponse apiResponseLocalVar = new DebugInfoApiResponse(Logger, httpRequestMessage, httpResponseMessage, responseContent, "/api/v1/wallet/debug-info", requestedAtLocalVar, _jsonSerializerOptions);
                        // Log first, then notify subscribers; an exception from a subscriber is
                        // caught below and rethrown.
                        AfterDebugInfoDefaultImplementation(apiResponseLocalVar);
                        Events.ExecuteOnDebugInfo(apiResponseLocalVar);
                        // A 429 marks every collected token as rate-limited, and the response is
                        // still returned normally.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                                tokenBase.BeginRateLimit();
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exception)
            {
                // The path passed here is empty of any route if the failure happened before it was
                // assigned.
                OnErrorDebugInfoDefaultImplementation(exception, "/api/v1/wallet/debug-info", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorDebugInfo(exception);
                throw;
            }
        }

        /// <summary>
        /// Only a null id is rejected; any other string, including one with reserved URL
        /// characters, is accepted and escaped later.
        /// </summary>
        private void ValidateGetVtxo(string id)
        {
            if (id == null)
                throw new ArgumentNullException(nameof(id));
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterGetVtxoDefaultImplementation(IGetVtxoApiResponse apiResponseLocalVar, string id)
        {
            // Same elapsed-seconds log line as the other endpoints; the id argument is not part of
            // the logged text.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs exceptions that occur while retrieving the server response
        /// </summary>
        private void OnErrorGetVtxoDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string id)
        {
            // Logs only the exception and a fixed message under ApiRequestFailed.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get VTXO information
        /// </summary>
        /// <remarks>
        /// Get detailed information about a spendable VTXO by ID.
        /// </remarks>
        /// <param name="id"></param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IGetVtxoApiResponse?</returns>
        public async System.Threading.Tasks.Task<IGetVtxoApiResponse?> GetVtxoOrDefaultAsync(string id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            try
            {
                // Any exception from the lookup, including validation of a null id, becomes a null
                // result after the inner method has logged it.
                return await GetVtxoAsync(id, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get VTXO information
        /// </summary>
        /// <remarks>
        /// Get detailed information about a spendable VTXO by ID.
        /// </remarks>
        /// <param name="id"></param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IGetVtxoApiResponse</returns>
        public async System.Threading.Tasks.Task<IGetVtxoApiResponse> GetVtxoAsync(string id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // Runs inside the try, so a null id is logged as a failed request and raised
                // through the error event before rethrowing.
                ValidateGetVtxo(id);
                using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The route still contains the literal "{id}" placeholder at this step.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/vtxos/{id}" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/vtxos/{id}";
                    // Setting UriBuilder.Path escapes the braces, so the placeholder now reads
                    // "%7Bid%7D" and is replaced with the escaped id. For an id "ab/c",
                    // EscapeDataString gives "ab%2Fc", so the path becomes
                    // "/api/v1/wallet/vtxos/ab%2Fc" and the slash does not add a segment.
                    uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bid%7D", System.Uri.EscapeDataString(id.ToString()));
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    // Read after the replacement so the request URI contains the real id, not the
                    // placeholder.
                    httpRequestMessage.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken apiKeyToken0LocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(apiKeyToken0LocalVar);
                    apiKeyToken0LocalVar.UseInHeader(httpRequestMessage, "");
                    foreach (System.Net.Http.Headers.MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessage.Headers.Accept.Add(acceptLocalVar);
                    }

                    // GET with no body; only Accept headers are set.
                    httpRequestMessage.Method = HttpMethod.Get;
                    System.DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessage = await HttpClient.SendAsync(httpRequestMessage, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessage.StatusCode;
                        string responseContent = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The response keeps the unexpanded template "/api/v1/wallet/vtxos/{id}",
                        // so logs for different ids share one path.
                        GetVtxoApiResponse apiResponseLocalVar = new GetVtxoApiResponse(Logger, httpRequestMessage, httpResponseMessage, responseContent, "/api/v1/wallet/vtxos/{id}", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterGetVtxoDefaultImplementation(apiResponseLocalVar, id);
                        Events.ExecuteOnGetVtxo(apiResponseLocalVar);
                        // Rate limiting is applied per token, not per id.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                                tokenBase.BeginRateLimit();
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exception)
            {
                // The error helper also gets the id that was requested.
                OnErrorGetVtxoDefaultImplementation(exception, "/api/v1/wallet/vtxos/{id}", uriBuilderLocalVar.Path, id);
                Events.ExecuteOnErrorGetVtxo(exception);
                throw;
            }
        }

        /// <summary>
        /// Only rejects null; the id is escaped when it is put into the path.
        /// </summary>
        private void ValidateGetVtxoEncoded(string id)
        {
            if (id == null)
                throw new ArgumentNullException(nameof(id));
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterGetVtxoEncodedDefaultImplementation(IGetVtxoEncodedApiResponse apiResponseLocalVar, string id)
        {
            // The logged path is the route template, not the path with the id filled in.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs exceptions that occur while retrieving the server response
        /// </summary>
        private void OnErrorGetVtxoEncodedDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string id)
        {
            // The id parameter is received here alongside the exception.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get encoded VTXO
        /// </summary>
        /// <remarks>
        /// Get detailed information about a spendable VTXO by ID.
        /// </remarks>
        /// <param name="id"></param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IGetVtxoEncodedApiResponse?</returns>
        public async System.Threading.Tasks.Task<IGetVtxoEncodedApiResponse?> GetVtxoEncodedOrDefaultAsync(string id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            try
            {
                // Returns null on any failure, after the inner method has already logged and
                // raised the error event.
                return await GetVtxoEncodedAsync(id, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get encoded VTXO
        /// </summary>
        /// <remarks>
        /// Get detailed information about a spendable VTXO by ID.
        /// </remarks>
        /// <param name="id"></param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IGetVtxoEncodedApiResponse</returns>
        public async System.Threading.Tasks.Task<IGetVtxoEncodedApiResponse> GetVtxoEncodedAsync(string id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // A null id throws inside the try and is logged before it is rethrown.
                ValidateGetVtxoEncoded(id);
                using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The placeholder sits in the middle of this route, before the "/encoded"
                    // suffix.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/vtxos/{id}/encoded" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/vtxos/{id}/encoded";
                    // Same escaped-placeholder replacement as the plain lookup; an id "x y"
                    // becomes "x%20y", giving "/api/v1/wallet/vtxos/x%20y/encoded".
                    uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bid%7D", System.Uri.EscapeDataString(id.ToString()));
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessage.RequestUri = uriBuilderLocalVar.Uri;
                    // The bearer token is fetched before the request is sent, so cancellation can
                    // stop the call here.
                    BearerToken apiKeyToken0LocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(apiKeyToken0LocalVar);
                    apiKeyToken0LocalVar.UseInHeader(httpRequestMessage, "");
                    foreach (System.Net.Http.Headers.MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessage.Headers.Accept.Add(acceptLocalVar);
                    }

                    // GET request; the body is never set, so no Content-Type applies.
                    httpRequestMessage.Method = HttpMethod.Get;
                    System.DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessage = await HttpClient.SendAsync(httpRequestMessage, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessage.StatusCode;
                        string responseContent = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The template with "{id}" is the path handed to the response object and
                        // later logged.
                        GetVtxoEncodedApiResponse apiResponseLocalVar = new GetVtxoEncodedApiResponse(Logger, httpRequestMessage, httpResponseMessage, responseContent, "/api/v1/wallet/vtxos/{id}/encoded", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterGetVtxoEncodedDefaultImplementation(apiResponseLocalVar, id);
                        Events.ExecuteOnGetVtxoEncoded(apiResponseLocalVar);
                        // On 429 each token used for the call begins its rate limit; the response
                        // is still returned to the caller.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                                tokenBase.BeginRateLimit();
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exception)
            {
                // Reports the template, the path built so far and the id.
                OnErrorGetVtxoEncodedDefaultImplementation(exception, "/api/v1/wallet/vtxos/{id}/encoded", uriBuilderLocalVar.Path, id);
                Events.ExecuteOnErrorGetVtxoEncoded(exception);
                throw;
            }
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterHistoryDefaultImplementation(IHistoryApiResponse apiResponseLocalVar)
        {
            // Elapsed time is the response's DownloadedAt minus its RequestedAt, printed in
            // seconds.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs exceptions that occur while retrieving the server response
        /// </summary>
        private void OnErrorHistoryDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            // Writes the exception with a fixed message under the ApiRequestFailed event.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get wallet history
        /// </summary>
        /// <remarks>
        /// Get transaction history (send &amp; receive) from database
        /// </remarks>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IHistoryApiResponse?</returns>
        public async System.Threading.Tasks.Task<IHistoryApiResponse?> HistoryOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            try
            {
                // Any exception from the history call becomes a null result.
                return await HistoryAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get wallet history
        /// </summary>
        /// <remarks>
        /// Get transaction history (send &amp; receive) from database
        /// </remarks>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IHistoryApiResponse</returns>
        public async System.Threading.Tasks.Task<IHistoryApiResponse> HistoryAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // No arguments to validate, so the request is built straight away.
                using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/history" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/history";
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessage.RequestUri = uriBuilderLocalVar.Uri;
                    // The token is requested per call and added to the list used for rate
                    // limiting.
                    BearerToken apiKeyToken0LocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(apiKeyToken0LocalVar);
                    apiKeyToken0LocalVar.UseInHeader(httpRequestMessage, "");
                    foreach (System.Net.Http.Headers.MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessage.Headers.Accept.Add(acceptLocalVar);
                    }

                    // GET request with Accept headers only.
                    httpRequestMessage.Method = HttpMethod.Get;
                    System.DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessage = await HttpClient.SendAsync(httpRequestMessage, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessage.StatusCode;
                        string responseContent = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // The response object gets the raw body text and the shared serializer
                        // options.
                        HistoryApiResponse apiResponseLocalVar = new HistoryApiResponse(Logger, httpRequestMessage, httpResponseMessage, responseContent, "/api/v1/wallet/history", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterHistoryDefaultImplementation(apiResponseLocalVar);
                        Events.ExecuteOnHistory(apiResponseLocalVar);
                        // A 429 reply marks the tokens as rate-limited and is still returned.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                                tokenBase.BeginRateLimit();
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exception)
            {
                // The catch logs, raises the error event, then rethrows.
                OnErrorHistoryDefaultImplementation(exception, "/api/v1/wallet/history", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorHistory(exception);
                throw;
            }
        }

        /// <summary>
        /// Checks only that the request object exists; its fields are sent as serialized without
        /// checks here.
        /// </summary>
        private void ValidateImportVtxo(ImportVtxoRequest importVtxoRequest)
        {
            if (importVtxoRequest == null)
                throw new ArgumentNullException(nameof(importVtxoRequest));
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterImportVtxoDefaultImplementation(IImportVtxoApiResponse apiResponseLocalVar, ImportVtxoRequest importVtxoRequest)
        {
            // Same elapsed-seconds, status and path log line; the request object is passed in but
            // not logged.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs exceptions that occur while retrieving the server response
        /// </summary>
        private void OnErrorImportVtxoDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, ImportVtxoRequest importVtxoRequest)
        {
            // Logs the exception with a fixed message; the request is not written to the log.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Import VTXO
        /// </summary>
        /// <remarks>
        /// Import VTXO into the wallet.
        /// </remarks>
        /// <param name="importVtxoRequest"></param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IImportVtxoApiResponse?</returns>
        public async System.Threading.Tasks.Task<IImportVtxoApiResponse?> ImportVtxoOrDefaultAsync(ImportVtxoRequest importVtxoRequest, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            try
            {
                // A null request, a transport error or cancellation all end as a null result here.
                return await ImportVtxoAsync(importVtxoRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Import VTXO
        /// </summary>
        /// <remarks>
        /// Import VTXO into the wallet.
        /// </remarks>
        /// <param name="importVtxoRequest"></param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task of IImportVtxoApiResponse</returns>
        public async System.Threading.Tasks.Task<IImportVtxoApiResponse> ImportVtxoAsync(ImportVtxoRequest importVtxoRequest, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // A null request throws inside the try, so it is logged and raised through the
                // error event.
                ValidateImportVtxo(importVtxoRequest);
                using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/import-vtxo" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/import-vtxo";
                    // A FileParameter body is sent as a raw stream; any other request object is
                    // serialized to JSON with the shared options.
                    if ((object)importVtxoRequest is FileParameter fileParameter)
                        httpRequestMessage.Content = new System.Net.Http.StreamContent(fileParameter.Content);
                    else
                        httpRequestMessage.Content = new System.Net.Http.StringContent(JsonSerializer.Serialize(importVtxoRequest, _jsonSerializerOptions));
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    // The URI is fixed from the builder before the token and headers are added.
                    httpRequestMessage.RequestUri = uriBuilderLocalVar.Uri;
                    // The token fetch can be cancelled before anything is sent.
                    BearerToken apiKeyToken0LocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(apiKeyToken0LocalVar);
                    apiKeyToken0LocalVar.UseInHeader(httpRequestMessage, "");
                    string? contentTypes = ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
                    // Content-Type is set only when a media type was selected and the body exists.
                    if (contentTypes != null && httpRequestMessage.Content != null) httpRequestMessage.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypes);
                    // Each selected media type becomes an Accept header value.
                    foreach (System.Net.Http.Headers.MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessage.Headers.Accept.Add(acceptLocalVar);
                    }

                    // POST, because the import request travels in the body.
                    httpRequestMessage.Method = HttpMethod.Post;
                    // Timestamp the After helper uses to work out the elapsed seconds.
                    System.DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessage = await HttpClient.SendAsync(httpRequestMessage, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessage.StatusCode;
                        string responseContent = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        // Body text is read before the response is disposed and handed to the
                        // typed response to parse.
                        ImportVtxoApiResponse apiResponseLocalVar = new ImportVtxoApiResponse(Logger, httpRequestMessage, httpResponseMessage, responseContent, "/api/v1/wallet/import-vtxo", requestedAtLocalVar, _jsonSerializerOptions);
                        // Logging happens before subscribers are notified, so a subscriber's
                        // exception still leaves a completion log line.
                        AfterImportVtxoDefaultImplementation(apiResponseLocalVar, importVtxoRequest);
                        Events.ExecuteOnImportVtxo(apiResponseLocalVar);
                        // On 429 every token used for the import begins its rate limit.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                                tokenBase.BeginRateLimit();
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exception)
            {
                // Reports the route template, the path built so far and the request object.
                OnErrorImportVtxoDefaultImplementation(exception, "/api/v1/wallet/import-vtxo", uriBuilderLocalVar.Path, importVtxoRequest);
                Events.ExecuteOnErrorImportVtxo(exception);
                // Rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// Processes the server response
        /// </summary>
        private void AfterMnemonicDefaultImplementation(IMnemonicApiResponse apiResponseLocalVar)
        {
            // Logs elapsed seconds, status and path in the same column layout as the other
            // endpoints.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Logs exceptions that occur while retrieving the server response
        /// </summary>
        private void OnErrorMnemonicDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            // Writes the exception under the ApiRequestFailed event with a fixed message.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }
    }
}
