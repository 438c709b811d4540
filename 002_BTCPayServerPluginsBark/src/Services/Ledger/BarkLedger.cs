using System.Globalization;
using BTCPayServer.Plugins.Bark.Services.Data;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services.Ledger;

/// <summary>
/// Builds a unified ledger from an Ark wallet in two stages. First the Ark
/// stream - arkd movements (which include board, refresh, send, receive, and
/// other Ark-service events) joined with elnevan's invoice directory for
/// richer lightning-payment display. Second the on-chain stream - every
/// wallet transaction the Ark wallet touches that wasn't already absorbed
/// into a serving movement.
///
/// The public surface is <see cref="Build"/> over a captured
/// <see cref="BarkLedgerSources"/> snapshot. Everything else is a private
/// detail of the builder below.
/// </summary>
public static class BarkLedger
{
    // Arkd's movements report the commitment transaction for exits.  The
    // claim to the user's wallet is a separate on-chain transaction, so the
    // ledger promotes exit movements to rows keyed by their first exited
    // VTXO while keeping the unresolved state on the movement detail.
    public const string ExitFeeLabel = "Exit Fee";
    public const string ExitClaimLabel = "Exit Claim";
    private const string ExitSubsystem = "bark.exit";

    public static IReadOnlyList<BarkLedgerRow> Build(BarkLedgerSources sources) =>
        new Builder(sources).Build();

public static BarkLedgerKind KindOf(Movement movement) =>
    (movement.Subsystem.Name, movement.Subsystem.Kind) switch
    {
        ("bark.arkoor", "receive") => BarkLedgerKind.ArkReceive,
        ("bark.arkoor", "send") => BarkLedgerKind.ArkSend,
        ("bark.offboard", "send_onchain") => BarkLedgerKind.SendOnchain,
        ("bark.offboard", _) => BarkLedgerKind.Offboard,
        ("bark.lightning_receive", _) => BarkLedgerKind.LightningReceive,
        ("bark.lightning_send", _) => BarkLedgerKind.LightningSend,
        ("bark.round", _) => BarkLedgerKind.Refresh,
        ("bark.board", _) => BarkLedgerKind.Board,
        (ExitSubsystem, _) => BarkLedgerKind.Exit,
        _ => BarkLedgerKind.Unknown
    };

public static IReadOnlyList<string> TxidsOf(Movement movement)
    {
        IEnumerable<string?> anchors = KindOf(movement) switch
        {
            BarkLedgerKind.ArkReceive => movement.OutputVtxos.Select(
                BarkApiHelper.GetTxidFromOutpoint),
            BarkLedgerKind.Refresh => [Metadata(movement, "funding_txid")],
            BarkLedgerKind.Board => [BarkApiHelper.GetTxidFromOutpoint(
                Metadata(movement, "chain_anchor"))],
            BarkLedgerKind.Offboard or BarkLedgerKind.SendOnchain => [Metadata(
                movement, "offboard_txid")],
            BarkLedgerKind.Exit => ExitVtxoIds(movement).Take(1).Select(
                BarkApiHelper.GetTxidFromOutpoint),
            _ => []
        };

        var txids = new List<string>();
        // Keeps first-seen order, dropping nulls, values that fail the txid check, and duplicates.
        txids.AddRange(anchors.OfType<string>()
            .Where(BarkApiHelper.IsTxid)
            .Distinct(StringComparer.Ordinal));
        return txids;
    }

