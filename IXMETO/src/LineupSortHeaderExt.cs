/*
 * Builds a horizontal row of tappable text labels that set the sort order of a shared list of
 * lineups. Each label's click handler passes its own label and a LineupSortKey to SortBy. SortBy
 * calls the list's Sort with that key, moves the underline from the previously chosen label to the
 * clicked one, then tells the caller through the sortChanged callback. ProvideValue must run
 * before any click, because SortBy needs the currentSortKey that ProvideValue sets.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    public class LineupSortHeaderExt : IMarkupExtension<StackLayout>
    {
        List<Lineup> LineupList;
        bool showProj;
        /// <summary>
        /// Label that is currently underlined; set in ProvideValue and replaced on each SortBy.
        /// </summary>
        Label currentSortKey;
        Action<LineupSortKey> sortChanged;

        public LineupSortHeaderExt(List<Lineup> LineupList, bool showProj, Action<LineupSortKey> sortChanged)
        {
            this.LineupList = LineupList;
            this.showProj = showProj;
            this.sortChanged = sortChanged;
        }

        public StackLayout ProvideValue(IServiceProvider serviceProvider)
        {
            var sortHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var locksBtnExt = new TextButtonExt("LOCKS", "SortHeader", true, true, SortByLocks_Clicked);
            sortHeader.Children.Add(locksBtnExt.ProvideValue(null));

            var salaryBtnExt = new TextButtonExt("SALARY", "SortHeader", true, true, SortBySalary_Clicked);
            // SALARY is the starting selection, so its label is stored and underlined before any
            // click.
            currentSortKey = salaryBtnExt.ProvideValue(null);
            currentSortKey.TextDecorations = TextDecorations.Underline;
            sortHeader.Children.Add(currentSortKey);

            var fppgBtnExt = new TextButtonExt("FPPG", "SortHeader", true, true, SortByFPPG_Clicked);
            sortHeader.Children.Add(fppgBtnExt.ProvideValue(null));

            // The PROJ label is added only when showProj is true; LOCKS, SALARY and FPPG are
            // always present.
            if (showProj)
            {
                var projBtnExt = new TextButtonExt("PROJ", "SortHeader", true, true, SortByProj_Clicked);
                sortHeader.Children.Add(projBtnExt.ProvideValue(null));
            }

            return sortHeader;
        }

        void SortByLocks_Clicked(object sender, EventArgs e)
        {
            // The cast relies on TextButtonExt raising its handler with the label itself as
            // sender.
            SortBy((Label)sender, LineupSortKey.Locks);
        }

        void SortBySalary_Clicked(object sender, EventArgs e)
        {
            SortBy((Label)sender, LineupSortKey.Salary);
        }

        void SortByFPPG_Clicked(object sender, EventArgs e)
        {
            SortBy((Label)sender, LineupSortKey.FPPG);
        }

        void SortByProj_Clicked(object sender, EventArgs e)
        {
            SortBy((Label)sender, LineupSortKey.ProjectedPoints);
        }

        void SortBy(Label sortKeyLabel, LineupSortKey sortKey)
        {
            LineupList.Sort(sortKey);

            // Clearing the old underline before reassigning keeps exactly one label marked;
            // clicking the current key again just underlines it again.
            currentSortKey.TextDecorations = TextDecorations.None;
            currentSortKey = sortKeyLabel;
            currentSortKey.TextDecorations = TextDecorations.Underline;

            sortChanged?.Invoke(sortKey);
        }

        /// <summary>
        /// The non-generic member forwards to the typed ProvideValue, so both interfaces return the
        /// same layout.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<StackLayout>).ProvideValue(serviceProvider);
        }
    }
}
