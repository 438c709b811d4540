// Stands in for BTCPay Server's plugin abstractions: contracts, base plugin, status messages, constants, Safe, tag helpers.
using System.Text.Encodings.Web;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Abstractions.Models;
using BTCPayServer.Payments;
using BTCPayServer.Services.Reporting;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Newtonsoft.Json;

namespace BTCPayServer.Abstractions.Contracts
{
    public abstract class BaseNotification
    {
        public abstract string Identifier { get; }
        public abstract string NotificationType { get; }
    }

    public interface INotificationHandler
    {
        string NotificationType { get; }
        Type NotificationBlobType { get; }
        (string identifier, string name)[] Meta { get; }
        void FillViewModel(object notification, NotificationViewModel vm);
    }

    public class NotificationViewModel
    {
        public string Id { get; set; } = "";
        public DateTimeOffset Created { get; set; }
        public bool Seen { get; set; }
        public string Identifier { get; set; } = "";
        public string Type { get; set; } = "";
        public string StoreId { get; set; } = "";
        public string Body { get; set; } = "";
        public string? ActionLink { get; set; }
    }

    public interface IStartupTask
    {
        Task ExecuteAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// BTCPay Server's settings repository can also wait for a setting to change; this stub has
    /// only get and update.
    /// </summary>
    public interface ISettingsRepository
    {
        Task<T?> GetSettingAsync<T>(string? name = null) where T : class;
        Task UpdateSetting<T>(T obj, string? name = null) where T : class;
    }

    // The host's API documentation hook; this stand-in serves no API documentation.
    public interface ISwaggerProvider
    {
    }

    public interface IBackgroundJobClient
    {
        void Schedule(Func<CancellationToken, Task> work, TimeSpan delay);
    }

    /// <summary>
    /// BTCPay Server's plugin interface also has a Version and an Execute that takes the
    /// application builder; this stub has only the Execute that takes the service collection.
    /// </summary>
    public interface IBTCPayServerPlugin
    {
        string Identifier { get; }
        string Name { get; }
        string Description { get; }
        PluginDependency[] Dependencies { get; }
        void Execute(IServiceCollection services);

        public class PluginDependency
        {
            public string Identifier { get; set; } = "";
            public string Condition { get; set; } = "";
        }
    }

    public interface IUIExtension
    {
        string Location { get; }
        string Partial { get; }
    }
}

namespace BTCPayServer.Abstractions.Models
{
    public abstract class BaseBTCPayServerPlugin : IBTCPayServerPlugin
    {
        public virtual string Identifier => GetType().Namespace ?? GetType().Name;
        public virtual string Name => GetType().Name;
        public virtual string Description => "";
        public virtual IBTCPayServerPlugin.PluginDependency[] Dependencies { get; } = [];
        public virtual void Execute(IServiceCollection services) { }
    }

    public class StatusMessageModel
    {
        public string Message { get; set; } = "";
        public StatusSeverity Severity { get; set; } = StatusSeverity.Success;

        public enum StatusSeverity { Success, Info, Warning, Error }

        public string CssClass => Severity switch
        {
            StatusSeverity.Error => "danger",
            StatusSeverity.Warning => "warning",
            StatusSeverity.Info => "info",
            _ => "success"
        };
    }

    public static class WellKnownTempData
    {
        public const string SuccessMessage = "SuccessMessage";
        public const string ErrorMessage = "ErrorMessage";
    }
}

namespace BTCPayServer.Abstractions.Extensions
{
    public static class TempDataExtensions
    {
        public const string StatusMessageKey = "StatusMessageModel";

        public static void SetStatusMessageModel(this ITempDataDictionary tempData, StatusMessageModel model)
            => tempData[StatusMessageKey] = JsonConvert.SerializeObject(model);

        public static StatusMessageModel? GetStatusMessageModel(this ITempDataDictionary tempData)
            => tempData.TryGetValue(StatusMessageKey, out var v) && v is string s ? JsonConvert.DeserializeObject<StatusMessageModel>(s) : null;
    }

    public static class DateTimeExtensions
    {
        // A <time> element the browser may show in its own time zone; the text is UTC.
        public static IHtmlContent ToBrowserDate(this DateTimeOffset date)
            => new HtmlString($"<time datetime=\"{date.UtcDateTime:O}\">{HtmlEncoder.Default.Encode(date.UtcDateTime.ToString("yyyy-MM-dd HH:mm 'UTC'"))}</time>");

        public static IHtmlContent ToBrowserDate(this DateTime date) => new DateTimeOffset(DateTime.SpecifyKind(date, DateTimeKind.Utc)).ToBrowserDate();
    }

    // The plugin's views import this type by name.
    public static class CaseExtensions;

    public record UIExtension(string Location, string Partial) : IUIExtension;
    public record PaymentMethodPrettyName(PaymentMethodId PaymentMethodId, string Name);

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddStartupTask<T>(this IServiceCollection services) where T : class, IStartupTask
            => services.AddSingleton<IStartupTask, T>();

        public static IServiceCollection AddUIExtension(this IServiceCollection services, string location, string partialName)
            => services.AddSingleton<IUIExtension>(new UIExtension(location, partialName));

        public static IServiceCollection AddDefaultPrettyName(this IServiceCollection services, PaymentMethodId paymentMethodId, string name)
            => services.AddSingleton(new PaymentMethodPrettyName(paymentMethodId, name));

        public static IServiceCollection AddReportProvider<T>(this IServiceCollection services) where T : ReportProvider
            => services.AddSingleton<ReportProvider, T>();
    }
}

namespace BTCPayServer.Abstractions.Constants
{
    public static class AuthenticationSchemes
    {
        public const string Cookie = "Identity.Application";
    }

    public static class TempDataConstant
    {
        public const string SuccessMessage = "SuccessMessage";
        public const string ErrorMessage = "ErrorMessage";
    }
}

namespace BTCPayServer.Abstractions.Services
{
    // Writes a value as a JavaScript literal that is safe inside a <script> element.
    public class Safe
    {
        public IHtmlContent Json(object? value)
        {
            var json = JsonConvert.SerializeObject(value, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
            return new HtmlString(json);
        }
    }
}

namespace BTCPayServer.Abstractions.TagHelpers
{
    // Inline scripts are allowed by this stand-in's content policy, so the tag helper leaves the script as written.
    [HtmlTargetElement("script")]
    public class CSPInlineScriptTagHelper : TagHelper
    {
        public override int Order => 0;
    }
}

namespace BTCPayServer.TagHelpers
{
    // Text is shown in the one language this stand-in has; the attribute is dropped from the output.
    [HtmlTargetElement(Attributes = "text-translate")]
    public class TranslateTagHelper : TagHelper
    {
        public bool TextTranslate { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output) => output.Attributes.RemoveAll("text-translate");
    }
}
