/*
 * Builds one selectable player row. A left column holds a hidden id label, an HTML line with name,
 * game and salary, an FPPG line, and optionally news or a headline. A checkbox sits on the right.
 * Tapping the left column toggles the checkbox, and each change is reported with the player id
 * through CheckedChangedHandler. News taps report the id through NewsButtonHandler. What the FPPG
 * area shows depends on IsFeedAvailable, HasSubscription and the account type.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    public class PlayerListItemExt : IMarkupExtension<FlexLayout>
    {
        string Id;
        string PlayerName;
        string GameInfo;
        string Salary;
        string FPPG;
        string Proj;
        string InjuryStatus;
        string Headline;
        bool IsChecked;
        bool IsFeedAvailable;

        bool HasSubscription;
        bool IsHotNews;

        /// <summary>
        /// Both callbacks receive the player Id. Either may be null, because each is called with
        /// ?.Invoke.
        /// </summary>
        Action<string> NewsButtonHandler;
        Action<string, bool> CheckedChangedHandler;

        /// <summary>
        /// Leaves every field at its default, so a row built from it has blank text parts and no
        /// callbacks.
        /// </summary>
        public PlayerListItemExt()
        {
        }

        public PlayerListItemExt(string Id,
            string PlayerName,
            string GameInfo,
            string Salary,
            string FPPG,
            string Proj,
            string InjuryStatus,
            string Headline,
            bool IsChecked,
            bool IsFeedAvailable,
            bool HasSubscription,
            bool IsHotNews,
            Action<string> NewsButtonHandler,
            Action<string, bool> CheckedChangedHandler
            )
        {
            this.Id = Id;
            this.PlayerName = PlayerName;
            this.GameInfo = GameInfo;
            this.Salary = Salary;
            this.FPPG = FPPG;
            this.Proj = Proj;
            this.InjuryStatus = InjuryStatus;
            this.Headline = Headline;
            this.IsChecked = IsChecked;
            this.IsFeedAvailable = IsFeedAvailable;
            this.HasSubscription = HasSubscription;
            this.IsHotNews = IsHotNews;
            this.NewsButtonHandler = NewsButtonHandler;
            this.CheckedChangedHandler = CheckedChangedHandler;
        }

        public FlexLayout ProvideValue(IServiceProvider serviceProvider)
        {
            var checkbox = new CheckBox();
            var checkboxTapHandler = new TapGestureRecognizer();
            // Setting IsChecked raises CheckedChanged, so a tap on the text column reports through
            // the same handler as a direct tap on the checkbox.
            checkboxTapHandler.Tapped += (s, e) => { checkbox.IsChecked = !checkbox.IsChecked; };

            var itemLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            // Hidden label that holds the Id; the handlers read its Text when the event fires.
            var playerId = new Label()
            {
                Text = Id,
            };
            playerId.IsVisible = false;
            itemLayout.Children.Add(playerId);

            var newsBtnHandler = new TapGestureRecognizer();
            // One recognizer is shared by the news image and the headline label, so tapping either
            // opens news for this player.
            newsBtnHandler.Tapped += (s, e) => { NewsButtonHandler?.Invoke(playerId.Text); };

            // The &nbsp; entities space out the parts, e.g.
            // "Name&nbsp;&nbsp;&nbsp;Game&nbsp;&nbsp;&nbsp;Salary".
            var playerInfo = new Label()
            {
                Text = PlayerName + "&nbsp;&nbsp;&nbsp;" + GameInfo + "&nbsp;&nbsp;&nbsp;" + Salary,
                TextType = TextType.Html,
            };
            itemLayout.Children.Add(playerInfo);

            // Starts as the FPPG line only; the subscriber branch may append PROJ and injury
            // status.
            var subscriberInfo = new Label()
            {
                Text = "FPPG:&nbsp;" + FPPG,
                TextType = TextType.Html,
            };

            if (IsFeedAvailable)
            {
                // Feed available but no subscription: FPPG shares a row with a news icon only for
                // premium accounts, and no headline or PROJ is shown.
                if (!HasSubscription)
                {
                    var row = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 10
                    };
                    row.Children.Add(subscriberInfo);

                    if (Utils.GetApp().getAccountType().Equals(AccountType.Premium))
                    {
                        var newsImage = new Image
                        {
                            Source = IsHotNews ? "hot_news.png" : "news.png",
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center
                        };
                        newsImage.GestureRecognizers.Add(newsBtnHandler);
                        row.Children.Add(newsImage);
                    }

                    itemLayout.Children.Add(row);
                }
                else
                {
                    if (!string.IsNullOrEmpty(Proj))
                    {
                        // Example: FPPG "12.5" with Proj "14" gives
                        // "FPPG:&nbsp;12.5&nbsp;&nbsp;&nbsp;PROJ:&nbsp;14".
                        subscriberInfo.Text += "&nbsp;&nbsp;&nbsp;PROJ:&nbsp;" + Proj;
                    }

                    // When both are present, injury status comes after PROJ.
                    if (!string.IsNullOrEmpty(InjuryStatus))
                    {
                        subscriberInfo.Text += "&nbsp;&nbsp;&nbsp;" + InjuryStatus;
                    }

                    itemLayout.Children.Add(subscriberInfo);

                    // Headline row with the headline text and a news icon.
                    var row = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                    };

                    var inSeasonInfo = new Label()
                    {
                        Text = Headline ?? "",
                        TextType = TextType.Html,
                        HorizontalOptions = LayoutOptions.Start,
                    };
                    inSeasonInfo.GestureRecognizers.Add(newsBtnHandler);

                    var newsImage = new Image
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    newsImage.GestureRecognizers.Add(newsBtnHandler);

                    if (!string.IsNullOrEmpty(Headline))
                    {
                        newsImage.Source = IsHotNews ? "hot_news.png" : "news.png";
                    }
                    else
                    {
                        // Without a headline the row is still added but hidden, and the image gets
                        // no source.
                        row.IsVisible = false;
                    }

                    row.Children.Add(inSeasonInfo);
                    row.Children.Add(newsImage);

                    itemLayout.Children.Add(row);
                }
            }
            else
            {
                // No feed: only the plain FPPG line is shown, with no news icon and no PROJ.
                itemLayout.Children.Add(subscriberInfo);
            }

            var rowLayout = new FlexLayout
            {
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Center,
                JustifyContent = FlexJustify.SpaceBetween,
            };
            // The toggle recognizer is on the text column only; the checkbox is a separate child
            // of the row.
            itemLayout.GestureRecognizers.Add(checkboxTapHandler);
            itemLayout.HorizontalOptions = LayoutOptions.Start;
            rowLayout.Children.Add(itemLayout);

            // The initial state is set before CheckedChanged is subscribed, so building the row
            // reports no change.
            checkbox.IsChecked = IsChecked;
            checkbox.HorizontalOptions = LayoutOptions.End;
            checkbox.CheckedChanged += (sender, e) =>
            {
                CheckedChangedHandler?.Invoke(playerId.Text, e.Value);
            };
            rowLayout.Children.Add(checkbox);
            return rowLayout;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<FlexLayout>).ProvideValue(serviceProvider);
        }
    }
}
