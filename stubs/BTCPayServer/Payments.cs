// Stands in for BTCPay Server's payment method model: ids, handlers, prompts, checkout extensions.
using BTCPayServer.Data;
using BTCPayServer.Models.InvoicingModels.CheckoutModel;
using BTCPayServer.Services.Invoices;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BTCPayServer.Payments
{
    // Its text is the raw id ("BTC-LN", "BTC-ARK"), which is also how stores and invoices key it.
    [JsonConverter(typeof(PaymentMethodIdJsonConverter))]
    [System.ComponentModel.TypeConverter(typeof(PaymentMethodIdTypeConverter))]
    public sealed class PaymentMethodId : IEquatable<PaymentMethodId>
    {
        private readonly string _id;

        public PaymentMethodId(string id)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(id);
            _id = id.Trim();
        }

        public static PaymentMethodId? TryParse(string? id) => string.IsNullOrWhiteSpace(id) ? null : new PaymentMethodId(id);

        public bool Equals(PaymentMethodId? other) => other is not null && string.Equals(_id, other._id, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object? obj) => obj is PaymentMethodId other && Equals(other);
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(_id);
        public override string ToString() => _id;
        public static bool operator ==(PaymentMethodId? a, PaymentMethodId? b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(PaymentMethodId? a, PaymentMethodId? b) => !(a == b);
    }

    public sealed class PaymentMethodIdJsonConverter : JsonConverter<PaymentMethodId?>
    {
        public override PaymentMethodId? ReadJson(JsonReader reader, Type objectType, PaymentMethodId? existingValue, bool hasExistingValue, JsonSerializer serializer)
            => PaymentMethodId.TryParse(reader.Value as string);

        public override void WriteJson(JsonWriter writer, PaymentMethodId? value, JsonSerializer serializer)
            => writer.WriteValue(value?.ToString());
    }

    // Binds a route or form value to a PaymentMethodId.
    public sealed class PaymentMethodIdTypeConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

        public override object? ConvertFrom(System.ComponentModel.ITypeDescriptorContext? context, System.Globalization.CultureInfo? culture, object value)
            => PaymentMethodId.TryParse(value as string);
    }

    public sealed class PaymentType(string suffix)
    {
        public PaymentMethodId GetPaymentMethodId(string cryptoCode) => new($"{cryptoCode.ToUpperInvariant()}-{suffix}");
    }

    public static class PaymentTypes
    {
        public static readonly PaymentType LN = new("LN");
        public static readonly PaymentType CHAIN = new("CHAIN");
        public static readonly PaymentType LNURL = new("LNURL");
    }

    public interface IPaymentMethodHandler
    {
        PaymentMethodId PaymentMethodId { get; }
        JsonSerializer Serializer { get; }
        Task BeforeFetchingRates(PaymentMethodContext context);
        Task ConfigurePrompt(PaymentMethodContext context);
        Task AfterSavingInvoice(PaymentMethodContext context);
        object ParsePaymentPromptDetails(JToken details);
        object ParsePaymentMethodConfig(JToken config);
        object ParsePaymentDetails(JToken details);
        void StripDetailsForNonOwner(object details);
    }

    public class PaymentMethodContext(StoreData store, StoreBlob storeBlob, InvoiceEntity invoiceEntity, PaymentPrompt prompt, JToken config)
    {
        public StoreData Store { get; } = store;
        public StoreBlob StoreBlob { get; } = storeBlob;
        public InvoiceEntity InvoiceEntity { get; } = invoiceEntity;
        public PaymentPrompt Prompt { get; } = prompt;
        public JToken PaymentMethodConfig { get; } = config;
    }

    // Thrown by a handler that cannot offer its method on this invoice; the invoice is created without it.
    public class PaymentMethodUnavailableException(string message) : Exception(message);

    public interface IPaymentLinkExtension
    {
        PaymentMethodId PaymentMethodId { get; }
        string? GetPaymentLink(PaymentPrompt prompt, IUrlHelper urlHelper);
    }

    public interface ICheckoutModelExtension
    {
        PaymentMethodId PaymentMethodId { get; }
        string Image { get; }
        string Badge { get; }
        void ModifyCheckoutModel(CheckoutModelContext context);
    }

    public interface IGlobalCheckoutModelExtension
    {
        void ModifyCheckoutModel(CheckoutModelContext context);
    }

    public class CheckoutModelContext(CheckoutViewModel model, InvoiceEntity invoice, StoreData store, StoreBlob storeBlob, PaymentPrompt prompt, IPaymentMethodHandler handler)
    {
        public CheckoutViewModel Model { get; } = model;
        public InvoiceEntity InvoiceEntity { get; } = invoice;
        public StoreData Store { get; } = store;
        public StoreBlob StoreBlob { get; } = storeBlob;
        public PaymentPrompt Prompt { get; } = prompt;
        public IPaymentMethodHandler Handler { get; } = handler;
    }
}

namespace BTCPayServer.Payments.Lightning
{
    public class LightningPaymentMethodConfig
    {
        public const string InternalNode = "Internal Node";
        public string? ConnectionString { get; set; }
        [JsonIgnore]
        public bool IsInternalNode => ConnectionString == InternalNode;

        public string? GetExternalLightningUrl() => IsInternalNode ? null : ConnectionString;
    }
}

namespace BTCPayServer.Models.InvoicingModels.CheckoutModel
{
    public class AvailablePaymentMethod(BTCPayServer.Payments.PaymentMethodId paymentMethodId, string displayName)
    {
        public BTCPayServer.Payments.PaymentMethodId PaymentMethodId { get; } = paymentMethodId;
        public string DisplayName { get; set; } = displayName;
        public bool Displayed { get; set; } = true;
        public int Order { get; set; }
    }

    // What the checkout page shows for the selected payment method.
    public class CheckoutViewModel
    {
        public string InvoiceId { get; set; } = "";
        public string StoreId { get; set; } = "";
        public string Status { get; set; } = "";
        public string PaymentMethodId { get; set; } = "";
        public string? CheckoutBodyComponentName { get; set; }
        public string? Address { get; set; }
        public string? InvoiceBitcoinUrl { get; set; }
        public string? InvoiceBitcoinUrlQR { get; set; }
        public string? PaymentLink { get; set; }
        public bool ShowRecommendedFee { get; set; } = true;
        public string Due { get; set; } = "";
        public string Price { get; set; } = "";
        public DateTimeOffset ExpirationTime { get; set; }
        public List<AvailablePaymentMethod> AvailablePaymentMethods { get; set; } = new();
    }
}
