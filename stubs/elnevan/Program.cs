// Stand-in for the elnevan wallet daemon, which runs the Ark protocol against an Ark server and a
// chain and is neither served by a registry nor rebuilt here. This program serves, on
// 127.0.0.1:<port>, the REST surface that the Second.Elnevan client calls (/ping and /api/v1/...),
// with the client's own models and JSON options, and computes every answer from a plain wallet
// state kept in <datadir>/wallet.json (see State.cs). Money from outside and new blocks come only
// through the stand-in's own routes, POST /stand-in/pay and POST /stand-in/mine.
// Start: elnevan --datadir DIR --port N [--mainnet|--signet|--mutinynet|--testnet|--regtest] [--ark URL] [--esplora URL]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ElnevanStandIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NBitcoin;
using NBitcoin.Crypto;
using NBitcoin.DataEncoders;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using Wallet = ElnevanStandIn.Wallet;

string? dataDir = null, ark = null, esplora = null;
var port = 3535;
var network = "mainnet";
for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--datadir": dataDir = args[++i]; break;
        case "--port": port = int.Parse(args[++i]); break;
        case "--ark": ark = args[++i]; break;
        case "--esplora": esplora = args[++i]; break;
        case "--mainnet" or "--signet" or "--mutinynet" or "--testnet" or "--regtest": network = args[i][2..]; break;
        default: Console.Error.WriteLine($"elnevan: unknown argument {args[i]}"); return 2;
    }
}
if (dataDir is null)
{
    Console.Error.WriteLine("usage: elnevan --datadir DIR --port N [--mainnet|--signet|--mutinynet|--testnet|--regtest] [--ark URL] [--esplora URL]");
    return 2;
}

// No configuration file changes under the daemon: no reload watcher, which would take one of the user's inotify instances.
var builder = WebApplication.CreateSlimBuilder(["--hostBuilder:reloadConfigOnChange=false"]);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
// The client's own JSON options, so every shape is the one it reads.
_ = new HostConfiguration(builder.Services);
var app = builder.Build();
var options = app.Services.GetRequiredService<JsonSerializerOptionsProvider>().Options;
var wallet = new Wallet(dataDir, network, ark, esplora);

app.Use(async (ctx, next) =>
{
    try
    {
        await next();
    }
    catch (Exception e) when (!ctx.Response.HasStarted)
    {
        var status = e is WalletError we ? we.Status : e is JsonException or FormatException or BadHttpRequestException ? 400 : 500;
        ctx.Response.StatusCode = status;
        object body = status switch
        {
            400 => new BadRequestError(e.Message),
            404 => new NotFoundError(e.Message),
            422 => new UnprocessableEntityError(e.Message),
            _ => new InternalServerError(e.Message)
        };
        await ctx.Response.WriteAsJsonAsync(body, body.GetType(), options);
    }
});

IResult Json(object value) => Results.Json(value, options);
async Task<T> Body<T>(HttpRequest request)
    => await JsonSerializer.DeserializeAsync<T>(request.Body, options) ?? throw new WalletError(400, "A request body is required");
