/*
 * Builds the block for one position group: a header row and an HTML list of the group's players
 * below it. The header holds the position label on the left and NEWS, LOCK and ADD labels on the
 * right, with NEWS shown only for premium accounts. Every label is tagged with the attached
 * Position property, so shared handlers can read from the sender which group raised the event.
 * Tapping the player list calls AddButtonHandler as if the position label had been tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    public class PlayerGroupExt : IMarkupExtension<StackLayout>
    {
		public string FantasyOperator { get; set; }
		public string League { get; set; }
		public string Position { get; set; }
		public string PlayerList { get; set; }
		public bool ShowNewsIcon { get; set; }
		public bool ShowPriorityIcon { get; set; }

		EventHandler NewsButtonHandler;
		EventHandler PriorityButtonHandler;
		EventHandler AddButtonHandler;

		/// <summary>
		/// Attached property that carries the group's position on each header label; it defaults to
		/// an empty string.
		/// </summary>
		public static readonly BindableProperty PositionProperty =
			BindableProperty.CreateAttached ("Position", typeof(string), typeof(PlayerGroupExt), "");

		public static string GetPosition(BindableObject view)
		{
			return (string)view.GetValue(PositionProperty);
		}

		public static void SetPosition(BindableObject view, string value)
		{
			view.SetValue(PositionProperty, value);
		}

		public PlayerGroupExt ()
		{
		}

		public PlayerGroupExt (string FantasyOperator, 
			string League,
			string Position,
			string PlayerList,
			bool EnableNewsIcon,
			bool EnablePriorityIcon,
			EventHandler NewsButtonHandler,
			EventHandler PriorityButtonHandler,
			EventHandler AddButtonHandler)
		{
            // Example: "QB~FLEX" splits to ["QB", "FLEX"], so Position becomes "FLEX". A value
            // without '~' is kept whole, and "A~B~C" yields "B". Position must not be null here.
            var PositionToks = Position.Split('~');
            this.FantasyOperator = FantasyOperator;
			this.League = League;
            this.Position = PositionToks.Length > 1 ? PositionToks[1] : PositionToks[0];
            this.PlayerList = PlayerList;
			this.ShowNewsIcon = EnableNewsIcon;
			this.ShowPriorityIcon = EnablePriorityIcon;
			this.NewsButtonHandler = NewsButtonHandler;
			this.PriorityButtonHandler = PriorityButtonHandler;
			this.AddButtonHandler = AddButtonHandler;
		}

		public StackLayout ProvideValue (IServiceProvider serviceProvider)
		{
			// Read once per build; it decides only whether the NEWS label is added.
			var premiumAccount = Utils.GetApp().getAccountType().Equals(AccountType.Premium);
			var layout = new StackLayout();

			var positionLayout = new FlexLayout
			{
                Direction = FlexDirection.Row,
				AlignItems = FlexAlignItems.Center,
				JustifyContent = FlexJustify.SpaceBetween,
            };

			// The position label reuses AddButtonHandler, so tapping the position name acts like
			// tapping ADD.
			var positionBtnExt = new TextButtonExt (Position, "PositionBtn", true, true, AddButtonHandler);
			var positionBtn = positionBtnExt.ProvideValue(null);

			var sideLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
			};

			var newsBtnExt = new TextButtonExt ("NEWS", "PositionBtn", ShowNewsIcon, true, NewsButtonHandler);
			var newsBtn = newsBtnExt.ProvideValue(null);

			var priorityBtnExt = new TextButtonExt ("LOCK", "PositionBtn", ShowPriorityIcon, true, PriorityButtonHandler);
			var priorityBtn = priorityBtnExt.ProvideValue(null);

			var addBtnExt = new TextButtonExt ("ADD", "PositionBtn", true, true, AddButtonHandler);
			var addBtn = addBtnExt.ProvideValue(null);

			// Tagging every label lets handlers recover the group via GetPosition on the sender.
			PlayerGroupExt.SetPosition(positionBtn, Position);
			PlayerGroupExt.SetPosition(newsBtn, Position);
			PlayerGroupExt.SetPosition(priorityBtn, Position);
			PlayerGroupExt.SetPosition(addBtn, Position);

			var playerListLabel = new Label ()
			{
				Text = PlayerList,
				TextType = TextType.Html,
				LineBreakMode = LineBreakMode.WordWrap,
			};

			// positionBtn is passed as the sender, so the handler sees the same Position tag that
			// it gets from a direct tap.
			var tapGestureRecognizer = new TapGestureRecognizer ();
			tapGestureRecognizer.Tapped += (s, e) => {
				AddButtonHandler(positionBtn, new EventArgs ());
			};
			playerListLabel.GestureRecognizers.Add (tapGestureRecognizer);

			layout.Children.Add (positionLayout);
			layout.Children.Add (playerListLabel);

			positionLayout.Children.Add (positionBtn);
			positionLayout.Children.Add (sideLayout);

			// NEWS is added only for premium accounts; LOCK and ADD are added regardless.
			if (premiumAccount)
				sideLayout.Children.Add (newsBtn);
			sideLayout.Children.Add (priorityBtn);
			sideLayout.Children.Add (addBtn);

			return layout;
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return (this as IMarkupExtension<StackLayout>).ProvideValue(serviceProvider);
		}
	}
}
