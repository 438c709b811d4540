/*
 * Emits one inline script that installs a single document-level click handler opening transaction
 * detail modals. A window flag makes the script run its setup once, so including this partial
 * several times on one page does not stack listeners. Because the listener sits on document, rows
 * added after load are handled too. The script element passes through CSPInlineScriptTagHelper
 * before it is written.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using BTCPayServer;
    using BTCPayServer.Client;
    using BTCPayServer.Abstractions.Contracts;
    using BTCPayServer.Abstractions.Extensions;
    using BTCPayServer.Client.Models;
    using BTCPayServer.Abstractions.Services;
    using BTCPayServer.Data;
    using BTCPayServer.Models;
    using BTCPayServer.Plugins;
    using BTCPayServer.Services;
    using BTCPayServer.Views.Stores;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadata("Identifier", "/Views/Shared/Bark/_BarkTransactionsTableScript.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    internal sealed class Views_Shared_Bark__BarkTransactionsTableScript : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
    /// <summary>
    /// Context of the script tag helper; it is set by Begin and reset by End in ExecuteAsync.
    /// </summary>
    private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
    private string __tagHelperStringValueBuffer;
    private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
    private global::BTCPayServer.Abstractions.TagHelpers.CSPInlineScriptTagHelper __BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper = null;
    /// <summary>
    /// Created on first use so its writing-scope delegates point at this page instance.
    /// </summary>
    private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
    {
        get
        {
            if (__backed__tagHelperScopeManager == null)
            {
                __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
            }
            return __backed__tagHelperScopeManager;
        }
    }

    /// <summary>
    /// Filled in by the view activator before ExecuteAsync runs.
    /// </summary>
    [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
    public global::Microsoft.Extensions.Localization.IStringLocalizer StringLocalizer { get; private set; }
    [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
    public global::BTCPayServer.Abstractions.Services.Safe Safe { get; private set; }
    [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
    public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
    [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
    public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
    [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
    public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
    [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
    public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
    [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
    public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
    #pragma warning disable 1998
    public override async global::System.Threading.Tasks.Task ExecuteAsync()
    {
        // The body delegate writes the script text when the tag helper's child content is
        // requested.
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "8bc806a12a7d139e72a0fec48b45ccc4b2707a8bc35d47eee5dd87799c9eea944232", async() => {
                // The open helper does nothing when the selector matches no element or the
                // bootstrap global is missing, and getOrCreateInstance reuses any existing modal
                // object. Non-Element targets are ignored, and the details button is checked
                // before the row, so a button inside a row opens the button's own target and
                // returns before the row lookup.
                WriteLiteral("\n(() => {\n    if (window.barkTransactionRowsBound) return;\n    window.barkTransactionRowsBound = true;\n\n    const open = selector => {\n        const modal = document.querySelector(selector);\n        if (modal && window.bootstrap) bootstrap.Modal.getOrCreateInstance(modal).show();\n    };\n\n    document.addEventListener('click', event => {\n        if (!(event.target instanceof Element)) return;\n\n        // The per-row details button carries the keyboard and screen reader semantics; a native\n        // button already turns Enter and Space into clicks, so this is the only listener it needs.\n        const button = event.target.closest('button[data-bark-tx-details]');\n        if (button) {\n            event.preventDefault();\n            open(button.dataset.barkTxDetails);\n            return;\n        }\n\n        const row = event.target.closest('tr[data-bark-tx-modal]');\n        if (!row) return;\n        // Label pills link out; let them do that without also opening the dialog.\n        if (event.target.closest('a, button")
                ;
                // Continues the 'a, button' selector begun in the previous literal, so both pieces
                // must be edited together; a click on a link or button inside a row returns here
                // without opening the row's modal.
                WriteLiteral("')) return;\n        open(row.dataset.barkTxModal);\n    });\n})();\n");
        }
        );
        // Attaches the inline script helper to the script element before it runs.
        __BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper = CreateTagHelper<global::BTCPayServer.Abstractions.TagHelpers.CSPInlineScriptTagHelper>();
        __tagHelperExecutionContext.Add(__BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        // If no helper changed the content, the script text from the body delegate is rendered as
        // the element's content.
        if (!__tagHelperExecutionContext.Output.IsContentModified)
        {
            await __tagHelperExecutionContext.SetOutputContentAsync();
        }
        Write(__tagHelperExecutionContext.Output);
        // Closes the script scope and restores the outer context.
        __tagHelperExecutionContext = __tagHelperScopeManager.End();
        WriteLiteral("\n");
    }
    #pragma warning restore 1998
    public Views_Shared_Bark__BarkTransactionsTableScript()
    {
    }
    }
}
