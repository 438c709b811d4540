using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Lightning;
using Microsoft.Extensions.Logging;
using NBitcoin;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using InvoiceStatus = BTCPayServer.Client.Models.InvoiceStatus;
using LightningInvoice = BTCPayServer.Lightning.LightningInvoice;
using LightningPayment = BTCPayServer.Lightning.LightningPayment;
using PaymentMethodId = BTCPayServer.Payments.PaymentMethodId;

namespace BTCPayServer.Plugins.Bark.Lightning
{
    /// <summary>
    /// Bridges BTCPay's Lightning client to elnevan for one store. Every call opens its own API set
    /// and disposes it when done.
    /// </summary>
    public sealed class BarkLightningClient : ILightningClient
    {
        private readonly IElnevanApiFactory _apiFactory;
        private readonly BarkLightningPendingTracker _pendingTracker;
        private readonly CheckoutDestinationTracker _checkoutTracker;
        private readonly IBarkInvoiceIndex _invoiceIndex;
        private readonly BarkLightningCapabilityService _capabilityService;
        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger _logger;
        private readonly Network _network;
        private readonly string _storeId;

        private static readonly TimeSpan DefaultExpiry = TimeSpan.FromHours(1);

        /// <summary>
        /// How long receive-status failures are retried quietly before the receive is given up
        /// while the server still answers for the wallet.
        /// </summary>
        internal static readonly TimeSpan StatusFailureLimit = TimeSpan.FromMinutes(10);

        public BarkLightningClient(
            IElnevanApiFactory apiFactory,
            BarkLightningPendingTracker pendingTracker,
            CheckoutDestinationTracker checkoutTracker,
            IBarkInvoiceIndex invoiceIndex,
            BarkLightningCapabilityService capabilityService,
            ILoggerFactory loggerFactory,
            Network network,
            string storeId)
        {
            _apiFactory = apiFactory;
            _pendingTracker = pendingTracker;
            _checkoutTracker = checkoutTracker;
            _invoiceIndex = invoiceIndex;
            _capabilityService = capabilityService;
            _loggerFactory = loggerFactory;
            _logger = loggerFactory.CreateLogger<BarkLightningClient>();
            _network = network;
            _storeId = storeId;
        }

        private Task<ElnevanApis> GetApisAsync(CancellationToken ct = default)
            => _apiFactory.GetApisAsync(_storeId);

        public async Task<LightningInvoice> CreateInvoice(LightMoney amount, string description, TimeSpan expiry, CancellationToken cancellation = default)
        {
            return await CreateInvoice(new CreateInvoiceParams(amount, description, expiry), cancellation);
        }

        public async Task<LightningInvoice> CreateInvoice(CreateInvoiceParams createInvoiceRequest, CancellationToken cancellation = default)
        {
            // The cast drops sub-satoshi parts: 1,500 msat becomes 1 sat.
            var amountSats = (long)createInvoiceRequest.Amount.ToUnit(LightMoneyUnit.Satoshi);
            // A zero or negative expiry falls back to one hour.
            var expiry = createInvoiceRequest.Expiry > TimeSpan.Zero ? createInvoiceRequest.Expiry : DefaultExpiry;

            using var apis = await GetApisAsync(cancellation);

            var invoiceInfo = await GenerateInvoiceAsync(apis, amountSats, expiry, cancellation);

            var paymentHash = TryExtractPaymentHash(invoiceInfo.Invoice)
                ?? throw new InvalidOperationException("Could not extract payment hash from BOLT11 invoice");

            // Measured from after the invoice was created, so it can end slightly after the expiry
            // elnevan applied.
            var expiresAt = DateTimeOffset.UtcNow + expiry;

            // Track for polling and checkout resolution.
            _pendingTracker.RegisterInvoice(_storeId, invoiceInfo.Invoice, paymentHash, expiresAt);
            _checkoutTracker.Track(invoiceInfo.Invoice, paymentHash);

            return new LightningInvoice
            {
                Id = paymentHash,
                Amount = createInvoiceRequest.Amount,
                BOLT11 = invoiceInfo.Invoice,
                PaymentHash = paymentHash,
                Status = LightningInvoiceStatus.Unpaid,
                ExpiresAt = expiresAt
            };
        }