    /// <summary>
    /// The BOLT11 payment hash carried by a lightning movement.
    /// Invoice parsing is a pure string operation, but can still leave a
    /// caller without a usable hash - report null instead of throwing.
    /// </summary>
    public static string? PaymentHashOf(Movement movement, bool parseInvoice = false)
    {
        if (KindOf(movement) is not (BarkLedgerKind.LightningReceive or BarkLedgerKind.LightningSend))
            return null;

        var metadata = Metadata(movement, "payment_hash");
        // Metadata is accepted only if it passes the txid shape check, and is lowercased so every
        // returned hash has one case.
        if (metadata is not null && BarkApiHelper.IsTxid(metadata))
            return metadata.ToLowerInvariant();

        if (!parseInvoice)
            return null;

        // Receives name the invoice under receivedOn, sends under sentTo.
        var destination = (KindOf(movement) == BarkLedgerKind.LightningReceive
                ? movement.ReceivedOn
                : movement.SentTo)
            .FirstOrDefault(d => d.Destination?.Type ==
                PaymentMethod.TypeEnum.Invoice);

        return destination is null
            ? null
            : BarkBolt11.TryExtractPaymentHash(
                BarkApiHelper.GetDestinationValue(destination));
    }

    /// <summary>
    /// Every VTXO this exit movement speaks for, claimed or pending. The
    /// claim transaction carries no metadata, so this outpoint list is the
    /// only link from the movement to its eventual row and fee bump.
    /// </summary>
    public static IReadOnlyList<string> ExitVtxoIds(Movement movement)
    {
        var ids = new List<string>();
        // Exit movements also speak for their input VTXOs; any other movement only for
        // ExitedVtxos.
        ids.AddRange((movement.Subsystem.Name == ExitSubsystem
                ? movement.InputVtxos.Concat(movement.ExitedVtxos)
                : movement.ExitedVtxos)
            .Distinct(StringComparer.Ordinal));
        return ids;
    }

    /// <summary>
    /// Arkd timestamps are wall-clock created_at strings with no offset.
    /// Everything in BTCPay is UTC, so pin the representation there.
    /// </summary>
    public static DateTimeOffset CreatedAt(Movement movement) =>
        movement.Time is null
            ? DateTimeOffset.MinValue
            : new DateTimeOffset(DateTime.SpecifyKind(
                movement.Time.CreatedAt,
                DateTimeKind.Utc));

    /// <summary>
    /// Unique client-side key for a movement. Arkd movement ids reset to 0 per
    /// instance, so ToString()-keyed selection state collides seconds after a
    /// restart. id plus createdAt matches the process-unique row Id.
    /// </summary>
    public static string MovementKey(Movement movement) =>
        string.Create(CultureInfo.InvariantCulture,
            $"{movement.Id}-{CreatedAt(movement).UtcTicks}");

    /// <summary>
    /// Client key for a standalone row - the same space MovementKey uses, so
    /// one selection set addresses either side, and the disjoint scheme makes
    /// the invoice cross-link unambiguous.
    /// </summary>
    public static string TransactionKey(string txid) => $"tx:{txid}";

private static string? Metadata(Movement movement, string key)
        => BarkApiHelper.TryGetMetadataString(movement.Metadata, key);

private static string? TxidOf(string? outpoint)
    {
        var txid = BarkApiHelper.GetTxidFromOutpoint(outpoint);
        return txid is not null && BarkApiHelper.IsTxid(txid) ? txid : null;
    }

    /// <summary>
    /// Merges one wallet's caller-captured sources into its ledger rows.
    ///
    /// Every row's key is unique for the LIFETIME of a movement, not of one
    /// arkd call - arkd restarts movement ids at 0, so id-only keys collide
    /// seconds after a restart (a MovementKey). And - the trap that motivated
    /// this type - most outputs are NOT event rows: the VTXO an ark event
    /// creates cannot be located from its metadata, so a snapshot assembled in
    /// pieces from separate queries does not therefore contain it. Fetching
    /// under one snapshot is what makes attribution a function of the data
    /// instead of assembly order.
    /// </summary>
    private sealed class Builder
    {
        private BarkLedgerSources _sources;

        private readonly Dictionary<int, Movement> _movementsById;
        private readonly Dictionary<string, WalletVtxoInfo>? _vtxos;
        private readonly Dictionary<string, WalletTxInfo>? _walletTxs;
        private readonly Dictionary<string, ExitTransactionStatus> _exitStatuses;
        private Dictionary<string, int> _exitByVtxo;
        private Dictionary<string, int> _exitedByVtxo;
        private readonly HashSet<string> _merged;

