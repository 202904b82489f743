/*
 * Builds one player row of an exposure list: a name label, then a percentage label, a lineup-count
 * label and a checkbox, with the player ID kept in a hidden label. Tapping any of the three
 * visible labels flips the checkbox. Each checkbox change reports the player ID and the new state
 * to the handler given to the constructor, unless the hidden marker label reads "N".
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IXMETO
{
    public class ExposureItemExt : IMarkupExtension<FlexLayout>, IMarkupExtension
    {
        /// <summary>
        /// Leaves every field unset, so the row gets empty labels and has no handler to call.
        /// </summary>
        public ExposureItemExt() { }


        private String PlayerID;
        private String PlayerName;
        private String Pct;
        private String LineupCount;
        private Boolean IsChecked;
        private Action<String, Boolean> CheckedChangedHandler;


        public ExposureItemExt(String PlayerID, String PlayerName, String Pct, String LineupCount,
            Boolean IsChecked, Action<String, Boolean> CheckedChangedHandler)
        {
            this.PlayerID = PlayerID;
            this.PlayerName = PlayerName;
            this.Pct = Pct;
            this.LineupCount = LineupCount;
            this.IsChecked = IsChecked;
            this.CheckedChangedHandler = CheckedChangedHandler;
        }


        public FlexLayout ProvideValue(IServiceProvider serviceProvider)
        {
            var checkbox = new CheckBox();

            var tapGestureRecognizer = new TapGestureRecognizer();
            // One recognizer is shared by all three visible labels, so a tap on any of them
            // toggles the same checkbox and goes through its CheckedChanged.
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                checkbox.IsChecked = !checkbox.IsChecked;
            };

            // SpaceBetween pushes the name to the left edge and the inner stack of values to the
            // right.
            FlexLayout layout = new FlexLayout
            {
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Start,
                JustifyContent = FlexJustify.SpaceBetween
            };


            // Child order: 0 is the hidden ID, 1 the hidden marker, 2 the name and 3 the inner
            // stack.
            Label PlayerIdLabel = new Label
            {
                Text = PlayerID,
                IsVisible = false
            };
            layout.Children.Add(PlayerIdLabel);


            // Starts empty, so every change is reported until other code sets this text to "N",
            // which stops the reporting while it stays so.
            Label isInitiatorLabel = new Label
            {
                Text = "",
                IsVisible = false
            };
            layout.Children.Add(isInitiatorLabel);


            Label PlayerNameLabel = new Label
            {
                Text = PlayerName,
                TextType = TextType.Html
            };

            PlayerNameLabel.GestureRecognizers.Add(tapGestureRecognizer);
            layout.Children.Add(PlayerNameLabel);


            var innerStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 3
            };


            Label PctLabel = new Label 
            {
                Text = Pct, 
                TextType = TextType.Html
            };
            PctLabel.GestureRecognizers.Add(tapGestureRecognizer);
            innerStackLayout.Children.Add(PctLabel);


            Label LineupCountLabel = new Label 
            {
                Text = LineupCount, 
                TextType = TextType.Html
            };
            LineupCountLabel.GestureRecognizers.Add(tapGestureRecognizer);
            innerStackLayout.Children.Add(LineupCountLabel);


            // The starting state is set before the handler is attached, so building the row does
            // not report a change.
            checkbox.IsChecked = IsChecked;
            checkbox.CheckedChanged += (sender, e) =>
            {
                if(!isInitiatorLabel.Text.Equals("N"))
                {
                    // The ID is read from the hidden label at the moment of the change, so editing
                    // that label later changes what is reported.
                    CheckedChangedHandler?.Invoke(PlayerIdLabel.Text, e.Value);
                }
            };

            innerStackLayout.Children.Add (checkbox);

            layout.Children.Add(innerStackLayout);

            return layout;
        }


        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<FlexLayout>).ProvideValue (serviceProvider);
        }
    }
}
