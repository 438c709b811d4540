// Stands in for BTCPay Server's startup: service registration, database creation, startup tasks, background jobs, sign-in and store policies.
using System.Security.Claims;
using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Abstractions.Services;
using BTCPayServer.Client;
using BTCPayServer.Configuration;
using BTCPayServer.Data;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Services;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Notifications;
using BTCPayServer.Services.Rates;
using BTCPayServer.Services.Reporting;
using BTCPayServer.Services.Stores;
using BTCPayServer.Services.Wallets;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using NBitcoin;

namespace BTCPayServer.Hosting;

public static class StandInHost
{
    // Registers the host's services, then lets each plugin add its own; configuration keys:
    // ConnectionStrings:Postgres, Network (mainnet|testnet|signet|regtest), DataDir, Rates:BTC_<CUR>, Admin:Email, Admin:Password,
    // NBXplorer:Url and NBXplorer:CookieFile.
    public static IServiceCollection AddStandInHost(this IServiceCollection services, IConfiguration configuration, params IBTCPayServerPlugin[] plugins)
    {
        // A missing or unknown value selects regtest, whereas BTCPay Server defaults to mainnet.
        var network = configuration["Network"]?.ToLowerInvariant() switch
        {
            "mainnet" or "main" => Network.Main,
            "testnet" => Network.TestNet,
            "signet" => Bitcoin.Instance.Signet,
            _ => Network.RegTest
        };
        var options = new BTCPayServerOptions { RootPath = configuration["RootPath"] ?? "", Network = new BTCPayNetwork("BTC", network) };
        var dataDir = configuration["DataDir"] ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "btcpay-standin");
        services.AddSingleton(options);
        services.Configure<DataDirectories>(d => d.DataDir = dataDir);
        services.AddDbContextFactory<ApplicationDbContext>(o => o.UseNpgsql(configuration.GetConnectionString("Postgres")
            ?? throw new InvalidOperationException("ConnectionStrings:Postgres is not set")));
        services.AddSingleton(sp => new ApplicationDbContextFactory(sp.GetRequiredService<DbContextOptions<ApplicationDbContext>>()));

        services.AddSingleton<EventAggregator>();
        services.AddSingleton<ISettingsRepository, SettingsRepository>();
        services.AddSingleton(sp => sp.GetRequiredService<ISettingsRepository>().GetSettingAsync<PoliciesSettings>().GetAwaiter().GetResult() ?? new PoliciesSettings());
        services.AddSingleton<StoreRepository>();
        services.AddSingleton<InvoiceRepository>();
        services.AddSingleton<PaymentService>();
        services.AddSingleton<PaymentMethodHandlerDictionary>();
        services.AddSingleton<InvoiceService>();
        services.AddSingleton<RateFetcher>();
        services.AddSingleton<DefaultRulesCollection>();
        services.AddSingleton<CurrencyNameTable>();
        services.AddSingleton<DisplayFormatter>();
        services.AddSingleton<TransactionLinkProviders>();
        services.AddSingleton<BTCPayWalletProvider>();
        services.AddSingleton<NotificationSender>();
        services.AddSingleton<ReportService>();
        services.AddSingleton<Safe>();
        services.AddSingleton<IBackgroundJobClient, BackgroundJobClient>();
        services.AddSingleton<LightningClientFactoryService>();
        services.AddSingleton<IPaymentMethodHandler>(sp => ActivatorUtilities.CreateInstance<LightningPaymentHandler>(sp));
        services.AddLocalization();
        services.AddSingleton<IStringLocalizer>(sp => sp.GetRequiredService<IStringLocalizerFactory>().Create(typeof(StandInHost)));
        services.AddHttpContextAccessor();
        services.AddMemoryCache();

        // Runs before every plugin's hosted services: creates the tables, then the startup tasks.
        services.AddHostedService<StartupTaskRunner>();
        services.AddHostedService<InvoiceWatcher>();
        services.AddHostedService<LightningListener>();

