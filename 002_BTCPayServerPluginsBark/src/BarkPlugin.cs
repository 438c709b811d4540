/*
 * Registers the Bark plugin with BTCPay Server. It declares the two payment method ids the plugin
 * answers to. In Execute it wires every service, hosted worker, notification handler, MVC filter
 * and UI extension into the host's container. Several singletons are registered once and then
 * forwarded to other roles through GetRequiredService, so each of those roles shares one instance
 * and its state. Payment handlers and checkout extensions are built once per payment method id, so
 * each id gets its own set of objects.
 */
using System.Text.Json;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Abstractions.Extensions;
using BTCPayServer.Abstractions.Models;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Plugins.Bark.Lightning;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.AutoSweep;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Plugins.Bark.Notifications;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using Branta;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NBitcoin;
using Second.Elnevan.Client;
using HostConfiguration = Second.Elnevan.Client.HostConfiguration;

namespace BTCPayServer.Plugins.Bark;

public class BarkPlugin : BaseBTCPayServerPlugin
{
    /// <summary>
    /// Both ids are registered with the same handler types in Execute and are accepted by
    /// IsArkPaymentMethod.
    /// </summary>
    public static readonly PaymentMethodId ArkPaymentMethodId = new("BTC-ARK");
    public static readonly PaymentMethodId LegacyPaymentMethodId = new("BARK");

    /// <summary>
    /// Returns true for either the current or the legacy id, so callers can treat both as Ark
    /// without checking each one.
    /// </summary>
    public static bool IsArkPaymentMethod(PaymentMethodId paymentMethodId)
        => paymentMethodId == ArkPaymentMethodId || paymentMethodId == LegacyPaymentMethodId;
    public override string Identifier => "BTCPayServer.Plugins.Bark";
    public override string Name => "Bark";
    public override string Description => "Bark is an implementation of the Ark protocol on Bitcoin, led by Second. Ark is a Bitcoin layer 2 for fast, low-cost, self-custodial payments.";

    public override IBTCPayServerPlugin.PluginDependency[] Dependencies { get; } =
    [
        new IBTCPayServerPlugin.PluginDependency
        {
            Identifier = "BTCPayServer",
            Condition = ">=2.4.4"
        }
    ];