        public Builder(BarkLedgerSources sources)
        {
            _sources = sources;
            // Movement ids must be unique within one snapshot, because ToDictionary throws on a
            // duplicate key.
            _movementsById = _sources.Movements.ToDictionary(m => m.Id);
            // A null map means VTXO data was not captured. ArkReceiveRows and ClaimAmountSat then
            // use their fallbacks.
            _vtxos = _sources.AllVtxos == null ? null : FirstById(_sources.AllVtxos, vtxo => vtxo.Id);
            _walletTxs = _sources.OnchainTransactions == null
                ? null
                : FirstById(
                    _sources.OnchainTransactions.Where(tx => !string.IsNullOrWhiteSpace(tx.Txid)),
                    tx => tx.Txid!);
            _exitStatuses = FirstById(
                _sources.ExitStatuses ?? Array.Empty<ExitTransactionStatus>(),
                status => status.VtxoId);
            _exitByVtxo = new Dictionary<string, int>();
            _exitedByVtxo = new Dictionary<string, int>();
            _merged = new HashSet<string>(StringComparer.Ordinal);
        }

        public IReadOnlyList<BarkLedgerRow> Build()
        {
            var rows = new List<BarkLedgerRow>();
            var movements = new List<Movement>();
            foreach (var movement in _sources.Movements)
            {
                var movementRows = MovementRows(movement);
                // The CLI lists service movements as separate attempts. Do
                // not use the status label alone here: a real receive becomes
                // failed once its invoice expires and must keep its row when
                // it carries value. Abortive attempts have no value fields;
                // abandoned rounds keep same-id fields at zero.
                if (IsEmptyAttempt(movement, movementRows))
                    continue;

                movements.Add(movement);
                rows.AddRange(movementRows);
                // Record the txids these rows claim, read back from the
                // rows' merged transactions.
                _merged.UnionWith(movementRows
                    .Select(row => row.Transaction?.Txid)
                    .OfType<string>());
            }
            // These owner maps must be filled before WalletTransactionRows runs, since ExitOwnerOf
            // reads them. The exit map spans every source movement, including dropped empty
            // attempts, while the exited map spans only kept movements.
            _exitByVtxo = LowestIdByVtxo(
                _sources.Movements.Where(movement => movement.Subsystem.Name == ExitSubsystem),
                BarkLedger.ExitVtxoIds);
            _exitedByVtxo = LowestIdByVtxo(
                movements,
                movement => movement.ExitedVtxos);

            if (_sources.IsComplete)
                rows.AddRange(WalletTransactionRows());

            var ordered = new List<BarkLedgerRow>();
            // Equal timestamps fall back to the movement id, and null ids sort last in descending
            // order, so standalone wallet rows follow movement rows with the same time.
            ordered.AddRange(rows
                .OrderByDescending(row => row.Timestamp)
                .ThenByDescending(row => row.MovementId));
            return ordered;
        }

        // Arkd can leave an abortive service attempt beside the real event it
        // was retrying. It has no value fields - or, for an abandoned round
        // participation, keeps zero value while it remains pending. Failed or
        // canceled movements are only dropped when they carry no value.
        private static bool IsEmptyAttempt(
            Movement movement,
            IReadOnlyList<BarkLedgerRow> rows)
        {
            // MovementRows always returns at least one row, so All here never passes vacuously. A
            // pending refresh is dropped only while every row is zero in both amount and fee.
            return (movement.Status is MovementStatus.Failed or MovementStatus.Canceled ||
                    BarkLedger.KindOf(movement) == BarkLedgerKind.Refresh &&
                    movement.Status == MovementStatus.Pending)
                && rows.All(row => row.AmountSat == 0 &&
                    (row.FeeSat is null or 0));
        }

