// Stand-in for the phone's screen and touch: reads the shown page, its menu and the open dialog as
// numbered text lines, and acts on item N as a tap, a toggle or typing would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Support.V4.Text;
using Xamarin.Forms;

namespace Device
{
    public class Screen
    {
        /// <summary>The lines shown, and what each number does (its argument: typed text, if any).</summary>
        public List<string> Lines { get; } = new List<string>();
        public List<(string Text, Action<string> Act)> Items { get; } = new List<(string, Action<string>)>();
        public Action Refresh { get; private set; }

        public static Page CurrentPage
        {
            get
            {
                Page page = Xamarin.Forms.Application.Current?.MainPage;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        /// <summary>Reads what the phone shows now.</summary>
        public static Screen Read()
        {
            var screen = new Screen();
            Page page = CurrentPage;
            if (page != null)
            {
                screen.Lines.Add("== " + page.Title + " ==");
                screen.Block(page);
                var menu = new List<string>();
                foreach (ToolbarItem item in page.ToolbarItems)
                {
                    menu.Add(screen.Number(item.Text, _ => ((IMenuItemController)item).Activate()));
                }
                if (menu.Count > 0)
                {
                    screen.Lines.Add("menu: " + string.Join("  ", menu));
                }
            }
            AlertDialog dialog = AlertDialog.Open;
            if (dialog != null)
            {
                // The dialog is modal: the page behind it takes no taps.
                for (int i = 0; i < screen.Items.Count; i++)
                {
                    screen.Items[i] = (screen.Items[i].Text, _ => Console.WriteLine("? the dialog is open"));
                }
                screen.Lines.Add("-- dialog: " + dialog.Title + " --");
                screen.Lines.AddRange(dialog.Message.Split('\n').Select(line => "   " + line));
                screen.Lines.Add("   " + string.Join("  ", dialog.Buttons.Select(b => screen.Number(b.Text, _ => dialog.Click(b.Text)))));
            }
            return screen;
        }

        public override string ToString()
        {
            return string.Join("\n", Lines);
        }

        /// <summary>Acts on the first item whose text is this one.</summary>
        public void Act(string text, string argument = null)
        {
            Items.First(item => item.Text == text).Act(argument);
        }

        string Number(string text, Action<string> act)
        {
            Items.Add((text, act));
            return "[" + Items.Count + "] " + text;
        }

        /// <summary>An input that takes touch and typing only while enabled, as a disabled tap is refused.</summary>
        string Input(bool enabled, string text, Action<string> act)
        {
            return enabled ? Number(text, act) : text;
        }

        static bool Inline(Element element)
        {
            return element is FlexLayout flex && flex.Direction == FlexDirection.Row
                || element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal;
        }

        static IEnumerable<Element> Children(Element element)
        {
            if (element is Grid grid)
            {
                return grid.Children.OrderBy(Grid.GetRow);
            }
            if (element is Layout<View> layout)
            {
                return layout.Children;
            }
            if (element is ContentPage page)
            {
                return new[] { page.Content };
            }
            if (element is ScrollView scroll)
            {
                return new[] { scroll.Content };
            }
            if (element is ContentView content)
            {
                return new[] { content.Content };
            }
            return null;
        }

        /// <summary>The tap of an enabled view; a disabled one takes no taps.</summary>
        static TapGestureRecognizer Tap(Element element)
        {
            return element is View view && view.IsEnabled ? view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() : null;
        }

        void Block(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is RefreshView refresh)
            {
                Refresh = () => refresh.IsRefreshing = true;
            }
            if (element is TableView table)
            {
                foreach (TableSection section in table.Root)
                {
                    foreach (Cell cell in section)
                    {
                        if (cell is SwitchCell switchCell)
                        {
                            // Only switch cells and view cells of a table are printed here. Any
                            // other cell type, which a phone would draw, is left out.
                            Lines.Add(Input(switchCell.IsEnabled, switchCell.Text + (switchCell.On ? " (on)" : " (off)"), _ => switchCell.On = !switchCell.On));
                        }
                        else if (cell is ViewCell viewCell)
                        {
                            Block(viewCell.View);
                        }
                    }
                }
                return;
            }
            IEnumerable<Element> children = Children(element);
            var segments = new List<string>();
            if (children == null || Inline(element))
            {
                Segments(element, segments);
            }
            else if (element is Grid grid)
            {
                foreach (var row in grid.Children.Where(c => c.IsVisible).GroupBy(Grid.GetRow).OrderBy(g => g.Key))
                {
                    if (row.Count() == 1)
                    {
                        Block(row.First());
                        continue;
                    }
                    var rowSegments = new List<string>();
                    foreach (View child in row)
                    {
                        Segments(child, rowSegments);
                    }
                    Emit(rowSegments);
                }
                return;
            }
            else
            {
                TapGestureRecognizer tap = Tap(element);
                if (tap != null)
                {
                    segments.Add(Number("(tap)", _ => tap.SendTapped((View)element)));
                    Emit(segments);
                }
                foreach (Element child in children)
                {
                    Block(child);
                }
                return;
            }
            Emit(segments);
        }

        void Emit(List<string> segments)
        {
            segments.RemoveAll(string.IsNullOrWhiteSpace);
            if (segments.Count > 0)
            {
                Lines.Add(string.Join("  ", segments));
            }
        }

        /// <summary>The element and what lies below it, on one line.</summary>
        void Segments(Element element, List<string> segments)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            TapGestureRecognizer tap = Tap(element);
            Action<string> tapped = tap == null ? null : (Action<string>)(_ => tap.SendTapped((View)element));
            IEnumerable<Element> children = Children(element);
            if (children != null)
            {
                if (tapped != null)
                {
                    segments.Add(Number("(tap)", tapped));
                }
                foreach (Element child in children)
                {
                    Segments(child, segments);
                }
                return;
            }
            switch (element)
            {
                case Label label:
                    // A phone shows a label's line breaks. Here they become " | " so that each
                    // label stays on one screen line.
                    string text = HtmlCompat.FromHtml(label.FormattedText?.ToString() ?? label.Text ?? "", HtmlCompat.FromHtmlModeCompact).ToString().Replace("\n", " | ");
                    segments.Add(tapped == null || text.Length == 0 ? text : Number(text, tapped));
                    break;
                // An image with no tap is not printed at all, though a phone would show it.
                case Image image when tapped != null:
                    segments.Add(Number("<" + ((image.Source as FileImageSource)?.File ?? "image") + ">", tapped));
                    break;
                case ImageButton button:
                    segments.Add(Input(button.IsEnabled, "<button>", _ => button.SendClicked()));
                    break;
                case CheckBox checkBox:
                    segments.Add(Input(checkBox.IsEnabled, checkBox.IsChecked ? "[x]" : "[ ]", _ => checkBox.IsChecked = !checkBox.IsChecked));
                    break;
                case Switch toggle:
                    segments.Add(Input(toggle.IsEnabled, toggle.IsToggled ? "(on)" : "(off)", _ => toggle.IsToggled = !toggle.IsToggled));
                    break;
                case Entry entry:
                    segments.Add(Input(entry.IsEnabled, "_" + entry.Text + "_", typed =>
                    {
                        var controller = (IVisualElementController)entry;
                        // On a phone, typing changes Text key by key and Completed fires only on
                        // the return key. Here the whole text is set at once and Completed fires
                        // right away, between focus on and focus off.
                        controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                        entry.Text = typed;
                        entry.SendCompleted();
                        controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    }));
                    break;
                case Slider slider:
                    segments.Add(Input(slider.IsEnabled, "<" + slider.Value.ToString("F0", CultureInfo.InvariantCulture) + ">", value => slider.Value = double.Parse(value, CultureInfo.InvariantCulture)));
                    break;
                case Picker picker:
                    segments.Add(Input(picker.IsEnabled, "{" + picker.SelectedItem + "} of " + string.Join("|", picker.Items), choice =>
                        picker.SelectedIndex = picker.Items.Contains(choice) ? picker.Items.IndexOf(choice) : int.Parse(choice)));
                    break;
                case WebView web:
                    // A web view prints only its URL, not the page that a phone would load.
                    segments.Add("web: " + (web.Source as UrlWebViewSource)?.Url);
                    break;
            }
        }
    }
}
