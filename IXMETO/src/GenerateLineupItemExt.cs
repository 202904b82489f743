/*
 * Builds one lineup row: a hidden label holding the lineup ID, a wrapping HTML label with the
 * lineup text, and a checkbox on the right. Tapping the text flips the checkbox, and every
 * checkbox change, whether by tap or set directly, sends the ID and the new state to the handler
 * given to the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IXMETO
{
    public class GenerateLineupItemExt : IMarkupExtension<StackLayout>, IMarkupExtension
    {
        /// <summary>
        /// Leaves every field unset, so the row shows no text and calls no handler.
        /// </summary>
        public GenerateLineupItemExt() { }


        private String lineupId;
        private String lineup;
        private bool IsChecked;
        private bool IsFeedAvailable;
        private bool HasSubscription;
        private Action<String, bool> CheckedChangedHandler;


        public GenerateLineupItemExt(String lineupId, String lineup, bool IsChecked, bool IsFeedAvailable, 
            bool HasSubscription, Action<String, bool> CheckedChangedHandler)
        {
            this.lineupId = lineupId;
            this.lineup = lineup;
            this.IsChecked = IsChecked;
            this.IsFeedAvailable = IsFeedAvailable;
            this.HasSubscription = HasSubscription;
            this.CheckedChangedHandler = CheckedChangedHandler;
        }


        public StackLayout ProvideValue (IServiceProvider serviceProvider)
        {
            Label lineupIdLabel = new Label
            {
                Text = lineupId,
                IsVisible = false
            };


            // MaxLines of -1 removes the line limit, so a long lineup wraps onto as many lines as
            // it needs.
            Label lineupLabel = new Label
            {
                Text = lineup,
                TextType = TextType.Html,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = -1,
                HorizontalOptions = LayoutOptions.Start
            };


            // IsChecked is set in the initializer before the handler is attached, so the starting
            // state is not reported.
            var checkbox = new CheckBox
            {
                IsChecked = IsChecked,
                HorizontalOptions = LayoutOptions.End
            };
            checkbox.CheckedChanged += (sender, e) =>
            {
                // Reads the ID back from the hidden label at the moment of the change.
                CheckedChangedHandler?.Invoke(lineupIdLabel.Text, e.Value);
            };


            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += (s, e) =>
            {
                checkbox.IsChecked = !checkbox.IsChecked;
            };

            lineupLabel.GestureRecognizers.Add(tapGestureRecognizer);
            lineupLabel.HorizontalOptions = LayoutOptions.Start;


            StackLayout stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

            // Order: hidden ID label at index 0, lineup text at 1 and checkbox at 2.
            stackLayout.Children.Add(lineupIdLabel);
            stackLayout.Children.Add(lineupLabel);
            stackLayout.Children.Add(checkbox);

            return stackLayout;
        }


        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<StackLayout>).ProvideValue (serviceProvider);
        }
    }
}
