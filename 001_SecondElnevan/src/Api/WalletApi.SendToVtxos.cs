/*
 * Sends authenticated HTTP requests to the wallet endpoints for sending, on-chain sending,
 * syncing, mailbox syncing and listing VTXOs, and wraps each reply in a typed response object.
 * Each *Async method follows one pipeline: check the input where there is one, build the URL from
 * the HttpClient base address plus a fixed path, attach a JSON body where there is one, fetch a
 * bearer token and put it on the request, set Content-Type and Accept, send, read the whole body
 * as text, wrap it, log the timing, raise the success event, and start rate limiting on the token
 * after a 429 reply. Any exception along that path is logged, passed to the matching error event
 * and rethrown. Each *OrDefaultAsync method awaits its counterpart and turns any exception into a
 * null result. All methods share the class's HttpClient, BearerTokenProvider, Logger, Events and
 * JSON serializer options.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class WalletApi : IWalletApi, IApi
    {
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="sendRequest"/> is <see langword="null"/></exception>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="sendRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="ISendApiResponse"/></returns>
        public async Task<ISendApiResponse> SendAsync(SendRequest sendRequest, CancellationToken cancellationToken = default)
        {
            // The builder is created before the try so the catch block can still read its Path. If
            // the failure comes before the path is assigned, as with a validation error, the
            // reported path is the builder's default and not the endpoint path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // Validation runs inside the try, so anything it throws is logged by
                // OnErrorSendDefaultImplementation and passed to ExecuteOnErrorSend before it
                // reaches the caller.
                ValidateSend(sendRequest);

                // Disposing the request message at the end of this block also disposes its
                // content, so everything that needs the request, including the response wrapper,
                // is built inside the block.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    // Only scheme, host, port and path are copied from the base address, so any
                    // query, fragment or user info on HttpClient.BaseAddress is not sent. A null
                    // BaseAddress makes this line throw, and that goes through the error path.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

                    uriBuilderLocalVar.Path = (HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/send" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/send");

                    // A request object that is a FileParameter is streamed as it is. Anything else
                    // is serialized to JSON with the shared options. The header that StringContent
                    // sets by default is replaced below once a content type is selected.
                    httpRequestMessageLocalVar.Content = ((sendRequest as object) as FileParameter != null)
                        ? new StreamContent(((sendRequest as object) as FileParameter).Content)
                        : new StringContent(JsonSerializer.Serialize(sendRequest, _jsonSerializerOptions));

                    // Records every token put on this request so that a 429 reply can start rate
                    // limiting on each of them.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    // A token is fetched on every call before anything is sent. The cancellation
                    // token is passed through, so cancelling at this stage aborts the call before
                    // the network request.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    string[] contentTypes = new string[] {
                        "application/json"
                    };

                    // Content-Type is set only when a type was selected and the message has a
                    // body. The new value overwrites whatever the content object set on creation.
                    string contentTypeLocalVar = ClientUtils.SelectHeaderContentType(contentTypes);
                    if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
                    {
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);
                    }

                    string[] accepts = new string[] {
                        "application/json"
                    };

                    // Each media type returned by SelectHeaderAcceptArray becomes its own Accept
                    // entry on the request.
                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(accepts))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = new HttpMethod("POST");

                    // Taken just before sending and handed to the wrapper. The completion log
                    // subtracts it from DownloadedAt to report the elapsed seconds.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    // HttpClient.SendAsync completes normally for error status codes, so 4xx and
                    // 5xx replies come back as response objects. Only transport failures, timeouts
                    // and cancellation reach the catch block from here.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                        // The body is read into a string while the response message is still open,
                        // because the message is disposed when this block ends.
                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        // The wrapper gets the fixed endpoint string and not the built path, which
                        // may carry a base prefix.
                        var apiResponseLocalVar = new SendApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/wallet/send", requestedAtLocalVar, _jsonSerializerOptions);
                        // Logging comes before the event, so the request is recorded even if an
                        // event handler throws.
                        AfterSendDefaultImplementation(apiResponseLocalVar, sendRequest);

                        // If a handler throws, the catch below logs it as a request failure,
                        // raises the error event and rethrows. In that case the rate-limit step is
                        // skipped.
                        Events.ExecuteOnSend(apiResponseLocalVar);

                        // A 429 reply is still returned to the caller. In addition, BeginRateLimit
                        // is called on each token used for this request.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        // Reached for any status code. Callers must check the status on the
                        // response themselves.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Both the endpoint string and the builder's current path are passed. The current
                // path may still be the default if the failure came before the path was set.
                OnErrorSendDefaultImplementation(e, "/api/v1/wallet/send", uriBuilderLocalVar.Path, sendRequest);
                // Raised after logging. The bare throw that follows keeps the original exception
                // and its stack trace.
                Events.ExecuteOnErrorSend(e);
                throw;
            }
        }

        /// <summary>
        /// Rejects a null on-chain request with ArgumentNullException. SendOnchainAsync calls this
        /// first inside its try, so the rejection is logged and raised as an error event.
        /// </summary>
        private void ValidateSendOnchain(SendOnchainRequest sendOnchainRequest)
        {
            if (sendOnchainRequest == null)
                throw new ArgumentNullException(nameof(sendOnchainRequest));
        }

        private void AfterSendOnchainDefaultImplementation(ISendOnchainApiResponse apiResponseLocalVar, SendOnchainRequest sendOnchainRequest)
        {
            // Writes elapsed seconds left-aligned in a nine-character column, then the status and
            // path. Example: a reply 0.35 s after RequestedAt with status 200 starts "0.35" padded
            // by five spaces, then "| OK |" and the path.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="exceptionLocalVar">Exception</param>
        /// <param name="pathFormatLocalVar">The UriTemplate path format</param>
        ///  <param name="pathLocalVar">The formatted UriTemplate path</param>
        /// <param name="sendOnchainRequest"></param>
        private void OnErrorSendOnchainDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, SendOnchainRequest sendOnchainRequest)
        {
            // The path arguments and the request are accepted, but only the exception goes into
            // the log entry, under the ApiRequestFailed event id.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="sendOnchainRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of <see cref="ISendOnchainApiResponse"/>?</returns>
        public async Task<ISendOnchainApiResponse> SendOnchainOrDefaultAsync(SendOnchainRequest sendOnchainRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                // The await must stay inside the try. Returning the task without awaiting would
                // let a failure escape to the caller instead of becoming null.
                return await SendOnchainAsync(sendOnchainRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Every exception ends here as a null result, including ArgumentNullException for
                // a null request and OperationCanceledException from cancellation.
                // SendOnchainAsync has already logged it and raised its error event before this
                // runs.
                return default(ISendOnchainApiResponse?);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="sendOnchainRequest"/> is <see langword="null"/></exception>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="sendOnchainRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="ISendOnchainApiResponse"/></returns>
        public async Task<ISendOnchainApiResponse> SendOnchainAsync(SendOnchainRequest sendOnchainRequest, CancellationToken cancellationToken = default)
        {
            // Declared outside the try for the same reason as in SendAsync: the catch reports its
            // Path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // A null request throws inside the try, so ExecuteOnErrorSendOnchain sees it
                // before the caller does.
                ValidateSendOnchain(sendOnchainRequest);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

                    uriBuilderLocalVar.Path = (HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/send-onchain" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/send-onchain");

                    // The body is chosen as in SendAsync: a FileParameter is streamed raw,
                    // anything else becomes JSON text.
                    httpRequestMessageLocalVar.Content = ((sendOnchainRequest as object) as FileParameter != null)
                        ? new StreamContent(((sendOnchainRequest as object) as FileParameter).Content)
                        : new StringContent(JsonSerializer.Serialize(sendOnchainRequest, _jsonSerializerOptions));

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    // A fresh token is fetched for each call. It is kept in the list so a later
                    // 429 can start rate limiting on it.
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    string[] contentTypes = new string[] {
                        "application/json"
                    };

                    string contentTypeLocalVar = ClientUtils.SelectHeaderContentType(contentTypes);
                    // Skipped when no content type is selected. In that case the header set by the
                    // content object stays.
                    if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
                    {
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);
                    }

                    string[] accepts = new string[] {
                        "application/json"
                    };

                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(accepts))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = new HttpMethod("POST");

                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    // Non-success status codes return normally here. Only exceptions divert to the
                    // catch.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                        // The body is read before the response is disposed at the end of the
                        // block.
                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        var apiResponseLocalVar = new SendOnchainApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/wallet/send-onchain", requestedAtLocalVar, _jsonSerializerOptions);
                        // Logs the timing before the success event. An exception from either step
                        // goes to the catch and is reported as a failed request.
                        AfterSendOnchainDefaultImplementation(apiResponseLocalVar, sendOnchainRequest);

                        Events.ExecuteOnSendOnchain(apiResponseLocalVar);

                        // A 429 reply starts rate limiting on the token and is still returned as a
                        // normal response.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Logs, raises ExecuteOnErrorSendOnchain, then rethrows. SendOnchainOrDefaultAsync
                // depends on this rethrow to produce its null.
                OnErrorSendOnchainDefaultImplementation(e, "/api/v1/wallet/send-onchain", uriBuilderLocalVar.Path, sendOnchainRequest);
                Events.ExecuteOnErrorSendOnchain(e);
                throw;
            }
        }

        /// <summary>
        /// Sync takes no input, so only the response is logged.
        /// </summary>
        private void AfterSyncDefaultImplementation(ISyncApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="exceptionLocalVar">Exception</param>
        /// <param name="pathFormatLocalVar">The UriTemplate path format</param>
        ///  <param name="pathLocalVar">The formatted UriTemplate path</param>
        private void OnErrorSyncDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            // Only the exception is logged. The path format and path are accepted but not written.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of <see cref="ISyncApiResponse"/>?</returns>
        public async Task<ISyncApiResponse> SyncOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Any failure from SyncAsync, including cancellation, becomes a null result after
                // SyncAsync has logged it and raised its error event.
                return await SyncAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return default(ISyncApiResponse?);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="ISyncApiResponse"/></returns>
        public async Task<ISyncApiResponse> SyncAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // No validation step is needed, since this call has no input.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

                    // Same prefix joining as the other endpoints, for example
                    // "/bark/api/v1/wallet/sync" under base path "/bark/".
                    uriBuilderLocalVar.Path = (HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/sync" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/sync");

                    // Holds the single bearer token used, so a 429 reply can start rate limiting
                    // on it.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    // This POST has no body, and this method adds neither Content-Type nor Accept
                    // headers.
                    httpRequestMessageLocalVar.Method = new HttpMethod("POST");

                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                        // A reply without a body reads as an empty string, which is what the
                        // wrapper receives.
                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        var apiResponseLocalVar = new SyncApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/wallet/sync", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterSyncDefaultImplementation(apiResponseLocalVar);

                        Events.ExecuteOnSync(apiResponseLocalVar);

                        // Rate limiting starts only for status 429. Any other status is returned
                        // without affecting the token.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // The error is reported with the endpoint string and whatever path the builder
                // held when the failure happened.
                OnErrorSyncDefaultImplementation(e, "/api/v1/wallet/sync", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorSync(e);
                throw;
            }
        }

        /// <summary>
        /// Mailbox sync has no input, so only the response is logged.
        /// </summary>
        private void AfterSyncMailboxDefaultImplementation(ISyncMailboxApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="exceptionLocalVar">Exception</param>
        /// <param name="pathFormatLocalVar">The UriTemplate path format</param>
        ///  <param name="pathLocalVar">The formatted UriTemplate path</param>
        private void OnErrorSyncMailboxDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of <see cref="ISyncMailboxApiResponse"/>?</returns>
        public async Task<ISyncMailboxApiResponse> SyncMailboxOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Awaited inside the try so that failures are caught here and turned into null.
                return await SyncMailboxAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return default(ISyncMailboxApiResponse?);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="ISyncMailboxApiResponse"/></returns>
        public async Task<ISyncMailboxApiResponse> SyncMailboxAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

                    uriBuilderLocalVar.Path = (HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/sync/mailbox" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/sync/mailbox");

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    // Unlike SyncAsync, this POST asks for JSON through Accept. It still sends no
                    // body, so there is no Content-Type step.
                    string[] accepts = new string[] {
                        "application/json"
                    };

                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(accepts))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = new HttpMethod("POST");

                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                        // The body is read while the response is still open.
                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        var apiResponseLocalVar = new SyncMailboxApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/wallet/sync/mailbox", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterSyncMailboxDefaultImplementation(apiResponseLocalVar);

                        Events.ExecuteOnSyncMailbox(apiResponseLocalVar);

                        // A 429 reply starts rate limiting on the token and is still returned to
                        // the caller.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Logs and raises the mailbox error event, then rethrows.
                // SyncMailboxOrDefaultAsync relies on that to return null.
                OnErrorSyncMailboxDefaultImplementation(e, "/api/v1/wallet/sync/mailbox", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorSyncMailbox(e);
                throw;
            }
        }

        /// <summary>
        /// The all option is received but does not appear in the log line.
        /// </summary>
        private void AfterVtxosDefaultImplementation(IVtxosApiResponse apiResponseLocalVar, Option<bool> all)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="exceptionLocalVar">Exception</param>
        /// <param name="pathFormatLocalVar">The UriTemplate path format</param>
        ///  <param name="pathLocalVar">The formatted UriTemplate path</param>
        /// <param name="all"></param>
        private void OnErrorVtxosDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<bool> all)
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="all"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of <see cref="IVtxosApiResponse"/></returns>
        public async Task<IVtxosApiResponse> VtxosOrDefaultAsync(Option<bool> all = default, CancellationToken cancellationToken = default)
        {
            try
            {
                // Forwards the option unchanged. Any exception becomes null after VtxosAsync has
                // logged it and raised its error event.
                return await VtxosAsync(all, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return default(IVtxosApiResponse?);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="all"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><see cref="IVtxosApiResponse"/></returns>
        public async Task<IVtxosApiResponse> VtxosAsync(Option<bool> all = default, CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

                    uriBuilderLocalVar.Path = (HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet/vtxos" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/vtxos");

                    // Parsing an empty string gives an empty, writable collection. Its ToString
                    // produces the URL-encoded query text.
                    var queryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // The parameter is sent only when the Option is set. An unset Option leaves
                    // the collection empty.
                    if (all.IsSet)
                        queryStringLocalVar["all"] = ClientUtils.ParameterToString(all.Value);

                    // Example: with all set, Query becomes "all=" followed by the value from
                    // ParameterToString. With all unset it is empty, and the URI carries no query
                    // part.
                    uriBuilderLocalVar.Query = queryStringLocalVar.ToString();

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    // The URI is taken after the query is set, so the parameter is included in the
                    // request.
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    BearerToken bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(bearerTokenLocalVar);
                    bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    string[] accepts = new string[] {
                        "application/json"
                    };

                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(accepts))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    // A GET with no content, so there is no Content-Type step.
                    httpRequestMessageLocalVar.Method = new HttpMethod("GET");

                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        // The wrapper gets the endpoint string without the query, so the all value
                        // is not part of it.
                        var apiResponseLocalVar = new VtxosApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/wallet/vtxos", requestedAtLocalVar, _jsonSerializerOptions);
                        AfterVtxosDefaultImplementation(apiResponseLocalVar, all);

                        Events.ExecuteOnVtxos(apiResponseLocalVar);

                        // A 429 reply starts rate limiting on the token, as for the other
                        // endpoints.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // The reported path does not include the query. The all option is passed
                // separately but is not logged.
                OnErrorVtxosDefaultImplementation(e, "/api/v1/wallet/vtxos", uriBuilderLocalVar.Path, all);
                Events.ExecuteOnErrorVtxos(e);
                throw;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null delete request and otherwise does nothing.
        /// </summary>
        private void ValidateWalletDelete(WalletDeleteRequest walletDeleteRequest)
        {
            if (walletDeleteRequest == null)
                throw new ArgumentNullException(nameof(walletDeleteRequest));
        }

        private void AfterWalletDeleteDefaultImplementation(IWalletDeleteApiResponse apiResponseLocalVar, WalletDeleteRequest walletDeleteRequest)
        {
            // Same timing line as the other endpoints. The delete request is accepted but not
            // logged.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="exceptionLocalVar">Exception</param>
        /// <param name="pathFormatLocalVar">The UriTemplate path format</param>
        ///  <param name="pathLocalVar">The formatted UriTemplate path</param>
        /// <param name="walletDeleteRequest"></param>
        private void OnErrorWalletDeleteDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, WalletDeleteRequest walletDeleteRequest)
        {
            // Only the exception is written. The paths and the request are accepted but not used.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ApiResponseException"></exception>
        /// <param name="walletDeleteRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of <see cref="IWalletDeleteApiResponse"/>?</returns>
        public async Task<IWalletDeleteApiResponse> WalletDeleteOrDefaultAsync(WalletDeleteRequest walletDeleteRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                // Awaited inside the try so that any failure from WalletDeleteAsync is caught
                // here.
                return await WalletDeleteAsync(walletDeleteRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Any exception becomes a null result, so callers must null-check instead of
                // catching.
                return default(IWalletDeleteApiResponse?);
            }
        }
    }
}