        private IReadOnlyList<BarkLedgerRow> MovementRows(Movement movement)
        {
            var kind = BarkLedger.KindOf(movement);
            var amountSat = BarkFormatting.DisplayBalanceSat(movement);
            // Zeroing the fee of a zero-amount failed or canceled movement is what lets
            // IsEmptyAttempt drop it. With a nonzero fee it would keep its row.
            var feeSat = amountSat == 0 &&
                movement.Status is MovementStatus.Failed or MovementStatus.Canceled
                    ? 0
                    : BarkFormatting.DisplayFeeSat(movement);

            return kind switch
            {
                BarkLedgerKind.ArkReceive =>
                    ArkReceiveRows(movement, amountSat, feeSat),
                BarkLedgerKind.LightningReceive or BarkLedgerKind.LightningSend =>
                    [LightningRow(movement, kind, amountSat, feeSat)],
                BarkLedgerKind.Board =>
                    [BoardRow(movement, amountSat, feeSat)],
                BarkLedgerKind.Offboard or BarkLedgerKind.SendOnchain =>
                    [OffboardRow(movement, kind, amountSat, feeSat)],
                BarkLedgerKind.Exit =>
                    [ExitRow(movement, feeSat)],
                _ => [MovementRow(movement, kind, amountSat, feeSat,
                    BarkLedger.TxidsOf(movement).FirstOrDefault())]
            };
        }

        /// <summary>
        /// Ark receives are not a single payment: arkd's packer gives each
        /// incoming payment (or each group of lightning payments) its own
        /// VTXO, sometimes arriving in separate movements (minute-timer vs
        /// threshold flush). One row per output VTXO is the unit a user
        /// recognizes - "did I receive this, and how much". Where one VTXO
        /// is one payment, elnevan's own invoice directory attributes it
        /// exactly: each fulfill registers a slot keyed by the VTXO it
        /// minted. Invoices predating the directory still fall back to the
        /// movement's structural match.
        /// </summary>
        private IReadOnlyList<BarkLedgerRow> ArkReceiveRows(
            Movement movement, long amountSat, long feeSat)
        {
            var outpoints = movement.OutputVtxos.Distinct(StringComparer.Ordinal).ToList();
            if (_vtxos is not null && outpoints.Count > 0)
            {
                var vtxos = _vtxos;
                // Split per VTXO only when every outpoint is known and the amounts add up exactly
                // to the movement amount. The fee goes on the first row only so the rows still sum
                // to the movement: outputs of 600 and 400 with a fee of 5 give rows of 600 with
                // fee 5 and 400 with fee 0.
                if (outpoints.All(vtxos.ContainsKey) &&
                    outpoints.Sum(outpoint => vtxos[outpoint].AmountSat) == amountSat)
                {
                    var rows = new List<BarkLedgerRow>();
                    rows.AddRange(outpoints.Select((outpoint, index) =>
                        MovementRow(movement, BarkLedgerKind.ArkReceive,
                            vtxos[outpoint].AmountSat, index == 0 ? feeSat : 0,
                            BarkLedger.TxidOf(outpoint)) with
                        {
                            Id = $"{BarkLedger.MovementKey(movement)}:{outpoint}",
                            Outpoint = outpoint,
                            InvoiceId = ArkReceiveInvoiceId(movement, [outpoint])
                        }));
                    return rows;
                }
            }

            // A txid is shown only when all outpoints resolve to one value. Mixed txids, or no
            // outpoints at all, leave it null.
            var txids = outpoints.Select(BarkLedger.TxidOf).Distinct().ToList();
            return [MovementRow(movement, BarkLedgerKind.ArkReceive, amountSat, feeSat,
                    txids.Count == 1 ? txids[0] : null)
                with
                {
                    // A single outpoint keeps the same outpoint-suffixed Id the per-VTXO split
                    // would give, so the row key does not change between the two paths.
                    Id = outpoints.Count == 1
                        ? $"{BarkLedger.MovementKey(movement)}:{outpoints[0]}"
                        : BarkLedger.MovementKey(movement),
                    Outpoint = outpoints.Count == 1 ? outpoints[0] : null,
                    InvoiceId = ArkReceiveInvoiceId(movement, outpoints)
                }];
        }