T Wrap<T>(object variant) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(variant, variant.GetType(), options), options)!;
bool Flag(HttpRequest r, string name) => bool.TryParse(r.Query[name], out var v) && v;
long Amount(HttpRequest r) => long.TryParse(r.Query["amount_sat"], out var v) && v > 0 ? v : throw new WalletError(400, "amount_sat must be a positive number");
IEnumerable<string> IdList(string? text) => (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
string Hex(byte[] bytes) => Encoders.Hex.EncodeData(bytes);
// A block hash here is the SHA-256 of the text "block:" followed by the height, so a height gives
// the same made-up hash on every network. On Bitcoin, a block hash is the double SHA-256 of that
// block's header.
BlockRef Block(int height) => new(new uint256(Hashes.SHA256(Encoding.UTF8.GetBytes($"block:{height}"))).ToString(), height);

WalletVtxoInfo VtxoInfo(WalletFile w, VtxoRec v)
{
    object state = v.State switch
    {
        "spendable" => new VtxoStateInfoOneOf(VtxoStateInfoOneOf.TypeEnum.VtxoStateInfoOneOf, v.MovementId),
        "locked" => new VtxoStateInfoOneOf1(VtxoStateInfoOneOf1.TypeEnum.VtxoStateInfoOneOf1, v.MovementId),
        "spent" => new VtxoStateInfoOneOf2(VtxoStateInfoOneOf2.TypeEnum.VtxoStateInfoOneOf2, v.MovementId),
        _ => new VtxoStateInfoOneOf3(VtxoStateInfoOneOf3.TypeEnum.VtxoStateInfoOneOf3, v.MovementId)
    };
    return new WalletVtxoInfo(v.AmountSat, v.ChainAnchor, Wallet.VtxoExitDelta, v.ExpiryHeight, v.Id, v.PolicyType,
        wallet.ServerKey.PubKey.ToHex(), wallet.ArkKey(v.KeyIndex).PubKey.ToHex(), Wrap<VtxoStateInfo>(state), 1);
}

MovementDestination Dest(DestRec d) => new(d.AmountSat, new PaymentMethod(PaymentMethod.TypeEnumFromString(d.Type), d.Value));

Movement MovementInfo(MoveRec m) => new(m.EffectiveSat, m.Exited, m.Id, m.Inputs, m.IntendedSat, m.FeeSat, m.Outputs,
    m.ReceivedOn.Select(Dest).ToList(), m.SentTo.Select(Dest).ToList(), MovementStatusValueConverter.FromString(m.Status),
    new MovementSubsystem(m.Kind, m.Name), new MovementTimestamp(m.CreatedAt, m.UpdatedAt ?? m.CreatedAt, m.CompletedAt),
    m.Metadata.ToDictionary(kv => kv.Key, kv => (object)kv.Value));

LightningReceiveInfo ReceiveInfo(WalletFile w, ReceiveRec r)
{
    var settled = r.State == "settled";
    var htlcs = w.Vtxos.Where(v => r.HtlcVtxos.Contains(v.Id)).Select(v => VtxoInfo(w, v)).ToList();
    return new LightningReceiveInfo(r.AmountSat, r.HtlcVtxos, htlcs, r.Invoice, r.PaymentHash,
        settled ? LightningReceiveStateKind.Settled : r.State == "canceled" ? LightningReceiveStateKind.Other : LightningReceiveStateKind.AwaitingPayment,
        settled || r.State == "canceled" ? r.SettledAt ?? DateTime.UtcNow : default(Option<DateTime?>),
        settled ? r.Preimage : default(Option<string>), settled ? r.SettledAt : default(Option<DateTime?>), settled ? r.SettledAt : default(Option<DateTime?>));
}

PendingRoundInfo RoundInfo(RoundRec r)
{
    object status = r.FundingTxid is null
        ? new RoundStatusOneOf3(RoundStatusOneOf3.StatusEnum.RoundStatusOneOf3)
        : new RoundStatusOneOf2(r.FundingTxid, RoundStatusOneOf2.StatusEnum.Unconfirmed);
    return new PendingRoundInfo(r.Id, new RoundParticipationInfo(r.Inputs, r.Outputs.Select(_ => new VtxoRequestInfo()).ToList()),
        RoundFlowStateValueConverter.FromString(r.State), Wrap<RoundStatus>(status), r.FundingHex, r.FundingTxid, r.ScheduledHeight, null);
}

PendingBoardInfo BoardInfo(BoardRec b) => new(b.AmountSat, new TransactionInfo(b.Hex, b.Txid), b.MovementId, new List<string> { b.VtxoId });

FeeSchedule Schedule()
{
    var table = Fees.ExpiryTable.Select(e => new PpmExpiryFeeEntry(e.Threshold, e.Ppm)).ToList();
    return new FeeSchedule(new BoardFees(Fees.BoardBase, Fees.BoardPpm), new LightningReceiveFees(Fees.ReceiveBase, Fees.ReceivePpm),
        new LightningSendFees(Fees.SendBase, Fees.SendMin, table), new OffboardFees(Fees.OffboardBase, Fees.OffboardExtraVb, table),
        new RefreshFees(Fees.RefreshBase, table));
}

ExitState ExitStateOf(WalletFile w, ExitRec e, int index)
{
    var (kind, height) = e.History[index];
    var tip = index == e.History.Count - 1 ? w.Tip : e.History[index + 1].Height;
    var claimable = Block(Wallet.ClaimableHeight(e));
    object state = kind switch
    {
        "start" => new ExitStateOneOf(tip, ExitStateOneOf.TypeEnum.Start),
        "processing" => new ExitStateOneOf1(tip, new List<ExitTx> { new(Wrap<ExitTxStatus>(new ExitTxStatusOneOf1(new List<string> { e.ExitTxid }, ExitTxStatusOneOf1.TypeEnum.AwaitingInputConfirmation)), e.ExitTxid) }, ExitStateOneOf1.TypeEnum.Processing),
        "awaiting-delta" => new ExitStateOneOf2(Wallet.ClaimableHeight(e), Block(e.ConfirmedHeight!.Value), tip, ExitStateOneOf2.TypeEnum.AwaitingDelta),
        "claimable" => new ExitStateOneOf3(claimable, tip, ExitStateOneOf3.TypeEnum.Claimable, Block(tip)),
        "claim-in-progress" => new ExitStateOneOf4(e.ClaimTxid!, claimable, tip, ExitStateOneOf4.TypeEnum.ClaimInProgress),
        "claimed" => new ExitStateOneOf5(Block(e.ClaimHeight!.Value), tip, e.ClaimTxid!, ExitStateOneOf5.TypeEnum.Claimed),
        _ => new ExitStateOneOf8(tip, ExitStateOneOf8.TypeEnum.Canceled)
    };
    return Wrap<ExitState>(state);
}

ExitTransactionStatus ExitInfo(WalletFile w, ExitRec e, HttpRequest r)
{
    var history = Flag(r, "history") ? Enumerable.Range(0, e.History.Count).Select(i => ExitStateOf(w, e, i)).ToList() : null;
    var transactions = Flag(r, "transactions")
        ? new List<ExitTransactionPackage> { new(new TransactionInfo(e.ExitTxHex, e.ExitTxid), default) }
        : null;
    return new ExitTransactionStatus(ExitStateOf(w, e, e.History.Count - 1), e.VtxoId,
        history is null ? default : new Option<List<ExitState>?>(history),
        transactions is null ? default : new Option<List<ExitTransactionPackage>?>(transactions));
}

ExitRec FindExit(WalletFile w, string vtxoId)
    => w.Exits.LastOrDefault(e => e.VtxoId == vtxoId) ?? throw new WalletError(404, $"No exit for VTXO {vtxoId}");

List<ExitRec> StartExits(WalletFile w, List<VtxoRec> vtxos)
{
    var m = wallet.AddMovement(w, "bark.exit", "start");
    var exits = new List<ExitRec>();
    foreach (var v in vtxos)
    {
        v.State = "exiting";
        v.MovementId = m.Id;
        var tx = wallet.ForeignTx(new[] { (wallet.ArkKey(v.KeyIndex).PubKey.GetScriptPubKey(ScriptPubKeyType.TaprootBIP86), v.AmountSat) });
        var exit = new ExitRec { VtxoId = v.Id, AmountSat = v.AmountSat, MovementId = m.Id, ExitTxid = tx.GetHash().ToString(), ExitTxHex = tx.ToHex() };
        exit.History.Add(("start", w.Tip));
        w.Exits.Add(exit);
        exits.Add(exit);
    }
    m.Exited = vtxos.Select(v => v.Id).ToList();
    m.Inputs = m.Exited.ToList();
    m.IntendedSat = m.EffectiveSat = -vtxos.Sum(v => v.AmountSat);
    return exits;
}

string ClaimExits(WalletFile w, List<ExitRec> exits, string destination, long? feeRate)
{
    var to = wallet.ParseOnchain(destination);
    var claimable = exits.Where(e => e.Kind == "claimable").ToList();
    if (claimable.Count == 0)
        throw new WalletError(400, "No exit is claimable yet");
    var total = claimable.Sum(e => e.AmountSat);
    var fee = (feeRate ?? Fees.FeeRateSatPerKvb / 1000) * (11 + 31 + 58 * claimable.Count);
    if (fee >= total)
        throw new WalletError(400, $"The claim fee of {fee} sat exceeds the {total} sat claimed");
    var tx = wallet.ForeignTx(new[] { (to.ScriptPubKey, total - fee) });
    wallet.RecordOnchain(w, tx, fee);
    foreach (var e in claimable)
    {
        e.ClaimTxid = tx.GetHash().ToString();
        e.History.Add(("claim-in-progress", w.Tip));
    }
    var m = wallet.AddMovement(w, "bark.exit", "claim");
    m.SentTo.Add(new DestRec { Type = "bitcoin", Value = to.ToString(), AmountSat = total - fee });
    m.FeeSat = fee;
    Wallet.SetMeta(m, "onchain_fee_sat", fee);
    return $"Claimed {claimable.Count} exit(s) for {total - fee} sat in {tx.GetHash()}";
}

OffboardResult Offboard(WalletFile w, List<VtxoRec> inputs, long? amount, string? destination, string kind)
{
    var to = destination is null ? wallet.OnchainAddress(w.NextOnchainIndex++) : wallet.ParseOnchain(destination);
    long fee;
    if (amount is null)
    {
        if (inputs.Count == 0)
            throw new WalletError(400, "No spendable VTXOs to offboard");
        fee = wallet.OffboardFee(w, inputs.Sum(v => v.AmountSat), inputs);
        amount = inputs.Sum(v => v.AmountSat) - fee;
        if (amount <= 0)
            throw new WalletError(400, $"The offboard fee of {fee} sat exceeds the amount");
    }
    else
        (inputs, fee) = wallet.Select(w, amount.Value, picked => wallet.OffboardFee(w, amount.Value, picked));
    var tx = wallet.ForeignTx(new[] { (to.ScriptPubKey, amount.Value) });
    if (wallet.FindOnchainIndex(to) is not null)
        wallet.RecordOnchain(w, tx, null);
    var m = wallet.Spend(w, inputs, amount.Value, fee, "bark.offboard", kind, new DestRec { Type = "bitcoin", Value = to.ToString(), AmountSat = amount.Value });
    Wallet.SetMeta(m, "offboard_txid", tx.GetHash().ToString());
    return new OffboardResult(m.Id, tx.GetHash().ToString());
}

// Pays a BOLT11 invoice (or a Lightning address through an invoice drawn for it) from the VTXOs.
(string Message, string Hash) PayLightning(WalletFile w, string destination, long? amount, string? comment)
{
    Codec.Invoice invoice;
    var type = "invoice";
    if (destination.Contains('@'))
    {
        invoice = InvoiceForAddress(w, destination, amount ?? throw new WalletError(400, "An amount is required to pay a Lightning address"), comment ?? "");
        type = "lightning-address";
    }
    else if (!Codec.TryParseInvoice(w.Network, destination, out var parsed))
        throw new WalletError(400, $"Not a {w.Network} BOLT11 invoice");
    else
        invoice = parsed!;
    if (invoice.CreatedAt.AddSeconds(invoice.ExpirySecs) < DateTimeOffset.UtcNow)
        throw new WalletError(400, "The invoice has expired");
    if (invoice.AmountSat is { } fixedAmount && amount is { } asked && asked != fixedAmount)
        throw new WalletError(400, $"The invoice is for {fixedAmount} sat, not {asked} sat");
    var sat = invoice.AmountSat ?? amount ?? throw new WalletError(400, "The invoice has no amount: give one");
    if (w.Sends.Any(s => s.PaymentHash == invoice.PaymentHash))
        throw new WalletError(400, "This invoice has already been paid");
    var (inputs, fee) = wallet.Select(w, sat, picked => wallet.SendFee(w, sat, picked));
    var m = wallet.Spend(w, inputs, sat, fee, "bark.lightning_send", "send", new DestRec { Type = type, Value = destination, AmountSat = sat });
    Wallet.SetMeta(m, "payment_hash", invoice.PaymentHash);
    // The send is recorded as finished at once, and no payment leaves the process. A Lightning
    // payment is instead routed to the payee's node and stays pending until it settles or fails.
    w.Sends.Add(new LnSendRec { PaymentHash = invoice.PaymentHash, Invoice = invoice.Text, AmountSat = sat, MovementId = m.Id, State = "finished" });
    // An invoice of this same wallet settles its own receive.
    if (w.Receives.FirstOrDefault(r => r.PaymentHash == invoice.PaymentHash && r.State == "awaiting-payment") is { } own)
        SettleReceive(w, own);
    return ($"Paid {sat} sat (fee {fee} sat) to {invoice.Payee}", invoice.PaymentHash);
}

// A Lightning address's invoice is signed by a key drawn from the address: its "node".
Codec.Invoice InvoiceForAddress(WalletFile w, string address, long amount, string description)
{
    var parts = address.Split('@');
    if (parts.Length != 2 || parts[0].Length == 0 || !parts[1].Contains('.'))
        throw new WalletError(400, $"Not a Lightning address: {address}");
    // The payee key and the invoice are both derived from the address text, and nothing is
    // requested from the address's domain. Under the Lightning Address scheme, a wallet fetches
    // the invoice from that domain's LNURL-pay endpoint over HTTPS.
    var payee = new Key(Hashes.SHA256(Encoding.UTF8.GetBytes("lnaddress:" + address.ToLowerInvariant())));
    var text = Codec.CreateInvoice(w.Network, payee, amount, RandomUtils.GetBytes(32), RandomUtils.GetBytes(32), description, 600, 18, DateTimeOffset.UtcNow);
    Codec.TryParseInvoice(w.Network, text, out var invoice);
    return invoice!;
}

void SettleReceive(WalletFile w, ReceiveRec r)
{
    var fee = Wallet.ReceiveFee(r.AmountSat);
    var m = wallet.Receive(w, r.AmountSat - fee, "bark.lightning_receive", "receive",
        new DestRec { Type = "invoice", Value = r.Invoice, AmountSat = r.AmountSat }, $"{Wallet.NewTxid("htlc", r.PaymentHash)}:0");
    Wallet.SetMeta(m, "payment_hash", r.PaymentHash);
    Wallet.SetMeta(m, "payment_preimage", r.Preimage);
    r.State = "settled";
    r.SettledAt = DateTime.UtcNow;
    r.HtlcVtxos = m.Outputs.ToList();
}

ReceiveRec NewReceive(WalletFile w, long amount, string? description, long? expirySecs)
{
    if (amount <= 0)
        throw new WalletError(400, "amount_sat must be positive");
    var preimage = RandomUtils.GetBytes(32);
    var hash = Hashes.SHA256(preimage);
    var now = DateTimeOffset.UtcNow;
    var expiry = expirySecs ?? 3600;
    var r = new ReceiveRec
    {
        PaymentHash = Hex(hash),
        Preimage = Hex(preimage),
        AmountSat = amount,
        CreatedAt = now.UtcDateTime,
        ExpiresAt = now.AddSeconds(expiry).UtcDateTime,
        Invoice = Codec.CreateInvoice(w.Network, wallet.NodeKey, amount, hash, RandomUtils.GetBytes(32), description ?? "", expiry, 18, now)
    };
    w.Receives.Add(r);
    return r;
}

ReceiveRec FindReceive(WalletFile w, string identifier)
{
    if (identifier.StartsWith("ln", StringComparison.OrdinalIgnoreCase))
        return w.Receives.FirstOrDefault(r => r.Invoice == identifier) ?? throw new WalletError(404, "No receive for this invoice");
    if (identifier.Length != 64 || !identifier.All(Uri.IsHexDigit))
        throw new WalletError(400, "The identifier must be a payment hash or an invoice");
    return w.Receives.FirstOrDefault(r => r.PaymentHash == identifier.ToLowerInvariant()) ?? throw new WalletError(404, $"No receive with payment hash {identifier}");
}

string SendTo(WalletFile w, string destination, long? amount, string? comment)
{
    destination = destination.Trim();
    var lower = destination.ToLowerInvariant();
    if (lower.StartsWith("ark1") || lower.StartsWith("tark1"))
    {
        if (!Codec.TryParseArkAddress(w.Network, destination, out var user))
            throw new WalletError(400, $"Not a {w.Network} Ark address");
        var sat = amount ?? throw new WalletError(400, "An amount is required to pay an Ark address");
        var (inputs, fee) = wallet.Select(w, sat, _ => 0);
        var m = wallet.Spend(w, inputs, sat, fee, "bark.arkoor", "send", new DestRec { Type = "ark", Value = destination, AmountSat = sat });
        if (wallet.FindArkIndex(user!) is not null)
            wallet.Receive(w, sat, "bark.arkoor", "receive", new DestRec { Type = "ark", Value = destination, AmountSat = sat }, inputs[0].ChainAnchor);
        return $"Sent {sat} sat to {destination} (movement {m.Id})";
    }
    if (lower.StartsWith("ln") || destination.Contains('@'))
        return PayLightning(w, destination, amount, comment).Message;
    var address = wallet.ParseOnchain(destination);
    var result = Offboard(w, new List<VtxoRec>(), amount ?? throw new WalletError(400, "An amount is required for an on-chain send"), address.ToString(), "send_onchain");
    return $"Sent {amount} sat on-chain in {result.OffboardTxid}";
}

NoteRec[] NotesSince(WalletFile w, DateTime? since) => w.Notes.Where(n => since is null || n.At > since).ToArray();

WalletNotification NotificationInfo(NoteRec n) => n.Type switch
{
    "movement-created" => Wrap<WalletNotification>(new WalletNotificationOneOf(WalletNotificationOneOf.TypeEnum.WalletNotificationOneOf)),
    "movement-updated" => Wrap<WalletNotification>(new WalletNotificationOneOf1(WalletNotificationOneOf1.TypeEnum.WalletNotificationOneOf1)),
    _ => Wrap<WalletNotification>(new WalletNotificationOneOf2(WalletNotificationOneOf2.TypeEnum.WalletNotificationOneOf2))
};

// ---- Default
app.MapGet("/ping", () => Results.Ok());

// ---- Wallet
app.MapGet("/api/v1/wallet", () => wallet.Locked(() => wallet.File is null) ? throw new WalletError(404, "No wallet exists yet") : Json(new WalletExistsResponse()));
app.MapPost("/api/v1/wallet/create", async (HttpRequest r) =>
{
    var body = await Body<CreateWalletRequest>(r);
    var net = BarkNetworkValueConverter.ToJsonValue(body.Network);
    if (net != wallet.DefaultNetwork)
        throw new WalletError(500, $"This daemon runs on {wallet.DefaultNetwork}, not {net}");
    var created = wallet.Create(net, body.Mnemonic, body.ArkServer, body.ChainSource?.ChainSourceConfigOneOf1?.Esplora.Url, body.Force == true);
    return Json(new CreateWalletResponse($"Wallet created on {created.Network} with Ark server {created.ArkServer}"));
});
app.MapDelete("/api/v1/wallet", () =>
{
    wallet.Delete();
    return Json(new WalletDeleteResponse());
});
app.MapGet("/api/v1/wallet/connected", () => Json(new ConnectedResponse(wallet.Locked(() => wallet.File is { ArkServer.Length: > 0 }))));
// Apart from the network name and the server key, every figure here is a literal or one of
// Wallet's constants. None is read from the Ark server the wallet was created with, whereas a real
// Ark client takes these round and expiry parameters from its server.
app.MapGet("/api/v1/wallet/ark-info", () => Json(wallet.Run(w => new ArkInfo(Schedule(), 18, 36, false,
    wallet.ServerKey.PubKey.ToHex(), 20, 32, 144, 100_000_000, 10, Wallet.MinBoardSat, 64,
    w.Network == "mainnet" ? "bitcoin" : w.Network, Fees.FeeRateSatPerKvb, Wallet.RequiredBoardConfirmations,
    $"{Wallet.RoundIntervalSecs}s", wallet.ServerKey.PubKey.ToHex(), Wallet.VtxoExitDelta, Wallet.VtxoExpiryDelta, default, Wallet.VtxoExpiryDelta))));
app.MapPost("/api/v1/wallet/addresses/next", () => Json(wallet.Run(w => new ArkAddressResponse(wallet.ArkAddress(w.NextArkIndex++)))));
app.MapGet("/api/v1/wallet/addresses/index/{index:int}", (int index) => Json(wallet.Run(w =>
    index >= 0 && index < w.NextArkIndex ? new ArkAddressResponse(wallet.ArkAddress(index)) : throw new WalletError(500, $"Address {index} has not been handed out"))));
app.MapGet("/api/v1/wallet/balance", () => Json(wallet.Run(w => new Balance(
    0,
    wallet.Spendable(w).Where(v => v.ExpiryHeight - w.Tip <= Wallet.RefreshThreshold).Sum(v => v.AmountSat),
    0,
    w.Boards.Where(b => w.Vtxos.First(v => v.Id == b.VtxoId).State == "locked").Sum(b => b.AmountSat),
    w.Exits.Where(e => e.Kind is not ("claim-in-progress" or "claimed" or "canceled")).Sum(e => e.AmountSat),
    w.Rounds.Where(r => r.FundingTxid is null).SelectMany(r => r.Inputs).Sum(id => w.Vtxos.First(v => v.Id == id).AmountSat),
    0, 0,
    wallet.Spendable(w).Sum(v => v.AmountSat)))));
app.MapGet("/api/v1/wallet/vtxos", (HttpRequest r) => Json(wallet.Run(w =>
    (Flag(r, "all") ? w.Vtxos : wallet.Spendable(w)).Select(v => VtxoInfo(w, v)).ToList())));
app.MapGet("/api/v1/wallet/vtxos/{id}", (string id) => Json(wallet.Run(w => VtxoInfo(w, wallet.FindVtxo(w, id)))));
app.MapGet("/api/v1/wallet/vtxos/{id}/encoded", (string id) => Json(wallet.Run(w =>
    new EncodedVtxoResponse(Hex(JsonSerializer.SerializeToUtf8Bytes(wallet.FindVtxo(w, id)))))));
app.MapPost("/api/v1/wallet/import-vtxo", async (HttpRequest r) =>
{
    var body = await Body<ImportVtxoRequest>(r);
    return Json(wallet.Run(w =>
    {
        var imported = new List<VtxoRec>();
        foreach (var encoded in body.Vtxos)
        {
            VtxoRec v;
            try
            {
                v = JsonSerializer.Deserialize<VtxoRec>(Encoders.Hex.DecodeData(encoded))!;
            }
            catch (Exception e) when (e is FormatException or JsonException)
            {
                throw new WalletError(400, $"Not an encoded VTXO: {encoded[..Math.Min(16, encoded.Length)]}...");
            }
            if (w.Vtxos.FirstOrDefault(x => x.Id == v.Id) is { } known)
            {
                if (known.State != "spendable" && body.SkipStatusCheck != true)
                    throw new WalletError(422, $"VTXO {v.Id} is already {known.State}");
                imported.Add(known);
                continue;
            }
            if (v.KeyIndex >= w.NextArkIndex)
                throw new WalletError(422, $"VTXO {v.Id} does not belong to this wallet");
            v.State = "spendable";
            w.Vtxos.Add(v);
            imported.Add(v);
        }
        return imported.Select(v => VtxoInfo(w, v)).ToList();
    }));
});
app.MapGet("/api/v1/wallet/history", () => Json(wallet.Run(w => w.Movements.OrderByDescending(m => m.Id).Select(MovementInfo).ToList())));
app.MapGet("/api/v1/wallet/movements", () => Json(wallet.Run(w => w.Movements.Select(MovementInfo).ToList())));
app.MapGet("/api/v1/wallet/mnemonic", () => Json(wallet.Run(w => new MnemonicResponse(w.Mnemonic))));
app.MapGet("/api/v1/wallet/next-round", () => Json(wallet.Run(w =>
{
    // The next round is placed at the next multiple of RoundIntervalSecs in Unix time, not at a
    // time the Ark server announces. For example, with an interval of 60 at now = 1000: 1000 - 40
    // + 60 = 1020. At exactly 1020 it gives 1080, never the present second.
    var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    return new NextRoundStart(DateTimeOffset.FromUnixTimeSeconds(now - now % Wallet.RoundIntervalSecs + Wallet.RoundIntervalSecs).UtcDateTime);
})));
app.MapPost("/api/v1/wallet/offboard/all", async (HttpRequest r) =>
{
    var body = r.ContentLength > 0 ? await Body<OffboardAllRequest>(r) : null;
    return Json(wallet.Run(w => Offboard(w, wallet.Spendable(w).ToList(), null, body?.Address, "offboard")));
});
app.MapPost("/api/v1/wallet/offboard/vtxos", async (HttpRequest r) =>
{
    var body = await Body<OffboardVtxosRequest>(r);
    return Json(wallet.Run(w => Offboard(w, wallet.FindSpendable(w, body.Vtxos), null, body.Address, "offboard")));
});
app.MapPost("/api/v1/wallet/send-onchain", async (HttpRequest r) =>
{
    var body = await Body<SendOnchainRequest>(r);
    return Json(wallet.Run(w => Offboard(w, new List<VtxoRec>(), body.AmountSat, body.Destination, "send_onchain")));
});
// A round drops off the list once its funding transaction has a block on top of it.
app.MapGet("/api/v1/wallet/rounds", () => Json(wallet.Run(w =>
    w.Rounds.Where(x => x.State is not ("canceled" or "failed") && (x.FundingTxid is null || x.ScheduledHeight >= w.Tip)).Select(RoundInfo).ToList())));
app.MapPost("/api/v1/wallet/refresh/all", () => Json(wallet.Run(w => RoundInfo(wallet.StartRound(w, wallet.Spendable(w).ToList())))));
app.MapPost("/api/v1/wallet/refresh/counterparty", () => Json(wallet.Run(w =>
    RoundInfo(wallet.StartRound(w, wallet.Spendable(w).Where(v => w.Movements.Any(m => m.Id == v.MovementId && m.Name == "bark.arkoor" && m.Kind == "receive")).ToList())))));
app.MapPost("/api/v1/wallet/refresh/delegated/vtxos", async (HttpRequest r) =>
{
    var body = await Body<DelegatedRefreshRequest>(r);
    return Json(wallet.Run(w =>
    {
        var round = wallet.StartRound(w, wallet.FindSpendable(w, body.Vtxos));
        round.State = "delegated-pending";
        return RoundInfo(round);
    }));
});
app.MapPost("/api/v1/wallet/refresh/vtxos", async (HttpRequest r) =>
{
    var body = await Body<RefreshRequest>(r);
    return Json(wallet.Run(w => RoundInfo(wallet.StartRound(w, wallet.FindSpendable(w, body.Vtxos)))));
});
app.MapPost("/api/v1/wallet/send", async (HttpRequest r) =>
{
    var body = await Body<SendRequest>(r);
    return Json(wallet.Run(w => new SendResponse(SendTo(w, body.Destination, body.AmountSat, body.Comment))));
});
// Both sync routes answer OK without contacting the Ark server or the Esplora URL given at start.
// A real wallet's sync fetches new VTXOs, transactions and blocks from those sources.
app.MapPost("/api/v1/wallet/sync", () => wallet.Run(w => Results.Ok()));
app.MapPost("/api/v1/wallet/sync/mailbox", () => Json(wallet.Run(w => new MailboxSyncResponse())));
app.MapGet("/api/v1/wallet/debug-info", () => Json(wallet.Run(w => new DebugInfo())));
app.MapPost("/api/v1/wallet/bip321", async (HttpRequest r) =>
{
    var body = await Body<Bip321UriRequest>(r);
    return Json(wallet.Run(w =>
    {
        var onchain = wallet.OnchainAddress(w.NextOnchainIndex++).ToString();
        var query = new List<string> { "ark=" + wallet.ArkAddress(w.NextArkIndex++) };
        if (body.AmountSat is { } sat)
        {
            query.Insert(0, "amount=" + Money.Satoshis(sat).ToDecimal(MoneyUnit.BTC).ToString(System.Globalization.CultureInfo.InvariantCulture));
            query.Add("lightning=" + NewReceive(w, sat, body.Message ?? body.Label, null).Invoice);
        }
        if (body.Label is { } label) query.Add("label=" + Uri.EscapeDataString(label));
        if (body.Message is { } message) query.Add("message=" + Uri.EscapeDataString(message));
        var uri = $"bitcoin:{(body.Onchain == false ? "" : onchain)}?{string.Join("&", query)}";
        return new Bip321UriResponse(Flag(r, "uppercase") ? uri.ToUpperInvariant() : uri);
    }));
});

// ---- Onchain
app.MapPost("/api/v1/onchain/addresses/next", () => Json(wallet.Run(w => new Address(wallet.OnchainAddress(w.NextOnchainIndex++).ToString()))));
app.MapGet("/api/v1/onchain/balance", () => Json(wallet.Run(w =>
{
    var coins = w.Utxos.Where(u => !u.Spent).ToList();
    var confirmed = coins.Where(u => u.ConfirmationHeight is not null).Sum(u => u.AmountSat);
    var pending = coins.Where(u => u.ConfirmationHeight is null).Sum(u => u.AmountSat);
    return new OnchainBalance(confirmed, 0, confirmed + pending, 0, confirmed, pending);
})));
app.MapPost("/api/v1/onchain/send", async (HttpRequest r) =>
{
    var body = await Body<OnchainSendRequest>(r);
    return Json(wallet.Run(w =>
    {
        var tx = wallet.BuildOnchain(w, new[] { (wallet.ParseOnchain(body.Destination), body.AmountSat) }, false);
        return new Send(wallet.RecordOnchain(w, tx, null).Txid);
    }));
});
app.MapPost("/api/v1/onchain/drain", async (HttpRequest r) =>
{
    var body = await Body<OnchainDrainRequest>(r);
    return Json(wallet.Run(w => new Send(wallet.RecordOnchain(w, wallet.BuildOnchain(w, new[] { (wallet.ParseOnchain(body.Destination), 0L) }, true), null).Txid)));
});
app.MapPost("/api/v1/onchain/send-many", async (HttpRequest r) =>
{
    // The client's request model carries no outputs, so there is nothing this could send.
    await Body<OnchainSendManyRequest>(r);
    throw new WalletError(400, "The request lists no destinations");
});
app.MapPost("/api/v1/onchain/sync", () => wallet.Run(w => Results.Ok()));
app.MapGet("/api/v1/onchain/transactions", () => Json(wallet.Run(w => w.Txs.Select(t => new WalletTxInfo(t.BalanceChangeSat, false, t.Hex, t.Txid,
    t.ConfirmationHeight is { } h ? Block(h) : default(Option<BlockRef?>), t.FeeSat)).ToList())));
app.MapGet("/api/v1/onchain/utxos", () => Json(wallet.Run(w => w.Utxos.Where(u => !u.Spent).Select(u => new UtxoInfo(u.AmountSat, u.Outpoint, u.ConfirmationHeight)).ToList())));

// ---- Lightning
app.MapPost("/api/v1/lightning/receives/invoice", async (HttpRequest r) =>
{
    var body = await Body<LightningInvoiceRequest>(r);
    return Json(wallet.Run(w => new InvoiceInfo(NewReceive(w, body.AmountSat, body.Description, body.ExpirySecs).Invoice)));
});
app.MapPost("/api/v1/lightning/receives/invoice/for-address", async (HttpRequest r) =>
{
    var body = await Body<LightningInvoiceForAddressRequest>(r);
    return Json(wallet.Run(w => new InvoiceInfo(InvoiceForAddress(w, body.Address, body.AmountSat, body.Description ?? "").Text)));
});
app.MapGet("/api/v1/lightning/receives", () => Json(wallet.Run(w => w.Receives.Where(x => x.State != "canceled").Select(x => ReceiveInfo(w, x)).ToList())));
app.MapGet("/api/v1/lightning/receives/{identifier}", (string identifier) => Json(wallet.Run(w => ReceiveInfo(w, FindReceive(w, identifier)))));
app.MapDelete("/api/v1/lightning/receives/{identifier}", (string identifier) => wallet.Run(w =>
{
    var receive = FindReceive(w, identifier);
    if (receive.State != "awaiting-payment")
        throw new WalletError(400, $"The receive is {receive.State} and can no longer be canceled");
    receive.State = "canceled";
    receive.SettledAt = DateTime.UtcNow;
    return Results.Ok();
}));
app.MapGet("/api/v1/lightning/sends/{identifier}", (string identifier) => Json(wallet.Run(w =>
{
    var send = w.Sends.FirstOrDefault(s => s.PaymentHash == identifier.ToLowerInvariant() || s.Invoice == identifier)
        ?? throw new WalletError(400, $"No Lightning send {identifier}");
    // The preimage is looked up only among this wallet's own receives, so paying any other invoice
    // reports none. A settled Lightning payment, by contrast, hands the payee's preimage back to
    // the payer.
    var preimage = w.Receives.FirstOrDefault(x => x.PaymentHash == send.PaymentHash)?.Preimage;
    return new LightningSendInfo(LightningSendStateKindValueConverter.FromString(send.State), preimage);
})));
app.MapPost("/api/v1/lightning/pay", async (HttpRequest r) =>
{
    var body = await Body<LightningPayRequest>(r);
    return Json(wallet.Run(w =>
    {
        var (message, hash) = PayLightning(w, body.Destination, body.AmountSat, body.Comment);
        return new LightningPayResponse(message, hash);
    }));
});

// ---- Boards
PendingBoardInfo Board(WalletFile w, long? amount)
{
    var to = wallet.ServerKey.PubKey.GetAddress(ScriptPubKeyType.TaprootBIP86, wallet.Chain);
    var tx = wallet.BuildOnchain(w, new[] { (to, amount ?? 0) }, amount is null);
    var boarded = tx.Outputs.First(o => o.ScriptPubKey == to.ScriptPubKey).Value.Satoshi;
    if (boarded < Wallet.MinBoardSat)
        throw new WalletError(500, $"The board amount {boarded} sat is below the minimum of {Wallet.MinBoardSat} sat");
    var fee = Wallet.BoardFee(boarded);
    var spent = w.Utxos.Where(u => tx.Inputs.Any(i => i.PrevOut == OutPoint.Parse(u.Outpoint))).Sum(u => u.AmountSat);
    wallet.RecordOnchain(w, tx, spent - tx.TotalOut.Satoshi);
    var anchor = $"{tx.GetHash()}:{tx.Outputs.FindIndex(o => o.ScriptPubKey == to.ScriptPubKey)}";
    var m = wallet.AddMovement(w, "bark.board", "board", "pending");
    var v = wallet.NewVtxo(w, boarded - fee, w.Tip + Wallet.VtxoExpiryDelta, anchor, m.Id);
    v.State = "locked";
    m.Outputs.Add(v.Id);
    m.IntendedSat = boarded;
    m.EffectiveSat = boarded - fee;
    m.FeeSat = fee;
    Wallet.SetMeta(m, "chain_anchor", anchor);
    var board = new BoardRec { MovementId = m.Id, AmountSat = boarded - fee, Txid = tx.GetHash().ToString(), Hex = tx.ToHex(), VtxoId = v.Id };
    w.Boards.Add(board);
    return BoardInfo(board);
}
app.MapPost("/api/v1/boards/board-all", () => Json(wallet.Run(w => Board(w, null))));
app.MapPost("/api/v1/boards/board-amount", async (HttpRequest r) =>
{
    var body = await Body<BoardRequest>(r);
    return Json(wallet.Run(w => Board(w, body.AmountSat)));
});
app.MapGet("/api/v1/boards/pending", () => Json(wallet.Run(w =>
    w.Boards.Where(b => w.Vtxos.First(v => v.Id == b.VtxoId).State == "locked").Select(BoardInfo).ToList())));

// ---- Fees
FeeEstimateResponse Estimate(long gross, long fee, IEnumerable<VtxoRec> spent) => new(fee, gross, gross - fee, spent.Select(v => v.Id).ToList());
app.MapGet("/api/v1/fees/board", (HttpRequest r) => { var a = Amount(r); return Json(Estimate(a, Wallet.BoardFee(a), Array.Empty<VtxoRec>())); });
app.MapGet("/api/v1/fees/lightning/receive", (HttpRequest r) => { var a = Amount(r); return Json(Estimate(a, Wallet.ReceiveFee(a), Array.Empty<VtxoRec>())); });
app.MapGet("/api/v1/fees/lightning/pay", (HttpRequest r) => Json(wallet.Run(w =>
{
    var a = Amount(r);
    var (inputs, fee) = wallet.Select(w, a, picked => wallet.SendFee(w, a, picked));
    return Estimate(a + fee, fee, inputs);
})));
app.MapGet("/api/v1/fees/offboard-all", (HttpRequest r) => Json(wallet.Run(w =>
{
    wallet.ParseOnchain(r.Query["address"].ToString());
    var inputs = wallet.Spendable(w).ToList();
    var gross = inputs.Sum(v => v.AmountSat);
    return Estimate(gross, wallet.OffboardFee(w, gross, inputs), inputs);
})));
app.MapPost("/api/v1/fees/offboard", async (HttpRequest r) =>
{
    var body = await Body<OffboardFeeEstimateRequest>(r);
    return Json(wallet.Run(w =>
    {
        wallet.ParseOnchain(body.Address);
        var inputs = wallet.FindSpendable(w, body.VtxoIds);
        var gross = inputs.Sum(v => v.AmountSat);
        return Estimate(gross, wallet.OffboardFee(w, gross, inputs), inputs);
    }));
});
app.MapGet("/api/v1/fees/onchain", () => Json(new OnchainFeeRatesResponse()));
app.MapGet("/api/v1/fees/send-onchain", (HttpRequest r) => Json(wallet.Run(w =>
{
    var a = Amount(r);
    wallet.ParseOnchain(r.Query["address"].ToString());
    var (inputs, fee) = wallet.Select(w, a, picked => wallet.OffboardFee(w, a, picked));
    return Estimate(a + fee, fee, inputs);
})));

// ---- History
app.MapGet("/api/v1/history", (HttpRequest r) => Json(wallet.Run(w =>
{
    string? type = r.Query["type"], value = r.Query["value"];
    if (type is not null && PaymentMethod.TypeEnumFromStringOrDefault(type) is null)
        throw new WalletError(400, $"Unknown payment method type {type}");
    return w.Movements.Where(m => type is null || m.SentTo.Concat(m.ReceivedOn).Any(d => d.Type == type && (value is null || d.Value == value)))
        .Select(MovementInfo).ToList();
})));
app.MapPost("/api/v1/history/{id:int}/metadata", async (int id, HttpRequest r) =>
{
    var body = await Body<Dictionary<string, JsonElement>>(r);
    return wallet.Run(w =>
    {
        var m = w.Movements.FirstOrDefault(x => x.Id == id) ?? throw new WalletError(500, $"No movement {id}");
        foreach (var (key, value) in body)
            m.Metadata[key] = value;
        return Results.Ok();
    });
});

// ---- Bitcoin
app.MapGet("/api/v1/bitcoin/tip", () => Json(wallet.Run(w => new TipResponse(w.Tip))));

// ---- Exits
app.MapPost("/api/v1/exits/start/all", () => Json(wallet.Run(w =>
{
    var exits = StartExits(w, wallet.Spendable(w).ToList());
    return new ExitStartResponse($"Started {exits.Count} exit(s)");
})));
app.MapPost("/api/v1/exits/start/vtxos", async (HttpRequest r) =>
{
    var body = await Body<ExitStartRequest>(r);
    return Json(wallet.Run(w => new ExitStartResponse($"Started {StartExits(w, wallet.FindSpendable(w, body.Vtxos)).Count} exit(s)")));
});
app.MapPost("/api/v1/exits/cancel/{vtxo_id}", (string vtxo_id) => Json(wallet.Run(w =>
{
    var exit = FindExit(w, vtxo_id);
    if (exit.Kind is not ("start" or "processing"))
        throw new WalletError(400, $"The exit is {exit.Kind}: its transactions are on chain");
    exit.History.Add(("canceled", w.Tip));
    wallet.FindVtxo(w, vtxo_id).State = "spendable";
    if (w.Exits.Where(e => e.MovementId == exit.MovementId).All(e => e.Kind == "canceled"))
        wallet.Complete(w, w.Movements.First(m => m.Id == exit.MovementId), "canceled");
    return new ExitCancelResponse($"Canceled the exit of {vtxo_id}");
})));
app.MapPost("/api/v1/exits/claim/all", async (HttpRequest r) =>
{
    var body = await Body<ExitClaimAllRequest>(r);
    return Json(wallet.Run(w => new ExitClaimResponse(ClaimExits(w, w.Exits, body.Destination, body.FeeRate))));
});
app.MapPost("/api/v1/exits/claim/vtxos", async (HttpRequest r) =>
{
    var body = await Body<ExitClaimVtxosRequest>(r);
    return Json(wallet.Run(w => new ExitClaimResponse(ClaimExits(w, body.Vtxos.Select(id => FindExit(w, id)).ToList(), body.Destination, body.FeeRate))));
});
app.MapPost("/api/v1/exits/progress", async (HttpRequest r) =>
{
    var body = r.ContentLength > 0 ? await Body<ExitProgressRequest>(r) : null;
    return Json(wallet.Run(w =>
    {
        var live = w.Exits.Where(e => e.Kind is not ("claimed" or "canceled")).ToList();
        var statuses = live.Select(e => new ExitProgressStatus(ExitStateOf(w, e, e.History.Count - 1), e.VtxoId)).ToList();
        var heights = live.Where(e => e.ConfirmedHeight is not null).Select(Wallet.ClaimableHeight).ToList();
        return new ExitProgressResponse(live.All(e => e.Kind is "claimable" or "claim-in-progress"), statuses,
            heights.Count > 0 ? heights.Max() : default(Option<int?>));
    }));
});
app.MapPost("/api/v1/exits/presign", async (HttpRequest r) =>
{
    var body = await Body<ExitPresignRequest>(r);
    return Json(wallet.Run(w =>
    {
        var exits = wallet.FindSpendable(w, body.Vtxos).Select(v =>
        {
            var tx = wallet.ForeignTx(new[] { (wallet.ArkKey(v.KeyIndex).PubKey.GetScriptPubKey(ScriptPubKeyType.TaprootBIP86), v.AmountSat) });
            var status = Wrap<PresignedExitStatus>(new PresignedExitStatusOneOf1(0, PresignedExitStatusOneOf1.TypeEnum.PartiallySigned));
            return new PresignedExit(status, new List<TransactionInfo> { new(tx.ToHex(), tx.GetHash().ToString()) }, v.Id);
        }).ToList();
        return new PresignedExits(exits, new List<PresignedWave> { new() });
    }));
});
app.MapGet("/api/v1/exits/remaining", (HttpRequest r) => Json(wallet.Run(w => new RemainingExitTransactions())));
app.MapGet("/api/v1/exits/fee", (HttpRequest r) => Json(wallet.Run(w =>
{
    var ids = IdList(r.Query["vtxo_ids"]).ToList();
    var vtxos = ids.Count > 0 ? wallet.FindSpendable(w, ids) : wallet.Spendable(w).ToList();
    if (r.Query["destination"].ToString() is { Length: > 0 } destination)
        wallet.ParseOnchain(destination);
    var rate = double.TryParse(r.Query["fee_rate_sat_per_vb"], System.Globalization.CultureInfo.InvariantCulture, out var fr) ? fr : Fees.FeeRateSatPerKvb / 1000.0;
    var margin = double.TryParse(r.Query["fee_margin"], System.Globalization.CultureInfo.InvariantCulture, out var fm) ? fm : 1.0;
    var broadcast = (long)Math.Ceiling(vtxos.Count * 150 * rate * margin);
    var claim = (long)Math.Ceiling((11 + 31 + 58 * vtxos.Count) * rate * margin);
    var onchain = w.Utxos.Where(u => !u.Spent).Sum(u => u.AmountSat);
    return new EmergencyExitFeeEstimateResponse(claim, broadcast, rate, onchain >= broadcast, claim + broadcast, vtxos.Count * 2);
})));
app.MapGet("/api/v1/exits/status", () => Results.Redirect("/api/v1/exits/status/all", permanent: true, preserveMethod: true));
app.MapGet("/api/v1/exits/status/all", (HttpRequest r) => Json(wallet.Run(w => w.Exits.Select(e => ExitInfo(w, e, r)).ToList())));
app.MapGet("/api/v1/exits/status/live", (HttpRequest r) => Json(wallet.Run(w => w.Exits.Where(e => e.Kind is not ("claimed" or "canceled")).Select(e => ExitInfo(w, e, r)).ToList())));
app.MapGet("/api/v1/exits/status/finished", (HttpRequest r) => Json(wallet.Run(w => w.Exits.Where(e => e.Kind is "claimed" or "canceled").Select(e => ExitInfo(w, e, r)).ToList())));
app.MapGet("/api/v1/exits/status/vtxo/{vtxo_id}", (string vtxo_id, HttpRequest r) => Json(wallet.Run(w => ExitInfo(w, FindExit(w, vtxo_id), r))));
app.MapGet("/api/v1/exits/status/{vtxo_id}", (string vtxo_id, HttpRequest r) => Json(wallet.Run(w => ExitInfo(w, FindExit(w, vtxo_id), r))));

// ---- Message
app.MapPost("/api/v1/message/sign", async (HttpRequest r) =>
{
    var body = await Body<SignMessageRequest>(r);
    return Json(wallet.Run(w =>
    {
        var key = wallet.NodeKey;
        return new SignedMessage(body.Message, Hex(Hashes.SHA256(Encoding.UTF8.GetBytes(body.Message))), key.PubKey.ToHex(), Codec.SignMessage(key, body.Message));
    }));
});
app.MapPost("/api/v1/message/verify", async (HttpRequest r) =>
{
    var body = await Body<VerifyMessageRequest>(r);
    var signer = Codec.RecoverMessageSigner(body.Message, body.Signature) ?? throw new WalletError(400, "The signature is not a base64 compact signature");
    var valid = body.Pubkey is { Length: > 0 } pubkey ? signer.ToHex() == pubkey.ToLowerInvariant()
        : body.Address is { Length: > 0 } address ? wallet.Run(w => new[] { ScriptPubKeyType.Legacy, ScriptPubKeyType.Segwit, ScriptPubKeyType.TaprootBIP86 }
            .Any(t => signer.GetAddress(t, wallet.Chain).ToString() == address))
        : throw new WalletError(400, "Give the address or the public key to verify against");
    return valid ? Json(new MessageVerification()) : throw new WalletError(400, "The signature does not match");
});

// ---- Notifications
app.MapGet("/api/v1/notifications/wait", async (HttpRequest r, CancellationToken ct) =>
{
    DateTime? since = r.Query["since"].ToString() is { Length: > 0 } s
        ? DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal)
        : null;
    // Waits up to 30 s for something new, as a long poll does.
    for (var i = 0; i < 300 && !ct.IsCancellationRequested && wallet.Run(w => NotesSince(w, since).Length) == 0; i++)
        await Task.Delay(100, ct);
    return Json(wallet.Run(w => new WaitNotificationResponse(NotesSince(w, since).Select(NotificationInfo).ToList())));
});
app.MapGet("/api/v1/notifications/ws/ticket", () => Results.Json(wallet.Run(w => Wallet.NewSecretHex()), options, statusCode: 200));

