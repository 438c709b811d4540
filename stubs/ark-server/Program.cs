// Stand-in for the Ark server and the Esplora chain source that the Bark plugin's
// BarkEndpointValidator probes at setup. Neither can be had here: this program answers the two
// gRPC calls the validator sends (bark_server.ArkService/Handshake and GetArkInfo, protobuf
// encoded by hand over HTTP/2) and Esplora's GET block-height/0 with the genesis hash of the
// network it is started for. Start:
//   ark-server --port N [--esplora-port M] [--network mainnet|signet|mutinynet|testnet|regtest]
// gRPC (HTTP/2 with prior knowledge) is served on N (default 3700), Esplora (HTTP/1.1) on M, by
// default N + 1.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using NBitcoin;

var port = 3700;
int? esploraPort = null;
var networkName = "regtest";
for (var i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--port") port = int.Parse(args[++i]);
    else if (args[i] == "--esplora-port") esploraPort = int.Parse(args[++i]);
    else if (args[i] == "--network") networkName = args[++i].ToLowerInvariant();
}

var network = networkName switch
{
    "mainnet" or "bitcoin" => Network.Main,
    "testnet" => Network.TestNet,
    "signet" => Bitcoin.Instance.Signet,
    "mutinynet" => Bitcoin.Instance.Mutinynet,
    "regtest" => Network.RegTest,
    _ => throw new ArgumentException($"Unknown network '{networkName}'")
};
// The Ark server names the main chain "bitcoin"; the other networks go by their own names.
var arkNetworkName = network == Network.Main ? "bitcoin" : networkName;
const ulong MinProtocolVersion = 4;
const ulong MaxProtocolVersion = 5;

var builder = WebApplication.CreateSlimBuilder(args);
// Kestrel takes HTTP/2 without TLS only on an HTTP/2-only endpoint, so Esplora gets its own.
var esplora = esploraPort ?? port + 1;
builder.WebHost.ConfigureKestrel(o =>
{
    o.Listen(IPAddress.Loopback, port, l => l.Protocols = HttpProtocols.Http2);
    o.Listen(IPAddress.Loopback, esplora, l => l.Protocols = HttpProtocols.Http1AndHttp2);
});
var app = builder.Build();

app.MapGet("/block-height/{height:int}", (int height) =>
    height == 0
        ? Results.Text(network.GenesisHash.ToString())
        : Results.NotFound("Block not found")).RequireHost($"*:{esplora}");

app.MapPost("/bark_server.ArkService/Handshake", async (HttpContext ctx) =>
{
    // message HandshakeRequest { string bark_version = 1; } is read but any version is welcome.
    await ReadGrpcMessageAsync(ctx.Request);
    var reply = new MemoryStream();
    WriteVarintField(reply, 1, MinProtocolVersion);
    WriteVarintField(reply, 2, MaxProtocolVersion);
    await WriteGrpcReplyAsync(ctx.Response, reply.ToArray(), 0, null);
}).RequireHost($"*:{port}");

app.MapPost("/bark_server.ArkService/GetArkInfo", async (HttpContext ctx) =>
{
    await ReadGrpcMessageAsync(ctx.Request);
    if (!ulong.TryParse(ctx.Request.Headers["pver"].ToString(), out var pver)
        || pver < MinProtocolVersion || pver > MaxProtocolVersion)
    {
        // FAILED_PRECONDITION without a message frame, as a server does for an unknown version.
        await WriteGrpcReplyAsync(ctx.Response, null, 9, "missing or unsupported protocol version");
        return;
    }

    var reply = new MemoryStream();
    WriteStringField(reply, 1, arkNetworkName);
    await WriteGrpcReplyAsync(ctx.Response, reply.ToArray(), 0, null);
}).RequireHost($"*:{port}");

app.Run();

static async Task<byte[]> ReadGrpcMessageAsync(HttpRequest request)
{
    using var buffer = new MemoryStream();
    await request.Body.CopyToAsync(buffer);
    var frame = buffer.ToArray();
    if (frame.Length < 5)
        return Array.Empty<byte>();
    var length = (frame[1] << 24) | (frame[2] << 16) | (frame[3] << 8) | frame[4];
    return frame.AsSpan(5, Math.Min(length, frame.Length - 5)).ToArray();
}

static async Task WriteGrpcReplyAsync(HttpResponse response, byte[]? message, int status, string? statusMessage)
{
    response.ContentType = "application/grpc";
    if (message is not null)
    {
        var frame = new byte[5 + message.Length];
        frame[1] = (byte)(message.Length >> 24);
        frame[2] = (byte)(message.Length >> 16);
        frame[3] = (byte)(message.Length >> 8);
        frame[4] = (byte)message.Length;
        message.CopyTo(frame, 5);
        await response.Body.WriteAsync(frame);
    }

    if (response.SupportsTrailers())
    {
        response.AppendTrailer("grpc-status", status.ToString());
        if (statusMessage is not null)
            response.AppendTrailer("grpc-message", statusMessage);
    }
}

static void WriteVarint(Stream stream, ulong value)
{
    while (value >= 0x80)
    {
        stream.WriteByte((byte)(value | 0x80));
        value >>= 7;
    }
    stream.WriteByte((byte)value);
}

static void WriteVarintField(Stream stream, int field, ulong value)
{
    WriteVarint(stream, (ulong)(field << 3));
    WriteVarint(stream, value);
}

static void WriteStringField(Stream stream, int field, string value)
{
    var bytes = Encoding.UTF8.GetBytes(value);
    WriteVarint(stream, (ulong)((field << 3) | 2));
    WriteVarint(stream, (ulong)bytes.Length);
    stream.Write(bytes);
}
