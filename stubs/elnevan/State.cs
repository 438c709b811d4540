// Part of the elnevan stand-in (see Program.cs): the wallet state kept in <datadir>/wallet.json
// and the bookkeeping every answer is computed from. Nothing here talks to an Ark server or a
// chain: the "chain" is this daemon's own tip height, moved on by the stand-in's mine route.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using NBitcoin;
using NBitcoin.Crypto;
using NBitcoin.DataEncoders;

namespace ElnevanStandIn;

sealed class WalletError : Exception
{
    public int Status { get; }
    public WalletError(int status, string message) : base(message) => Status = status;
}

sealed class VtxoRec
{
    public string Id { get; set; } = "";
    public long AmountSat { get; set; }
    public int ExpiryHeight { get; set; }
    public int KeyIndex { get; set; }
    public string ChainAnchor { get; set; } = "";
    public string PolicyType { get; set; } = "pubkey";
    // spendable, locked (in a round, board or send), spent, exiting
    public string State { get; set; } = "spendable";
    public int? MovementId { get; set; }
}

sealed class UtxoRec
{
    public string Outpoint { get; set; } = "";
    public long AmountSat { get; set; }
    public int KeyIndex { get; set; }
    public int? ConfirmationHeight { get; set; }
    public bool Spent { get; set; }
}

sealed class TxRec
{
    public string Txid { get; set; } = "";
    public string Hex { get; set; } = "";
    public long BalanceChangeSat { get; set; }
    public long? FeeSat { get; set; }
    public int? ConfirmationHeight { get; set; }
}

sealed class DestRec
{
    public string Type { get; set; } = "";
    public string Value { get; set; } = "";
    public long AmountSat { get; set; }
}

sealed class MoveRec
{
    public int Id { get; set; }
    public string Status { get; set; } = "successful";
    public string Name { get; set; } = "";
    public string Kind { get; set; } = "";
    public List<string> Inputs { get; set; } = new();
    public List<string> Outputs { get; set; } = new();
    public List<string> Exited { get; set; } = new();
    public List<DestRec> SentTo { get; set; } = new();
    public List<DestRec> ReceivedOn { get; set; } = new();
    public long IntendedSat { get; set; }
    public long EffectiveSat { get; set; }
    public long FeeSat { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public Dictionary<string, JsonElement> Metadata { get; set; } = new();
}

sealed class ReceiveRec
{
    public string PaymentHash { get; set; } = "";
    public string Preimage { get; set; } = "";
    public string Invoice { get; set; } = "";
    public long AmountSat { get; set; }
    // awaiting-payment, settled, canceled
    public string State { get; set; } = "awaiting-payment";
    public DateTime CreatedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public DateTime? SettledAt { get; set; }
    public List<string> HtlcVtxos { get; set; } = new();
}

sealed class LnSendRec
{
    public string PaymentHash { get; set; } = "";
    public string Invoice { get; set; } = "";
    public long AmountSat { get; set; }
    public string State { get; set; } = "paid";
    public int MovementId { get; set; }
}

sealed class ExitRec
{
    public string VtxoId { get; set; } = "";
    public long AmountSat { get; set; }
    public int MovementId { get; set; }
    // start, processing, awaiting-delta, claimable, claim-in-progress, claimed, canceled
    public List<(string Kind, int Height)> History { get; set; } = new();
    public string ExitTxid { get; set; } = "";
    public string ExitTxHex { get; set; } = "";
    public int? ConfirmedHeight { get; set; }
    public string? ClaimTxid { get; set; }
    public int? ClaimHeight { get; set; }
    public string Kind => History[^1].Kind;
}

sealed class BoardRec
{
    public int MovementId { get; set; }
    public long AmountSat { get; set; }
    public string Txid { get; set; } = "";
    public string Hex { get; set; } = "";
    public string VtxoId { get; set; } = "";
    public int? ConfirmationHeight { get; set; }
}

sealed class RoundRec
{
    public int Id { get; set; }
    public List<string> Inputs { get; set; } = new();
    public List<string> Outputs { get; set; } = new();
    public string State { get; set; } = "pending";
    public int ScheduledHeight { get; set; }
    public string? FundingTxid { get; set; }
    public string? FundingHex { get; set; }
    public int MovementId { get; set; }
}

sealed class NwcRec
{
    public string ClientPubkey { get; set; } = "";
    public string Secret { get; set; } = "";
    public string? Name { get; set; }
    public DateTime CreatedAt { get; set; }
}

sealed class NoteRec
{
    public long Seq { get; set; }
    public string Type { get; set; } = "";
    public int? MovementId { get; set; }
    public DateTime At { get; set; }
}

sealed class WalletFile
{
    public string Network { get; set; } = "regtest";
    public string Mnemonic { get; set; } = "";
    public string ArkServer { get; set; } = "";
    public string Esplora { get; set; } = "";
    public int Tip { get; set; }
    public int NextArkIndex { get; set; }
    public int NextOnchainIndex { get; set; }
    public int NextId { get; set; } = 1;
    public long NextSeq { get; set; } = 1;
    public List<VtxoRec> Vtxos { get; set; } = new();
    public List<UtxoRec> Utxos { get; set; } = new();
    public List<TxRec> Txs { get; set; } = new();
    public List<MoveRec> Movements { get; set; } = new();
    public List<ReceiveRec> Receives { get; set; } = new();
    public List<LnSendRec> Sends { get; set; } = new();
    public List<ExitRec> Exits { get; set; } = new();
    public List<BoardRec> Boards { get; set; } = new();
    public List<RoundRec> Rounds { get; set; } = new();
    public List<NwcRec> Connections { get; set; } = new();
    public List<string> Relays { get; set; } = new();
    public List<NoteRec> Notes { get; set; } = new();
}

// One fee schedule: ark-info reports it and every fee answer is computed from it.
static class Fees
{
    public const long BoardBase = 100, BoardPpm = 0;
    public const long ReceiveBase = 0, ReceivePpm = 1000;
    public const long SendBase = 0, SendMin = 10;
    public const long OffboardBase = 200, OffboardExtraVb = 43;
    public const long RefreshBase = 0;
    public const long FeeRateSatPerKvb = 2000;
    // Blocks left from a threshold up to the next one pay that threshold's ppm; below the first, none.
    public static readonly (int Threshold, long Ppm)[] ExpiryTable = { (144, 0), (1008, 500), (4320, 1000) };

