/*
 * Shows a view model's prioritized players as a vertical list of checkable rows divided by thin
 * grey lines, and keeps it in step with the model. A change to PrioritizedPlayerList rebuilds
 * every row through Refresh. A LineupListUpdated event instead rewrites the text, news icon and
 * checkbox of the rows already built, matching them to players by position. Which details appear
 * depends on the model's feed, subscription and premium flags. Rows reach outside code through
 * ShowNewsEvent and ItemCheckedEvent, which are handed to each row as it is built.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace IXMETO
{
    public class PlayerListView : StackLayout
    {
        PlayerListViewModel playerListViewModel;
        /// <summary>
        /// The setter needs a model: assigning null throws when the handlers are attached.
        /// </summary>
        public PlayerListViewModel model
        {
            get { return playerListViewModel; }
            set
            {
                // The handlers leave an earlier model first, so only the new model drives this
                // view.
                if (playerListViewModel != null)
                {
                    playerListViewModel.PropertyChanged -= PlayerListViewModel_PropertyChanged;
                    playerListViewModel.LineupListUpdated -= PlayerListViewModel_LineupListUpdated;
                }
                playerListViewModel = value;
                playerListViewModel.PropertyChanged += PlayerListViewModel_PropertyChanged;
                playerListViewModel.LineupListUpdated += PlayerListViewModel_LineupListUpdated;
            }
        }


        /// <summary>
        /// The current handlers of both events are passed to each row during Refresh, so a handler
        /// added after a Refresh does not reach rows already built.
        /// </summary>
        public event Action<string> ShowNewsEvent;
        public event Action<string, bool> ItemCheckedEvent;

        public PlayerListView ()
        {
            Spacing = 3;
        }


        private void PlayerListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored; only a new prioritized list forces a rebuild.
            if(e.PropertyName.Equals("PrioritizedPlayerList"))
            {
                Refresh();
            }
        }


        /// <summary>
        /// Requires the model to be set. Rebuilds from scratch: three players produce five
        /// children, row, line, row, line, row, since a line goes in only between two rows.
        /// </summary>
        public void Refresh ()
        {
            Children.Clear();

            int rowCount = 0;

            playerListViewModel.PrioritizedPlayerList.ForEach((Player player) => 
            {
                String ID = player.ID;
                String Status = "<b>" + player.toNameString(true) + "</b>&nbsp;&nbsp;" + player.Position;
                String GameInfo = player.TeamName + player.GameInfo;
                String Salary = player.toSalaryString();
                String FPPG = player.FPPGString;
                String ProjPts = "";
                String InjuryStatus = "";
                String Headline = "";
                 
                // Contains relies on Player equality, so the checkbox is checked only if the
                // selected list holds the same instance or an equal one; with no list yet, none is.
                Boolean IsChecked = playerListViewModel.SelectedPlayerList != null && playerListViewModel.SelectedPlayerList.Contains(player);

                // Projected points, injury status and headline stay empty unless the model reports
                // an active subscription.
                if (playerListViewModel.HasActiveSubscription)
                {
                    ProjPts = player.ProjectedPointsString;

                    if (!String.IsNullOrEmpty(player.InjuryStatus))
                    {
                      InjuryStatus = player.toFullInjuryStatusString();
                    }

                    if (!String.IsNullOrEmpty(player.Headline))
                    {
                        Headline = player.toHeadlineString();
                    }
                }

                Boolean HotNews = false;

                // News is hot when its time is later than three days before now: updated two days
                // ago is hot, four days ago is not. Convert.ToDateTime parses with the current
                // culture and throws on text it cannot read.
                if(!String.IsNullOrEmpty(player.NewsLastUpdated))
                {
                    HotNews = DateTime.Now.AddDays(-3) < Convert.ToDateTime(player.NewsLastUpdated);
                }

                var layout = new PlayerListItemExt(ID, Status, GameInfo, Salary, FPPG, ProjPts, InjuryStatus, Headline, 
                    IsChecked, playerListViewModel.IsFeedAvailable, playerListViewModel.HasActiveSubscription, 
                    HotNews, ShowNewsEvent, ItemCheckedEvent).ProvideValue(null);

                layout.Padding = new Thickness(0, 0, 0, 3);
                Children.Add(layout);

                // The pre-increment compares the number of rows built so far with the list size,
                // so no line follows the last player.
                if (++rowCount < playerListViewModel.PrioritizedPlayerList.Count)
                {
                    Children.Add(new BoxView
                    {
                        WidthRequest = 1024,
                        HeightRequest = 1,
                        Color = Color.LightGray,
                        HorizontalOptions = LayoutOptions.Center
                    });
                }
            });
        }


        /// <summary>
        /// Updates rows in place, which holds only while the children still mirror the list as it
        /// was at the last Refresh.
        /// </summary>
        private void PlayerListViewModel_LineupListUpdated() 
        {
            int rowCount = 0;

            Children.ForEach((View view) => 
            {
                // Only FlexLayout children are rows; separator BoxViews are skipped without
                // advancing rowCount, so the n-th row maps to the n-th player.
                if (view is FlexLayout flexLayout)
                {
                    var player = playerListViewModel.PrioritizedPlayerList[rowCount++];

                    Boolean IsChecked = playerListViewModel.SelectedPlayerList != null && playerListViewModel.SelectedPlayerList.Contains(player);

                    Boolean HotNews = false;

                    if (!String.IsNullOrEmpty(player.NewsLastUpdated))
                    {
                        HotNews = DateTime.Now.AddDays(-3) < Convert.ToDateTime(player.NewsLastUpdated);
                    }

                    // The casts require a StackLayout at index 0 and a CheckBox at index 1 of each
                    // row; inside the status stack, 0 holds the ID, 1 the name, game and salary
                    // line, 2 the FPPG text or a stack holding it, and 3 an optional headline
                    // stack.
                    var statusLayout = (StackLayout)flexLayout.Children[0];
                    var checkBox = (CheckBox)flexLayout.Children[1];

                    var status = "<b>" + player.toNameString(true) + "</b>&nbsp;&nbsp;" + player.Position;

                    ((Label)statusLayout.Children[0]).Text = player.ID;
                    ((Label)statusLayout.Children[1]).Text = status + "&nbsp;&nbsp;&nbsp;" + player.TeamName + 
                        player.GameInfo + "&nbsp;&nbsp;&nbsp;" + player.toSalaryString();

                    if (playerListViewModel.IsFeedAvailable)
                    {
                        if (playerListViewModel.HasActiveSubscription)
                        {
                            ((Label)statusLayout.Children[2]).Text = "FPPG:&nbsp;" + player.FPPGString + "&nbsp;&nbsp;&nbsp;PROJ:&nbsp;" + player.ProjectedPointsString;

                            // The headline stack may be absent, so the count is checked before
                            // indexing it.
                            if (statusLayout.Children.Count > 3)
                            {
                                var headlineLayout = (StackLayout)statusLayout.Children[3];

                                if (!String.IsNullOrEmpty(player.toHeadlineString()))
                                {
                                    ((Label)headlineLayout.Children[0]).Text = player.toHeadlineString();
                                    ((Image)headlineLayout.Children[1]).Source = HotNews ? "hot_news.png" : "news.png";

                                    headlineLayout.IsVisible = true;
                                }
                                else
                                {
                                    headlineLayout.IsVisible = false;
                                }
                            }

                        }
                        else
                        {
                            // Without a subscription, index 2 is a stack of an FPPG label and an
                            // image, not a plain label.
                            var fppgLayout = (StackLayout)statusLayout.Children[2];

                            ((Label)fppgLayout.Children[0]).Text = "FPPG:&nbsp;" + player.FPPGString;

                            // The news icon is switched only for premium accounts.
                            if (playerListViewModel.IsPremiumAccount)
                            {
                                ((Image)fppgLayout.Children[1]).Source = HotNews ? "hot_news.png" : "news.png";
                            }
                        }
                    }
                    else
                    {
                        ((Label)statusLayout.Children[2]).Text = "FPPG:&nbsp;" + player.FPPGString;
                    }

                    // IsChecked is written only when it differs from the model's selection, so
                    // rows already in the right state are left alone.
                    if(IsChecked != checkBox.IsChecked)
                    {
                        checkBox.IsChecked = IsChecked;
                    }
                }
            });
        }
    }
}
