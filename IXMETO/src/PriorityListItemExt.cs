/*
 * Builds one row of a player priority list as a Xamarin.Forms FlexLayout, with a vertical stack of
 * player text on the left and a column of move arrows on the right. The fields are private, so
 * only the full constructor fills them, and ProvideValue reads them to build a new tree on each
 * call. Tap handlers call back into the supplied delegates, passing either the player id or the
 * current and target list positions. Which stats, headline and news icon appear depends on
 * IsFeedAvailable, HasSubscription and, without a subscription, the app's account type.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    public class PriorityListItemExt : IMarkupExtension<FlexLayout>
    {
        /// <summary>
        /// Picks the move arrows: Up and Both show an up arrow, Down and Both show a down arrow,
        /// and None shows neither.
        /// </summary>
        public enum Arrow {
            Up,
            Down,
            Both,
            None
        }

        private string Id;
        private string PlayerName;
        private string GameInfo;
        private string Salary;
        private string FPPG;
        private string Proj;
        private string InjuryStatus;
        private string Headline;
        private bool IsFeedAvailable;
        private bool HasSubscription;
        private bool IsHotNews;
        /// <summary>
        /// A row at position 3 asks to move to 2 when its up arrow is tapped and to 4 when its down
        /// arrow is tapped; position 0 passes -1 to the handler unchanged.
        /// </summary>
        private int ListPosition;
        private Arrow arrow;
        /// <summary>
        /// Either delegate may be null, in which case the matching taps do nothing.
        /// </summary>
        private Action<string> NewsButtonHandler;
        private Action<int, int> MoveToButtonHandler;

        /// <summary>
        /// Leaves every field at its default: null strings, false flags, position 0 and Arrow.Up,
        /// the enum's zero value. A row built this way shows an up arrow above a blank image.
        /// </summary>
        public PriorityListItemExt()
        {

        }

        public PriorityListItemExt(string Id, string PlayerName, string GameInfo, string Salary, string FPPG, string Proj, string InjuryStatus, string Headline, bool IsFeedAvailable, 
            bool HasSubscription, bool IsHotNews, int ListPosition, Arrow arrow, Action<string> NewsButtonHandler, Action<int, int> MoveToButtonHandler)
        {
            this.Id = Id;
            this.PlayerName = PlayerName;
            this.GameInfo = GameInfo;
            this.Salary = Salary;
            this.FPPG = FPPG;
            this.Proj = Proj;
            this.InjuryStatus = InjuryStatus;
            this.Headline = Headline;
            this.IsFeedAvailable = IsFeedAvailable;
            this.HasSubscription = HasSubscription;
            this.IsHotNews = IsHotNews;
            this.ListPosition = ListPosition;
            this.arrow = arrow;
            this.NewsButtonHandler = NewsButtonHandler;
            this.MoveToButtonHandler = MoveToButtonHandler;
        }

        public FlexLayout ProvideValue(IServiceProvider serviceProvider)
        {
            StackLayout stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            //add player id label, and taps for news open
            Label playerId = new Label() { Text = Id, IsVisible = false };
            // The hidden label carries the id so the news tap handler can read it back from
            // playerId.Text.
            stack.Children.Add(playerId);
            // One recognizer is shared by the headline label and the news icons, so tapping any of
            // them calls NewsButtonHandler with the id.
            var tapped = new TapGestureRecognizer();
            tapped.Tapped += (s, e) =>
            {
                if (NewsButtonHandler != null) {
                    NewsButtonHandler(playerId.Text);
                }
            };

            // Uses the HTML text type so the &nbsp; entities render as non-breaking spaces between
            // name, game info and salary; a null part concatenates as empty text.
            Label playerLabel = new Label
            {
                Text = PlayerName + "&nbsp;&nbsp;&nbsp;" + GameInfo + "&nbsp;&nbsp;&nbsp;" + Salary,
                TextType = TextType.Html
            };

            stack.Children.Add(playerLabel);

            // Used as is when there is no feed, and with projection and injury appended when there
            // is a subscription. The feed-without-subscription branch builds its own FPPG label
            // instead.
            var fppgLabel = new Label()
            {
                Text = "FPPG:&nbsp;" + FPPG,
                TextType = TextType.Html
            };

            if (IsFeedAvailable)
            {
                if (HasSubscription)
                {
                    //add projection, injury status
                    if (!string.IsNullOrEmpty(Proj))
                    {
                        // For example, FPPG "20.5" and Proj "22" give "FPPG: 20.5   PROJ: 22",
                        // joined by non-breaking spaces.
                        fppgLabel.Text += "&nbsp;&nbsp;&nbsp;PROJ:&nbsp;" + Proj;
                    }
                    if(!string.IsNullOrEmpty(InjuryStatus))
                    {
                        fppgLabel.Text += "&nbsp;&nbsp;&nbsp;" + InjuryStatus;
                    }

                    stack.Children.Add(fppgLabel);

                    // The headline row, a tappable label followed by the news icon, appears only
                    // when a headline is present.
                    if (!string.IsNullOrEmpty(Headline))
                    {
                        //add headline and news button properly aligned
                        StackLayout newsStack = new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal
                        };

                        Label newsLabel = new Label()
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            Text = Headline == null ? "" : Headline,
                            TextType = TextType.Html
                        };
                        newsLabel.GestureRecognizers.Add(tapped);
                        // IsHotNews chooses hot_news.png over news.png; the same choice is made in
                        // the branch without a subscription.
                        Image newsIcon = new Image()
                        {
                            Source = IsHotNews ? "hot_news.png" : "news.png",
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center
                        };
                        newsIcon.GestureRecognizers.Add(tapped);

                        newsStack.Children.Add(newsLabel);
                        newsStack.Children.Add(newsIcon);

                        stack.Children.Add(newsStack);
                    }
                }
                else
                {
                    // Without a subscription, the FPPG text and an optional news icon share one
                    // horizontal row, and no projection, injury status or headline is shown.
                    StackLayout headerStack = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 10
                    };
                    Label fppg = new Label()
                    {
                        Text = "FPPG:&nbsp;" + FPPG,
                        TextType = TextType.Html
                    };

                    headerStack.Children.Add(fppg);
                    // The news icon is added here only for a Premium account, as reported by the
                    // app at the moment ProvideValue runs.
                    if (Utils.GetApp().getAccountType().Equals(AccountType.Premium))
                    {
                        Image newsIcon = new Image()
                        {
                            Source = IsHotNews ? "hot_news.png" : "news.png",
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center
                        };

                        newsIcon.GestureRecognizers.Add(tapped);
                        headerStack.Children.Add(newsIcon);
                    }

                    stack.Children.Add(headerStack);
                }
            }
            else
            {
                stack.Children.Add(fppgLabel);
            }

            // SpaceBetween pushes the text stack to the left edge and the arrow column to the
            // right edge of the row.
            FlexLayout flex = new FlexLayout()
            {
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Stretch,
                JustifyContent = FlexJustify.SpaceBetween
            };

            stack.HorizontalOptions = LayoutOptions.Start;
            flex.Children.Add(stack);

            StackLayout arrowStack = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 3
            };

            if(arrow.Equals(Arrow.Up) || arrow.Equals(Arrow.Both))
            {
                Image upIcon = new Image()
                {
                    Source = "up_arrow.png",
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                var upTap = new TapGestureRecognizer();
                upTap.Tapped += (s, e) =>
                {
                    if (MoveToButtonHandler != null)
                    {
                        MoveToButtonHandler(ListPosition, ListPosition - 1);
                    }
                };
                upIcon.GestureRecognizers.Add(upTap);
                arrowStack.Children.Add(upIcon);

                // With Up alone, a blank image fills the slot below the up arrow that the down
                // arrow takes when the value is Both.
                if (arrow.Equals(Arrow.Up))
                {
                    Image blankIcon = new Image()
                    {
                        Source = "blank_arrow.png",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    arrowStack.Children.Add(blankIcon);
                }
            }

            // With Down alone, only the down arrow is added, with no blank image above it.
            if(arrow.Equals(Arrow.Down) || arrow.Equals(Arrow.Both))
            {
                Image downIcon = new Image()
                {
                    Source = "down_arrow.png",
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                var downTap = new TapGestureRecognizer();
                downTap.Tapped += (s, e) =>
                {
                    if (MoveToButtonHandler != null)
                    {
                        MoveToButtonHandler(ListPosition, ListPosition + 1);
                    }
                };
                downIcon.GestureRecognizers.Add(downTap);
                arrowStack.Children.Add(downIcon);
            }

            flex.Children.Add(arrowStack);

            return flex;
        }

        /// <summary>
        /// The non-generic interface method forwards to the typed ProvideValue, so both entry
        /// points build the same row.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<FlexLayout>).ProvideValue(serviceProvider);
        }
    }
}