    public static long Ppm(long amount, long ppm) => amount * ppm / 1_000_000;

    public static long ExpiryPpm(int blocksLeft)
        => ExpiryTable.LastOrDefault(e => blocksLeft >= e.Threshold).Ppm;
}

sealed class Wallet
{
    public const int VtxoExpiryDelta = 4320, VtxoExitDelta = 12, RequiredBoardConfirmations = 2, RoundIntervalSecs = 30, MinBoardSat = 1000, RefreshThreshold = 144;
    readonly string _dir;
    readonly object _lock = new();
    public WalletFile? File { get; private set; }
    public string DefaultNetwork { get; }
    public string? DefaultArk { get; }
    public string? DefaultEsplora { get; }
    ExtKey? _master;

    public Wallet(string dir, string network, string? ark, string? esplora)
    {
        _dir = dir;
        DefaultNetwork = network;
        DefaultArk = ark;
        DefaultEsplora = esplora;
        Directory.CreateDirectory(dir);
        if (System.IO.File.Exists(StatePath))
            File = JsonSerializer.Deserialize<WalletFile>(System.IO.File.ReadAllText(StatePath), JsonOpts);
        // config.toml is the daemon's configuration: what was written there since (a replaced
        // Esplora server) holds from the next start on.
        if (File is not null && System.IO.File.Exists(ConfigPath))
        {
            foreach (var line in System.IO.File.ReadAllLines(ConfigPath))
            {
                var parts = line.Split('=', 2, StringSplitOptions.TrimEntries);
                if (parts is ["ark", var arkValue])
                    File.ArkServer = arkValue.Trim('"');
                else if (parts is ["esplora", var esploraValue])
                    File.Esplora = esploraValue.Trim('"');
            }
        }
    }

    string ConfigPath => Path.Combine(_dir, "config.toml");

    static readonly JsonSerializerOptions JsonOpts = new() { WriteIndented = true, IncludeFields = true };
    string StatePath => Path.Combine(_dir, "wallet.json");

