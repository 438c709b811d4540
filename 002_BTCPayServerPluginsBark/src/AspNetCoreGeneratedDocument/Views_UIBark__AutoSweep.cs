/*
 * Renders the Razor partial for the auto-sweep card and writes its browser script, with the page's
 * texts placed inside it. In the browser, the script fetches a status object from the URLs in the
 * #auto-sweep element's data attributes and draws the card from it. After the first load it polls
 * every 30 seconds, but only while the tab is visible and neither modal is open. Buttons on the
 * card open a three-step editor (destination, threshold and fees, then review and save) or a
 * sweep-now dialog that gets a quote before it sends. Each change is posted to the server, and the
 * status is then reloaded to redraw the card.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    #line hidden
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #nullable restore
using BTCPayServer.Plugins.Bark.ViewModels;

#line default
#line hidden
#nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/UIBark/_AutoSweep.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed partial class Views_UIBark__AutoSweep : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<BarkSettingsViewModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the script as three pieces in a fixed order. The first literal stops right after
        /// "const T = ", the serialized text map comes next, and the last literal closes that
        /// statement and holds the rest of the script. Moving or dropping the middle write leaves
        /// the script without valid syntax. The map must hold every name the script reads as
        /// T.something. esc turns a missing name into an empty string, but fmt calls replace on its
        /// template and throws on undefined.
        /// </summary>
        private void WriteScript(global::System.Collections.Generic.Dictionary<string, string> text)
        {
            // The handler does nothing on a page without the #auto-sweep element. Queries through
            // $ and $$ default to that element, so other parts of the page with the same data
            // attributes are left alone. root.dataset supplies every endpoint (statusUrl,
            // stateUrl, optionsUrl, validateUrl, saveUrl, quoteUrl, sweepUrl) and the optional
            // txLink pattern, whose {0} is replaced by an encoded transaction id. The two modals
            // are looked up on the whole document, and the poll later checks their show class.
            WriteLiteral("\ndocument.addEventListener(\'DOMContentLoaded\', () => {\n    const root = document.g" +
                "etElementById(\'auto-sweep\');\n    if (!root) return;\n    const $ = (sel, el = root) =" +
                "> el.querySelector(sel);\n    const $$ = (sel, el = root) => [...el.querySelectorAll" +
                "(sel)];\n    const urls = root.dataset;\n    const card = $(\'[data-sweep-card]\');\n  " +
                "  const pill = $(\'[data-sweep-pill]\');\n    const flash = $(\'[data-sweep-flash]\');\n " +
                "   const stale = $(\'[data-sweep-stale]\');\n    const editorEl = document.getElementByI" +
                "d(\'AutoSweepEditor\');\n    const nowEl = document.getElementById(\'AutoSweepNowModal\')" +
                ";\n    const editorModal = bootstrap.Modal.getOrCreateInstance(editorEl);\n    const n" +
                "owModal = bootstrap.Modal.getOrCreateInstance(nowEl);\n    const nf = new Intl.NumberF" +
                "ormat();\n    const T = ");
            // The text map's output becomes the object literal bound to T. Its keys become
            // property names, so each key must match the name the script reads exactly, case
            // included. The semicolon that ends the statement is the first character of the next
            // literal.
            Write(Safe.Json(text));
            // Every request goes through api, which returns { ok, status, data } and never throws.
            // load, openEditor and validateDestination each raise a counter and drop any answer
            // whose number is no longer current. lastJson is cleared after every change, so the
            // next load redraws even an unchanged status. The amount floor in feeWarnings is the
            // fixed fee divided by the room under the limit. For example, with base 0,
            // fixedAdditionalVb 100 and 2000 sat/kvB, the fixed fee is ceil(143*2000/1000) = 286
            // sats. A 100 bps limit and a 5000 ppm band leave 5000 ppm, so the floor is
            // ceil(286*1e6/5000) = 57,200 sats.
            WriteLiteral(@";
    let status = null;
    let timer = null;

    // ---------------------------------------------------------- helpers
    const esc = s => String(s ?? '').replace(/[&<>""']/g, c => ({ '&': '&amp;', '<': '&lt;', '>': '&gt;', '""': '&quot;', ""'"": '&#39;' }[c]));
    // Fills a text's {0}, {1}... in order. fmtHtml escapes the text first, so its arguments can be markup.
    const fmt = (template, ...args) => template.replace(/\{(\d+)\}/g, (m, i) => i in args ? String(args[i]) : m);
    const fmtHtml = (template, ...html) => fmt(esc(template), ...html);
    const sats = n => fmt(T.sats, nf.format(Math.round(n || 0)));
    const icon = name => root.querySelector(`template[data-icon=""${name}""]`)?.innerHTML ?? '';
    const bpsPct = bps => `${bps / 100}%`;
    const pct = (num, den) => den > 0 ? `${(num * 100 / den).toLocaleString(undefined, { minimumFractionDigits: 2, maximumFractionDigits: 2 })}%` : '–';
    const token = () => document.querySelector('input[name=""__RequestVerificationToken""]')?.value || '';
    const short = a => a && a.length > 16 ? `${a.slice(0, 8)}…${a.slice(-6)}` : (a || '');
    const days = n => fmt(n === 1 ? T.oneDay : T.days, n);
    const hours = n => fmt(n === 1 ? T.oneHour : T.hours, n);
    const aboutHours = n => fmt(n === 1 ? T.aboutOneHour : T.aboutHours, n);
    // A number of blocks as a duration, in days from two days up and an hour at the least: ""7 days"", ""~33 hours"".
    const duration = blocks => blocks >= 288 ? days(Math.round(blocks / 144)) : aboutHours(Math.max(1, Math.round(blocks / 6)));
    const day = iso => new Date(iso).toLocaleDateString(undefined, { month: 'short', day: 'numeric' });
    const clock = iso => new Date(iso).toLocaleTimeString(undefined, { hour: '2-digit', minute: '2-digit' });
    const stamp = iso => `${day(iso)} ${clock(iso)}`;
    const MINUTE = 6e4, HOUR = 36e5, DAY = 864e5;
    const msAway = iso => Math.abs(new Date(iso) - Date.now());
    // A time in a sentence: ""within a minute"", ""in 14 min (2:37 PM)"", ""on Nov 14 (in ~3 days)"".
    const when = iso => {
        if (!iso) return '';
        const ms = msAway(iso);
        if (ms < MINUTE) return T.withinMinute;
        if (ms < HOUR) return fmt(T.inMinutes, Math.round(ms / MINUTE), clock(iso));
        if (ms < DAY) return fmt(T.inHours, hours(Math.round(ms / HOUR)), clock(iso));
        return fmt(T.onDay, day(iso), days(Math.round(ms / DAY)));
    };
    // A time as a value: ""2:37 PM (in 14 min)"", ""Nov 14"", and null under a minute.
    const at = iso => {
        const ms = msAway(iso);
        if (ms < MINUTE) return null;
        if (ms < HOUR) return fmt(T.atInMinutes, clock(iso), Math.round(ms / MINUTE));
        if (ms < DAY) return fmt(T.atInHours, clock(iso), hours(Math.round(ms / HOUR)));
        return day(iso);
    };
    // Hidden in BTCPay Server's privacy mode.
    const sensitive = html => `<span data-sensitive>${html}</span>`;
    const satsHtml = n => sensitive(esc(sats(n)));
    // Server text writes amounts as ""1,073,700 sats"".
    const sensitiveSats = text => esc(text).replace(/\d[\d,]* sats/g, sensitive);
    const txHref = txid => urls.txLink && txid ? urls.txLink.replace('{0}', encodeURIComponent(txid)) : null;

    // An expired session answers with a redirect to the login page, which fetch follows to an HTML 200:
    // only a JSON answer that was not redirected counts.
    async function api(url, body, method) {
        const opts = { headers: { 'Accept': 'application/json', 'X-Requested-With': 'XMLHttpRequest' }, method: method || (body ? 'POST' : 'GET'), redirect: 'follow' };
        if (body) {
            opts.headers['Content-Type'] = 'application/json';
            opts.headers['RequestVerificationToken'] = token();
            opts.body = JSON.stringify(body);
        }
        try {
            const res = await fetch(url, opts);
            const json = (res.headers.get('content-type') || '').includes('application/json');
            if (res.redirected || !json)
                return { ok: false, status: res.status, data: { error: T.sessionExpired } };
            let data = null;
            try { data = await res.json(); } catch { }
            return { ok: res.ok && !!data, status: res.status, data: data || {} };
        } catch (e) {
            return { ok: false, status: 0, data: { error: T.unreachable } };
        }
    }
    const done = res => res.ok && res.data.ok === true;

    // A Bootstrap alert, laid out as the wallet alert at the top of this page: the text, then an action.
    const alertBox = (tone, text, action = '', classes = '') =>
        `<div class=""alert alert-${tone} d-flex flex-wrap align-items-center justify-content-between gap-3 ${classes}"" role=""alert""><span>${sensitiveSats(text)}</span>${action}</div>`;
    // A note in a line of its own, with an icon: BTCPay Server's info note. The text can be markup.
    const infoNote = (tone, name, html) => `<div class=""info-note ${tone} mt-2"">${icon(name)}<span>${html}</span></div>`;
    // Labelled values, one in a row: the label is text, the value markup. A row with a third item is the total of the rows above it.
    const detailsTable = rows => `
        <table class=""table"">
            <tbody>${rows.map(([label, value, total]) => `<tr><th class=""text-nowrap ${total ? 'fw-semibold' : 'text-secondary'}"">${esc(label)}</th><td class=""text-end ${total ? 'fw-semibold' : ''}"">${value}</td></tr>`).join('')}</tbody>
        </table>`;

    function showFlash(text, tone = 'success') {
        flash.innerHTML = alertBox(tone, text);
        clearTimeout(showFlash.t);
        showFlash.t = setTimeout(() => { flash.innerHTML = ''; }, 6000);
    }

    // ---------------------------------------------------------- card
    const tones = {
        waiting: ['info', T.stateWaiting], ready: ['success', T.ready], sweeping: ['success', T.stateSweeping],
        paused: ['warning', T.statePaused], off: ['light', T.off], unavailable: ['light', T.stateUnavailable]
    };

    // A link to a transaction in the store's block explorer.
    const txLink = txid => txHref(txid)
        ? `<a href=""${esc(txHref(txid))}"" target=""_blank"" rel=""noreferrer noopener"" title=""${esc(T.viewTransaction)}"" aria-label=""${esc(T.viewTransaction)}"">${icon('info')}</a>` : '';

    // A fee tier at or above the total fee limit is a conflict in the settings, whatever on-chain fees do.
    // VTXOs that have aged into a cheaper tier can still pass the limit, so the alert does not say that nothing sweeps.
    const tierOverLimit = s => s.maxPpm >= s.maxFeeBps * 100;
    const feeOverLimit = s => s.estimatedOnSat > 0 && s.estimatedFeeSat * 10000 > s.estimatedOnSat * s.maxFeeBps;
    // The status reports a retry until its time has passed, also when the balance has since dropped below the threshold.
    const kindOf = s => s.reasonKind === 'retrying' && !s.due ? 'below_amount' : s.reasonKind;
    // An alert that stops sweeps is showing, as opposed to a notice.
    const blocked = s => s.state === 'paused' || s.state === 'unavailable' || !!s.destinationError
        || (s.state !== 'off' && ['fee_cap', 'retrying'].includes(kindOf(s)));

    // At most one alert, the most urgent first. Routine progress is never an alert.
    function alertFor(s) {
        const button = (action, label) => `<button type=""button"" class=""btn btn-secondary"" data-action=""${action}"">${esc(label)}</button>`;
        if (s.state === 'paused')
            return alertBox('warning', s.reason || '', s.canResume ? button('resume', T.resume)
                : button('edit', s.pauseReason === 'destination_stale' || s.reasonKind === 'destination' ? T.reviewDestination : T.changeFeeTier));
        if (s.state === 'unavailable') return alertBox('warning', s.reason || '');
        if (s.destinationError) return alertBox('danger', s.destinationError);
        if (s.state !== 'off') {
            if (tierOverLimit(s))
                return alertBox('warning', fmt(s.maxPpm > s.maxFeeBps * 100 ? T.tierAboveLimit : T.tierAtLimit, s.bandPercent, bpsPct(s.maxFeeBps)), button('edit', T.edit));
            // Only a sweep that is due now is blocked by its fee. A quote days ahead of the sweep date is not.
            if (kindOf(s) === 'fee_cap')
                return alertBox('warning', fmt(T.feeCap, pct(s.estimatedFeeSat, s.estimatedOnSat), bpsPct(s.maxFeeBps)));
            if (kindOf(s) === 'retrying')
                return alertBox('warning', fmt(T.retrying, when(s.nextAttemptAt), s.consecutiveFailures + 1, s.maxConsecutiveFailures));
        }
        return s.feesChanged ? alertBox('warning', T.feesChanged) : '';
    }

    // One labelled value under the bar, as markup. A pending sweep shows in every state, the rest only while sweeps can run.
    function caption(s) {
        if (s.inFlight) return [T.pendingSweep, esc(short(s.pendingAddress) || s.destinationDisplay)];
        if (s.state === 'off' || blocked(s)) return null;
        const kind = kindOf(s);
        if (kind === 'ready') return [T.nextSweep, esc(T.withinMinuteStart)];
        if (kind === 'collecting' && s.deadlineAt) {
            const by = at(s.deadlineAt);
            return [T.nextSweep, esc(by ? fmt(T.byTime, by) : T.withinMinuteStart)];
        }
        if (!['below_amount', 'waiting_band', 'collecting'].includes(kind)) return null;
        if (s.nextQualifiesAt && s.nextQualifiesSat > 0) {
            const amount = satsHtml(s.nextQualifiesSat), time = at(s.nextQualifiesAt);
            return [T.readyNext, !time ? fmtHtml(T.readyNextSoon, amount)
                : fmtHtml(msAway(s.nextQualifiesAt) < DAY ? T.readyNextAt : T.amountOnDay, amount, esc(time))];
        }
        return null;
    }

    // Sweep now is manual, so it works with the automatic sweep turned off too.
    function sweepNowButton(s) {
        const why = s.inFlight ? T.whySweepPending
            : s.state === 'unavailable' ? T.whyWalletUnavailable
            : s.destinationError || s.pauseReason === 'destination_stale' ? T.whyReviewDestination
            : s.sweepNowSat > 0 ? null
            : s.reserveSat > 0 && s.spendableSat > 0 ? T.whyReserve
            : T.whyNothing;
        const button = `<button type=""button"" class=""btn btn-secondary"" data-action=""sweep-now"" ${why ? 'disabled' : ''}>${esc(T.sweepNow)}</button>`;
        // A disabled button gets no pointer events, so its tooltip goes on a wrapper that takes hover and focus (Bootstrap's pattern for disabled elements).
        return why ? `<span class=""d-inline-block"" tabindex=""0"" data-bs-toggle=""tooltip"" title=""${esc(why)}"">${button}</span>` : button;
    }

    const emptyState = `
        <p class=""fw-semibold mb-1"">${esc(T.emptyTitle)}</p>
        <p class=""text-secondary"">${esc(T.emptyText)}</p>
        <button type=""button"" class=""btn btn-primary"" data-action=""setup"">${esc(T.setUp)}</button>`;
    const activityTable = list => `
        <div class=""table-responsive mt-3 mb-0"">
            <table class=""table table-hover mb-0"">
                <thead><tr><th class=""w-125px"">${esc(T.date)}</th><th>${esc(T.event)}</th></tr></thead>
                <tbody>${list.map(a => `<tr><td class=""text-nowrap"">${esc(stamp(a.at))}</td><td>${sensitiveSats(a.text)} ${txLink(a.txid)}${a.actor ? `<div class=""text-secondary"">${esc(a.actor)}</div>` : ''}</td></tr>`).join('')}</tbody>
            </table>
        </div>`;

    // BTCPay Server sets tooltips up once, when the page loads. The card renders later and again on every change, so it keeps its own.
    const tooltips = () => $$('[data-bs-toggle=""tooltip""]', card);

    function render(s) {
        status = s;
        card.setAttribute('aria-busy', 'false');
        tooltips().forEach(el => bootstrap.Tooltip.getInstance(el)?.dispose());
        if (s.state === 'not_set_up') {
            pill.hidden = true;
            card.innerHTML = emptyState;
            return;
        }
        const [tone, label] = tones[s.state] || ['light', s.state];
        pill.hidden = false;
        pill.className = `badge text-bg-${tone}`;
        pill.textContent = label;

        // The sats in VTXOs at the fee tier or cheaper, less what the reserve needs. A sweep runs when they reach the threshold.
        const ready = Math.max(0, s.readySat || 0);
        const readyLabel = s.reserveSat > 0 ? T.readyAboveReserve : T.ready;
        const ratio = s.amountSat > 0 ? Math.min(1, ready / s.amountSat) : 0;
        const line = caption(s);
        const feeWarning = `<span class=""text-warning ms-1"" tabindex=""0"" data-bs-toggle=""tooltip"" title=""${esc(T.aboveLimitNow)}"">${icon('warning')}</span>`;
        const items = [
            [T.destination, esc(s.destinationDisplay)],
            [T.feeTier, esc(s.bandPercent)],
            [T.totalFeeLimit, bpsPct(s.maxFeeBps)],
            // Beside the limit, so the two compare at a glance.
            s.estimatedFeeSat != null && !['off', 'unavailable'].includes(s.state)
                ? [T.estimatedTotalFee, pct(s.estimatedFeeSat, s.estimatedOnSat) + (feeOverLimit(s) ? feeWarning : '')] : null,
            s.reserveSat > 0 ? [T.reserve, satsHtml(s.reserveSat)] : null
        ].filter(Boolean);
        const open = root.dataset.activityOpen === '1';

        // The figures and the bar are laid out as on BTCPay Server's pull payment page, and the row of values as the balance breakdown on the Bark wallet page.
        // The bar is grey when off, so that a full bar does not read as a sweep to come.
        card.innerHTML = `
            ${alertFor(s)}
            ${s.state !== 'unavailable' ? `
            <div class=""d-flex justify-content-between gap-3 mb-2"">
                <div><h6 class=""mb-1"">${esc(readyLabel)}</h6><div class=""h4 mb-0 text-nowrap"">${satsHtml(ready)}</div></div>
                <div class=""text-end""><h6 class=""mb-1"">${esc(T.balanceThreshold)}</h6><div class=""h4 mb-0 text-nowrap"">${satsHtml(s.amountSat)}</div></div>
            </div>
            <div class=""progress bg-light"" style=""height:5px"">
                <div class=""progress-bar ${s.state === 'off' ? 'bg-secondary' : 'bg-primary'}"" role=""progressbar"" style=""width:${ratio * 100}%"" aria-valuemin=""0"" aria-valuemax=""${s.amountSat}"" aria-valuenow=""${ready}"" aria-label=""${esc(readyLabel)}""></div>
            </div>
            ${line ? `<div class=""d-flex flex-wrap column-gap-2 mt-2"" role=""status""><span class=""text-secondary"">${esc(line[0])}</span><span class=""fw-semibold"">${line[1]}</span></div>` : ''}` : ''}
            <div class=""d-flex flex-column flex-md-row flex-wrap gap-2 gap-md-4 mt-3 pt-3 border-top"">
                ${items.map(([k, v]) => `<div class=""d-flex justify-content-between align-items-center gap-4 flex-md-column align-items-md-start gap-md-0""><span class=""text-secondary"">${esc(k)}</span><span class=""fw-semibold"">${v}</span></div>`).join('')}
            </div>
            <div class=""d-flex flex-wrap align-items-center gap-2 mt-4"">
                ${sweepNowButton(s)}
                <button type=""button"" class=""btn btn-secondary"" data-action=""edit"">${esc(T.edit)}</button>
                <div class=""d-flex align-items-center flex-shrink-0 ms-auto"">
                    <input class=""btcpay-toggle me-3"" type=""checkbox"" id=""AutoSweepToggle"" ${s.enabled ? 'checked' : ''} data-action=""toggle"" />
                    <label class=""form-check-label"" for=""AutoSweepToggle"">${esc(s.enabled ? T.on : T.off)}</label>
                </div>
            </div>
            ${s.lastSweep || s.activity?.length ? `
            <div class=""d-flex flex-wrap align-items-center justify-content-between gap-2 mt-4 pt-3 border-top"">
                <span>${s.lastSweep ? `<span class=""text-secondary"">${esc(T.lastSweep)}</span> <span class=""fw-semibold ms-2"">${fmtHtml(T.amountOnDay, satsHtml(s.lastSweep.amountSat), esc(day(s.lastSweep.at)))}</span> ${txLink(s.lastSweep.txid)}` : ''}</span>
                ${s.activity?.length ? `<button type=""button"" class=""btn btn-link text-primary p-0 fw-semibold"" data-action=""activity"" aria-expanded=""${open}"" aria-controls=""AutoSweepActivity"">${esc(fmt(T.activity, s.activity.length))}</button>` : ''}
            </div>
            <div id=""AutoSweepActivity"" ${open ? '' : 'hidden'}>${activityTable(s.activity || [])}</div>` : ''}`;
        tooltips().forEach(el => bootstrap.Tooltip.getOrCreateInstance(el));
    }

    let loadSeq = 0, lastJson = '';
    async function load() {
        const seq = ++loadSeq;
        const res = await api(urls.statusUrl);
        if (seq !== loadSeq) return;
        if (res.ok && typeof res.data.state === 'string') {
            stale.innerHTML = '';
            // Re-rendering an unchanged card would drop keyboard focus and make screen readers re-read it.
            const json = JSON.stringify(res.data);
            if (json === lastJson) return;
            lastJson = json;
            // An alert can add a second button with the same action, so the place among the controls counts too.
            const controls = () => $$('[data-action]', card);
            const index = controls().indexOf(document.activeElement), action = document.activeElement?.dataset?.action;
            render(res.data);
            if (index >= 0) (controls()[index]?.dataset.action === action ? controls()[index] : $(`[data-action=""${action}""]`, card))?.focus();
        }
        else if (!status) {
            card.setAttribute('aria-busy', 'false');
            card.innerHTML = alertBox('warning', res.data.error || T.statusUnavailable, '', 'mb-0');
        }
        else {
            // Keep the last known card, but never let it pass for current.
            stale.innerHTML = alertBox('warning', fmt(T.statusStale, res.data.error || '').trim());
        }
    }

    function schedule() {
        clearInterval(timer);
        timer = setInterval(() => {
            if (document.visibilityState === 'visible' && !editorEl.classList.contains('show') && !nowEl.classList.contains('show')) load();
        }, 30000);
    }

    card.addEventListener('click', async e => {
        const btn = e.target.closest('[data-action]');
        if (!btn || btn.dataset.action === 'toggle') return;
        if (btn.dataset.action === 'setup' || btn.dataset.action === 'edit') openEditor();
        if (btn.dataset.action === 'sweep-now') openSweepNow();
        if (btn.dataset.action === 'resume') setState('resume', btn);
        if (btn.dataset.action === 'activity') {
            const open = root.dataset.activityOpen !== '1';
            root.dataset.activityOpen = open ? '1' : '0';
            document.getElementById('AutoSweepActivity').hidden = !open;
            btn.setAttribute('aria-expanded', open);
        }
    });
    card.addEventListener('change', e => {
        if (e.target.dataset.action === 'toggle') setState(e.target.checked ? 'on' : 'off', e.target);
    });

    async function setState(action, el) {
        el.disabled = true;
        const res = await api(urls.stateUrl, { action });
        if (done(res)) showFlash({ on: T.turnedOn, off: T.turnedOff, resume: T.resumed }[action]);
        else showFlash(res.data.error || T.changeNotSaved, 'danger');
        lastJson = '';
        await load();
    }

    // ---------------------------------------------------------- editor
    const ed = {
        step: 1, options: null, fiat: null, kind: null, check: null, band: null,
        steps: $$('[data-step]', editorEl), tabs: $$('[data-step-tab]', editorEl),
        next: $('[data-next]', editorEl), back: $('[data-back]', editorEl), save: $('[data-save]', editorEl),
        error: $('[data-editor-error]', editorEl), loading: $('[data-editor-loading]', editorEl),
        xpub: $('#AutoSweepXpub', editorEl), startIndex: $('#AutoSweepStartIndex', editorEl),
        amount: $('#AutoSweepAmount', editorEl), feeCap: $('#AutoSweepFeeCap', editorEl), reserve: $('#AutoSweepReserve', editorEl),
        confirm: $('#AutoSweepConfirm', editorEl), feedback: $('[data-destination-feedback]', editorEl),
        kinds: $$('input[name=""sweepKind""]', editorEl)
    };
    function editorError(text) {
        ed.error.hidden = !text;
        ed.error.textContent = text || '';
    }

    let editorSeq = 0;
    // Closing or reopening the editor makes every answer still on its way stale: options and destination checks alike.
    function invalidateEditor() {
        editorSeq++;
        validateSeq++;
        clearTimeout(validateTimer);
    }
    editorEl.addEventListener('hidden.bs.modal', invalidateEditor);

    // The bands that VTXOs can reach, cheapest first. The text calls a band a fee tier. A band that the refresh makes unreachable is not offered.
    const reachableBands = () => ed.options.bands.filter(b => b.reachable).sort((a, b) => a.ppm - b.ppm);
    // The total fee limit in basis points, as it is saved. The editor shows and compares this value, so the review step and the saved setting agree.
    const capBps = () => Math.round(Number(ed.feeCap.value) * 100);
    const reserveSat = () => Number(ed.reserve.value) || 0;
    // A field's state, for the eye and for screen readers: true is valid, false is invalid, null is neither.
    function setValidity(field, valid) {
        field.classList.toggle('is-valid', valid === true);
        field.classList.toggle('is-invalid', valid === false);
        field.setAttribute('aria-invalid', String(valid === false));
    }

    async function openEditor() {
        invalidateEditor();
        editorError('');
        ed.steps.forEach(s => s.hidden = true);
        ed.loading.hidden = false;
        ed.next.disabled = true;
        ed.save.hidden = true;
        ed.next.hidden = false;
        ed.back.hidden = true;
        renderSteps(1);
        editorModal.show();
        const seq = ++editorSeq;
        const res = await api(urls.optionsUrl);
        // A slow answer from an earlier opening must not reset this one's fields.
        if (seq !== editorSeq) return;
        ed.loading.hidden = true;
        if (!res.ok) {
            editorError(res.data.error || T.scheduleUnavailable);
            return;
        }
        ed.options = res.data.options;
        ed.fiat = res.data.fiatRate ? { rate: res.data.fiatRate, currency: res.data.fiatCurrency } : null;
        // The value in the store's currency is a part of the amount's input group, as on the Bark send page. Without a rate there is no such part.
        $('[data-amount-fiat]', editorEl)?.remove();
        if (ed.fiat) ed.amount.parentElement.insertAdjacentHTML('beforeend', '<span class=""input-group-text"" data-amount-fiat></span>');
        const cur = ed.options.current;
        // A saved kind the editor no longer offers starts from the default, and the review step shows what it replaces.
        const offered = ed.kinds.map(r => r.value);
        ed.kind = offered.includes(cur?.kind) ? cur.kind : ed.options.btcpayWalletAvailable ? 'btcpay_wallet' : null;
        ed.xpub.value = cur?.kind === 'xpub' ? cur.destination : '';
        ed.startIndex.value = cur?.kind === 'xpub' ? cur.startIndex : 0;
        ed.amount.value = cur?.amountSat || '';
        ed.feeCap.value = ((cur?.maxFeeBps ?? ed.options.defaultMaxFeeBps) / 100).toString();
        ed.reserve.value = (cur?.reserveSat ?? 0).toString();
        // A saved reserve changes what the threshold counts, so it is never left out of sight.
        if (cur?.reserveSat > 0) bootstrap.Collapse.getOrCreateInstance($('[data-advanced]', editorEl), { toggle: false }).show();
        // A saved band that VTXOs can no longer reach is replaced by the default band, and step 2 says so.
        ed.band = reachableBands().some(b => b.ppm === cur?.maxPpm) ? cur.maxPpm : ed.options.defaultPpm;
        ed.confirm.checked = false;
        ed.kinds.forEach(r => {
            r.checked = r.value === ed.kind;
            if (r.value === 'btcpay_wallet') r.disabled = !ed.options.btcpayWalletAvailable;
        });
        const walletError = $('[data-wallet-error]', editorEl);
        walletError.hidden = ed.options.btcpayWalletAvailable;
        walletError.textContent = ed.options.btcpayWalletError || T.walletNotAvailable;
        renderBands();
        goto(1);
    }

    // Every step gets its state, and the style block does the rest. A done step shows a check mark for its number.
    function renderSteps(step) {
        ed.tabs.forEach(t => {
            const n = Number(t.dataset.stepTab), done = n < step;
            t.dataset.state = done ? 'done' : n === step ? 'current' : 'todo';
            n === step ? t.setAttribute('aria-current', 'step') : t.removeAttribute('aria-current');
            $('[data-step-badge]', t).innerHTML = done ? icon('checkmark') : String(n);
            $('[data-step-done]', t).textContent = done ? T.stepDone : '';
        });
    }

    function goto(step) {
        ed.step = step;
        ed.steps.forEach(s => s.hidden = Number(s.dataset.step) !== step);
        renderSteps(step);
        ed.back.hidden = step === 1;
        ed.next.hidden = step === 3;
        ed.save.hidden = step !== 3;
        editorError('');
        if (step === 1) { showKind(); validateDestination(); }
        if (step === 2) { updateRules(); setTimeout(() => ed.amount.focus(), 50); }
        if (step === 3) renderReview();
    }

    ed.next.addEventListener('click', () => goto(ed.step + 1));
    ed.back.addEventListener('click', () => goto(ed.step - 1));

    // Step 1
    function showKind() {
        $('[data-kind-panel=""xpub""]', editorEl).hidden = ed.kind !== 'xpub';
    }
    ed.kinds.forEach(r => r.addEventListener('change', () => {
        ed.kind = r.value;
        ed.check = null;
        showKind();
        validateDestination();
        if (ed.kind === 'xpub') setTimeout(() => ed.xpub.focus(), 50);
    }));
    let validateTimer = null, validateSeq = 0;
    [ed.xpub, ed.startIndex].forEach(el => el.addEventListener('input', () => {
        // Invalidates any answer still on its way for the previous value, even during the debounce.
        validateSeq++;
        ed.check = null;
        ed.next.disabled = true;
        clearTimeout(validateTimer);
        validateTimer = setTimeout(validateDestination, 350);
    }));

    // The state of the destination check shows on the field that it is about, and its message under the fields.
    function markDestination(field, valid) {
        [ed.xpub, ed.startIndex].forEach(f => setValidity(f, f === field ? valid : null));
    }
    // The next addresses of a key, each with its index.
    const addressTable = (list, from) => `
        <table class=""table mt-2"">
            <thead><tr><th class=""w-125px"">${esc(T.index)}</th><th>${esc(T.address)}</th></tr></thead>
            <tbody>${list.map((a, i) => `<tr><td>${from + i}</td><td>${addressCode(a)}</td></tr>`).join('')}</tbody>
        </table>`;
    const addressCode = a => `<code class=""text-break"">${esc(a)}</code>`;
    const fingerprintRow = c => c.fingerprints?.length ? [T.masterFingerprint, `<code>${c.fingerprints.map(esc).join(', ')}</code>`] : null;
    // What tells the merchant which wallet this is, and the address a sweep would pay if it ran now.
    const walletRows = c => [
        c.walletLabel ? [T.walletLabel, esc(c.walletLabel)] : null,
        fingerprintRow(c),
        c.preview?.[0] && c.nextIndex != null ? [fmt(T.nextAddressAt, c.nextIndex), addressCode(c.preview[0])] : null
    ].filter(Boolean);

    async function validateDestination() {
        // Counted before any early return, so an older answer still in flight can never enable Next.
        const seq = ++validateSeq;
        ed.check = null;
        ed.next.disabled = true;
        ed.feedback.innerHTML = '';
        markDestination(null, null);
        if (!ed.kind) return;
        const destination = ed.kind === 'xpub' ? ed.xpub.value.trim() : null;
        if (ed.kind !== 'btcpay_wallet' && !destination) return;
        const startIndex = Number(ed.startIndex.value || 0);
        if (ed.kind === 'xpub' && (!Number.isInteger(startIndex) || startIndex < 0)) {
            markDestination(ed.startIndex, false);
            ed.feedback.innerHTML = `<div class=""text-danger mt-2"">${esc(T.indexNotWhole)}</div>`;
            return;
        }
        ed.feedback.innerHTML = `<div class=""text-secondary mt-2""><span class=""spinner-border spinner-border-sm me-1"" aria-hidden=""true""></span> ${esc(T.checking)}</div>`;
        const res = await api(urls.validateUrl, { kind: ed.kind, destination, startIndex: ed.kind === 'xpub' ? startIndex : 0 });
        if (seq !== validateSeq) return;
        const d = res.data;
        if (!res.ok || !d.ok) {
            markDestination(ed.kind === 'xpub' ? ed.xpub : null, false);
            ed.feedback.innerHTML = `<div class=""text-danger mt-2"">${esc(d.error || T.destinationNotValid)}</div>`;
            return;
        }
        ed.check = d;
        markDestination(ed.kind === 'xpub' ? ed.xpub : null, true);
        let html = infoNote('text-success', 'checkmark', esc(ed.kind === 'xpub' ? T.validXpub : T.walletAvailable));
        if (walletReplaced()) html += alertBox('warning', T.walletReplaced, '', 'mt-3 mb-0');
        if (ed.kind === 'btcpay_wallet' && walletRows(d).length) {
            html += `<div class=""mt-3"">${detailsTable(walletRows(d))}</div>`;
            if (d.nextIndex != null) html += `<div class=""form-text"">${esc(T.walletShared)}</div>`;
        }
        if (ed.kind === 'xpub' && fingerprintRow(d)) html += `<div class=""mt-3"">${detailsTable([fingerprintRow(d)])}</div>`;
        if (ed.kind === 'xpub' && d.preview?.length)
            html += `<div class=""form-text mt-3"">${esc(T.checkAddresses)}</div>` + addressTable(d.preview, startIndex);
        ed.feedback.innerHTML = html;
        ed.next.disabled = false;
    }

    // Step 2
    // The server's EstimateFeeSat, in parts: the fee tier, the Ark server's base fee, and the on-chain fee.
    function estimate(amount, ppm) {
        const o = ed.options;
        const tier = Math.ceil(amount * ppm / 1e6);
        const onchain = Math.ceil((o.fixedAdditionalVb + 43) * o.feerateSatPerKvb / 1000);
        return { tier, base: o.baseFeeSat, onchain, total: o.baseFeeSat + onchain + tier };
    }
    // The longest time that a balance waits for a band: a new VTXO enters the band after enterAfterBlocks.
    // Without the Ark server's VTXO lifetime the wait is not known, and the card shows the fee only.
    const bandWait = b => !ed.options.lifetimeBlocks ? '' : b.enterAfterBlocks > 0 ? fmt(T.maxWait, duration(b.enterAfterBlocks)) : T.noWait;
    function renderBands() {
        $('[data-bands]', editorEl).innerHTML = reachableBands().map(b => `
            <input class=""visually-hidden"" type=""radio"" name=""sweepBand"" value=""${b.ppm}"" id=""AutoSweepBand_${b.ppm}"" ${b.ppm === ed.band ? 'checked' : ''} />
            <label for=""AutoSweepBand_${b.ppm}"" class=""btcpay-list-select-item bark-sweep-choice bark-sweep-band"">
                <span class=""fw-semibold"">${esc(b.percent)}</span>
                ${b.ppm === ed.options.defaultPpm ? `<span class=""text-primary ms-auto"">${esc(T.recommended)}</span>` : ''}
                <span class=""note"">${esc(bandWait(b))}</span>
            </label>`).join('')
            || alertBox('warning', T.noFeeTier, '', 'mb-0');
        $$('input[name=""sweepBand""]', editorEl).forEach(r => r.addEventListener('change', () => { ed.band = Number(r.value); updateRules(); }));
    }
    $$('[data-chip]', editorEl).forEach(c => c.addEventListener('click', () => { ed.amount.value = c.dataset.chip; updateRules(); }));
    // The step updates when typing stops, as the destination check does, so a half-typed amount shows no warning.
    // Leaving the field updates the step at once, so Next never acts on a value that the step has not checked.
    let rulesTimer = null;
    [ed.amount, ed.feeCap, ed.reserve].forEach(el => {
        el.addEventListener('input', () => { clearTimeout(rulesTimer); rulesTimer = setTimeout(updateRules, 350); });
        el.addEventListener('change', updateRules);
    });

    const feeText = (f, amount) => `${satsHtml(f.total)} (${pct(f.total, amount)})`;
    // The fee for one sweep of the threshold amount, built up from its parts.
    function feeBreakdown(amount, band) {
        const f = estimate(amount, band.ppm);
        return `
            <h6 class=""h5 mb-1"">${esc(T.estimatedTotalFee)}</h6>
            <p class=""form-text mt-0 mb-2"">${fmtHtml(T.feeExplained, satsHtml(amount))}</p>
            ${detailsTable([
                [fmt(T.feeTierPart, band.percent), satsHtml(f.tier)],
                f.base > 0 ? [T.baseFee, satsHtml(f.base)] : null,
                [fmt(T.onchainFee, ed.options.feerateSatPerKvb / 1000), satsHtml(f.onchain)],
                [T.total, feeText(f, amount), true]
            ].filter(Boolean))}`;
    }
    // What the total fee limit makes of a sweep of the threshold amount. The limit and the band compare in parts per million,
    // so a limit that equals the band is equal, and not a little above or below it.
    function feeWarnings(amount, band, cap) {
        const room = cap * 100 - band.ppm;
        // Balance in a cheaper band still passes the limit, so this never says that no sweep runs.
        if (room <= 0) return infoNote('text-warning', 'warning', esc(fmt(room < 0 ? T.tierAboveLimitCheaper : T.tierAtLimitCheaper, band.percent, bpsPct(cap))));
        const floor = Math.ceil(estimate(0, 0).total * 1e6 / room);
        return amount < floor ? infoNote('text-warning', 'warning', fmtHtml(T.belowFloor, satsHtml(floor), esc(bpsPct(cap)))) : '';
    }

    function summaryText(amount, band, cap, reserve) {
        const strong = html => `<strong>${html}</strong>`;
        return [
            reserve > 0
                ? fmtHtml(T.summaryReserve, strong(satsHtml(reserve)), strong(satsHtml(amount)), strong(esc(band.percent)))
                : `${fmtHtml(T.summaryRuns, strong(satsHtml(amount)), strong(esc(band.percent)))} ${esc(T.summarySends)}`,
            fmtHtml(T.summaryLimit, strong(esc(bpsPct(cap))))
        ].join(' ');
    }
    function updateRules() {
        clearTimeout(rulesTimer);
        const amount = Number(ed.amount.value) || 0;
        const cap = capBps();
        const band = reachableBands().find(b => b.ppm === ed.band);

        if (ed.fiat) $('[data-amount-fiat]', editorEl).textContent =
            `${(amount / 1e8 * ed.fiat.rate).toLocaleString(undefined, { minimumFractionDigits: 2, maximumFractionDigits: 2 })} ${ed.fiat.currency}`;
        $$('[data-chip]', editorEl).forEach(c => {
            const chosen = Number(c.dataset.chip) === amount;
            c.classList.toggle('active', chosen);
            c.setAttribute('aria-pressed', String(chosen));
        });

        // openEditor selected the default band when VTXOs can no longer reach the saved one.
        const saved = ed.options.current;
        const savedGone = saved && band && !reachableBands().some(b => b.ppm === saved.maxPpm);
        const savedPercent = ed.options.bands.find(b => b.ppm === saved?.maxPpm)?.percent;
        $('[data-band-gone]', editorEl).innerHTML = savedGone
            ? alertBox('warning', savedPercent ? fmt(T.tierGone, savedPercent, band.percent) : fmt(T.tierGoneUnnamed, band.percent)) : '';

        const capValid = cap >= ed.options.minMaxFeeBps && cap <= ed.options.maxMaxFeeBps;
        $('[data-cap-error]', editorEl).textContent = capValid ? '' : fmt(T.capRange, bpsPct(ed.options.minMaxFeeBps), bpsPct(ed.options.maxMaxFeeBps));
        setValidity(ed.feeCap, capValid ? null : false);
        // An error in a closed section would disable Next with no reason in view.
        if (!capValid) bootstrap.Collapse.getOrCreateInstance($('[data-advanced]', editorEl), { toggle: false }).show();
        const whole = Number.isInteger(amount);
        $('[data-whole-error]', editorEl).textContent = whole ? '' : T.wholeSats;
        // An empty reserve is no reserve, unless the field holds text it cannot read as a number.
        const reserve = ed.reserve.value.trim() === '' ? 0 : Number(ed.reserve.value);
        const reserveValid = !ed.reserve.validity.badInput && Number.isInteger(reserve) && reserve >= 0;
        $('[data-reserve-error]', editorEl).textContent = reserveValid ? '' : T.reserveWhole;
        setValidity(ed.reserve, reserveValid ? null : false);
        if (!reserveValid) bootstrap.Collapse.getOrCreateInstance($('[data-advanced]', editorEl), { toggle: false }).show();

        // Without a valid limit there is nothing to compare the fee with.
        $('[data-fee]', editorEl).innerHTML = band && amount > 0 && whole
            ? feeBreakdown(amount, band) + (capValid ? feeWarnings(amount, band, cap) : '') : '';
        const ready = whole && amount > 0 && band && capValid && reserveValid;
        // The summary appears only when it describes settings that can be saved.
        $('[data-summary]', editorEl).innerHTML = ready ? `
            <h6 class=""h5 mb-2"">${esc(T.summary)}</h6>
            <p class=""mb-0"">${summaryText(amount, band, cap, reserve)}</p>` : '';
        ed.next.disabled = !ready;
    }

    // The store's BTCPay wallet is not the one confirmed last time.
    function walletReplaced() {
        const cur = ed.options?.current;
        return ed.kind === 'btcpay_wallet' && cur?.kind === 'btcpay_wallet' && !!ed.check?.pin && cur.pin !== ed.check.pin;
    }

    // Step 3: the destination and every setting in one list. The fee rows are together, and step 2 has the breakdown of the estimate.
    function renderReview() {
        const cur = ed.options.current;
        const amount = Number(ed.amount.value);
        const band = reachableBands().find(b => b.ppm === ed.band);
        const cap = capBps();
        const c = ed.check;
        const from = Number(ed.startIndex.value) || 0;
        const replaced = walletReplaced();
        const changed = cur && (replaced || cur.kind !== ed.kind || (cur.destination || null) !== (c.value || null) || (ed.kind === 'xpub' && cur.startIndex !== from));
        const was = cur?.kind === 'btcpay_wallet' ? (replaced ? T.previousWallet : T.theWallet) : cur?.display;
        const rows = [
            [T.destination, esc(c.display) + (changed ? `<div class=""text-secondary"">${esc(fmt(T.replaces, was))}</div>` : '')],
            // An xpub's display already carries its fingerprint.
            ...(ed.kind === 'btcpay_wallet' ? walletRows(c) : c.preview?.[0] ? [[fmt(T.nextAddressAt, from), addressCode(c.preview[0])]] : []),
            [T.balanceThreshold, satsHtml(amount)],
            [T.feeTier, esc(band.percent)],
            [T.estimatedTotalFee, feeText(estimate(amount, band.ppm), amount)],
            [T.totalFeeLimit, bpsPct(cap)],
            reserveSat() > 0 ? [T.reserve, satsHtml(reserveSat())] : null
        ].filter(Boolean);
        const inFlight = changed && cur.inFlight ? alertBox('warning', fmt(T.stillPending, cur.inFlightDestination)) : '';
        $('[data-review]', editorEl).innerHTML = inFlight + detailsTable(rows) + feeWarnings(amount, band, cap);
        // A tick from an earlier visit to this step never carries over to a destination the merchant has not looked at.
        ed.confirm.checked = false;
        const needsConfirm = ed.kind !== 'btcpay_wallet' || replaced;
        $('[data-confirm-wrap]', editorEl).hidden = !needsConfirm;
        ed.save.textContent = !cur ? T.turnOn : cur.enabled ? T.saveChanges : T.saveOff;
        ed.save.disabled = needsConfirm;
    }
    ed.confirm.addEventListener('change', () => { ed.save.disabled = !ed.confirm.checked; });

    ed.save.addEventListener('click', async () => {
        ed.save.disabled = true;
        const original = ed.save.textContent;
        ed.save.innerHTML = `<span class=""spinner-border spinner-border-sm me-1"" aria-hidden=""true""></span> ${esc(T.saving)}`;
        const res = await api(urls.saveUrl, {
            kind: ed.kind,
            destination: ed.kind === 'xpub' ? ed.xpub.value.trim() : null,
            startIndex: Number(ed.startIndex.value) || 0,
            amountSat: Number(ed.amount.value),
            maxPpm: ed.band,
            maxFeeBps: capBps(),
            reserveSat: reserveSat(),
            confirmed: (ed.kind === 'btcpay_wallet' && !walletReplaced()) || ed.confirm.checked,
            expectedVersion: ed.options.current?.version ?? null
        });
        ed.save.textContent = original;
        if (done(res)) {
            editorModal.hide();
            const cur = ed.options.current;
            showFlash(!cur ? T.firstSaved : cur.enabled ? T.saved : T.savedOff);
            lastJson = '';
            load();
            return;
        }
        ed.save.disabled = false;
        if (res.status === 409) {
            editorError(res.data.error || T.changedMeanwhile);
            const reopen = document.createElement('button');
            reopen.type = 'button'; reopen.className = 'btn btn-sm btn-secondary ms-2'; reopen.textContent = T.reload;
            reopen.addEventListener('click', openEditor);
            ed.error.append(reopen);
        } else editorError(res.data.error || T.notSaved);
    });

    // ---------------------------------------------------------- sweep now
    let quote = null;
    // What stays in Ark: the reserve, or the VTXOs over the input limit, or nothing, so outgoing Lightning waits for new bitcoin.
    const reserveNote = q => q.reserveSat > 0 ? fmtHtml(T.reserveKept, satsHtml(q.reserveSat))
        : esc(q.keepSat > 0 ? fmt(T.inputLimitLeft, q.vtxoIds.length) : T.afterSweep);
    async function openSweepNow() {
        const body = $('[data-now-body]', nowEl), confirm = $('[data-now-confirm]', nowEl);
        confirm.disabled = true;
        body.innerHTML = `<div class=""text-center py-3""><span class=""spinner-border spinner-border-sm me-2"" aria-hidden=""true""></span>${esc(T.gettingQuote)}</div>`;
        nowModal.show();
        const res = await api(urls.quoteUrl);
        quote = res.data;
        if (!res.ok || !quote.ok) {
            body.innerHTML = alertBox('warning', quote.error || T.noQuote, '', 'mb-0');
            return;
        }
        body.innerHTML = `
            <p>${fmtHtml(T.sweepQuestion, `<strong>${satsHtml(quote.amountSat)}</strong>`, `<strong>${esc(quote.destination)}</strong>`)}</p>
            ${detailsTable([
                [T.fee, `${satsHtml(quote.feeSat)} (${pct(quote.feeSat, quote.amountSat)})`],
                [T.received, satsHtml(quote.amountSat - quote.feeSat)],
                quote.keepSat > 0 ? [T.remaining, satsHtml(quote.keepSat)] : null
            ].filter(Boolean))}
            <p class=""text-secondary mt-3 mb-0"">${esc(T.sweepNowNote)} ${reserveNote(quote)}</p>`;
        confirm.disabled = false;
    }
    $('[data-now-confirm]', nowEl).addEventListener('click', async e => {
        const btn = e.currentTarget;
        btn.disabled = true;
        btn.innerHTML = `<span class=""spinner-border spinner-border-sm me-1"" aria-hidden=""true""></span> ${esc(T.sweeping)}`;
        const res = await api(urls.sweepUrl, { vtxoIds: quote.vtxoIds, version: quote.version, feeSat: quote.feeSat, amountSat: quote.amountSat });
        btn.textContent = T.sweepNow;
        nowModal.hide();
        if (done(res)) showFlash(res.data.message || fmt(T.swept, sats(quote.amountSat), quote.destination));
        else showFlash(res.data.error || T.notSent, res.status === 409 ? 'warning' : 'danger');
        lastJson = '';
        load();
    });

    load().then(schedule);
    if (location.hash === '#auto-sweep') root.scrollIntoView({ behavior: 'smooth' });
});
");
        }
    }
}
#pragma warning restore 1591
