/*
 * Renders a table of transactions from the view model. It first writes a style block and a header
 * row with six labelled columns, one rate column per entry in RateCurrencies and a trailing column
 * for the details button. The body is either one empty-state row or one row per transaction. After
 * the table it writes one detail modal per transaction through a partial view. Each row, its "+N"
 * button and its details button refer to a modal through the selector "#bark-tx-modal-" plus the
 * transaction's DialogKey. Nested tag helpers share one execution context that the scope manager
 * saves on Begin and restores on End, so the Begin and End calls must stay paired and in order.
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
    using global::Microsoft.AspNetCore.Mvc.TagHelpers;
    #nullable restore
    #line 1 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 2 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer.Abstractions.TagHelpers;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 3 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using Microsoft.AspNetCore.Html;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 4 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using Microsoft.Extensions.Localization;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 5 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 6 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer.Client;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 7 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer.Data;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 8 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer.Models;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 9 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer.Plugins.Bark.ViewModels;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 10 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer.Abstractions.Services;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 11 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
    using BTCPayServer.Abstractions.Constants;

#line default
#line hidden
    #nullable disable
    // Registers the page under the view path it renders for. The page is typed on
    // BarkTransactionsTableViewModel, and the output depends on its Transactions, RateCurrencies,
    // TableClass, TableId and EmptyMessage.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Bark/_BarkTransactionsTable.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Views_Shared_Bark__BarkTransactionsTable : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<BTCPayServer.Plugins.Bark.ViewModels.BarkTransactionsTableViewModel>
    {
        #pragma warning disable 0169
        /// <summary>
        /// Holds the truncate-center helper created most recently. It is replaced for each row that
        /// has at least one txid, so it only stays valid between that row's Begin and End calls.
        /// </summary>
        private __Generated__TruncateCenterViewComponentTagHelper __TruncateCenterViewComponentTagHelper;
        /// <summary>
        /// Reused for every info icon, both inside label links and in the details buttons. Each use
        /// assigns a fresh instance before setting its symbol.
        /// </summary>
        private __Generated__IconViewComponentTagHelper __IconViewComponentTagHelper;
        /// <summary>
        /// Holds the context of the tag helper being rendered. Begin pushes a new context and End
        /// returns the enclosing one, so nested helpers never overwrite their parent's output.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Receives the text captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute. The value is then copied into the matching helper property.
        /// </summary>
        private global::System.String __tagHelperStringValueBuffer;
        /// <summary>
        /// Starts out null and is only filled by the getter below, so the scope manager is created
        /// only when the first tag helper on the page is rendered.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Creates the manager at most once per page instance. All later Begin/End pairs
                // then share one stack of writing scopes tied to this page's
                // StartTagHelperWritingScope and EndTagHelperWritingScope.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// One field serves both badge partials, the status badge and the source badge. It is
        /// reassigned before each use, so only the partial being rendered at that moment is held
        /// here.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning restore 0169
        /// <summary>
        /// Writes the whole fragment in document order: styles, table head, body rows (or the
        /// empty-state row), and then the modals. Rows and modals both enumerate Model.Transactions
        /// in the same order, so row N and modal N belong to the same transaction.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // These styles use class names prefixed with bark-, so they only affect elements this
            // table or related markup opts into. The outline badge sizes its inline SVG to 1rem
            // and keeps it from shrinking inside the flex row.
            WriteLiteral(@"
<style>
    .bark-badge-outline {
        display: inline-flex;
        align-items: center;
        gap: var(--btcpay-space-xs);
        background: transparent;
        border: 1px solid var(--btcpay-neutral-300);
        color: var(--btcpay-body-text);
        font-weight: var(--btcpay-font-weight-normal);
    }

    .bark-badge-outline svg {
        width: 1rem;
        height: 1rem;
        flex-shrink: 0;
    }

    .bark-spin {
        animation: bark-spin 1s linear infinite;
    }

    ");
            // The bark-spin keyframes turn an element one full rotation per second for the
            // .bark-spin class. The pointer-cursor rule only matches rows with data-bark-tx-modal
            // inside a table whose data-testid matches the one written below, so renaming that
            // test id also changes this selector.
            WriteLiteral(@"@keyframes bark-spin {
        to { transform: rotate(360deg); }
    }

    [data-testid=""bark-transactions-table""] tbody tr[data-bark-tx-modal] {
        cursor: pointer;
    }

    .bark-tx-counterparty {
        min-width: 0;
    }

    .bark-tx-details-btn {
        color: var(--btcpay-body-text-muted);
        line-height: 0;
    }

    /* Bootstrap draws .btn focus as a box-shadow, which core's "".widget .btn-link"" kills with
       !important, so the dashboard widget would leave these buttons' focus invisible. Outline instead. */
    .bark-tx-details-btn:focus-visible,
    .bark-tx-more:focus-visible {
        outline: 2px solid var(--btcpay-body-link-accent);
        outline-offset: 2px;
        border-radius: var(--btcpay-border-radius-sm);
    }

    .bark-tx-details-btn svg {
        width: 1rem;
        height: 1rem;
    }