    public T Run<T>(Func<WalletFile, T> action)
    {
        lock (_lock)
        {
            var w = File ?? throw new WalletError(404, "No wallet exists yet: create one first");
            var result = action(w);
            Save();
            return result;
        }
    }

    public T Locked<T>(Func<T> action)
    {
        lock (_lock)
            return action();
    }

    void Save() => System.IO.File.WriteAllText(StatePath, JsonSerializer.Serialize(File, JsonOpts));

    public WalletFile Create(string network, string? mnemonic, string? ark, string? esplora, bool force)
    {
        lock (_lock)
        {
            if (File is not null && !force)
                throw new WalletError(500, "A wallet already exists in this data directory");
            var words = mnemonic is null ? new Mnemonic(Wordlist.English, WordCount.Twelve) : new Mnemonic(mnemonic, Wordlist.English);
            if (!words.IsValidChecksum)
                throw new WalletError(500, "The mnemonic does not have a valid checksum");
            File = new WalletFile
            {
                Network = network,
                Mnemonic = words.ToString(),
                ArkServer = ark ?? DefaultArk ?? "",
                Esplora = esplora ?? DefaultEsplora ?? "",
                // The chain this daemon sees starts at a height drawn from the seed, so two wallets differ.
                Tip = 1000 + (int)(Hashes.SHA256(Encoding.UTF8.GetBytes(words.ToString()))[0] % 200)
            };
            _master = null;
            System.IO.File.WriteAllText(ConfigPath,
                $"ark = \"{File.ArkServer}\"\nesplora = \"{File.Esplora}\"\n");
            Save();
            return File;
        }
    }

    public void Delete()
    {
        lock (_lock)
        {
            if (File is null)
                throw new WalletError(400, "No wallet exists in this data directory");
            System.IO.File.Delete(StatePath);
            File = null;
            _master = null;
        }
    }

    // Keys: on-chain m/84'/c'/0'/0/i, Ark m/350'/c'/0'/i, the node key m/350'/c'/1'/0.
    ExtKey Master => _master ??= new Mnemonic(File!.Mnemonic, Wordlist.English).DeriveExtKey();
    int Coin => File!.Network == "mainnet" ? 0 : 1;
    public Network Chain => Codec.ChainOf(File!.Network);
    public Key OnchainKey(int i) => Master.Derive(new KeyPath($"84'/{Coin}'/0'/0/{i}")).PrivateKey;
    public Key ArkKey(int i) => Master.Derive(new KeyPath($"350'/{Coin}'/0'/{i}")).PrivateKey;
    public Key NodeKey => Master.Derive(new KeyPath($"350'/{Coin}'/1'/0")).PrivateKey;
    public BitcoinAddress OnchainAddress(int i) => OnchainKey(i).PubKey.GetAddress(ScriptPubKeyType.Segwit, Chain);
    public string ArkAddress(int i) => Codec.ArkAddress(File!.Network, ServerKey.PubKey, ArkKey(i).PubKey);
    // The Ark server's key is drawn from its address, so wallets on one server share it.
    public Key ServerKey => new(Hashes.SHA256(Encoding.UTF8.GetBytes("ark-server:" + File!.ArkServer)));

    public int? FindOnchainIndex(BitcoinAddress address)
        => Enumerable.Range(0, File!.NextOnchainIndex).Cast<int?>().FirstOrDefault(i => OnchainAddress(i!.Value) == address);

    public int? FindArkIndex(PubKey user)
        => Enumerable.Range(0, File!.NextArkIndex).Cast<int?>().FirstOrDefault(i => ArkKey(i!.Value).PubKey == user);

    public BitcoinAddress ParseOnchain(string address)
    {
        try
        {
            return BitcoinAddress.Create(address, Chain);
        }
        catch (FormatException)
        {
            throw new WalletError(400, $"Not a valid {File!.Network} address: {address}");
        }
    }

    public static string NewTxid(params object[] parts)
        => new uint256(Hashes.SHA256(Encoding.UTF8.GetBytes(string.Join("|", parts) + Guid.NewGuid()))).ToString();

    public static string NewSecretHex() => Encoders.Hex.EncodeData(RandomUtils.GetBytes(32));

    public int NextId(WalletFile w) => w.NextId++;

