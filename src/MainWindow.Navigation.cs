/*
 * Handles navigation in the main window: switching between the calendar, statistics and reports
 * pages, and opening the modal editors for accounts, categories, recurrences, monthly limits,
 * options and search. AddRecurrenceToTrans expands one entry of Recurrences into dated copies of
 * its base transaction in Transactions. Each editor handler follows the same order: clear a change
 * flag, call SaveAllDataToTemp, restore the dialog size from winSizes, show it modally, then test
 * the flag. If the flag is set, it stores an undo step under a ChangeType label and regenerates or
 * re-arms the views. btnGenerateRep_Click_1 validates the report settings, copies them to
 * pfReports, and runs its generation.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Printing;
using System.Windows.Threading;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.DataVisualization;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Looks up the recurrence whose No equals Arec and appends one Transact per occurrence,
        /// stamped with that number. If no recurrence has that number, nothing in Transactions
        /// changes.
        /// </summary>
        private void AddRecurrenceToTrans(int Arec)
        {
            // i counts positions during the scan, and recI keeps the match. A recI of -1 after the
            // loop means no match, and the first match wins if numbers repeat.
            int i = -1;
            int recI = -1;
            foreach (var rec in Recurrences)
            {
                i += 1;

                if (rec.No == Arec)
                {
                    recI = i;
                    break;
                }
            }


            if (recI != -1)
            {
                // Runs before any transaction is added, so whatever it does to Transactions
                // happens before the new series is appended.
                DelRecurrenceFromTrans(Arec);
                bool endOfRecurrence = false;
                int rr = 0;
                // d stays fixed at the start date and every later date is computed from d, never
                // from the previous occurrence, so month-end and leap-day dates do not drift.
                DateTime d = Recurrences[recI].SDate;
                DateTime r = d;

                //every n days
                if (Recurrences[recI].RPattern == 0)
                {
                    // Every-n-days pattern. This is a do-while, so the start date itself is always
                    // added, even when it already lies past EDate or AllOccurrences is 0.
                    do
                    {
                        Transactions.Add(new Transact(Recurrences[recI].BTrans.IE, Recurrences[recI].BTrans.Name,
                            Recurrences[recI].BTrans.Price, r, Recurrences[recI].BTrans.Category, Recurrences[recI].BTrans.SubCategory, Recurrences[recI].BTrans.Account,
                            Recurrences[recI].BTrans.Note, Recurrences[recI].No, Recurrences[recI].BTrans.Remind, Recurrences[recI].BTrans.Payee, Recurrences[recI].BTrans.Spender, Recurrences[recI].BTrans.StrforBool, Recurrences[recI].BTrans.Tag1, Recurrences[recI].BTrans.Tag2, Recurrences[recI].BTrans.Tag3
                            ));

                        // rr counts how many transactions this pattern has added so far. The next
                        // date is d plus rr times Occurrences days; with Occurrences 3 the series
                        // runs d, d+3, d+6 and so on.
                        rr += 1;
                        r = d.AddDays(rr * Recurrences[recI].Occurrences);


                        // An AllOccurrences of -1 selects end-by-date mode. Any other value is an
                        // occurrence count, and Occurrences must be positive for the date to move
                        // forward and pass EDate.
                        if (Recurrences[recI].AllOccurrences == -1)
                        {
                            if (r > Recurrences[recI].EDate)
                            {
                                endOfRecurrence = true;
                            }
                        }
                        else
                        {
                            // Count mode: with AllOccurrences 3 the loop stops after rr reaches 3,
                            // so exactly three transactions are added. A value of 1 or 0 gives
                            // only the first one.
                            if (rr >= Recurrences[recI].AllOccurrences)
                            {
                                endOfRecurrence = true;
                            }
                        }
                    }
                    while (!endOfRecurrence);
                }

                //selected weekdays
                if (Recurrences[recI].RPattern == 1)
                {
                    // d1 to d7 hold the names of seven consecutive weekdays starting from a fixed
                    // date. Each flag below is therefore paired with exactly one weekday, and
                    // these strings are compared with DayOfWeek.ToString() of the candidate dates.
                    DateTime dt = new DateTime(2011, 12, 12);
                    string d1 = dt.DayOfWeek.ToString();
                    string d2 = dt.AddDays(1).DayOfWeek.ToString();
                    string d3 = dt.AddDays(2).DayOfWeek.ToString();
                    string d4 = dt.AddDays(3).DayOfWeek.ToString();
                    string d5 = dt.AddDays(4).DayOfWeek.ToString();
                    string d6 = dt.AddDays(5).DayOfWeek.ToString();
                    string d7 = dt.AddDays(6).DayOfWeek.ToString();

                    // trans counts transactions added by the weekday pattern. It is separate from
                    // rr, which counts weekly windows here.
                    int trans = 0;
                    do
                    {
                        // Scans the seven days r to r+6, so windows start on the start date and
                        // not at a calendar week boundary. Days before SDate are never generated.
                        for (int i1 = 0; i1 < 7; i1++)
                        {
                            // The condition matches when the candidate day's weekday name equals
                            // one of d1 to d7 whose paired flag (H, K, Szer, C, P, Szom or V) is
                            // true. Each day can match at most one name.
                            if (((r.AddDays(i1)).DayOfWeek).ToString() == d1 && Recurrences[recI].H == true ||
                                ((r.AddDays(i1)).DayOfWeek).ToString() == d2 && Recurrences[recI].K == true ||
                                ((r.AddDays(i1)).DayOfWeek).ToString() == d3 && Recurrences[recI].Szer == true ||
                                ((r.AddDays(i1)).DayOfWeek).ToString() == d4 && Recurrences[recI].C == true ||
                                ((r.AddDays(i1)).DayOfWeek).ToString() == d5 && Recurrences[recI].P == true ||
                                ((r.AddDays(i1)).DayOfWeek).ToString() == d6 && Recurrences[recI].Szom == true ||
                                ((r.AddDays(i1)).DayOfWeek).ToString() == d7 && Recurrences[recI].V == true
                            )
                            {
                                // End-date mode adds a matched day only if it is on or before
                                // EDate, so a window that crosses EDate is cut short inside the
                                // week.
                                if (Recurrences[recI].AllOccurrences == -1)
                                {
                                    if (r.AddDays(i1) <= Recurrences[recI].EDate)
                                    {
                                        Transactions.Add(new Transact(Recurrences[recI].BTrans.IE, Recurrences[recI].BTrans.Name,
                                            Recurrences[recI].BTrans.Price, r.AddDays(i1), Recurrences[recI].BTrans.Category, Recurrences[recI].BTrans.SubCategory, Recurrences[recI].BTrans.Account,
                                            Recurrences[recI].BTrans.Note, Recurrences[recI].No, Recurrences[recI].BTrans.Remind, Recurrences[recI].BTrans.Payee, Recurrences[recI].BTrans.Spender, Recurrences[recI].BTrans.StrforBool, Recurrences[recI].BTrans.Tag1, Recurrences[recI].BTrans.Tag2, Recurrences[recI].BTrans.Tag3
                                            ));
                                        trans += 1;
                                    }
                                }
                                else
                                {
                                    // Count mode stops adding once trans reaches AllOccurrences,
                                    // even in the middle of a window.
                                    if ((trans) < Recurrences[recI].AllOccurrences)
                                    {
                                        Transactions.Add(new Transact(Recurrences[recI].BTrans.IE, Recurrences[recI].BTrans.Name,
                                            Recurrences[recI].BTrans.Price, r.AddDays(i1), Recurrences[recI].BTrans.Category, Recurrences[recI].BTrans.SubCategory, Recurrences[recI].BTrans.Account,
                                            Recurrences[recI].BTrans.Note, Recurrences[recI].No, Recurrences[recI].BTrans.Remind, Recurrences[recI].BTrans.Payee, Recurrences[recI].BTrans.Spender, Recurrences[recI].BTrans.StrforBool, Recurrences[recI].BTrans.Tag1, Recurrences[recI].BTrans.Tag2, Recurrences[recI].BTrans.Tag3
                                            ));
                                        trans += 1;
                                    }
                                }
                            }
                        }

                        rr += 1;
                        // Windows advance in whole weeks times Occurrences from d. With
                        // Occurrences 2 only every other week is scanned: d, d+14, d+28.
                        r = d.AddDays(7 * rr * Recurrences[recI].Occurrences);

                        if (Recurrences[recI].AllOccurrences == -1)
                        {
                            if (r > Recurrences[recI].EDate)
                            {
                                endOfRecurrence = true;
                            }
                        }
                        else
                        {
                            // Example with two flags set and AllOccurrences 5: window 1 adds 2
                            // (trans 2), window 2 adds 2 (trans 4, and 4+1 is not above 5), window
                            // 3 adds 1 (trans 5, capped), then 5+1 > 5 ends the loop with five
                            // transactions.
                            if ((trans + 1) > Recurrences[recI].AllOccurrences)
                            {
                                endOfRecurrence = true;
                            }
                        }
                    }
                    while (!endOfRecurrence);
                }

                //months
                if (Recurrences[recI].RPattern == 2)
                {
                    // Monthly pattern, the same loop as the day pattern but stepping with
                    // AddMonths. Example: SDate Jan 31 with Occurrences 1 gives Jan 31, then Feb
                    // 28 or 29, then Mar 31, because each date is d plus rr months.
                    do
                    {
                        Transactions.Add(new Transact(Recurrences[recI].BTrans.IE, Recurrences[recI].BTrans.Name,
                            Recurrences[recI].BTrans.Price, r, Recurrences[recI].BTrans.Category, Recurrences[recI].BTrans.SubCategory, Recurrences[recI].BTrans.Account,
                            Recurrences[recI].BTrans.Note, Recurrences[recI].No, Recurrences[recI].BTrans.Remind, Recurrences[recI].BTrans.Payee, Recurrences[recI].BTrans.Spender, Recurrences[recI].BTrans.StrforBool, Recurrences[recI].BTrans.Tag1, Recurrences[recI].BTrans.Tag2, Recurrences[recI].BTrans.Tag3
                            ));

                        rr += 1;
                        r = d.AddMonths(rr * Recurrences[recI].Occurrences);

                        if (Recurrences[recI].AllOccurrences == -1)
                        {
                            if (r > Recurrences[recI].EDate)
                            {
                                endOfRecurrence = true;
                            }
                        }
                        else
                        {
                            // The count test mirrors the day pattern: rr equal to AllOccurrences
                            // ends the loop after that many additions.
                            if (rr >= Recurrences[recI].AllOccurrences)
                            {
                                endOfRecurrence = true;
                            }
                        }
                    }
                    while (!endOfRecurrence);
                }

                //years
                if (Recurrences[recI].RPattern == 3)
                {
                    // Yearly pattern. A Feb 29 start becomes Feb 28 in non-leap years through
                    // AddYears and returns to Feb 29 in the next leap year, because each step is
                    // taken from d. An RPattern other than 0 to 3 adds nothing after the call to
                    // DelRecurrenceFromTrans.
                    do
                    {
                        Transactions.Add(new Transact(Recurrences[recI].BTrans.IE, Recurrences[recI].BTrans.Name,
                            Recurrences[recI].BTrans.Price, r, Recurrences[recI].BTrans.Category, Recurrences[recI].BTrans.SubCategory, Recurrences[recI].BTrans.Account,
                            Recurrences[recI].BTrans.Note, Recurrences[recI].No, Recurrences[recI].BTrans.Remind, Recurrences[recI].BTrans.Payee, Recurrences[recI].BTrans.Spender, Recurrences[recI].BTrans.StrforBool, Recurrences[recI].BTrans.Tag1, Recurrences[recI].BTrans.Tag2, Recurrences[recI].BTrans.Tag3
                            ));

                        rr += 1;
                        r = d.AddYears(rr * Recurrences[recI].Occurrences);

                        if (Recurrences[recI].AllOccurrences == -1)
                        {
                            if (r > Recurrences[recI].EDate)
                            {
                                endOfRecurrence = true;
                            }
                        }
                        else
                        {
                            if (rr >= Recurrences[recI].AllOccurrences)
                            {
                                endOfRecurrence = true;
                            }
                        }
                    }
                    while (!endOfRecurrence);
                }
                
            }
        }

       

        /// <summary>
        /// The menu items forward to the toolbar handlers with a null event argument; the toolbar
        /// handlers never read sender or e.
        /// </summary>
        private void mmCalendar_Click(object sender, RoutedEventArgs e)
        {
            tbCalendar_Click(this, null);
        }

       

        private void mmStatistics_Click(object sender, RoutedEventArgs e)
        {
            tbStatistics_Click(this, null);
        }

        private void mmReports_Click(object sender, RoutedEventArgs e)
        {
            tbReports_Click(this, null);
        }

        /// <summary>
        /// Shows the calendar page and its setup grid, and hides the statistics and reports pages
        /// and titles.
        /// </summary>
        private void tbCalendar_Click(object sender, RoutedEventArgs e)
        {
            pfStatistics.Visibility = Visibility.Collapsed;
            pfReports.Visibility = Visibility.Collapsed;
            pfCalendar.Visibility = Visibility.Visible;
            borderTitleCal.Visibility = Visibility.Visible;
            borderTitleStat.Visibility = Visibility.Collapsed;
            borderTitleRep.Visibility = Visibility.Collapsed;
            // The monthly statistic and chart grids are made visible again only while the options
            // panel is open; the other two page handlers collapse them.
            if (borderSetup.Visibility == Visibility.Visible)
            {
                gridMonthlyStatistic.Visibility = Visibility.Visible;
                borderChart.Visibility = Visibility.Visible;
                gridChart.Visibility = Visibility.Visible;
                gridMonthlyCharts.Visibility = Visibility.Visible;
            } 
            gridCalendarSetup.Visibility = Visibility.Visible;
            gridStatisticsSetup.Visibility = Visibility.Collapsed;
            gridReportsSetup.Visibility = Visibility.Collapsed;
            string trans;
            // The save menu header comes from language key 0209. The value held in trans is then
            // also assigned to CM.Header.
            if (Lang.TryGetValue("0209", out trans))
            {
                mmSaveCal.Header = trans;
            }
        CM.Header = trans;
            mmSaveCal.IsEnabled = true;
            CM.IsEnabled = true;
        }

        /// <summary>
        /// Switches to the statistics page and collapses the calendar-only grids.
        /// </summary>
        private void tbStatistics_Click(object sender, RoutedEventArgs e)
        {
            pfCalendar.Visibility = Visibility.Collapsed;
            borderTitleCal.Visibility = Visibility.Collapsed;
            borderTitleStat.Visibility = Visibility.Visible;
            borderTitleRep.Visibility = Visibility.Collapsed;
            pfReports.Visibility = Visibility.Collapsed;
            pfStatistics.Visibility = Visibility.Visible;
            gridCalendarSetup.Visibility = Visibility.Collapsed;
            gridMonthlyStatistic.Visibility = Visibility.Collapsed;
            borderChart.Visibility = Visibility.Collapsed;
            gridChart.Visibility = Visibility.Collapsed;
            gridMonthlyCharts.Visibility = Visibility.Collapsed;
            gridStatisticsSetup.Visibility = Visibility.Visible;
            gridReportsSetup.Visibility = Visibility.Collapsed;
            // Millisecond ranges from 0 to 999, so this condition is true on roughly one call in
            // ten, and only while activatedOK is set.
            if (DateTime.Now.Millisecond < 100 && activatedOK)
            {
                ActCheck2();
            }
            string trans;
            // The header falls back to the built-in English text when key 0210 is missing. The
            // second test below also covers a key that exists but holds an empty string.
            if (Lang.TryGetValue("0210", out trans))
            {
                mmSaveCal.Header = trans;
               CM.Header = trans;
            }
            else
            {
                mmSaveCal.Header = "Save Statistics Table as image...";
               CM.Header = "Save Statistics Table as image...";
            }
            if (trans == "")
            {
                mmSaveCal.Header = "Save Statistics Table as image...";
                CM.Header = "Save Statistics Table as image...";
            }

            // ActualWidth stays 0 until the statistics grid has been laid out, so saving is
            // offered only once a table has actually been rendered.
            if (pfStatistics.gridStat.ActualWidth == 0)
            {
                mmSaveCal.IsEnabled = false;
               CM.IsEnabled = false;
            }
            else
            {
                mmSaveCal.IsEnabled = true;
              CM.IsEnabled = true;
            }
            // A visible btnGenerate means the data changed since the last generation, so the table
            // is rebuilt as soon as the page is opened.
            if (btnGenerate.Visibility == Visibility.Visible)
            {
                btnGenerate_Click_1(this, null);
            }
            

        }

        /// <summary>
        /// Switches to the reports page and collapses the calendar and statistics grids.
        /// </summary>
        private void tbReports_Click(object sender, RoutedEventArgs e)
        {
            pfCalendar.Visibility = Visibility.Collapsed;
            borderTitleCal.Visibility = Visibility.Collapsed;
            borderTitleStat.Visibility = Visibility.Collapsed;
            borderTitleRep.Visibility = Visibility.Visible;
            pfStatistics.Visibility = Visibility.Collapsed;
            pfReports.Visibility = Visibility.Visible;
            gridCalendarSetup.Visibility = Visibility.Collapsed;
            gridMonthlyStatistic.Visibility = Visibility.Collapsed;
            borderChart.Visibility = Visibility.Collapsed;
            gridChart.Visibility = Visibility.Collapsed;
            gridMonthlyCharts.Visibility = Visibility.Collapsed;
            gridStatisticsSetup.Visibility = Visibility.Collapsed;
            gridReportsSetup.Visibility = Visibility.Visible;
            // Like the statistics check, this depends on the clock: it is true on roughly one call
            // in five, and only when activatedOK0 is false and activatedOK is true.
            if (DateTime.Now.Millisecond < 200 && activatedOK0 == false && activatedOK)
            {
                Deact();
            }

            string trans;
            if (Lang.TryGetValue("0451", out trans))
            {
                mmSaveCal.Header = trans;
            }
       CM.Header = trans;
            if (trans == "")
            {
                mmSaveCal.Header = "Save Chart as image...";
                CM.Header = "Save Chart as image...";
            }

            // Saving is enabled only once the reports page has a non-zero laid-out width.
            if (pfReports.ActualWidth == 0)
            {
                mmSaveCal.IsEnabled = false;
              CM.IsEnabled = false;
            }
            else
            {
                mmSaveCal.IsEnabled = true;
               CM.IsEnabled = true;
            }
            if (btnGenerateRep.Visibility == Visibility.Visible)
            {
                // btnGenerateRep_Click_1 does nothing unless mayGenerateReport is true, so the
                // flag is set before calling it to regenerate a stale report.
                mayGenerateReport = true;
                btnGenerateRep_Click_1(this, null);
            }
        }

        /// <summary>
        /// Opens the accounts editor modally. On a change, it records an undo step, regenerates the
        /// calendar at once, re-arms the statistics and report generate buttons, and reloads the
        /// account combo box.
        /// </summary>
        private void tbAccounts_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before the dialog opens so that only a change made in this session triggers
            // the refresh below.
            IsAccChange = false;
            // Called before the dialog opens, so the state as it was before editing is captured.
            SaveAllDataToTemp();

            AccountsWinC newWindow = new AccountsWinC();

            // Sizes are stored under the dialog's WinName plus "W" or "H". A missing key leaves
            // the size the dialog was built with.
            double h;
            if (winSizes.TryGetValue(newWindow.WinName + "W", out h))
            {
                newWindow.Width = h;
            }

            if (winSizes.TryGetValue(newWindow.WinName + "H", out h))
            {
                newWindow.Height = h;
            }
            newWindow.Owner = this;
            // ShowDialog blocks until the dialog closes, so the flag test below sees the final
            // outcome of the edit.
            newWindow.ShowDialog();

            // Only the calendar is regenerated immediately. Statistics and reports are marked
            // stale by showing their generate buttons and are rebuilt when clicked or when their
            // page is opened.
            if (IsAccChange)
            {
                ChangeType = "Edit accounts";
                SaveAllDataToUndo();
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);

                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
                LoadAccToCbox();
                
            }
        }

        /// <summary>
        /// Same flow as the accounts editor, plus a reload of the report type list, because the
        /// categories feed that list.
        /// </summary>
        private void tbCategories_Click(object sender, RoutedEventArgs e)
        {
            IsCatChange = false;
            SaveAllDataToTemp();

            EditCatC newWindow = new EditCatC();

            double h;
            if (winSizes.TryGetValue(newWindow.WinName + "W", out h))
            {
                newWindow.Width = h;
            }

            if (winSizes.TryGetValue(newWindow.WinName + "H", out h))
            {
                newWindow.Height = h;
            }
            newWindow.Owner = this;
            newWindow.ShowDialog();

            if (IsCatChange)
            {
                ChangeType = "Edit categories";
                SaveAllDataToUndo();
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);

                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;

                // The current report type is remembered as a value, not an index, because
                // reloading the list can shift positions.
                string selectedT = cboxType.SelectedValue.ToString();




                // The list is rebuilt for whichever report mode is active: totals or trends.
                if ((bool)tbtnTotal.IsChecked)
                {

                    LoadToComboBoxReportTotal();
                }
                if ((bool)tbtnTrends.IsChecked)
                {
                    LoadToComboBoxReportTrends();
                }
                // Re-selects the remembered value. If it no longer exists the selection is -1, and
                // the first entry is chosen instead.
                cboxType.SelectedValue = selectedT;
                if (cboxType.SelectedIndex == -1)
                {
                    cboxType.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Same flow for recurrences. The regenerated calendar reflects the edited Recurrences.
        /// </summary>
        private void tbRecurrences_Click(object sender, RoutedEventArgs e)
        {
            IsRecChange = false;
            SaveAllDataToTemp();

            RecWindowS newWindow = new RecWindowS();

            double h;
            if (winSizes.TryGetValue(newWindow.WinName + "W", out h))
            {
                newWindow.Width = h;
            }

            if (winSizes.TryGetValue(newWindow.WinName + "H", out h))
            {
                newWindow.Height = h;
            }

            newWindow.Owner = this;
            newWindow.ShowDialog();

            if (IsRecChange)
            {
                ChangeType = "Edit recurrences";
                SaveAllDataToUndo();
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);

                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Same flow for monthly limits, but only the statistics generate button is re-armed. The
        /// calendar and reports are left as they are.
        /// </summary>
        private void tbMonthlyLimits_Click(object sender, RoutedEventArgs e)
        {
            IsLimChange = false;
            SaveAllDataToTemp();

            MonthlyLimitsC newWindow = new MonthlyLimitsC();

            double h;
            if (winSizes.TryGetValue(newWindow.WinName + "W", out h))
            {
                newWindow.Width = h;
            }

            if (winSizes.TryGetValue(newWindow.WinName + "H", out h))
            {
                newWindow.Height = h;
            }

            newWindow.Owner = this;
            newWindow.ShowDialog();

            if (IsLimChange)
            {
                ChangeType = "Edit monthly limits";
                SaveAllDataToUndo();
                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// The options dialog can report four independent changes, each cleared here and checked
        /// after it closes. Only a currency change records an undo step.
        /// </summary>
        private void tbOptions_Click(object sender, RoutedEventArgs e)
        {
            IsCurrChange = false;
            IsBalOnCalendarChange = false;
            IsRedoClear = false;
            ChangeShowCurrencyCode = false;
            SaveAllDataToTemp();

            OptionsWindowC newWindow = new OptionsWindowC();

            // Subscribes ToLanguageFileLoad to the dialog's LanguageFileLoadFromOptWin event, so a
            // language file loaded from the options window reaches the main window while the
            // dialog is open.
            newWindow.LanguageFileLoadFromOptWin += new OptionsWindowC.LanguageFileLoadHandler(this.ToLanguageFileLoad);

            double h;
            if (winSizes.TryGetValue(newWindow.WinName + "W", out h))
            {
                newWindow.Width = h;
            }

            if (winSizes.TryGetValue(newWindow.WinName + "H", out h))
            {
                newWindow.Height = h;
            }

            newWindow.Owner = this;
            newWindow.ShowDialog();

      // Syncs the tray menu check mark with MintoSystemTray after the options dialog closes.
      NotifyIcon_MenuItem3.Checked = MintoSystemTray ? true : false;
            

            if (IsCurrChange)
            {
                ChangeType = "Edit currency";
                SaveAllDataToUndo();
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);

                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }

            // A change to how currency codes are shown redraws the calendar and re-arms the other
            // views, but stores no undo step.
            if (ChangeShowCurrencyCode)
            {
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);

                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }

            // The balance-on-calendar setting affects only the calendar, so only that view is
            // regenerated.
            if (IsBalOnCalendarChange)
            {
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);
            }

            // When the options cleared the redo history, the redo menu item goes back to its plain
            // label and is disabled.
            if (IsRedoClear)
            {
                string trans;
                if (Lang.TryGetValue("0222", out trans))
                {
                    mmRedo.Header = trans;
                }
                else
                {
                    mmRedo.Header = "Redo";
                }
                mmRedo.IsEnabled = false;
            }


        }

        private void mmAccounts_Click(object sender, RoutedEventArgs e)
        {
            tbAccounts_Click(this, null);
        }

        private void mmCategories_Click(object sender, RoutedEventArgs e)
        {
            tbCategories_Click(this, null);
        }

        private void mmRecurrences_Click(object sender, RoutedEventArgs e)
        {
            tbRecurrences_Click(this, null);
        }

        private void mmLimits_Click(object sender, RoutedEventArgs e)
        {
            tbMonthlyLimits_Click(this, null);
        }

        /// <summary>
        /// Opens the search dialog. Changes made there count as transaction edits and trigger the
        /// full refresh.
        /// </summary>
        private void mmSearch_Click(object sender, RoutedEventArgs e)
        {
            IsTransChange = false;
            SaveAllDataToTemp();
            Search newWindow = new Search();

            double h;
            if (winSizes.TryGetValue(newWindow.WinName + "W", out h))
            {
                newWindow.Width = h;
            }

            if (winSizes.TryGetValue(newWindow.WinName + "H", out h))
            {
                newWindow.Height = h;
            }
            // Passes the text from the main window's search box to the dialog before it is shown.
            newWindow.searchString = tboxSearch.Text;
            newWindow.Owner = this;
            newWindow.ShowDialog();

            if (IsTransChange)
            {
                ChangeType = "Edit transactions";
                SaveAllDataToUndo();
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);

                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }
        }

       


        

        /// <summary>
        /// Validates the report selections, copies them into fields and pfReports, and runs
        /// pfReports.Generate under a wait cursor. Any exception inside the try is caught and
        /// ignored.
        /// </summary>
        private void btnGenerateRep_Click_1(object sender, RoutedEventArgs e)
        {
            // Index 6 is the daily interval. The warning appears when the end offset minus the
            // begin offset is 3 or more, for example begin 0 and end 3, while
            // needNotifyDailyInterval is set.
            if (cboxReportBy.SelectedIndex == 6 && needNotifyDailyInterval && todaySelectedMonthDiffRepE - todaySelectedMonthDiffRepB >= 3)
            {
                MessageBox.Show("Warning: Daily interval chart generation may take longer ", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // Nothing happens until the account, interval and type combos all have a selection and
            // mayGenerateReport is true.
            if (cboxAcc2.SelectedValue != null && cboxReportBy.SelectedValue != null && cboxType.SelectedValue != null && mayGenerateReport)
            {
                try
                {
                    bool showErrorAccWW = false;
                    // Stops at the first transaction with an empty Account; one such transaction
                    // is enough to set the flag.
                    foreach (var trans in Transactions)
                    {
                        if (trans.Account == "")
                        {
                            showErrorAccWW = true;
                            break;
                        }
                    }

                    // A running balance is needed only for trends reports whose type is at index
                    // 0.
                    bool needRunningBalance = false;
                    if ((bool)tbtnTrends.IsChecked && cboxType.SelectedIndex == 0)
                    {
                        needRunningBalance = true;
                    }

                    // Generation is blocked only when all three hold: some account is empty, index
                    // 0 (all accounts) is selected, and a running balance is needed. That
                    // combination gets the warning at the end instead.
                    if (showErrorAccWW == false || cboxAcc2.SelectedIndex != 0 || needRunningBalance == false)
                    {
                        // The begin offset must not exceed the end offset; equal values, a single
                        // month, are allowed.
                        if (todaySelectedMonthDiffRepB <= todaySelectedMonthDiffRepE)
                        {
                            // The span may be at most 120: begin 0 and end 120 generates, while
                            // end 121 shows the too-long warning.
                            if (todaySelectedMonthDiffRepE - todaySelectedMonthDiffRepB <= 120)
                            {
                                pfReports.documentFileName = documentFileName;
                                // Index 0 of the account combo stands for all accounts and is
                                // stored as the fixed string "All account".
                                if (cboxAcc2.SelectedIndex == 0)
                                {
                                    AccountRep = "All account";
                                }
                                else
                                {
                                    AccountRep = cboxAcc2.SelectedValue.ToString();
                                }
                                // The line-chart toggle is read from tbtnLines2 in trends mode and
                                // from tbtnLines in totals mode.
                                if ((bool)tbtnTrends.IsChecked)
                                {
                                    tbtnLinesS = ((bool)tbtnLines2.IsChecked) ? true : false;
                                }
                                if ((bool)tbtnTotal.IsChecked)
                                {
                                    tbtnLinesS = ((bool)tbtnLines.IsChecked) ? true : false;
                                }
                                tbtnColumnsS = ((bool)tbtnColumns.IsChecked) ? true : false;
                                tbtnTrendsS = ((bool)tbtnTrends.IsChecked) ? true : false;
                                tbtnTotalS = ((bool)tbtnTotal.IsChecked) ? true : false;
                                cboxTypeS = cboxType.SelectedIndex;
                                // The selected type is copied only when the index lies inside
                                // cBoxTypeSelectedTypes. Otherwise the value from an earlier run
                                // is kept.
                                if (cBoxTypeSelectedTypes.Count > cboxType.SelectedIndex && cboxType.SelectedIndex != -1)
                                {
                                    cboxTypeSelectedTypeS = cBoxTypeSelectedTypes[cboxType.SelectedIndex];
                                }


                                pfReports.gridRep.Visibility = Visibility.Visible;

                                // Maps the interval combo index to pfReports.intervalUnit and
                                // intervalValue. Indices 0 to 4 use unit 2 with values 1, 2, 3, 6
                                // and 12; index 5 uses unit 5 and index 6 uses unit 0, both with
                                // value 1.
                                if (cboxReportBy.SelectedIndex == 0)
                                {
                                    pfReports.intervalUnit = 2;
                                    pfReports.intervalValue = 1;
                                }
                                if (cboxReportBy.SelectedIndex == 1)
                                {
                                    pfReports.intervalUnit = 2;
                                    pfReports.intervalValue = 2;
                                }
                                if (cboxReportBy.SelectedIndex == 2)
                                {
                                    pfReports.intervalUnit = 2;
                                    pfReports.intervalValue = 3;
                                }
                                if (cboxReportBy.SelectedIndex == 3)
                                {
                                    pfReports.intervalUnit = 2;
                                    pfReports.intervalValue = 6;
                                }
                                if (cboxReportBy.SelectedIndex == 4)
                                {
                                    pfReports.intervalUnit = 2;
                                    pfReports.intervalValue = 12;
                                }
                                if (cboxReportBy.SelectedIndex == 5)
                                {
                                    pfReports.intervalUnit = 5;
                                    pfReports.intervalValue = 1;
                                }

                                if (cboxReportBy.SelectedIndex == 6)
                                {
                                    pfReports.intervalUnit = 0;
                                    pfReports.intervalValue = 1;
                                }
                                // The wait cursor overrides the cursor over the whole application
                                // and is cleared right after Generate returns.
                                Mouse.OverrideCursor = Cursors.Wait;
                                pfReports.Generate();
                                Mouse.OverrideCursor = null;

                                LoadSelectedMonthName();
                            }
                            else
                            {
                                // Each message starts as built-in English text and is replaced by
                                // the language entry when the key exists. Key 9800 supplies the
                                // shared caption.
                                string emAllOccurT = "Too long interval. The interval must be smaller than 10 years."; string emAllOccurH = "Warning"; string translationAO = ""; string translationAO2 = "";
                                if (Lang.TryGetValue("0506", out translationAO))
                                {
                                    emAllOccurT = translationAO;
                                }
                                if (Lang.TryGetValue("9800", out translationAO2))
                                {
                                    emAllOccurH = translationAO2;
                                }

                                MessageBox.Show(emAllOccurT, emAllOccurH, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }

                        }
                        else
                        {
                            // Shown when the begin offset lies after the end offset.
                            string emAllOccurT = "The first month must be earlier than the last one."; string emAllOccurH = "Warning"; string translationAO = ""; string translationAO2 = "";
                            if (Lang.TryGetValue("0507", out translationAO))
                            {
                                emAllOccurT = translationAO;
                            }
                            if (Lang.TryGetValue("9800", out translationAO2))
                            {
                                emAllOccurH = translationAO2;
                            }

                            MessageBox.Show(emAllOccurT, emAllOccurH, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        // These lines run whether the report was generated or a range warning was
                        // shown. They hide the generate button and show the reduce and expand
                        // buttons.
                        btnGenerateRep.IsEnabled = false;
                        btnGenerateRep.Visibility = Visibility.Collapsed;

                        btnReduce.Visibility = Visibility.Visible;
                        btnExpand.Visibility = Visibility.Visible;

                        mmSaveCal.IsEnabled = true;
                        CM.IsEnabled = true;
                    }
                    // This warning explains the one case that the earlier test blocked: an empty
                    // account with all accounts selected while a running balance is needed.
                    if (showErrorAccWW && cboxAcc2.SelectedIndex == 0)
                    {
                        if (needRunningBalance)
                        {
                            string emAllOccurT = "To calculate Running balance set Account field of all transactions."; string emAllOccurH = "Warning"; string translationAO = ""; string translationAO2 = "";
                            if (Lang.TryGetValue("0452", out translationAO))
                            {
                                emAllOccurT = translationAO;
                            }
                            if (Lang.TryGetValue("9800", out translationAO2))
                            {
                                emAllOccurH = translationAO2;
                            }

                            MessageBox.Show(emAllOccurT, emAllOccurH, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Toggles the options panel and keeps the menu check mark matching its new state.
        /// </summary>
        private void btnOptionsShowHide_Click(object sender, RoutedEventArgs e)
        {
            if (borderSetup.Visibility == Visibility.Visible)
            {
                HideOptionsPanel();
                mmOptionsPanel.IsChecked = false;
            }
            else
            {
                ShowOptionsPanel();
                mmOptionsPanel.IsChecked = true;
            }
        }
    }
}