        private async Task<InvoiceInfo> GenerateInvoiceAsync(ElnevanApis apis, long amountSats, TimeSpan expiry, CancellationToken cancellation)
        {
            // After an Ignored rejection, requests skip the expiry until the tracker stops
            // reporting it as ignored.
            if (!_pendingTracker.IgnoresInvoiceExpiry(_storeId))
            {
                // Rounded up and never below 1 second: 0.2 s sends 1, and 90.5 s sends 91.
                var expirySecs = Math.Max(1L,
                    (long)Math.Ceiling(expiry.TotalSeconds));

                var response = await apis.Lightning.GenerateInvoiceAsync(new LightningInvoiceRequest(amountSats)
                {
                    ExpirySecs = expirySecs
                }, cancellation);

                if (response.IsOk)
                    return response.Ok() ?? throw new InvalidOperationException("Invoice response was null");

                // TooLong and Ignored both fall through to a second request without an expiry. Any
                // other failure throws.
                switch (GetExpiryRejection(response))
                {
                    case ExpiryRejection.TooLong:
                        _logger.LogWarning(
                            "The Ark server of store {StoreId} refused a Lightning invoice expiring in {ExpirySecs}s, longer than it allows. Created it with the server's expiry instead, so it stays payable after the BTCPay invoice expires",
                            _storeId, expirySecs);
                        break;
                    case ExpiryRejection.Ignored:
                        // Pre-0.8.1 bark does not support custom expiries. Record it per store,
                        // so later invoices are created without an expiry until the tracker
                        // tries again.
                        _pendingTracker.RecordInvoiceExpiryIgnored(_storeId);
                        _logger.LogWarning(
                            "The Ark server of store {StoreId} ignores Lightning invoice expiries, so it predates bark 0.8.1. Its invoices stay payable after the BTCPay invoice expires. Retrying with expiries in {Minutes:F0} minutes",
                            _storeId, BarkLightningPendingTracker.InvoiceExpiryRetry.TotalMinutes);
                        break;
                    default:
                        throw new InvalidOperationException($"Failed to create Lightning invoice: HTTP {response.StatusCode}");
                }
            }

            // Without ExpirySecs the server applies its own expiry. This is also the only request
            // made while the tracker records that the store ignores expiries.
            var retry = await apis.Lightning.GenerateInvoiceAsync(new LightningInvoiceRequest(amountSats), cancellation);

            if (retry.IsOk)
                return retry.Ok() ?? throw new InvalidOperationException("Invoice response was null");
            throw new InvalidOperationException($"Failed to create Lightning invoice: HTTP {retry.StatusCode}");
        }

        /// <summary>
        /// Why an invoice with a custom expiry was rejected. A server that caps the expiry
        /// answers with a 500 quoting the requested expiry; one that does not support custom
        /// expiries says so. Any other failure is no expiry rejection.
        /// </summary>
        private static ExpiryRejection GetExpiryRejection(IGenerateInvoiceApiResponse response)
        {
            // Only a 500 with a message can be an expiry rejection. The message is matched by
            // substring, ignoring case. If the server changes its wording, the rejection becomes
            // None and invoice creation throws.
            if (!response.TryInternalServerError(out var error) || error.Message is null)
                return ExpiryRejection.None;

            if (error.Message.Contains("requested invoice expiry of", StringComparison.OrdinalIgnoreCase))
                return ExpiryRejection.TooLong;

            if (error.Message.Contains("may not support custom invoice expiries", StringComparison.OrdinalIgnoreCase))
                return ExpiryRejection.Ignored;

            return ExpiryRejection.None;
        }

        public async Task<LightningInvoice> GetInvoice(string invoiceId, CancellationToken cancellation = default)
        {
            using var apis = await GetApisAsync(cancellation);

            // An unknown receive has no status at elnevan: no invoice to report.
            var receiveInfo = await GetReceiveStatusAsync(apis, invoiceId, cancellation);
            if (receiveInfo == null)
                return null;

            // Only unsettled receives need tracking. A settled one is reported as paid and left
            // alone.
            if (!receiveInfo.SettledAt.HasValue)
                await RestoreTrackingAsync(receiveInfo, cancellation);

            return new LightningInvoice
            {
                Id = receiveInfo.PaymentHash ?? invoiceId,
                Amount = LightMoney.Satoshis(receiveInfo.AmountSat),
                AmountReceived = receiveInfo.SettledAt.HasValue ? LightMoney.Satoshis(receiveInfo.AmountSat) : null,
                PaymentHash = receiveInfo.PaymentHash,
                Preimage = receiveInfo.PaymentPreimage,
                Status = receiveInfo.SettledAt.HasValue ? LightningInvoiceStatus.Paid : LightningInvoiceStatus.Unpaid,
                PaidAt = receiveInfo.SettledAt
            };
        }