    public void Notify(WalletFile w, string type, int? movementId)
        => w.Notes.Add(new NoteRec { Seq = w.NextSeq++, Type = type, MovementId = movementId, At = DateTime.UtcNow });

    public MoveRec AddMovement(WalletFile w, string name, string kind, string status = "successful")
    {
        var m = new MoveRec { Id = NextId(w), Name = name, Kind = kind, Status = status, CreatedAt = DateTime.UtcNow };
        if (status == "successful")
            m.CompletedAt = m.CreatedAt;
        w.Movements.Add(m);
        Notify(w, "movement-created", m.Id);
        return m;
    }

    public void Complete(WalletFile w, MoveRec m, string status = "successful")
    {
        m.Status = status;
        m.UpdatedAt = m.CompletedAt = DateTime.UtcNow;
        Notify(w, "movement-updated", m.Id);
    }

    public static void SetMeta(MoveRec m, string key, object value) => m.Metadata[key] = JsonSerializer.SerializeToElement(value);

    public VtxoRec NewVtxo(WalletFile w, long amount, int expiry, string anchor, int? movementId)
    {
        var index = w.NextArkIndex++;
        var v = new VtxoRec
        {
            Id = $"{NewTxid("vtxo", index, amount)}:0",
            AmountSat = amount,
            ExpiryHeight = expiry,
            KeyIndex = index,
            ChainAnchor = anchor,
            MovementId = movementId
        };
        w.Vtxos.Add(v);
        return v;
    }

    public IEnumerable<VtxoRec> Spendable(WalletFile w) => w.Vtxos.Where(v => v.State == "spendable");

    public VtxoRec FindVtxo(WalletFile w, string id)
    {
        if (id.Split(':') is not [{ Length: 64 } txid, var vout] || !uint256.TryParse(txid, out _) || !uint.TryParse(vout, out _))
            throw new WalletError(400, $"Not a VTXO id (txid:vout): {id}");
        return w.Vtxos.FirstOrDefault(v => v.Id == id) ?? throw new WalletError(404, $"No VTXO {id} in this wallet");
    }

    public List<VtxoRec> FindSpendable(WalletFile w, IEnumerable<string> ids)
        => ids.Select(id => FindVtxo(w, id)).Select(v => v.State == "spendable" ? v : throw new WalletError(400, $"VTXO {v.Id} is {v.State}")).ToList();

    // Picks the soonest-expiring VTXOs until amount plus fee is covered; fee depends on what is picked.
    public (List<VtxoRec> Inputs, long Fee) Select(WalletFile w, long amount, Func<List<VtxoRec>, long> fee)
    {
        if (amount <= 0)
            throw new WalletError(400, "The amount must be positive");
        var picked = new List<VtxoRec>();
        foreach (var v in Spendable(w).OrderBy(v => v.ExpiryHeight))
        {
            picked.Add(v);
            if (picked.Sum(p => p.AmountSat) >= amount + fee(picked))
                return (picked, fee(picked));
        }
        var available = Spendable(w).Sum(v => v.AmountSat);
        throw new WalletError(400, $"Insufficient balance: {amount} sat plus fees asked, {available} sat spendable");
    }

    public long SendFee(WalletFile w, long amount, List<VtxoRec> inputs)
        => Math.Max(Fees.SendMin, Fees.SendBase + Fees.Ppm(amount, inputs.Count == 0 ? 0 : Fees.ExpiryPpm(inputs.Min(v => v.ExpiryHeight) - w.Tip)));

    public long OffboardFee(WalletFile w, long amount, List<VtxoRec> inputs)
        => Fees.OffboardBase + Fees.OffboardExtraVb * Fees.FeeRateSatPerKvb / 1000
           + inputs.Sum(v => Fees.Ppm(v.AmountSat, Fees.ExpiryPpm(v.ExpiryHeight - w.Tip)));

    public long RefreshFee(WalletFile w, IEnumerable<VtxoRec> inputs)
        => Fees.RefreshBase + inputs.Sum(v => Fees.Ppm(v.AmountSat, Fees.ExpiryPpm(v.ExpiryHeight - w.Tip)));

    public static long BoardFee(long amount) => Fees.BoardBase + Fees.Ppm(amount, Fees.BoardPpm);
    public static long ReceiveFee(long amount) => Fees.ReceiveBase + Fees.Ppm(amount, Fees.ReceivePpm);

