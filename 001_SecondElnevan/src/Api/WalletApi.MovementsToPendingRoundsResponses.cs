using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

#nullable enable

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class WalletApi : IWalletApi
    {
        /// <summary>
        /// Contains the Mnemonic api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public partial class MnemonicApiResponse : ApiResponse, IMnemonicApiResponse
        {
            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out MnemonicResponse result)
            {
                // The out parameter is assigned before the try because Ok may throw before its
                // result is stored, and C# requires the out value to be definitely assigned on
                // every path.
                result = default;

                try
                {
                    // If Ok throws, this assignment never happens, so result keeps the default set
                    // above.
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    // The exception is logged and swallowed. The caller gets false instead of an
                    // exception, with 200 recorded as the status in the log entry.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // False when Ok returned null or threw. A throw is logged first, while a plain
                // null return is not logged.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for not found
            /// </summary>
            public bool IsNotFound => System.Net.HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the value for not found if the server responded with such.
            /// </summary>
            public NotFoundError? NotFound()
            {
                // i is always zero, so DefaultNotFound always runs and its value is returned
                // unchanged.
                int i = 0;
                NotFoundError? result = default;
                if (i == 0)
                    result = DefaultNotFound();

                return result;
            }

            /// <summary>
            /// Returns the value for not found if the server responded with such.
            /// </summary>
            private NotFoundError? DefaultNotFound()
            {
                // A 404 body is read only when the status is exactly 404. For any other status
                // this returns null without touching RawContent.
                if (!IsNotFound)
                    return default;

                var responseContent = RawContent;

                // A body that is not valid JSON, or a null RawContent, makes this throw rather
                // than return null. The JSON literal null deserializes to a null result without an
                // exception.
                return JsonSerializer.Deserialize<NotFoundError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the not found response
            /// </summary>
            /// <returns></returns>
            public bool TryNotFound([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NotFoundError? result)
            {
                // Assigned before the try so the out value is defined even when NotFound throws.
                result = default;

                try
                {
                    result = NotFound();
                }
                catch (Exception deserializationException)
                {
                    // 404 is recorded as the code, so the log entry shows which kind of body
                    // failed.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.NotFound);
                }

                // False both when the status was not 404 and when a 404 body failed. Only the
                // failure case is logged, so a false result alone does not tell them apart; check
                // IsNotFound first.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                // i is always zero, so DefaultInternalServerError always runs.
                int i = 0;
                InternalServerError? result = default;
                if (i == 0)
                    result = DefaultInternalServerError();

                return result;
            }

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // Only a status of exactly 500 is read. Other 5xx codes return null here.
                if (!IsInternalServerError)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content. TryInternalServerError catches and
                // logs that.
                return JsonSerializer.Deserialize<InternalServerError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the internal server error response
            /// </summary>
            /// <returns></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                // Assigned before the try because InternalServerError may throw before its result
                // is stored.
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception deserializationException)
                {
                    // 500 is passed as the code so the log entry names the response that failed.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.InternalServerError);
                }

                // False for a non-500 status, a null body value, or a logged deserialization
                // failure.
                return result != null;
            }

            /// <summary>
            /// Logs deserialization errors using the default logger
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Logged at error level under the ApiDeserializationFailed event id. The status
                // fills the {code} placeholder as a structured property, and the exception with
                // its stack trace is attached.
                LoggerExtensions.LogError(
                    logger: Logger,
                    eventId: RestLogEvents.ApiDeserializationFailed,
                    exception: exception,
                    message: "An error occurred while deserializing the {code} response.",
                    args: [httpStatusCode]
                );
            }
        }

        /// <summary>
        /// Contains the Movements api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public class MovementsApiResponse : ApiResponse, IMovementsApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public MovementsApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Read by OnDeserializationErrorDefaultImplementation when a body cannot be
                // deserialized.
                Logger = logger;
            }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public MovementsApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Logger is get-only, so both constructors must set it. This overload takes the
                // body as a stream instead of a string.
                Logger = logger;
            }

            /// <summary>
            /// True if a response is available
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            public List<Movement> Ok()
            {
                // i is always zero, so DefaultOk always runs. The declared return type is
                // non-nullable, yet the value is null whenever the status is not 200.
                int i = 0;
                List<Movement> result = default;
                if (i == 0)
                    result = DefaultOk();

                return result;
            }

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            private List<Movement>? DefaultOk()
            {
                // The status must be exactly 200. Any other code, including other 2xx codes such
                // as 204, skips deserialization and yields null.
                if (!IsOk)
                    return default;

                var responseContent = RawContent;

                // An empty JSON array yields an empty list, not null. Malformed JSON or a null
                // RawContent throws instead.
                return JsonSerializer.Deserialize<List<Movement>>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out List<Movement>? result)
            {
                // Assigned before the try so the out value is defined even when Ok throws.
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    // Logged with 200 as the code, and the caller sees false instead of an
                    // exception.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // The body [] gives an empty list, so this returns true with zero movements. False
                // means a non-200 status, a body of null, or a logged deserialization failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                // i is always zero, so DefaultInternalServerError always runs.
                int i = 0;
                InternalServerError? result = default;
                if (i == 0)
                    result = DefaultInternalServerError();

                return result;
            }

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // Only a status of exactly 500 is deserialized. Any other status yields null.
                if (!IsInternalServerError)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content instead of returning null.
                return JsonSerializer.Deserialize<InternalServerError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the internal server error response
            /// </summary>
            /// <returns></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception deserializationException)
                {
                    // Logged with 500 as the code and not rethrown.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.InternalServerError);
                }

                // False for a non-500 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// Logs deserialization errors using the default logger
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Same error-level entry as the other response types, keyed by the
                // ApiDeserializationFailed event id.
                LoggerExtensions.LogError(
                    logger: Logger,
                    eventId: RestLogEvents.ApiDeserializationFailed,
                    exception: exception,
                    message: "An error occurred while deserializing the {code} response.",
                    args: [httpStatusCode]
                );
            }
        }

        /// <summary>
        /// Contains the NextRound api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public class NextRoundApiResponse : ApiResponse, INextRoundApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public NextRoundApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Stored for the deserialization error log.
                Logger = logger;
            }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public NextRoundApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Stream overload of the constructor. Logger must be set here as well because it
                // is get-only.
                Logger = logger;
            }

            /// <summary>
            /// True if a response is available
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            public NextRoundStart Ok()
            {
                // i is always zero, so DefaultOk always runs. The value is null whenever the
                // status is not 200, despite the non-nullable return type.
                int i = 0;
                NextRoundStart result = default;
                if (i == 0)
                    result = DefaultOk();

                return result;
            }

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            private NextRoundStart? DefaultOk()
            {
                // The status must be exactly 200. Any other code returns null without reading the
                // body.
                if (!IsOk)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content. The JSON literal null gives a null
                // result.
                return JsonSerializer.Deserialize<NextRoundStart>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NextRoundStart? result)
            {
                // Assigned before the try so the out value is defined if Ok throws.
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    // Logged with 200 as the code, and the exception does not reach the caller.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // False for a non-200 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for not found
            /// </summary>
            public bool IsNotFound => System.Net.HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the value for not found if the server responded with such.
            /// </summary>
            public NotFoundError? NotFound()
            {
                // i is always zero, so DefaultNotFound always runs.
                int i = 0;
                NotFoundError? result = default;
                if (i == 0)
                    result = DefaultNotFound();

                return result;
            }

            /// <summary>
            /// Returns the value for not found if the server responded with such.
            /// </summary>
            private NotFoundError? DefaultNotFound()
            {
                // Only an exact 404 is deserialized. Every other status yields null.
                if (!IsNotFound)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content rather than returning null.
                return JsonSerializer.Deserialize<NotFoundError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the not found response
            /// </summary>
            /// <returns></returns>
            public bool TryNotFound([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NotFoundError? result)
            {
                // Assigned before the try so the out value is defined if NotFound throws.
                result = default;

                try
                {
                    result = NotFound();
                }
                catch (Exception deserializationException)
                {
                    // Logged with 404 as the code.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.NotFound);
                }

                // False for a non-404 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                // i is always zero, so DefaultInternalServerError always runs.
                int i = 0;
                InternalServerError? result = default;
                if (i == 0)
                    result = DefaultInternalServerError();

                return result;
            }

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // Only an exact 500 is deserialized.
                if (!IsInternalServerError)
                    return default;

                var responseContent = RawContent;

                return JsonSerializer.Deserialize<InternalServerError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the internal server error response
            /// </summary>
            /// <returns></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                // Assigned before the try so the out value is defined on the exception path.
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception deserializationException)
                {
                    // Logged with 500 as the code, then swallowed.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.InternalServerError);
                }

                // False for a non-500 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// Logs deserialization errors using the default logger
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                LoggerExtensions.LogError(
                    logger: Logger,
                    eventId: RestLogEvents.ApiDeserializationFailed,
                    exception: exception,
                    message: "An error occurred while deserializing the {code} response.",
                    args: [httpStatusCode]
                );
            }
        }

        /// <summary>
        /// Contains the OffboardAll api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public class OffboardAllApiResponse : ApiResponse, IOffboardAllApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public OffboardAllApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public OffboardAllApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// True if a response is available
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            public OffboardResult Ok()
            {
                // i is always zero, so DefaultOk always runs. The value is null for any status
                // other than 200.
                int i = 0;
                OffboardResult result = default;
                if (i == 0)
                    result = DefaultOk();

                return result;
            }

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            private OffboardResult? DefaultOk()
            {
                // The status must be exactly 200. Other codes skip deserialization and yield null.
                if (!IsOk)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content. TryOk turns that into a logged false.
                return JsonSerializer.Deserialize<OffboardResult>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out OffboardResult? result)
            {
                // Assigned before the try so the out value is defined if Ok throws.
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // False for a non-200 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                // i is always zero, so DefaultInternalServerError always runs.
                int i = 0;
                InternalServerError? result = default;
                if (i == 0)
                    result = DefaultInternalServerError();

                return result;
            }

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // Only an exact 500 is deserialized.
                if (!IsInternalServerError)
                    return default;

                var responseContent = RawContent;

                return JsonSerializer.Deserialize<InternalServerError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the internal server error response
            /// </summary>
            /// <returns></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                // Assigned before the try for the exception path.
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.InternalServerError);
                }

                // False for a non-500 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// Logs deserialization errors using the default logger
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                LoggerExtensions.LogError(
                    logger: Logger,
                    eventId: RestLogEvents.ApiDeserializationFailed,
                    exception: exception,
                    message: "An error occurred while deserializing the {code} response.",
                    args: [httpStatusCode]
                );
            }
        }

        /// <summary>
        /// Contains the OffboardVtxos api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public class OffboardVtxosApiResponse : ApiResponse, IOffboardVtxosApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public OffboardVtxosApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public OffboardVtxosApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// True if a response is available
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            public OffboardResult Ok()
            {
                // i is always zero, so DefaultOk always runs. The value is null for any status
                // other than 200.
                int i = 0;
                OffboardResult result = default;
                if (i == 0)
                    result = DefaultOk();

                return result;
            }

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            private OffboardResult? DefaultOk()
            {
                // The status must be exactly 200. Other codes yield null without reading the body.
                if (!IsOk)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content rather than returning null.
                return JsonSerializer.Deserialize<OffboardResult>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out OffboardResult? result)
            {
                // Assigned before the try so the out value is defined if Ok throws.
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // False for a non-200 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for bad request
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Returns the value for bad request if the server responded with such.
            /// </summary>
            public BadRequestError? BadRequest()
            {
                // i is always zero, so DefaultBadRequest always runs.
                int i = 0;
                BadRequestError? result = default;
                if (i == 0)
                    result = DefaultBadRequest();

                return result;
            }

            /// <summary>
            /// Returns the value for bad request if the server responded with such.
            /// </summary>
            private BadRequestError? DefaultBadRequest()
            {
                // Only an exact 400 is deserialized. Other 4xx codes such as 422 yield null.
                if (!IsBadRequest)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content. TryBadRequest catches and logs it.
                return JsonSerializer.Deserialize<BadRequestError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the bad request response
            /// </summary>
            /// <returns></returns>
            public bool TryBadRequest([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BadRequestError? result)
            {
                // Assigned before the try so the out value is defined if BadRequest throws.
                result = default;

                try
                {
                    result = BadRequest();
                }
                catch (Exception deserializationException)
                {
                    // Logged with 400 as the code so the entry shows which body failed.
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.BadRequest);
                }

                // False for a non-400 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for not found
            /// </summary>
            public bool IsNotFound => System.Net.HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the value for not found if the server responded with such.
            /// </summary>
            public NotFoundError? NotFound()
            {
                // i is always zero, so DefaultNotFound always runs.
                int i = 0;
                NotFoundError? result = default;
                if (i == 0)
                    result = DefaultNotFound();

                return result;
            }

            /// <summary>
            /// Returns the value for not found if the server responded with such.
            /// </summary>
            private NotFoundError? DefaultNotFound()
            {
                // Only an exact 404 is deserialized.
                if (!IsNotFound)
                    return default;

                var responseContent = RawContent;

                return JsonSerializer.Deserialize<NotFoundError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the not found response
            /// </summary>
            /// <returns></returns>
            public bool TryNotFound([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NotFoundError? result)
            {
                // Assigned before the try for the exception path.
                result = default;

                try
                {
                    result = NotFound();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.NotFound);
                }

                // False for a non-404 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Logs deserialization errors using the default logger
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // Error-level entry under ApiDeserializationFailed, carrying the status as the
                // {code} property.
                LoggerExtensions.LogError(
                    logger: Logger,
                    eventId: RestLogEvents.ApiDeserializationFailed,
                    exception: exception,
                    message: "An error occurred while deserializing the {code} response.",
                    args: [httpStatusCode]
                );
            }
        }

        /// <summary>
        /// Contains the PeekAddress api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public class PeekAddressApiResponse : ApiResponse, IPeekAddressApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public PeekAddressApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public PeekAddressApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// True if a response is available
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            public ArkAddressResponse Ok()
            {
                // i is always zero, so DefaultOk always runs. The value is null for any status
                // other than 200.
                int i = 0;
                ArkAddressResponse result = default;
                if (i == 0)
                    result = DefaultOk();

                return result;
            }

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            private ArkAddressResponse? DefaultOk()
            {
                // The status must be exactly 200. Other codes yield null.
                if (!IsOk)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content rather than returning null.
                return JsonSerializer.Deserialize<ArkAddressResponse>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out ArkAddressResponse? result)
            {
                // Assigned before the try so the out value is defined if Ok throws.
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // False for a non-200 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                // i is always zero, so DefaultInternalServerError always runs.
                int i = 0;
                InternalServerError? result = default;
                if (i == 0)
                    result = DefaultInternalServerError();

                return result;
            }

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // Only an exact 500 is deserialized.
                if (!IsInternalServerError)
                    return default;

                var responseContent = RawContent;

                return JsonSerializer.Deserialize<InternalServerError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the internal server error response
            /// </summary>
            /// <returns></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                // Assigned before the try for the exception path.
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.InternalServerError);
                }

                // False for a non-500 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// Logs deserialization errors using the default logger
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                LoggerExtensions.LogError(
                    logger: Logger,
                    eventId: RestLogEvents.ApiDeserializationFailed,
                    exception: exception,
                    message: "An error occurred while deserializing the {code} response.",
                    args: [httpStatusCode]
                );
            }
        }

        /// <summary>
        /// Contains the PendingRounds api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public class PendingRoundsApiResponse : ApiResponse, IPendingRoundsApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public PendingRoundsApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public PendingRoundsApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// True if a response is available
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            public List<PendingRoundInfo> Ok()
            {
                // i is always zero, so DefaultOk always runs. The value is null for any status
                // other than 200.
                int i = 0;
                List<PendingRoundInfo> result = default;
                if (i == 0)
                    result = DefaultOk();

                return result;
            }

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            private List<PendingRoundInfo>? DefaultOk()
            {
                // The status must be exactly 200. Other codes yield null.
                if (!IsOk)
                    return default;

                var responseContent = RawContent;

                // [] yields an empty list, not null. Malformed JSON or null content throws.
                return JsonSerializer.Deserialize<List<PendingRoundInfo>>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out List<PendingRoundInfo>? result)
            {
                // Assigned before the try so the out value is defined if Ok throws.
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // An empty array returns true with zero pending rounds. False means a non-200
                // status, a body of null, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                // i is always zero, so DefaultInternalServerError always runs.
                int i = 0;
                InternalServerError? result = default;
                if (i == 0)
                    result = DefaultInternalServerError();

                return result;
            }

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            private InternalServerError? DefaultInternalServerError()
            {
                // Only an exact 500 is deserialized.
                if (!IsInternalServerError)
                    return default;

                var responseContent = RawContent;

                return JsonSerializer.Deserialize<InternalServerError>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the internal server error response
            /// </summary>
            /// <returns></returns>
            public bool TryInternalServerError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out InternalServerError? result)
            {
                // Assigned before the try for the exception path.
                result = default;

                try
                {
                    result = InternalServerError();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.InternalServerError);
                }

                // False for a non-500 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// Logs deserialization errors using the default logger
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                LoggerExtensions.LogError(
                    logger: Logger,
                    eventId: RestLogEvents.ApiDeserializationFailed,
                    exception: exception,
                    message: "An error occurred while deserializing the {code} response.",
                    args: [httpStatusCode]
                );
            }
        }

        /// <summary>
        /// Contains the RefreshAll api response values and additional helper functions to handle success and error cases.
        /// </summary>
        public partial class RefreshAllApiResponse : ApiResponse, IRefreshAllApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public RefreshAllApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// <inheritdoc cref="ApiResponse"/>
            /// </summary>
            public RefreshAllApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// True if a response is available
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            public PendingRoundInfo Ok()
            {
                // i is always zero, so DefaultOk always runs. The value is null for any status
                // other than 200.
                int i = 0;
                PendingRoundInfo result = default;
                if (i == 0)
                    result = DefaultOk();

                return result;
            }

            /// <summary>
            /// Returns the value for ok if the server responded with such.
            /// </summary>
            private PendingRoundInfo? DefaultOk()
            {
                // The status must be exactly 200. Other codes yield null.
                if (!IsOk)
                    return default;

                var responseContent = RawContent;

                // Throws on malformed JSON or null content. The JSON literal null gives a null
                // result.
                return JsonSerializer.Deserialize<PendingRoundInfo>(responseContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Attempts to deserialize the ok response
            /// </summary>
            /// <returns></returns>
            public bool TryOk([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out PendingRoundInfo? result)
            {
                // Assigned before the try so the out value is defined if Ok throws.
                result = default;

                try
                {
                    result = Ok();
                }
                catch (Exception deserializationException)
                {
                    OnDeserializationErrorDefaultImplementation(deserializationException, System.Net.HttpStatusCode.OK);
                }

                // False for a non-200 status, a null body value, or a logged failure.
                return result != null;
            }

            /// <summary>
            /// True if a response is available for internal server error
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the value for internal server error if the server responded with such.
            /// </summary>
            public InternalServerError? InternalServerError()
            {
                // i is always zero, so DefaultInternalServerError is always called and its value
                // is returned unchanged.
                int i = 0;
                InternalServerError? result = default;
                if (i == 0)
                    result = DefaultInternalServerError();

                return result;
            }
        }
    }
}
