/*
 * Event handlers of the main window that drive the month and account selectors for the calendar,
 * statistics and report views, plus a few menu actions and a recurrence cleanup helper. Each view
 * keeps its chosen months as signed month offsets added to a base date: todaySelectedMonthDiff,
 * the StatB/StatE pair and the RepB/RepE pair. Arrow buttons, month combo boxes and year spinners
 * adjust these offsets, and LoadSelectedMonthName turns them back into header labels. Calendar and
 * report changes regenerate at once, while statistics changes only reveal btnGenerate and wait for
 * a click.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Schema;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using obbevan;



namespace obbevan
{
    public partial class
    MainWindow : System.Windows.Window
    {
        private void mmExportEvent_Click(object sender, RoutedEventArgs e)
        {
            // Opens the export dialog modally. A stored width is applied only when winSizes has an
            // entry under the window's WinName plus "W"; otherwise the dialog keeps its own
            // default width.
            ExportEventWindowC ExportEventWindow = new ExportEventWindowC();
            double winWidth;
            if (winSizes.TryGetValue(ExportEventWindow.WinName + "W", out winWidth))
            { ExportEventWindow.Width = winWidth; }
            // Setting Owner before ShowDialog ties the modal dialog to this window, so it is
            // centred over it and minimised with it.
            ExportEventWindow.Owner = this;
            ExportEventWindow.ShowDialog();
        }

        private void mmQuit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void mmActivation_Click(object sender, RoutedEventArgs e)
        {
            // The activation dialog runs modally, so the checks below run only after it has closed
            // and can read whatever state it left behind.
            ActivationWindowC ActivationWindow =new ActivationWindowC();
            ActivationWindow.Owner = this;
            ActivationWindow.ShowDialog();

            // The menu entry is disabled only when both aname and act hold at least one item; if
            // either is still empty, activation can be opened again.
            if (aname.Count != 0 && act.Count != 0)
            {
                mmActivation.IsEnabled = false;
            }

            // The child dialog can ask for the whole application window to close through
            // ChildCloseFromToolbar, and that request is honoured here once it returns.
            if (ChildCloseFromToolbar == true)
            {
                this.Close();
            }
        }

        private void cboxAcc_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 means no selection, and then pfCalendar.account keeps its previous value.
            // Index 0 is the "All account" entry; any other index uses the item's text as the
            // account name.
            if (cboxAcc.SelectedIndex != -1)
            {
                if (cboxAcc.SelectedIndex == 0)
                {
                    pfCalendar.account = "All account";
                }
                else
                {
                    pfCalendar.account = cboxAcc.SelectedItem.ToString();
                }
            }
            // The calendar is rebuilt right away for the new account, which also hides
            // btnGenerateCal again at the end of that handler.
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
            btnGenerateCal_Click(this, null);
        }

        private void cboxAcc1_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Changing the statistics account does not regenerate anything; it only shows
            // btnGenerate, and btnGenerate_Click_1 reads cboxAcc1 itself when clicked.
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void cboxAcc2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null SelectedItem leaves AccountRep unchanged, but the report is still regenerated
            // below with the previous account.
            if (cboxAcc2.SelectedItem != null)
            {
                if (cboxAcc2.SelectedIndex == 0)
                {
                    AccountRep = "All account";
                }
                else
                {
                    AccountRep = cboxAcc2.SelectedItem.ToString();
                }
            }
            // The trends category list depends on AccountRep through the transfer filter, so it is
            // rebuilt before the report is regenerated.
            if (tbtnTotal.IsChecked != true)
            {
                LoadToComboBoxReportTrends();
            }
            // The report is regenerated on every account change, whether or not the trends list
            // was rebuilt.
            btnGenerateRep_Click_1(this, null);
        }

        private void btnPrevMonth_Click(object sender, RoutedEventArgs e)
        {
            // The candidate month is computed before the offset is changed, so the offset moves
            // only if the new month stays in 1990 or later. At the limit the offset stays put, yet
            // the calendar is still regenerated below.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff - 1);
            if (chosenDate.Year >= 1990)
            {
                todaySelectedMonthDiff--;
                // Example: with a base of March 2024 and an offset of -2 (January 2024), one step
                // back gives -3 and December 2023, so the year spinner drops to 2023.
                lblYear.Value = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff).Year;
                // fromProgram stays true while the combo box is moved to the new month, so
                // cboxMonth_SelectionChanged skips its offset arithmetic and does not apply the
                // change a second time.
                this.fromProgram = true;
                LoadCurrentMonthToCBox();
                this.fromProgram = false;
            }
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
            btnGenerateCal_Click(this, null);
        }

        private void btnNextMonth_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors btnPrevMonth_Click with an upper bound: the offset grows only while the next
            // month stays in 2099 or earlier.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff + 1);
            if (chosenDate.Year <= 2099)
            {
                todaySelectedMonthDiff++;
                lblYear.Value = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff).Year;
                this.fromProgram = true;
                LoadCurrentMonthToCBox();
                this.fromProgram = false;
            }
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
            btnGenerateCal_Click(this, null);
        }

        private void LoadSelectedMonthName()
        {
            // The calendar header always comes from pfCalendar.calendarFirstDayP and not from the
            // offset, so it shows the month the grid was actually built for.
            this.lblSelectedMonth.Content = pfCalendar.calendarFirstDayP.ToString("MMMM yyyy", this.cultInfo);

            // statisztika
            if (obbevan.Statistics2.Intervals.Count == 0)
            {
                // With no stored statistics intervals the label is built from the two offsets.
                // Equal offsets give a single month name, different offsets give a "begin - end"
                // range.
                if (todaySelectedMonthDiffStatB != todaySelectedMonthDiffStatE)
                {
                    this.lblSelectedMonthStat.Content = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).ToString("MMMM yyyy", this.cultInfo)
                        + " - " + this.pfStatistics.endDate.AddMonths(todaySelectedMonthDiffStatE).ToString("MMMM yyyy", this.cultInfo);
                }
                else
                {
                    this.lblSelectedMonthStat.Content = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).ToString("MMMM yyyy", this.cultInfo);
                }
            }
            else
            {
                // A list of exactly two intervals shows only the first interval's month. A list of
                // one interval matches neither branch and leaves the label as it was.
                if (obbevan.Statistics2.Intervals.Count == 2)
                {
                    this.lblSelectedMonthStat.Content = obbevan.Statistics2.Intervals[0].Begin.ToString("MMMM yyyy", this.cultInfo);
                }

                if (obbevan.Statistics2.Intervals.Count > 2)
                {
                    // The range ends at the Begin of the one-before-last interval, not the last
                    // one. For example, four intervals beginning in Jan, Feb, Mar and Apr give
                    // "January - March".
                    this.lblSelectedMonthStat.Content = obbevan.Statistics2.Intervals[0].Begin.ToString("MMMM yyyy", this.cultInfo) + " - " +
                                                        obbevan.Statistics2.Intervals[obbevan.Statistics2.Intervals.Count - 2].Begin.ToString("MMMM yyyy", this.cultInfo);
                }
            }

            //riport
            if (obbevan.Reports.BalanceRepInt.Count == 0)
            {
                // The report label follows the same offset rule as the statistics label when
                // BalanceRepInt is empty.
                if (todaySelectedMonthDiffRepB != todaySelectedMonthDiffRepE)
                {
                    this.lblSelectedMonthRep.Content = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).ToString("MMMM yyyy", this.cultInfo)
                        + " - " + this.pfReports.endDate.AddMonths(todaySelectedMonthDiffRepE).ToString("MMMM yyyy", this.cultInfo);
                }
                else
                {
                    this.lblSelectedMonthRep.Content = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).ToString("MMMM yyyy", this.cultInfo);
                }
            }
            else
            {
                // Chart numbers 0 and 1 take their range from BalanceRepInt, where the last
                // entry's Begin closes the range. Chart numbers 2 and 3 use beginDateTemp and
                // endDateTemp1; any other number leaves the label unchanged.
                if (obbevan.Reports.VisibleChartNumber == 0 || obbevan.Reports.VisibleChartNumber == 1)
                {
                    if (obbevan.Reports.BalanceRepInt.Count == 1)
                    {
                        this.lblSelectedMonthRep.Content = obbevan.Reports.BalanceRepInt[0].Begin.ToString("MMMM yyyy", this.cultInfo);
                    }

                    if (obbevan.Reports.BalanceRepInt.Count > 1)
                    {
                        this.lblSelectedMonthRep.Content = obbevan.Reports.BalanceRepInt[0].Begin.ToString("MMMM yyyy", this.cultInfo) + " - " +
                                                           obbevan.Reports.BalanceRepInt[obbevan.Reports.BalanceRepInt.Count - 1].Begin.ToString("MMMM yyyy", this.cultInfo);
                    }
                }

                if (obbevan.Reports.VisibleChartNumber == 2 || obbevan.Reports.VisibleChartNumber == 3)
                {

                    // The dates are compared as formatted "MMMM yyyy" text, so two dates in the
                    // same calendar month count as equal even when their days differ.
                    if (obbevan.Reports.beginDateTemp.ToString("MMMM yyyy", this.cultInfo) == obbevan.Reports.endDateTemp1.ToString("MMMM yyyy", this.cultInfo))
                    {
                        this.lblSelectedMonthRep.Content = obbevan.Reports.beginDateTemp.ToString("MMMM yyyy", this.cultInfo);
                    }
                    else
                    {
                        this.lblSelectedMonthRep.Content = obbevan.Reports.beginDateTemp.ToString("MMMM yyyy", this.cultInfo) + " - " +
                                                           obbevan.Reports.endDateTemp1.ToString("MMMM yyyy", this.cultInfo);
                    }

                }
            }

            // All five year spinners are resynchronised from their offsets, so a year typed but
            // not yet applied is overwritten whenever this method runs.
            lblYear.Value = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff).Year;
            lblYear1.Value = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).Year;
            lblYear2.Value = this.pfStatistics.endDate.AddMonths(todaySelectedMonthDiffStatE).Year;
            lblYear3.Value = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).Year;
            lblYear4.Value = this.pfReports.endDate.AddMonths(todaySelectedMonthDiffRepE).Year;
        }

        private void cboxMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only user selections are turned into an offset change; updates made by code while
            // fromProgram is true are skipped here, though the calendar is still regenerated
            // below.
            if (cboxMonth.SelectedIndex != -1 && !this.fromProgram)
            {
                int todaySelMonth = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff).Month;
                // The combo box index is taken as month number minus one, so the items must run
                // January to December. Example: offset 2 from a January base is March (3);
                // choosing index 7 (August, 8) adds 8 - 3 = 5, giving offset 7.
                todaySelectedMonthDiff = todaySelectedMonthDiff + (cboxMonth.SelectedIndex + 1 - todaySelMonth);
                this.LoadSelectedMonthName();
            }

            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
            btnGenerateCal_Click(this, null);
        }

        private void LoadCurrentMonthToCBox()
        {
            if (cboxMonth.SelectedIndex != -1)
            {
                // Both branches select the same text: the month name of base date plus offset in
                // cultInfo. The combo box values must match that culture's month names for the
                // selection to take.
                this.cboxMonth.SelectedValue = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff).ToString("MMMM", this.cultInfo);
            }
            else
            {
                this.cboxMonth.SelectedValue = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff).ToString("MMMM", this.cultInfo);
            }
        }

        private void LoadCurrentMonth1ToCBox()
        {
            if (cboxMonth1.SelectedIndex != -1)
            {
                // Once the combo box has a selection, the month name comes from the statistics
                // base date; before that, from BaseDateforLayout with the same offset.
                this.cboxMonth1.SelectedValue = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).ToString("MMMM", this.cultInfo);
            }
            else
            {
                this.cboxMonth1.SelectedValue = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffStatB).ToString("MMMM", this.cultInfo);
            }
        }

        private void LoadCurrentMonth2ToCBox()
        {
            if (cboxMonth2.SelectedIndex != -1)
            {
                // Same rule as LoadCurrentMonth1ToCBox, using the statistics end date and the end
                // offset.
                this.cboxMonth2.SelectedValue = this.pfStatistics.endDate.AddMonths(todaySelectedMonthDiffStatE).ToString("MMMM", this.cultInfo);
            }
            else
            {
                this.cboxMonth2.SelectedValue = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffStatE).ToString("MMMM", this.cultInfo);
            }
        }

        private void LoadCurrentMonth3ToCBox()
        {
            if (cboxMonth3.SelectedIndex != -1)
            {
                // Same rule as LoadCurrentMonth1ToCBox, using the report begin date and the report
                // begin offset.
                this.cboxMonth3.SelectedValue = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).ToString("MMMM", this.cultInfo);
            }
            else
            {
                this.cboxMonth3.SelectedValue = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffRepB).ToString("MMMM", this.cultInfo);
            }
        }

        private void LoadCurrentMonth4ToCBox()
        {
            if (cboxMonth4.SelectedIndex != -1)
            {
                // Same rule as LoadCurrentMonth1ToCBox, using the report end date and the report
                // end offset.
                this.cboxMonth4.SelectedValue = this.pfReports.endDate.AddMonths(todaySelectedMonthDiffRepE).ToString("MMMM", this.cultInfo);
            }
            else
            {
                this.cboxMonth4.SelectedValue = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffRepE).ToString("MMMM", this.cultInfo);
            }
        }

        private void btnPrevMonth1_Click(object sender, RoutedEventArgs e)
        {
            // The 1990 bound is checked against BaseDateforLayout, while the year spinner below is
            // set from pfStatistics.baseDate with the same offset.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffStatB - 1);
            if (chosenDate.Year >= 1990)
            {
                todaySelectedMonthDiffStatB--;
                this.LoadCurrentMonth1ToCBox();
                // Statistics month changes are only staged: the offset and spinner update, but
                // nothing is regenerated until btnGenerate is clicked.
                lblYear1.Value = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).Year;
            }
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void btnNextMonth1_Click(object sender, RoutedEventArgs e)
        {
            // Upper counterpart of btnPrevMonth1_Click, limited to months in 2099 or earlier.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffStatB + 1);
            if (chosenDate.Year <= 2099)
            {
                todaySelectedMonthDiffStatB++;
                this.LoadCurrentMonth1ToCBox();
                lblYear1.Value = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).Year;
            }
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void btnPrevMonth2_Click(object sender, RoutedEventArgs e)
        {
            // Moves the statistics end offset back one month, limited to 1990 or later, and
            // updates the end month combo box and its year spinner.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffStatE - 1);
            if (chosenDate.Year >= 1990)
            {
                todaySelectedMonthDiffStatE--;
                this.LoadCurrentMonth2ToCBox();
                lblYear2.Value = this.pfStatistics.endDate.AddMonths(todaySelectedMonthDiffStatE).Year;
            }
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void btnNextMonth2_Click(object sender, RoutedEventArgs e)
        {
            // Moves the statistics end offset forward one month, limited to 2099 or earlier.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffStatE + 1);
            if (chosenDate.Year <= 2099)
            {
                todaySelectedMonthDiffStatE++;
                this.LoadCurrentMonth2ToCBox();
                lblYear2.Value = this.pfStatistics.endDate.AddMonths(todaySelectedMonthDiffStatE).Year;
            }
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void cboxMonth1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxMonth1.SelectedIndex != -1)
            {
                // Same arithmetic as cboxMonth_SelectionChanged, applied to the statistics begin
                // offset and measured from pfStatistics.baseDate. There is no fromProgram guard
                // here, so code-driven selections also pass through it.
                int statSelMonth = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).Month;
                todaySelectedMonthDiffStatB = todaySelectedMonthDiffStatB + (cboxMonth1.SelectedIndex + 1 - statSelMonth);
            }
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void cboxMonth2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxMonth2.SelectedIndex != -1)
            {
                // Same arithmetic for the statistics end offset, measured from
                // pfStatistics.endDate.
                int statSelMonth = this.pfStatistics.endDate.AddMonths(todaySelectedMonthDiffStatE).Month;
                todaySelectedMonthDiffStatE = todaySelectedMonthDiffStatE + (cboxMonth2.SelectedIndex + 1 - statSelMonth);
            }
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void btnGenerateCal_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor overrides every element's cursor while the grid is built and is
            // cleared by assigning null right after.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            this.pfCalendar.CreateCalendarGrid();
            System.Windows.Input.Mouse.OverrideCursor = null;

            // The chart and the five monthly totals are read from pfCalendar only after
            // CreateCalendarGrid has run for the selected month and account.
            this.CreateMonthlyRunBalChart();

            this.tblockMonthlyIBalance.Text = this.CurrencyToString(this.pfCalendar.monthlyIBalance);
            this.tblockMonthlyIncome.Text = this.CurrencyToString(this.pfCalendar.monthlyIncome);
            this.tblockMonthlyExpense.Text = this.CurrencyToString(this.pfCalendar.monthlyExpense);
            this.tblockMonthlyBalance.Text = this.CurrencyToString(this.pfCalendar.monthlyBalance);
            this.tblockMonthlyEBalance.Text = this.CurrencyToString(this.pfCalendar.monthlyEBalance);
            this.LoadSelectedMonthName();
            // Hiding the button marks the calendar as current; every selector change shows it
            // again before calling this handler.
            btnGenerateCal.IsEnabled = false;
            btnGenerateCal.Visibility = Visibility.Collapsed;
        }

        private void btnGenerate_Click_1(object sender, RoutedEventArgs e)
        {
            // Two checks run before generating: the begin offset must not be after the end offset,
            // and the span may be at most 120 months. Example: begin -3 and end 2 span 5 months
            // and pass; begin 0 and end 121 fail the second check.
            if (todaySelectedMonthDiffStatB <= todaySelectedMonthDiffStatE)
            {
                if (todaySelectedMonthDiffStatE - todaySelectedMonthDiffStatB <= 120)
                {
                    // Index 0 of cboxAcc1 stands for all accounts; any other index uses the
                    // selected value's text as AccountStat for pfStatistics.Generate.
                    if (this.cboxAcc1.SelectedIndex == 0)
                    {
                        AccountStat = "All account";
                    }
                    else
                    {
                        AccountStat = this.cboxAcc1.SelectedValue.ToString();
                    }
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    this.pfStatistics.Generate();
                    System.Windows.Input.Mouse.OverrideCursor = null;

                    // The header label is refreshed after Generate, since LoadSelectedMonthName
                    // reads the intervals that generation leaves in Statistics2.
                    this.LoadSelectedMonthName();
                    btnExportStat.IsEnabled = true;
                }
                else
                {
                    // The English text is a fallback. When the Lang dictionary holds an entry
                    // under the given key, that localized string is shown instead, and the title
                    // is looked up the same way.
                    string msg = "Too long interval. The interval must be smaller than 10 years.";
                    string msg1 = "Warning";
                    string s1 = "";
                    string s2 = "";
                    if (Lang.TryGetValue("0506", out s1))
                    { msg = s1; }
                    if (Lang.TryGetValue("9800", out s2))
                    { msg1 = s2; }
                    System.Windows.MessageBox.Show(msg, msg1, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                string msg = "The first month must be earlier than the last one.";
                string msg1 = "Warning";
                string s1 = "";
                string s2 = "";
                if (Lang.TryGetValue("0507", out s1))
                { msg = s1; }
                if (Lang.TryGetValue("9800", out s2))
                { msg1 = s2; }
                System.Windows.MessageBox.Show(msg, msg1, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // These lines run after either warning too, so btnGenerate is hidden and the save and
            // context menu are enabled even when nothing was generated.
            btnGenerate.IsEnabled = false;
            btnGenerate.Visibility = Visibility.Collapsed;
            mmSaveCal.IsEnabled = true;
            CM.IsEnabled = true;
        }

        private void btnPrevMonth3_Click(object sender, RoutedEventArgs e)
        {
            // Report begin counterpart of btnPrevMonth_Click. Unlike statistics, the report is
            // regenerated at once, even when the 1990 bound blocked the move.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffRepB - 1);
            if (chosenDate.Year >= 1990)
            {
                todaySelectedMonthDiffRepB--;
                this.LoadCurrentMonth3ToCBox();
                lblYear3.Value = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).Year;
            }
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            btnGenerateRep_Click_1(this, null);
        }

        private void btnNextMonth3_Click(object sender, RoutedEventArgs e)
        {
            // Moves the report begin offset forward, limited to 2099, and regenerates the report.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffRepB + 1);
            if (chosenDate.Year <= 2099)
            {
                todaySelectedMonthDiffRepB++;
                this.LoadCurrentMonth3ToCBox();
                lblYear3.Value = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).Year;
            }
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            btnGenerateRep_Click_1(this, null);
        }

        private void btnPrevMonth4_Click(object sender, RoutedEventArgs e)
        {
            // Moves the report end offset back, limited to 1990, and regenerates the report.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffRepE - 1);
            if (chosenDate.Year >= 1990)
            {
                todaySelectedMonthDiffRepE--;
                this.LoadCurrentMonth4ToCBox();
                lblYear4.Value = this.pfReports.endDate.AddMonths(todaySelectedMonthDiffRepE).Year;
            }
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            btnGenerateRep_Click_1(this, null);
        }

        private void btnNextMonth4_Click(object sender, RoutedEventArgs e)
        {
            // Moves the report end offset forward, limited to 2099, and regenerates the report.
            var chosenDate = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiffRepE + 1);
            if (chosenDate.Year <= 2099)
            {
                todaySelectedMonthDiffRepE++;
                this.LoadCurrentMonth4ToCBox();
                lblYear4.Value = this.pfReports.endDate.AddMonths(todaySelectedMonthDiffRepE).Year;
            }
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            btnGenerateRep_Click_1(this, null);
        }

        private void cboxMonth3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxMonth3.SelectedIndex != -1)
            {
                // Same month arithmetic as the other month combo boxes, measured from
                // pfReports.beginDate; the report is regenerated right after.
                int repSelMonth = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).Month;
                todaySelectedMonthDiffRepB = todaySelectedMonthDiffRepB + (cboxMonth3.SelectedIndex + 1 - repSelMonth);
            }
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            btnGenerateRep_Click_1(this, null);
        }

        private void cboxMonth4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxMonth4.SelectedIndex != -1)
            {
                // Same arithmetic for the report end offset, measured from pfReports.endDate.
                int repSelMonth = this.pfReports.endDate.AddMonths(todaySelectedMonthDiffRepE).Month;
                todaySelectedMonthDiffRepE = todaySelectedMonthDiffRepE + (cboxMonth4.SelectedIndex + 1 - repSelMonth);
            }
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            btnGenerateRep_Click_1(this, null);
        }

        private void lblYear_LostFocus(object sender, RoutedEventArgs e)
        {
            // A typed year is applied as whole years added to the offset. Example: offset pointing
            // at March 2024 with 2026 typed adds 12 * 2 = 24 months, giving March 2026. The month
            // is kept.
            int todaySelYear = this.BaseDateforLayout.AddMonths(todaySelectedMonthDiff).Year;
            todaySelectedMonthDiff = todaySelectedMonthDiff + 12 * (Convert.ToInt32(lblYear.Value) - todaySelYear);
            this.LoadSelectedMonthName();
            // The month combo box is realigned under fromProgram so its handler does not recompute
            // the offset; that handler still regenerates the calendar.
            this.fromProgram = true;
            LoadCurrentMonthToCBox();
            this.fromProgram = false;
        }

        private void lblYear1_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same whole-year shift for the statistics begin offset. Nothing else is refreshed
            // until btnGenerate is used.
            int statSelYear = this.pfStatistics.baseDate.AddMonths(todaySelectedMonthDiffStatB).Year;
            todaySelectedMonthDiffStatB = todaySelectedMonthDiffStatB + 12 * (Convert.ToInt32(lblYear1.Value) - statSelYear);
        }

        private void lblYear2_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same whole-year shift for the statistics end offset.
            int statSelYear = this.pfStatistics.endDate.AddMonths(todaySelectedMonthDiffStatE).Year;
            todaySelectedMonthDiffStatE = todaySelectedMonthDiffStatE + 12 * (Convert.ToInt32(lblYear2.Value) - statSelYear);
        }

        private void lblYear3_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same whole-year shift for the report begin offset, without regenerating the report.
            int repSelYear = this.pfReports.beginDate.AddMonths(todaySelectedMonthDiffRepB).Year;
            todaySelectedMonthDiffRepB = todaySelectedMonthDiffRepB + 12 * (Convert.ToInt32(lblYear3.Value) - repSelYear);
        }

        private void lblYear4_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same whole-year shift for the report end offset.
            int repSelYear = this.pfReports.endDate.AddMonths(todaySelectedMonthDiffRepE).Year;
            todaySelectedMonthDiffRepE = todaySelectedMonthDiffRepE + 12 * (Convert.ToInt32(lblYear4.Value) - repSelYear);
        }

        private void LoadToComboBoxReportTrends()
        {
            // cboxType items and cBoxTypeSelectedTypes are parallel lists: the item at index i is
            // reported with the number at index i. They are cleared and filled together to stay
            // aligned.
            this.cboxType.Items.Clear();
            this.cBoxTypeSelectedTypes.Clear();

            this.cboxType.Items.Add("Income, expense, running balance");
            // -2 and -1 mark the two combined entries, so these sentinels cannot clash with
            // category numbers taken from TransCategories.
            this.cBoxTypeSelectedTypes.Add(-2);
            this.cboxType.Items.Add("Income, expense");
            this.cBoxTypeSelectedTypes.Add(-1);

            string[] strparent = new string[2] { "Income", "Expense" };

            // Category type 0 is listed first with the "Income" prefix and type 1 with "Expense".
            // Within each type, every top-level category (Parent 0) is followed by its own
            // children.
            for (int i = 0; i < 2; i++)
            {
                foreach (TransCat trcp in TransCategories)
                {

                    if (trcp.Parent == 0 && trcp.CategoryType == i)
                    {
                        // && binds tighter than ||, so this reads as "not a transfer and all
                        // accounts" or "a specific account". Transfer categories are hidden only
                        // when all accounts are selected.
                        if (!this.IsTransferCategory(trcp.Name, trcp.CategoryType) && AccountRep == "All account" || AccountRep != "All account")
                        {
                            // Only the parent label goes through AddTransferToList; child labels
                            // use the parent's plain Name.
                            this.cboxType.Items.Add(strparent[i] + ": " + this.AddTransferToList(trcp.Name, trcp.CategoryType));
                            this.cBoxTypeSelectedTypes.Add(trcp.Number);
                            foreach (TransCat trcc in TransCategories)
                            {
                                // A child must also share its parent's CategoryType, so a
                                // same-numbered parent of the other type does not gain children
                                // here.
                                if (trcc.Parent == trcp.Number && trcc.CategoryType == trcp.CategoryType)
                                {
                                    this.cboxType.Items.Add(strparent[i] + ": " + trcp.Name + ": " + trcc.Name);
                                    this.cBoxTypeSelectedTypes.Add(trcc.Number);
                                }
                            }
                        }
                    }

                }
            }

            // The first entry is selected only if no selection remains after the rebuild.
            if (this.cboxType.SelectedIndex == -1 && this.cboxType.Items.Count > 0)
            {
                this.cboxType.SelectedIndex = 0;
            }
        }

        private void LoadToComboBoxReportTotal()
        {
            this.cboxType.Items.Clear();
            this.cBoxTypeSelectedTypes.Clear();

            string[] strparent = new string[2] { "Income", "Expense" };

            // In the total list the sentinels -2 and -1 stand for all income and all expense
            // categories, with no running-balance entry.
            this.cboxType.Items.Add(strparent[0] + " categories");
            this.cBoxTypeSelectedTypes.Add(-2);
            this.cboxType.Items.Add(strparent[1] + " categories");
            this.cBoxTypeSelectedTypes.Add(-1);

            for (int i = 0; i < 2; i++)
            {
                foreach (TransCat trcp in TransCategories)
                {
                    // Only non-transfer top-level categories are listed, whatever the account, and
                    // child categories are not offered in this mode.
                    if (!this.IsTransferCategory(trcp.Name, trcp.CategoryType) && trcp.Parent == 0 && trcp.CategoryType == i)
                    {
                        this.cboxType.Items.Add(strparent[i] + ": " + trcp.Name);
                        this.cBoxTypeSelectedTypes.Add(trcp.Number);
                    }
                }
            }
            // The caller may replace this default index with a remembered one.
            this.cboxType.SelectedIndex = 0;
        }

        private void tbtnTrends_Checked(object sender, RoutedEventArgs e)
        {
            tbtnTotal.IsChecked = false;
            // The index chosen in total mode is saved before the list is replaced, so returning to
            // total mode can restore it.
            if (this.cboxType.SelectedIndex != -1) { this.cboxTypeSelectedIndexTotal = this.cboxType.SelectedIndex; }
            LoadToComboBoxReportTrends();
            // A remembered trends index is reused only if it still fits the rebuilt list, which
            // can be shorter after an account change; otherwise the first entry is selected.
            if (this.cboxTypeSelectedIndexTrend != -1 && this.cboxTypeSelectedIndexTrend < this.cboxType.Items.Count)
            {
                this.cboxType.SelectedIndex = this.cboxTypeSelectedIndexTrend;
            }
            else
            {
                this.cboxType.SelectedIndex = 0;
            }
            // Trends mode shows tbtnLines2 in place of tbtnLines; both are unchecked together when
            // columns are chosen.
            tbtnLines.Visibility = Visibility.Collapsed;
            tbtnLines2.Visibility = Visibility.Visible;
            this.btnGenerateRep_Click_1(this, null);
            grdReportBy.IsEnabled = true;
        }

        private void tbtnTotal_Checked(object sender, RoutedEventArgs e)
        {
            this.tbtnTrends.IsChecked = false;
            // Saves the trends index before switching, mirroring tbtnTrends_Checked.
            if (this.cboxType.SelectedIndex != -1) { this.cboxTypeSelectedIndexTrend = this.cboxType.SelectedIndex; }
            LoadToComboBoxReportTotal();
            if (this.cboxTypeSelectedIndexTotal != -1 && this.cboxTypeSelectedIndexTotal < this.cboxType.Items.Count)
            {
                this.cboxType.SelectedIndex = this.cboxTypeSelectedIndexTotal;
            }
            else
            {
                // Without a usable remembered index, total mode defaults to index 1, the expense
                // categories entry.
                this.cboxType.SelectedIndex = 1;
            }
            tbtnLines.Visibility = Visibility.Visible;
            tbtnLines2.Visibility = Visibility.Collapsed;
            this.btnGenerateRep_Click_1(this, null);
        }

        private void tbtnTrends_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking one mode re-checks the other, so one of the pair is always checked. When
            // Checked unchecks the other button, this reassignment changes nothing.
            tbtnTotal.IsChecked = true;
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            grdReportBy.IsEnabled = false;
        }

        private void tbtnTotal_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same pairing from the total side; the report button is shown so the user can
            // regenerate.
            tbtnTrends.IsChecked = true;
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
        }

        private void tbtnLines_Checked(object sender, RoutedEventArgs e)
        {
            // Lines and columns are kept mutually exclusive the same way as trends and total.
            tbtnColumns.IsChecked = false;
            this.btnGenerateRep_Click_1(this, null);
        }

        private void tbtnColumns_Checked_1(object sender, RoutedEventArgs e)
        {
            // Both line buttons are cleared, since either may be the visible one depending on the
            // report mode.
            tbtnLines.IsChecked = false;
            tbtnLines2.IsChecked = false;
            this.btnGenerateRep_Click_1(this, null);
        }

        private void tbtnLines_Unchecked(object sender, RoutedEventArgs e)
        {
            // Re-checking columns keeps one chart style selected; the report waits for the user to
            // regenerate it.
            tbtnColumns.IsChecked = true;
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
        }

        private void tbtnColumns_Unchecked(object sender, RoutedEventArgs e)
        {
            // Both line buttons are re-checked together so the visible one is checked in either
            // mode.
            tbtnLines.IsChecked = true;
            tbtnLines2.IsChecked = true;
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
        }

        //Recurrence

        private void DelRecurrenceFromTrans(int Drec)
        {
            // Removes every transaction whose RTransNo equals Drec and keeps the others in their
            // original order.
            ObservableCollection<Transact> TransactionsTemp = new ObservableCollection<Transact>();
            // The temporary list is built first so that Transactions is not changed while it
            // is being enumerated.
            TransactionsTemp.Clear();


            foreach (Transact trans in Transactions)
            {
                if (trans.RTransNo != Drec)
                {
                    TransactionsTemp.Add(trans);
                }
            }

            // When no transaction matched Drec the counts are equal and Transactions is left
            // untouched. Example: 10 transactions with 3 matching leave 7, so the collection is
            // rewritten.
            if (TransactionsTemp.Count != Transactions.Count)
            {
                // The existing collection is emptied and refilled instead of replaced, so every
                // reference to Transactions sees the filtered contents.
                Transactions.Clear();
                foreach (Transact trans in TransactionsTemp)
                {
                    Transactions.Add(trans);
                }
            }
        }
    }
}
