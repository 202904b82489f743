/*
 * Lists the lineups of a StatusUpdateViewModel as items separated by gray lines, following the
 * same pattern as ExposureListView. Setting model wires up PropertyChanged and LineupListUpdated.
 * A LineupList property change triggers Refresh, which rebuilds every child, while
 * LineupListUpdated only rewrites each existing row's ID, text and checkbox. IsFeedAvailable and
 * HasActiveSubscription are read only in Refresh, so a change to either shows only after a
 * rebuild.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IXMETO
{
    public class GenerateListView : StackLayout
    {
        private StatusUpdateViewModel statusUpdateModel;
        public StatusUpdateViewModel model
        {
            get
            {
                return statusUpdateModel;
            }

            set
            {
                // Handlers are moved from the earlier model to the new one.
                if (statusUpdateModel != null)
                {
                    statusUpdateModel.PropertyChanged -= StatusUpdateViewModel_PropertyChanged;
                    statusUpdateModel.LineupListUpdated -= StatusUpdateModel_LineupListUpdated;
                }
                statusUpdateModel = value;
                statusUpdateModel.PropertyChanged += StatusUpdateViewModel_PropertyChanged;
                statusUpdateModel.LineupListUpdated += StatusUpdateModel_LineupListUpdated;
            }
        }

        /// <summary>
        /// The handlers present at that moment are captured into each item when Refresh builds it.
        /// </summary>
        public event Action<string, bool> CheckedChanged;

        public GenerateListView()
        {
            this.Spacing = 3;
        }

        void StatusUpdateViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("LineupList"))
            {
                Refresh();
            }
        }

        public void Refresh()
        {
            int rowCount;

            rowCount = 0;
            this.Children.Clear();
            statusUpdateModel.LineupList.ForEach(lineup => 
            {
                // Each item receives the lineup's full text, its checked state, and the feed and
                // subscription flags as they stand right now.
                var stackLayout = new GenerateLineupItemExt(lineup.ID, lineup.toFullString(), lineup.isChecked, statusUpdateModel.IsFeedAvailable, statusUpdateModel.HasActiveSubscription, CheckedChanged).ProvideValue(null);
                stackLayout.Padding = new Thickness(0, 0, 0, 3);
                this.Children.Add(stackLayout);
                // Separators go only between rows, so n lineups give 2n-1 children.
                if (++rowCount < statusUpdateModel.LineupList.Count)
                {
                    this.Children.Add(new Xamarin.Forms.BoxView()
                    {
                        WidthRequest = 1024,
                        HeightRequest = 1,
                        Color = Color.LightGray,
                        HorizontalOptions = LayoutOptions.Center
                    });
                }
            });
        }

        void StatusUpdateModel_LineupListUpdated()
        {
            int rowCount;

            rowCount = 0;
            // Separators are BoxViews, not StackLayouts, so only item rows advance rowCount and
            // row k pairs with LineupList[k]. The row count must therefore still match the list.
            this.Children.ForEach(view =>
            {
                if (view is Xamarin.Forms.StackLayout)
                {
                    Lineup lineup;
                    Xamarin.Forms.StackLayout container;
                    Xamarin.Forms.CheckBox checkbox;

                    lineup = statusUpdateModel.LineupList[rowCount++];
                    // The item layout is fixed: 0 is the ID label, 1 the full-text label, 2 the
                    // checkbox.
                    container = (Xamarin.Forms.StackLayout)view;
                    ((Label)container.Children[0]).Text = lineup.ID;
                    ((Label)container.Children[1]).Text = lineup.toFullString();
                    checkbox = (Xamarin.Forms.CheckBox)container.Children[2];
                    // Only a differing checked state is written back.
                    if (checkbox.IsChecked != lineup.isChecked)
                    {
                        checkbox.IsChecked = lineup.isChecked;
                    }
                }
            });
        }

    }
}