        private string? ArkReceiveInvoiceId(
            Movement movement, IReadOnlyList<string> outpoints)
        {
            var snapshot = _sources.Invoices.ByVtxoId;
            foreach (var outpoint in outpoints)
            {
                // A directory match on any outpoint wins over the structural fallback, taking the
                // first outpoint in list order.
                if (snapshot.TryGetValue(outpoint, out var registered))
                    return registered;
            }

            // Structural fallback for pre-directory receipts. Several invoice
            // rows can share one wire address; any one of them identifies the
            // invoice detail page.
            var candidateIds = movement.ReceivedOn
                .Select(destination => _sources.Invoices.ByMovementOutput.GetValueOrDefault(
                    (movement.Id,
                        BarkApiHelper.GetDestinationValue(destination).ToLowerInvariant(),
                        destination.AmountSat)))
                .OfType<string>()
                .Distinct(StringComparer.Ordinal)
                .ToList();
            // The structural fallback is used only when the destinations resolve to exactly one
            // invoice. Zero or several distinct candidates give null.
            return candidateIds.Count == 1 ? candidateIds[0] : null;
        }

        private BarkLedgerRow LightningRow(
            Movement movement, BarkLedgerKind kind, long amountSat, long feeSat)
        {
            var paymentHash = BarkLedger.PaymentHashOf(movement, parseInvoice: true);
            return MovementRow(movement, kind, amountSat, feeSat, null) with
            {
                PaymentHash = paymentHash,
                InvoiceId = kind == BarkLedgerKind.LightningReceive && paymentHash is not null
                    ? _sources.Invoices.ByPaymentHash.GetValueOrDefault(paymentHash)
                    : null
            };
        }

        private BarkLedgerRow BoardRow(Movement movement, long amountSat, long feeSat)
        {
            var txid = BarkLedger.TxidsOf(movement).FirstOrDefault();

            // Elnevan drops an unconfirmed Ark output while the parent survives
            // restart/rebroadcast.  The parent is not CPFP: the native board
            // fee is in spentSat - outputSat.  CPFP is only the VTXO whose
            // chain_anchor points at the movement's parent; that child has
            // fee: 0 and is merged by the walletTxs loop below.
            if (txid is null && movement.OutputVtxos.FirstOrDefault() is
                { } vtxoId && _vtxos?.GetValueOrDefault(vtxoId) is { } vtxo)
                txid = BarkLedger.TxidOf(vtxo.ChainAnchor);

            // Without wallet transactions the movement's own amount is not used. A request fee of
            // 300 plus onchain_fee_sat of 1,200 gives an amount of -1,500 and a fee of 1,500.
            // Unparseable or absent metadata counts as 0.
            if (_walletTxs is null)
            {
                // Without wallet transactions the row carries only movement
                // information: elnevan's request fee plus the on-chain fee
                // recorded in the movement's metadata.
                var onchainFeeSat = long.TryParse(
                        BarkLedger.Metadata(movement, "onchain_fee_sat"),
                        NumberStyles.Integer, CultureInfo.InvariantCulture, out var onchainFee)
                    ? onchainFee : 0;
                return MovementRow(
                    movement, BarkLedgerKind.Board,
                    -(feeSat + onchainFeeSat), feeSat + onchainFeeSat, txid);
            }

            var merged = TryMerge(txid);
            return merged is null
                ? MovementRow(movement, BarkLedgerKind.Board, amountSat, feeSat, txid)
                : MovementRow(movement, BarkLedgerKind.Board, amountSat + merged.BalanceChangeSat,
                    feeSat + (merged.OnchainFeeSat ?? 0), txid, merged);
        }

        private BarkLedgerRow OffboardRow(
            Movement movement, BarkLedgerKind kind, long amountSat, long feeSat)
        {
            var txid = BarkLedger.TxidsOf(movement).FirstOrDefault();
            // Unlike a board, only the merged balance change is added here. The fee stays the
            // movement's own fee.
            var merged = TryMerge(txid);
            return merged is null
                ? MovementRow(movement, kind, amountSat, feeSat, txid)
                : MovementRow(
                    movement, kind, amountSat + merged.BalanceChangeSat, feeSat, txid, merged);
        }