// ---- Nwc
app.MapPost("/api/v1/nwc/connections", async (HttpRequest r) =>
{
    var body = r.ContentLength > 0 ? await Body<NwcConnectionRequest>(r) : null;
    return Json(wallet.Run(w =>
    {
        if (w.Relays.Count == 0)
            throw new WalletError(422, "Add a relay before creating a connection");
        var secret = new Key();
        var connection = new NwcRec { ClientPubkey = Hex(secret.PubKey.TaprootInternalKey.ToBytes()), Secret = Hex(secret.ToBytes()), CreatedAt = DateTime.UtcNow };
        w.Connections.Add(connection);
        // The key pair is stored, but the response is empty, so no connection string carrying the
        // relay and the secret reaches the caller. A Nostr Wallet Connect (NIP-47) wallet hands
        // out a nostr+walletconnect URI for each new connection.
        return new NwcConnectionResponse();
    }));
});
app.MapGet("/api/v1/nwc/connections", () => Json(wallet.Run(w => new NwcConnectionListResponse(w.Connections.Select(c => new NwcConnectionInfo(c.ClientPubkey)).ToList()))));
app.MapDelete("/api/v1/nwc/connections/{client_pubkey}", (string client_pubkey) => wallet.Run(w =>
    w.Connections.RemoveAll(c => c.ClientPubkey == client_pubkey) > 0 ? Results.Ok() : throw new WalletError(404, $"No connection for {client_pubkey}")));