    // Spends the inputs: what is left over after amount and fee comes back as a change VTXO.
    public MoveRec Spend(WalletFile w, List<VtxoRec> inputs, long amount, long fee, string name, string kind, DestRec? to)
    {
        var m = AddMovement(w, name, kind);
        foreach (var v in inputs)
        {
            v.State = "spent";
            v.MovementId = m.Id;
        }
        m.Inputs = inputs.Select(v => v.Id).ToList();
        var change = inputs.Sum(v => v.AmountSat) - amount - fee;
        if (change > 0)
            m.Outputs.Add(NewVtxo(w, change, inputs.Min(v => v.ExpiryHeight), inputs[0].ChainAnchor, m.Id).Id);
        if (to is not null)
            m.SentTo.Add(to);
        m.IntendedSat = -amount;
        m.EffectiveSat = -(amount + fee);
        m.FeeSat = fee;
        return m;
    }

    public MoveRec Receive(WalletFile w, long amount, string name, string kind, DestRec on, string anchor)
    {
        var m = AddMovement(w, name, kind);
        m.Outputs.Add(NewVtxo(w, amount, w.Tip + VtxoExpiryDelta, anchor, m.Id).Id);
        m.ReceivedOn.Add(on);
        m.IntendedSat = on.AmountSat;
        m.EffectiveSat = amount;
        m.FeeSat = on.AmountSat - amount;
        return m;
    }

    // An on-chain transaction from this wallet's coins, signed with its keys.
    public Transaction BuildOnchain(WalletFile w, IEnumerable<(BitcoinAddress To, long Amount)> outputs, bool drain)
    {
        var coins = w.Utxos.Where(u => !u.Spent).Select(u => new Coin(OutPoint.Parse(u.Outpoint),
            new TxOut(Money.Satoshis(u.AmountSat), OnchainAddress(u.KeyIndex)))).ToArray();
        var builder = Chain.CreateTransactionBuilder();
        builder.AddCoins(coins);
        builder.AddKeys(w.Utxos.Where(u => !u.Spent).Select(u => OnchainKey(u.KeyIndex)).ToArray());
        foreach (var (to, amount) in outputs)
        {
            if (drain)
                builder.SendAll(to);
            else
                builder.Send(to, Money.Satoshis(amount));
        }
        builder.SetChange(OnchainAddress(w.NextOnchainIndex++));
        builder.SendEstimatedFees(new FeeRate(Money.Satoshis(Fees.FeeRateSatPerKvb)));
        try
        {
            return builder.BuildTransaction(true);
        }
        catch (NotEnoughFundsException)
        {
            throw new WalletError(400, $"Insufficient on-chain balance: {coins.Sum(c => c.Amount.Satoshi)} sat spendable");
        }
    }

    // Records a transaction of this wallet: spent coins go, outputs to its own addresses come in.
    public TxRec RecordOnchain(WalletFile w, Transaction tx, long? fee)
    {
        long change = 0;
        foreach (var input in tx.Inputs)
        {
            var u = w.Utxos.FirstOrDefault(x => x.Outpoint == $"{input.PrevOut.Hash}:{input.PrevOut.N}");
            if (u is not null)
            {
                u.Spent = true;
                change -= u.AmountSat;
            }
        }
        for (var i = 0; i < tx.Outputs.Count; i++)
        {
            var address = tx.Outputs[i].ScriptPubKey.GetDestinationAddress(Chain);
            if (address is not null && FindOnchainIndex(address) is { } index)
            {
                w.Utxos.Add(new UtxoRec { Outpoint = $"{tx.GetHash()}:{i}", AmountSat = tx.Outputs[i].Value.Satoshi, KeyIndex = index });
                change += tx.Outputs[i].Value.Satoshi;
            }
        }
        var rec = new TxRec { Txid = tx.GetHash().ToString(), Hex = tx.ToHex(), BalanceChangeSat = change, FeeSat = fee };
        w.Txs.Add(rec);
        return rec;
    }