</style>

<table");
            // Builds the class attribute from the fixed "table table-hover" plus Model.TableClass.
            // When TableClass is null, Razor skips that part and the class stays "table
            // table-hover".
            BeginWriteAttribute("class", " class=\"", 1445, "\"", 1488, 3);
            WriteAttributeValue("", 1453, "table", 1453, 5, true);
            WriteAttributeValue(" ", 1458, "table-hover", 1459, 12, true);
#nullable restore
#line 37 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
// Lets each caller add its own classes to the table, while the two Bootstrap classes stay in
// place.
WriteAttributeValue(" ", 1470, Model.TableClass, 1471, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The id attribute has a single dynamic part. If TableId is null, Razor leaves the id
            // attribute out entirely instead of writing an empty one.
            BeginWriteAttribute("id", " id=\"", 1489, "\"", 1508, 1);
#nullable restore
#line 37 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
WriteAttributeValue("", 1494, Model.TableId, 1494, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The header has six labelled columns. Together with the empty trailing header written
            // after the rate columns, that gives seven fixed columns, which is where the 7 in the
            // empty-state colspan comes from.
            WriteLiteral(" data-testid=\"bark-transactions-table\">\n    <thead>\n    <tr>\n        <th class=\"w-125px\">Date</th>\n");
            // The Transaction header is hidden below the xxl breakpoint. The matching body cell
            // carries the same d-none d-xxl-table-cell classes, so header and cells hide together.
            WriteLiteral("        <th class=\"d-none d-xxl-table-cell\">Transaction</th>\n        <th style=\"min-width:125px\">Label</th>\n        <th>Status</th>\n        <th>Payment type</th>\n        <th class=\"text-end\">Amount</th>\n");
#nullable restore
#line 59 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
        // Adds one rate header per currency, in the order of RateCurrencies. The body cells
        // further down loop over the same list, so the headers and the cells stay aligned.
        foreach(var currency in Model.RateCurrencies)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <th class=\"text-end text-nowrap\">Rate (");
#nullable restore
#line 61 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                          // Write HTML-encodes the currency code before it goes
                                          // into the header text.
                                          Write(currency);

#line default
#line hidden
#nullable disable
            WriteLiteral(")</th>\n");
#nullable restore
#line 62 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
        }

#line default
#line hidden
#nullable disable
            // The empty header sits above the details-button cell that ends every transaction row.
            WriteLiteral("        <th></th>\n    </tr>\n    </thead>\n    <tbody>\n");
