/*
 * Event handlers for a search window's filter controls, all of which re-run the transaction search
 * through btnSearch_Click. Each filter checkbox enables or disables its input controls and moves
 * focus to them. Checkbox and type handlers search again only while WinLoaded is true. The
 * date-range combo box turns each preset index into fixed start and end dates on two date pickers
 * and locks them, or leaves the pickers editable for user-chosen ranges. Handlers that touch the
 * type or category filter call FillCategory before searching, so the category list is rebuilt
 * first. btnSearch_Click runs SearchTransactions and then FillTransToList, selects the first
 * result, and turns the export, edit and delete buttons on or off by whether anything was found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace obbevan
{
    public partial class Search : Window
    {

        #region " Private "

        /// <summary>
        /// Clearing the note filter only disables its text box. The search re-runs only when
        /// WinLoaded is true, so checkbox changes made while it is false update the controls
        /// without searching.
        /// </summary>
        private void cboxNote_Unchecked(object sender, RoutedEventArgs e)
        {
            tboxNoteS.IsEnabled = false;
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// Enabling the amount filter turns on both the relation combo and the amount box, and
        /// focuses the relation combo first.
        /// </summary>
        private void cboxAmount_Checked(object sender, RoutedEventArgs e)
        {
            cboxRel.IsEnabled = true;
            tboxAmountS.IsEnabled = true;
            cboxRel.Focus();
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// Unchecking disables both amount controls but leaves their values as they are.
        /// </summary>
        private void cboxAmount_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxRel.IsEnabled = false;
            tboxAmountS.IsEnabled = false;
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// FillCategory runs on both the checked and unchecked paths, so the category list is
        /// rebuilt whenever the type filter changes state, before any search.
        /// </summary>
        private void cboxType_Checked(object sender, RoutedEventArgs e)
        {
            cboxIncExp.IsEnabled = true;
            FillCategory();
            cboxIncExp.Focus();
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        private void cboxType_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxIncExp.IsEnabled = false;
            FillCategory();
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// clickCategoryCheckBox is set before FillCategory runs and is not reset by any handler
        /// here.
        /// </summary>
        private void cboxCategory_Checked(object sender, RoutedEventArgs e)
        {
            clickCategoryCheckBox = true;
            cboxCat.IsEnabled = true;
            FillCategory();
            // If the refilled list has no selection, the first entry is chosen, so the enabled
            // category combo does not start out empty.
            if (cboxCat.SelectedIndex == -1)
            {
                cboxCat.SelectedIndex = 0;
            }
            cboxCat.Focus();
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// Unchecking only disables the combo; the category list is not refilled and the selection
        /// is kept.
        /// </summary>
        private void cboxCategory_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxCat.IsEnabled = false;
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// Enabling the account filter turns on the account combo and focuses it.
        /// </summary>
        private void cboxAccount1_Checked(object sender, RoutedEventArgs e)
        {
            cboxAccountS.IsEnabled = true;
            cboxAccountS.Focus();
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        private void cboxAccount1_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxAccountS.IsEnabled = false;
            if (WinLoaded)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// SelectionChanged can fire while the window is still being built, before tblockAnd or
        /// dpEnd exist, hence the null check. Each preset sets both SelectedDate and DisplayDate,
        /// so the calendar also opens on that date, and then disables both pickers.
        /// </summary>
        private void cboxDType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tblockAnd != null && dpEnd != null)
            {
                // Index 0 enables both pickers for a user-chosen range and keeps whatever dates
                // they already hold.
                if (cboxDType.SelectedIndex == 0)
                {
                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = true;
                    dpEnd.IsEnabled = true;
                }
                // Index 3 covers 1 January 1990 through today.
                if (cboxDType.SelectedIndex == 3)
                {
                    dpStart.SelectedDate = new DateTime(1990, 1, 1);
                    dpStart.DisplayDate = new DateTime(1990, 1, 1);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 4 is the same range but ends yesterday, one day before today.
                if (cboxDType.SelectedIndex == 4)
                {
                    dpStart.SelectedDate = new DateTime(1990, 1, 1);
                    dpStart.DisplayDate = new DateTime(1990, 1, 1);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day).AddDays(-1);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                if (cboxDType.SelectedIndex == 5)
                {
                    // The week starts on the weekday number held in dweek (DayOfWeek order, Sunday
                    // = 0); start = today minus (today's weekday - dweek). With dweek = 1 and
                    // today a Thursday (4), start is three days back, the Monday, and the end is
                    // six days after it. If today's weekday is below the configured start, dweek
                    // is moved back seven days so the start falls on or before today.
                    int dweek = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < dweek) dweek -= 7;
                    // Worked case for the back-shift: with dweek = 1 and today a Sunday (0), 0 < 1
                    // makes dweek -6, so the start is today minus 6, the previous Monday, and the
                    // end is the coming Sunday, today.
                    dpStart.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek));
                    dpStart.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek));
                    dpEnd.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(6);
                    dpEnd.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(6);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 6 is the week before the current one: seven days before the current week's
                // start through the day before it. In the Thursday example that is the previous
                // Monday through Sunday.
                if (cboxDType.SelectedIndex == 6)
                {
                    int dweek = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < dweek) dweek -= 7;
                    dpStart.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-7);
                    dpStart.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-7);
                    dpEnd.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-1);
                    dpEnd.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 7 goes two weeks back: start minus 14 through start minus 8.
                if (cboxDType.SelectedIndex == 7)
                {
                    int dweek = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < dweek) dweek -= 7;
                    dpStart.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-14);
                    dpStart.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-14);
                    dpEnd.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-8);
                    dpEnd.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-8);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 8 goes three weeks back: start minus 21 through start minus 15.
                if (cboxDType.SelectedIndex == 8)
                {
                    int dweek = MainWindow.ReservedProgramIntParam2;
                    if (Convert.ToInt32(DateTime.Today.DayOfWeek) < dweek) dweek -= 7;
                    dpStart.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-21);
                    dpStart.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-21);
                    dpEnd.SelectedDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-15);
                    dpEnd.DisplayDate = DateTime.Today.AddDays(-1 * (Convert.ToInt32(DateTime.Today.DayOfWeek) - dweek)).AddDays(-15);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 9 is the current month, from the 1st to the day before the 1st of next
                // month; AddMonths(0) leaves the date unchanged. In a leap-year February the end
                // is the 29th.
                if (cboxDType.SelectedIndex == 9)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 10 is the previous month. On 15 March it gives 1 February through the last
                // day of February.
                if (cboxDType.SelectedIndex == 10)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0).AddDays(-1);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(0).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 11 is the month two back, ending the day before the 1st of last month.
                if (cboxDType.SelectedIndex == 11)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1).AddDays(-1);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 12 is the month three back, using the same pattern shifted one month
                // further.
                if (cboxDType.SelectedIndex == 12)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-3);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-3);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2).AddDays(-1);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 13 is the whole current calendar year, 1 January through 31 December.
                if (cboxDType.SelectedIndex == 13)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(1).AddDays(-1);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(1).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 14 is the whole previous calendar year.
                if (cboxDType.SelectedIndex == 14)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpEnd.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddDays(-1);
                    dpEnd.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddDays(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 15 runs from the 1st of this month to today.
                if (cboxDType.SelectedIndex == 15)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    dpEnd.SelectedDate = DateTime.Today;
                    dpEnd.DisplayDate = DateTime.Today;

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 16 is quarter-to-date. Month - (Month - 1) % 3 gives the quarter's first
                // month: for August (8), 7 % 3 = 1, so the start is 1 July; for May, 4 % 3 = 1, so
                // the start is 1 April.
                if (cboxDType.SelectedIndex == 16)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1);
                    dpEnd.SelectedDate = DateTime.Today;
                    dpEnd.DisplayDate = DateTime.Today;

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                if (cboxDType.SelectedIndex == 17)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1);
                    dpEnd.SelectedDate = DateTime.Today;
                    dpEnd.DisplayDate = DateTime.Today;

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 18 is the same span of last month. It runs from the 1st of the previous
                // month to today minus one month, and AddMonths clamps the day, so 31 March gives
                // an end of 28 or 29 February.
                if (cboxDType.SelectedIndex == 18)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                    dpEnd.SelectedDate = DateTime.Today.AddMonths(-1);
                    dpEnd.DisplayDate = DateTime.Today.AddMonths(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 19 is the same part of the previous quarter. On 20 August the start is 1
                // July minus three months, 1 April, and the end is 20 May.
                if (cboxDType.SelectedIndex == 19)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1).AddMonths(-3);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month - (DateTime.Today.Month - 1) % 3, 1).AddMonths(-3);
                    dpEnd.SelectedDate = DateTime.Today.AddMonths(-3);
                    dpEnd.DisplayDate = DateTime.Today.AddMonths(-3);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Index 20 is last year up to the same day: 1 January of last year through today
                // minus one year. On 29 February the end clamps to 28 February.
                if (cboxDType.SelectedIndex == 20)
                {
                    dpStart.SelectedDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpStart.DisplayDate = new DateTime(DateTime.Today.Year, 1, 1).AddYears(-1);
                    dpEnd.SelectedDate = DateTime.Today.AddYears(-1);
                    dpEnd.DisplayDate = DateTime.Today.AddYears(-1);

                    tblockAnd.Foreground = Brushes.Black;
                    dpStart.IsEnabled = false;
                    dpEnd.IsEnabled = false;
                }
                // Indices 1 and 2 leave only the start picker editable and grey the "and" label.
                // Index 1 also sets the start to today, while index 2 keeps the existing start.
                // The end picker is disabled, but its date is not changed here.
                if (cboxDType.SelectedIndex == 1 || cboxDType.SelectedIndex == 2)
                {
                    if (cboxDType.SelectedIndex == 1)
                    {
                        dpStart.SelectedDate = DateTime.Today;
                        dpStart.DisplayDate = DateTime.Today;
                    }
                    tblockAnd.Foreground = Brushes.Gray;
                    dpStart.IsEnabled = true;
                    dpEnd.IsEnabled = false;
                }
            }
            // Unlike the checkbox handlers, this search is not gated on WinLoaded. It runs
            // whenever both pickers exist, even if the preset block above was skipped.
            if (dpStart != null && dpEnd != null)
            {
                btnSearch_Click(this, null);
            }
        }

        /// <summary>
        /// The cboxCat null check guards the same build-order case. The category list is refilled
        /// for the new income/expense choice before searching.
        /// </summary>
        private void cboxIncExp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxCat != null)
            {
                FillCategory();
                if (WinLoaded)
                {
                    btnSearch_Click(this, null);
                }
            }
        }

        /// <summary>
        /// The handlers call this directly with a null event argument, and the body never reads
        /// sender or e.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // An empty amount box is written back as "0" before SearchTransactions runs, so the
            // search never reads an empty amount string.
            if (tboxAmountS.Text == "")
            {
                tboxAmountS.Text = "0";
            }
            // The order matters: the search runs first, then the list is filled, and only then is
            // the item count checked.
            SearchTransactions();
            FillTransToList();
            // With results, the first row is selected and the row actions are enabled. With none,
            // export, edit and delete are disabled, so they cannot act on an empty list.
            if (lstvTrans.Items.Count != 0)
            {
                lstvTrans.SelectedIndex = 0;
                btnExport.IsEnabled = true;
                btnEdit.IsEnabled = true;
                btnDelete.IsEnabled = true;
            }
            else
            {
                btnExport.IsEnabled = false;
                btnEdit.IsEnabled = false;
                btnDelete.IsEnabled = false;
            }
            // The three found-count labels are made visible after each search and are never hidden
            // here.
            tblockTransFound.Visibility = Visibility.Visible;
            tblockIncFound.Visibility = Visibility.Visible;
            tblockExpFound.Visibility = Visibility.Visible;
        }

        #endregion

    }

}
