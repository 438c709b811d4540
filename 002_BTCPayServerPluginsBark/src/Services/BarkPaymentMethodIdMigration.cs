/*
 * Finds stores whose raw columns mention the legacy payment-method id, reloads each candidate in
 * its own context, and moves its config, exclusion, default id and criteria to the Ark id before
 * saving. It then applies the same rewrite to the default store template held in the policy
 * settings. Detection is a cheap quoted-string search, while MigrateStore compares parsed ids
 * exactly, so a store flagged by mistake simply returns false and is not saved. The store and
 * template passes sit in separate try blocks, so a failure in one is logged and the other still
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Data;
using BTCPayServer.Payments;
using BTCPayServer.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace BTCPayServer.Plugins.Bark.Services;

// Startup migration: rewrite every payment-method reference from the legacy id to the current Ark id,
// for each store and for the default store template. Idempotent: a second pass finds nothing legacy
// and changes nothing.
public sealed class BarkPaymentMethodIdMigration : IStartupTask
{
    private ApplicationDbContextFactory _dbContextFactory;
    private ISettingsRepository _settingsRepository;
    private ILogger<BarkPaymentMethodIdMigration> _logger;

    public BarkPaymentMethodIdMigration(
        ApplicationDbContextFactory dbContextFactory,
        ISettingsRepository settingsRepository,
        ILogger<BarkPaymentMethodIdMigration> logger)
    {
        _dbContextFactory = dbContextFactory;
        _settingsRepository = settingsRepository;
        _logger = logger;
    }

    /// <summary>
    /// Once cancellation is requested, the exception filters no longer match and exceptions
    /// propagate instead of being logged.
    /// </summary>
    public async Task ExecuteAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            await MigrateStoresAsync(cancellationToken);
        }
        catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
        {
            _logger.LogError(ex, "[bark] {EventName}", "bark.payment_method_migration_failed");
        }

        try
        {
            await MigrateDefaultStoreTemplateAsync();
        }
        catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
        {
            _logger.LogError(ex, "[bark] {EventName}", "bark.store_template_migration_failed");
        }
    }

    private async Task MigrateStoresAsync(CancellationToken cancellationToken)
    {
        List<string> candidateIds;
        // This scan context is disposed before any store is changed. Each store then gets a fresh
        // context, so tracked changes from a failed store cannot be saved along with the next one.
        await using (var ctx = _dbContextFactory.CreateContext())
        {
            // Only the raw columns needed for detection are read; the filtering happens in memory.
            var stores = await ctx.Stores.AsNoTracking()
                .Select(s => new { s.Id, s.DerivationStrategies, s.StoreBlob, s.DefaultCrypto })
                .ToListAsync(cancellationToken);

            // DefaultCrypto holds a bare id rather than JSON, so it is parsed with IsLegacyId
            // instead of being searched for a quoted string.
            candidateIds = stores
                .Where(s =>
                    MentionsLegacyId(s.DerivationStrategies)
                    || MentionsLegacyId(s.StoreBlob)
                    || IsLegacyId(s.DefaultCrypto))
                .Select(s => s.Id)
                .ToList();
        }

        var migrated = await MigrateEachAsync(
            candidateIds,
            async (storeId, ct) =>
            {
                await using var perStoreContext = _dbContextFactory.CreateContext();
                var store = await perStoreContext.Stores.FindAsync(new object[] { storeId }, ct);
                // A store deleted since the scan, or one where nothing changed, returns false
                // without calling SaveChangesAsync and is not counted.
                if (store == null || !MigrateStore(store))
                    return false;
                await perStoreContext.SaveChangesAsync(ct);
                return true;
            },
            _logger,
            cancellationToken);

        if (migrated > 0)
            _logger.LogInformation("[bark] {EventName} stores={Count}", "bark.payment_method_migrated", migrated);
    }

    // Runs the per-store migration for each candidate, isolating failures: one failing store is logged
    // instead of aborting the pass for every store behind it.
    internal static async Task<int> MigrateEachAsync(
        IReadOnlyList<string> storeIds,
        Func<string, CancellationToken, Task<bool>> migrateOne,
        ILogger logger,
        CancellationToken ct)
    {
        int migrated = 0;
        foreach (var storeId in storeIds)
        {
            try
            {
                // Only true results are counted, so migrated can be lower than storeIds.Count even
                // when nothing throws.
                if (await migrateOne(storeId, ct))
                    migrated++;
            }
            catch (Exception ex) when (!ct.IsCancellationRequested)
            {
                logger.LogError(ex, "[bark] {EventName} store_id={StoreId}", "bark.payment_method_migration_failed", storeId);
            }
        }

        return migrated;
    }

    // Mutates one store in place (the caller owns the context and the save).
    internal static bool MigrateStore(StoreData store)
    {
        bool changed = false;

        // The blob is edited as a local object and written back only by the SetStoreBlob call in
        // the return statement.
        var blob = store.GetStoreBlob();
        var excluded = blob.ExcludedPaymentMethods ?? Array.Empty<string>();
        // Legacy entries are dropped from the exclusions. The flag is applied to the Ark id only
        // when a legacy config exists. Without one, the exclusion is simply removed.
        var wasExcluded = excluded.Any(IsLegacyId);
        if (wasExcluded)
            blob.ExcludedPaymentMethods = excluded.Where(id => !IsLegacyId(id)).ToArray();

        var legacyConfig = store.GetPaymentMethodConfig(BarkPlugin.LegacyPaymentMethodId, false);
        if (legacyConfig != null)
        {
            // The config is deep-cloned before the legacy entry is cleared, so the Ark entry holds
            // its own token.
            store.SetPaymentMethodConfig(BarkPlugin.ArkPaymentMethodId, legacyConfig.DeepClone());
            store.SetPaymentMethodConfig(BarkPlugin.LegacyPaymentMethodId, null);
            // This mirrors the legacy exclusion state onto the Ark id, so a disabled method stays
            // disabled after the move.
            blob.SetExcluded(BarkPlugin.ArkPaymentMethodId, wasExcluded);
            changed = true;
        }

        if (store.GetDefaultPaymentId() == BarkPlugin.LegacyPaymentMethodId)
        {
            store.SetDefaultPaymentId(BarkPlugin.ArkPaymentMethodId);
            changed = true;
        }

        // Existing Ark criteria are removed before the legacy ones are renamed, so the legacy
        // values win and no duplicates remain. For example, [Ark min 10, legacy min 5] becomes
        // [Ark min 5].
        if (blob.PaymentMethodCriteria.Any(c => c.PaymentMethod == BarkPlugin.LegacyPaymentMethodId))
        {
            blob.PaymentMethodCriteria.RemoveAll(c => c.PaymentMethod == BarkPlugin.ArkPaymentMethodId);
            foreach (var criteria in blob.PaymentMethodCriteria.Where(c => c.PaymentMethod == BarkPlugin.LegacyPaymentMethodId))
                criteria.PaymentMethod = BarkPlugin.ArkPaymentMethodId;
        }

        // SetStoreBlob is placed before the || so it always runs. With the operands swapped, a
        // true changed would short-circuit and the blob edits would be lost.
        return store.SetStoreBlob(blob) || changed;
    }

    // The store template is plain JSON, so it is edited directly on the JObject.
    internal static bool MigrateStoreTemplate(JObject template)
    {
        bool changed = false;

        var defaultPaymentMethodId = GetProperty(template, "defaultPaymentMethodId");
        if (defaultPaymentMethodId != null && IsLegacyId(AsString(defaultPaymentMethodId.Value)))
        {
            defaultPaymentMethodId.Value = BarkPlugin.ArkPaymentMethodId.ToString();
            changed = true;
        }

        // Without a blob object, only the default id can have been migrated.
        if (GetProperty(template, "blob")?.Value is not JObject blob)
            return changed;

        if (GetProperty(blob, "excludedPaymentMethods")?.Value is JArray excluded)
        {
            if (excluded.Any(id => IsLegacyId(AsString(id))))
            {
                // This is checked before removal so the Ark id is added at most once. For example,
                // [legacy] becomes [Ark], and [legacy, Ark] becomes [Ark].
                bool arkAlreadyExcluded = excluded.Any(id => PaymentMethodId.TryParse(AsString(id)) == BarkPlugin.ArkPaymentMethodId);
                // The matches are copied with ToList first, because removing tokens while
                // enumerating the JArray would invalidate the enumeration.
                foreach (var id in excluded.Where(id => IsLegacyId(AsString(id))).ToList())
                    id.Remove();
                if (!arkAlreadyExcluded)
                    excluded.Add(BarkPlugin.ArkPaymentMethodId.ToString());
                changed = true;
            }
        }

        if (GetProperty(blob, "paymentMethodCriteria")?.Value is JArray criteria)
        {
            // Legacy criteria are captured before Ark criteria are removed, matching the store
            // rule that legacy values replace existing Ark entries.
            var legacy = criteria.OfType<JObject>().Where(c => IsLegacyId(GetPaymentMethod(c))).ToList();
            if (legacy.Count > 0)
            {
                foreach (var c in criteria.OfType<JObject>().Where(c => PaymentMethodId.TryParse(GetPaymentMethod(c)) == BarkPlugin.ArkPaymentMethodId).ToList())
                    c.Remove();
                foreach (var c in legacy)
                    GetProperty(c, "paymentMethod")!.Value = BarkPlugin.ArkPaymentMethodId.ToString();
                changed = true;
            }
        }

        return changed;
    }

    private static string? GetPaymentMethod(JObject criteria)
        => AsString(GetProperty(criteria, "paymentMethod")?.Value);

    private static string? AsString(JToken? token)
        => token is JValue { Type: JTokenType.String } value ? value.Value<string>() : null;

    /// <summary>
    /// Matching is case-insensitive and takes the first property with that name.
    /// </summary>
    private static JProperty? GetProperty(JObject obj, string name)
        => obj.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

    // Exact identity after parsing, not a substring test.
    private static bool IsLegacyId(string? id)
        => PaymentMethodId.TryParse(id) == BarkPlugin.LegacyPaymentMethodId;

    // Case-insensitive check for the quoted legacy id in a raw JSON column.
    private static bool MentionsLegacyId(string? json)
        => json?.Contains($"\"{BarkPlugin.LegacyPaymentMethodId}\"", StringComparison.OrdinalIgnoreCase) ?? false;

    private async Task MigrateDefaultStoreTemplateAsync()
    {
        var policies = await _settingsRepository.GetSettingAsync<PoliciesSettings>();
        // The setting is written only when the template actually changed, so a repeat run performs
        // no update.
        if (policies?.DefaultStoreTemplate is { } template && MigrateStoreTemplate(template))
        {
            await _settingsRepository.UpdateSetting(policies);
            _logger.LogInformation("[bark] {EventName}", "bark.store_template_migrated");
        }
    }
}