#nullable restore
#line 66 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
     // With no transactions the body gets at most one row. The modal loop after the table then
     // writes nothing, because it walks the same empty list.
     if (Model.Transactions.Count == 0)
    {
        // When EmptyMessage is null, the body stays completely empty and no placeholder row is
        // written.
        if (Model.EmptyMessage != null)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <tr>\n                <td");
            BeginWriteAttribute("colspan", " colspan=\"", 2449, "\"", 2492, 1);
#nullable restore
#line 70 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
// The placeholder cell spans every column. For example, with RateCurrencies ["USD","EUR"] the
// colspan is 7 + 2 = 9, which matches the header's cell count.
WriteAttributeValue("", 2459, 7 + Model.RateCurrencies.Count, 2459, 33, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"text-center text-muted py-4\">");
#nullable restore
#line 70 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                     // The message goes through Write, so it is
                                                                                                     // HTML-encoded and any markup in it shows up as
                                                                                                     // text.
                                                                                                     Write(Model.EmptyMessage);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n            </tr>\n");
#nullable restore
#line 71 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
        }
    }
    else
    {
        // Each transaction produces exactly one row. The row's data attributes carry the text used
        // for filtering and search, and its cells carry what the user sees.
        foreach (var tx in Model.Transactions)
        {
            // Includes the Payment hash so it is matched by the search.
            var txTxids = tx.PaymentHash == null ? tx.Txids : tx.Txids.Append(tx.PaymentHash);
            // Append and Prepend build new sequences and leave tx.Txids unchanged. The display
            // text of the source comes first, then every txid, then the payment hash if there is
            // one. For example, a SourceDisplay of "Invoice 42", Txids [a, b] and PaymentHash h
            // give "Invoice 42 a b h".
            var invoiceRef = string.Join(' ', txTxids.Prepend(tx.SourceDisplay));
            // Puts the tag texts in front of invoiceRef. For example, tags "rent" and "vip" with
            // the invoiceRef above give "rent vip Invoice 42 a b h". Tags and Txids must both be
            // non-null for these enumerations to run.
            var searchLabel = string.Join(' ', tx.Tags.Select(tag => tag.Text).Append(invoiceRef));

#line default
#line hidden
#nullable disable
            // The type display text goes into the attribute exactly as the model provides it, only
            // HTML-encoded by Write.
            WriteLiteral("            <tr data-tx-type=\"");
#nullable restore
#line 80 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                         Write(tx.TypeDisplay);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-tx-status=\"");
#nullable restore
#line 80 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                         // Lowercases the status with invariant culture, so
                                                         // the attribute value does not change with the
                                                         // server's culture. For example, "Settled" becomes
                                                         // "settled".
                                                         Write(tx.Status.ToLowerInvariant());

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-tx-label=\"");
#nullable restore
#line 80 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                       // Holds the full search text, tags included.
                                                                                       Write(searchLabel);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-tx-label-base=\"");
#nullable restore
#line 80 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                                     // Holds the same text without the tag names, so it
                                                                                                                     // differs from data-tx-label only by the leading tag
                                                                                                                     // texts.
                                                                                                                     Write(invoiceRef);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"\n                data-tx-amount=\"");
#nullable restore
#line 81 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                          // The amount is written preformatted, as the model supplies it. The same
                          // AmountFormatted value reappears in the amount cell and in both
                          // aria-labels.
                          Write(tx.AmountFormatted);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-bark-tx-modal=\"#bark-tx-modal-");
#nullable restore
#line 81 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                      // The row, the "+N" button and the details button
                                                                                                      // all point at this one selector. DialogKey
                                                                                                      // therefore has to be unique per row, or a selector
                                                                                                      // would match more than one modal.
                                                                                                      Write(tx.DialogKey);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\n                <td class=\"align-middle text-muted\">");
#nullable restore
#line 82 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                               // The date is written as text, so its format comes
                                               // entirely from the model.
                                               Write(tx.Date);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n                <td class=\"align-middle text-nowrap d-none d-xxl-table-cell\">\n");