        private BarkLedgerRow ExitRow(Movement movement, long feeSat)
        {
            // The exit movement only carries its balance while one of its
            // VTXOs has a claim transaction that is not in the wallet
            // snapshot; once the claim is there, the claim row carries the
            // balance and the movement row would double-count it.
            var amountSat = _walletTxs is not null && BarkLedger.ExitVtxoIds(movement).Any(vtxoId =>
                    {
                        var claim = _exitStatuses.GetValueOrDefault(vtxoId)?
                            .State?.ExitStateOneOf5?.Txid;
                        return claim is { Length: > 0 } &&
                               !_walletTxs.ContainsKey(claim);
                    })
                ? BarkFormatting.DisplayBalanceSat(movement)
                : 0;
            return MovementRow(movement, BarkLedgerKind.Exit, amountSat, feeSat,
                BarkLedger.TxidsOf(movement).FirstOrDefault());
        }

        private BarkLedgerRow MovementRow(
            Movement movement, BarkLedgerKind kind,
            long amountSat, long feeSat, string? txid, WalletTxInfo? merged = null)
        {
            // A row is final once the movement left pending and any merged
            // transaction is confirmed.
            var isFinal = movement.Status != MovementStatus.Pending &&
                (merged is null || merged.Confirmation is not null);
            var (confirmations, blockHeight, blockHash) = ChainState(isFinal, merged);
            return new BarkLedgerRow
            {
                Id = BarkLedger.MovementKey(movement),
                Kind = kind,
                Label = BarkFormatting.FormatLabel(movement.Subsystem.Name, movement.Subsystem.Kind),
                MovementId = movement.Id,
                Txid = txid,
                AmountSat = amountSat,
                FeeSat = feeSat,
                Status = movement.Status,
                IsFinal = isFinal,
                Timestamp = BarkLedger.CreatedAt(movement),
                Confirmations = confirmations,
                BlockHeight = blockHeight,
                BlockHash = blockHash,
                Labels = LabelsOf(BarkLedger.MovementKey(movement)),
                Movement = movement,
                Transaction = merged
            };
        }

        /// <summary>
        /// TryMerge never records the txid itself; the Build loop adds it to _merged from the
        /// returned rows.
        /// </summary>
        private WalletTxInfo? TryMerge(string? txid) =>
            txid is not null && !_merged.Contains(txid) &&
            _walletTxs?.GetValueOrDefault(txid) is { } tx
                ? tx
                : null;