        public async Task<LightningInvoice> GetInvoice(uint256 paymentHash, CancellationToken cancellation = default)
        {
            return await GetInvoice(paymentHash.ToString(), cancellation);
        }

        public async Task<PayResponse> Pay(string bolt11, CancellationToken cancellation = default)
        {
            return await Pay(bolt11, new PayInvoiceParams(), cancellation);
        }

        public async Task<PayResponse> Pay(string bolt11, PayInvoiceParams payParams, CancellationToken cancellation = default)
        {
            if (string.IsNullOrEmpty(bolt11))
                return new PayResponse(PayResult.Error, "BOLT11 invoice is required");

            payParams ??= new PayInvoiceParams();

            // SendTimeout is how long this call waits for the outcome, bounded by MaxSendTimeout.
            // Past it the payment is reported as pending.
            var timeout = payParams.SendTimeout > TimeSpan.Zero
                ? TimeSpan.FromTicks(Math.Min(payParams.SendTimeout.Value.Ticks, MaxSendTimeout.Ticks))
                : DefaultSendTimeout;
            // With an explicit timeout, elnevan retries the payment for as long.
            var retryForSecs = payParams.SendTimeout > TimeSpan.Zero
                ? (long?)Math.Ceiling(timeout.TotalSeconds)
                : null;

            // Declared outside the try so the finally disposes it. It is still null if validation
            // returned before the APIs were fetched.
            ElnevanApis apis = null;
            try
            {
                uint256 paymentHash;
                long? amountSats;
                LightningPayment existing;
                int? lastMovementId;
                try
                {
                    var invoice = BOLT11PaymentRequest.Parse(bolt11, _network);
                    if (invoice.PaymentHash == null)
                        return new PayResponse(PayResult.Error, "Could not extract payment hash from BOLT11 invoice");

                    paymentHash = invoice.PaymentHash;

                    amountSats = payParams.Amount is { } overrideAmount
                        ? (long?)overrideAmount.ToUnit(LightMoneyUnit.Satoshi)
                        : null;
                    // A null amount does not match, so only an explicit override of 0 or less,
                    // including one under 1 sat, is refused.
                    if (amountSats is <= 0)
                        return new PayResponse(PayResult.Error, "Payment amount must be greater than 0");

                    // An invoice with no amount, or one that rounds down to 0 sat, needs an
                    // override amount.
                    var specifiesNoAmount = (invoice.MinimumAmount is { } requested
                        ? (long)requested.ToUnit(LightMoneyUnit.Satoshi)
                        : 0) <= 0;
                    if (specifiesNoAmount && amountSats is null)
                        return new PayResponse(PayResult.Error, "This BOLT11 invoice does not specify an amount. Enter an amount to pay it.");

                    apis = await GetApisAsync(cancellation);

                    // The hash is the payment's identity, so a payment already in flight for it
                    // must be awaited rather than sent again.
                    (existing, lastMovementId) = await FindPaymentAsync(apis, paymentHash.ToString(), null, cancellation);
                }
                catch (Exception ex)
                {
                    // Everything in this block runs before anything is sent, so any exception here
                    // can safely be returned as an error.
                    return new PayResponse(PayResult.Error, ex.Message);
                }

                // A pending or complete earlier payment is awaited rather than resent. Only a
                // failed one lets the invoice be sent again.
                if (existing is { Status: not LightningPaymentStatus.Failed })
                {
                    return await AwaitPaymentAsync(apis, paymentHash, null, timeout, cancellation);
                }

                // A failure here is flagged as CallFailed when it came from a thrown call, a 500
                // or any other status except 400, since bark may still have sent the payment. Only
                // a 400 is taken as a definite refusal.
                var (failure, callFailed) = await SendAsync(apis, bolt11, amountSats, retryForSecs, cancellation);
                if (failure is not null)
                {
                    // The call itself failed, but bark can still have spent the payment. The
                    // failure is reported only when the wallet holds no payment that may land.
                    if (!callFailed)
                        return failure;

                    try
                    {
                        // The boundary taken before the send keeps an older payment of the same
                        // invoice from counting as this send's outcome.
                        var (recovered, _) = await FindPaymentAsync(apis, paymentHash.ToString(), lastMovementId, cancellation);
                        // No payment after the boundary, or a failed one, means nothing is in
                        // flight, so the send failure stands.
                        if (recovered is null or { Status: LightningPaymentStatus.Failed })
                            return failure;
                    }
                    catch (Exception ex) when (!cancellation.IsCancellationRequested)
                    {
                        return PaymentUnchecked(ex, paymentHash);
                    }
                }

                return await AwaitPaymentAsync(apis, paymentHash, lastMovementId, timeout, cancellation);
            }
            finally
            {
                apis?.Dispose();
            }
        }