    public override void Execute(IServiceCollection services)
    {
        services.AddSingleton<ElnevanConfiguration>();
        services.AddHttpClient("BarkApi");
        // This named client differs from BarkApi in one way: it takes its primary message handler
        // from BarkPublicEndpointGuard, while BarkApi keeps the default handler.
        services.AddHttpClient("BarkPublicEndpoint")
            .ConfigurePrimaryHttpMessageHandler(() => BarkPublicEndpointGuard.CreateHandler());
        new HostConfiguration(services)
            .ConfigureJsonOptions(ElnevanJsonOptions.Configure);
        services.AddLogging(logging =>
        {
            // Drops messages below Warning from the Second.Elnevan.Api category; other categories
            // keep their own levels.
            logging.AddFilter("Second.Elnevan.Api", LogLevel.Warning);
        });
        services.AddStartupTask<BarkDbMigrationStartupTask>();
        services.AddSingleton<BarkStoreEndpointPolicy>();
        services.AddSingleton<BarkProcessManager>();
        // Forwards to the singleton above instead of calling
        // AddHostedService<BarkProcessManager>(), which would build a second instance. The hosted
        // service and IBarkWalletRestorer therefore share one process manager.
        services.AddHostedService(sp => sp.GetRequiredService<BarkProcessManager>());
        services.AddSingleton<IBarkWalletRestorer>(sp => sp.GetRequiredService<BarkProcessManager>());
        services.AddSingleton<IElnevanApiFactory, ElnevanApiFactory>();
        services.AddSingleton<IBarkEndpointValidator, BarkEndpointValidator>();
        services.AddHostedService<BarkCounterpartyRefreshService>();
        services.ConfigureBrantaServices(new BrantaApiOptions { Environment = BrantaEnvironment.Production });
        // Scoped, unlike most services here, so a new verifier is created per scope, such as each
        // request.
        services.AddScoped<IBarkBrantaVerifier, BarkBrantaVerificationService>();
        services.AddSingleton<BarkLightningPendingTracker>();
        services.AddSingleton<BarkLightningCapabilityService>();
        services.AddSingleton<ILightningConnectionStringHandler, BarkLightningConnectionStringHandler>();
        services.AddSingleton<BarkLightningStoreBoundaryService>();
        // Uses the same forwarding pattern, so one boundary service instance runs both as a
        // startup task and as a hosted service.
        services.AddSingleton<IStartupTask>(sp => sp.GetRequiredService<BarkLightningStoreBoundaryService>());
        services.AddHostedService(sp => sp.GetRequiredService<BarkLightningStoreBoundaryService>());
        // Each iteration captures its own paymentMethodId, so the factories below build separate
        // handler, link and checkout objects for the current id and the legacy id.
        foreach (var paymentMethodId in new[] { ArkPaymentMethodId, LegacyPaymentMethodId })
        {
            // ActivatorUtilities fills the constructor from the container and supplies
            // paymentMethodId as the extra argument that the container cannot provide.
            services.AddSingleton<IPaymentMethodHandler>(sp =>
                ActivatorUtilities.CreateInstance<BarkPaymentMethodHandler>(sp, paymentMethodId));
            services.AddSingleton<IPaymentLinkExtension>(sp =>
                ActivatorUtilities.CreateInstance<BarkPaymentLinkExtension>(sp, paymentMethodId));
            services.AddSingleton<ICheckoutModelExtension>(sp =>
                ActivatorUtilities.CreateInstance<BarkCheckoutModelExtension>(sp, paymentMethodId));
        }
        // Registered once, outside the loop, because it takes no payment method id.
        services.AddSingleton<IGlobalCheckoutModelExtension, BarkGlobalCheckoutModelExtension>();

        services.AddDefaultPrettyName(ArkPaymentMethodId, "Ark");
        services.AddDefaultPrettyName(LegacyPaymentMethodId, "Bark");

        services.AddStartupTask<BarkPaymentMethodIdMigration>();

        services.Configure<MvcOptions>(options =>
        {
            // Added to MvcOptions.Filters, so this filter runs for every MVC action in the host,
            // not only for the plugin's controllers.
            options.Filters.Add(new BarkLegacyPaymentMethodIdFilter());
        });

        services.AddSingleton<CheckoutDestinationTracker>();
        services.AddHostedService<BarkCheckoutDestinationCleanupService>();
        services.AddSingleton<BarkExitOrchestrator>();
        services.AddSingleton<BarkOffboardOrchestrator>();
        services.AddSingleton<IBarkAutoSweepStore, BarkAutoSweepStore>();
        services.AddSingleton<IBarkAutoSweepDestinations, BarkAutoSweepDestinations>();
        services.AddSingleton<BarkAutoSweepService>();
        services.AddSingleton<BarkExitStatusService>();
        services.AddHostedService<BarkExitClaimService>();
        services.AddSingleton<BarkArkInfoCache>();
        services.AddScoped<BarkFiatFormatter>();
        services.AddSingleton<IBarkInvoiceIndex, InvoiceRepositoryBarkInvoiceIndex>();
        services.AddSingleton<IBarkInvoiceRateSource, BtcpayBarkInvoiceRateSource>();
        services.AddSingleton<IBarkInvoiceLookup, BtcpayBarkInvoiceLookup>();
        services.AddSingleton<BarkTransactionLabelService>();
        services.AddSingleton<BarkTransactionTagService>();
        services.AddSingleton<BarkLedgerService>();

        services.AddReportProvider<BarkWalletReportProvider>();

        services.AddSingleton<ISwaggerProvider, BarkSwaggerProvider>();
        services.AddSingleton<IBarkNotificationSender, BarkNotificationSenderAdapter>();
        services.AddSingleton<BarkDbContextFactory>();
        // Exposes the same factory singleton as IDbContextFactory<BarkDbContext>, so consumers of
        // either type get one instance.
        services.AddSingleton<IDbContextFactory<BarkDbContext>>(sp => sp.GetRequiredService<BarkDbContextFactory>());
        services.AddSingleton<IBarkDataService, BarkDataService>();
        services.AddSingleton<IBarkArkInvoicePaymentSink, BtcpayBarkArkInvoicePaymentSink>();
        services.AddSingleton<IBarkArkInvoicePaymentRecorder, BarkArkInvoicePaymentRecorder>();
        services.AddSingleton<BarkArkInvoiceSettler>();
        // The settler is resolved both as a singleton and as a hosted service; forwarding keeps
        // the two roles on one object.
        services.AddHostedService(sp => sp.GetRequiredService<BarkArkInvoiceSettler>());
        services.AddHostedService<BarkLightningConnectionRepairService>();
        services.AddHostedService<BarkBalanceRecorderService>();
        services.AddHostedService<BarkReceiveDetectionService>();
        services.AddHostedService<BarkAutoRefreshService>();
        services.AddHostedService<BarkVtxoExpiryMonitorService>();
        // Each AddSingleton adds another INotificationHandler rather than replacing the previous
        // one, so resolving the collection yields all eight handlers.
        services.AddSingleton<INotificationHandler, BarkExitNotification.Handler>();
        services.AddSingleton<INotificationHandler, BarkOffboardNotification.Handler>();
        services.AddSingleton<INotificationHandler, BarkSendNotification.Handler>();
        services.AddSingleton<INotificationHandler, BarkAutoSweepNotification.Handler>();
        services.AddSingleton<INotificationHandler, BarkReceiveNotification.Handler>();
        services.AddSingleton<INotificationHandler, BarkVtxoExpiryNotification.Handler>();
        services.AddSingleton<INotificationHandler, BarkDaemonNotification.Handler>();
        services.AddSingleton<INotificationHandler, BarkWalletNotification.Handler>();

        services.AddUIExtension("store-wallets-nav", "Bark/NavExtension");
        // Two widgets share the dashboard location, and both are added.
        services.AddUIExtension("dashboard", "/Views/Bark/BarkBalanceDashboardWidget.cshtml");
        services.AddUIExtension("dashboard", "/Views/Bark/BarkRecentTransactionsDashboardWidget.cshtml");
        services.AddUIExtension("checkout-payment", "BarkCheckout");
        services.AddUIExtension("ln-payment-method-setup-tab", "/Views/Lightning/LNPaymentMethodSetupTab.cshtml");
        base.Execute(services);
    }
}
