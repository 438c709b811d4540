using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Mime;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <inheritdoc cref="IWalletApi" />
    public sealed partial class WalletApi : IWalletApi
    {
        /// <inheritdoc cref="ApiResponse" />
        public partial class SyncMailboxApiResponse : Client.ApiResponse, ISyncMailboxApiResponse
        {
            #region 500 Internal Server Error

            private InternalServerError? DefaultInternalServerError()
            {
                // The status is checked before the body is touched. Any other status returns null,
                // so TryInternalServerError returns false and logs nothing.
                if (!IsInternalServerError)
                    return default;

                // The null-forgiving RawContent goes straight to the serializer. A null body
                // throws ArgumentNullException and malformed JSON throws JsonException; both reach
                // a caller of InternalServerError(), but TryInternalServerError catches and logs
                // them. A body of JSON null returns null without an exception.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                // The out parameter must be assigned before the try block. If deserialization
                // throws, it stays null and the method returns false.
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Every exception is caught, logged with the status this branch expected, and
                    // swallowed. A Try method reports failure by returning false, not by throwing.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // This keeps the NotNullWhen(true) contract: true only with a non-null result.
                // False covers three cases: a different status, a body of JSON null, or a failed
                // deserialization.
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // The status code fills the {code} placeholder as a structured value. The shared
                // event id lets all deserialization failures be filtered together.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion 500 Internal Server Error
        }
        /// <inheritdoc cref="ApiResponse" />
        public class VtxosApiResponse : Client.ApiResponse, IVtxosApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Construct the response using an HttpRequestMessage
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public VtxosApiResponse(ILogger<WalletApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string? rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The logger is used only to report deserialization failures caught by the Try
                // methods.
                Logger = logger;
            }

            /// <summary>
            /// Construct the response using a stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public VtxosApiResponse(ILogger<WalletApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // This is the stream-based counterpart. Reading the body is left to the base
                // class, so Logger is the only state this class adds.
                Logger = logger;
            }
            #region 200 OK

            /// <summary>
            /// Returns true if the response is 200 OK.
            /// IsOk may return false and RawContent contain a valid response from the server.
            /// IsOk is false when Status Code is other than 200.
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 OK.
            /// </summary>
            /// <returns></returns>
            public List<WalletVtxoInfo> Ok()
            {
                // The return type is non-nullable, yet this returns null when the status is not
                // 200 or the body is JSON null. Check IsOk first or call TryOk.
                return DefaultOk()!;
            }

            private List<WalletVtxoInfo>? DefaultOk()
            {
                if (!IsOk)
                    return default;

                // An empty JSON array gives an empty, non-null list, so TryOk returns true for it.
                // A true result does not mean at least one item came back.
                return JsonSerializer.Deserialize<List<WalletVtxoInfo>>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out List<WalletVtxoInfo>? result)
            {
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // The status passed here is the one the guard expected. Since the guard
                    // passed, it equals the actual response status.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                return result != null;
            }

            #endregion 200 OK
            #region 500 Internal Server Error

            /// <summary>
            /// Returns true if the response is 500 Internal Server Error.
            /// IsInternalServerError may return false and RawContent contain a valid response from the server.
            /// IsInternalServerError is false when Status Code is other than 500.
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 Internal Server Error.
            /// </summary>
            /// <returns></returns>
            public InternalServerError? InternalServerError()
            {
                // Returns null for any status other than 500 and for a body of JSON null.
                return DefaultInternalServerError()!;
            }

            private InternalServerError? DefaultInternalServerError()
            {
                // A response decodes under at most one status branch, because each guard compares
                // against a single code.
                if (!IsInternalServerError)
                    return default;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// Each response class holds its own copy of this method and its own Logger. A change
            /// to the log wording or event id must be repeated in every class.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion 500 Internal Server Error
        }
        /// <inheritdoc cref="ApiResponse" />
        public class WalletDeleteApiResponse : Client.ApiResponse, IWalletDeleteApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Construct the response using an HttpRequestMessage
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public WalletDeleteApiResponse(ILogger<WalletApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string? rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Construct the response using a stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public WalletDeleteApiResponse(ILogger<WalletApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }
            #region 200 OK

            /// <summary>
            /// Returns true if the response is 200 OK.
            /// IsOk may return false and RawContent contain a valid response from the server.
            /// IsOk is false when Status Code is other than 200.
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 OK.
            /// </summary>
            /// <returns></returns>
            public WalletDeleteResponse? Ok()
            {
                // Returns null when the status is not 200 or the body is JSON null.
                return DefaultOk()!;
            }

            private WalletDeleteResponse? DefaultOk()
            {
                // Only 200, 400 and 500 are decoded for this response. Any other status, such as
                // 404, makes every Try method return false without logging.
                if (!IsOk)
                    return default;

                return JsonSerializer.Deserialize<WalletDeleteResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out WalletDeleteResponse? result)
            {
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // Logged as OK because the guard in DefaultOk has already confirmed a 200
                    // status.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                return result != null;
            }

            #endregion 200 OK
            #region 400 Bad Request

            /// <summary>
            /// Returns true if the response is 400 Bad Request.
            /// IsBadRequest may return false, and RawContent contain a valid response from the server.
            /// IsBadRequest is false when Status Code is other than 400.
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 400 Bad Request.
            /// </summary>
            /// <returns></returns>
            public BadRequestError? BadRequest()
            {
                return DefaultBadRequest()!;
            }

            private BadRequestError? DefaultBadRequest()
            {
                // Any status other than 400 returns null here, so TryBadRequest returns false and
                // logs nothing.
                if (!IsBadRequest)
                    return default;

                // Malformed JSON throws JsonException to a direct caller of BadRequest().
                // TryBadRequest logs it under 400 instead.
                return JsonSerializer.Deserialize<BadRequestError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError? result)
            {
                result = default;

                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    // The exception is swallowed after logging, so TryBadRequest never surfaces a
                    // deserialization error to its caller.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.BadRequest);
                }

                // False covers both a non-400 status and a body that failed to deserialize. Only
                // the log tells them apart.
                return result != null;
            }

            #endregion 400 Bad Request
            #region 500 Internal Server Error

            /// <summary>
            /// Returns true if the response is 500 Internal Server Error.
            /// IsInternalServerError may return false, and RawContent contain a valid response from the server.
            /// IsInternalServerError is false when Status Code is other than 500.
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 Internal Server Error.
            /// </summary>
            /// <returns></returns>
            public InternalServerError? InternalServerError()
            {
                return DefaultInternalServerError()!;
            }

            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return default;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// The event id and message match the other response classes, so failures from every
            /// endpoint share one log event.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion 500 Internal Server Error
        }
        /// <inheritdoc cref="ApiResponse" />
        public class WalletExistsApiResponse : Client.ApiResponse, IWalletExistsApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Construct the response using an HttpRequestMessage
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public WalletExistsApiResponse(ILogger<WalletApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string? rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Construct the response using a stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public WalletExistsApiResponse(ILogger<WalletApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }
            #region 200 OK

            /// <summary>
            /// Returns true if the response is 200 OK.
            /// IsOk may return false and RawContent contain a valid response from the server.
            /// IsOk is false when Status Code is other than 200.
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 OK.
            /// </summary>
            /// <returns></returns>
            public WalletExistsResponse? Ok()
            {
                return DefaultOk()!;
            }

            private WalletExistsResponse? DefaultOk()
            {
                // Only 200 and 500 are decoded for this response. A 400 or any other status makes
                // both Try methods return false without logging.
                if (!IsOk)
                    return default;

                // The body is parsed on every call to Ok() or TryOk(); nothing is cached between
                // calls.
                return JsonSerializer.Deserialize<WalletExistsResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out WalletExistsResponse? result)
            {
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // Logged as OK because the guard in DefaultOk has already confirmed a 200
                    // status.
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }

                return result != null;
            }

            #endregion 200 OK
            #region 500 Internal Server Error

            /// <summary>
            /// Returns true if the response is 500 Internal Server Error.
            /// IsInternalServerError may return false, and RawContent contain a valid response from the server.
            /// IsInternalServerError is false when Status Code is other than 500.
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 Internal Server Error.
            /// </summary>
            /// <returns></returns>
            public InternalServerError? InternalServerError()
            {
                return DefaultInternalServerError()!;
            }

            private InternalServerError? DefaultInternalServerError()
            {
                // Any status other than 500 returns null here, so TryInternalServerError returns
                // false and logs nothing.
                if (!IsInternalServerError)
                    return default;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Try to deserialize the response
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }

                // False does not tell a non-500 status from a failed parse. Check
                // IsInternalServerError to separate them.
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion 500 Internal Server Error
        }
    }
}
