/*
 * Assembles the dependency-injection registrations for a generated HTTP API client. The
 * constructor fills one JsonSerializerOptions object with converters and registers a provider
 * built from it, an API factory and twelve per-API event singletons. The public methods can then
 * be chained in any order on the same instance, since each returns this. AddApiHttpClients
 * registers twelve typed HttpClients and sets HttpClientsAdded. ConfigureJsonOptions edits the
 * same options object that was handed to the provider. AddTokens and UseProvider register token
 * containers and a token provider.
 */
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// A configuration builder useful for adding global options.
    /// </summary>
    public class HostConfiguration
    {
        /// <summary>
        /// Every registration made by this class goes into this collection. It is assigned once in
        /// the constructor and is never replaced, so all chained calls on one HostConfiguration add
        /// to the same container.
        /// </summary>
        private readonly IServiceCollection _services;

        /// <summary>
        /// Starts false and is set to true only at the end of the three-argument AddApiHttpClients,
        /// which the other two overloads reach by forwarding. Nothing in this class sets it back to
        /// false. It is internal, so other code in the assembly can check it without seeing the
        /// registrations themselves.
        /// </summary>
        internal bool HttpClientsAdded { get; private set; }
        /// <summary>
        /// This is initialized as a field, before the constructor body runs, so the converter list
        /// already exists when the constructor starts adding to it. ConfigureJsonOptions later
        /// mutates this same object, so there is one options instance for the lifetime of the
        /// configuration.
        /// </summary>
        private readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions();

        /// <summary>
        /// Instatiate a new <see cref="HostConfiguration"/>
        /// </summary>
        /// <param name="services"></param>
        public HostConfiguration(IServiceCollection services)
        {
            // The collection is stored before any registration below uses it. Converters are added
            // to the options first, and the collection is first touched when the provider is
            // registered.
            _services = services;

            // System.Text.Json consults Converters in list order and uses the first one whose
            // CanConvert accepts a type. This factory accepts every enum, so it takes precedence
            // over any later entry that also claims an enum type. Reordering this list can
            // therefore change which converter handles a type that more than one entry accepts.
            _jsonOptions.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
            // Each date type has a plain converter and a separate nullable converter, added next
            // to each other. The serializer matches converters by exact type, so DateTime and
            // DateTime? each need their own entry to get this custom handling.
            _jsonOptions.Converters.Add(new DateTimeJsonConverter());
            _jsonOptions.Converters.Add(new DateTimeNullableJsonConverter());
            _jsonOptions.Converters.Add(new DateOnlyJsonConverter());
            _jsonOptions.Converters.Add(new DateOnlyNullableJsonConverter());
            // From here on, each Model type gets its own converter entry. A new model type needs a
            // line added here by hand; otherwise the serializer uses its default handling for that
            // type, unless the type names a converter itself.
            _jsonOptions.Converters.Add(new Model.AddressJsonConverter());
            _jsonOptions.Converters.Add(new Model.ArkAddressResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.ArkInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.BadRequestErrorJsonConverter());
            _jsonOptions.Converters.Add(new Model.BalanceJsonConverter());
            _jsonOptions.Converters.Add(new Model.BarkNetworkJsonConverter());
            // The Nullable-suffixed entries pair with the plain converter on the line before. They
            // cover the T? form of the same type, as with the date converters above.
            _jsonOptions.Converters.Add(new Model.BarkNetworkNullableJsonConverter());
            _jsonOptions.Converters.Add(new Model.Bip321UriQueryJsonConverter());
            _jsonOptions.Converters.Add(new Model.Bip321UriRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.Bip321UriResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.BitcoindAuthJsonConverter());
            // Each union-like type has one converter for the type itself and one per alternative
            // (OneOf, OneOf1, ...). A new alternative added to a union needs its own converter
            // line here as well.
            _jsonOptions.Converters.Add(new Model.BitcoindAuthOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.BitcoindAuthOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.BitcoindAuthOneOf1UserPassJsonConverter());
            _jsonOptions.Converters.Add(new Model.BitcoindAuthOneOfCookieJsonConverter());
            _jsonOptions.Converters.Add(new Model.BlockRefJsonConverter());
            _jsonOptions.Converters.Add(new Model.BoardFeesJsonConverter());
            _jsonOptions.Converters.Add(new Model.BoardRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.ChainSourceConfigJsonConverter());
            _jsonOptions.Converters.Add(new Model.ChainSourceConfigOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.ChainSourceConfigOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.ChainSourceConfigOneOf1EsploraJsonConverter());
            _jsonOptions.Converters.Add(new Model.ChainSourceConfigOneOfBitcoindJsonConverter());
            _jsonOptions.Converters.Add(new Model.ChildTransactionInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.ConnectedResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.CreateWalletRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.CreateWalletResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.DebugInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.DelegatedRefreshRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.EmergencyExitFeeEstimateQueryJsonConverter());
            _jsonOptions.Converters.Add(new Model.EmergencyExitFeeEstimateResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.EncodedVtxoResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitAwaitingDeltaStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitCancelResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitCanceledStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitClaimAllRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitClaimInProgressStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitClaimResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitClaimVtxosRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitClaimableStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitClaimedStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf1JsonConverter());
            // The numbered alternatives are listed in text order, so OneOf10 through OneOf19 come
            // before OneOf2. Every number from OneOf up to OneOf34 appears once in this block, so
            // a missing number here is not a gap in the sequence.
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf10JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf11JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf12JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf13JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf14JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf15JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf16JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf17JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf18JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf19JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf20JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf21JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf22JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf23JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf24JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf25JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf26JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf27JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf28JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf29JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf3JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf30JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf31JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf32JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf33JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf34JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf4JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf5JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf6JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf7JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf8JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitErrorOneOf9JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitPresignRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitProcessingStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitProgressRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitProgressResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitProgressStatusJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStartRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStartResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStartStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateKindJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateKindNullableJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf3JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf4JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf5JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf6JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf7JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStateOneOf8JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitStatusRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTransactionPackageJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTransactionStatusJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxOriginJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxOriginOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxOriginOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxOriginOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxStatusJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxStatusOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxStatusOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxStatusOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxStatusOneOf3JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitTxStatusOneOf4JsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitVtxoAlreadySpentStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.ExitVtxoSweptStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.FeeEstimateQueryJsonConverter());
            _jsonOptions.Converters.Add(new Model.FeeEstimateResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.FeeInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.FeeScheduleJsonConverter());
            _jsonOptions.Converters.Add(new Model.ImportVtxoRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.InternalServerErrorJsonConverter());
            _jsonOptions.Converters.Add(new Model.InvoiceInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningInvoiceForAddressRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningInvoiceRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningPayRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningPayResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningReceiveFeesJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningReceiveInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningReceiveStateKindJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningReceiveStateKindNullableJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningSendFeesJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningSendInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningSendStateKindJsonConverter());
            _jsonOptions.Converters.Add(new Model.LightningSendStateKindNullableJsonConverter());
            _jsonOptions.Converters.Add(new Model.MailboxSyncResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.MessageVerificationJsonConverter());
            _jsonOptions.Converters.Add(new Model.MnemonicResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.MovementJsonConverter());
            _jsonOptions.Converters.Add(new Model.MovementDestinationJsonConverter());
            _jsonOptions.Converters.Add(new Model.MovementStatusJsonConverter());
            _jsonOptions.Converters.Add(new Model.MovementStatusNullableJsonConverter());
            _jsonOptions.Converters.Add(new Model.MovementSubsystemJsonConverter());
            _jsonOptions.Converters.Add(new Model.MovementTimestampJsonConverter());
            _jsonOptions.Converters.Add(new Model.NextRoundStartJsonConverter());
            _jsonOptions.Converters.Add(new Model.NotFoundErrorJsonConverter());
            _jsonOptions.Converters.Add(new Model.NwcConnectionInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.NwcConnectionListResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.NwcConnectionRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.NwcConnectionResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.NwcMethodsJsonConverter());
            _jsonOptions.Converters.Add(new Model.NwcRelayRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.NwcRelaysResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.OffboardAllFeeEstimateQueryJsonConverter());
            _jsonOptions.Converters.Add(new Model.OffboardAllRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.OffboardFeeEstimateRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.OffboardFeesJsonConverter());
            _jsonOptions.Converters.Add(new Model.OffboardResultJsonConverter());
            _jsonOptions.Converters.Add(new Model.OffboardVtxosRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.OnchainBalanceJsonConverter());
            _jsonOptions.Converters.Add(new Model.OnchainDrainRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.OnchainFeeRatesResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.OnchainSendManyRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.OnchainSendRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.PaymentMethodJsonConverter());
            _jsonOptions.Converters.Add(new Model.PaymentMethodKindJsonConverter());
            _jsonOptions.Converters.Add(new Model.PaymentMethodKindNullableJsonConverter());
            _jsonOptions.Converters.Add(new Model.PendingBoardInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.PendingRoundInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.PpmExpiryFeeEntryJsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitJsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitChildInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitPackageJsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitStatusJsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitStatusOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitStatusOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitStatusOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedExitsJsonConverter());
            _jsonOptions.Converters.Add(new Model.PresignedWaveJsonConverter());
            _jsonOptions.Converters.Add(new Model.RefreshFeesJsonConverter());
            _jsonOptions.Converters.Add(new Model.RefreshRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.RemainingExitTransactionsJsonConverter());
            _jsonOptions.Converters.Add(new Model.RemainingExitTransactionsQueryJsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundFlowStateJsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundFlowStateNullableJsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundParticipationInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundStatusJsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundStatusOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundStatusOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundStatusOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundStatusOneOf3JsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundStatusOneOf4JsonConverter());
            _jsonOptions.Converters.Add(new Model.RoundStatusOneOf5JsonConverter());
            _jsonOptions.Converters.Add(new Model.SendJsonConverter());
            _jsonOptions.Converters.Add(new Model.SendOnchainFeeEstimateQueryJsonConverter());
            _jsonOptions.Converters.Add(new Model.SendOnchainRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.SendRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.SendResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.SignMessageRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.SignedMessageJsonConverter());
            _jsonOptions.Converters.Add(new Model.TipResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.TransactionInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.UnprocessableEntityErrorJsonConverter());
            _jsonOptions.Converters.Add(new Model.UtxoInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.VerifyMessageRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxoInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxoRequestInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxoStateInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxoStateInfoOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxoStateInfoOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxoStateInfoOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxoStateInfoOneOf3JsonConverter());
            _jsonOptions.Converters.Add(new Model.VtxosQueryJsonConverter());
            _jsonOptions.Converters.Add(new Model.WaitNotificationResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletDeleteRequestJsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletDeleteResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletExistsResponseJsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletNotificationJsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletNotificationOneOfJsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletNotificationOneOf1JsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletNotificationOneOf2JsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletTxInfoJsonConverter());
            _jsonOptions.Converters.Add(new Model.WalletVtxoInfoJsonConverter());

            // The provider is built once from the options object as it stands at this point, after
            // all the constructor's converters have been added.
            var jsonOptionsProvider = new JsonSerializerOptionsProvider(_jsonOptions);
            // Registering an existing instance means every resolution of
            // JsonSerializerOptionsProvider from this container returns this one object. Calling
            // the constructor twice on the same collection adds a second registration, and
            // single-service resolution returns the last one added.
            _services.AddSingleton(jsonOptionsProvider);

            // The factory is a singleton, so one ApiFactory instance is shared by every consumer
            // that resolves IApiFactory from the root provider.
            _services.AddSingleton<IApiFactory, ApiFactory>();

            // Each event class is registered as its own concrete type, with one singleton per API
            // (twelve in all). Every resolution within the container shares that instance, so
            // handlers attached to it are seen by all of its users.
            _services.AddSingleton<BitcoinApiEvents>();
            _services.AddSingleton<BoardsApiEvents>();
            _services.AddSingleton<DefaultApiEvents>();
            _services.AddSingleton<ExitsApiEvents>();
            _services.AddSingleton<FeesApiEvents>();
            _services.AddSingleton<HistoryApiEvents>();
            _services.AddSingleton<LightningApiEvents>();
            _services.AddSingleton<MessageApiEvents>();
            _services.AddSingleton<NotificationsApiEvents>();
            _services.AddSingleton<NwcApiEvents>();
            _services.AddSingleton<OnchainApiEvents>();
            _services.AddSingleton<WalletApiEvents>();
        }

        /// <summary>
        /// Register all http clients and the associated service interface to consumers.
        /// After addings clients, use <code>ConfigureHttpClients</code> to configure
        /// the client, such as adding a base path address.
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        public HostConfiguration AddApiHttpClients(
           Action<IHttpClientBuilder>? builder = null)
        {
            // A bare null would match both the Action<HttpClient>? overload and the
            // Action<IServiceProvider, HttpClient>? overload, which makes the call ambiguous. The
            // cast selects the two-parameter overload, where a null client triggers the default
            // base address.
            return AddApiHttpClients(
                (Action<IServiceProvider, HttpClient>?)null,
                builder);
        }

        /// <summary>
        /// Register all http clients and the associated service interface to consumers.
        /// After addings clients, use <code>ConfigureHttpClients</code> to configure
        /// the client, such as adding a base path address.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="builder"></param>
        /// <returns></returns>
        public HostConfiguration AddApiHttpClients(
           Action<HttpClient>? client,
           Action<IHttpClientBuilder>? builder = null)
        {
            // Adapts the one-argument callback to the two-argument shape by discarding the
            // IServiceProvider. A null callback stays null instead of being wrapped, so the
            // default applied in the next overload still takes effect.
            Action<IServiceProvider, HttpClient>? wrappedClient = client == null
                ? null
                : (_, httpClient) => client(httpClient);

            // Forwarding keeps all registration logic in one overload. HttpClientsAdded is
            // therefore set in exactly one place.
            return AddApiHttpClients(
                wrappedClient,
                builder);
        }

        /// <summary>
        /// Register all http clients and the associated service interface to consumers.
        /// After addings clients, use <code>ConfigureHttpClients</code> to configure
        /// the client, such as adding a base path address.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="builder"></param>
        /// <returns></returns>
        public HostConfiguration AddApiHttpClients(
            Action<IServiceProvider, HttpClient>? client,
            Action<IHttpClientBuilder>? builder = null)
        {
            // The default is used only when no client callback was given at all. A caller-supplied
            // callback that never sets BaseAddress gets no fallback, and its clients start with no
            // base address. When the default applies, every client's BaseAddress becomes the fixed
            // local-host URI written here.
            client ??= (_, c) => c.BaseAddress = new Uri("http://localhost");

            // Each AddHttpClient<TClient, TImplementation> call registers a named client and maps
            // the interface to its implementation. The implementation is constructed with an
            // HttpClient that IHttpClientFactory creates under that name, and the interface's full
            // name is used as the name. All twelve share the same client callback. Calling this
            // method again adds further configuration to the same names rather than replacing what
            // was registered before.
            var builders = new List<IHttpClientBuilder>()
            {
                _services.AddHttpClient<Second.Elnevan.Api.IBitcoinApi, Second.Elnevan.Api.BitcoinApi>("Second.Elnevan.Api.IBitcoinApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IBoardsApi, Second.Elnevan.Api.BoardsApi>("Second.Elnevan.Api.IBoardsApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IDefaultApi, Second.Elnevan.Api.DefaultApi>("Second.Elnevan.Api.IDefaultApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IExitsApi, Second.Elnevan.Api.ExitsApi>("Second.Elnevan.Api.IExitsApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IFeesApi, Second.Elnevan.Api.FeesApi>("Second.Elnevan.Api.IFeesApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IHistoryApi, Second.Elnevan.Api.HistoryApi>("Second.Elnevan.Api.IHistoryApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.ILightningApi, Second.Elnevan.Api.LightningApi>("Second.Elnevan.Api.ILightningApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IMessageApi, Second.Elnevan.Api.MessageApi>("Second.Elnevan.Api.IMessageApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.INotificationsApi, Second.Elnevan.Api.NotificationsApi>("Second.Elnevan.Api.INotificationsApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.INwcApi, Second.Elnevan.Api.NwcApi>("Second.Elnevan.Api.INwcApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IOnchainApi, Second.Elnevan.Api.OnchainApi>("Second.Elnevan.Api.IOnchainApi", client),
                _services.AddHttpClient<Second.Elnevan.Api.IWalletApi, Second.Elnevan.Api.WalletApi>("Second.Elnevan.Api.IWalletApi", client),
            };

            // The optional builder callback runs once per client builder, in list order. A single
            // callback, for example one adding a message handler, therefore applies to all twelve
            // APIs. When builder is null, the null-conditional call skips each iteration.
            foreach (var clientBuilder in builders)
            {
                builder?.Invoke(clientBuilder);
            }

            // The flag is set only after every registration and builder callback has run. If any
            // of them throws, the flag keeps its earlier value.
            HttpClientsAdded = true;

            // Returning the same instance lets calls such as ConfigureJsonOptions and AddTokens be
            // chained.
            return this;
        }

        internal void NotifyServicesAdded(IServiceCollection services)
        {

        }

        /// <summary>
        /// Configures JSON options
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public HostConfiguration ConfigureJsonOptions(Action<JsonSerializerOptions> options)
        {
            // The callback runs immediately against the shared options object. Converters it adds
            // go after the constructor's entries, so for any type that both accept, the
            // constructor's converters are tried first. System.Text.Json locks an options instance
            // once it has been used to serialize, and later edits then throw
            // InvalidOperationException. This must therefore run before any request serializes
            // data.
            options(_jsonOptions);

            return this;
        }

        /// <summary>
        /// Adds a token generator. Typically this is an implementation of <code>TokenProvider</code>
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public HostConfiguration AddTokens<TTokenBase>(TTokenBase token)
            where TTokenBase : TokenBase
        {
            // The collection expression wraps the single token in a one-element
            // IEnumerable<TTokenBase>. The call then goes through the collection overload, so both
            // overloads register tokens the same way.
            return AddTokens([token]);
        }

        /// <summary>
        /// Adds a collection of generators. Typically an implementation of <code>TokenProvider</code>
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        public HostConfiguration AddTokens<TTokenBase>(IEnumerable<TTokenBase> tokens)
            where TTokenBase : TokenBase
        {
            // The container is built here, at configuration time, from the tokens passed in. It is
            // not built when the service is first resolved.
            var container = new TokenContainer<TTokenBase>(tokens);

            // The factory lambda returns the same captured container on every call, which makes
            // the registration behave as a single shared instance of TokenContainer<TTokenBase>.
            // Calling AddTokens twice with the same TTokenBase adds two registrations.
            // GetRequiredService then returns the later one, and an IEnumerable resolution returns
            // both.
            _services.AddSingleton(services => container);

            return this;
        }

        /// <summary>
        /// Specify the <code>TokenProvider</code> to use in requests.
        /// </summary>
        /// <typeparam name="TTokenProvider"></typeparam>
        /// <typeparam name="TTokenBase"></typeparam>
        /// <returns></returns>
        public HostConfiguration UseProvider<TTokenProvider, TTokenBase>()
            where TTokenProvider : TokenProvider<TTokenBase>
            where TTokenBase : TokenBase
        {
            // The container builds TTokenProvider itself. Any constructor parameters it declares
            // must be resolvable from this collection when it is first resolved.
            _services.AddSingleton<TTokenProvider>();
            // The base type is forwarded to the concrete registration, so resolving
            // TokenProvider<TTokenBase> and resolving TTokenProvider yield the same instance.
            // Without this line, requests for the base type would not resolve. Registering the
            // base type as a separate singleton would create a second provider with its own state.
            _services.AddSingleton<TokenProvider<TTokenBase>>(services => services.GetRequiredService<TTokenProvider>());

            // Returns the same instance so that UseProvider can be chained with the other
            // configuration calls.
            return this;
        }
    }
}