        /// <summary>
        /// Every snapshot transaction nothing above absorbed is a standalone
        /// row. In a complete snapshot exit claims and CPFP fee bumps stop
        /// masquerading as ordinary sends/receives: the claim pays out the
        /// exit, and the fee bump is settled out of it.
        /// </summary>
        private IEnumerable<BarkLedgerRow> WalletTransactionRows()
        {
            var exitVtxosByClaim = BarkOnchainLedger.ExitVtxosByClaim(
                _sources.ExitStatuses, _sources.OnchainTransactions);
            var internalTxids = BarkOnchainLedger.GetInternalTxids(
                _sources.RecordedInternalTxids, _sources.ExitStatuses, _sources.AllVtxos,
                exitVtxosByClaim);
            var exitVtxosByChild = new Dictionary<string, List<string>>(StringComparer.Ordinal);
            foreach (var status in _sources.ExitStatuses)
            {
                foreach (var package in status.Transactions ?? new List<ExitTransactionPackage>())
                {
                    var childTxid = package.Child?.Info?.Txid;
                    if (childTxid is { Length: > 0 })
                        Add(exitVtxosByChild, childTxid, status.VtxoId);
                }
            }

            // De-publish only the txids merged under a serving movement
            // (_merged), never this snapshot's walletTxs keyset: a buyer
            // payout that finalizes mid-refresh keeps its own row, and a
            // pending canonicalization label cannot erase a real payment.
            var seen = new HashSet<string>(_merged, StringComparer.Ordinal);
            foreach (var tx in _sources.OnchainTransactions)
            {
                if (string.IsNullOrWhiteSpace(tx.Txid) || !seen.Add(tx.Txid!))
                    continue;

                // The CPFP test runs before the claim test, so a transaction flagged as a fee bump
                // is always an ExitFee row, even if it also appears as a claim. Its owner is null
                // when no exit package names it as a child.
                if (tx.IsCpfp)
                {
                    // A fee bump is attributed to the exit whose package
                    // names it as the child transaction.
                    yield return WalletRow(
                        tx, BarkLedgerKind.ExitFee,
                        BarkLedger.ExitFeeLabel,
                        tx.BalanceChangeSat,
                        ExitOwnerOf(exitVtxosByChild.GetValueOrDefault(tx.Txid)));
                    continue;
                }

                if (exitVtxosByClaim.TryGetValue(tx.Txid, out var claimedVtxoIds))
                {
                    yield return WalletRow(
                        tx, BarkLedgerKind.ExitClaim,
                        BarkLedger.ExitClaimLabel,
                        ClaimAmountSat(tx, claimedVtxoIds),
                        ExitOwnerOf(claimedVtxoIds));
                    continue;
                }

                // Transactions that neither move the balance nor pay a fee
                // are skipped; the rest are internal, sends or receives.
                if (tx.BalanceChangeSat == 0 && tx.OnchainFeeSat is null or 0)
                    continue;
                var (kind, label) = internalTxids.Contains(tx.Txid)
                    ? (BarkLedgerKind.OnchainInternal, "On-chain Internal")
                    : tx.BalanceChangeSat < 0
                        ? (BarkLedgerKind.OnchainSend, "On-chain Send")
                        : (BarkLedgerKind.OnchainReceive, "On-chain Receive");
                yield return WalletRow(tx, kind, label, tx.BalanceChangeSat, null);
            }
        }

        private long ClaimAmountSat(WalletTxInfo claim, IReadOnlyList<string> claimedVtxoIds)
        {
            // With every claimed VTXO's amount known, the row shows only what the claim added
            // beyond the exited value. A claim with +49,000 balance change exiting 50,000 of VTXOs
            // shows -1,000. Otherwise only the negated on-chain fee is shown.
            if (_vtxos is null || !claimedVtxoIds.All(_vtxos.ContainsKey))
                return -(claim.OnchainFeeSat ?? 0);

            return claim.BalanceChangeSat
                - claimedVtxoIds.Sum(vtxoId => _vtxos[vtxoId].AmountSat);
        }

        /// <summary>
        /// Prefer the lowest-id exit movement naming any of these VTXOs; only when none does, fall
        /// back to the lowest kept movement whose ExitedVtxos names one. Min over int? skips nulls
        /// and yields null for an empty or all-unknown list, which is what lets ?? fall through.
        /// </summary>
        private int? ExitOwnerOf(IReadOnlyList<string>? vtxoIds) =>
            vtxoIds?.Select(vtxoId => _exitByVtxo.TryGetValue(vtxoId, out var owner)
                    ? (int?)owner
                    : null)
                .Min()
            ?? vtxoIds?.Select(vtxoId => _exitedByVtxo.TryGetValue(vtxoId, out var owner)
                    ? (int?)owner
                    : null)
                .Min();

