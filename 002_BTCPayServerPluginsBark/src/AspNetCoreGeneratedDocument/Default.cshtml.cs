/*
 * Renders one store's Ark balance dashboard widget. ExecuteAsync writes the markup in page order:
 * two Chartist stylesheet links, a style block that reorders dashboard tiles, the balance heading,
 * a BTC/fiat toggle when the store currency is fiat, week/month/year period radios, a chart
 * container and an inline script. Every element id and radio group name ends with the store id,
 * and the script finds its root element by building that same id. The script loads Chartist if it
 * is absent and draws the series from the model. It refetches histogram data when the period
 * changes and switches figures to fiat once a rate has been fetched.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
using BTCPayServer.Services.Apps;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
using BTCPayServer.Plugins.Bark.Services;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// The page is typed to BarkBalanceDashboardWidgetViewModel and reads StoreId, BalanceSat,
    /// FiatCurrency, FiatDivisibility, Series and Labels from the model, so the model passed in
    /// must supply all six.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Components_BarkBalanceDashboardWidget_Default : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<global::BTCPayServer.Plugins.Bark.ViewModels.BarkBalanceDashboardWidgetViewModel>
    {
        /// <summary>
        /// These attributes never change between renders, so one static instance serves every
        /// render: rel="stylesheet" plus the two Chartist stylesheet hrefs that are handed to the
        /// LinkTagHelper.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("rel", new global::Microsoft.AspNetCore.Html.HtmlString("stylesheet"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("href", "~/vendor/chartist/chartist.css", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("href", "~/vendor/chartist/chartist-plugin-tooltip.css", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Holds the context of the tag helper element being rendered. Begin replaces it with a new
        /// context and End hands back the enclosing one, so each Begin must be paired with an End
        /// before the next sibling element starts.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Runs the tag helpers added to the current context and fills that context's Output.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer;
        /// <summary>
        /// Starts as null and is built on first use, because its constructor takes the page's
        /// StartTagHelperWritingScope and EndTagHelperWritingScope callbacks. Those callbacks let
        /// it capture an element's body into a buffer instead of the response.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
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
        /// Each element gets fresh instances from CreateTagHelper, and these fields hold them only
        /// while that element is processed.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.Razor.TagHelpers.UrlResolutionTagHelper __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.LinkTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper;
        private global::BTCPayServer.Abstractions.TagHelpers.CSPInlineScriptTagHelper __BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole widget in one pass. The literal text and the tag helper elements must
        /// stay in this order, because each Begin/End scope has to close before the next literal is
        /// written.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // This formatted text fills the balance heading until the script's render replaces it.
            // If the script stops early, for example when Chartist fails to load, this value is
            // what stays visible.
            var balance = BarkFormatting.FormatBtc(Model.BalanceSat);
            WriteLiteral("\n");
            // First stylesheet link. The body delegate is empty because the element is written as
            // a start tag only.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("link", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagOnly, "973a2b12a1627b69549f4dc531ff1083be42124a5cf69b70704d006afe16a9316130", async() => {
            }
            );
            // UrlResolutionTagHelper turns the leading ~/ in href into a path under the app base.
            // LinkTagHelper, with AppendVersion set to true, adds a file version query string so
            // that a changed stylesheet is fetched again rather than served from cache.
            __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.Razor.TagHelpers.UrlResolutionTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.LinkTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper.Href = (string)__tagHelperAttribute_1.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
            __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper.AppendVersion = (bool?)true;
            __tagHelperExecutionContext.AddTagHelperAttribute("asp-append-version", __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper.AppendVersion, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Once the helpers have run, the element body is rendered into Output only if no
            // helper already set content. Write then emits the finished element, and End restores
            // the outer context before the next literal.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n");
            // The tooltip plugin stylesheet follows the same sequence; only the href attribute
            // differs.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("link", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagOnly, "973a2b12a1627b69549f4dc531ff1083be42124a5cf69b70704d006afe16a9318140", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.Razor.TagHelpers.UrlResolutionTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.LinkTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper.Href = (string)__tagHelperAttribute_2.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
            __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper.AppendVersion = (bool?)true;
            __tagHelperExecutionContext.AddTagHelperAttribute("asp-append-version", __Microsoft_AspNetCore_Mvc_TagHelpers_LinkTagHelper.AppendVersion, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The style block hides the store lightning balance tile. It gives the other wallet
            // balance tile order -40 and this tile -39, so where the dashboard lays tiles out by
            // CSS order, the existing wallet tile comes first and this one directly after it.
            WriteLiteral("\n\n<style>\n    #Dashboard .store-lightning-balance {\n        display: none;\n    }\n\n    #Dashboard .store-wallet-balance:not(.bark-wallet-balance) {\n        order: -40;\n    }\n\n    #Dashboard .bark-wallet-balance {\n        order: -39;\n    }\n</style>\n\n<div");
            // The root id is BarkWalletBalance- followed by the store id. The script builds the
            // same string to find its root, so a change to the prefix here must be made there too,
            // or the script returns without drawing anything.
            BeginWriteAttribute("id", " id=\"", 590, "\"", 627, 2);
            WriteAttributeValue("", 595, "BarkWalletBalance-", 595, 18, true);
#nullable restore
#line 18 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
// Store id values are written as dynamic attribute values, which the page's writer HTML-encodes.
WriteAttributeValue("", 613, Model.StoreId, 613, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The style rules above select on store-wallet-balance and bark-wallet-balance, so
            // removing either class changes where this tile is placed.
            WriteLiteral(" class=\"widget store-wallet-balance bark-wallet-balance\" data-testid=\"bark-balance-dashboard-widget\">\n    <div class=\"d-flex gap-3 align-items-center justify-content-between mb-2\">\n        <h6>Ark Balance</h6>\n");
#nullable restore
#line 21 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
            // The toggle is offered only for a fiat store currency; for BTC or SATS, both buttons
            // would mean BTC. Without the toggle the script finds no currency-toggle inputs, rate
            // stays null and every figure is shown in BTC.
            if (Model.FiatCurrency is not ("BTC" or "SATS"))
            {

#line default
#line hidden
#nullable disable
            // When the fiat radio is picked, the script fetches the BTC_<currency> rate through
            // DashboardUtils.fetchRate. Picking BTC clears the rate, and both cases then redraw.
            WriteLiteral("            <div class=\"btn-group btn-group-sm gap-0 currency-toggle\" role=\"group\">\n                <input type=\"radio\" class=\"btn-check\"");
            // All radios in the toggle share a name scoped by the store id, so they form one
            // exclusive group per widget.
            BeginWriteAttribute("name", " name=\"", 1043, "\"", 1091, 2);
            WriteAttributeValue("", 1050, "BarkWalletBalance-currency-", 1050, 27, true);
#nullable restore
#line 24 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1077, Model.StoreId, 1077, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 1092, "\"", 1142, 2);
            WriteAttributeValue("", 1097, "BarkWalletBalance-currency-BTC-", 1097, 31, true);
#nullable restore
#line 24 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1128, Model.StoreId, 1128, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // BTC starts checked, which matches the script's initial null rate.
            WriteLiteral(" value=\"BTC\" autocomplete=\"off\" checked>\n                <label class=\"btn btn-outline-secondary px-2 py-1\"");
            BeginWriteAttribute("for", " for=\"", 1250, "\"", 1301, 2);
            WriteAttributeValue("", 1256, "BarkWalletBalance-currency-BTC-", 1256, 31, true);
#nullable restore
#line 25 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1287, Model.StoreId, 1287, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">BTC</label>\n                <input type=\"radio\" class=\"btn-check\"");
            BeginWriteAttribute("name", " name=\"", 1368, "\"", 1416, 2);
            WriteAttributeValue("", 1375, "BarkWalletBalance-currency-", 1375, 27, true);
#nullable restore
#line 26 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1402, Model.StoreId, 1402, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The fiat radio's id combines the currency and the store id, and its value is the
            // bare currency code. The script compares that value with defaultCurrency to decide
            // whether to fetch a rate, so both must come from Model.FiatCurrency.
            BeginWriteAttribute("id", " id=\"", 1417, "\"", 1483, 4);
            WriteAttributeValue("", 1422, "BarkWalletBalance-currency-", 1422, 27, true);
#nullable restore
#line 26 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1449, Model.FiatCurrency, 1449, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 1468, "-", 1468, 1, true);
#nullable restore
#line 26 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1469, Model.StoreId, 1469, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 1484, "\"", 1511, 1);
#nullable restore
#line 26 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1492, Model.FiatCurrency, 1492, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" autocomplete=\"off\">\n                <label class=\"btn btn-outline-secondary px-2 py-1\"");
            BeginWriteAttribute("for", " for=\"", 1599, "\"", 1666, 4);
            WriteAttributeValue("", 1605, "BarkWalletBalance-currency-", 1605, 27, true);
#nullable restore
#line 27 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1632, Model.FiatCurrency, 1632, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 1651, "-", 1651, 1, true);
#nullable restore
#line 27 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 1652, Model.StoreId, 1652, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 27 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                                                                                   Write(Model.FiatCurrency);

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\n            </div>\n");
#nullable restore
#line 29 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\n    <header class=\"mb-3\">\n        <div class=\"balance d-flex align-items-baseline gap-1\">\n            <h3 class=\"d-inline-block me-1\" data-balance=\"");
#nullable restore
#line 33 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                                                    // data-balance holds the raw BalanceSat number. Each
                                                    // render parses it and rewrites the heading text, so
                                                    // the attribute must stay a plain number; 150000
                                                    // with no rate is shown as 0.00150000.
                                                    Write(Model.BalanceSat);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-sensitive>");
#nullable restore
#line 33 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                                                                                             Write(balance);

#line default
#line hidden
#nullable disable
            // The period radios share the group name BarkWalletBalancePeriod- plus the store id,
            // and the script selects them by that exact name. Each radio's value (week, month or
            // year) is passed to update and becomes the period segment of the histogram URL.
            WriteLiteral("</h3>\n            <span class=\"text-secondary fw-semibold currency\">BTC in VTXOs</span>\n        </div>\n        <div class=\"btn-group only-for-js mt-1\" role=\"group\" aria-label=\"Period\">\n            <input type=\"radio\" class=\"btn-check\"");
            BeginWriteAttribute("name", " name=\"", 2160, "\"", 2205, 2);
            WriteAttributeValue("", 2167, "BarkWalletBalancePeriod-", 2167, 24, true);
#nullable restore
#line 37 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2191, Model.StoreId, 2191, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 2206, "\"", 2253, 2);
            WriteAttributeValue("", 2211, "BarkWalletBalancePeriodWeek-", 2211, 28, true);
#nullable restore
#line 37 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2239, Model.StoreId, 2239, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Week starts checked, which matches the period built into baseUrl.
            WriteLiteral(" value=\"week\" checked>\n            <label class=\"btn btn-link\"");
            BeginWriteAttribute("for", " for=\"", 2316, "\"", 2364, 2);
            WriteAttributeValue("", 2322, "BarkWalletBalancePeriodWeek-", 2322, 28, true);
#nullable restore
#line 38 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2350, Model.StoreId, 2350, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">1W</label>\n            <input type=\"radio\" class=\"btn-check\"");
            BeginWriteAttribute("name", " name=\"", 2426, "\"", 2471, 2);
            WriteAttributeValue("", 2433, "BarkWalletBalancePeriod-", 2433, 24, true);
#nullable restore
#line 39 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2457, Model.StoreId, 2457, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 2472, "\"", 2520, 2);
            WriteAttributeValue("", 2477, "BarkWalletBalancePeriodMonth-", 2477, 29, true);
#nullable restore
#line 39 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2506, Model.StoreId, 2506, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" value=\"month\">\n            <label class=\"btn btn-link\"");
            BeginWriteAttribute("for", " for=\"", 2576, "\"", 2625, 2);
            WriteAttributeValue("", 2582, "BarkWalletBalancePeriodMonth-", 2582, 29, true);
#nullable restore
#line 40 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2611, Model.StoreId, 2611, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">1M</label>\n            <input type=\"radio\" class=\"btn-check\"");
            BeginWriteAttribute("name", " name=\"", 2687, "\"", 2732, 2);
            WriteAttributeValue("", 2694, "BarkWalletBalancePeriod-", 2694, 24, true);
#nullable restore
#line 41 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2718, Model.StoreId, 2718, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 2733, "\"", 2780, 2);
            WriteAttributeValue("", 2738, "BarkWalletBalancePeriodYear-", 2738, 28, true);
#nullable restore
#line 41 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2766, Model.StoreId, 2766, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" value=\"year\">\n            <label class=\"btn btn-link\"");
            BeginWriteAttribute("for", " for=\"", 2835, "\"", 2883, 2);
            WriteAttributeValue("", 2841, "BarkWalletBalancePeriodYear-", 2841, 28, true);
#nullable restore
#line 42 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
WriteAttributeValue("", 2869, Model.StoreId, 2869, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The chart container has no id of its own; the script targets it as the root id
            // followed by the .ct-chart descendant selector.
            WriteLiteral(">1Y</label>\n        </div>\n    </header>\n    <div class=\"ct-chart\"></div>\n    <p");
            BeginWriteAttribute("class", " class=\"", 2964, "\"", 3047, 4);
            WriteAttributeValue("", 2972, "text-secondary", 2972, 14, true);
            WriteAttributeValue(" ", 2986, "mb-0", 2987, 5, true);
            WriteAttributeValue(" ", 2991, "empty-history", 2992, 14, true);
#nullable restore
#line 46 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
// The empty-history hint gets d-none when the model series has entries. On the client, render
// toggles the same class from the length of the current series.
WriteAttributeValue(" ", 3005, Model.Series.Count > 0 ? "d-none" : "", 3006, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">Balance history will appear after the first snapshot is recorded.</p>\n    ");
            // The inline script element. Its body is written by the delegate below and captured as
            // child content, then processed by the CSPInlineScriptTagHelper added after the
            // delegate.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "973a2b12a1627b69549f4dc531ff1083be42124a5cf69b70704d006afe16a93123169", async() => {
                WriteLiteral("\n        (async () => {\n            const id = ");
#nullable restore
#line 50 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                   // The root id is written through Safe.Json so that it arrives in the script as
                   // a string literal. If getElementById returns null, the script stops at once.
                   Write(Safe.Json("BarkWalletBalance-" + Model.StoreId));

#line default
#line hidden
#nullable disable
                // loadScript appends a script element and resolves on its load event or rejects on
                // its error event. Chartist and its tooltip2 plugin are each fetched only when not
                // already present. The plugin is checked after Chartist is loaded, because the
                // check reads Chartist.plugins.
                WriteLiteral(@";
            const root = document.getElementById(id);
            if (!root) return;

            const loadScript = src => new Promise((resolve, reject) => {
                const script = document.createElement('script');
                script.src = src;
                script.addEventListener('load', resolve, { once: true });
                script.addEventListener('error', reject, { once: true });
                document.head.appendChild(script);
            });

            try {
                if (typeof Chartist === 'undefined')
                    await loadScript(");
#nullable restore
#line 66 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                                // Url.Content resolves the ~/ prefix against the app base path.
                                Write(Safe.Json(Url.Content("~/vendor/chartist/chartist.min.js")));

#line default
#line hidden
#nullable disable
                WriteLiteral(");\n                if (!Chartist.plugins || typeof Chartist.plugins.tooltip2 !== 'function')\n                    await loadScript(");
#nullable restore
#line 68 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                                Write(Safe.Json(Url.Content("~/vendor/chartist/chartist-plugin-tooltip.js")));

#line default
#line hidden
#nullable disable
                // If loading fails, the script logs the error and returns before any render, so no
                // chart is drawn and the server-formatted balance stays in place.
                WriteLiteral(@");
            } catch (e) {
                console.error('Failed to load Ark balance chart dependencies:', e);
                return;
            }

            const storeId = ");
#nullable restore
#line 73 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                       // storeId is used later to select this widget's period radios by their
                       // group name.
                       Write(Safe.Json(Model.StoreId));

#line default
#line hidden
#nullable disable
                WriteLiteral(";\n            const defaultCurrency = ");
#nullable restore
#line 74 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                              // defaultCurrency and divisibility matter only once a rate is set,
                              // when they format fiat amounts through
                              // DashboardUtils.displayDefaultCurrency.
                              Write(Safe.Json(Model.FiatCurrency));

#line default
#line hidden
#nullable disable
                WriteLiteral(";\n            const divisibility = ");
#nullable restore
#line 75 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                            Write(Safe.Json(Model.FiatDivisibility));

#line default
#line hidden
#nullable disable
                WriteLiteral(";\n            const baseUrl = ");
#nullable restore
#line 76 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                        // The URL is built for the period "week". update() swaps the period by replacing
                        // a "/week" path segment that ends the path or precedes the query string.
                        // The period must therefore appear in the path in that position, or every
                        // period fetch would request the week data.
                        Write(Safe.Json(Url.Action("Histogram", "UIBark", new { storeId = Model.StoreId, period = "week", series = BarkBalanceSeries.Ark })));

#line default
#line hidden
#nullable disable
                WriteLiteral(";\n            let data = { series: ");
#nullable restore
#line 77 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                           // The first series and labels come from the model, so the first chart
                           // is drawn without a request. Each label is parsed with new Date when
                           // it is drawn on the x axis.
                           Write(Safe.Json(Model.Series));

#line default
#line hidden
#nullable disable
                WriteLiteral(", labels: ");
#nullable restore
#line 77 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                                                      Write(Safe.Json(Model.Labels));

#line default
#line hidden
#nullable disable
                WriteLiteral(", balance: ");
#nullable restore
#line 77 "/src/BTCPayServer.Plugins.Bark/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml"
                                                                      // update replaces data with the fetched JSON but
                                                                      // keeps balance from this initial object, so a
                                                                      // histogram response needs only series and labels.
                                                                      Write(Safe.Json(balance));

#line default
#line hidden
#nullable disable
                // valueTransform divides by 1e8, so with no rate 150000 becomes 0.00150000 BTC.
                // render rewrites the currency text and the heading, then draws only when the
                // series is non-empty. The y floor is the minimum minus a fifth of the spread,
                // never below 0: min 500 and max 1000 give 400, while min 100 and max 600 give 0.
                // An x label appears every labelEvery points and on the last point: 30 points give
                // ceil(29/5)=6, so labels at indexes 0, 6, 12, 18, 24 and 29. A failed or non-ok
                // fetch leaves the previous chart in place.
                WriteLiteral(@" };
            let rate = null;

            // Values arrive in satoshis; displayDefaultCurrency multiplies by the BTC rate.
            const btcFormatter = new Intl.NumberFormat('en-US', { minimumFractionDigits: 8, maximumFractionDigits: 8, useGrouping: false });
            const valueTransform = value => rate
                ? DashboardUtils.displayDefaultCurrency(value / 1e8, rate, defaultCurrency, divisibility)
                : btcFormatter.format(value / 1e8);
            const labelCount = 6;
            const tooltip = Chartist.plugins.tooltip2({
                template: '<div class=""chartist-tooltip-value"">{{value}}</div><div class=""chartist-tooltip-line""></div>',
                offset: { x: 0, y: -16 },
                valueTransformFunction(value, label) {
                    return `${valueTransform(value)} ${rate ? defaultCurrency : 'BTC'}`;
                }
            });
            const dateFormatter = new Intl.DateTimeFormat('default', { month: 'short', day: 'numeric' });
            const chartOpts = {
                fullWidth: true,
                showArea: true,
                axisY: { showLabel: false, offset: 0 },
                plugins: [tooltip]
            };

            const render = () => {
                let { series, labels, balance } = data;
                const currency = rate ? defaultCurrency : 'BTC';
                root.querySelectorAll('.currency').forEach(c => c.innerText = `${currency} in VTXOs`);
                root.querySelectorAll('[data-balance]').forEach(c => {
                    const value = Number.parseFloat(c.dataset.balance);
                    c.innerText = valueTransform(value);
                });
                root.querySelector('.empty-history')?.classList.toggle('d-none', Boolean(series && series.length));
                if (!series || !series.length) return;

                const min = Math.min(...series);
                const max = Math.max(...series);
                const low = Math.max(min - ((max - min) / 5), 0);
                const pointCount = series.length;
                const labelEvery = Math.max(1, Math.ceil((pointCount - 1) / (labelCount - 1)));
                const renderOpts = Object.assign({}, chartOpts, {
                    low,
                    axisX: {
                        labelInterpolationFnc(date, i) {
                            return i === pointCount - 1 || i % labelEvery === 0
                                ? dateFormatter.format(new Date(date))
                                : null;
                        }
                    }
                });
                new Chartist.Line(`#${id} .ct-chart`, {
                    labels,
                    series: [series]
                }, renderOpts);
            };

            const update = async period => {
                try {
                    const response = await fetch(baseUrl.replace(/\/week(?=\?|$)/i, `/${period}`));
                    if (response.ok) {
                        const json = await response.json();
                        data = { ...json, balance: data.balance };
                        render();
                    }
                } catch (e) {
                    console.error('Failed to fetch Ark balance histogram:', e);
                }
            };

            root.querySelectorAll(`[name=""BarkWalletBalancePeriod-${storeId}""]`).forEach(input => {
                input.addEventListener('change', event => update(event.target.value));
            });
            root.querySelectorAll('.currency-toggle input').forEach(input => {
                input.addEventListener('change', async event => {
                    rate = event.target.value === defaultCurrency
                        ? await DashboardUtils.fetchRate(`BTC_${defaultCurrency}`)
                        : null;
                    render();
                });
            });

            render();
        })();
    ");
            }
            );
            // CSPInlineScriptTagHelper processes the captured script element. As with the links,
            // the body is rendered into Output only if the helper left the content unmodified.
            __BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper = CreateTagHelper<global::BTCPayServer.Abstractions.TagHelpers.CSPInlineScriptTagHelper>();
            __tagHelperExecutionContext.Add(__BTCPayServer_Abstractions_TagHelpers_CSPInlineScriptTagHelper);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End closes the script's scope and restores the outer context before the closing
            // markup.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Closes the root div whose id the script looks up.
            WriteLiteral("\n</div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The page activator sets these properties before ExecuteAsync runs; Safe and Url are read
        /// while the script is written.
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
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<global::BTCPayServer.Plugins.Bark.ViewModels.BarkBalanceDashboardWidgetViewModel> Html { get; private set; } = default!;
        #nullable restore
    }
}
#pragma warning restore 1591