#nullable restore
#line 84 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                    // A row shows its first txid, shortened in the middle. A row with no txids
                    // gets an em dash instead.
                    if (tx.Txids.Count > 0)
                    {
                        WriteLiteral("                        ");
                        // Opens a scope for the self-closing vc:truncate-center element. Its body
                        // delegate is empty because the element has no content.
                        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:truncate-center", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "910793a71cd2dd82c542284bf490fddbe48b7cb7afc459dd91b08783053d52a213073", async() => {
                        }
                        );
                        // Creates a new helper instance for each row, so no values set for one row
                        // carry over into the next.
                        __TruncateCenterViewComponentTagHelper = CreateTagHelper<__Generated__TruncateCenterViewComponentTagHelper>();
                        __tagHelperExecutionContext.Add(__TruncateCenterViewComponentTagHelper);
                        // Captures Txids[0] as the helper's text value. Indexing is only reached
                        // when Count is above zero.
                        BeginWriteTagHelperAttribute();
#nullable restore
#line 86 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                        WriteLiteral(tx.Txids[0]);

#line default
#line hidden
#nullable disable
                        __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                        __TruncateCenterViewComponentTagHelper.text = __tagHelperStringValueBuffer;
                        __tagHelperExecutionContext.AddTagHelperAttribute("text", __TruncateCenterViewComponentTagHelper.text, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                        BeginWriteTagHelperAttribute();
                        // Passes a fixed class name to the helper. Every row's first txid
                        // therefore gets the same class.
                        WriteLiteral("truncate-center-id");
                        __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                        __TruncateCenterViewComponentTagHelper.classes = __tagHelperStringValueBuffer;
                        __tagHelperExecutionContext.AddTagHelperAttribute("classes", __TruncateCenterViewComponentTagHelper.classes, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                        // Runs the helper, which calls the view component and puts its HTML into
                        // the output.
                        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                        // ProcessAsync has already set the content. The fallback that renders the
                        // element's (empty) body only runs if a helper left the content untouched.
                        if (!__tagHelperExecutionContext.Output.IsContentModified)
                        {
                            await __tagHelperExecutionContext.SetOutputContentAsync();
                        }
                        Write(__tagHelperExecutionContext.Output);
                        // End closes this scope and returns the enclosing context. Without it, the
                        // next Begin would nest under the txid helper.
                        __tagHelperExecutionContext = __tagHelperScopeManager.End();
                        WriteLiteral("\n");
#nullable restore
#line 87 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                        // The "+N" button only appears when a row has two or more txids. With
                        // exactly one txid, only the shortened id is shown.
                        if (tx.Txids.Count > 1)
                        {

#line default
#line hidden
#nullable disable
                            WriteLiteral("                            <button type=\"button\" class=\"btn btn-link p-0 ms-1 bark-tx-more\"\n                                    data-bark-tx-details=\"#bark-tx-modal-");
#nullable restore
#line 89 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                           Write(tx.DialogKey);

#line default
#line hidden
#nullable disable
                            WriteLiteral("\"");
                            // Builds a spoken label such as "All 3 transactions, <date>, <amount>"
                            // from the txid count, the date and the formatted amount.
                            BeginWriteAttribute("aria-label", "\n                                    aria-label=\"", 3946, "\"", 4058, 6);
                            WriteAttributeValue("", 3995, "All", 3995, 3, true);
                            WriteAttributeValue(" ", 3998, 
#nullable restore
#line 90 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                     tx.Txids.Count

#line default
#line hidden
#nullable disable
                            , 3999, 15, false);
                            WriteAttributeValue(" ", 4014, "transactions,", 4015, 14, true);
                            WriteAttributeValue(" ", 4028, 
#nullable restore
#line 90 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                                  tx.Date

#line default
#line hidden
#nullable disable
                            , 4029, 8, false);
                            WriteAttributeValue("", 4037, ",", 4037, 1, true);
                            WriteAttributeValue(" ", 4038, 
#nullable restore
#line 90 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                                                 tx.AmountFormatted

#line default
#line hidden
#nullable disable
                            , 4039, 19, false);
                            EndWriteAttribute();
                            WriteLiteral(">+");
#nullable restore
#line 90 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                                                                                                             // Shows how many txids the shortened first id leaves
                                                                                                                                                                                             // out. For example, 3 txids render "+2".
                                                                                                                                                                                             Write(tx.Txids.Count - 1);

#line default
#line hidden
#nullable disable
                            WriteLiteral("</button>\n");
#nullable restore
#line 91 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                        }
                    }
                    else
                    {

#line default
#line hidden
#nullable disable
                        // This placeholder keeps the Transaction column from looking blank when a
                        // row has no txids.
                        WriteLiteral("                        <span class=\"text-muted\">—</span>\n");
#nullable restore
#line 95 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                </td>
                <td class=""align-middle"">
                    <div class=""d-flex flex-wrap gap-2 align-items-center"" data-bark-tx-labels>
");
#nullable restore
#line 99 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                        // Each tag becomes its own label chip. A transaction with no tags leaves
                        // the flex container empty.
                        foreach (var tag in tx.Tags)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <div class=\"transaction-label\"");
            // Passes the tag's colours to CSS through custom properties, for example
            // "--label-bg:#abc;--label-fg:#fff". The stylesheet that reads them decides how they
            // are applied.
            BeginWriteAttribute("style", " style=\"", 4565, "\"", 4620, 4);
            WriteAttributeValue("", 4573, "--label-bg:", 4573, 11, true);
#nullable restore
#line 100 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
WriteAttributeValue("", 4584, tag.Color, 4584, 10, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 4594, ";--label-fg:", 4594, 12, true);
#nullable restore
#line 100 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
WriteAttributeValue("", 4606, tag.TextColor, 4606, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-bark-label-kind=\"");
#nullable restore
#line 100 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                                         // Marks each chip as "user" or "provenance"
                                                                                                                         // depending on IsUserLabel, so styling or scripts
                                                                                                                         // can tell the two kinds apart.
                                                                                                                         Write(tag.IsUserLabel ? "user" : "provenance");

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\n                                <span>");
#nullable restore
#line 101 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                 Write(tag.Text);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n");
#nullable restore
#line 102 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                // An info link is only added when Link has content. A null or
                                // empty Link leaves the chip as plain text.
                                if (!string.IsNullOrEmpty(tag.Link))
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <a class=\"transaction-label-info transaction-details-icon\"");
            BeginWriteAttribute("href", " href=\"", 4942, "\"", 4958, 1);
#nullable restore
#line 103 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
WriteAttributeValue("", 4949, tag.Link, 4949, 9, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The link opens in a new tab and sends no referrer. The rel value also keeps the new
            // page from reaching this one through window.opener.
            WriteLiteral("\n                                       target=\"_blank\" rel=\"noreferrer noopener\"");
            BeginWriteAttribute("title", " title=\"", 5040, "\"", 5060, 1);
#nullable restore
#line 104 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
// Tooltip becomes the title, which the data-bs-toggle attribute below hands to Bootstrap's tooltip
// with the given custom class.
WriteAttributeValue("", 5048, tag.Tooltip, 5048, 12, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-bs-html=\"true\"\n                                       data-bs-toggle=\"tooltip\" data-bs-custom-class=\"transaction-label-tooltip\">\n                                        ");
                                        // Writes an info icon inside the label link through the
                                        // same scope Begin/End pairing as the other helpers.
                                        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:icon", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "910793a71cd2dd82c542284bf490fddbe48b7cb7afc459dd91b08783053d52a221298", async() => {
                                        }
                                        );
                                        __IconViewComponentTagHelper = CreateTagHelper<__Generated__IconViewComponentTagHelper>();
                                        __tagHelperExecutionContext.Add(__IconViewComponentTagHelper);
                                        BeginWriteTagHelperAttribute();
                                        WriteLiteral("info");
                                        __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                                        __IconViewComponentTagHelper.symbol = __tagHelperStringValueBuffer;
                                        __tagHelperExecutionContext.AddTagHelperAttribute("symbol", __IconViewComponentTagHelper.symbol, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                                        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                                        if (!__tagHelperExecutionContext.Output.IsContentModified)
                                        {
                                            await __tagHelperExecutionContext.SetOutputContentAsync();
                                        }
                                        Write(__tagHelperExecutionContext.Output);
                                        __tagHelperExecutionContext = __tagHelperScopeManager.End();
                                        WriteLiteral("\n                                    </a>\n");
#nullable restore
#line 108 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </div>\n");
#nullable restore
#line 110 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                        }

#line default
#line hidden
#nullable disable
            // Closes the labels cell and opens the status cell.
            WriteLiteral("                    </div>\n                </td>\n                <td class=\"align-middle\">\n                    ");
            // The status cell is filled by a partial view. The partial's name comes from the
            // static attribute __tagHelperAttribute_0, and its model is set below.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "910793a71cd2dd82c542284bf490fddbe48b7cb7afc459dd91b08783053d52a223328", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // The name is read from the shared static attribute, so every row renders the same
            // status partial.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
#nullable restore
#line 115 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
// The partial receives only the status value, not the whole transaction.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model = tx.Status;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("model", __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n                </td>\n                <td class=\"align-middle\">\n                    ");
            // The payment-type cell uses the same partial helper with __tagHelperAttribute_1 and
            // the transaction's Source as the model.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "910793a71cd2dd82c542284bf490fddbe48b7cb7afc459dd91b08783053d52a225040", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
#nullable restore
#line 119 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
// Like the status badge, the source partial receives only tx.Source.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model = tx.Source;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("model", __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // data-sensitive marks the amount span so other markup or scripts can single it out.
            WriteLiteral("\n                </td>\n                <td class=\"align-middle text-end text-nowrap\">\n                    <span data-sensitive");
            BeginWriteAttribute("class", " class=\"", 5836, "\"", 5897, 2);
            WriteAttributeValue("", 5844, "fw-semibold", 5844, 11, true);
#nullable restore
#line 123 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
// Only a strictly positive AmountSat adds text-success. A zero or negative amount keeps just
// fw-semibold.
WriteAttributeValue(" ", 5855, tx.AmountSat > 0 ? "text-success" : "", 5856, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 123 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                                                                            Write(tx.AmountFormatted);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n                </td>\n");
#nullable restore
#line 125 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                    // Writes one cell per rate currency, in header order. A transaction with no
                    // rate for a currency still gets a cell, so the columns stay aligned.
                    foreach (var currency in Model.RateCurrencies)
                    {
                        // FirstOrDefault takes the first rate whose Currency matches exactly. Any
                        // later duplicates for the same currency are ignored.
                        var rate = tx.Rates.FirstOrDefault(r => r.Currency == currency);

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <td class=\"align-middle text-end text-nowrap\">");
#nullable restore
#line 128 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                             // When no rate matches, rate is null and nothing is
                                                             // written, which leaves the cell empty.
                                                             Write(rate?.Rate);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\n");
#nullable restore
#line 129 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                    }

#line default
#line hidden
#nullable disable
            // The last cell holds the details button that the trailing empty header sits above.
            WriteLiteral("                <td class=\"align-middle text-end\">\n");
            // The button targets the same modal selector as the row itself.
            WriteLiteral("                    <button type=\"button\" class=\"btn btn-link p-0 align-middle bark-tx-details-btn\"\n                            data-bark-tx-details=\"#bark-tx-modal-");
#nullable restore
#line 132 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                       Write(tx.DialogKey);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"");
            // Builds a spoken label such as "Transaction details, <date>, <amount>", since the
            // button shows only an icon.
            BeginWriteAttribute("aria-label", "\n                            aria-label=\"", 6533, "\"", 6624, 5);
            WriteAttributeValue("", 6574, "Transaction", 6574, 11, true);
            WriteAttributeValue(" ", 6585, "details,", 6586, 9, true);
            WriteAttributeValue(" ", 6594, 
#nullable restore
#line 133 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                 tx.Date

#line default
#line hidden
#nullable disable
            , 6595, 8, false);
            WriteAttributeValue("", 6603, ",", 6603, 1, true);
            WriteAttributeValue(" ", 6604, 
#nullable restore
#line 133 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
                                                                                              tx.AmountFormatted

#line default
#line hidden
#nullable disable
            , 6605, 19, false);
            EndWriteAttribute();
            WriteLiteral(">\n                        ");
            // The details button's icon is rendered with the same scope Begin/End pairing used for
            // the label links.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("vc:icon", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "910793a71cd2dd82c542284bf490fddbe48b7cb7afc459dd91b08783053d52a229935", async() => {
            }
            );
            __IconViewComponentTagHelper = CreateTagHelper<__Generated__IconViewComponentTagHelper>();
            __tagHelperExecutionContext.Add(__IconViewComponentTagHelper);
            BeginWriteTagHelperAttribute();
            WriteLiteral("info");
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __IconViewComponentTagHelper.symbol = __tagHelperStringValueBuffer;
            __tagHelperExecutionContext.AddTagHelperAttribute("symbol", __IconViewComponentTagHelper.symbol, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Closes the details cell and the row, so each transaction ends with exactly one
            // closing tr.
            WriteLiteral("\n                    </button>\n                </td>\n            </tr>\n");
#nullable restore
#line 139 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
        }
    }

