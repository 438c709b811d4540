using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using Polly;
using Polly.Extensions.Http;
using Second.Elnevan.Model;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// Utility functions providing some benefit to API client consumers.
    /// </summary>
    public static partial class ClientUtils
    {
        /// <summary>
        /// An event delegate used by the API classes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void EventHandler<T>(object sender, T e) where T : EventArgs;

        /// <summary>
        /// The base URL to the target host. 
        /// </summary>
        public const string BASE_ADDRESS = "http://localhost";

        /// <summary>
        /// Scheme used by the target host.
        /// </summary>
        public const string SCHEME = "http";

        /// <summary>
        /// Path used by the target host.
        /// </summary>
        public const string CONTEXT_PATH = "";

        /// <summary>
        /// The target host.
        /// </summary>
        public const string HOST = "localhost";

        /// <summary>
        /// The format used for DateTime, DateTimeOffset and DateOnly values.
        /// </summary>
        public const string ISO8601_DATETIME_FORMAT = "o";

        /// <summary>
        /// Attempts to deserialize a JSON string into an object.
        /// </summary>
        /// <typeparam name="T">The type to deserialize into.</typeparam>
        /// <param name="json">The JSON string to deserialize.</param>
        /// <param name="options"></param>
        /// <param name="result">The deserialized object, if successful.</param>
        /// <returns>True if deserialization succeeds; false otherwise.</returns>
        public static bool TryDeserialize<T>(string json, JsonSerializerOptions options, [NotNullWhen(true)] out T? result)
        {
            try
            {
                result = JsonSerializer.Deserialize<T>(json, options);
                // A payload that is the JSON literal null deserializes without error but still
                // returns false, so true always means a non-null result.
                return result != null;
            }
            catch (Exception)
            {
                // Every exception lands here, including ones thrown by custom converters, so
                // malformed input never propagates and its cause is discarded.
                result = default;
                return false;
            }
        }

        /// <summary>
        /// Attempts to deserialize a UTF-8 JSON string into an object using an existing reader.
        /// </summary>
        /// <typeparam name="T">The type to deserialize into.</typeparam>
        /// <param name="reader">The existing JSON reader to use for deserialization.</param>
        /// <param name="options">Serialization options to apply during deserialization.</param>
        /// <param name="result">The deserialized object, if successful.</param>
        /// <returns>True if deserialization succeeds; false otherwise.</returns>
        public static bool TryDeserialize<T>(ref Utf8JsonReader reader, JsonSerializerOptions options, [NotNullWhen(true)] out T? result)
        {
            try
            {
                result = JsonSerializer.Deserialize<T>(ref reader, options);
                // A JSON null value returns false, so true always means a non-null result.
                return result != null;
            }
            catch (Exception)
            {
                // Every exception is swallowed here as well; the caller sees only false.
                result = default;
                return false;
            }
        }

        /// <summary>
        /// Serializes the <paramref name="obj">given object</paramref> to a URL string by converting it 
        /// to a string of the driven value. Calls ToString( <paramref name="format">format</paramref> 
        /// ) on DateTime, DateTimeOffset and DateOnly types. For collections, this serializes each item
        /// with the default format and joins them with a comma.
        /// </summary>
        /// <param name="obj">The object to serialize.</param>
        /// <param name="format">The format to use for DateTime, DateTimeOffset and DateOnly types.</param>
        /// <returns>The serialized object in URL string.</returns>
        public static string ParameterToString(object? obj, string? format = ISO8601_DATETIME_FORMAT)
        {
            switch (obj)
            {
                // The default "o" round-trip format keeps full precision and, for DateTimeOffset,
                // the offset. A null format falls back to the type's general format.
                case DateTime dateTime:
                    return dateTime.ToString(format);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString(format);
                case DateOnly date:
                    return date.ToString(format);
                // bool.ToString would give "True" or "False"; lowercase matches the JSON literals.
                case bool boolean:
                    return boolean ? "true" : "false";
                // Each enum from here on is written as its JSON value through the model's own
                // converter, not as the C# member name, so a query value matches how the same
                // value appears in a JSON body.
                case BarkNetwork barkNetworkEnum:
                    return BarkNetworkValueConverter.ToJsonValue(barkNetworkEnum);
                case ExitErrorOneOf.TypeEnum exitErrorOneOfTypeEnum:
                    return ExitErrorOneOf.TypeEnumToJsonValue(exitErrorOneOfTypeEnum);
                case ExitErrorOneOf1.TypeEnum exitErrorOneOf1TypeEnum:
                    return ExitErrorOneOf1.TypeEnumToJsonValue(exitErrorOneOf1TypeEnum);
                case ExitErrorOneOf10.TypeEnum exitErrorOneOf10TypeEnum:
                    return ExitErrorOneOf10.TypeEnumToJsonValue(exitErrorOneOf10TypeEnum);
                case ExitErrorOneOf11.TypeEnum exitErrorOneOf11TypeEnum:
                    return ExitErrorOneOf11.TypeEnumToJsonValue(exitErrorOneOf11TypeEnum);
                case ExitErrorOneOf12.TypeEnum exitErrorOneOf12TypeEnum:
                    return ExitErrorOneOf12.TypeEnumToJsonValue(exitErrorOneOf12TypeEnum);
                case ExitErrorOneOf13.TypeEnum exitErrorOneOf13TypeEnum:
                    return ExitErrorOneOf13.TypeEnumToJsonValue(exitErrorOneOf13TypeEnum);
                case ExitErrorOneOf14.TypeEnum exitErrorOneOf14TypeEnum:
                    return ExitErrorOneOf14.TypeEnumToJsonValue(exitErrorOneOf14TypeEnum);
                case ExitErrorOneOf15.TypeEnum exitErrorOneOf15TypeEnum:
                    return ExitErrorOneOf15.TypeEnumToJsonValue(exitErrorOneOf15TypeEnum);
                case ExitErrorOneOf16.TypeEnum exitErrorOneOf16TypeEnum:
                    return ExitErrorOneOf16.TypeEnumToJsonValue(exitErrorOneOf16TypeEnum);
                case ExitErrorOneOf17.TypeEnum exitErrorOneOf17TypeEnum:
                    return ExitErrorOneOf17.TypeEnumToJsonValue(exitErrorOneOf17TypeEnum);
                case ExitErrorOneOf18.TypeEnum exitErrorOneOf18TypeEnum:
                    return ExitErrorOneOf18.TypeEnumToJsonValue(exitErrorOneOf18TypeEnum);
                case ExitErrorOneOf19.TypeEnum exitErrorOneOf19TypeEnum:
                    return ExitErrorOneOf19.TypeEnumToJsonValue(exitErrorOneOf19TypeEnum);
                case ExitErrorOneOf2.TypeEnum exitErrorOneOf2TypeEnum:
                    return ExitErrorOneOf2.TypeEnumToJsonValue(exitErrorOneOf2TypeEnum);
                case ExitErrorOneOf20.TypeEnum exitErrorOneOf20TypeEnum:
                    return ExitErrorOneOf20.TypeEnumToJsonValue(exitErrorOneOf20TypeEnum);
                case ExitErrorOneOf21.TypeEnum exitErrorOneOf21TypeEnum:
                    return ExitErrorOneOf21.TypeEnumToJsonValue(exitErrorOneOf21TypeEnum);
                case ExitErrorOneOf22.TypeEnum exitErrorOneOf22TypeEnum:
                    return ExitErrorOneOf22.TypeEnumToJsonValue(exitErrorOneOf22TypeEnum);
                case ExitErrorOneOf23.TypeEnum exitErrorOneOf23TypeEnum:
                    return ExitErrorOneOf23.TypeEnumToJsonValue(exitErrorOneOf23TypeEnum);
                case ExitErrorOneOf24.TypeEnum exitErrorOneOf24TypeEnum:
                    return ExitErrorOneOf24.TypeEnumToJsonValue(exitErrorOneOf24TypeEnum);
                case ExitErrorOneOf25.TypeEnum exitErrorOneOf25TypeEnum:
                    return ExitErrorOneOf25.TypeEnumToJsonValue(exitErrorOneOf25TypeEnum);
                case ExitErrorOneOf26.TypeEnum exitErrorOneOf26TypeEnum:
                    return ExitErrorOneOf26.TypeEnumToJsonValue(exitErrorOneOf26TypeEnum);
                case ExitErrorOneOf27.TypeEnum exitErrorOneOf27TypeEnum:
                    return ExitErrorOneOf27.TypeEnumToJsonValue(exitErrorOneOf27TypeEnum);
                case ExitErrorOneOf28.TypeEnum exitErrorOneOf28TypeEnum:
                    return ExitErrorOneOf28.TypeEnumToJsonValue(exitErrorOneOf28TypeEnum);
                case ExitErrorOneOf29.TypeEnum exitErrorOneOf29TypeEnum:
                    return ExitErrorOneOf29.TypeEnumToJsonValue(exitErrorOneOf29TypeEnum);
                case ExitErrorOneOf3.TypeEnum exitErrorOneOf3TypeEnum:
                    return ExitErrorOneOf3.TypeEnumToJsonValue(exitErrorOneOf3TypeEnum);
                case ExitErrorOneOf30.TypeEnum exitErrorOneOf30TypeEnum:
                    return ExitErrorOneOf30.TypeEnumToJsonValue(exitErrorOneOf30TypeEnum);
                case ExitErrorOneOf31.TypeEnum exitErrorOneOf31TypeEnum:
                    return ExitErrorOneOf31.TypeEnumToJsonValue(exitErrorOneOf31TypeEnum);
                case ExitErrorOneOf32.TypeEnum exitErrorOneOf32TypeEnum:
                    return ExitErrorOneOf32.TypeEnumToJsonValue(exitErrorOneOf32TypeEnum);
                case ExitErrorOneOf33.TypeEnum exitErrorOneOf33TypeEnum:
                    return ExitErrorOneOf33.TypeEnumToJsonValue(exitErrorOneOf33TypeEnum);
                case ExitErrorOneOf34.TypeEnum exitErrorOneOf34TypeEnum:
                    return ExitErrorOneOf34.TypeEnumToJsonValue(exitErrorOneOf34TypeEnum);
                case ExitErrorOneOf4.TypeEnum exitErrorOneOf4TypeEnum:
                    return ExitErrorOneOf4.TypeEnumToJsonValue(exitErrorOneOf4TypeEnum);
                case ExitErrorOneOf5.TypeEnum exitErrorOneOf5TypeEnum:
                    return ExitErrorOneOf5.TypeEnumToJsonValue(exitErrorOneOf5TypeEnum);
                case ExitErrorOneOf6.TypeEnum exitErrorOneOf6TypeEnum:
                    return ExitErrorOneOf6.TypeEnumToJsonValue(exitErrorOneOf6TypeEnum);
                case ExitErrorOneOf7.TypeEnum exitErrorOneOf7TypeEnum:
                    return ExitErrorOneOf7.TypeEnumToJsonValue(exitErrorOneOf7TypeEnum);
                case ExitErrorOneOf8.TypeEnum exitErrorOneOf8TypeEnum:
                    return ExitErrorOneOf8.TypeEnumToJsonValue(exitErrorOneOf8TypeEnum);
                case ExitErrorOneOf9.TypeEnum exitErrorOneOf9TypeEnum:
                    return ExitErrorOneOf9.TypeEnumToJsonValue(exitErrorOneOf9TypeEnum);
                case ExitStateKind exitStateKindEnum:
                    return ExitStateKindValueConverter.ToJsonValue(exitStateKindEnum);
                case ExitStateOneOf.TypeEnum exitStateOneOfTypeEnum:
                    return ExitStateOneOf.TypeEnumToJsonValue(exitStateOneOfTypeEnum);
                case ExitStateOneOf1.TypeEnum exitStateOneOf1TypeEnum:
                    return ExitStateOneOf1.TypeEnumToJsonValue(exitStateOneOf1TypeEnum);
                case ExitStateOneOf2.TypeEnum exitStateOneOf2TypeEnum:
                    return ExitStateOneOf2.TypeEnumToJsonValue(exitStateOneOf2TypeEnum);
                case ExitStateOneOf3.TypeEnum exitStateOneOf3TypeEnum:
                    return ExitStateOneOf3.TypeEnumToJsonValue(exitStateOneOf3TypeEnum);
                case ExitStateOneOf4.TypeEnum exitStateOneOf4TypeEnum:
                    return ExitStateOneOf4.TypeEnumToJsonValue(exitStateOneOf4TypeEnum);
                case ExitStateOneOf5.TypeEnum exitStateOneOf5TypeEnum:
                    return ExitStateOneOf5.TypeEnumToJsonValue(exitStateOneOf5TypeEnum);
                case ExitStateOneOf6.TypeEnum exitStateOneOf6TypeEnum:
                    return ExitStateOneOf6.TypeEnumToJsonValue(exitStateOneOf6TypeEnum);
                case ExitStateOneOf7.TypeEnum exitStateOneOf7TypeEnum:
                    return ExitStateOneOf7.TypeEnumToJsonValue(exitStateOneOf7TypeEnum);
                case ExitStateOneOf8.TypeEnum exitStateOneOf8TypeEnum:
                    return ExitStateOneOf8.TypeEnumToJsonValue(exitStateOneOf8TypeEnum);
                case ExitTxOriginOneOf.TypeEnum exitTxOriginOneOfTypeEnum:
                    return ExitTxOriginOneOf.TypeEnumToJsonValue(exitTxOriginOneOfTypeEnum);
                case ExitTxOriginOneOf1.TypeEnum exitTxOriginOneOf1TypeEnum:
                    return ExitTxOriginOneOf1.TypeEnumToJsonValue(exitTxOriginOneOf1TypeEnum);
                case ExitTxOriginOneOf2.TypeEnum exitTxOriginOneOf2TypeEnum:
                    return ExitTxOriginOneOf2.TypeEnumToJsonValue(exitTxOriginOneOf2TypeEnum);
                case ExitTxStatusOneOf.TypeEnum exitTxStatusOneOfTypeEnum:
                    return ExitTxStatusOneOf.TypeEnumToJsonValue(exitTxStatusOneOfTypeEnum);
                case ExitTxStatusOneOf1.TypeEnum exitTxStatusOneOf1TypeEnum:
                    return ExitTxStatusOneOf1.TypeEnumToJsonValue(exitTxStatusOneOf1TypeEnum);
                case ExitTxStatusOneOf2.TypeEnum exitTxStatusOneOf2TypeEnum:
                    return ExitTxStatusOneOf2.TypeEnumToJsonValue(exitTxStatusOneOf2TypeEnum);
                case ExitTxStatusOneOf3.TypeEnum exitTxStatusOneOf3TypeEnum:
                    return ExitTxStatusOneOf3.TypeEnumToJsonValue(exitTxStatusOneOf3TypeEnum);
                case ExitTxStatusOneOf4.TypeEnum exitTxStatusOneOf4TypeEnum:
                    return ExitTxStatusOneOf4.TypeEnumToJsonValue(exitTxStatusOneOf4TypeEnum);
                case LightningReceiveStateKind lightningReceiveStateKindEnum:
                    return LightningReceiveStateKindValueConverter.ToJsonValue(lightningReceiveStateKindEnum);
                case LightningSendStateKind lightningSendStateKindEnum:
                    return LightningSendStateKindValueConverter.ToJsonValue(lightningSendStateKindEnum);
                case MovementStatus movementStatusEnum:
                    return MovementStatusValueConverter.ToJsonValue(movementStatusEnum);
                case PaymentMethod.TypeEnum paymentMethodTypeEnum:
                    return PaymentMethod.TypeEnumToJsonValue(paymentMethodTypeEnum);
                case PaymentMethodKind paymentMethodKindEnum:
                    return PaymentMethodKindValueConverter.ToJsonValue(paymentMethodKindEnum);
                case PresignedExitStatusOneOf.TypeEnum presignedExitStatusOneOfTypeEnum:
                    return PresignedExitStatusOneOf.TypeEnumToJsonValue(presignedExitStatusOneOfTypeEnum);
                case PresignedExitStatusOneOf1.TypeEnum presignedExitStatusOneOf1TypeEnum:
                    return PresignedExitStatusOneOf1.TypeEnumToJsonValue(presignedExitStatusOneOf1TypeEnum);
                case PresignedExitStatusOneOf2.TypeEnum presignedExitStatusOneOf2TypeEnum:
                    return PresignedExitStatusOneOf2.TypeEnumToJsonValue(presignedExitStatusOneOf2TypeEnum);
                case RoundFlowState roundFlowStateEnum:
                    return RoundFlowStateValueConverter.ToJsonValue(roundFlowStateEnum);
                case RoundStatusOneOf.StatusEnum roundStatusOneOfStatusEnum:
                    return RoundStatusOneOf.StatusEnumToJsonValue(roundStatusOneOfStatusEnum);
                case RoundStatusOneOf1.StatusEnum roundStatusOneOf1StatusEnum:
                    return RoundStatusOneOf1.StatusEnumToJsonValue(roundStatusOneOf1StatusEnum);
                case RoundStatusOneOf2.StatusEnum roundStatusOneOf2StatusEnum:
                    return RoundStatusOneOf2.StatusEnumToJsonValue(roundStatusOneOf2StatusEnum);
                case RoundStatusOneOf3.StatusEnum roundStatusOneOf3StatusEnum:
                    return RoundStatusOneOf3.StatusEnumToJsonValue(roundStatusOneOf3StatusEnum);
                case RoundStatusOneOf4.StatusEnum roundStatusOneOf4StatusEnum:
                    return RoundStatusOneOf4.StatusEnumToJsonValue(roundStatusOneOf4StatusEnum);
                case RoundStatusOneOf5.StatusEnum roundStatusOneOf5StatusEnum:
                    return RoundStatusOneOf5.StatusEnumToJsonValue(roundStatusOneOf5StatusEnum);
                case VtxoStateInfoOneOf.TypeEnum vtxoStateInfoOneOfTypeEnum:
                    return VtxoStateInfoOneOf.TypeEnumToJsonValue(vtxoStateInfoOneOfTypeEnum);
                case VtxoStateInfoOneOf1.TypeEnum vtxoStateInfoOneOf1TypeEnum:
                    return VtxoStateInfoOneOf1.TypeEnumToJsonValue(vtxoStateInfoOneOf1TypeEnum);
                case VtxoStateInfoOneOf2.TypeEnum vtxoStateInfoOneOf2TypeEnum:
                    return VtxoStateInfoOneOf2.TypeEnumToJsonValue(vtxoStateInfoOneOf2TypeEnum);
                case VtxoStateInfoOneOf3.TypeEnum vtxoStateInfoOneOf3TypeEnum:
                    return VtxoStateInfoOneOf3.TypeEnumToJsonValue(vtxoStateInfoOneOf3TypeEnum);
                case WalletNotificationOneOf.TypeEnum walletNotificationOneOfTypeEnum:
                    return WalletNotificationOneOf.TypeEnumToJsonValue(walletNotificationOneOfTypeEnum);
                case WalletNotificationOneOf1.TypeEnum walletNotificationOneOf1TypeEnum:
                    return WalletNotificationOneOf1.TypeEnumToJsonValue(walletNotificationOneOf1TypeEnum);
                case WalletNotificationOneOf2.TypeEnum walletNotificationOneOf2TypeEnum:
                    return WalletNotificationOneOf2.TypeEnumToJsonValue(walletNotificationOneOf2TypeEnum);
                default:
                    // Tried only after every typed case. A string is not an ICollection, so it
                    // reaches the plain conversion below instead of being split into characters.
                    if (obj is System.Collections.ICollection collection)
                    {
                        List<string> entries = new List<string>();
                        foreach (var entry in collection)
                        {
                            // Items are converted with the default format, not the caller's
                            // format, so a list of DateTime values always uses "o". A nested
                            // collection is flattened into the same comma list.
                            entries.Add(ParameterToString(entry));
                        }
                        // For example, a List<int> holding 1, 2 and 3 becomes "1,2,3".
                        return string.Join(",", entries);
                    }
                    break;
            }

            // Invariant culture keeps the text the same on every machine: 1.5m becomes "1.5",
            // never "1,5".
            return Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture)!;
        }

        /// <summary>
        /// URL encodes a string, escaping long input in blocks.
        /// </summary>
        /// <param name="input">String to be URL encoded.</param>
        /// <returns>The URL encoded string.</returns>
        public static string UrlEncode(string input)
        {
            // Checked before the length test, so a null input fails with the parameter name
            // instead of a NullReferenceException.
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // From System.Uri.EscapeDataString docs:
            // "[it] doesn't use URL encoding rules for the plus sign: it escapes a plus sign (+) to %2B."
            if (input.Length <= 32766)
            {
                // A space becomes %20, not +, and unreserved characters pass through unchanged.
                return Uri.EscapeDataString(input);
            }
            else
            {
                var chars = new List<string>();
                var len = input.Length;
                var y = 0;
                while (y < len)
                {
                    // Blocks are cut by UTF-16 code unit count. For example, 70000 characters are
                    // escaped as blocks of 32766, 32766 and 4468 and the results are joined in
                    // order.
                    var blockSize = Math.Min(len - y, 32766);
                    var s = input.Substring(y, blockSize);

                    chars.Add(Uri.EscapeDataString(s));

                    // y advances by exactly blockSize, so the loop ends with y equal to len and no
                    // character is skipped or repeated.
                    y += s.Length;
                }
                return string.Concat(chars);
            }
        }

        /// <summary>
        /// Encode string to base64 string.
        /// </summary>
        /// <param name="text">String to be encoded.</param>
        /// <returns>Encoded string.</returns>
        public static string Base64Encode(string text)
        {
            // The text becomes UTF-8 bytes first: "é" is the bytes C3 A9, which encode to "w6k=".
            // A null text throws.
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Reads the contents of an HTTP response body into a byte array.
        /// </summary>
        /// <param name="inputStream">The stream of the HTTP response body.</param>
        /// <returns>A byte array containing the full response body.</returns>
        public static byte[] ReadAsBytes(Stream inputStream)
        {
            using var ms = new MemoryStream();
            // Copies from the stream's current position to its end, so the whole body is held in
            // memory. The input stream is left open for the caller to dispose.
            inputStream.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Select the Content-Type header's value from the given content-type array:
        /// if JSON type exists in the given array, use it;
        /// otherwise use the first one defined in 'content_types'.
        /// </summary>
        /// <param name="contentTypes">The Content-Type array to select from.</param>
        /// <returns>The Content-Type header to use.</returns>
        public static string SelectHeaderContentType(string[] contentTypes)
        {
            // Returns null despite the non-nullable return type, so callers must check before
            // setting the header.
            if (contentTypes.Length == 0)
                return null!;

            foreach (var contentType in contentTypes)
            {
                // The first match in array order wins, and any +json subtype or JSON type with
                // parameters counts as JSON.
                if (IsJsonMime(contentType))
                    return contentType;
            }

            return contentTypes[0];  // use the first content type specified in 'consumes'
        }

        /// <summary>
        /// Select the Accept header's value from the given accepts array:
        /// if JSON exists in the given array, use it;
        /// otherwise use all of them (joining into a string)
        /// </summary>
        /// <param name="accepts">The accepts array to select from.</param>
        /// <returns>The Accept header to use.</returns>
        public static string SelectHeaderAccept(string[] accepts)
        {
            // Returns null despite the non-nullable return type, so callers must check before
            // setting the header.
            if (accepts.Length == 0)
                return null!;

            // Only the exact text application/json, ignoring case, is preferred here. A +json
            // subtype or a type with parameters is not, unlike SelectHeaderContentType, which uses
            // IsJsonMime.
            if (accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return "application/json";

            // With no JSON entry every type is sent, for example ["text/plain", "application/xml"]
            // gives "text/plain,application/xml".
            return string.Join(",", accepts);
        }

        /// <summary>
        /// Select the Accept header's values from the given accepts array:
        /// if JSON exists in the given array, use it;
        /// otherwise use all of them
        /// </summary>
        /// <param name="accepts">The accepts array to select from.</param>
        /// <returns>The Accept header values to use.</returns>
        public static IEnumerable<System.Net.Http.Headers.MediaTypeWithQualityHeaderValue> SelectHeaderAcceptArray(string[] accepts)
        {
            // An empty input gives an empty sequence rather than null, so the result can always be
            // enumerated.
            if (accepts.Length == 0)
                return Array.Empty<System.Net.Http.Headers.MediaTypeWithQualityHeaderValue>();

            if (accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return new[] { System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json") };

            // Select is lazy: Parse runs only when the result is enumerated, so a malformed media
            // type throws a FormatException there rather than in this call, and the parse repeats
            // on every enumeration.
            return accepts.Select(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse);
        }

        /// <summary>
        /// Matches a JSON MIME type (application/json or any subtype with +json suffix).
        /// </summary>
        [GeneratedRegex(@"(?i)^(application/json|[^;/ \t]+/[^;/ \t]+[+]json)[ \t]*(;.*)?$")]
        private static partial Regex JsonRegex();

        /// <param name="mime"></param>
        /// <returns>true if <paramref name="mime"/> is <c>application/json-patch+json</c> or if the mime is a match by <see cref="JsonRegex()"/></returns>
        public static bool IsJsonMime(string mime) =>
            !string.IsNullOrWhiteSpace(mime) && (JsonRegex().IsMatch(mime) || mime.Equals("application/json-patch+json"));

        /// <summary>
        /// Gets a discriminator within the context of an anyOf expression.
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="discriminator"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public static string? GetDiscriminator(Utf8JsonReader utf8JsonReader, string discriminator)
        {
            // The reader is passed by value, so this scan moves a copy and the caller's reader
            // stays on the opening token, ready to deserialize the whole value afterwards. The
            // depth recorded here is the depth of that opening token.
            var currentDepth = utf8JsonReader.CurrentDepth;

            // Any other token leaves no object or array to scan, so the call fails at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            var startingTokenType = utf8JsonReader.TokenType;

            while (utf8JsonReader.Read())
            {
                // An equal depth on the closing token means the starting value itself has ended,
                // not one nested inside it.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the starting token count, so a property with the same
                // name inside a nested object is ignored. For an object opened at depth 0, its own
                // property names are read at depth 1.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    var propertyName = utf8JsonReader.GetString();

                    // Moves onto the property's value. GetString accepts only a string or null
                    // token, so a number, bool, object or array value throws here instead of being
                    // returned.
                    utf8JsonReader.Read();

                    // The name comparison is ordinal and case-sensitive.
                    if (propertyName != null && propertyName.Equals(discriminator))
                        return utf8JsonReader.GetString();
                }
            }

            // Reached when the starting value closes without a matching name, or when the reader
            // runs out of data before it closes.
            throw new JsonException("The specified discriminator was not found.");
        }

        /// <summary>
        /// These are the headers System.Net.Http keeps on the content's header collection rather
        /// than the request's. They are stored lowercase to match the lowered lookup in
        /// IsContentHeader.
        /// </summary>
        private static readonly string[] ContentHeaders = { "allow", "content-encoding", "content-disposition", "content-language", "content-length", "content-location", "content-md5", "content-range", "content-type", "expires", "last-modified" };

        /// <param name="header"></param>
        /// <returns>true if the request contains a content header</returns>
        public static bool IsContentHeader(string header) => ContentHeaders.Contains(header.ToLowerInvariant());
    }
}