app.MapPost("/api/v1/nwc/relays", async (HttpRequest r) =>
{
    var body = await Body<NwcRelayRequest>(r);
    if (!Uri.TryCreate(body.Url, UriKind.Absolute, out var url) || url.Scheme is not ("ws" or "wss"))
        throw new WalletError(400, $"A relay is a ws:// or wss:// URL, not {body.Url}");
    return Json(wallet.Run(w =>
    {
        if (!w.Relays.Contains(url.ToString()))
            w.Relays.Add(url.ToString());
        return new NwcRelaysResponse(w.Relays.ToList());
    }));
});
app.MapGet("/api/v1/nwc/relays", () => Json(wallet.Run(w => new NwcRelaysResponse(w.Relays.ToList()))));
app.MapDelete("/api/v1/nwc/relays/{relay}", (string relay) => Json(wallet.Run(w =>
{
    // The server leaves an escaped slash (%2F) of the path escaped.
    relay = Uri.UnescapeDataString(relay);
    var url = Uri.TryCreate(relay, UriKind.Absolute, out var u) ? u.ToString() : relay;
    if (!w.Relays.Remove(url))
        throw new WalletError(404, $"No relay {relay}");
    return new NwcRelaysResponse(w.Relays.ToList());
})));

// ---- Stand-in only: a payer outside the wallet, and the chain moving on.
app.MapPost("/stand-in/pay", async (HttpRequest r) =>
{
    var body = await JsonSerializer.DeserializeAsync<JsonElement>(r.Body);
    var destination = body.GetProperty("destination").GetString() ?? "";
    var amount = body.TryGetProperty("amount_sat", out var a) && a.ValueKind == JsonValueKind.Number ? a.GetInt64() : (long?)null;
    return Results.Json(wallet.Run(w =>
    {
        if (Codec.TryParseArkAddress(w.Network, destination, out var user))
        {
            if (wallet.FindArkIndex(user!) is null)
                throw new WalletError(400, "This Ark address was not handed out by this wallet");
            var sat = amount is > 0 ? amount.Value : throw new WalletError(400, "amount_sat must be positive");
            var m = wallet.Receive(w, sat, "bark.arkoor", "receive", new DestRec { Type = "ark", Value = destination, AmountSat = sat }, $"{Wallet.NewTxid("payer")}:0");
            return new { movement_id = m.Id, vtxo = m.Outputs[0] };
        }
        if (destination.StartsWith("ln", StringComparison.OrdinalIgnoreCase))
        {
            var receive = FindReceive(w, destination);
            if (receive.State != "awaiting-payment" || receive.ExpiresAt < DateTime.UtcNow)
                throw new WalletError(400, $"The invoice is {(receive.State == "awaiting-payment" ? "expired" : receive.State)}");
            SettleReceive(w, receive);
            return new { movement_id = w.Movements[^1].Id, vtxo = receive.HtlcVtxos[0] };
        }
        var address = wallet.ParseOnchain(destination);
        if (wallet.FindOnchainIndex(address) is null)
            throw new WalletError(400, "This address was not handed out by this wallet");
        var tx = wallet.ForeignTx(new[] { (address.ScriptPubKey, amount is > 0 ? amount.Value : throw new WalletError(400, "amount_sat must be positive")) });
        return new { movement_id = 0, vtxo = wallet.RecordOnchain(w, tx, null).Txid + ":0" };
    }));
});
app.MapPost("/stand-in/mine", async (HttpRequest r) =>
{
    var text = await new System.IO.StreamReader(r.Body).ReadToEndAsync();
    var blocks = text.Length > 0 && JsonSerializer.Deserialize<JsonElement>(text).TryGetProperty("blocks", out var b) ? b.GetInt32() : 1;
    if (blocks is < 1 or > 1000)
        throw new WalletError(400, "blocks must be between 1 and 1000");
    return Results.Json(wallet.Run(w =>
    {
        wallet.Mine(w, blocks);
        return new { tip_height = w.Tip };
    }));
});

app.Run();
return 0;
