/*
 * Issues and checks per-store capability tokens of the form "storeId.v2.<mac>" and wraps them in a
 * "type=bark;capability=..." connection string. The mac is an HMAC-SHA256 of the store id under a
 * 32-byte secret, encoded as unpadded base64url. The secret is fetched once through the loader
 * chosen by the constructor, cached in a volatile field and guarded by a semaphore. WarmUpAsync
 * can load it ahead of time; otherwise the first MAC computation loads it synchronously.
 * TryGetStoreId accepts both current v2 tokens and older Data Protection tokens, while
 * IsCurrentCapability accepts only v2 tokens bound to the given store.
 */
using System;
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using Microsoft.AspNetCore.DataProtection;

namespace BTCPayServer.Plugins.Bark.Lightning;

public sealed class BarkLightningCapabilityService
{
    internal const string SecretSettingName = "BTCPayServer.Plugins.Bark.LightningCapabilitySecret";
    private const string LegacyProtectorPurpose = "BTCPayServer.Plugins.Bark.LightningConnectionString.v1";
    /// <summary>
    /// The hashed input is "&lt;MacDomain&gt;|&lt;storeId&gt;", so the MAC covers this fixed label
    /// as well as the store id.
    /// </summary>
    private const string MacDomain = "BTCPayServer.Plugins.Bark.LightningConnectionString.v2";
    private const string VersionPrefix = "v2.";
    private const int SecretLength = 32;
    private readonly IDataProtectionProvider _dataProtectionProvider;
    private readonly Func<Task<byte[]>> _loadSecret;
    private readonly SemaphoreSlim _secretLock = new(1, 1);
    /// <summary>
    /// Written only while holding _secretLock; volatile lets the lock-free null checks in
    /// WarmUpAsync and GetSecret see a fully published array.
    /// </summary>
    private volatile byte[]? _secret;

    public BarkLightningCapabilityService(IDataProtectionProvider dataProtectionProvider,
        ISettingsRepository settingsRepository)
        : this(dataProtectionProvider, () => LoadOrCreateSecretAsync(settingsRepository))
    {
    }

    /// <summary>
    /// Uses a fresh random secret for each instance, so capabilities created here verify only
    /// against this same instance.
    /// </summary>
    internal BarkLightningCapabilityService(IDataProtectionProvider dataProtectionProvider)
        : this(dataProtectionProvider,
            () => Task.FromResult(RandomNumberGenerator.GetBytes(SecretLength)))
    {
    }

    internal BarkLightningCapabilityService(IDataProtectionProvider dataProtectionProvider, byte[] secret)
        : this(dataProtectionProvider, () => Task.FromResult(secret))
    {
    }

    private BarkLightningCapabilityService(IDataProtectionProvider dataProtectionProvider, Func<Task<byte[]>> loadSecret)
    {
        _dataProtectionProvider = dataProtectionProvider;
        _loadSecret = loadSecret;
    }

    public string CreateConnectionString(string storeId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(storeId);
        return $"type=bark;capability={CreateCapability(storeId)}";
    }

    public string CreateCapability(string storeId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(storeId);
        // Example: store "abc" gives "abc.v2." followed by 43 base64url characters encoding the
        // 32-byte MAC.
        return $"{storeId}.{VersionPrefix}{Base64Url.EncodeToString(ComputeMac(storeId))}";
    }

    /// <summary>
    /// The store id is read from the token itself and is returned only if the proof verifies for
    /// that id.
    /// </summary>
    public bool TryGetStoreId(string capability, out string? storeId)
    {
        storeId = null;
        if (!TrySplit(capability, out var candidateStoreId, out var proof)
            || !IsProofForStore(proof, candidateStoreId))
            return false;
        storeId = candidateStoreId;
        return true;
    }

    /// <summary>
    /// A legacy token yields false here even when TryGetStoreId accepts it, and so does a valid
    /// token for a different store.
    /// </summary>
    public bool IsCurrentCapability(string? capability, string storeId) =>
        TrySplit(capability, out var candidateStoreId, out var proof)
        && string.Equals(candidateStoreId, storeId, StringComparison.Ordinal)
        && proof.StartsWith(VersionPrefix, StringComparison.Ordinal)
        && VerifyMac(proof[VersionPrefix.Length..], storeId);

