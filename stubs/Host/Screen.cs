// Stand-in for the Android phone, which cannot be had here: its screen, as text. The page on
// screen is walked in order and what can be used is numbered, as data (Items) and as text (Render).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// One thing on the screen; Number is 0 for what cannot be used. Element is the view; for a
    /// list row the ListView, with Index and the Cell as Detail; for a link the web view, with the address as Detail.
    /// </summary>
    public sealed record ScreenItem(int Number, string Kind, string Text, Element Element, bool Enabled = true, int Index = -1, object Detail = null)
    {
        public override string ToString() => Number > 0
            ? "[" + Number + "] " + Kind + ": " + Text + (Enabled ? "" : " (disabled)")
            : "    " + (Kind == "label" ? "" : Kind + ": ") + Text;
    }

    public static partial class Phone
    {
        static readonly string[] usable = { "entry", "editor", "picker", "date", "button", "switch", "item", "tap", "toolbar", "link", "list", "refresh" };

        /// <summary>What the screen shows, in order, with what can be used numbered from 1.</summary>
        public static IReadOnlyList<ScreenItem> Items() => Invoke(() =>
        {
            var page = Seen();
            var items = new List<ScreenItem>();
            if (page == null) return items;
            for (Element element = page; element != null; element = element.Parent)
            {
                if (element is Page owner)
                    foreach (var toolbarItem in owner.ToolbarItems)
                        items.Add(new ScreenItem(0, "toolbar", toolbarItem.Text ?? "", toolbarItem, toolbarItem.IsEnabled));
            }
            // Every row of a list is walked, and nothing is clipped to the screen's size, whereas
            // an Android screen shows only what fits and the rest must be scrolled to.
            Collect(page, items, new List<(ListView, Cell)>());
            int number = 0;
            return items.Select(i => usable.Contains(i.Kind) ? i with { Number = ++number } : i).ToList();
        });

        /// <summary>The screen as text: the title, then one line per item.</summary>
        public static string Render() => Invoke(() =>
        {
            var page = Seen();
            var text = new StringBuilder();
            text.AppendLine(page == null ? "=== (no page) ===" : "=== " + page.Title + " (" + page.GetType().Name + ") ===");
            foreach (var item in Items()) text.AppendLine(item.ToString());
            if (PendingConfirm != null) text.AppendLine("  dialog: " + PendingConfirm + " (yes / no)");
            if (OpenProgressDialogs > 0) text.AppendLine("  (progress dialog open)");
            return text.ToString();
        });

        static void Collect(Element element, List<ScreenItem> items, List<(ListView, Cell)> rows, bool insideTappable = false)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            bool enabled = !(element is VisualElement v) || v.IsEnabled;
            void Add(string kind, string text) => items.Add(new ScreenItem(0, kind, text ?? "", element, enabled));

            if (element is View view && !(view is Button) && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                items.Add(new ScreenItem(0, "tap", TextOf(view), view, enabled));
                if (view is Label) return;
                insideTappable = true;
            }
            switch (element)
            {
                case Label label:
                    if (!insideTappable && !string.IsNullOrEmpty(LabelText(label))) Add("label", LabelText(label));
                    return;
                case Entry entry:
                    Add("entry", entry.Placeholder + ": " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text));
                    return;
                case Editor editor:
                    Add("editor", editor.Placeholder + ": " + editor.Text);
                    return;
                case Picker picker:
                    var choices = picker.Items.Select((choice, i) => i + " " + choice);
                    Add("picker", picker.Title + ": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")
                        + "  [" + string.Join(" | ", choices) + "]");
                    return;
                case DatePicker datePicker:
                    Add("date", datePicker.Date.ToString("yyyy-MM-dd"));
                    return;
                case Button button:
                    Add("button", button.Text);
                    return;
                case Switch toggle:
                    Add("switch", toggle.IsToggled ? "on" : "off");
                    return;
                case Image image:
                    if (image.Source != null) Add("image", SourceText(image.Source));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning) Add("busy", "(loading)");
                    return;
                case ListView list:
                    CollectList(list, items, rows);
                    return;
                case FormsWebView web:
                    CollectWeb(web, items);
                    return;
                case RefreshView refresh:
                    Add("refresh", refresh.IsRefreshing ? "refreshing" : "pull to refresh");
                    break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Collect(child, items, rows, insideTappable);
        }

        static void CollectList(ListView list, List<ScreenItem> items, List<(ListView, Cell)> rows)
        {
            if (list.Header is View header) Collect(header, items, rows);
            if (list.IsPullToRefreshEnabled)
                items.Add(new ScreenItem(0, "list", list.IsRefreshing ? "refreshing" : "pull to refresh", list, list.IsEnabled));
            var templated = list.TemplatedItems;
            int index = 0;
            for (; index < templated.Count; index++)
            {
                var cell = templated[index];
                rows.Add((list, cell));
                var text = cell is TextCell textCell ? string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)))
                    : cell is ViewCell viewCell ? TextOf(viewCell.View) : cell.ToString();
                items.Add(new ScreenItem(0, "item", text, list, list.IsEnabled && cell.IsEnabled, index, cell));
                if (cell is ViewCell withView && withView.View != null) Collect(withView.View, items, rows, true);
            }
            if (index == 0) items.Add(new ScreenItem(0, "label", "(empty list)", list));
            if (list.Footer is View footer) Collect(footer, items, rows);
        }

        static void CollectWeb(FormsWebView web, List<ScreenItem> items)
        {
            items.Add(new ScreenItem(0, "web", web.Source ?? "(blank)", web));
            var html = web.Content ?? "";
            // The HTML is read as text, and scripts are dropped rather than run, so content that a
            // real web view builds with JavaScript does not appear here.
            var text = Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<br\\s*/?>|</(p|div|h\\d|li|tr|table|title|ul|ol)>", "\n", RegexOptions.IgnoreCase);
            foreach (var line in WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " ")).Split('\n'))
            {
                var clean = Regex.Replace(line, "\\s+", " ").Trim();
                if (clean.Length > 0) items.Add(new ScreenItem(0, "text", clean, web));
            }
            foreach (Match link in Regex.Matches(html, "<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                var address = Uri.TryCreate(web.Source, UriKind.Absolute, out var page) && Uri.TryCreate(page, WebUtility.HtmlDecode(link.Groups[1].Value), out var target)
                    ? target.ToString() : link.Groups[1].Value;
                var label = Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(link.Groups[2].Value, "<[^>]*>", " ")), "\\s+", " ").Trim();
                items.Add(new ScreenItem(0, "link", label + " -> " + address, web, true, -1, address));
            }
        }

        static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        /// <summary>The visible labels inside a view, joined.</summary>
        static string TextOf(Element element)
        {
            var texts = new List<string>();
            void Walk(Element e)
            {
                if (e is VisualElement visual && !visual.IsVisible) return;
                if (e is Label label && !string.IsNullOrEmpty(LabelText(label))) texts.Add(LabelText(label));
                foreach (var child in ((IElementController)e).LogicalChildren) Walk(child);
            }
            if (element != null) Walk(element);
            return string.Join(" | ", texts);
        }

        static string SourceText(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            null => "",
            _ => "(embedded)",
        };
    }
}
