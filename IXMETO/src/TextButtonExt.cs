/*
 * Builds a Label that works as a text button, taking its text, visibility, enabled state and an
 * optional named style from application resources. When enabled, it may be coloured from a hex
 * string and taps are forwarded to ButtonHandler. When disabled, it turns grey and gets no tap
 * recognizer. It can be set up through properties in XAML, where Text is the content property, or
 * through the constructor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [ContentProperty("Text")]
    public class TextButtonExt : IMarkupExtension<Label>
    {
        public string Text { get; set; }

        public string TextColor { get; set; }

        public string StyleName { get; set; }

        public bool IsVisible { get; set; }

        public bool IsEnabled { get; set; }

        public EventHandler ButtonHandler { get; set; }

        public TextButtonExt()
        {

        }

        /// <summary>
        /// The constructor leaves TextColor null, so no colour is applied unless it is set
        /// afterwards.
        /// </summary>
        public TextButtonExt(string text, string styleName, bool visible, bool enable, EventHandler buttonHandler)
        {
            this.Text = text;
            this.StyleName = styleName;
            this.IsVisible = visible;
            this.IsEnabled = enable;
            this.ButtonHandler = buttonHandler;
        }

        public Label ProvideValue(IServiceProvider serviceProvider)
        {
                Label textLabel = new Label()
                {
                    Text = Text,
                    IsVisible = IsVisible,
                    IsEnabled = IsEnabled,
                    // With no style name, or one the application resources lack, the label has no style.
                    Style = StyleName != null && Application.Current.Resources.TryGetValue(StyleName, out object style) ? (Style)style : null
                };

            if (IsEnabled)
            {
                if(!string.IsNullOrEmpty(TextColor))
                {
                    // Expects "#RRGGBB" and parses character pairs 1-2, 3-4 and 5-6 as hex, so
                    // "#FF8000" gives red 255, green 128 and blue 0.
                    textLabel.TextColor = Color.FromRgb(int.Parse(TextColor.Substring(1, 2), NumberStyles.HexNumber),
                       int.Parse(TextColor.Substring(3, 2), NumberStyles.HexNumber),
                       int.Parse(TextColor.Substring(5, 2), NumberStyles.HexNumber));
                }
                var tapped = new TapGestureRecognizer();
                tapped.Tapped += (s, e) =>
                {
                    // A button made without a handler, as from XAML, does nothing when tapped.
                    ButtonHandler?.Invoke(s, e);
                };
                textLabel.GestureRecognizers.Add(tapped);
            }
            else
            {
                // A disabled label always gets a fixed light grey and ignores TextColor.
                textLabel.TextColor = Color.FromRgb(195, 195, 195);
            }

            return textLabel;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<Label>).ProvideValue(serviceProvider);
        }
    }
}
