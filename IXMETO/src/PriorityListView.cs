/*
 * Shows a view model's prioritized players as an ordered vertical list of rows with move arrows,
 * divided by thin grey lines, and keeps it in step with the model. A change to
 * PrioritizedPlayerList rebuilds all rows through Refresh. A LineupListUpdated event rewrites the
 * text and news icons of existing rows, matching them to players by position. Required players are
 * marked with "*" or "^" before the bold name. Each row gets its index and arrow choice, and
 * reaches outside code through ShowNewsEvent and ItemMovedEvent, which are handed to the row as it
 * is built.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace IXMETO
{
    public class PriorityListView : StackLayout
    {
        PlayerPriorityViewModel playerPriorityViewModel;
        /// <summary>
        /// Needs a non-null model: null throws when the handlers are attached.
        /// </summary>
        public PlayerPriorityViewModel model
        {
            get { return playerPriorityViewModel; }
            set
            {
                // The earlier model's handlers are detached, so they do not pile up when the
                // model is reassigned.
                if (playerPriorityViewModel != null)
                {
                    playerPriorityViewModel.PropertyChanged -= PlayerPriorityViewModel_PropertyChanged;
                    playerPriorityViewModel.LineupListUpdated -= PlayerPriorityViewModel_LineupListUpdated;
                }
                playerPriorityViewModel = value;
                playerPriorityViewModel.PropertyChanged += PlayerPriorityViewModel_PropertyChanged;
                playerPriorityViewModel.LineupListUpdated += PlayerPriorityViewModel_LineupListUpdated;
            }
        }


        public event Action<string> ShowNewsEvent;
        /// <summary>
        /// Like ShowNewsEvent, its handlers are passed to each row during Refresh, so they must be
        /// subscribed before Refresh for those rows to use them.
        /// </summary>
        public event Action<int, int> ItemMovedEvent;

        public PriorityListView ()
        {
            Spacing = 3;
        }


        private void PlayerPriorityViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals("PrioritizedPlayerList"))
            {
                Refresh();
            }
        }


        /// <summary>
        /// Requires the model to be set. Each call clears and rebuilds all children, one row per
        /// player with a separator line between rows.
        /// </summary>
        public void Refresh ()
        {
            Children.Clear();

            int rowCount = 0;

            playerPriorityViewModel.PrioritizedPlayerList.ForEach((Player player) => 
            {
                String Required = "";

                // Mode 0 marks the player with "*" and any other mode with "^"; a player who is
                // not required gets no mark.
                if(player.Required)
                {
                    if(player.RequiredMode == 0)
                    {
                        Required = "*";
                    }
                    else
                    {
                        Required += "^";
                    }
                }

                String ID = player.ID;
                String Status = "<b>" + Required + player.toNameString(true) + "</b>&nbsp;&nbsp;" + player.Position;
                String GameInfo = player.TeamName + player.GameInfo;
                String Salary = player.toSalaryString();
                String FPPG = player.FPPGString;
                String ProjPts = "";
                String InjuryStatus = "";
                String Headline = "";
                 
                // Projected points, injury status and headline are filled in only under an active
                // subscription.
                if (playerPriorityViewModel.HasActiveSubscription)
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

                // Hot when the news time falls within the last three days; a time that cannot be
                // parsed makes Convert.ToDateTime throw and stops the rebuild.
                if(!String.IsNullOrEmpty(player.NewsLastUpdated))
                {
                    HotNews = DateTime.Now.AddDays(-3) < Convert.ToDateTime(player.NewsLastUpdated);
                }

                var arrow = new PriorityListItemExt.Arrow();

                // Arrows by position: three players get Down, Both, Up in that order, and a single
                // player gets None, since it cannot move.
                if(playerPriorityViewModel.PrioritizedPlayerList.Count == 1)
                {
                    arrow = PriorityListItemExt.Arrow.None;
                }
                else if(rowCount == 0)
                {
                    arrow = PriorityListItemExt.Arrow.Down;
                }
                else if(rowCount == playerPriorityViewModel.PrioritizedPlayerList.Count - 1)
                {
                    arrow = PriorityListItemExt.Arrow.Up;
                }
                else
                {
                    arrow = PriorityListItemExt.Arrow.Both;
                }

                // rowCount is still this row's zero-based index here, because it is incremented
                // only afterwards.
                var layout = new PriorityListItemExt(ID, Status, GameInfo, Salary, FPPG, ProjPts, InjuryStatus, Headline, 
                    playerPriorityViewModel.IsFeedAvailable, playerPriorityViewModel.HasActiveSubscription, 
                    HotNews, rowCount, arrow, ShowNewsEvent, ItemMovedEvent).ProvideValue(null);

                layout.Padding = new Thickness(0, 0, 0, 3);
                Children.Add(layout);

                // No separator goes after the last row.
                if (++rowCount < playerPriorityViewModel.PrioritizedPlayerList.Count)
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
        /// Refreshes text in place without rebuilding, so the list must still hold the same players
        /// in the same order as at the last Refresh.
        /// </summary>
        private void PlayerPriorityViewModel_LineupListUpdated() 
        {
            int rowCount = 0;

            Children.ForEach((View view) => 
            {
                // Separator BoxViews are skipped without advancing rowCount, so the n-th
                // FlexLayout row maps to the n-th player.
                if (view is FlexLayout flexLayout)
                {
                    var player = playerPriorityViewModel.PrioritizedPlayerList[rowCount++];

                    String Required = "";

                    // Same marking rule as in Refresh, so rewritten rows keep their "*" or "^".
                    if(player.Required)
                    {
                        if(player.RequiredMode == 0)
                        {
                            Required = "*";
                        }
                        else
                        {
                            Required += "^";
                        }
                    }

                    Boolean HotNews = false;

                    if (!String.IsNullOrEmpty(player.NewsLastUpdated))
                    {
                        HotNews = DateTime.Now.AddDays(-3) < Convert.ToDateTime(player.NewsLastUpdated);
                    }

                    // The cast requires a StackLayout at index 0 of each row; inside it, 0 holds
                    // the ID, 1 the name, game and salary line, 2 the FPPG text or a stack holding
                    // it, and 3 an optional headline stack.
                    var statusLayout = (StackLayout)flexLayout.Children[0];
                    var status = "<b>" + Required + player.toNameString(true) + "</b>&nbsp;&nbsp;" + player.Position;

                    ((Label)statusLayout.Children[0]).Text = player.ID;
                    ((Label)statusLayout.Children[1]).Text = status + "&nbsp;&nbsp;&nbsp;" + player.TeamName + 
                        player.GameInfo + "&nbsp;&nbsp;&nbsp;" + player.toSalaryString();

                    if (playerPriorityViewModel.IsFeedAvailable)
                    {
                        if (playerPriorityViewModel.HasActiveSubscription)
                        {
                            ((Label)statusLayout.Children[2]).Text = "FPPG:&nbsp;" + player.FPPGString + "&nbsp;&nbsp;&nbsp;PROJ:&nbsp;" + player.ProjectedPointsString;

                            // The injury status is appended to the same stats label, after the
                            // points.
                            if (!String.IsNullOrEmpty(player.InjuryStatus))
                            {
                                ((Label)statusLayout.Children[2]).Text += "&nbsp;&nbsp;&nbsp;" + player.toFullInjuryStatusString();
                            }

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
                            // image rather than a plain label.
                            var fppgLayout = (StackLayout)statusLayout.Children[2];

                            ((Label)fppgLayout.Children[0]).Text = "FPPG:&nbsp;" + player.FPPGString;

                            // The news icon is switched only for premium accounts.
                            if (playerPriorityViewModel.IsPremiumAccount)
                            {
                                ((Image)fppgLayout.Children[1]).Source = HotNews ? "hot_news.png" : "news.png";
                            }
                        }
                    }
                    else
                    {
                        ((Label)statusLayout.Children[2]).Text = "FPPG:&nbsp;" + player.FPPGString;
                    }
                }
            });
        }
    }
}
