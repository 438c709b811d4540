namespace BTCPayServer.Plugins.Bark.PaymentHandlers;

/// <summary>
/// Persisted store-level enable/disable flag for the native Ark payment method,
/// stored in <c>StoreData.GetPaymentMethodConfig(ARK)</c>. The elnevan process
/// configuration (host/port/datadir) does not live here — that's
/// <see cref="BarkStoreConfig"/>.
/// </summary>
public sealed class BarkPaymentMethodConfig
{
    /// <summary>
    /// Init-only, so it is set only through deserialization or an initializer. It defaults to
    /// false.
    /// </summary>
    public bool Enabled { get; init; }
}