        /// <summary>
        /// Sends the payment and reports why not. A failure of the call itself is flagged, since
        /// bark may still spend the payment afterwards.
        /// </summary>
        private static async Task<(PayResponse Failure, bool CallFailed)> SendAsync(
            ElnevanApis apis,
            string bolt11,
            long? amountSats,
            long? retryForSecs,
            CancellationToken cancellation)
        {
            // Without an amount the Option is left unset, so the invoice's own amount is paid.
            var request = new SendRequest(bolt11, amountSats is { } sats ? new Option<long?>(sats) : default);
            if (retryForSecs is { } secs)
                request.RetryForSecs = secs;

            ISendApiResponse response;
            try
            {
                response = await apis.Wallet.SendAsync(request, cancellation);
            }
            catch (Exception ex) when (!cancellation.IsCancellationRequested)
            {
                return (new PayResponse(PayResult.Error, ex.Message), true);
            }

            if (response.IsOk)
                return (null, false);

            if (response.IsBadRequest)
                return (new PayResponse(PayResult.Error,
                    response.BadRequest()?.Message ?? "Payment failed"), false);

            var description = response.TryInternalServerError(out var error)
                ? error.Message
                : $"HTTP {response.StatusCode}";

            return (new PayResponse(PayResult.Error, $"Payment failed: {description}"), true);
        }

        /// <summary>
        /// Waits, up to the timeout, for the payment to complete or fail; past it the payment
        /// is reported as pending.
        /// </summary>
        private async Task<PayResponse> AwaitPaymentAsync(
            ElnevanApis apis,
            uint256 paymentHash,
            int? afterMovementId,
            TimeSpan timeout,
            CancellationToken cancellation)
        {
            // The deadline is checked only after a lookup, so at least one lookup always happens.
            // The wait can overrun the timeout by one poll interval plus the lookup time.
            var deadline = DateTimeOffset.UtcNow + timeout;
            while (true)
            {
                try
                {
                    var payment = (await FindPaymentAsync(apis, paymentHash.ToString(), afterMovementId, cancellation)).Payment;
                    if (payment is not null)
                    {
                        switch (payment.Status)
                        {
                            case LightningPaymentStatus.Complete:
                                return new PayResponse(PayResult.Ok)
                                {
                                    Details = new PayDetails
                                    {
                                        PaymentHash = paymentHash,
                                        Preimage = payment.Preimage is { } hex && uint256.TryParse(hex, out var preimage) ? preimage : null,
                                        Status = LightningPaymentStatus.Complete,
                                        TotalAmount = payment.AmountSent,
                                        FeeAmount = payment.Fee
                                    }
                                };
                            case LightningPaymentStatus.Failed:
                                return new PayResponse(PayResult.Error, "The Lightning payment failed");
                        }
                    }
                }
                catch (Exception ex) when (!cancellation.IsCancellationRequested)
                {
                    return PaymentUnchecked(ex, paymentHash);
                }

                if (DateTimeOffset.UtcNow >= deadline)
                    return PendingPayment(paymentHash);

                // Cancellation makes the delay throw. The catch filters let that propagate rather
                // than turning it into a pending answer.
                await Task.Delay(SendPollInterval, cancellation);
            }
        }

