// Stands in for BTCPay Server's view models and the namespaces the plugin's views import; each such namespace holds the one type this stand-in needs there.
namespace BTCPayServer.Models
{
    public abstract class BasePagingViewModel
    {
        public int Skip { get; set; }
        public int Count { get; set; } = 50;
        public int? Total { get; set; }
        public abstract int CurrentPageCount { get; }
    }
}

namespace BTCPayServer.Views
{
    public enum NavPages { }
}

namespace BTCPayServer.Views.Stores
{
    public enum StoreNavPages { }
}

namespace BTCPayServer.Views.Wallets
{
    public enum WalletsNavPages { }
}

namespace BTCPayServer.Views.Server
{
    public enum ServerNavPages { }
}

namespace BTCPayServer.Views.Manage
{
    public enum ManageNavPages { }
}

// Namespaces the plugin's views import, for host features this stand-in does not have.
namespace BTCPayServer.Models.WalletViewModels { public static class WalletViewModelsNamespace; }
namespace BTCPayServer.Payouts { public static class PayoutsNamespace; }
namespace BTCPayServer.Security.Bitpay { public static class BitpaySecurityNamespace; }
namespace BTCPayServer.HostedServices.Webhooks { public static class WebhooksNamespace; }
namespace BTCPayServer.Fido2.Models { public static class Fido2ModelsNamespace; }
namespace BTCPayServer.Web.Models.ManageViewModels { public static class ManageViewModelsNamespace; }
namespace BTCPayServer.Client.JsonConverters { public static class JsonConvertersNamespace; }
