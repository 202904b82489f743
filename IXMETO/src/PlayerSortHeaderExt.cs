/*
 * Builds a horizontal row of tappable text labels that set the sort order of a shared player list:
 * SALARY, NAME, FPPG, an optional PROJ, then TEAM. Each label's click handler passes its own label
 * and a PlayerSortKey to SortBy. SortBy calls the list's Sort with that key, moves the underline
 * to the clicked label, then tells the caller through sortChanged. ProvideValue must run before
 * any click, since it sets the currentSortKey that SortBy needs.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    public class PlayerSortHeaderExt : IMarkupExtension<StackLayout>
    {
        List<Player> PlayerList;
        bool showProj;
        /// <summary>
        /// Label that is currently underlined; replaced on every SortBy.
        /// </summary>
        Label currentSortKey;
        Action<PlayerSortKey> sortChanged;

        public PlayerSortHeaderExt(List<Player> PlayerList, bool showProj, Action<PlayerSortKey> sortChanged)
        {
            this.PlayerList = PlayerList;
            this.showProj = showProj;
            this.sortChanged = sortChanged;
        }

        public StackLayout ProvideValue(IServiceProvider serviceProvider)
        {
            var sortHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // SALARY is the starting selection, so its label is stored and underlined right away.
            var salaryBtnExt = new TextButtonExt("SALARY", "SortHeader", true, true, SortBySalary_Clicked);
            currentSortKey = salaryBtnExt.ProvideValue(null);
            currentSortKey.TextDecorations = TextDecorations.Underline;
            sortHeader.Children.Add(currentSortKey);

            var nameBtnExt = new TextButtonExt("NAME", "SortHeader", true, true, SortByName_Clicked);
            sortHeader.Children.Add(nameBtnExt.ProvideValue(null));

            var fppgBtnExt = new TextButtonExt("FPPG", "SortHeader", true, true, SortByFPPG_Clicked);
            sortHeader.Children.Add(fppgBtnExt.ProvideValue(null));

            // PROJ appears only when showProj is true, and then sits between FPPG and TEAM.
            if (showProj)
            {
                var projBtnExt = new TextButtonExt("PROJ", "SortHeader", true, true, SortByProj_Clicked);
                sortHeader.Children.Add(projBtnExt.ProvideValue(null));
            }

            var teamBtnExt = new TextButtonExt("TEAM", "SortHeader", true, true, SortByTeam_Clicked);
            sortHeader.Children.Add(teamBtnExt.ProvideValue(null));

            return sortHeader;
        }

        void SortBySalary_Clicked(object sender, EventArgs e)
        {
            // The cast relies on TextButtonExt passing the tapped label as sender.
            SortBy((Label)sender, PlayerSortKey.Salary);
        }

        void SortByName_Clicked(object sender, EventArgs e)
        {
            SortBy((Label)sender, PlayerSortKey.Name);
        }

        void SortByProj_Clicked(object sender, EventArgs e)
        {
            SortBy((Label)sender, PlayerSortKey.ProjectedPoints);
        }

        void SortByFPPG_Clicked(object sender, EventArgs e)
        {
            SortBy((Label)sender, PlayerSortKey.FPPG);
        }

        void SortByTeam_Clicked(object sender, EventArgs e)
        {
            SortBy((Label)sender, PlayerSortKey.Team);
        }

        void SortBy(Label sortKeyLabel, PlayerSortKey sortKey)
        {
            PlayerList.Sort(sortKey);

            // Removing the old underline first keeps exactly one label marked; clicking the
            // current key again just underlines it again.
            currentSortKey.TextDecorations = TextDecorations.None;
            currentSortKey = sortKeyLabel;
            currentSortKey.TextDecorations = TextDecorations.Underline;

            // The callback runs only after the list has been sorted and the underline moved, so
            // the caller sees the new order.
            sortChanged?.Invoke(sortKey);
        }

        /// <summary>
        /// Forwards to the typed ProvideValue, so both interfaces return the same layout.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<StackLayout>).ProvideValue(serviceProvider);
        }
    }
}