#line default
#line hidden
#nullable disable
            // The table ends here. The modals written next sit outside it, after the closing table
            // tag.
            WriteLiteral("    </tbody>\n</table>\n");
#nullable restore
#line 143 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
 // Walks Model.Transactions a second time, in row order, so there is one modal per row. With an
 // empty list, no modal is written.
 foreach (var tx in Model.Transactions)
{
#line 145 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
// Each modal is rendered with the whole transaction as its model. The await finishes one modal
// before the next begins, so the output order matches the row order.
Write(await Html.PartialAsync("Bark/_BarkTransactionDetailModal", tx));
#line 146 "C:\Users\dev\repos\btcpayserver-plugin-bark\plugin\Views\Shared\Bark\_BarkTransactionsTable.cshtml"
}

#line default
#line hidden
#nullable disable
        }
        /// <summary>
        /// Properties marked RazorInject are filled by the view activator before ExecuteAsync runs.
        /// Html is the one the modal loop calls.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<BTCPayServer.Plugins.Bark.ViewModels.BarkTransactionsTableViewModel> Html { get; private set; }
        /// <summary>
        /// One runner per page instance runs every tag helper on the page, one after another.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Kept static and readonly because the partial name never varies. The same attribute
        /// object is reused for every row and every render.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Bark/_BarkStatusBadge", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Names the source-badge partial used by the payment-type cell. It is shared across all
        /// instances, just like the status-badge attribute.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Bark/_BarkSourceBadge", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Maps the vc:truncate-center element to a call of the "TruncateCenter" view component.
        /// Element attributes are bound to the properties below.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:truncate-center")]
        public class __Generated__TruncateCenterViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            /// <summary>
            /// The view component helper arrives through the constructor, so CreateTagHelper must
            /// be able to resolve IViewComponentHelper.
            /// </summary>
            public __Generated__TruncateCenterViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                this.__helper = helper;
            }
            /// <summary>
            /// ViewContext is set by the framework, not from markup. The helper needs it before the
            /// view component is invoked.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// These properties take the markup attribute values that are passed on as view
            /// component arguments. This page sets only text and classes.
            /// </summary>
            public string text{ get; set; }
            public string link{ get; set; }
            public string classes{ get; set; }
            public int padding{ get; set; }
            public bool copy{ get; set; }
            public bool elastic{ get; set; }
            public bool isVue{ get; set; }
            public string id{ get; set; }
            /// <summary>
            /// Gives the helper the current ViewContext, invokes "TruncateCenter" with the
            /// arguments that are present, and replaces the element's content with the result.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var content = await __helper.InvokeAsync("TruncateCenter", ProcessInvokeAsyncArgs(__context));
                // Setting TagName to null drops the vc:truncate-center wrapper, so only the
                // component's own HTML reaches the page.
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            /// <summary>
            /// Adds an argument only for attributes that actually appear on the element. Missing
            /// ones are left out entirely, so they are not passed as empty strings, zero or false.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, Object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new global::System.Collections.Generic.Dictionary<string, Object>();
                if (__context.AllAttributes.ContainsName("text"))
                    __args["text"] = text;
                if (__context.AllAttributes.ContainsName("link"))
                    __args["link"] = link;
                if (__context.AllAttributes.ContainsName("classes"))
                    __args["classes"] = classes;
                if (__context.AllAttributes.ContainsName("padding"))
                    __args["padding"] = padding;
                if (__context.AllAttributes.ContainsName("copy"))
                    __args["copy"] = copy;
                if (__context.AllAttributes.ContainsName("elastic"))
                    __args["elastic"] = elastic;
                // The markup name is the kebab-case "is-vue", while the argument key is "isVue".
                // Both must change together.
                if (__context.AllAttributes.ContainsName("is-vue"))
                    __args["isVue"] = isVue;
                if (__context.AllAttributes.ContainsName("id"))
                    __args["id"] = id;
                return __args;
            }
        }
        /// <summary>
        /// Maps the vc:icon element to the "Icon" view component, in the same way as the
        /// truncate-center helper.
        /// </summary>
        [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlTargetElementAttribute("vc:icon")]
        public class __Generated__IconViewComponentTagHelper : global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelper
        {
            private readonly global::Microsoft.AspNetCore.Mvc.IViewComponentHelper __helper;
            /// <summary>
            /// Receives IViewComponentHelper from the service container when CreateTagHelper builds
            /// the instance.
            /// </summary>
            public __Generated__IconViewComponentTagHelper(global::Microsoft.AspNetCore.Mvc.IViewComponentHelper helper)
            {
                this.__helper = helper;
            }
            /// <summary>
            /// Filled from the current view before processing. It is never bound from an element
            /// attribute.
            /// </summary>
            [global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeNotBoundAttribute]
            [global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewContextAttribute]
            public global::Microsoft.AspNetCore.Mvc.Rendering.ViewContext ViewContext { get; set; }
            /// <summary>
            /// The symbol names the icon to render. Every use on this page passes "info".
            /// </summary>
            public string symbol{ get; set; }
            public string cssClass{ get; set; }
            /// <summary>
            /// Invokes "Icon" with the arguments that are present, then drops the vc:icon wrapper
            /// so only the icon markup is written.
            /// </summary>
            public async override global::System.Threading.Tasks.Task ProcessAsync(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context, global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperOutput __output)
            {
                (__helper as global::Microsoft.AspNetCore.Mvc.ViewFeatures.IViewContextAware)?.Contextualize(ViewContext);
                var content = await __helper.InvokeAsync("Icon", ProcessInvokeAsyncArgs(__context));
                __output.TagName = null;
                __output.Content.SetHtmlContent(content);
            }

            /// <summary>
            /// Only passes symbol and cssClass when their attributes appear on the element. This
            /// page never sets css-class, so the component's own default applies.
            /// </summary>
            private global::System.Collections.Generic.Dictionary<string, Object> ProcessInvokeAsyncArgs(global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContext __context)
            {
                var __args = new global::System.Collections.Generic.Dictionary<string, Object>();
                if (__context.AllAttributes.ContainsName("symbol"))
                    __args["symbol"] = symbol;
                // The markup attribute is "css-class", while the argument key is "cssClass".
                if (__context.AllAttributes.ContainsName("css-class"))
                    __args["cssClass"] = cssClass;
                return __args;
            }
        }
    }
}
#pragma warning restore 1591
