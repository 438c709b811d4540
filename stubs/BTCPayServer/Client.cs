// Stands in for BTCPay Server's client library: policy and role names, the Greenfield models the plugin reads.
using Newtonsoft.Json;

namespace BTCPayServer.Client
{
    public static class Policies
    {
        public const string CanViewStoreSettings = "btcpay.store.canviewstoresettings";
        public const string CanModifyStoreSettings = "btcpay.store.canmodifystoresettings";
        public const string CanModifyServerSettings = "btcpay.server.canmodifyserversettings";
    }

    public static class Roles
    {
        public const string ServerAdmin = "ServerAdmin";
    }
}

namespace BTCPayServer.Client.Models
{
    public enum InvoiceStatus { New, Processing, Expired, Invalid, Settled }

    public class OnChainWalletTransactionData
    {
        public decimal Amount { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public class StoreReportResponse
    {
        public List<Field> Fields { get; set; } = new();
        public List<List<object?>> Data { get; set; } = new();

        public class Field(string name, string type)
        {
            public string Name { get; set; } = name;
            public string Type { get; set; } = type;
        }
    }

    public class CreateInvoiceRequest
    {
        public decimal? Amount { get; set; }
        public string? Currency { get; set; }
        public InvoiceCheckoutOptions? Checkout { get; set; } = new();

        public class InvoiceCheckoutOptions
        {
            public string[]? PaymentMethods { get; set; }
            public string? DefaultPaymentMethod { get; set; }
            public double? ExpirationMinutes { get; set; }
        }
    }

    public class StoreBaseData
    {
        public string? DefaultPaymentMethod { get; set; }
        public List<PaymentMethodCriteriaData>? PaymentMethodCriteria { get; set; }
    }

    public class PaymentMethodCriteriaData
    {
        public string? PaymentMethodId { get; set; }
    }
}