        /// <summary>
        /// Bark may have spent the payment whether or not the RPC worked, so a failed check
        /// answers pending: BTCPay keeps tracking the invoice until the outcome is known.
        /// </summary>
        private PayResponse PaymentUnchecked(Exception ex, uint256 paymentHash)
        {
            _logger.LogWarning(ex,
                "Could not check Lightning payment {PaymentHash} of store {StoreId}; BTCPay keeps tracking it",
                paymentHash, _storeId);
            return PendingPayment(paymentHash);
        }

        private static PayResponse PendingPayment(uint256 paymentHash)
        {
            return new PayResponse(PayResult.Unknown)
            {
                Details = new PayDetails
                {
                    PaymentHash = paymentHash,
                    Status = LightningPaymentStatus.Pending
                }
            };
        }

        /// <summary>
        /// Looks for a send with this payment hash among those recorded after the given
        /// movement id, read from elnevan's send status and wallet history. The boundary keeps
        /// an older payment of the same invoice from being reported as the outcome of a new
        /// send.
        /// </summary>
        private static async Task<(LightningPayment Payment, int? LastMovementId)> FindPaymentAsync(
            ElnevanApis apis,
            string paymentHash,
            int? afterMovementId,
            CancellationToken cancellation)
        {
            var statusResponse = await apis.Lightning.GetSendStatusAsync(paymentHash, cancellation);
            // A 400 means elnevan knows no send for this hash, which is treated as no payment rather
            // than an error.
            if (statusResponse.IsBadRequest)
                return (null, null);

            if (!statusResponse.IsOk || statusResponse.Ok() is not { } send)
                throw new InvalidOperationException(
                    $"Failed to get the Lightning send status: HTTP {statusResponse.StatusCode}");

            // A send still in flight is reported as pending without reading the history. It
            // carries no boundary, since no movement was examined.
            if (send.State is not (LightningSendStateKind.Failed or LightningSendStateKind.Finished))
                return (new LightningPayment
                {
                    Id = paymentHash,
                    PaymentHash = paymentHash,
                    Status = LightningPaymentStatus.Pending
                }, null);

            var movements = await GetHistoryAsync(apis, cancellation);
            var payment = BarkLightningHistory.Payment(movements, paymentHash, afterMovementId);

            // A finished send is reported even when no complete send movement was found:
            // the preimage in the status is authoritative.
            if (send.State == LightningSendStateKind.Finished)
            {
                payment ??= new LightningPayment { Id = paymentHash, PaymentHash = paymentHash };
                payment.Status = LightningPaymentStatus.Complete;
                payment.Preimage = send.Preimage;
            }
            // A send that is over without finishing has failed, whatever its movement says.
            else if (payment is { Status: LightningPaymentStatus.Pending })
            {
                payment.Status = LightningPaymentStatus.Failed;
            }

            // The highest movement id seen is the boundary for later lookups.
            return (payment, movements.Count == 0 ? 0 : movements.Max(movement => movement.Id));
        }

        /// <summary>
        /// Paying without a BOLT11 invoice is not supported.
        /// </summary>
        public Task<PayResponse> Pay(PayInvoiceParams payParams, CancellationToken cancellation = default)
        {
            throw new NotSupportedException("BOLT11 is required");
        }

        public async Task<LightningNodeBalance> GetBalance(CancellationToken cancellation = default)
        {
            using var apis = await GetApisAsync(cancellation);

            var response = await apis.Wallet.BalanceAsync(cancellation);
            if (!response.IsOk || response.Ok() is not { } balance)
                throw new InvalidOperationException($"Failed to get balance: HTTP {response.StatusCode}");

            return new LightningNodeBalance
            {
                OffchainBalance = new OffchainBalance
                {
                    Local = LightMoney.Satoshis(balance.SpendableSat)
                }
            };
        }

        public Task<LightningNodeInformation> GetInfo(CancellationToken cancellation = default)
        {
            throw new NotSupportedException();
        }

        public Task<ILightningInvoiceListener> Listen(CancellationToken cancellation = default)
        {
            // The listener receives this call's token, so cancelling it ends the listener.
            return Task.FromResult<ILightningInvoiceListener>(
                new BarkLightningInvoiceListener(_apiFactory, _pendingTracker, _storeId, _loggerFactory.CreateLogger<BarkLightningInvoiceListener>(), cancellation));
        }

        public Task<LightningInvoice[]> ListInvoices(CancellationToken cancellation = default)
        {
            return ListInvoices(new ListInvoicesParams(), cancellation);
        }