    public async Task WarmUpAsync(CancellationToken cancellationToken = default)
    {
        if (_secret is not null)
            return;
        await _secretLock.WaitAsync(cancellationToken);
        try
        {
            // Rechecked after the wait so only the first waiter runs the loader; if the loader
            // throws, _secret stays null and a later call tries again.
            _secret ??= await _loadSecret();
        }
        finally
        {
            _secretLock.Release();
        }
    }

    private static bool TrySplit(string? capability, out string storeId, out string proof)
    {
        storeId = string.Empty;
        proof = string.Empty;
        if (string.IsNullOrWhiteSpace(capability))
            return false;
        var separator = capability.IndexOf('.');
        // A missing dot (-1) or an empty store id (0) fails, as does a trailing dot that leaves an
        // empty proof. "abc.v2.xyz" splits at its first dot into "abc" and "v2.xyz".
        if (separator <= 0 || separator == capability.Length - 1)
            return false;
        storeId = capability[..separator];
        proof = capability[(separator + 1)..];
        return true;
    }

    private bool IsProofForStore(string proof, string expectedStoreId)
    {
        // Anything not starting with "v2." is handled as a Data Protection payload.
        if (!proof.StartsWith(VersionPrefix, StringComparison.Ordinal))
            return TryUnprotectLegacy(proof, expectedStoreId);

        return VerifyMac(proof[VersionPrefix.Length..], expectedStoreId);
    }

    private bool VerifyMac(string mac, string storeId)
    {
        if (string.IsNullOrEmpty(mac))
            return false;
        byte[] received;
        try
        {
            received = Base64Url.DecodeFromChars(mac.AsSpan());
        }
        catch (FormatException)
        {
            // Malformed base64url counts as a failed proof rather than an error.
            return false;
        }

        // The comparison takes fixed time, and a decoded value of the wrong length also yields
        // false.
        return CryptographicOperations.FixedTimeEquals(received, ComputeMac(storeId));
    }

    private byte[] ComputeMac(string storeId) =>
        HMACSHA256.HashData(GetSecret(), Encoding.UTF8.GetBytes($"{MacDomain}|{storeId}"));

    private bool TryUnprotectLegacy(string token, string expectedStoreId)
    {
        try
        {
            // The store id is part of the protector purposes, so a token protected for another
            // store fails to unprotect. The decrypted payload must also equal the store id.
            return string.Equals(
                _dataProtectionProvider.CreateProtector(LegacyProtectorPurpose, expectedStoreId).Unprotect(token),
                expectedStoreId, StringComparison.Ordinal);
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    private byte[] GetSecret()
    {
        var loaded = _secret;
        if (loaded is not null)
            return loaded;

        // Synchronous counterpart of WarmUpAsync: if the secret was not warmed up, it waits on the
        // loader while holding the lock.
        _secretLock.Wait();
        try
        {
            return _secret ??= _loadSecret().GetAwaiter().GetResult();
        }
        finally
        {
            _secretLock.Release();
        }
    }

    private static async Task<byte[]> LoadOrCreateSecretAsync(ISettingsRepository settingsRepository)
    {
        var stored = await settingsRepository.GetSettingAsync<BarkLightningCapabilitySecret>(SecretSettingName);
        // A missing setting or an empty value leads to a new secret.
        if (!string.IsNullOrEmpty(stored?.Secret))
        {
            try
            {
                return Convert.FromBase64String(stored.Secret);
            }
            catch (FormatException)
            {
            }
        }

        // Also reached when the stored value is not valid base64. The replacement is saved, so
        // tokens made under the earlier secret stop verifying.
        var generated = RandomNumberGenerator.GetBytes(SecretLength);
        // Stored as standard base64 to match Convert.FromBase64String on load.
        await settingsRepository.UpdateSetting(new BarkLightningCapabilitySecret
        {
            Secret = Convert.ToBase64String(generated)
        }, SecretSettingName);
        return generated;
    }
}

/// <summary>
/// Settings payload that holds the secret as base64 under SecretSettingName.
/// </summary>
internal sealed class BarkLightningCapabilitySecret
{
    public string? Secret { get; set; }
}
