using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class WalletApi : IWalletApi, IApi
    {
        /// <summary>
        /// The response of the refresh-all endpoint
        /// </summary>
        public partial class RefreshAllApiResponse : ApiResponse, IRefreshAllApiResponse, IApiResponse, IOk<PendingRoundInfo>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// Returns null instead of throwing on any other status, so callers can probe each
            /// accessor in turn without checking the code first.
            /// </summary>
            private InternalServerError DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Throws JsonException on malformed or empty text and ArgumentNullException if
                // RawContent is null. A body of the JSON literal null returns null without
                // throwing.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError and the deserialized response is not null
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                // Assigned before the try so the out value is null on every path where parsing
                // throws.
                result = null;

                // Exceptions from parsing are logged and swallowed, so false has three meanings:
                // the status was not 500, the body could not be parsed, or the body parsed to
                // null. Only the status check tells these apart.
                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    // InternalServerError() parses only when the status is 500, so the code logged
                    // here always matches the response's real status.
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                // Logs under the ApiDeserializationFailed event id with the exception attached.
                // The raw body is not part of the message.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The response of the refresh-counterparty endpoint
        /// </summary>
        public class RefreshCounterpartyApiResponse : ApiResponse, IRefreshCounterpartyApiResponse, IApiResponse, IOk<PendingRoundInfo>, INotFound<NotFoundError>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Handles 200, 404 and 500 but not 400. This overload takes the body already read as
            /// text. The logger is kept for the Try methods' parse-failure reports.
            /// </summary>
            public RefreshCounterpartyApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Stream overload. Logger is set the same way, so failures are logged alike whichever
            /// overload built the response.
            /// </summary>
            public RefreshCounterpartyApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 Ok
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 Ok
            /// </summary>
            public PendingRoundInfo Ok()
            {
                return DefaultOk();
            }

            private PendingRoundInfo DefaultOk()
            {
                // The match is exact. A 201 or 204 is not treated as Ok, so this returns null for
                // it.
                if (!IsOk)
                    return null;

                // Throws on malformed, empty or null text. Ok() passes that exception straight
                // through, while TryOk catches it.
                return JsonSerializer.Deserialize<PendingRoundInfo>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 200 Ok and the deserialized response is not null
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out PendingRoundInfo result)
            {
                // Null before the try, so a parse that throws leaves the out value null.
                result = null;

                // A false result covers a non-200 status, an unreadable body, or a literal null
                // body.
                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 404 NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 404 NotFound
            /// </summary>
            public NotFoundError NotFound()
            {
                return DefaultNotFound();
            }

            private NotFoundError DefaultNotFound()
            {
                // Null for any status but 404, so NotFound() never throws on other codes.
                if (!IsNotFound)
                    return null;

                // Throws when a 404 body is not valid JSON for NotFoundError, for example a
                // plain-text page.
                return JsonSerializer.Deserialize<NotFoundError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 404 NotFound and the deserialized response is not null
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError result)
            {
                // Same contract as TryOk: false on a wrong status, a parse failure or a null
                // result.
                result = null;

                try
                {
                    result = NotFound();
                }
                catch (Exception exception)
                {
                    // Reached only for a 404 whose body failed to parse.
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.NotFound);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 InternalServerError
            /// </summary>
            public InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            private InternalServerError DefaultInternalServerError()
            {
                // Null for any status but 500.
                if (!IsInternalServerError)
                    return null;

                // Throws on a 500 body that is not valid JSON for InternalServerError.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError and the deserialized response is not null
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                // Same contract as TryOk, applied to a 500 body.
                result = null;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// Shared by every Try method in this type. The status passed in names the body that
            /// failed.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The response of the refresh-delegated endpoint
        /// </summary>
        public class RefreshDelegatedApiResponse : ApiResponse, IRefreshDelegatedApiResponse, IApiResponse, IOk<PendingRoundInfo>, IBadRequest<BadRequestError>, INotFound<NotFoundError>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Handles 200, 400, 404 and 500. The logger is kept for the Try methods' parse-failure
            /// reports.
            /// </summary>
            public RefreshDelegatedApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Stream overload, with the same logger handling as the text overload.
            /// </summary>
            public RefreshDelegatedApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 Ok
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 Ok
            /// </summary>
            public PendingRoundInfo Ok()
            {
                return DefaultOk();
            }

            /// <summary>
            /// The match is exact. Any status other than 200 gives null.
            /// </summary>
            private PendingRoundInfo DefaultOk()
            {
                if (!IsOk)
                    return null;

                // Parse failures throw from Ok() and are caught only in TryOk.
                return JsonSerializer.Deserialize<PendingRoundInfo>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 200 Ok and the deserialized response is not null
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out PendingRoundInfo result)
            {
                // Null before the try, so a failed parse returns false with a null value.
                result = null;

                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 400 BadRequest
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 400 BadRequest
            /// </summary>
            public BadRequestError BadRequest()
            {
                return DefaultBadRequest();
            }

            /// <summary>
            /// Null for any status but 400.
            /// </summary>
            private BadRequestError DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;

                // Throws when a 400 body is not valid JSON for BadRequestError.
                return JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 400 BadRequest and the deserialized response is not null
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError result)
            {
                // A false result covers a non-400 status, an unreadable body, or a literal null
                // body.
                result = null;

                try
                {
                    result = BadRequest();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.BadRequest);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 404 NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 404 NotFound
            /// </summary>
            public NotFoundError NotFound()
            {
                return DefaultNotFound();
            }

            private NotFoundError DefaultNotFound()
            {
                // Null for any status but 404.
                if (!IsNotFound)
                    return null;

                return JsonSerializer.Deserialize<NotFoundError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 404 NotFound and the deserialized response is not null
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError result)
            {
                // Same contract as the other Try methods, applied to a 404 body.
                result = null;

                try
                {
                    result = NotFound();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.NotFound);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 InternalServerError
            /// </summary>
            public InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            private InternalServerError DefaultInternalServerError()
            {
                // Null for any status but 500.
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError and the deserialized response is not null
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                // Same contract as the other Try methods, applied to a 500 body.
                result = null;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// Shared by every Try method in this type. It logs the status whose body failed to
            /// parse.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The response of the refresh-vtxos endpoint
        /// </summary>
        public class RefreshVtxosApiResponse : ApiResponse, IRefreshVtxosApiResponse, IApiResponse, IOk<PendingRoundInfo>, IBadRequest<BadRequestError>, INotFound<NotFoundError>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Handles 200, 400, 404 and 500. The logger is kept for the Try methods' parse-failure
            /// reports.
            /// </summary>
            public RefreshVtxosApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Stream overload, with the same logger handling as the text overload.
            /// </summary>
            public RefreshVtxosApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 Ok
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 Ok
            /// </summary>
            public PendingRoundInfo Ok()
            {
                return DefaultOk();
            }

            private PendingRoundInfo DefaultOk()
            {
                // The match is exact. Any status other than 200 gives null.
                if (!IsOk)
                    return null;

                // Parse failures throw from Ok() and are caught only in TryOk.
                return JsonSerializer.Deserialize<PendingRoundInfo>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 200 Ok and the deserialized response is not null
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out PendingRoundInfo result)
            {
                // Null before the try, so a failed parse returns false with a null value.
                result = null;

                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 400 BadRequest
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 400 BadRequest
            /// </summary>
            public BadRequestError BadRequest()
            {
                return DefaultBadRequest();
            }

            private BadRequestError DefaultBadRequest()
            {
                // Null for any status but 400.
                if (!IsBadRequest)
                    return null;

                return JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 400 BadRequest and the deserialized response is not null
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError result)
            {
                // A false result covers a non-400 status, an unreadable body, or a literal null
                // body.
                result = null;

                try
                {
                    result = BadRequest();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.BadRequest);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 404 NotFound
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 404 NotFound
            /// </summary>
            public NotFoundError NotFound()
            {
                return DefaultNotFound();
            }

            private NotFoundError DefaultNotFound()
            {
                // Null for any status but 404.
                if (!IsNotFound)
                    return null;

                return JsonSerializer.Deserialize<NotFoundError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 404 NotFound and the deserialized response is not null
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError result)
            {
                // Same contract as the other Try methods, applied to a 404 body.
                result = null;

                try
                {
                    result = NotFound();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.NotFound);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 InternalServerError
            /// </summary>
            public InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            private InternalServerError DefaultInternalServerError()
            {
                // Null for any status but 500.
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError and the deserialized response is not null
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                // Same contract as the other Try methods, applied to a 500 body.
                result = null;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// Shared by every Try method in this type. It logs the status whose body failed to
            /// parse.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The response of the send endpoint
        /// </summary>
        public class SendApiResponse : ApiResponse, ISendApiResponse, IApiResponse, IOk<SendResponse>, IBadRequest<BadRequestError>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Only 200, 400 and 500 have accessors here. For any other status, every accessor
            /// returns null and every Try method returns false.
            /// </summary>
            public SendApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Stream overload, with the same logger handling as the text overload.
            /// </summary>
            public SendApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 Ok
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 Ok
            /// </summary>
            public SendResponse Ok()
            {
                return DefaultOk();
            }

            private SendResponse DefaultOk()
            {
                // The match is exact. Any status other than 200 gives null.
                if (!IsOk)
                    return null;

                // Parse failures throw from Ok() and are caught only in TryOk.
                return JsonSerializer.Deserialize<SendResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 200 Ok and the deserialized response is not null
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out SendResponse result)
            {
                // Null before the try, so a failed parse returns false with a null value.
                result = null;

                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 400 BadRequest
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 400 BadRequest
            /// </summary>
            public BadRequestError BadRequest()
            {
                return DefaultBadRequest();
            }

            private BadRequestError DefaultBadRequest()
            {
                // Null for any status but 400.
                if (!IsBadRequest)
                    return null;

                return JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 400 BadRequest and the deserialized response is not null
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError result)
            {
                // A false result covers a non-400 status, an unreadable body, or a literal null
                // body.
                result = null;

                try
                {
                    result = BadRequest();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.BadRequest);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 InternalServerError
            /// </summary>
            public InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            private InternalServerError DefaultInternalServerError()
            {
                // Null for any status but 500.
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError and the deserialized response is not null
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                // Same contract as the other Try methods, applied to a 500 body.
                result = null;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// Shared by every Try method in this type. It logs the status whose body failed to
            /// parse.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The response of the send-onchain endpoint
        /// </summary>
        public class SendOnchainApiResponse : ApiResponse, ISendOnchainApiResponse, IApiResponse, IOk<OffboardResult>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// Only 200 and 500 have accessors. A 400 or 404 falls through, and every Try method
            /// returns false.
            /// </summary>
            public SendOnchainApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Stream overload, with the same logger handling as the text overload.
            /// </summary>
            public SendOnchainApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 Ok
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 Ok
            /// </summary>
            public OffboardResult Ok()
            {
                return DefaultOk();
            }

            private OffboardResult DefaultOk()
            {
                // The match is exact. Any status other than 200 gives null.
                if (!IsOk)
                    return null;

                // Parse failures throw from Ok() and are caught only in TryOk.
                return JsonSerializer.Deserialize<OffboardResult>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 200 Ok and the deserialized response is not null
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out OffboardResult result)
            {
                // Null before the try, so a failed parse returns false with a null value.
                result = null;

                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 InternalServerError
            /// </summary>
            public InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }

            private InternalServerError DefaultInternalServerError()
            {
                // Null for any status but 500.
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError and the deserialized response is not null
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                // Same contract as the other Try methods, applied to a 500 body.
                result = null;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            /// <summary>
            /// Shared by both Try methods in this type. It logs the status whose body failed to
            /// parse.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The response of the sync endpoint
        /// </summary>
        public class SyncApiResponse : ApiResponse, ISyncApiResponse, IApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// This type offers IsOk and no typed body. Any other outcome has to be read from
            /// StatusCode or RawContent.
            /// </summary>
            public SyncApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            public SyncApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 Ok
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// The response of the sync-mailbox endpoint
        /// </summary>
        public partial class SyncMailboxApiResponse : ApiResponse, ISyncMailboxApiResponse, IApiResponse, IOk<MailboxSyncResponse>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// The logger is kept for TryOk's parse-failure report.
            /// </summary>
            public SyncMailboxApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Stream overload, with the same logger handling as the text overload.
            /// </summary>
            public SyncMailboxApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if the response is 200 Ok
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 200 Ok
            /// </summary>
            public MailboxSyncResponse Ok()
            {
                return DefaultOk();
            }

            private MailboxSyncResponse DefaultOk()
            {
                // The match is exact. Any status other than 200 gives null.
                if (!IsOk)
                    return null;

                // Parse failures throw from Ok() and are caught only in TryOk.
                return JsonSerializer.Deserialize<MailboxSyncResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns true if the response is 200 Ok and the deserialized response is not null
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out MailboxSyncResponse result)
            {
                // Null before the try, so a failed parse returns false with a null value.
                result = null;

                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    // Reached only for a 200 whose body failed to parse, so the logged code is
                    // always 200.
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }

                return result != null;
            }

            /// <summary>
            /// Returns true if the response is 500 InternalServerError
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Deserializes the response if the response is 500 InternalServerError
            /// </summary>
            public InternalServerError InternalServerError()
            {
                return DefaultInternalServerError();
            }
        }
    }
}
