/*
 * Sends wallet requests to an HTTP server and wraps each reply in a typed response object. The
 * requests cover the mnemonic, movements, next round, offboarding everything, offboarding chosen
 * VTXOs and peeking an address by index. Every public async method runs one pipeline: build the
 * URL from HttpClient.BaseAddress plus a fixed route, attach a bearer token and a JSON Accept
 * header, send, and read the body as a string. It then logs through an After helper, raises the
 * matching Events callback and, on HTTP 429, calls BeginRateLimit on the token used. Failures pass
 * through an OnError helper and an error event before being rethrown, and each OrDefault variant
 * turns any thrown exception into null.
 */
using System.Text.Json;


using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;
using Second.Elnevan.Api;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class WalletApi : IWalletApi
    {
/// <summary>
/// Verify the mnemonic.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IMnemonicApiResponse</returns>
public async System.Threading.Tasks.Task<IMnemonicApiResponse?> MnemonicOrDefaultAsync(CancellationToken cancellationToken = default)
{
    // Any exception from MnemonicAsync is swallowed here, including cancellation or a transport
    // failure. By the time it arrives, MnemonicAsync has already run its error handler and raised
    // the error event, so a caller that gets null loses only the exception object.
    try
    {
        return await MnemonicAsync(cancellationToken).ConfigureAwait(false);
    }
    catch(Exception)
    {
        // Null here means the call threw. A reply with an error status such as 404 or 429 does not
        // throw, so it comes back as a non-null response object.
        return null;
    }
}

/// <summary>
/// Verify the mnemonic.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IMnemonicApiResponse</returns>
public async System.Threading.Tasks.Task<IMnemonicApiResponse?> MnemonicAsync(CancellationToken cancellationToken = default)
{
    // Declared outside the try so the catch block can hand the error handler whatever path the
    // builder held when the failure happened, even if that was before the route was assigned.
    UriBuilder uriBuilderLocalVar = new UriBuilder();
    try
    {
        using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
        {
            // The null-forgiving operator only silences the compiler. With no BaseAddress set,
            // this line throws NullReferenceException, which the catch below reports and rethrows.
            uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
            // Only host, port and scheme are copied from BaseAddress, so any query or fragment on
            // it is not carried into the request URL.
            uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
            uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
            
            // A root base path takes the route unchanged. Any other base has trailing slashes
            // trimmed before the route is appended, so "/elnevan/" and "/elnevan" both give
            // "/elnevan/api/v1/wallet/mnemonic" with no doubled slash.
            uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                    ? "/api/v1/wallet/mnemonic"
                                    : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/mnemonic";
            // Holds every token applied to this request so a 429 reply can start rate limiting on
            // each one; only the bearer token is added here.
            List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
            httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

            // The provider's result is hard-cast to BearerToken. A token of another type fails
            // with InvalidCastException inside the try, so it is logged and rethrown like any
            // other failure.
            var bearerTokenLocalVar = (BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
            tokenBaseLocalVars.Add(bearerTokenLocalVar);
            // The token writes itself into the request headers before the request is sent.
            bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

            // SelectHeaderAcceptArray decides which of the listed media types reach the Accept
            // header, and each returned value is added in turn.
            foreach (var mediaType in ClientUtils.SelectHeaderAcceptArray(new string[] {  "application/json" }))
            {
                httpRequestMessageLocalVar.Headers.Accept.Add(mediaType);
            }

            httpRequestMessageLocalVar.Method = HttpMethod.Get;

            // Taken in UTC right before sending. The elapsed time the After helper logs is
            // measured from this stamp, so it covers the round trip and the body download.
            DateTime requestedAtLocalVar = DateTime.UtcNow;

            // The response is disposed when this block ends; the body has already been copied into
            // a string by then.
            using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
            {
                var statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;
                // The whole body is read into memory as text before the typed response is built,
                // so parsing works from this string rather than the stream.
                var contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                // The constructor receives the route template rather than the full URL, the send
                // timestamp, and the shared serializer options for later deserialization.
                MnemonicApiResponse apiResponseLocalVar = new MnemonicApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/wallet/mnemonic", requestedAtLocalVar, _jsonSerializerOptions);

                // Logging runs before subscribers are notified. If an event handler throws,
                // control jumps to the catch block and the error path runs even though the server
                // did reply.
                AfterMnemonicDefaultImplementation(apiResponseLocalVar);

                Events.ExecuteOnMnemonic(apiResponseLocalVar);

                // A 429 reply is still returned normally. Its only extra effect is calling
                // BeginRateLimit on each token that went into this request.
                if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                {
                    foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                    {
                        tokenBaseLocalVar.BeginRateLimit();
                    }
                }
                return apiResponseLocalVar;
            }
        }
    }
    catch(Exception e)
    {
         // Passes both the route template and the concrete path built so far, so a handler can
         // tell which operation failed and for which URL.
         OnErrorMnemonicDefaultImplementation(e, "/api/v1/wallet/mnemonic", uriBuilderLocalVar.Path);
         Events.ExecuteOnErrorMnemonic(e);
         // A bare throw keeps the original stack trace, so the caller sees the exception from its
         // real source after logging and the error event have run.
         throw;
    }
}


/// <summary>
/// Logs one line per completed Movements call: elapsed seconds left-aligned in a nine-character
/// column, then status code and path. For example, a 0.25 second reply with status OK prints "0.25"
/// padded to nine characters, then "OK", then the path.
/// </summary>
private void AfterMovementsDefaultImplementation(IMovementsApiResponse apiResponseLocalVar)
{
    Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
}
/// <summary>
/// Writes the exception under the ApiRequestFailed event with one fixed message, the same text used
/// by every operation's error helper.
/// </summary>
private void OnErrorMovementsDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
{
    Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
}
/// <summary>
/// Return all movements.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IMovementsApiResponse</returns>
public async System.Threading.Tasks.Task<IMovementsApiResponse?> MovementsOrDefaultAsync(CancellationToken cancellationToken = default)
{
    // Same contract as the mnemonic wrapper: any failure of MovementsAsync is already logged and
    // raised as an error event before it reaches this catch.
    try
    {
        return await MovementsAsync(cancellationToken).ConfigureAwait(false);
    }
    catch(Exception)
    {
        // Only exceptions become null; HTTP error statuses arrive as a response object.
        return null;
    }
}

/// <summary>
/// Return all movements.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IMovementsApiResponse</returns>
public async System.Threading.Tasks.Task<IMovementsApiResponse?> MovementsAsync(CancellationToken cancellationToken = default)
{
    // Kept outside the try so the catch can report the path even when the failure happens before
    // it is set.
    UriBuilder uriBuilderLocalVar = new UriBuilder();
    try
    {
        using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
        {
            uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
            uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
            uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
            
            // The base path is joined the same way as in MnemonicAsync, so a base of "/elnevan/"
            // gives "/elnevan/api/v1/wallet/movements".
            uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                    ? "/api/v1/wallet/movements"
                                    : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/movements";
            // Tracks the tokens used, so a 429 reply rate-limits exactly these.
            List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
            httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

            // A non-bearer token from the provider fails the cast and goes to the catch block.
            var bearerTokenLocalVar = (BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
            tokenBaseLocalVars.Add(bearerTokenLocalVar);
            bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

            // Adds each media type chosen by SelectHeaderAcceptArray to the Accept header.
            foreach (var mediaType in ClientUtils.SelectHeaderAcceptArray(new string[] {  "application/json" }))
            {
                httpRequestMessageLocalVar.Headers.Accept.Add(mediaType);
            }

            httpRequestMessageLocalVar.Method = HttpMethod.Get;

            // Start time for the duration written by AfterMovementsDefaultImplementation.
            DateTime requestedAtLocalVar = DateTime.UtcNow;

            using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
            {
                var statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;
                var contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                // The body string and route template go into the response; any parsing is left to
                // the response type.
                MovementsApiResponse apiResponseLocalVar = new MovementsApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/wallet/movements", requestedAtLocalVar, _jsonSerializerOptions);

                // Log first, then notify subscribers; an exception from a subscriber is treated as
                // a failed call.
                AfterMovementsDefaultImplementation(apiResponseLocalVar);

                Events.ExecuteOnMovements(apiResponseLocalVar);

                // A 429 reply still returns normally after BeginRateLimit has been called on each
                // token used.
                if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                {
                    foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                    {
                        tokenBaseLocalVar.BeginRateLimit();
                    }
                }
                return apiResponseLocalVar;
            }
        }
    }
    catch(Exception e)
    {
         // Error handler and error event both run before the rethrow, in that order.
         OnErrorMovementsDefaultImplementation(e, "/api/v1/wallet/movements", uriBuilderLocalVar.Path);
         Events.ExecuteOnErrorMovements(e);
         throw;
    }
}


/// <summary>
/// Same log line format as the other After helpers, applied to next-round replies.
/// </summary>
private void AfterNextRoundDefaultImplementation(INextRoundApiResponse apiResponseLocalVar)
{
    Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
}
/// <summary>
/// Fixed-message error log for the next-round call.
/// </summary>
private void OnErrorNextRoundDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
{
    Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
}
/// <summary>
/// Return the next round ID.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of INextRoundApiResponse</returns>
public async System.Threading.Tasks.Task<INextRoundApiResponse?> NextRoundOrDefaultAsync(CancellationToken cancellationToken = default)
{
    // Exceptions from NextRoundAsync are logged there first, then swallowed here.
    try
    {
        return await NextRoundAsync(cancellationToken).ConfigureAwait(false);
    }
    catch(Exception)
    {
        // Null signals a thrown exception, not an error status code.
        return null;
    }
}

/// <summary>
/// Return the next round ID.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of INextRoundApiResponse</returns>
public async System.Threading.Tasks.Task<INextRoundApiResponse?> NextRoundAsync(CancellationToken cancellationToken = default)
{
    // Outside the try so the catch can read the path.
    UriBuilder uriBuilderLocalVar = new UriBuilder();
    try
    {
        using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
        {
            uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
            uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
            uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
            
            // With a base of "/" the path is "/api/v1/wallet/next-round"; with "/svc/" it becomes
            // "/svc/api/v1/wallet/next-round".
            uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                    ? "/api/v1/wallet/next-round"
                                    : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/next-round";
            // Tokens collected here are the ones rate-limited on a 429 reply.
            List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
            httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

            // The cast to BearerToken is enforced at runtime, and a mismatch is handled by the
            // catch.
            var bearerTokenLocalVar = (BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
            tokenBaseLocalVars.Add(bearerTokenLocalVar);
            bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

            foreach (var mediaType in ClientUtils.SelectHeaderAcceptArray(new string[] {  "application/json" }))
            {
                httpRequestMessageLocalVar.Headers.Accept.Add(mediaType);
            }

            httpRequestMessageLocalVar.Method = HttpMethod.Get;

            // Start time for the logged duration.
            DateTime requestedAtLocalVar = DateTime.UtcNow;

            using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
            {
                var statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;
                var contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                // The response is built from the buffered body and the route template.
                NextRoundApiResponse apiResponseLocalVar = new NextRoundApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/wallet/next-round", requestedAtLocalVar, _jsonSerializerOptions);

                // Log, then event, then the rate-limit check; a throwing subscriber sends control
                // to the catch.
                AfterNextRoundDefaultImplementation(apiResponseLocalVar);

                Events.ExecuteOnNextRound(apiResponseLocalVar);

                // A 429 reply is returned as is, after rate limiting begins on the used token.
                if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                {
                    foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                    {
                        tokenBaseLocalVar.BeginRateLimit();
                    }
                }
                return apiResponseLocalVar;
            }
        }
    }
    catch(Exception e)
    {
         // Reports the failure with template and concrete path, raises the error event, then
         // rethrows.
         OnErrorNextRoundDefaultImplementation(e, "/api/v1/wallet/next-round", uriBuilderLocalVar.Path);
         Events.ExecuteOnErrorNextRound(e);
         throw;
    }
}
/// <summary>
/// Rejects a null request with ArgumentNullException. It runs inside OffboardAllAsync's try, so
/// even this argument error is logged, raised as an error event and rethrown, and
/// OffboardAllOrDefaultAsync turns it into null.
/// </summary>
private void ValidateOffboardAll(OffboardAllRequest offboardAllRequest)
{
    if (offboardAllRequest == null)
        throw new ArgumentNullException(nameof(offboardAllRequest));
}
/// <summary>
/// Takes the request as well as the response, but the logged line holds only the duration, status
/// code and path.
/// </summary>
private void AfterOffboardAllDefaultImplementation(IOffboardAllApiResponse apiResponseLocalVar, OffboardAllRequest offboardAllRequest)
{
    Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
}
/// <summary>
/// Logs the exception with the fixed message; the path and request arguments do not appear in it.
/// </summary>
private void OnErrorOffboardAllDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, OffboardAllRequest offboardAllRequest)
{
    Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
}
/// <summary>
/// Offboard all funds.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="offboardAllRequest"></param>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IOffboardAllApiResponse</returns>
public async System.Threading.Tasks.Task<IOffboardAllApiResponse?> OffboardAllOrDefaultAsync(OffboardAllRequest offboardAllRequest, CancellationToken cancellationToken = default)
{
    // A null request fails validation inside OffboardAllAsync and surfaces here as null, after
    // being logged.
    try
    {
        return await OffboardAllAsync(offboardAllRequest, cancellationToken).ConfigureAwait(false);
    }
    catch(Exception)
    {
        // Null covers validation, transport and cancellation failures alike.
        return null;
    }
}

/// <summary>
/// Offboard all funds.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="offboardAllRequest"></param>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IOffboardAllApiResponse</returns>
public async System.Threading.Tasks.Task<IOffboardAllApiResponse?> OffboardAllAsync(OffboardAllRequest offboardAllRequest, CancellationToken cancellationToken = default)
{
    // Outside the try, so a validation failure reports the builder's path before any route is set.
    UriBuilder uriBuilderLocalVar = new UriBuilder();
    try
    {
        // Validation runs before the request message exists, so a null body never reaches
        // serialization.
        ValidateOffboardAll(offboardAllRequest);

        using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
        {
            uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
            uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
            uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

            // Joins the base path and route with the same rule as the GET calls.
            uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                  ? "/api/v1/wallet/offboard/all"
                                  : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/offboard/all";
            // A request that is a FileParameter is sent as its raw stream; any other request is
            // serialized to JSON with the shared options. StringContent starts with a text/plain
            // content type, which the next step replaces.
            httpRequestMessageLocalVar.Content = ((object)offboardAllRequest is FileParameter fileParameter)
                ? new StreamContent(fileParameter.Content)
                : new StringContent(JsonSerializer.Serialize(offboardAllRequest, _jsonSerializerOptions));
            // Only the bearer token is collected for later rate limiting.
            List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
            httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

            // The token is fetched after the body is built, so a serialization error fails the
            // call before any token is requested.
            var bearerTokenLocalVar = (BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
            tokenBaseLocalVars.Add(bearerTokenLocalVar);
            bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

            // Content-Type is overwritten only when a media type is selected and a body exists, so
            // the JSON body carries the selected type instead of text/plain.
            var contentTypeLocalVar = ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
            if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
            {
                httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);
            }


            // Adds each selected Accept media type, as in the GET calls.
            foreach (var mediaType in ClientUtils.SelectHeaderAcceptArray(new string[] {  "application/json" }))
            {
                httpRequestMessageLocalVar.Headers.Accept.Add(mediaType);
            }

            // POST is set last, but nothing reads Method before SendAsync, so the order is
            // harmless.
            httpRequestMessageLocalVar.Method = HttpMethod.Post;

            // Start time for the duration logged after the reply.
            DateTime requestedAtLocalVar = DateTime.UtcNow;

            using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
            {
                var statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;
                var contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                // The route template and buffered body go into the response object.
                OffboardAllApiResponse apiResponseLocalVar = new OffboardAllApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/wallet/offboard/all", requestedAtLocalVar, _jsonSerializerOptions);

                // The After helper also receives the original request object.
                AfterOffboardAllDefaultImplementation(apiResponseLocalVar, offboardAllRequest);

                Events.ExecuteOnOffboardAll(apiResponseLocalVar);

                // On 429, BeginRateLimit runs on the used token and the response is still
                // returned.
                if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                {
                    foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                    {
                        tokenBaseLocalVar.BeginRateLimit();
                    }
                }
                return apiResponseLocalVar;
            }
        }
    }
    catch(Exception e)
    {
         // The error handler also gets the request, which may be null if validation is what
         // failed.
         OnErrorOffboardAllDefaultImplementation(e, "/api/v1/wallet/offboard/all", uriBuilderLocalVar.Path, offboardAllRequest);
         Events.ExecuteOnErrorOffboardAll(e);
         throw;
    }
}
/// <summary>
/// Null check for the VTXO offboard body. Its ArgumentNullException is raised inside the try of
/// OffboardVtxosAsync, so it is logged, raised as an error event and rethrown.
/// </summary>
private void ValidateOffboardVtxos(OffboardVtxosRequest offboardVtxosRequest)
{
    if (offboardVtxosRequest == null)
        throw new ArgumentNullException(nameof(offboardVtxosRequest));
}
/// <summary>
/// Same log format as the other After helpers; the request parameter is not part of the message.
/// </summary>
private void AfterOffboardVtxosDefaultImplementation(IOffboardVtxosApiResponse apiResponseLocalVar, OffboardVtxosRequest offboardVtxosRequest)
{
    Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
}
/// <summary>
/// Fixed-message error log; the request and paths do not appear in the text.
/// </summary>
private void OnErrorOffboardVtxosDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, OffboardVtxosRequest offboardVtxosRequest)
{
    Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
}
/// <summary>
/// Offboard all provided VTXOs.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="offboardVtxosRequest"></param>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IOffboardVtxosApiResponse</returns>
public async System.Threading.Tasks.Task<IOffboardVtxosApiResponse?> OffboardVtxosOrDefaultAsync(OffboardVtxosRequest offboardVtxosRequest, CancellationToken cancellationToken = default)
{
    // Turns any failure of OffboardVtxosAsync, including a null request, into null after it has
    // been logged.
    try
    {
        return await OffboardVtxosAsync(offboardVtxosRequest, cancellationToken).ConfigureAwait(false);
    }
    catch(Exception)
    {
        // Null means an exception; HTTP error statuses come back as responses.
        return null;
    }
}

/// <summary>
/// Offboard all provided VTXOs.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="offboardVtxosRequest"></param>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IOffboardVtxosApiResponse</returns>
public async System.Threading.Tasks.Task<IOffboardVtxosApiResponse?> OffboardVtxosAsync(OffboardVtxosRequest offboardVtxosRequest, CancellationToken cancellationToken = default)
{
    // Outside the try so the catch sees the path state at failure time.
    UriBuilder uriBuilderLocalVar = new UriBuilder();
    try
    {
        // Fails fast on a null request before any URL or body work.
        ValidateOffboardVtxos(offboardVtxosRequest);

        using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
        {
            uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
            uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
            uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

            // Same base-path join rule; "/svc/" gives "/svc/api/v1/wallet/offboard/vtxos".
            uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                  ? "/api/v1/wallet/offboard/vtxos"
                                  : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/offboard/vtxos";
            // A FileParameter is streamed as is, and anything else is JSON-serialized with the
            // shared options.
            httpRequestMessageLocalVar.Content = ((object)offboardVtxosRequest is FileParameter fileParameter)
                ? new StreamContent(fileParameter.Content)
                : new StringContent(JsonSerializer.Serialize(offboardVtxosRequest, _jsonSerializerOptions));
            List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
            httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

            var bearerTokenLocalVar = (BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
            tokenBaseLocalVars.Add(bearerTokenLocalVar);
            bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

            // Overrides the default text/plain content type whenever a type is selected and a body
            // is present.
            var contentTypeLocalVar = ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
            if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
            {
                httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentTypeLocalVar);
            }


            foreach (var mediaType in ClientUtils.SelectHeaderAcceptArray(new string[] {  "application/json" }))
            {
                httpRequestMessageLocalVar.Headers.Accept.Add(mediaType);
            }

            // POST carries the serialized selection of VTXOs.
            httpRequestMessageLocalVar.Method = HttpMethod.Post;

            DateTime requestedAtLocalVar = DateTime.UtcNow;

            using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
            {
                var statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;
                var contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                // The response receives the route template, the buffered body and the send time.
                OffboardVtxosApiResponse apiResponseLocalVar = new OffboardVtxosApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/wallet/offboard/vtxos", requestedAtLocalVar, _jsonSerializerOptions);

                AfterOffboardVtxosDefaultImplementation(apiResponseLocalVar, offboardVtxosRequest);

                Events.ExecuteOnOffboardVtxos(apiResponseLocalVar);

                // A 429 reply starts rate limiting on the bearer token used and is still returned.
                if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                {
                    foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                    {
                        tokenBaseLocalVar.BeginRateLimit();
                    }
                }
                return apiResponseLocalVar;
            }
        }
    }
    catch(Exception e)
    {
         // Reports the failure with the request, raises the error event, then rethrows.
         OnErrorOffboardVtxosDefaultImplementation(e, "/api/v1/wallet/offboard/vtxos", uriBuilderLocalVar.Path, offboardVtxosRequest);
         Events.ExecuteOnErrorOffboardVtxos(e);
         throw;
    }
}


/// <summary>
/// Logs the peek call in the shared format; the index is accepted but not written into the log
/// line.
/// </summary>
private void AfterPeekAddressDefaultImplementation(IPeekAddressApiResponse apiResponseLocalVar, int index)
{
    Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
}
/// <summary>
/// Fixed-message error log; the index and paths are not part of the message.
/// </summary>
private void OnErrorPeekAddressDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, int index)
{
    Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
}
/// <summary>
/// Peek an address at a specific derivation index.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="index"></param>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IPeekAddressApiResponse</returns>
public async System.Threading.Tasks.Task<IPeekAddressApiResponse?> PeekAddressOrDefaultAsync(int index, CancellationToken cancellationToken = default)
{
    // Any failure of PeekAddressAsync, already logged there, becomes null here.
    try
    {
        return await PeekAddressAsync(index, cancellationToken).ConfigureAwait(false);
    }
    catch(Exception)
    {
        // A 404 or other error status still arrives as a response rather than null.
        return null;
    }
}

/// <summary>
/// Peek an address at a specific derivation index.
/// </summary>
/// <exception cref="ApiResponseException">A delegate to handle exceptions when making API calls.</exception>
/// <param name="index"></param>
/// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
/// <returns>Task of IPeekAddressApiResponse</returns>
public async System.Threading.Tasks.Task<IPeekAddressApiResponse?> PeekAddressAsync(int index, CancellationToken cancellationToken = default)
{
    // Outside the try so the error handler can report the path, with or without the index filled
    // in.
    UriBuilder uriBuilderLocalVar = new UriBuilder();
    try
    {
        using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
        {
            uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
            uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
            uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
            
            // The assigned path still contains the literal "{index}" placeholder at this point.
            uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/"
                                    ? "/api/v1/wallet/addresses/index/{index}"
                                    : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/addresses/index/{index}";
            // Setting UriBuilder.Path percent-encodes the braces, so the placeholder is looked up
            // in its escaped form "%7Bindex%7D". For index 7 the path ends in
            // "/addresses/index/7", and index 0 gives "/addresses/index/0".
            uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bindex%7D", System.Uri.EscapeDataString(index.ToString()));
            List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();
            // The URI is read only after the index is substituted, so the request targets the
            // concrete address slot.
            httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

            // Same runtime cast to BearerToken as the other calls, with failures going to the
            // catch.
            var bearerTokenLocalVar = (BearerToken) await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
            tokenBaseLocalVars.Add(bearerTokenLocalVar);
            bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

            foreach (var mediaType in ClientUtils.SelectHeaderAcceptArray(new string[] {  "application/json" }))
            {
                httpRequestMessageLocalVar.Headers.Accept.Add(mediaType);
            }

            httpRequestMessageLocalVar.Method = HttpMethod.Get;

            // Start time for the duration logged by AfterPeekAddressDefaultImplementation.
            DateTime requestedAtLocalVar = DateTime.UtcNow;

            using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
            {
                var statusCodeLocalVar = (int)httpResponseMessageLocalVar.StatusCode;
                var contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                // This constructor receives the template path containing "{index}", not the path
                // with the number substituted.
                PeekAddressApiResponse apiResponseLocalVar = new PeekAddressApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/wallet/addresses/index/{index}", requestedAtLocalVar, _jsonSerializerOptions);

                AfterPeekAddressDefaultImplementation(apiResponseLocalVar, index);

                Events.ExecuteOnPeekAddress(apiResponseLocalVar);

                // A 429 reply rate-limits the used token and is still returned.
                if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                {
                    foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                    {
                        tokenBaseLocalVar.BeginRateLimit();
                    }
                }
                return apiResponseLocalVar;
            }
        }
    }
    catch(Exception e)
    {
         // Gets the template, the concrete path (holding the number once the substitution has run)
         // and the index, then the error event fires and the exception is rethrown.
         OnErrorPeekAddressDefaultImplementation(e, "/api/v1/wallet/addresses/index/{index}", uriBuilderLocalVar.Path, index);
         Events.ExecuteOnErrorPeekAddress(e);
         throw;
    }
}


/// <summary>
/// Logs a completed pending-rounds call with elapsed seconds, status code and path, in the same
/// format as the other After helpers.
/// </summary>
private void AfterPendingRoundsDefaultImplementation(IPendingRoundsApiResponse apiResponseLocalVar)
{
    Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
}
    }
}
