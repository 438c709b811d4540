// Stands in for BTCPay Server's view components: UI-extension slots, icons and centre-truncated text.
using System.Text.Encodings.Web;
using BTCPayServer.Abstractions.Contracts;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewComponents;
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace BTCPayServer.ViewComponents;

// Renders every partial registered for a location; a partial that no view engine finds is logged and skipped.
public class UIExtensionPoint(IEnumerable<IUIExtension> extensions, ICompositeViewEngine viewEngine, ILogger<UIExtensionPoint> logger) : ViewComponent
{
    public IViewComponentResult Invoke(string location, object? model = null)
    {
        var partials = new List<string>();
        foreach (var partial in extensions.Where(e => e.Location == location).Select(e => e.Partial))
        {
            var found = partial.StartsWith('/') ? viewEngine.GetView(null, partial, false) : viewEngine.FindView(ViewContext, partial, false);
            if (found.Success)
                partials.Add(partial);
            else
                logger.LogWarning("UI extension {Partial} for {Location} has no view", partial, location);
        }
        return View(new UIExtensionPointModel(partials, model));
    }
}

public record UIExtensionPointModel(List<string> Partials, object? Model);

public class Icon : ViewComponent
{
    public IViewComponentResult Invoke(string symbol, string? cssClass = null)
        => new HtmlContentViewComponentResult(new HtmlString(
            $"<svg role=\"img\" class=\"icon icon-{HtmlEncoder.Default.Encode(symbol)} {HtmlEncoder.Default.Encode(cssClass ?? "")}\"><use href=\"#{HtmlEncoder.Default.Encode(symbol)}\"></use></svg>"));
}

// Long ids and addresses shown as their start and end, with the whole text in the title and copy attribute.
public class TruncateCenter : ViewComponent
{
    public IViewComponentResult Invoke(string? text, string? link = null, string? classes = null, int padding = 7, bool copy = false,
        bool elastic = false, bool isVue = false, string? id = null)
    {
        var enc = HtmlEncoder.Default;
        text ??= "";
        var shown = elastic || text.Length <= padding * 2 + 1 ? text : $"{text[..padding]}…{text[^padding..]}";
        var inner = link is null ? enc.Encode(shown) : $"<a href=\"{enc.Encode(link)}\" rel=\"noreferrer noopener\" target=\"_blank\">{enc.Encode(shown)}</a>";
        var copyButton = copy ? $"<button type=\"button\" class=\"btn btn-link p-0 clipboard-button\" data-clipboard=\"{enc.Encode(text)}\">Copy</button>" : "";
        var idAttr = id is null ? "" : $" id=\"{enc.Encode(id)}\"";
        // In a Vue template the text is an expression of the component's data.
        if (isVue)
            return new HtmlContentViewComponentResult(new HtmlString(
                $"<span class=\"truncate-center {enc.Encode(classes ?? "")}\"{idAttr} :title=\"{enc.Encode(text)}\" v-text=\"{enc.Encode(text)}\"></span>"));
        return new HtmlContentViewComponentResult(new HtmlString(
            $"<span class=\"truncate-center {enc.Encode(classes ?? "")}\"{idAttr} title=\"{enc.Encode(text)}\">{inner}{copyButton}</span>"));
    }
}
