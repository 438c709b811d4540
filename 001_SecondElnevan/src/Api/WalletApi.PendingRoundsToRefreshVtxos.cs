using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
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
        /// A delegate method to call if <see cref="PendingRoundsAsync" /> was unsuccessful.
        /// </summary>
        /// <param name="exception">The original <see cref="Exception"/>.</param>
        /// <param name="pathFormat">The path format used to create the URI.</param>
        /// <param name="path">The URI created from the format, parameters and server URI.</param>
        private void OnErrorPendingRoundsDefaultImplementation(
            Exception exception,
            string pathFormat,
            string path
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exception, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// Get all pending round participations
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IPendingRoundsApiResponse}"/></returns>
        public async Task<IPendingRoundsApiResponse> PendingRoundsOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            // Every exception becomes null here, including cancellation, so a null result does not
            // show whether the call failed or was cancelled. The inner call has already logged the
            // error and raised the error event before rethrowing. A response with any status code,
            // 429 included, is returned as is.
            try
            {
                return await PendingRoundsAsync(cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                // The default of this interface type is null.
                return default;
            }
        }

        /// <summary>
        /// Get all pending round participations
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IPendingRoundsApiResponse}"/></returns>
        public async Task<IPendingRoundsApiResponse> PendingRoundsAsync(CancellationToken cancellationToken = default)
        {
            // Created outside the try so the catch block can still report its Path when the
            // failure comes before the path is assigned. In that case the builder's default path
            // is what gets logged.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    // Only host, port, scheme and path are copied from the base address, so a
                    // query or fragment on it is dropped. BaseAddress must be set. If it is null,
                    // the dereference throws inside the try and is logged and raised as an error
                    // like any other failure.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
// A base path of exactly "/" is replaced by the endpoint path. Any other base path has its
// trailing slashes trimmed and then the endpoint is appended, so "/elnevan/" and "/elnevan" both give
// "/elnevan/api/v1/wallet/rounds" with no double slash.
uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/rounds" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/rounds";

                    // Holds every token attached to this request so all of them can be paused
                    // together on a 429. Only the bearer token is ever added.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    // The token is fetched for each request using the caller's cancellation token.
                    // A cancellation here reaches the catch block before anything is sent.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");



                    // Each media type selected from this list becomes an Accept header entry.
                    foreach (var contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] {"application/json"}))
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    httpRequestMessageLocalVar.Method = HttpMethod.Get;
                    // Taken after the request is fully built. The logged duration therefore covers
                    // the send and the body read, but not the token lookup.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        int httpResponseCode = (int)httpResponseMessageLocalVar.StatusCode;

                        // The body is read to a string inside the using block, before the response
                        // message is disposed. The text is handed to the response object before
                        // disposal, so the object does not depend on the live stream.
                        PendingRoundsApiResponse pendingRoundsApiResponseLocalVar = new PendingRoundsApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/wallet/rounds", requestedAtLocalVar, _jsonSerializerOptions);

                        // The log line runs first and then the event subscribers. If either
                        // throws, the response is never returned and the catch block reports the
                        // call as failed, even though the server did answer.
                        AfterPendingRoundsDefaultImplementation(pendingRoundsApiResponseLocalVar);
                        Events.ExecuteOnPendingRounds(pendingRoundsApiResponseLocalVar);

                        // A 429 is still returned to the caller, not thrown. It only pauses the
                        // tokens that were attached to this request, and it happens after the
                        // event handlers have run. No other status code is examined here.
                        if(pendingRoundsApiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach(var item in tokenBaseLocalVars)
                            {
                                item.BeginRateLimit();
                            }
                        }

                        return pendingRoundsApiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Logs and raises the error event before rethrowing. Handlers therefore see the
                // failure even when the caller goes through the wrapper that swallows it.
                OnErrorPendingRoundsDefaultImplementation(e, "/api/v1/wallet/rounds", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorPendingRounds(e);
                // A bare rethrow keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// A delegate method to call after a successful call to <see cref="RefreshAllAsync" />.
        /// </summary>
        /// <param name="apiResponseLocalVar">The IRefreshAllApiResponse containing the response from the endpoint.</param>
        private void AfterRefreshAllDefaultImplementation(
            IRefreshAllApiResponse apiResponseLocalVar
        )
        {
            // Elapsed seconds are left-aligned in a nine-character column, followed by status and
            // path. For example, 0.25 seconds prints as "0.25" plus five spaces of padding before
            // the first separator. A value with more digits than the column is printed in full,
            // which pushes the separators right.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// A delegate method to call if <see cref="RefreshAllAsync" /> was unsuccessful.
        /// </summary>
        /// <param name="exception">The original <see cref="Exception"/>.</param>
        /// <param name="pathFormat">The path format used to create the URI.</param>
        /// <param name="path">The URI created from the format, parameters and server URI.</param>
        private void OnErrorRefreshAllDefaultImplementation(
            Exception exception,
            string pathFormat,
            string path
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exception, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// Attempt to refresh all VTXOs that need a refresh. Returns all VTXOs that got refreshed.
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshAllApiResponse}"/></returns>
        public async Task<IRefreshAllApiResponse> RefreshAllOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            // Every exception becomes null, including cancellation. The inner call has already
            // logged it and raised the error event.
            try
            {
                return await RefreshAllAsync(cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Attempt to refresh all VTXOs that need a refresh. Returns all VTXOs that got refreshed.
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshAllApiResponse}"/></returns>
        public async Task<IRefreshAllApiResponse> RefreshAllAsync(CancellationToken cancellationToken = default)
        {
            // Kept outside the try so the catch block can report the path even on an early
            // failure.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
// With a base address whose path is "/", the request goes to "/api/v1/wallet/refresh/all". A base
// path is otherwise trimmed of trailing slashes and prefixed.
uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/refresh/all" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/refresh/all";

                    // Tokens gathered here are all paused if the server answers 429.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");



                    foreach (var contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] {"application/json"}))
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    // POST with no body, so no Content-Type header is set, only Accept.
                    httpRequestMessageLocalVar.Method = HttpMethod.Post;
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        // Only the status carried by the response object drives the rate-limit
                        // check below.
                        int httpResponseCode = (int)httpResponseMessageLocalVar.StatusCode;

                        RefreshAllApiResponse refreshAllApiResponseLocalVar = new RefreshAllApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/wallet/refresh/all", requestedAtLocalVar, _jsonSerializerOptions);

                        // Log first, then subscribers. An exception from either turns a received
                        // response into a reported failure.
                        AfterRefreshAllDefaultImplementation(refreshAllApiResponseLocalVar);
                        Events.ExecuteOnRefreshAll(refreshAllApiResponseLocalVar);

                        // A 429 pauses the tokens and still returns the response.
                        if(refreshAllApiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach(var item in tokenBaseLocalVars)
                            {
                                item.BeginRateLimit();
                            }
                        }

                        return refreshAllApiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // The literal endpoint is passed alongside the composed path, so the handler can
                // relate the failure to an endpoint even when the base address adds a prefix.
                OnErrorRefreshAllDefaultImplementation(e, "/api/v1/wallet/refresh/all", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorRefreshAll(e);
                throw;
            }
        }

        /// <summary>
        /// A delegate method to call after a successful call to <see cref="RefreshCounterpartyAsync" />.
        /// </summary>
        /// <param name="apiResponseLocalVar">The IRefreshCounterpartyApiResponse containing the response from the endpoint.</param>
        private void AfterRefreshCounterpartyDefaultImplementation(
            IRefreshCounterpartyApiResponse apiResponseLocalVar
        )
        {
            // Same column layout as the other completion logs, so lines from different endpoints
            // line up.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// A delegate method to call if <see cref="RefreshCounterpartyAsync" /> was unsuccessful.
        /// </summary>
        /// <param name="exception">The original <see cref="Exception"/>.</param>
        /// <param name="pathFormat">The path format used to create the URI.</param>
        /// <param name="path">The URI created from the format, parameters and server URI.</param>
        private void OnErrorRefreshCounterpartyDefaultImplementation(
            Exception exception,
            string pathFormat,
            string path
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exception, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// Attempt to refresh all counterparty managed VTXOs that need a refresh. Returns all VTXOs that got refreshed.
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshCounterpartyApiResponse}"/></returns>
        public async Task<IRefreshCounterpartyApiResponse> RefreshCounterpartyOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            // Every exception becomes null, including cancellation. The inner call has already
            // logged it and raised the error event.
            try
            {
                return await RefreshCounterpartyAsync(cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Attempt to refresh all counterparty managed VTXOs that need a refresh. Returns all VTXOs that got refreshed.
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshCounterpartyApiResponse}"/></returns>
        public async Task<IRefreshCounterpartyApiResponse> RefreshCounterpartyAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
// With a base address whose path is "/", the request goes to
// "/api/v1/wallet/refresh/counterparty". A base path is otherwise trimmed of trailing slashes and
// prefixed.
uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/refresh/counterparty" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/refresh/counterparty";

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");



                    foreach (var contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] {"application/json"}))
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    // POST with no body, so only Accept is set.
                    httpRequestMessageLocalVar.Method = HttpMethod.Post;
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        int httpResponseCode = (int)httpResponseMessageLocalVar.StatusCode;

                        RefreshCounterpartyApiResponse refreshCounterpartyApiResponseLocalVar = new RefreshCounterpartyApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/wallet/refresh/counterparty", requestedAtLocalVar, _jsonSerializerOptions);

                        // Logging and event order match the other endpoints. An exception in
                        // either goes to the catch block after the server has answered.
                        AfterRefreshCounterpartyDefaultImplementation(refreshCounterpartyApiResponseLocalVar);
                        Events.ExecuteOnRefreshCounterparty(refreshCounterpartyApiResponseLocalVar);

                        // A 429 pauses the tokens used here and still returns the response.
                        if(refreshCounterpartyApiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach(var item in tokenBaseLocalVars)
                            {
                                item.BeginRateLimit();
                            }
                        }

                        return refreshCounterpartyApiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                OnErrorRefreshCounterpartyDefaultImplementation(e, "/api/v1/wallet/refresh/counterparty", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorRefreshCounterparty(e);
                throw;
            }
        }

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        /// <param name="delegatedRefreshRequest"></param>
        private void ValidateRefreshDelegated(DelegatedRefreshRequest delegatedRefreshRequest)
        {
            // Called inside the caller's try. A null request is therefore logged and raised as an
            // error like a network failure, and the wrapper turns it into null.
            if (delegatedRefreshRequest == null)
                throw new ArgumentNullException(nameof(delegatedRefreshRequest));
        }
        /// <summary>
        /// A delegate method to call after a successful call to <see cref="RefreshDelegatedAsync" />.
        /// </summary>
        /// <param name="apiResponseLocalVar">The IRefreshDelegatedApiResponse containing the response from the endpoint.</param>
        /// <param name="delegatedRefreshRequest"></param>
        private void AfterRefreshDelegatedDefaultImplementation(
            IRefreshDelegatedApiResponse apiResponseLocalVar,
            DelegatedRefreshRequest delegatedRefreshRequest
        )
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// A delegate method to call if <see cref="RefreshDelegatedAsync" /> was unsuccessful.
        /// </summary>
        /// <param name="exception">The original <see cref="Exception"/>.</param>
        /// <param name="pathFormat">The path format used to create the URI.</param>
        /// <param name="path">The URI created from the format, parameters and server URI.</param>
        /// <param name="delegatedRefreshRequest"></param>
        private void OnErrorRefreshDelegatedDefaultImplementation(
            Exception exception,
            string pathFormat,
            string path,
            DelegatedRefreshRequest delegatedRefreshRequest
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exception, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// Attempt to refresh a set of owned VTXOs. Returns all VTXOs that got refreshed.
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="delegatedRefreshRequest">The request containing the VTXO IDs to refresh.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshDelegatedApiResponse}"/></returns>
        public async Task<IRefreshDelegatedApiResponse> RefreshDelegatedOrDefaultAsync(DelegatedRefreshRequest delegatedRefreshRequest, CancellationToken cancellationToken = default)
        {
            // A null request comes back as null here, not as ArgumentNullException, because
            // validation runs inside the wrapped call.
            try
            {
                return await RefreshDelegatedAsync(delegatedRefreshRequest, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Attempt to refresh a set of owned VTXOs. Returns all VTXOs that got refreshed.
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="delegatedRefreshRequest">The request containing the VTXO IDs to refresh.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshDelegatedApiResponse}"/></returns>
        public async Task<IRefreshDelegatedApiResponse> RefreshDelegatedAsync(DelegatedRefreshRequest delegatedRefreshRequest, CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // Runs before anything is built, so a null request never fetches a token or
                // reaches the network.
                ValidateRefreshDelegated(delegatedRefreshRequest);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
// With a base address whose path is "/", the request goes to
// "/api/v1/wallet/refresh/delegated/vtxos".
uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/refresh/delegated/vtxos" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/refresh/delegated/vtxos";


                    // The cast to object lets the type test against FileParameter compile whatever
                    // the static type of the request is. A FileParameter is sent as its raw
                    // stream, and anything else is serialized to JSON with the shared options. The
                    // body exists before the token is fetched, and if that fetch throws, disposing
                    // the request message also disposes this content.
                    httpRequestMessageLocalVar.Content = ((delegatedRefreshRequest as object) is FileParameter fileParameter) ? new StreamContent(fileParameter.Content) : (HttpContent)new StringContent(JsonSerializer.Serialize(delegatedRefreshRequest, _jsonSerializerOptions));
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");


                    var contentType = ClientUtils.SelectHeaderContentType(new string[] {
                "application/json"
                });
                    // StringContent starts out as text/plain. This replaces that with the selected
                    // JSON type, and if no type is selected the text/plain header stays.
                    if (contentType != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);

                    foreach (var contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] {"application/json"}))
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    httpRequestMessageLocalVar.Method = HttpMethod.Post;
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        int httpResponseCode = (int)httpResponseMessageLocalVar.StatusCode;

                        RefreshDelegatedApiResponse refreshDelegatedApiResponseLocalVar = new RefreshDelegatedApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/wallet/refresh/delegated/vtxos", requestedAtLocalVar, _jsonSerializerOptions);

                        // The request is passed along with the response so the hook has both. The
                        // default hook logs only timing, status and path.
                        AfterRefreshDelegatedDefaultImplementation(refreshDelegatedApiResponseLocalVar, delegatedRefreshRequest);
                        Events.ExecuteOnRefreshDelegated(refreshDelegatedApiResponseLocalVar);

                        // A 429 pauses the tokens and still returns the response.
                        if(refreshDelegatedApiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach(var item in tokenBaseLocalVars)
                            {
                                item.BeginRateLimit();
                            }
                        }

                        return refreshDelegatedApiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // The request is passed to the error hook as well, so the hook receives it even
                // when validation rejected it as null.
                OnErrorRefreshDelegatedDefaultImplementation(e, "/api/v1/wallet/refresh/delegated/vtxos", uriBuilderLocalVar.Path, delegatedRefreshRequest);
                Events.ExecuteOnErrorRefreshDelegated(e);
                throw;
            }
        }

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        /// <param name="refreshRequest"></param>
        private void ValidateRefreshVtxos(RefreshRequest refreshRequest)
        {
            // Called inside the caller's try, so a null request is logged and raised as an error,
            // and the wrapper turns it into null.
            if (refreshRequest == null)
                throw new ArgumentNullException(nameof(refreshRequest));
        }
        /// <summary>
        /// A delegate method to call after a successful call to <see cref="RefreshVtxosAsync" />.
        /// </summary>
        /// <param name="apiResponseLocalVar">The IRefreshVtxosApiResponse containing the response from the endpoint.</param>
        /// <param name="refreshRequest"></param>
        private void AfterRefreshVtxosDefaultImplementation(
            IRefreshVtxosApiResponse apiResponseLocalVar,
            RefreshRequest refreshRequest
        )
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// A delegate method to call if <see cref="RefreshVtxosAsync" /> was unsuccessful.
        /// </summary>
        /// <param name="exception">The original <see cref="Exception"/>.</param>
        /// <param name="pathFormat">The path format used to create the URI.</param>
        /// <param name="path">The URI created from the format, parameters and server URI.</param>
        /// <param name="refreshRequest"></param>
        private void OnErrorRefreshVtxosDefaultImplementation(
            Exception exception,
            string pathFormat,
            string path,
            RefreshRequest refreshRequest
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exception, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// Attempt to refresh specified VTXOs
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="refreshRequest">The request containing the VTXO IDs and optional parameters for refreshing.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshVtxosApiResponse}"/></returns>
        public async Task<IRefreshVtxosApiResponse> RefreshVtxosOrDefaultAsync(RefreshRequest refreshRequest, CancellationToken cancellationToken = default)
        {
            // Every exception becomes null, including a null request and cancellation. The inner
            // call has already logged it and raised the error event.
            try
            {
                return await RefreshVtxosAsync(refreshRequest, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Attempt to refresh specified VTXOs
        /// </summary>
        /// <exception cref="ApiException">Thrown when the request failed.</exception>
        /// <param name="refreshRequest">The request containing the VTXO IDs and optional parameters for refreshing.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="Task{IRefreshVtxosApiResponse}"/></returns>
        public async Task<IRefreshVtxosApiResponse> RefreshVtxosAsync(RefreshRequest refreshRequest, CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // Rejects a null request before any token is fetched or anything is sent.
                ValidateRefreshVtxos(refreshRequest);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/refresh/vtxos" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/refresh/vtxos";


                    // A FileParameter is sent as its raw stream, and anything else is serialized
                    // to JSON with the shared options. If the later token fetch throws, disposing
                    // the request message disposes this content too.
                    httpRequestMessageLocalVar.Content = ((refreshRequest as object) is FileParameter fileParameter) ? new StreamContent(fileParameter.Content) : (HttpContent)new StringContent(JsonSerializer.Serialize(refreshRequest, _jsonSerializerOptions));
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");


                    var contentType = ClientUtils.SelectHeaderContentType(new string[] {
                "application/json"
                });
                    // Replaces StringContent's text/plain default with the selected JSON type. If
                    // no type is selected, text/plain stays.
                    if (contentType != null && httpRequestMessageLocalVar.Content != null)
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);

                    foreach (var contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] {"application/json"}))
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    httpRequestMessageLocalVar.Method = HttpMethod.Post;
                    // Taken after the request is built, so the logged time covers only send and
                    // body read.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        int httpResponseCode = (int)httpResponseMessageLocalVar.StatusCode;

                        RefreshVtxosApiResponse refreshVtxosApiResponseLocalVar = new RefreshVtxosApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/wallet/refresh/vtxos", requestedAtLocalVar, _jsonSerializerOptions);

                        // Log first, then subscribers. An exception from either turns a received
                        // response into a reported failure.
                        AfterRefreshVtxosDefaultImplementation(refreshVtxosApiResponseLocalVar, refreshRequest);
                        Events.ExecuteOnRefreshVtxos(refreshVtxosApiResponseLocalVar);

                        // A 429 pauses the tokens used here and still returns the response.
                        if(refreshVtxosApiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach(var item in tokenBaseLocalVars)
                            {
                                item.BeginRateLimit();
                            }
                        }

                        return refreshVtxosApiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                OnErrorRefreshVtxosDefaultImplementation(e, "/api/v1/wallet/refresh/vtxos", uriBuilderLocalVar.Path, refreshRequest);
                Events.ExecuteOnErrorRefreshVtxos(e);
                throw;
            }
        }

        /// <summary>
        /// Validates the request parameters
        /// </summary>
        /// <param name="sendRequest"></param>
        private void ValidateSend(SendRequest sendRequest)
        {
            // A null request is rejected with ArgumentNullException. Whatever reports this
            // exception follows from where the call sits.
            if (sendRequest == null)
                throw new ArgumentNullException(nameof(sendRequest));
        }
        /// <summary>
        /// A delegate method to call after a successful call to <see cref="SendAsync" />.
        /// </summary>
        /// <param name="apiResponseLocalVar">The ISendApiResponse containing the response from the endpoint.</param>
        /// <param name="sendRequest"></param>
        private void AfterSendDefaultImplementation(
            ISendApiResponse apiResponseLocalVar,
            SendRequest sendRequest
        )
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// A delegate method to call if <see cref="SendAsync" /> was unsuccessful.
        /// </summary>
        /// <param name="exception">The original <see cref="Exception"/>.</param>
        /// <param name="pathFormat">The path format used to create the URI.</param>
        /// <param name="path">The URI created from the format, parameters and server URI.</param>
        /// <param name="sendRequest"></param>
        private void OnErrorSendDefaultImplementation(
            Exception exception,
            string pathFormat,
            string path,
            SendRequest sendRequest
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exception, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// Sends the given request, returning null if the call fails.
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="sendRequest"></param>
        /// <returns><see cref="Task{ISendApiResponse}"/></returns>
        public async Task<ISendApiResponse> SendOrDefaultAsync(SendRequest sendRequest, CancellationToken cancellationToken = default)
        {
            // Every exception becomes null, including cancellation. For a payment, a null result
            // does not show whether the request reached the server, because an exception thrown
            // while reading the response also ends here.
            try
            {
                return await SendAsync(sendRequest, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                // The default of this interface type is null.
                return default;
            }
        }
    }
}
