/*
 * Builds a checkout payment box as an HTML template for Vue, then an inline script that registers
 * that template as the Vue component BarkCheckout. ExecuteAsync writes the markup in document
 * order, filling in server values only where needed: Model.PaymentMethodId completes both the
 * clipboard confirm selector "#Address_<id>" and the id of the address div, so the two must stay
 * in step. The address text goes through the nested tag helper, which passes only the attributes
 * present on the tag to the TruncateCenter view component and writes that component's HTML in
 * place of the tag. Each tag helper use runs between Begin and End on the shared scope manager,
 * which sets and restores the single execution context field.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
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

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadata("Identifier", "/Views/Shared/BarkCheckout.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    internal sealed class Views_Shared_BarkCheckout : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
    /// <summary>
    /// Context of the tag helper being rendered; Begin on the scope manager sets a new one and End
    /// hands back the enclosing one, so every Begin must be matched by an End.
    /// </summary>
    private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
    /// <summary>
    /// Receives the text written between BeginWriteTagHelperAttribute and
    /// EndWriteTagHelperAttribute, then is copied into a tag helper property.
    /// </summary>
    private string __tagHelperStringValueBuffer;
    private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
    private global::BTCPayServer.Abstractions.TagHelpers.CSPInlineScriptTagHelper __BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper = null;
    private __Generated__TruncateCenterViewComponentTagHelper __TruncateCenterViewComponentTagHelper = null;
    /// <summary>
    /// Created on first use so its writing-scope delegates are bound to this page instance; both
    /// tag helper blocks in ExecuteAsync share it.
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
    /// Properties marked with RazorInject are filled in by the view activator before ExecuteAsync
    /// runs, which is why their setters can stay private.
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
        WriteLiteral("<template");
        // The id attribute gets one literal value, so the template element is id="BarkCheckout",
        // the same string the script below uses as its template selector "#BarkCheckout".
        BeginWriteAttribute("id", " id=\"", 58, "\"", 116, 1);
WriteAttributeValue("", 63, "BarkCheckout", 63, 53, false);
        EndWriteAttribute();
        // The v-if and colon-prefixed bindings are passed through untouched for Vue to evaluate in
        // the browser; only the confirm-element selector is completed here.
        WriteLiteral(">\n    <div class=\"payment-box\">\n        <div v-if=\"model.invoiceBitcoinUrlQR\" class=\"qr-container clipboard-button\"\n             :data-qr-value=\"model.invoiceBitcoinUrlQR\"\n             :data-clipboard=\"model.invoiceBitcoinUrl\"\n             data-clipboard-confirm-element=\"#Address_");
                                            // Model is dynamic, so PaymentMethodId is looked up at
                                            // run time, and Write HTML-encodes the value it
                                            // outputs.
                                            Write(Model.PaymentMethodId);
        WriteLiteral(" [data-clipboard]\">\n            <div>\n                <qrcode :value=\"model.invoiceBitcoinUrlQR\" tag=\"div\" :options=\"qrOptions\"/>\n            </div>\n        </div>\n        <div v-if=\"model.invoiceBitcoinUrl\" class=\"input-group mt-3\">\n            <div class=\"form-floating\"");
        // Two values are joined: the literal "Address_" and the payment method id, so for an id of
        // X the div becomes id="Address_X" and matches the selector "#Address_X [data-clipboard]"
        // written above.
        BeginWriteAttribute("id", " id=\"", 692, "\"", 727, 2);
        WriteAttributeValue("", 697, "Address_", 697, 8, true);
WriteAttributeValue("", 705, Model.PaymentMethodId, 705, 22, false);
        EndWriteAttribute();
        WriteLiteral(">\n                ");
        // The tag is self-closing, so its body delegate is empty and the output comes only from
        // the view component.
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:truncate-center", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "f291207833e69e14189db07856abf4bb91b5a17089258f25b7646be5666eb9dd6235", async() => {
        }
        );
        __TruncateCenterViewComponentTagHelper = CreateTagHelper<__Generated__TruncateCenterViewComponentTagHelper>();
        __tagHelperExecutionContext.Add(__TruncateCenterViewComponentTagHelper);
        BeginWriteTagHelperAttribute();
// The text attribute receives the literal expression "model.invoiceBitcoinUrl", not a URL, because
// the URL exists only in the browser's Vue model; this pairs with isVue set below.
WriteLiteral("model.invoiceBitcoinUrl");
        __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
        __TruncateCenterViewComponentTagHelper.text = __tagHelperStringValueBuffer;
        // Recording each attribute on the context is what makes its name show up in AllAttributes,
        // which ProcessInvokeAsyncArgs checks before passing the value on.
        __tagHelperExecutionContext.AddTagHelperAttribute("text", __TruncateCenterViewComponentTagHelper.text, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        __TruncateCenterViewComponentTagHelper.isVue = true;
        __tagHelperExecutionContext.AddTagHelperAttribute("is-vue", __TruncateCenterViewComponentTagHelper.isVue, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        __TruncateCenterViewComponentTagHelper.padding = 15;
        __tagHelperExecutionContext.AddTagHelperAttribute("padding", __TruncateCenterViewComponentTagHelper.padding, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        __TruncateCenterViewComponentTagHelper.elastic = true;
        __tagHelperExecutionContext.AddTagHelperAttribute("elastic", __TruncateCenterViewComponentTagHelper.elastic, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        BeginWriteTagHelperAttribute();
        WriteLiteral("form-control-plaintext");
        __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
        __TruncateCenterViewComponentTagHelper.classes = __tagHelperStringValueBuffer;
        __tagHelperExecutionContext.AddTagHelperAttribute("classes", __TruncateCenterViewComponentTagHelper.classes, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        // RunAsync calls ProcessAsync on the nested helper, which replaces the content;
        // SetOutputContentAsync is only a fallback for when no helper changed it.
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        if (!__tagHelperExecutionContext.Output.IsContentModified)
        {
            await __tagHelperExecutionContext.SetOutputContentAsync();
        }
        Write(__tagHelperExecutionContext.Output);
        // Restores the outer context so the script block below starts from a clean scope.
        __tagHelperExecutionContext = __tagHelperScopeManager.End();
        // The pay-in-wallet link is shown only when the URL and showPayInWalletButton are both
        // truthy; its label comes from the 'pay_in_wallet' translation key.
        WriteLiteral("\n                <label>Payment Link</label>\n            </div>\n        </div>\n        <a v-if=\"model.invoiceBitcoinUrl && model.showPayInWalletButton\" class=\"btn btn-primary rounded-pill w-100 mt-4\" id=\"PayInWallet\" target=\"_blank\"\n           :href=\"model.invoiceBitcoinUrl\" v-t=\"'pay_in_wallet'\"></a>\n    </div>\n</template>\n");
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "f291207833e69e14189db07856abf4bb91b5a17089258f25b7646be5666eb9dd9801", async() => {
            WriteLiteral("\n    Vue.component(\"");
                // The component name and the template selector below use the same string as the
                // template id, so renaming one without the others leaves the component with no
                // template.
                Write("BarkCheckout");
            WriteLiteral("\", {\n        template: \"#");
               Write("BarkCheckout");
            // The props model and qrOptions are the names the template's bindings read, such as
            // model.invoiceBitcoinUrlQR and qrOptions.
            WriteLiteral("\",\n        components: {\n            qrcode: window.VueQrcode\n        },\n        props: [\"model\", \"qrOptions\"]\n    });\n");
        }
        );
        // The script element is run through CSPInlineScriptTagHelper before it is written.
        __BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper = CreateTagHelper<global::BTCPayServer.Abstractions.TagHelpers.CSPInlineScriptTagHelper>();
        __tagHelperExecutionContext.Add(__BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        if (!__tagHelperExecutionContext.Output.IsContentModified)
        {
            await __tagHelperExecutionContext.SetOutputContentAsync();
        }
        Write(__tagHelperExecutionContext.Output);
        __tagHelperExecutionContext = __tagHelperScopeManager.End();
        WriteLiteral("\n");
    }
    #pragma warning restore 1998
    public Views_Shared_BarkCheckout()
    {
    }
    /// <summary>
    /// Matches the vc:truncate-center element and renders the TruncateCenter view component in its
    /// place.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElement("vc:truncate-center")]
    public class __Generated__TruncateCenterViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
    {
        private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;

        /// <summary>
        /// The view component helper comes from the constructor and is tied to the current view
        /// only inside ProcessAsync.
        /// </summary>
        public __Generated__TruncateCenterViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
        {
            __helper = helper;
        }

        [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBound]
        public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }


        /// <summary>
        /// Each property takes the value of the attribute of the same name; isVue is set from the
        /// is-vue attribute.
        /// </summary>
        public string text { get; set; }

        public string link { get; set; }

        public string classes { get; set; }

        public int padding { get; set; }

        public bool copy { get; set; }

        public bool elastic { get; set; }

        public bool isVue { get; set; }

        public string id { get; set; }

        /// <summary>
        /// The helper is contextualized with ViewContext before InvokeAsync because it needs the
        /// current view to render; TagName set to null drops the vc:truncate-center wrapper so only
        /// the component's HTML is written.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
        {
            (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
            var __helperContent = await __helper.InvokeAsync("TruncateCenter", ProcessInvokeAsyncArgs(__context));
            __output.TagName = null;
            __output.Content.SetHtmlContent(__helperContent);
        }

        /// <summary>
        /// Adds an entry only for attributes actually present on the tag, so unset properties are
        /// left out instead of passing null, false or 0; in this view text, classes, padding,
        /// elastic and isVue give five entries, while link, copy and id are absent.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<string, object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
        {
            var __helperArgs = new global::System.Collections.Generic.Dictionary<string, object>();
            if (__context.AllAttributes.ContainsName("text"))
            {
                __helperArgs["text"] = text;
            }
            if (__context.AllAttributes.ContainsName("link"))
            {
                __helperArgs["link"] = link;
            }
            if (__context.AllAttributes.ContainsName("classes"))
            {
                __helperArgs["classes"] = classes;
            }
            if (__context.AllAttributes.ContainsName("padding"))
            {
                __helperArgs["padding"] = padding;
            }
            if (__context.AllAttributes.ContainsName("copy"))
            {
                __helperArgs["copy"] = copy;
            }
            if (__context.AllAttributes.ContainsName("elastic"))
            {
                __helperArgs["elastic"] = elastic;
            }
            if (__context.AllAttributes.ContainsName("is-vue"))
            {
                // The key is isVue, not the attribute's kebab-case name, because it is matched to
                // the component's parameter name.
                __helperArgs["isVue"] = isVue;
            }
            if (__context.AllAttributes.ContainsName("id"))
            {
                __helperArgs["id"] = id;
            }
            return __helperArgs;
        }
    }
    }
}
