/*
 * Renders a small badge for a Bark transaction source. The TransactionSource model is first
 * grouped into one of three icon variants. The page then writes an outer span tagged with the
 * lowercased enum name, the matching inline SVG if there is one, and the label from
 * BarkFormatting.SourceDisplay. The variant string is used only by the switch further down, so a
 * new enum member needs a mapping arm, and a new variant also needs its own case. Sources that
 * reach the null arm still get the outer span and label, but no icon.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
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
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Bark/_BarkSourceBadge.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Bark__BarkSourceBadge : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<BTCPayServer.Plugins.Bark.ViewModels.TransactionSource>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the markup in order, top to bottom, into the page output. Nothing inside is
        /// awaited, which is why warning 1998 is turned off around this method.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            
            #nullable restore
#line 1 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkSourceBadge.cshtml"
  
    // Ark and Refresh share one variant, Lightning has its own, and OnChain, Board, Exit and
    // ExitFee share the third. Any other value gives null, including an integer cast to the enum
    // that has no named member.
    var variant = Model switch
    {
        TransactionSource.Ark or TransactionSource.Refresh => "ark",
        TransactionSource.Lightning => "lightning",
        TransactionSource.OnChain or TransactionSource.Board or TransactionSource.Exit or TransactionSource.ExitFee => "onchain",
        _ => (string?)null,
    };

#line default
#line hidden
#nullable disable

            // The attribute holds the exact source rather than the grouped variant. Board and
            // Exit, for example, show the same icon but stay distinguishable in the markup.
            WriteLiteral("<span class=\"badge bark-badge-outline\" data-tx-source=\"");
            
            #nullable restore
#line 12 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkSourceBadge.cshtml"
                                                 // Write HTML-encodes the text. Example:
                                                 // TransactionSource.ExitFee gives "ExitFee", which
                                                 // is lowercased to "exitfee". An enum value with no
                                                 // named member prints as its number.
                                                 Write(Model.ToString().ToLowerInvariant());

#line default
#line hidden
#nullable disable

            WriteLiteral("\">\n");
#nullable restore
#line 13 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkSourceBadge.cshtml"
     // A null variant matches no case, and there is no default branch, so the icon is left out
     // while the span and label are still written.
     switch (variant)
    {
        case "ark":

#line default
#line hidden
#nullable disable

            // The SVG is written as a raw literal with no encoding. aria-hidden keeps assistive
            // technology on the text label instead of the icon.
            WriteLiteral("            <svg viewBox=\"0 0 32 32\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" aria-hidden=\"true\">\n                <path d=\"M16 0C24.84 0 32 7.16 32 16C32 24.84 24.84 32 16 32C7.16 32 0 24.84 0 16C0 7.16 7.16 0 16 0ZM16.36 8.09C16.21 7.8 15.79 7.8 15.64 8.09L8.73 20.8C8.59 21.08 8.78 21.41 9.1 21.41H22.9C23.22 21.41 23.41 21.08 23.27 20.8L16.36 8.09Z\" fill=\"#3D8AFB\" />\n            </svg>\n");
#nullable restore
#line 16 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkSourceBadge.cshtml"
            break;
        case "lightning":

#line default
#line hidden
#nullable disable

            // The lightning SVG continues into the next WriteLiteral call, and together the two
            // calls form one path attribute. Any edit must keep the combined string whole across
            // the split.
            WriteLiteral("            <svg viewBox=\"0 0 32 32\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" aria-hidden=\"true\">\n                <path fill-rule=\"evenodd\" clip-rule=\"evenodd\" d=\"M16 32C18.1 32 20.18 31.59 22.12 30.78C24.06 29.98 25.83 28.8 27.31 27.31C28.8 25.83 29.98 24.06 30.78 22.12C31.59 20.18 32 18.1 32 16C32 13.9 31.59 11.82 30.78 9.88C29.98 7.94 28.8 6.17 27.31 4.69C25.83 3.2 24.06 2.02 22.12 1.22C20.18 0.41 18.1 0 16 0C11.76 0 7.69 1.69 4.69 4.69C1.69 7.69 0 11.76 0 16C0 20.24 1.69 24.31 4.69 27.31C7.69 30.31 11.76 32 16 32ZM13.19 25.08L24.24 14.48C24.29 14.43 24.33 14.37 24.34 14.3C24.36 14.23 24.35 14.15 24.32 14.09C24.3 14.02 24.25 13.97 24.19 13.93C24.13 13.89 24.06 13.87 23.99 13.87L15.96 13.96C15.9 13.96 15.84 13.95 15.79 13.92C15.73 13.89 15.69 13.85 15.66 13.8C15.62 13.75 15.6 13.69 15.6 13.63C15.59 13.57 15.61 13.51 15.63 13.46L18.57 6.98C18.73 6.63 18.29 6.31 18 6.58L7.76 16.26C7.71 16.31 7.67 16.38 7.66 16.45C7.64 16.52 7.65 16.59 7.67 16.66C7.7 16.72 7.75 16.78 7.81 16.82C7.86 16.86 7.93 16.88 8.01");
            WriteLiteral(" 16.88H16.26C16.32 16.88 16.38 16.9 16.43 16.93C16.49 16.96 16.53 17 16.56 17.05C16.59 17.11 16.61 17.17 16.61 17.23C16.61 17.29 16.6 17.35 16.57 17.4L12.63 24.66C12.44 25.01 12.9 25.36 13.19 25.08H13.19Z\" fill=\"#F6D032\" />\n            </svg>\n");
#nullable restore
#line 20 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkSourceBadge.cshtml"
            break;
        case "onchain":

#line default
#line hidden
#nullable disable

            // The on-chain icon follows the same pattern: a fixed literal with its own fill colour
            // and nothing taken from the model.
            WriteLiteral("            <svg viewBox=\"0 0 32 32\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" aria-hidden=\"true\">\n                <path d=\"M16 0C24.84 0 32 7.16 32 16C32 24.84 24.84 32 16 32C7.16 32 0 24.84 0 16C0 7.16 7.16 0 16 0ZM15.16 9.23C11.85 9.23 9.16 11.92 9.16 15.23V16.77C9.16 20.08 11.85 22.77 15.16 22.77H16.84C20.15 22.77 22.84 20.08 22.84 16.77V15.23C22.84 11.92 20.15 9.23 16.84 9.23H15.16Z\" fill=\"#F7931A\" />\n            </svg>\n");
#nullable restore
#line 24 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkSourceBadge.cshtml"
            break;
    }

#line default
#line hidden
#nullable disable

            WriteLiteral("    <span>");
            
            #nullable restore
#line 27 "/home/brirerix/BTCPayServer.Plugins.Bark/Bark/Views/Shared/Bark/_BarkSourceBadge.cshtml"
      // SourceDisplay supplies the visible label from the same Model value. Write encodes it, so
      // any markup characters in the label show up as text.
      Write(BarkFormatting.SourceDisplay(Model));

#line default
#line hidden
#nullable disable

            // Closes the inner label span and then the outer badge span. This step is reached for
            // every source, whether or not an icon was written.
            WriteLiteral("</span>\n</span>\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are filled from the service container when the page is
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
        /// The helper is typed on TransactionSource so that it matches the page model.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<BTCPayServer.Plugins.Bark.ViewModels.TransactionSource> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