        /// <summary>
        /// Lists the inbound payments elnevan knows of, from its wallet history and
        /// its list of Lightning receive statuses.
        /// </summary>
        public async Task<LightningInvoice[]> ListInvoices(ListInvoicesParams request, CancellationToken cancellation = default)
        {
            using var apis = await GetApisAsync(cancellation);

            var receivesResponse = await apis.Lightning.ListReceiveStatusesAsync(cancellation);
            if (!receivesResponse.IsOk || receivesResponse.Ok() is not { } pendingReceives)
                throw new InvalidOperationException($"Failed to list Lightning receives: HTTP {receivesResponse.StatusCode}");

            // The current time is passed in, so every invoice in one listing is judged against the
            // same instant.
            return BarkLightningHistory.Invoices(await GetHistoryAsync(apis, cancellation), pendingReceives, _network, DateTimeOffset.UtcNow, request);
        }

        public Task<LightningPayment[]> ListPayments(CancellationToken cancellation = default)
        {
            return ListPayments(new ListPaymentsParams(), cancellation);
        }

        public async Task<LightningPayment> GetPayment(string paymentHash, CancellationToken cancellation = default)
        {
            using var apis = await GetApisAsync(cancellation);
            // Lowercased so a mixed-case hash is looked up in the same form as uint256.ToString
            // produces.
            return (await FindPaymentAsync(apis, paymentHash.ToLowerInvariant(), null, cancellation)).Payment;
        }

        /// <summary>
        /// Lists the payments from elnevan's wallet history.
        /// </summary>
        public async Task<LightningPayment[]> ListPayments(ListPaymentsParams request, CancellationToken cancellation = default)
        {
            using var apis = await GetApisAsync(cancellation);
            return BarkLightningHistory.Payments(await GetHistoryAsync(apis, cancellation), request);
        }

        private static async Task<List<Movement>> GetHistoryAsync(ElnevanApis apis, CancellationToken cancellation)
        {
            var response = await apis.History.ListAsync(cancellationToken: cancellation);
            if (!response.IsOk || response.Ok() is not { } movements)
                throw new InvalidOperationException($"Failed to get the wallet history: HTTP {response.StatusCode}");

            return movements;
        }

        public Task<OpenChannelResponse> OpenChannel(OpenChannelRequest openChannelRequest, CancellationToken cancellation = default)
        {
            throw new NotSupportedException();
        }

        public Task<BitcoinAddress> GetDepositAddress(CancellationToken cancellation = default)
        {
            throw new NotSupportedException();
        }

        public Task<ConnectionResult> ConnectTo(NodeInfo nodeInfo, CancellationToken cancellation = default)
        {
            throw new NotSupportedException();
        }

        public Task CancelInvoice(string invoiceId, CancellationToken cancellation = default)
        {
            throw new NotSupportedException();
        }

        public Task<LightningChannel[]> ListChannels(CancellationToken cancellation = default)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The connection string comes from the capability service for this store.
        /// </summary>
        public override string ToString() => _capabilityService.CreateConnectionString(_storeId);

        /// <summary>
        /// Status failures are rethrown until they have lasted StatusFailureLimit while the
        /// server still answers for the wallet; then the receive is given up.
        /// </summary>
        private async Task<LightningReceiveInfo> GetReceiveStatusAsync(ElnevanApis apis, string invoiceId, CancellationToken cancellation)
        {
            try
            {
                var response = await apis.Lightning.GetReceiveStatusAsync(invoiceId, cancellation);
                // A 400 and an unknown receive are both answers from the server. The failure clock
                // is reset and no invoice is reported.
                if (response.IsBadRequest || IsUnknownReceive(response))
                {
                    _pendingTracker.ClearStatusFailure(_storeId, invoiceId);
                    return null;
                }

                if (!response.IsOk)
                    throw new InvalidOperationException($"Failed to get Lightning invoice: HTTP {response.StatusCode}");

                var info = response.Ok()
                    ?? throw new InvalidOperationException("Lightning receive status response was null");

                _pendingTracker.ClearStatusFailure(_storeId, invoiceId);
                return info;
            }
            catch (Exception ex) when (!cancellation.IsCancellationRequested)
            {
                // When the server does not answer for the wallet, the failure is an outage. Its
                // clock is cleared and the error rethrown, so outages never count toward
                // StatusFailureLimit.
                if (!await AnswersForWalletAsync(apis, cancellation))
                {
                    _pendingTracker.ClearStatusFailure(_storeId, invoiceId);
                    throw;
                }

                // failingFor is how long this receive has failed so far. Below StatusFailureLimit
                // the error is rethrown so the caller retries.
                var failingFor = _pendingTracker.RecordStatusFailure(_storeId, invoiceId);
                if (failingFor < StatusFailureLimit)
                    throw;

                // Cleared before giving up, so a later lookup of the same receive starts a fresh
                // failure clock.
                _pendingTracker.ClearStatusFailure(_storeId, invoiceId);
                _logger.LogWarning(ex,
                    "Giving up on Lightning receive {PaymentHash} of store {StoreId}: elnevan has failed to report its status for {Minutes:F0} minutes while answering for the wallet. BTCPay stops monitoring it until it restarts, so a payment to it is not credited before then",
                    invoiceId, _storeId, failingFor.TotalMinutes);
                return null;

            }
        }