        private BarkLedgerRow WalletRow(
            WalletTxInfo tx, BarkLedgerKind kind,
            string label, long amountSat, int? movementId)
        {
            var isFinal = tx.Confirmation is not null;
            var (confirmations, blockHeight, blockHash) = ChainState(isFinal, tx);
            // With an owning movement, the row's Id and labels hang off that movement's key, so a
            // label set on the movement also shows on its claim and fee-bump rows. _movementsById
            // holds every source movement, including dropped ones.
            var movement = movementId is int owner
                ? _movementsById.GetValueOrDefault(owner)
                : null;
            return new BarkLedgerRow
            {
                Id = movement is null
                    ? BarkLedger.TransactionKey(tx.Txid!)
                    : $"{BarkLedger.MovementKey(movement)}:{tx.Txid}",
                Kind = kind,
                Label = label,
                MovementId = movementId,
                Txid = tx.Txid,
                AmountSat = amountSat,
                FeeSat = tx.OnchainFeeSat,
                FeeRate = FeeRateOf(tx),
                Status = isFinal ? MovementStatus.Successful : MovementStatus.Pending,
                IsFinal = isFinal,
                Timestamp = _sources.FirstSeen.TryGetValue(tx.Txid!, out var staged)
                    ? staged.FirstSeenAt
                    : BarkOnchainLedger.FirstSeenAt(tx, _sources.TipHeight, _sources.Now),
                Confirmations = confirmations,
                BlockHeight = blockHeight,
                BlockHash = blockHash,
                Labels = LabelsOf(movement is null
                    ? BarkLedger.TransactionKey(tx.Txid!)
                    : BarkLedger.MovementKey(movement)),
                Transaction = tx
            };
        }

        /// <summary>
        /// The one set of rules by which a transaction counts as confirmed,
        /// relative to this snapshot's tip height.
        /// </summary>
        private (long Confirmations, int? BlockHeight, string? BlockHash) ChainState(bool isFinal, WalletTxInfo? tx)
        {
            if (!isFinal)
                return (0, null, null);

            var confirmation = tx?.Confirmation;
            return confirmation is null
                ? (1, null, null)
                : (_sources.TipHeight is { } tip ? Math.Max(1, tip - confirmation.Height + 1) : 1,
                    confirmation.Height, confirmation.Hash);
        }

        private IReadOnlyList<string> LabelsOf(string key) =>
            _sources.UserLabels.TryGetValue(key, out var labels)
                ? new List<string>(labels.Select(label => label.Text))
                : Array.Empty<string>();

        private static decimal? FeeRateOf(WalletTxInfo tx)
        {
            if (tx.OnchainFeeSat is not { } feeSat || string.IsNullOrEmpty(tx.Tx))
                return null;

            try
            {
                var vsize = NBitcoin.Transaction.Parse(tx.Tx, NBitcoin.Network.Main).GetVirtualSize();
                // The fee rate is in sat/vB, rounded to two places: a fee of 1,410 over 141 vB
                // gives 10.00. Any parse failure yields null instead of failing the whole ledger.
                return vsize <= 0 ? null : Math.Round(feeSat / (decimal)vsize, 2);
            }
            catch (Exception) { return null; }
        }

private static Dictionary<string, T> FirstById<T>(IEnumerable<T> items, Func<T, string> id)
    {
        var dict = new Dictionary<string, T>(StringComparer.Ordinal);
        // On duplicate ids the first item wins, compared ordinally.
        foreach (var item in items)
            dict.TryAdd(id(item), item);
        return dict;
    }

    /// <summary>
    /// Ownership of a VTXO follows arkd's own movement order: the lowest
    /// movement id that names the VTXO wins.
    /// </summary>
    private static Dictionary<string, int> LowestIdByVtxo(
        IEnumerable<Movement> movements,
        Func<Movement, IEnumerable<string>> vtxoIds)
    {
        var owners = new Dictionary<string, int>(StringComparer.Ordinal);
        foreach (var movement in movements)
            foreach (var vtxoId in vtxoIds(movement))
                if (!owners.TryGetValue(vtxoId, out var owner) || movement.Id < owner)
                    owners[vtxoId] = movement.Id;

        return owners;
    }

    private static void Add(Dictionary<string, List<string>> lists, string key, string value)
    {
        if (!lists.TryGetValue(key, out var values))
            lists[key] = values = new List<string>();
        // Each VTXO is listed once per child txid, even if several packages repeat it.
        if (!values.Contains(value))
            values.Add(value);
    }
}
}
