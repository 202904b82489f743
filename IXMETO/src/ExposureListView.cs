/*
 * Shows one row per player exposure from an ExposureViewModel, and rebuilds or patches those rows
 * when the model signals a change. Assigning model subscribes to its PropertyChanged and
 * LineupListUpdated events. A change to ExposureList calls Refresh, which discards all children
 * and builds a fresh item for each exposure, with light gray separators between items.
 * LineupListUpdated instead rewrites the text and checkbox of the existing rows in place, so it
 * relies on the children still matching ExposureList in count and order. Checkbox toggles are
 * reported through CheckedChanged, whose handlers are handed to each item when it is built.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IXMETO
{
    public class ExposureListView : StackLayout
    {
        private ExposureViewModel exposureViewModel;
        public ExposureViewModel model
        {
            get
            {
                return exposureViewModel;
            }

            set
            {
                // The handlers leave the earlier model before they join the new one, so each
                // event fires once.
                if (exposureViewModel != null)
                {
                    exposureViewModel.PropertyChanged -= ExposureViewModel_PropertyChanged;
                    exposureViewModel.LineupListUpdated -= ExposureViewModel_LineupListUpdated;
                }
                exposureViewModel = value;
                exposureViewModel.PropertyChanged += ExposureViewModel_PropertyChanged;
                exposureViewModel.LineupListUpdated += ExposureViewModel_LineupListUpdated;
            }
        }

        /// <summary>
        /// Its current handlers are passed by value into each item during Refresh, so handlers
        /// added after a Refresh reach only rows built later.
        /// </summary>
        public event Action<string, bool> CheckedChanged;

        public ExposureListView()
        {
            this.Spacing = 3;
        }

        void ExposureViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to ExposureList rebuilds the rows; every other property name is
            // ignored.
            if (e.PropertyName.Equals("ExposureList"))
            {
                Refresh();
            }
        }

        public void Refresh()
        {
            int rowCount;

            rowCount = 0;
            // Clearing first means the view always mirrors the current list, with no rows left
            // over from an earlier list.
            this.Children.Clear();
            exposureViewModel.ExposureList.ForEach(playerExposure =>
            {
                string progressTitle;
                string progressDetail;
                string nameAndPosition;
                Xamarin.Forms.FlexLayout secondRowStack;

                // SelectedCount is taken over the size of AllLineupPos. For example, 3 selected
                // out of 8 gives 3/8*100 = 37.5, shown in bold as "37.5%". The float casts stop
                // integer division from truncating the ratio to 0.
                progressTitle = "<b>" + ((float)playerExposure.SelectedCount / (float)playerExposure.AllLineupPos.Count * 100).ToString("N1") + "%</b>";
                // The detail divides by PlayerLineupPos.Count, not the AllLineupPos.Count used for
                // the percentage, so the two figures can differ.
                progressDetail = String.Format("({0}/{1} lineups)", playerExposure.SelectedCount, playerExposure.PlayerLineupPos.Count);
                // Two &nbsp; entities separate the name from the position without allowing a line
                // break between them.
                nameAndPosition = playerExposure.Name + "&nbsp;&nbsp;" + playerExposure.Position;
                secondRowStack = new ExposureItemExt(playerExposure.ID, nameAndPosition, progressTitle, progressDetail, playerExposure.IsSelected, CheckedChanged).ProvideValue(null);
                secondRowStack.Padding = new Thickness(0, 0, 0, 3);
                this.Children.Add(secondRowStack);
                // A separator follows each row except the last. For 3 exposures the children are
                // row, line, row, line, row, five in all.
                if (++rowCount < exposureViewModel.ExposureList.Count)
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

        void ExposureViewModel_LineupListUpdated()
        {
            int rowCount;
            PlayerExposure initiatorPlayerExp;

            rowCount = 0;
            initiatorPlayerExp = null;
            // BoxView separators fail the FlexLayout test, so rowCount advances only on item rows
            // and row k is paired with ExposureList[k].
            this.Children.ForEach(view =>
            {
                if (view is Xamarin.Forms.FlexLayout)
                {
                    PlayerExposure playerExposure;
                    string progressTitle;
                    string progressDetail;
                    string nameAndPosition;
                    Xamarin.Forms.FlexLayout secondRowStack;
                    StackLayout Row2Stack;
                    Xamarin.Forms.CheckBox checkbox;

                    // This indexing requires the number of item rows to equal ExposureList.Count;
                    // a shorter list throws, and extra exposures stay unshown.
                    playerExposure = exposureViewModel.ExposureList[rowCount++];
                    progressTitle = "<b>" + ((float)playerExposure.SelectedCount / (float)playerExposure.AllLineupPos.Count * 100).ToString("N1") + "%</b>";
                    progressDetail = String.Format("({0}/{1} lineups)", playerExposure.SelectedCount, playerExposure.PlayerLineupPos.Count);
                    nameAndPosition = playerExposure.Name + "&nbsp;&nbsp;" + playerExposure.Position;
                    // Child positions are fixed by the item layout: 0 is the ID label, 1 the
                    // initiator label, 2 the name, and 3 a StackLayout holding the title, the
                    // detail and the checkbox.
                    secondRowStack = (Xamarin.Forms.FlexLayout)view;
                    ((Label)secondRowStack.Children[0]).Text = playerExposure.ID;
                    ((Label)secondRowStack.Children[1]).Text = playerExposure.IsInitiator;
                    // Only the exact text "Y" marks the initiator.
                    if (playerExposure.IsInitiator.Equals("Y"))
                    {
                        initiatorPlayerExp = playerExposure;
                    }
                    ((Label)secondRowStack.Children[2]).Text = nameAndPosition;
                    Row2Stack = (StackLayout)secondRowStack.Children[3];
                    ((Label)Row2Stack.Children[0]).Text = progressTitle;
                    ((Label)Row2Stack.Children[1]).Text = progressDetail;
                    checkbox = (Xamarin.Forms.CheckBox)Row2Stack.Children[2];
                    // The checkbox is written only when its state differs, so boxes already in
                    // sync are left alone.
                    if (checkbox.IsChecked != playerExposure.IsSelected)
                    {
                        checkbox.IsChecked = playerExposure.IsSelected;
                    }
                }
            });
            // The initiator flag lasts for a single update. Once any row carried "Y", every
            // exposure's IsInitiator and every row's initiator label are cleared after the pass.
            if (initiatorPlayerExp != null)
            {
                exposureViewModel.ExposureList.ForEach(playerExp =>
                {
                    playerExp.IsInitiator = "";
                });
                this.Children.ForEach(view =>
                {
                    if (view is Xamarin.Forms.FlexLayout)
                    {
                        ((Label)((Xamarin.Forms.FlexLayout)view).Children[1]).Text = "";
                    }
                });
            }
        }
    }
}