        /// <summary>
        /// A receive the server does not know is a verdict of the server, not an error of ours.
        /// </summary>
        private static bool IsUnknownReceive(IGetReceiveStatusApiResponse response)
            => response.TryNotFound(out var notFound)
               && notFound.Message.Contains("no pending lightning receive found", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Whether the server is reachable and answers for this wallet - that makes a receive
        /// failure a status failure rather than a wallet outage.
        /// </summary>
        private static async Task<bool> AnswersForWalletAsync(ElnevanApis apis, CancellationToken cancellation)
        {
            try
            {
                var response = await apis.Wallet.BalanceAsync(cancellation);
                // The balance call serves only as a probe: any OK answer counts as the server
                // answering for the wallet.
                return response.IsOk;
            }
            catch (Exception) when (!cancellation.IsCancellationRequested)
            {
                return false;
            }
        }

        /// <summary>
        /// Re-hydrates the pending tracker and the checkout-address resolver for an unsettled
        /// receive this process is not tracking, such as after a restart.
        /// </summary>
        private async Task RestoreTrackingAsync(LightningReceiveInfo info, CancellationToken cancellation)
        {
            // A receive already tracked in this process is not registered again.
            if (_pendingTracker.IsPending(_storeId, info.PaymentHash))
                return;

            var invoice = await FindInvoiceAsync(info.PaymentHash, cancellation);
            // No invoice of this store for the hash means there is nothing to track.
            if (invoice is null)
                return;

            // Registered with the BTCPay invoice's expiration rather than the Lightning invoice's.
            _pendingTracker.RegisterInvoice(_storeId, info.Invoice, info.PaymentHash, invoice.ExpirationTime);

            // Only invoices that can still be paid at checkout are given back to the checkout
            // tracker.
            if (invoice.Status is InvoiceStatus.New or InvoiceStatus.Processing)
                _checkoutTracker.Track(info.Invoice, info.PaymentHash);
        }

        /// <summary>
        /// Finds this store's invoice for the payment hash, trying every Lightning payment method.
        /// </summary>
        private async Task<InvoiceEntity> FindInvoiceAsync(string paymentHash, CancellationToken cancellation)
        {
            foreach (var paymentMethodId in BtcpayBarkInvoiceLookup.LightningMethods)
            {
                var invoice = await _invoiceIndex.GetInvoiceFromAddressAsync(paymentMethodId, paymentHash, cancellation);
                // The index is not scoped to a store, so a hit belonging to another store is
                // skipped. The first matching method wins.
                if (invoice is not null && string.Equals(invoice.StoreId, _storeId, StringComparison.Ordinal))
                    return invoice;
            }

            return null;
        }

        private static string TryExtractPaymentHash(string bolt11)
        {
            return BarkBolt11.TryExtractPaymentHash(bolt11);
        }

        private enum ExpiryRejection
        {
            None,
            TooLong,
            Ignored,
        }

        // Send defaults: how long a pay call waits for the outcome, at most,
        // and how often it checks the payment's status meanwhile.
        private static readonly TimeSpan DefaultSendTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan MaxSendTimeout = TimeSpan.FromMinutes(10);
        private static readonly TimeSpan SendPollInterval = TimeSpan.FromSeconds(1);

    }
}