    // A transaction paying an outside address from outside inputs: what the Ark server broadcasts.
    public Transaction ForeignTx(IEnumerable<(Script To, long Amount)> outputs)
    {
        var tx = Chain.CreateTransaction();
        tx.Inputs.Add(new TxIn(new OutPoint(new uint256(RandomUtils.GetBytes(32)), 0)));
        foreach (var (to, amount) in outputs)
            tx.Outputs.Add(Money.Satoshis(amount), to);
        return tx;
    }

    // Moves the chain on: confirmations, boards, rounds and exits advance with each block.
    public void Mine(WalletFile w, int blocks)
    {
        for (var b = 0; b < blocks; b++)
        {
            w.Tip++;
            foreach (var u in w.Utxos.Where(u => u.ConfirmationHeight is null))
                u.ConfirmationHeight = w.Tip;
            foreach (var t in w.Txs.Where(t => t.ConfirmationHeight is null))
                t.ConfirmationHeight = w.Tip;
            foreach (var board in w.Boards.Where(x => x.ConfirmationHeight is null))
                board.ConfirmationHeight = w.Tip;
            foreach (var board in w.Boards.Where(x => x.ConfirmationHeight + RequiredBoardConfirmations - 1 == w.Tip))
            {
                w.Vtxos.First(v => v.Id == board.VtxoId).State = "spendable";
                Complete(w, w.Movements.First(m => m.Id == board.MovementId));
            }
            foreach (var round in w.Rounds.Where(r => r.State is "pending" or "ongoing" && r.ScheduledHeight <= w.Tip))
                FinishRound(w, round);
            foreach (var exit in w.Exits)
                StepExit(w, exit);
            foreach (var v in Spendable(w).Where(v => v.ExpiryHeight <= w.Tip).ToList())
                v.State = "swept";
        }
        Notify(w, "block", null);
    }

    void FinishRound(WalletFile w, RoundRec round)
    {
        var inputs = round.Inputs.Select(id => w.Vtxos.First(v => v.Id == id)).ToList();
        var fee = RefreshFee(w, inputs);
        var m = w.Movements.First(x => x.Id == round.MovementId);
        var total = inputs.Sum(v => v.AmountSat);
        var tx = ForeignTx(new[] { (ServerKey.PubKey.GetScriptPubKey(ScriptPubKeyType.TaprootBIP86), total - fee) });
        round.FundingTxid = tx.GetHash().ToString();
        round.FundingHex = tx.ToHex();
        round.State = "awaiting-confirmations";
        foreach (var v in inputs)
            v.State = "spent";
        if (total - fee > 0)
            m.Outputs.Add(NewVtxo(w, total - fee, w.Tip + VtxoExpiryDelta, $"{round.FundingTxid}:0", m.Id).Id);
        round.Outputs = m.Outputs.ToList();
        m.FeeSat = fee;
        m.EffectiveSat = -fee;
        SetMeta(m, "funding_txid", round.FundingTxid);
        Complete(w, m);
    }

    public RoundRec StartRound(WalletFile w, List<VtxoRec> inputs)
    {
        if (inputs.Count == 0)
            throw new WalletError(400, "No VTXOs to refresh");
        var m = AddMovement(w, "bark.round", "refresh", "pending");
        m.Inputs = inputs.Select(v => v.Id).ToList();
        foreach (var v in inputs)
            v.State = "locked";
        var round = new RoundRec { Id = NextId(w), Inputs = m.Inputs.ToList(), ScheduledHeight = w.Tip + 1, MovementId = m.Id };
        w.Rounds.Add(round);
        return round;
    }

    void StepExit(WalletFile w, ExitRec exit)
    {
        switch (exit.Kind)
        {
            case "start":
                exit.History.Add(("processing", w.Tip));
                break;
            case "processing":
                exit.ConfirmedHeight = w.Tip;
                exit.History.Add(("awaiting-delta", w.Tip));
                break;
            case "awaiting-delta" when w.Tip >= ClaimableHeight(exit):
                exit.History.Add(("claimable", w.Tip));
                break;
            case "claim-in-progress":
                exit.ClaimHeight = w.Tip;
                exit.History.Add(("claimed", w.Tip));
                break;
        }
    }

    public static int ClaimableHeight(ExitRec exit) => (exit.ConfirmedHeight ?? int.MaxValue - VtxoExitDelta) + VtxoExitDelta;
}
