/*
 * Expands a stored recurrence into individual transactions and ties criterion input controls to
 * their checkboxes. AddRecurrenceToTrans finds a recurrence by number in MainWindow.Recurrences
 * and appends one Transact per occurrence to MainWindow.Transactions. It steps by days, by weeks
 * limited to chosen weekdays, by months or by years, and stops either at an end date or after a
 * set count. The MouseUp handlers tick a criterion's checkbox when that criterion's control is
 * disabled; the controls suffixed 1 and SR form a second criteria set. One button handler forwards
 * to the category editing handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan
{
    public partial class Search : Window
    {
        /// <summary>
        /// Looks up the recurrence whose No equals Arec and appends its generated transactions to
        /// MainWindow.Transactions. Nothing is added if no recurrence matches, or if RPattern is
        /// not 0, 1, 2 or 3. Each Transact takes its fields from the recurrence's BTrans and is
        /// also given the recurrence's No, which links it back to its recurrence. An AllOccurrences
        /// of -1 means the series ends at EDate; any other value is the number of transactions to
        /// add.
        /// </summary>
        private void AddRecurrenceToTrans(int Arec)
        {
            // A linear search for the recurrence's position in the list. If two recurrences share
            // a number, the first one found is used.
            int iterator = -1;
            int RecNumber = -1;
            foreach (Recurrence Rec1 in MainWindow.Recurrences)
            {
                iterator++;
                if (Rec1.No == Arec)
                {
                    RecNumber = iterator;
                    break;
                }
            }
            // RecNumber is still -1 when no recurrence has that number, and the method then
            // returns without adding anything.
            if (RecNumber != -1)
            {
                // q ends the do-while loops and i counts steps from the start date. Only the
                // branch for the recurrence's RPattern runs, so that branch always sees these
                // variables at their starting values.
                bool q = false;
                int i;
                i = 0;
                // Every later date is DStart plus a multiple of the step, never the previous date
                // plus one step. Because of this, month and year series do not drift after a date
                // is clamped.
                DateTime DStart = MainWindow.Recurrences[RecNumber].SDate;
                DateTime UserDate = DStart;
                // Pattern 0 repeats every Occurrences days. The end test comes after the add, so
                // the start date is always added, even when it lies past EDate or the count is
                // zero or less.
                if (MainWindow.Recurrences[RecNumber].RPattern == 0)
                {
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[RecNumber].BTrans.IE, MainWindow.Recurrences[RecNumber].BTrans.Name, MainWindow.Recurrences[RecNumber].BTrans.Price, UserDate, MainWindow.Recurrences[RecNumber].BTrans.Category, MainWindow.Recurrences[RecNumber].BTrans.SubCategory, MainWindow.Recurrences[RecNumber].BTrans.Account, MainWindow.Recurrences[RecNumber].BTrans.Note, MainWindow.Recurrences[RecNumber].No, MainWindow.Recurrences[RecNumber].BTrans.Remind, MainWindow.Recurrences[RecNumber].BTrans.Payee, MainWindow.Recurrences[RecNumber].BTrans.Spender, MainWindow.Recurrences[RecNumber].BTrans.StrforBool, MainWindow.Recurrences[RecNumber].BTrans.Tag1, MainWindow.Recurrences[RecNumber].BTrans.Tag2, MainWindow.Recurrences[RecNumber].BTrans.Tag3));
                        i++;
                        // Example: a start on day 1 with Occurrences 3 and AllOccurrences 4 adds
                        // days 1, 4, 7 and 10. At that point i has reached 4 and the loop stops.
                        UserDate = DStart.AddDays(i * MainWindow.Recurrences[RecNumber].Occurrences);
                        // In end-date mode the loop stops once the next date is later than EDate.
                        // A date equal to EDate is therefore still added.
                        if (MainWindow.Recurrences[RecNumber].AllOccurrences == -1)
                        {
                            if (UserDate > MainWindow.Recurrences[RecNumber].EDate)
                                q = true;
                        }
                        else
                        {
                            if (i >= MainWindow.Recurrences[RecNumber].AllOccurrences)
                                q = true;
                        }
                    } while (!q);
                }
                // Pattern 1 works in blocks of seven days that begin on the start date's own
                // weekday, not on a Monday. A new block starts every Occurrences weeks, and within
                // each block only the weekdays whose flag is set are added.
                if (MainWindow.Recurrences[RecNumber].RPattern == 1)
                {
                    // A fixed reference day that falls on a Monday. It and the six days after it
                    // supply the weekday names, Monday through Sunday, that the tests below
                    // compare against.
                    DateTime DayOfTheWeek = new DateTime(2011, 12, 12);
                    string monday = DayOfTheWeek.DayOfWeek.ToString();
                    string tuesday = DayOfTheWeek.AddDays(1).DayOfWeek.ToString();
                    string wednesday = DayOfTheWeek.AddDays(2).DayOfWeek.ToString();
                    string thursday = DayOfTheWeek.AddDays(3).DayOfWeek.ToString();
                    string friday = DayOfTheWeek.AddDays(4).DayOfWeek.ToString();
                    string saturday = DayOfTheWeek.AddDays(5).DayOfWeek.ToString();
                    string sunday = DayOfTheWeek.AddDays(6).DayOfWeek.ToString();
                    // occ counts the transactions actually added, because one block can add
                    // anywhere from none to seven of them.
                    int occ;
                    occ = 0;
                    do
                    {
                        // i2 walks through the seven days of the current block.
                        for (int i2 = 0; i2 < 7; i2++)
                        {
                            // Each nested test pairs one day name with one flag on the recurrence.
                            // A day that matches a true flag falls through to the add code below.
                            // A day that matches no set flag reaches continue and is skipped.
                            if (UserDate.AddDays(i2).DayOfWeek.ToString() == monday &&
                                MainWindow.Recurrences[RecNumber].H == true)
                            {                                
                            }
                            else
                            {
                                if (UserDate.AddDays(i2).DayOfWeek.ToString() == tuesday &&
                                MainWindow.Recurrences[RecNumber].K == true)
                                {
                                }
                                else
                                {
                                    if (UserDate.AddDays(i2).DayOfWeek.ToString() == wednesday &&
                                        MainWindow.Recurrences[RecNumber].Szer == true)
                                    {
                                    }
                                    else
                                    {
                                        if (UserDate.AddDays(i2).DayOfWeek.ToString() == thursday &&
                                           MainWindow.Recurrences[RecNumber].C == true)
                                        {
                                        }
                                        else
                                        {
                                            if (UserDate.AddDays(i2).DayOfWeek.ToString() == friday &&
                                           MainWindow.Recurrences[RecNumber].P == true)
                                            {
                                            }
                                            else
                                            {
                                                if (UserDate.AddDays(i2).DayOfWeek.ToString() == saturday &&
                                                   MainWindow.Recurrences[RecNumber].Szom == true)
                                                {
                                                }
                                                else
                                                {
                                                    if (UserDate.AddDays(i2).DayOfWeek.ToString() == sunday &&
                                                   MainWindow.Recurrences[RecNumber].V == true)
                                                    {
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // In end-date mode each day is checked against EDate on its own. A
                            // last, partial block therefore adds only its days up to and including
                            // EDate.
                            if (MainWindow.Recurrences[RecNumber].AllOccurrences == -1)
                            {
                                if (UserDate.AddDays(i2) <= MainWindow.Recurrences[RecNumber].EDate)
                                {
                                    MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[RecNumber].BTrans.IE, MainWindow.Recurrences[RecNumber].BTrans.Name, MainWindow.Recurrences[RecNumber].BTrans.Price, UserDate.AddDays(i2), MainWindow.Recurrences[RecNumber].BTrans.Category, MainWindow.Recurrences[RecNumber].BTrans.SubCategory, MainWindow.Recurrences[RecNumber].BTrans.Account, MainWindow.Recurrences[RecNumber].BTrans.Note, MainWindow.Recurrences[RecNumber].No, MainWindow.Recurrences[RecNumber].BTrans.Remind, MainWindow.Recurrences[RecNumber].BTrans.Payee, MainWindow.Recurrences[RecNumber].BTrans.Spender, MainWindow.Recurrences[RecNumber].BTrans.StrforBool, MainWindow.Recurrences[RecNumber].BTrans.Tag1, MainWindow.Recurrences[RecNumber].BTrans.Tag2, MainWindow.Recurrences[RecNumber].BTrans.Tag3));
                                    occ++;
                                }
                            }
                            else
                            {
                                // In count mode, days stop being added as soon as occ reaches
                                // AllOccurrences, even partway through a block.
                                if (occ < MainWindow.Recurrences[RecNumber].AllOccurrences)
                                {
                                    MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[RecNumber].BTrans.IE, MainWindow.Recurrences[RecNumber].BTrans.Name, MainWindow.Recurrences[RecNumber].BTrans.Price, UserDate.AddDays(i2), MainWindow.Recurrences[RecNumber].BTrans.Category, MainWindow.Recurrences[RecNumber].BTrans.SubCategory, MainWindow.Recurrences[RecNumber].BTrans.Account, MainWindow.Recurrences[RecNumber].BTrans.Note, MainWindow.Recurrences[RecNumber].No, MainWindow.Recurrences[RecNumber].BTrans.Remind, MainWindow.Recurrences[RecNumber].BTrans.Payee, MainWindow.Recurrences[RecNumber].BTrans.Spender, MainWindow.Recurrences[RecNumber].BTrans.StrforBool, MainWindow.Recurrences[RecNumber].BTrans.Tag1, MainWindow.Recurrences[RecNumber].BTrans.Tag2, MainWindow.Recurrences[RecNumber].BTrans.Tag3));
                                    occ++;
                                }
                            }
                        }
                        i++;
                        // Example: start on a Wednesday with the Monday and Friday flags set,
                        // Occurrences 2 and AllOccurrences 3. The first block adds its Friday and
                        // Monday. The block 14 days later adds its Friday, then skips its Monday
                        // because occ is already 3, and the test below ends the loop.
                        UserDate = DStart.AddDays(7 * i * MainWindow.Recurrences[RecNumber].Occurrences);
                        // Unlike the per-day check, end-date mode here compares the start of the
                        // next block with EDate. A block is only entered if it begins on or before
                        // EDate.
                        if (MainWindow.Recurrences[RecNumber].AllOccurrences == -1)
                        {
                            if (UserDate > MainWindow.Recurrences[RecNumber].EDate)
                                q = true;
                        }
                        else
                        {
                            // occ + 1 > AllOccurrences holds exactly when occ has reached
                            // AllOccurrences, so the loop ends once the requested count has been
                            // added.
                            if (occ + 1 > MainWindow.Recurrences[RecNumber].AllOccurrences)
                                q = true;
                        }
                    } while (!q);
                }
                // Pattern 2 repeats every Occurrences months using AddMonths, which clamps to the
                // last day of a shorter month. Since the offset is always applied to DStart, a
                // series that starts on the 31st falls on the 30th in 30-day months and returns to
                // the 31st in longer ones.
                if (MainWindow.Recurrences[RecNumber].RPattern == 2)
                {
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[RecNumber].BTrans.IE, MainWindow.Recurrences[RecNumber].BTrans.Name, MainWindow.Recurrences[RecNumber].BTrans.Price, UserDate, MainWindow.Recurrences[RecNumber].BTrans.Category, MainWindow.Recurrences[RecNumber].BTrans.SubCategory, MainWindow.Recurrences[RecNumber].BTrans.Account, MainWindow.Recurrences[RecNumber].BTrans.Note, MainWindow.Recurrences[RecNumber].No, MainWindow.Recurrences[RecNumber].BTrans.Remind, MainWindow.Recurrences[RecNumber].BTrans.Payee, MainWindow.Recurrences[RecNumber].BTrans.Spender, MainWindow.Recurrences[RecNumber].BTrans.StrforBool, MainWindow.Recurrences[RecNumber].BTrans.Tag1, MainWindow.Recurrences[RecNumber].BTrans.Tag2, MainWindow.Recurrences[RecNumber].BTrans.Tag3));
                        i++;
                        UserDate = DStart.AddMonths(i * MainWindow.Recurrences[RecNumber].Occurrences);
                        if (MainWindow.Recurrences[RecNumber].AllOccurrences == -1)
                        {
                            if (UserDate > MainWindow.Recurrences[RecNumber].EDate)
                                q = true;
                        }
                        else
                        {
                            // The count test works as in pattern 0: the loop ends after
                            // AllOccurrences transactions and always adds at least one.
                            if (i >= MainWindow.Recurrences[RecNumber].AllOccurrences)
                                q = true;
                        }
                    } while (!q);
                }
                // Pattern 3 repeats every Occurrences years using AddYears. A start on a leap day
                // falls on the last day of February in common years and on the leap day again in
                // leap years, because each date is computed from DStart.
                if (MainWindow.Recurrences[RecNumber].RPattern == 3)
                {
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[RecNumber].BTrans.IE, MainWindow.Recurrences[RecNumber].BTrans.Name, MainWindow.Recurrences[RecNumber].BTrans.Price, UserDate, MainWindow.Recurrences[RecNumber].BTrans.Category, MainWindow.Recurrences[RecNumber].BTrans.SubCategory, MainWindow.Recurrences[RecNumber].BTrans.Account, MainWindow.Recurrences[RecNumber].BTrans.Note, MainWindow.Recurrences[RecNumber].No, MainWindow.Recurrences[RecNumber].BTrans.Remind, MainWindow.Recurrences[RecNumber].BTrans.Payee, MainWindow.Recurrences[RecNumber].BTrans.Spender, MainWindow.Recurrences[RecNumber].BTrans.StrforBool, MainWindow.Recurrences[RecNumber].BTrans.Tag1, MainWindow.Recurrences[RecNumber].BTrans.Tag2, MainWindow.Recurrences[RecNumber].BTrans.Tag3));
                        i++;
                        UserDate = DStart.AddYears(i * MainWindow.Recurrences[RecNumber].Occurrences);
                        if (MainWindow.Recurrences[RecNumber].AllOccurrences == -1)
                        {
                            if (UserDate > MainWindow.Recurrences[RecNumber].EDate)
                                q = true;
                        }
                        else
                        {
                            if (i >= MainWindow.Recurrences[RecNumber].AllOccurrences)
                                q = true;
                        }
                    } while (!q);
                }
            }
        }

        /// <summary>
        /// Clicking a disabled criterion control ticks the checkbox for that criterion; clicking an
        /// enabled control changes nothing here. The handlers that follow use the same pattern,
        /// each pairing one input control with one checkbox.
        /// </summary>
        private void tboxNameSCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tboxNameS.IsEnabled == false)
            {
                cboxName.IsChecked = true;
            }
        }
        /// <summary>
        /// The date type selector and both date pickers of the first set all tick the same date
        /// checkbox.
        /// </summary>
        private void cboxDTypeCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxDType.IsEnabled == false)
            {
                cboxDate.IsChecked = true;
            }
        }
        private void dpStartCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (dpStart.IsEnabled == false)
            {
                cboxDate.IsChecked = true;
            }
        }
        private void dpEndCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (dpEnd.IsEnabled == false)
            {
                cboxDate.IsChecked = true;
            }
        }
        /// <summary>
        /// The note box of the first set is paired with cboxNote.
        /// </summary>
        private void tboxNoteSCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tboxNoteS.IsEnabled == false)
            {
                cboxNote.IsChecked = true;
            }
        }
        /// <summary>
        /// The relation selector and the amount box share the amount checkbox.
        /// </summary>
        private void cboxRelCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxRel.IsEnabled == false)
            {
                cboxAmount.IsChecked = true;
            }
        }
        private void tboxAmountSCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tboxAmountS.IsEnabled == false)
            {
                cboxAmount.IsChecked = true;
            }
        }
        /// <summary>
        /// The income/expense selector is paired with the type checkbox.
        /// </summary>
        private void cboxIncExpCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxIncExp.IsEnabled == false)
            {
                cboxType.IsChecked = true;
            }
        }
        private void cboxCatCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxCat.IsEnabled == false)
            {
                cboxCategory.IsChecked = true;
            }
        }
        /// <summary>
        /// In the first set, the account selector's checkbox is named cboxAccount1.
        /// </summary>
        private void cboxAccountSCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxAccountS.IsEnabled == false)
            {
                cboxAccount1.IsChecked = true;
            }
        }
        /// <summary>
        /// The SR type selector is paired with cboxTypeSR. The handlers after it serve the controls
        /// suffixed 1, each ticking its own suffixed checkbox.
        /// </summary>
        private void comboboxTypeSRCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (comboboxTypeSR.IsEnabled == false)
            {
                cboxTypeSR.IsChecked = true;
            }
        }
        /// <summary>
        /// The date type, start and end controls of the second set share cboxDate1.
        /// </summary>
        private void cboxDType1CC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxDType1.IsEnabled == false)
            {
                cboxDate1.IsChecked = true;
            }
        }
        private void dpStart1CC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (dpStart1.IsEnabled == false)
            {
                cboxDate1.IsChecked = true;
            }
        }
        private void dpEnd1CC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (dpEnd1.IsEnabled == false)
            {
                cboxDate1.IsChecked = true;
            }
        }
        private void tboxNameS1CC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tboxNameS1.IsEnabled == false)
            {
                cboxName1.IsChecked = true;
            }
        }
        private void tboxNoteS1CC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tboxNoteS1.IsEnabled == false)
            {
                cboxNote1.IsChecked = true;
            }
        }
        private void cboxCat1CC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxCat1.IsEnabled == false)
            {
                cboxCategory1.IsChecked = true;
            }
        }
        /// <summary>
        /// The priority selector ticks cboxPriority.
        /// </summary>
        private void cboxPrioritySCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cboxPriorityS.IsEnabled == false)
            {
                cboxPriority.IsChecked = true;
            }
        }
        /// <summary>
        /// The where box ticks cboxWhere.
        /// </summary>
        private void tboxWhereSCC_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tboxWhereS.IsEnabled == false)
            {
                cboxWhere.IsChecked = true;
            }
        }

        /// <summary>
        /// The second edit-category button reuses the existing handler, passing this window as the
        /// sender and null as the event args. That handler is therefore called here without any
        /// event data.
        /// </summary>
        private void btnEditCat2_Click(object sender, RoutedEventArgs e)
        {
            btnEditCat_Click(this, null);
        }
    }
}
