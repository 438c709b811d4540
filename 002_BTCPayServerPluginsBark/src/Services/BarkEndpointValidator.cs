/*
 * Checks that the Ark and Esplora addresses entered during setup parse as http(s) URLs, are not
 * local or private unless they equal the server's own resolved endpoint, and answer as the
 * expected service on the configured network. The public method resolves the candidate endpoints
 * and the baseline settings, then runs the Ark check and then the Esplora check, each yielding an
 * error message or null. The Ark check speaks gRPC by hand: it frames a protobuf Handshake, picks
 * a protocol version from the advertised range, sends GetArkInfo with it and reads the network
 * name. The Esplora check fetches the hash at block height 0 and compares it with a per-network
 * table. Timeouts, refused addresses and other failures become messages, while cancellation by the
 * caller still propagates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Confirms a store endpoint is reachable and is the server the store
/// expects before the setup wizard accepts it. A typo'd or wrong-network
/// endpoint otherwise saves cleanly and isn't discovered until account
/// creation or sync fails, so the setup flow validates it up front.
/// </summary>
public sealed class BarkEndpointValidator : IBarkEndpointValidator
{
    /// <summary>
    /// Expected hash at block height 0 for each network name, compared with what the Esplora server
    /// returns. Lookup ignores case, and mainnet and bitcoin map to the same value, so either name
    /// is accepted.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> GenesisHashes =
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["mainnet"] = "000000000019d6689c085ae165831e934ff763ae46a2a6c172b3f1b60a8ce26f",
            ["bitcoin"] = "000000000019d6689c085ae165831e934ff763ae46a2a6c172b3f1b60a8ce26f",
            ["testnet"] = "000000000933ea01ad0ee984209779baaec3ced90fa3f408719526f8d77f4943",
            ["signet"] = "00000008819873e925422c1ff0f99f7cc9bbb232af63a077a480a3633bee1ef6",
            ["regtest"] = "0f9188f13cb7b2c71f2a335e3a4fc328bf5beb436012afca590b1a11466e2206"
        };

    /// <summary>
    /// The protocol range this client speaks. The server's advertised range must overlap it. For
    /// example, a server advertising 3 to 7 overlaps, while one advertising only 6 to 9 does not.
    /// </summary>
    private const ulong MinProtocolVersion = 4;
    private const ulong MaxProtocolVersion = 5;
    private const string GrpcContentType = "application/grpc";
    /// <summary>
    /// Metadata header that carries the negotiated version. It is sent only on GetArkInfo, because
    /// the Handshake runs before any version is known.
    /// </summary>
    private const string ProtocolVersionHeader = "pver";

    private readonly ElnevanConfiguration _config;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger<BarkEndpointValidator> _logger;

    /// <summary>
    /// One decoded protobuf field. VarintValue is set only for wire type 0 and BytesValue only for
    /// wire type 2. Fixed 64-bit and 32-bit fields carry neither.
    /// </summary>
    private sealed record ProtoField(int FieldNumber, int WireType, ulong? VarintValue, byte[]? BytesValue);

    public BarkEndpointValidator(
        ElnevanConfiguration config,
        IHttpClientFactory httpClientFactory,
        ILogger<BarkEndpointValidator> logger)
    {
        _config = config;
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    /// <summary>
    /// Validates the endpoints the user just entered in the setup wizard, before
    /// they are persisted. An endpoint equal to the server default is trusted
    /// (and so able to reach loopback or private addresses), while a changed one
    /// must name a public endpoint or be applied through server configuration
    /// instead. Returns an error string per endpoint, or null when it passed.
    /// </summary>
    public async Task<BarkEndpointValidationResult> ValidateSetupEndpointsAsync(
        string arkServer,
        string esploraServer,
        CancellationToken cancellationToken = default)
    {
        // Blank inputs become null before resolution, and non-blank ones are trimmed. The
        // candidate's Network drives both checks, so both endpoints are judged against the same
        // network name.
        var candidate = _config.ResolveStoreConfig(new BarkStoreSettings
        {
            ArkServer = string.IsNullOrWhiteSpace(arkServer) ? null : arkServer.Trim(),
            EsploraServer = string.IsNullOrWhiteSpace(esploraServer) ? null : esploraServer.Trim()
        });
        // Settings resolved from no store input form the trusted baseline. An endpoint is trusted
        // only when IsSameEndpoint finds it equal to the matching baseline endpoint.
        var trusted = _config.ResolveStoreConfig(null);

        // Both checks always run, one after the other, so the result can carry errors for both
        // fields at once.
        var arkError = await ValidateArkServerAsync(
            candidate.ArkServer,
            candidate.Network,
            IsSameEndpoint(candidate.ArkServer, trusted.ArkServer),
            cancellationToken).ConfigureAwait(false);
        var esploraError = await ValidateEsploraServerAsync(
            candidate.EsploraServer,
            candidate.Network,
            IsSameEndpoint(candidate.EsploraServer, trusted.EsploraServer),
            cancellationToken).ConfigureAwait(false);
        return new BarkEndpointValidationResult(arkError, esploraError);
    }

    /// <summary>
    /// Returns at the first failing step with its message. Null means every step passed.
    /// </summary>
    private async Task<string?> ValidateArkServerAsync(
        string? address,
        string network,
        bool trusted,
        CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(address))
            return $"An Ark server is required for {network}. Enter the Ark server address for your store.";

        // A missing scheme defaults to https, so a bare host name passes this step.
        if (!TryNormalizeUrl(address, defaultScheme: "https", out var uri, out var urlError))
            return $"Ark server URL is invalid: {urlError}. Check the URL or revert to the default.";

        // The trusted default is skipped: blocking it here would break
        // loopback/private deployments that reference an Ark server on the
        // local network. The user's own address gets the check.
        if (!trusted && IsUnsafeStoreEndpoint(uri!))
            return "Ark server URL cannot point to a local or private network address. Use a public endpoint or configure Bark via server-level environment settings.";

        try
        {
            // Both gRPC calls share one client. Its eight-second timeout applies to each request
            // separately.
            using var client = CreateClient(trusted, TimeSpan.FromSeconds(8));
            // The Handshake goes first, without a version header, because the usable version is
            // derived from its reply.
            var handshakeResponse = await SendGrpcRequestAsync(
                client,
                uri!,
                "/bark_server.ArkService/Handshake",
                CreateHandshakeRequest(),
                protocolVersion: null,
                cancellationToken).ConfigureAwait(false);
            // Fields 1 and 2 of the reply hold the server's minimum and maximum version. An absent
            // field reads as 0, so a reply without field 2 fails the overlap test below.
            var minProtocolVersion = ReadUInt64(handshakeResponse, fieldNumber: 1) ?? 0;
            var maxProtocolVersion = ReadUInt64(handshakeResponse, fieldNumber: 2) ?? 0;
            if (maxProtocolVersion < MinProtocolVersion || minProtocolVersion > MaxProtocolVersion)
                return "Ark server protocol version is not supported. Check the URL or revert to the default.";

            // Takes the highest version both sides support. For example, a server maximum of 7
            // gives "5", and a server maximum of 4 gives "4".
            var protocolVersion = Math.Min(MaxProtocolVersion, maxProtocolVersion).ToString();
            // GetArkInfo takes an empty request message, so its frame is only the five-byte header
            // with a length of zero.
            var arkInfo = await SendGrpcRequestAsync(
                client,
                uri!,
                "/bark_server.ArkService/GetArkInfo",
                Array.Empty<byte>(),
                protocolVersion,
                cancellationToken).ConfigureAwait(false);
            // Field 1 of the Ark info reply holds the network name that is compared with the
            // configured one.
            var actualNetwork = ReadString(arkInfo, fieldNumber: 1);
            if (string.IsNullOrWhiteSpace(actualNetwork))
                return "Ark server returned incomplete Ark info. Check the URL or revert to the default.";

            if (!NetworkMatches(network, actualNetwork))
                return $"Ark server is on {actualNetwork}, but Bark is configured for {network}. Check the URL or revert to the default.";

            return null;
        }
        catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
        {
            // HttpClient reports its own timeout as a cancellation. The filter tells that apart
            // from the caller's token, whose cancellation is rethrown.
            return "Ark server did not respond in time. Check the URL or revert to the default.";
        }
        catch (HttpRequestException ex) when (IsRedirect(ex.StatusCode))
        {
            // SendGrpcRequestAsync throws HttpRequestException with the status code for any
            // non-success reply, so a 3xx surfaces here with its code.
            return "Ark server URL redirects elsewhere, and redirects are not followed. Enter the final address or revert to the default.";
        }
        catch (Exception ex) when (IsNonPublicAddressFailure(ex))
        {
            _logger.LogDebug(ex, "Refused to connect to Ark server {ArkServer}", address);
            // Reached when a BarkUnsafeEndpointException appears anywhere in the inner-exception
            // chain. This clause must stay ahead of the catch-all below, which would otherwise
            // swallow it.
            return "Ark server URL resolves to a local or private network address. Use a public endpoint or configure Bark via server-level environment settings.";
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "Failed to validate Ark server {ArkServer}", address);
            // Any other failure, including malformed gRPC frames or protobuf, is logged at debug
            // level and reported as a connection failure.
            return "Could not connect to the Ark server. Check the URL or revert to the default.";
        }
    }

    private async Task<string?> ValidateEsploraServerAsync(
        string? address,
        string network,
        bool trusted,
        CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(address))
            return $"An Esplora server is required for {network}. Enter the Esplora server address for your store.";

        if (!TryNormalizeUrl(address, defaultScheme: "https", out var uri, out var urlError))
            return $"Esplora URL is invalid: {urlError}. Check the URL or revert to the default.";

        // See the Ark check above for why the trusted default is skipped.
        if (!trusted && IsUnsafeStoreEndpoint(uri!))
            return "Esplora URL cannot point to a local or private network address. Use a public endpoint or configure Bark via server-level environment settings.";

        // The network name must exist in the genesis table before any request is made, so an
        // unknown name fails without network traffic.
        if (!GenesisHashes.TryGetValue(network, out var expectedGenesisHash))
            return $"Unsupported Bark network '{network}'. Check the URL or revert to the default.";

        try
        {
            using var client = CreateClient(trusted, TimeSpan.FromSeconds(8));
            // The trailing slash makes the relative path append to any base path. A base path of
            // /api resolves to /api/block-height/0, whereas without the slash the segment api
            // would be replaced.
            var endpoint = new Uri(EnsureTrailingSlash(uri!), "block-height/0");
            using var response = await client.GetAsync(endpoint, cancellationToken).ConfigureAwait(false);
            // The 3xx test runs before the success test, because IsSuccessStatusCode is false for
            // 3xx and the generic message would otherwise be shown.
            if (IsRedirect(response.StatusCode))
                return "Esplora URL redirects elsewhere, and redirects are not followed. Enter the final address or revert to the default.";

            if (!response.IsSuccessStatusCode)
                return "Esplora server did not return the expected network information. Check the URL or revert to the default.";

            // The body is read as the block hash in text form. Trimming tolerates a trailing
            // newline, and the comparison ignores case.
            var genesisHash = (await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false)).Trim();
            if (!string.Equals(genesisHash, expectedGenesisHash, StringComparison.OrdinalIgnoreCase))
                return $"Esplora server is not on the configured {network} network. Check the URL or revert to the default.";

            return null;
        }
        catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
        {
            return "Esplora server did not respond in time. Check the URL or revert to the default.";
        }
        catch (Exception ex) when (IsNonPublicAddressFailure(ex))
        {
            _logger.LogDebug(ex, "Refused to connect to Esplora server {EsploraServer}", address);
            return "Esplora URL resolves to a local or private network address. Use a public endpoint or configure Bark via server-level environment settings.";
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "Failed to validate Esplora server {EsploraServer}", address);
            return "Could not connect to the Esplora server. Check the URL or revert to the default.";
        }
    }

    private HttpClient CreateClient(bool trusted, TimeSpan timeout)
    {
        // Trusted endpoints use the BarkApi named client and all others use BarkPublicEndpoint.
        // The timeout is set on each created client.
        var client = _httpClientFactory.CreateClient(trusted ? "BarkApi" : "BarkPublicEndpoint");
        client.Timeout = timeout;
        return client;
    }

    private static bool IsRedirect(HttpStatusCode? statusCode)
    {
        // A null status casts to a null int, which matches no range pattern, so it counts as not a
        // redirect.
        return (int?)statusCode is >= 300 and < 400;
    }

    private static bool IsNonPublicAddressFailure(Exception exception)
    {
        // Checks the exception and then each InnerException in turn, so the marker type is found
        // however deeply it is wrapped.
        for (Exception? current = exception; current is not null; current = current.InnerException)
        {
            if (current is BarkUnsafeEndpointException)
                return true;
        }

        return false;
    }

    private static async Task<byte[]> SendGrpcRequestAsync(
        HttpClient client,
        Uri baseUri,
        string path,
        byte[] payload,
        string? protocolVersion,
        CancellationToken cancellationToken)
    {
        // The path starts with a slash, so it replaces any path on the base URI, and only the
        // scheme, host and port are kept. HTTP/2 is demanded exactly, with no downgrade, because
        // gRPC runs over HTTP/2.
        using var request = new HttpRequestMessage(HttpMethod.Post, new Uri(baseUri, path))
        {
            Version = System.Net.HttpVersion.Version20,
            VersionPolicy = HttpVersionPolicy.RequestVersionExact,
            Content = new ByteArrayContent(CreateGrpcFrame(payload))
        };
        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(GrpcContentType);
        // gRPC over HTTP/2 expects the header TE: trailers. TryAddWithoutValidation adds it and
        // the custom pver header without header-value checks.
        request.Headers.TryAddWithoutValidation("TE", "trailers");
        if (protocolVersion is not null)
            request.Headers.TryAddWithoutValidation(ProtocolVersionHeader, protocolVersion);

        using var response = await client.SendAsync(
            request,
            HttpCompletionOption.ResponseHeadersRead,
            cancellationToken).ConfigureAwait(false);
        // The status is checked before the body is read. The status code is attached so that the
        // Ark check can recognise redirects.
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException($"gRPC request failed with HTTP {(int)response.StatusCode}", null, response.StatusCode);

        var framedResponse = await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
        // A gRPC frame is a one-byte compression flag, a four-byte big-endian length, then the
        // message. A body shorter than the five-byte header is rejected.
        if (framedResponse.Length < 5)
            throw new InvalidOperationException("gRPC response did not include a message frame");
        if (framedResponse[0] != 0)
            throw new InvalidOperationException("Compressed gRPC responses are not supported");

        // Decodes the big-endian length. For example, bytes 00 00 01 2C give 300. If the first
        // length byte has its top bit set, the int goes negative, and the next check rejects it.
        var messageLength =
            (framedResponse[1] << 24)
            | (framedResponse[2] << 16)
            | (framedResponse[3] << 8)
            | framedResponse[4];
        // Only the first message is returned, and any bytes after it are ignored.
        if (messageLength < 0 || framedResponse.Length < 5 + messageLength)
            throw new InvalidOperationException("gRPC response frame is incomplete");

        var message = new byte[messageLength];
        Array.Copy(framedResponse, 5, message, 0, messageLength);
        return message;
    }

    private static byte[] CreateGrpcFrame(byte[] payload)
    {
        // Writes flag 0 (uncompressed) and the payload length in big-endian order. For example, a
        // 300-byte payload gives the header 00 00 00 01 2C and a 305-byte frame.
        var frame = new byte[5 + payload.Length];
        frame[0] = 0;
        frame[1] = (byte)(payload.Length >> 24);
        frame[2] = (byte)(payload.Length >> 16);
        frame[3] = (byte)(payload.Length >> 8);
        frame[4] = (byte)payload.Length;
        Array.Copy(payload, 0, frame, 5, payload.Length);
        return frame;
    }

    private static byte[] CreateHandshakeRequest()
    {
        var versionName = Encoding.UTF8.GetBytes("btcpay-bark");
        using var stream = new MemoryStream();
        // message HandshakeRequest { string message = 1; }
        stream.WriteByte(0x0A);
        // The byte 0x0A is the key for field 1 with wire type 2 (1 << 3 | 2 = 10). It is followed
        // by the length varint, 11 for this 11-byte name, and then the UTF-8 bytes, making a
        // 13-byte message.
        WriteVarint(stream, (ulong)versionName.Length);
        stream.Write(versionName);
        return stream.ToArray();
    }

    private static ulong? ReadUInt64(byte[] payload, int fieldNumber)
    {
        // Returns the first varint field with that number. ReadFields is lazy, so bytes after the
        // match are never parsed. Returns null when the field is absent, and callers treat that as
        // 0.
        foreach (var field in ReadFields(payload))
        {
            if (field.FieldNumber == fieldNumber && field.WireType == 0)
                return field.VarintValue;
        }

        return null;
    }

    private static string? ReadString(byte[] payload, int fieldNumber)
    {
        // Considers only length-delimited fields and decodes the first match as UTF-8.
        foreach (var field in ReadFields(payload))
        {
            if (field.FieldNumber == fieldNumber && field.WireType == 2 && field.BytesValue is not null)
                return Encoding.UTF8.GetString(field.BytesValue);
        }

        return null;
    }

    private static IEnumerable<ProtoField> ReadFields(byte[] payload)
    {
        var offset = 0;
        while (offset < payload.Length)
        {
            // Each key packs the field number above three wire-type bits. For example, key 0x12 is
            // field 2 with wire type 2, and key 0x08 is field 1 with a varint.
            var key = ReadVarint(payload, ref offset);
            var fieldNumber = (int)(key >> 3);
            var wireType = (int)(key & 0x7);
            switch (wireType)
            {
                case 0:
                    yield return new ProtoField(fieldNumber, wireType, ReadVarint(payload, ref offset), null);
                    break;
                case 1:
                    // Fixed 64-bit values are skipped by advancing eight bytes, and wire type 5
                    // below skips four. Neither value is needed.
                    offset += 8;
                    yield return new ProtoField(fieldNumber, wireType, null, null);
                    break;
                case 2:
                    // The checked cast makes a length beyond int range throw instead of wrapping
                    // to a negative size.
                    var length = checked((int)ReadVarint(payload, ref offset));
                    var bytes = new byte[length];
                    Array.Copy(payload, offset, bytes, 0, length);
                    offset += length;
                    yield return new ProtoField(fieldNumber, wireType, null, bytes);
                    break;
                case 5:
                    offset += 4;
                    yield return new ProtoField(fieldNumber, wireType, null, null);
                    break;
                default:
                    // Group wire types 3 and 4, and any value above 5, throw and end the
                    // enumeration.
                    throw new InvalidOperationException($"Unsupported protobuf wire type {wireType}");
            }
        }
    }

    private static ulong ReadVarint(byte[] payload, ref int offset)
    {
        ulong result = 0;
        var shift = 0;
        while (offset < payload.Length)
        {
            var value = payload[offset++];
            // Each byte adds its low seven bits, least significant group first, and a clear top
            // bit ends the number. For example, AC 02 gives 0x2C + (2 << 7) = 300.
            result |= (ulong)(value & 0x7F) << shift;
            if ((value & 0x80) == 0)
                return result;

            shift += 7;
        }

        // Running out of bytes while the continuation bit is still set means the varint is
        // truncated.
        throw new InvalidOperationException("Invalid protobuf varint");
    }

    private static void WriteVarint(Stream stream, ulong value)
    {
        // Emits seven bits at a time with the continuation bit set until the rest fits in seven
        // bits. For example, 300 becomes AC 02.
        while (value >= 0x80)
        {
            stream.WriteByte((byte)(value | 0x80));
            value >>= 7;
        }

        stream.WriteByte((byte)value);
    }

    private static bool TryNormalizeUrl(string value, string defaultScheme, out Uri? uri, out string error)
    {
        uri = null;
        error = string.Empty;
        var normalized = value.Trim();
        // Input without a scheme separator gets the default scheme, so a bare host name is parsed
        // as an https URL.
        if (!normalized.Contains("://", StringComparison.Ordinal))
            normalized = $"{defaultScheme}://{normalized}";
        if (!Uri.TryCreate(normalized, UriKind.Absolute, out var parsed))
        {
            error = "it is not a valid URL";
            return false;
        }

        // Uri reports the scheme in lowercase, so a scheme typed in capitals still passes this
        // comparison.
        if (parsed.Scheme is not ("http" or "https"))
        {
            error = "scheme must be http or https";
            return false;
        }

        if (string.IsNullOrWhiteSpace(parsed.Host))
        {
            error = "missing host";
            return false;
        }

        uri = parsed;
        return true;
    }

    /// <summary>
    /// Local-name and loopback/private-range check. Used before any network
    /// traffic is spent on an address that is never acceptable, so the user
    /// gets a specific error instead of a generic connection failure.
    /// </summary>
    internal static bool IsUnsafeStoreEndpoint(Uri uri)
        => !IPAddress.TryParse(uri.DnsSafeHost, out var address)
            ? Extensions.IsLocalNetwork(uri.DnsSafeHost)
            : !BarkPublicEndpointGuard.IsPublic(address);

    internal static bool IsSameEndpoint(string? left, string? right)
    {
        // Two blank values count as the same, while one blank and one set never do.
        if (string.IsNullOrWhiteSpace(left) || string.IsNullOrWhiteSpace(right))
            return string.IsNullOrWhiteSpace(left) && string.IsNullOrWhiteSpace(right);

        if (TryNormalizeUrl(left, "https", out var leftUri, out _) &&
            TryNormalizeUrl(right, "https", out var rightUri, out _))
        {
            // Compares the parsed absolute URIs with a trailing slash added. Values that differ
            // only by a final slash, by an omitted https scheme or by host case therefore match.
            return EnsureTrailingSlash(leftUri!).AbsoluteUri == EnsureTrailingSlash(rightUri!).AbsoluteUri;
        }

        // Fallback when either value fails to parse: a trimmed text comparison that ignores case.
        return string.Equals(left.Trim(), right.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    private static Uri EnsureTrailingSlash(Uri uri)
    {
        if (uri.AbsolutePath.EndsWith('/'))
            return uri;

        // UriBuilder keeps the scheme, host, port and query and only extends the path.
        return new UriBuilder(uri) { Path = uri.AbsolutePath + "/" }.Uri;
    }

    /// <summary>
    /// Accepts names that are equal ignoring case, and also a server reporting bitcoin when mainnet
    /// is configured. The reverse pairing, bitcoin configured with mainnet reported, does not
    /// match.
    /// </summary>
    private static bool NetworkMatches(string expected, string actual)
        => string.Equals(expected, actual, StringComparison.OrdinalIgnoreCase)
           || (string.Equals(expected, "mainnet", StringComparison.OrdinalIgnoreCase)
               && string.Equals(actual, "bitcoin", StringComparison.OrdinalIgnoreCase));
}
