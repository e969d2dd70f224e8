/*
 * Handlers for the event-search part of the Search window. The date-type combo turns its selected
 * index into a preset start and end date and locks the two date pickers, or unlocks them for a
 * custom range. Each filter checkbox enables or disables its input field. Almost every change
 * re-runs the search through btnSearch1_Click, but only once WinLoaded is true. btnSearch1_Click
 * calls SearchEvents and then FillEventToList, and selecting the first row triggers
 * lstvEvent_SelectionChanged, which loads that row's details and clears the per-field modified
 * flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Windows.Controls;

namespace obbevan
{
    public partial class Search : Window
    {
        #region ---Event Handlers---
        /// <summary>
        /// Each preset index sets both SelectedDate and DisplayDate, so the picker's calendar opens
        /// on the chosen date. All presets from 3 to 20 also disable both pickers, which makes the
        /// range read-only until index 0 is chosen. Index 0 keeps the current dates and unlocks
        /// both pickers for a custom range. The tests are independent ifs, and at most one of them
        /// matches a given index.
        /// </summary>
        private void cboxDType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The date logic is skipped while tblockAnd1 or dpEnd1 is still null, for example when
            // the combo's selection is set during XAML initialization. The search refresh at the
            // end still runs if WinLoaded is true.
            if (tblockAnd1 != null && dpEnd1 != null)
            {
                if (cboxDType1.SelectedIndex == 0)
                {
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = true;
                    dpEnd1.IsEnabled = true;
                }
                if (cboxDType1.SelectedIndex == 3)
                {
                    dpStart1.SelectedDate = new DateTime(1990, 1, 1);
                    dpStart1.DisplayDate = new DateTime(1990, 1, 1);
                    // Building the date from Year/Month/Day gives today at midnight, which is the
                    // same value as DateTime.Today.
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                // Same as index 3, but the range ends yesterday instead of today.
                if (cboxDType1.SelectedIndex == 4)
                {
                    dpStart1.SelectedDate = new DateTime(1990, 1, 1);
                    dpStart1.DisplayDate = new DateTime(1990, 1, 1);
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day).AddDays(-1);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 5)
                {
                    // a is compared with the DayOfWeek number (Sunday 0 to Saturday 6) and marks
                    // the first day of the week. If today's number is below a, a drops by 7 so the
                    // start falls in the previous calendar week. Example with a=1: on a Wednesday
                    // (3) the start is today-(3-1), which is Monday, and the end is six days
                    // later, Sunday. On a Sunday (0), a becomes -6 and the start is today-6, the
                    // Monday before.
                    int a = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < a) a -= 7;
                    dpStart1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a));
                    dpStart1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a));
                    dpEnd1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(6);
                    dpEnd1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(6);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 6)
                {
                    // Uses the same week start as index 5, moved back one week: the range runs
                    // from start-7 to start-1.
                    int a = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < a) a -= 7;
                    dpStart1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-7);
                    dpStart1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-7);
                    dpEnd1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-1);
                    dpEnd1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 7)
                {
                    // Two weeks before the current week: from start-14 to start-8, a seven-day
                    // span.
                    int a = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < a) a -= 7;
                    dpStart1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-14);
                    dpStart1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-14);
                    dpEnd1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-8);
                    dpEnd1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-8);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 8)
                {
                    // Three weeks before the current week: from start-21 to start-15.
                    int a = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < a) a -= 7;
                    dpStart1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-21);
                    dpStart1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-21);
                    dpEnd1.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-15);
                    dpEnd1.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - a)).AddDays(-15);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 9)
                {
                    // The whole current month. The last day is the first of the next month minus
                    // one day, so the month's length never has to be known. For a date in April,
                    // the range is April 1 to April 30.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0);
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 10)
                {
                    // The previous month. AddMonths on the first of the month carries the year
                    // over, so in January this gives December 1 to December 31 of the prior year.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0).AddDays(-1);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 11)
                {
                    // The month two months back, from its first to its last day. The end is the
                    // first of the following month minus one day.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2);
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1).AddDays(-1);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 12)
                {
                    // The month three months back, built the same way as indexes 10 and 11.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-3);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-3);
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2).AddDays(-1);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 13)
                {
                    // The whole current year, from January 1 to December 31 (next January 1 minus
                    // one day).
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(1).AddDays(-1);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(1).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 14)
                {
                    // The whole previous year, which ends the day before January 1 of this year.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpEnd1.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddDays(-1);
                    dpEnd1.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddDays(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 15)
                {
                    // Month to date: from the first of this month through today.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    dpEnd1.SelectedDate = DateTime.Today;
                    dpEnd1.DisplayDate = DateTime.Today;
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 16)
                {
                    // Quarter to date. Month-(Month-1)%3 is the first month of the quarter: August
                    // gives 8-(7%3)=7 (July) and May gives 5-(4%3)=4 (April).
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1);
                    dpEnd1.SelectedDate = DateTime.Today;
                    dpEnd1.DisplayDate = DateTime.Today;
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 17)
                {
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpEnd1.SelectedDate = DateTime.Today;
                    dpEnd1.DisplayDate = DateTime.Today;
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 18)
                {
                    // From the first of last month up to the same day last month. AddMonths clamps
                    // the day, so on March 31 the end becomes the last day of February.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpEnd1.SelectedDate = DateTime.Today.AddMonths(-1);
                    dpEnd1.DisplayDate = DateTime.Today.AddMonths(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 19)
                {
                    // From the start of the previous quarter to the same day three months ago. In
                    // August the quarter starts July 1, so the start is April 1 and the end is the
                    // same day in May.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1).AddMonths(-3);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1).AddMonths(-3);
                    dpEnd1.SelectedDate = DateTime.Today.AddMonths(-3);
                    dpEnd1.DisplayDate = DateTime.Today.AddMonths(-3);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                if (cboxDType1.SelectedIndex == 20)
                {
                    // Last year to date: from January 1 of last year to the same day last year. A
                    // February 29 end is clamped to February 28 by AddYears.
                    dpStart1.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpStart1.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpEnd1.SelectedDate = DateTime.Today.AddYears(-1);
                    dpEnd1.DisplayDate = DateTime.Today.AddYears(-1);
                    tblockAnd1.Foreground = Brushes.Black;
                    dpStart1.IsEnabled = false;
                    dpEnd1.IsEnabled = false;
                }
                // Indexes 1 and 2 use only the start picker. The "and" label is grayed and the end
                // picker disabled to show this. Only index 1 forces the start to today; index 2
                // keeps whatever start date is already set.
                if (cboxDType1.SelectedIndex == 1 || cboxDType1.SelectedIndex == 2)
                {
                    if (cboxDType1.SelectedIndex == 1)
                    {
                        dpStart1.SelectedDate = DateTime.Today;
                        dpStart1.DisplayDate = DateTime.Today;
                    }
                    tblockAnd1.Foreground = Brushes.Gray;
                    dpStart1.IsEnabled = true;
                    dpEnd1.IsEnabled = false;
                }
            }
            // Re-running the search only when WinLoaded is true keeps the handler from searching
            // while controls are still being set up.
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Enabling the name box and focusing it lets the user type the filter right away. The list
        /// is then refreshed with the filter turned on.
        /// </summary>
        private void cboxName1_Checked(object sender, RoutedEventArgs e)
        {
            tboxNameS1.IsEnabled = true;
            tboxNameS1.Focus();
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Disabling the box turns the name filter off, and the search is re-run to drop it.
        /// </summary>
        private void cboxName1_Unchecked(object sender, RoutedEventArgs e)
        {
            tboxNameS1.IsEnabled = false;
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Same pattern as the name filter, applied to the note text box.
        /// </summary>
        private void cboxNote1_Checked(object sender, RoutedEventArgs e)
        {
            tboxNoteS1.IsEnabled = true;
            tboxNoteS1.Focus();
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        private void cboxNote1_Unchecked(object sender, RoutedEventArgs e)
        {
            tboxNoteS1.IsEnabled = false;
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// When no category is selected, the first item is picked so the search never runs with an
        /// enabled but empty category filter.
        /// </summary>
        private void cboxCategory1_Checked(object sender, RoutedEventArgs e)
        {
            cboxCat1.IsEnabled = true;
            if (cboxCat1.SelectedIndex == -1)
            {
                cboxCat1.SelectedIndex = 0;
            }
            cboxCat1.Focus();
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Disables the category list and refreshes the results without that filter.
        /// </summary>
        private void cboxCategory1_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxCat1.IsEnabled = false;
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Same rule as the category filter: an empty priority selection is set to index 0 before
        /// focusing and searching.
        /// </summary>
        private void cboxPriority_Checked(object sender, RoutedEventArgs e)
        {
            cboxPriorityS.IsEnabled = true;
            if (cboxPriorityS.SelectedIndex == -1)
            {
                cboxPriorityS.SelectedIndex = 0;
            }
            cboxPriorityS.Focus();
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        private void cboxPriority_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxPriorityS.IsEnabled = false;
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Enables and focuses the where text box, then refreshes like the other text filters.
        /// </summary>
        private void cboxWhere_Checked(object sender, RoutedEventArgs e)
        {
            tboxWhereS.IsEnabled = true;
            tboxWhereS.Focus();
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        private void cboxWhere_Unchecked(object sender, RoutedEventArgs e)
        {
            tboxWhereS.IsEnabled = false;
            if (this.WinLoaded)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// sender and e are not read, which is why the other handlers call this with this and null.
        /// The list count is checked only after both SearchEvents and FillEventToList have run.
        /// Setting SelectedIndex to 0 fires lstvEvent_SelectionChanged, which loads the first row's
        /// details. Export, Edit and Delete are enabled only when at least one row was found.
        /// </summary>
        private void btnSearch1_Click(object sender, RoutedEventArgs e)
        {
            tblockTransFound1.Visibility = Visibility.Visible;
            SearchEvents();
            FillEventToList();
            if (lstvEvent.Items.Count != 0)
            {
                lstvEvent.SelectedIndex = 0;
                btnExport1.IsEnabled = true;
                btnEdit1.IsEnabled = true;
                btnDelete1.IsEnabled = true;
            }
            else
            {
                btnExport1.IsEnabled = false;
                btnEdit1.IsEnabled = false;
                btnDelete1.IsEnabled = false;
            }
        }
        /// <summary>
        /// Runs when rows are selected or cleared, including the selection made by
        /// btnSearch1_Click.
        /// </summary>
        private void lstvEvent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The row is unselected
            if (lstvEvent.SelectedIndex == -1)
            {
                grdEventDetails.IsEnabled = false;
                btnSaveEvent.IsEnabled = false;
            }
            // The row is selected
            else
            {
                grdEventDetails.IsEnabled = true;
                btnSaveEvent.IsEnabled = true;
                // EnableInputFieldsEvents runs before LoadEventDetails, so the fields are set up
                // before they receive the row's values.
                EnableInputFieldsEvents();
                LoadEventDetails();
            }

            // Called whether or not a row is selected, so the category data is refreshed in both
            // states.
            cmbCategory2_DataChanged();

            // The flags are cleared after loading, so the values just written by LoadEventDetails
            // do not count as user edits.
            IsEventSubjectModified = false;
            IsEventCatModified = false;
            IsEventPriorityModified = false;
            IsEventWhereModified = false;
            IsEventNoteModified = false;

            // The date picker is editable only when exactly one row is selected. It is disabled
            // when several rows are selected.
            if (lstvEvent.SelectedIndex != -1 && lstvEvent.SelectedItems.Count > 1)
            {
                dpDateTime.IsEnabled = false;
            }
            else
            {
                dpDateTime.IsEnabled = true;
            }
        }
        /// <summary>
        /// Enter here calls btnSearch_Click, not btnSearch1_Click, so it runs the other search
        /// handler.
        /// </summary>
        private void tboxNameS_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch_Click(this, null);
            }
        }
        /// <summary>
        /// Enter in the note box also goes to btnSearch_Click.
        /// </summary>
        private void tboxNoteS_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch_Click(this, null);
            }
        }
        /// <summary>
        /// Enter calls btnSearch_Click. The key check below still runs after that call.
        /// </summary>
        private void tboxAmountS_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch_Click(this, null);
            }

            // While the box's IsOpen is false, a numeric-keypad *, /, + or - opens it. DisplayText
            // is then seeded with the current Value, so the typed operator follows the existing
            // number.
            if (tboxAmountS.IsOpen == false)
            {
                if ((e.Key == Key.Multiply)
                    || (e.Key == Key.Divide)
                    || (e.Key == Key.Add)
                    || (e.Key == Key.Subtract)
                    )
                {
                    tboxAmountS.IsOpen = true;
                    tboxAmountS.DisplayText = tboxAmountS.Value.ToString();
                }
            }
        }
        /// <summary>
        /// Enter in the event name filter runs the event search, btnSearch1_Click.
        /// </summary>
        private void tboxNameS1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Enter in the event note filter runs btnSearch1_Click.
        /// </summary>
        private void tboxNoteS1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Enter in the where filter runs btnSearch1_Click.
        /// </summary>
        private void tboxWhereS_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Enter runs btnSearch1_Click.
        /// </summary>
        private void tboxAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch1_Click(this, null);
            }

            // Escape closes the window only while IsOpen is false. When the box is open, this
            // handler does not close the window on Escape.
            if (tboxAmount.IsOpen == false)
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            }
        }
        #endregion
    }
}
