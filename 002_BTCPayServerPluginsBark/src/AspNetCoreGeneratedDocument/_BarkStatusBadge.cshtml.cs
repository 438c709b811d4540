/*
 * Renders a status badge from a status string. BarkFormatting.StatusDisplay turns the model into a
 * label, an icon name and a CSS class, and those three values drive everything after it. The icon
 * name goes into the data-tx-status-badge attribute and also picks which inline SVG is emitted;
 * the class is applied to that SVG, and the label becomes the visible text. Unlike the source
 * badge, this switch has a default branch, so every status renders some icon. Icon names must
 * match the case strings exactly, because a C# string switch compares ordinally and is
 * case-sensitive.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.Extensions.Localization;
    using BTCPayServer;
    using BTCPayServer.Views;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Http;
    using BTCPayServer.Abstractions.Services;
    using BTCPayServer.Plugins;
    using BTCPayServer.Abstractions;
    using BTCPayServer.Abstractions.Contracts;
    using BTCPayServer.Lightning;
    using BTCPayServer.Models;
    using BTCPayServer.Plugins.Bark;
    using BTCPayServer.Plugins.Bark.Controllers;
    using BTCPayServer.Plugins.Bark.Services;
    using BTCPayServer.Plugins.Bark.ViewModels;
    using BTCPayServer.Rating;
    using BTCPayServer.Security;
    using BTCPayServer.Security.Bitpay;
    using BTCPayServer.Services;
    using BTCPayServer.Payouts;
    using BTCPayServer.Fido2.Models;
    using BTCPayServer.Client;
    using BTCPayServer.Fido2;
    using BTCPayServer.Configuration;
    using BTCPayServer.HostedServices;
    using BTCPayServer.HostedServices.Webhooks;
    using BTCPayServer.Lightning.LndHub;
    using BTCPayServer.Web.Models.ManageViewModels;
    #line default
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    using BTCPayServer.Data;
    
    #line default
    #line hidden
    #nullable restore
    /// <summary>
    /// The Identifier metadata links this class to the view path, and the Razor runtime looks the
    /// page up under that key.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Bark/_BarkStatusBadge.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Bark__BarkStatusBadge : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<string>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the badge in order into the page output. Nothing is awaited, which is why warning
        /// 1998 is turned off around this method.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            
            #nullable restore
#line 1 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
  
    // Deconstructs the tuple by position as label, icon and cls. If StatusDisplay reordered its
    // elements, each local would silently get the wrong value, because all three are used as text.
    var (label, icon, cls) = BarkFormatting.StatusDisplay(Model);

#line default
#line hidden
#nullable disable

            // The attribute carries the icon name, not the label, so it stays the same when the
            // label wording changes.
            WriteLiteral("<span class=\"badge bark-badge-outline\" data-tx-status-badge=\"");
            
            #nullable restore
#line 6 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
                                                  // Write HTML-encodes the icon name before it goes
                                                  // into the attribute value.
                                                  Write(icon);

#line default
#line hidden
#nullable disable

            WriteLiteral("\">\n");
#nullable restore
#line 7 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
     // The icon name is matched by exact string against the cases below. Any other value,
     // including null, falls through to the default branch.
     switch (icon)
    {
        case "circle-check":

#line default
#line hidden
#nullable disable

            WriteLiteral("            <svg");
            // BeginWriteAttribute opens the class attribute, and its last argument says that
            // exactly one value follows. That count must stay in step with the single
            // WriteAttributeValue call before EndWriteAttribute. The other numbers are position
            // arguments to the Razor API and do not appear in the output.
            BeginWriteAttribute("class", " class=\"", 365, "\"", 383, 1);
#nullable restore
#line 9 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
// Passing false marks cls as a non-literal value, so it is HTML-encoded before it lands inside the
// class attribute.
WriteAttributeValue("", 373, cls, 373, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // fill="currentColor" takes the SVG's CSS colour, so the class from cls can recolour
            // the circle while the white stroke stays fixed.
            WriteLiteral(" viewBox=\"0 0 32 32\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" aria-hidden=\"true\">\n                <circle cx=\"16\" cy=\"16\" r=\"16\" fill=\"currentColor\" />\n                <path d=\"M9.5 16.5L14 21L22.5 11\" stroke=\"#fff\" stroke-width=\"2.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\" />\n            </svg>\n");
#nullable restore
#line 13 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
            break;
        case "circle-spinner":

#line default
#line hidden
#nullable disable

            WriteLiteral("            <svg");
            // Each branch repeats the same begin, value and end sequence for the class attribute;
            // only the position arguments differ.
            BeginWriteAttribute("class", " class=\"", 760, "\"", 778, 1);
#nullable restore
#line 16 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
WriteAttributeValue("", 768, cls, 768, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // In this icon, currentColor drives both strokes: the full ring at opacity 0.25 and
            // the second path. The class from cls therefore tints both.
            WriteLiteral(" viewBox=\"0 0 32 32\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" aria-hidden=\"true\">\n                <circle cx=\"16\" cy=\"16\" r=\"14\" stroke=\"currentColor\" stroke-width=\"4\" opacity=\"0.25\" />\n                <path d=\"M16 2A14 14 0 0 1 30 16\" stroke=\"currentColor\" stroke-width=\"4\" stroke-linecap=\"round\" />\n            </svg>\n");
#nullable restore
#line 20 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
            break;
        case "circle-x":

#line default
#line hidden
#nullable disable

            WriteLiteral("            <svg");
            BeginWriteAttribute("class", " class=\"", 1165, "\"", 1183, 1);
#nullable restore
#line 23 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
// The class value is written the same way as in the first case, so cls styles every branch alike.
WriteAttributeValue("", 1173, cls, 1173, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" viewBox=\"0 0 32 32\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" aria-hidden=\"true\">\n                <circle cx=\"16\" cy=\"16\" r=\"16\" fill=\"currentColor\" />\n                <path d=\"M11 11L21 21M21 11L11 21\" stroke=\"#fff\" stroke-width=\"2.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\" />\n            </svg>\n");
#nullable restore
#line 27 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
            break;
        // Catches every icon name that is not listed above. A status whose icon is unknown still
        // draws this filled-circle fallback rather than nothing.
        default:

#line default
#line hidden
#nullable disable

            WriteLiteral("            <svg");
            BeginWriteAttribute("class", " class=\"", 1547, "\"", 1565, 1);
#nullable restore
#line 30 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
WriteAttributeValue("", 1555, cls, 1555, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // As in the first case, the circle uses currentColor and the path uses a white stroke,
            // so only cls changes the colour of this fallback icon.
            WriteLiteral(" viewBox=\"0 0 32 32\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" aria-hidden=\"true\">\n                <circle cx=\"16\" cy=\"16\" r=\"16\" fill=\"currentColor\" />\n                <path d=\"M10 16H22\" stroke=\"#fff\" stroke-width=\"2.5\" stroke-linecap=\"round\" />\n            </svg>\n");
#nullable restore
#line 34 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
            break;
    }

#line default
#line hidden
#nullable disable

            WriteLiteral("    <span>");
            
            #nullable restore
#line 37 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkStatusBadge.cshtml"
      // The label is HTML-encoded by Write, so text returned from StatusDisplay cannot inject
      // markup.
      Write(label);

#line default
#line hidden
#nullable disable

            // Closes the label span and then the badge span. This runs for every status, whichever
            // branch drew the icon.
            WriteLiteral("</span>\n</span>\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are set from the service container when the page is
        /// activated, before ExecuteAsync runs. The default! initializers only silence nullable
        /// warnings, and this page reads none of these properties directly.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.Extensions.Localization.IStringLocalizer StringLocalizer { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::BTCPayServer.Abstractions.Services.Safe Safe { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        /// <summary>
        /// The helper is typed on string so that it matches the page model.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<string> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