        services.AddAuthentication(AuthenticationSchemes.Cookie)
            .AddCookie(AuthenticationSchemes.Cookie, o => { o.LoginPath = "/login"; o.AccessDeniedPath = "/login"; });
        services.AddSingleton<IAuthorizationHandler, StorePolicyHandler>();
        services.AddAuthorization(o =>
        {
            foreach (var policy in new[] { Policies.CanViewStoreSettings, Policies.CanModifyStoreSettings, Policies.CanModifyServerSettings })
                o.AddPolicy(policy, p => p.AddAuthenticationSchemes(AuthenticationSchemes.Cookie).AddRequirements(new PolicyRequirement(policy)));
        });
        var mvc = services.AddControllersWithViews().AddApplicationPart(typeof(StandInHost).Assembly);
        foreach (var plugin in plugins)
            mvc.AddApplicationPart(plugin.GetType().Assembly);

        foreach (var plugin in plugins)
        {
            plugin.Execute(services);
            services.AddSingleton(plugin);
        }
        return services;
    }

    public static WebApplication UseStandInHost(this WebApplication app)
    {
        app.UseStaticFiles();
        // The client libraries that the build copies beside the program (BTCPayServer.csproj).
        app.UseStaticFiles(new StaticFileOptions { RequestPath = "/vendor", FileProvider = new PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "vendor")) });
        app.UseWebSockets();
        app.UseRouting();
        app.UseAuthentication();
        app.UseAuthorization();
        app.MapControllers();
        app.MapDefaultControllerRoute();
        return app;
    }
}

public record PolicyRequirement(string Policy) : IAuthorizationRequirement;

// The one local admin owns every store: a store policy passes for a signed-in admin when the route's store exists,
// and the store is attached to the request for GetStoreData().
public class StorePolicyHandler(StoreRepository storeRepository, IHttpContextAccessor httpContextAccessor) : AuthorizationHandler<PolicyRequirement>
{
    protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, PolicyRequirement requirement)
    {
        // A user without the ServerAdmin role never passes, while BTCPay Server also grants store
        // policies to store members by their role's permissions.
        if (!context.User.IsInRole(Roles.ServerAdmin))
            return;
        if (requirement.Policy == Policies.CanModifyServerSettings)
        {
            context.Succeed(requirement);
            return;
        }
        var http = httpContextAccessor.HttpContext;
        if (http?.GetRouteValue("storeId") is not string storeId)
            return;
        var store = http.GetStoreData() is { } attached && attached.Id == storeId ? attached : await storeRepository.FindStore(storeId);
        if (store is null)
            return;
        http.SetStoreData(store);
        context.Succeed(requirement);
    }
}

public class StartupTaskRunner(IServiceProvider services, ApplicationDbContextFactory dbContextFactory, ILogger<StartupTaskRunner> logger) : IHostedService
{
    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // The database and tables are created only when the Stores table is missing, with no EF
        // Core migrations applied. BTCPay Server migrates its schema at startup, so a changed
        // model will not alter tables that already exist here.
        await using (var ctx = dbContextFactory.CreateContext())
        {
            var creator = ctx.Database.GetService<IRelationalDatabaseCreator>();
            if (!await creator.ExistsAsync(cancellationToken))
                await creator.CreateAsync(cancellationToken);
            var exists = await ctx.Database.SqlQueryRaw<bool>("SELECT to_regclass('\"Stores\"') IS NOT NULL AS \"Value\"").SingleAsync(cancellationToken);
            if (!exists)
                await creator.CreateTablesAsync(cancellationToken);
        }
        foreach (var task in services.GetServices<IStartupTask>())
        {
            logger.LogInformation("Running startup task {Task}", task.GetType().Name);
            await task.ExecuteAsync(cancellationToken);
        }
    }

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}

// Runs scheduled work on the thread pool until the application stops.
public class BackgroundJobClient(IHostApplicationLifetime lifetime, ILogger<BackgroundJobClient> logger) : IBackgroundJobClient
{
    public void Schedule(Func<CancellationToken, Task> work, TimeSpan delay)
    {
        var token = lifetime.ApplicationStopping;
        _ = Task.Run(async () =>
        {
            try
            {
                if (delay > TimeSpan.Zero)
                    await Task.Delay(delay, token);
                await work(token);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested) { }
            catch (Exception ex) { logger.LogError(ex, "Background job failed"); }
        }, CancellationToken.None);
    }
}
