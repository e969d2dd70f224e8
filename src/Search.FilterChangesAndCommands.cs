/*
 * Handles the Search window's live filtering, the category and account editor buttons, and the
 * list context-menu commands. Each filter control's change handler reruns either the transaction
 * search (btnSearch_Click) or the event search (btnSearch1_Click), but only once WinLoaded is set.
 * The editor buttons open a modal dialog with its delete controls hidden, then reload the matching
 * combo box and select the earlier value again. Context-menu commands map selected list rows to
 * positions in the shared MainWindow.Transactions or MainWindow.Events lists through TransConn or
 * EventConn. They then change those lists, raise MainWindow's save and update flags, rerun the
 * search and restore the selection.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Data;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Linq;
using static obbevan.ReminderDialogC;

namespace obbevan
{
    public partial class Search
    {
        #region  //  Name changes

        /// <summary>
        /// Strips the 11-character " (Transfer)" suffix when the remaining prefix equals a
        /// qualifying category name, for example "Savings (Transfer)" (18 characters) becomes
        /// "Savings". Otherwise the input is returned unchanged. The suffix text itself is not
        /// checked; only the length and the prefix match decide.
        /// </summary>
        public string RemoveTransfer (string originalName)
        {
            string outName = "";
            outName = originalName;
            // There is no break, so every category is tested. Any match yields the same substring,
            // so several matches give the same result as one.
            foreach (var cat in MainWindow.TransCategories)
            {
                // Length > 11 keeps Substring from getting a zero or negative length and requires
                // at least one character before the suffix. A category qualifies only if its
                // CategoryType matches the checked radio button (1 with rdbExpense, 0 with
                // rdbIncome) and its Number is above 10000.
                if ((originalName.Length > 11) && (cat.Name == originalName.Substring (0,originalName.Length-11)) &&
                   ((rdbExpense.IsChecked == true && cat.CategoryType == 1) || (rdbIncome.IsChecked == true && cat.CategoryType == 0)) &&
                   (cat.Number > 10000))
                    {
                        // The substring is taken from originalName, not from outName, so the
                        // suffix is removed only once.
                        outName = originalName.Substring (0,originalName.Length-11);
                    }
            }
            // If no radio button is checked, no category can match and the name comes back as
            // given.
            return outName;
        }

        /// <summary>
        /// Reverses RemoveTransfer. A name that exactly equals a qualifying category gets "
        /// (Transfer)" appended, for example "Savings" becomes "Savings (Transfer)". Any other name
        /// is returned unchanged.
        /// </summary>
        public string AddTransfer (string originalName)
        {
            string outName = "";
            outName = originalName;
            foreach (var cat in MainWindow.TransCategories)
            {
                // Uses the same qualifying rules as RemoveTransfer (radio button matched to
                // CategoryType, Number above 10000), so the two methods round-trip for the same
                // radio state.
                if ((cat.Name == originalName) &&
                   ((rdbExpense.IsChecked == true && cat.CategoryType == 1) || (rdbIncome.IsChecked == true && cat.CategoryType == 0)) &&
                   (cat.Number > 10000))
                    {
                        // Built from originalName, so repeated matches still append the suffix
                        // only once.
                        outName = originalName + " (Transfer)";
                    }
            }
            return outName;
        }

        #endregion   // Name changes

        #region // All the methods and actions
        /// <summary>
        /// Opens the category editor for transaction categories. Afterwards it reloads the category
        /// combo box and tries to restore both the category and the subcategory that were selected
        /// before.
        /// </summary>
        private void btnEditCat_Click(object sender, RoutedEventArgs e)
        {
            string catStr = "";
            string subStr = "";
            // Selections are saved as strings before the dialog opens, because the reload
            // afterwards repopulates the combo boxes and discards the current selection.
            if (cmbCategory.SelectedIndex != -1)
            {
                catStr = cmbCategory.SelectedValue.ToString ();
            }
            if (cmbSubcategory.SelectedIndex != -1)
            {
                subStr = cmbSubcategory.SelectedValue.ToString ();
            }

            // Applies a saved size from MainWindow.winSizes, keyed by the dialog's WinName plus
            // "W" or "H". A missing key leaves that dimension at the dialog's default.
            EditCatC ow51 = new EditCatC ();
            {
                double windowHeight;
                double windowWidth;
                if (MainWindow.winSizes.TryGetValue (ow51.WinName + "W", out windowWidth))
                {
                    ow51.Width = windowWidth;
                }
                if (MainWindow.winSizes.TryGetValue (ow51.WinName + "H", out windowHeight))
                {
                    ow51.Height = windowHeight;
                }
            }
            // Both the income and expense editor controls have their delete button and subcategory
            // delete box disabled and collapsed, so no category can be deleted from this window.
            ow51.EditCatControlIncome.btnDelCat.IsEnabled = false;
            ow51.EditCatControlIncome.txtDelSubCat.IsEnabled = false;
            ow51.EditCatControlExpense.btnDelCat.IsEnabled = false;
            ow51.EditCatControlExpense.txtDelSubCat.IsEnabled = false;
            // Opens the dialog on the expense side (1) or the income side (0) to match the radio
            // filter. The event tab is disabled and hidden.
            ow51.ExpOrIncTab = (rdbExpense.IsChecked == true) ? 1 : 0;
            ow51.tiEvent.IsEnabled = false;
            ow51.EditCatControlIncome.btnDelCat.Visibility = Visibility.Collapsed;
            ow51.EditCatControlIncome.txtDelSubCat.Visibility = Visibility.Collapsed;
            ow51.EditCatControlExpense.btnDelCat.Visibility = Visibility.Collapsed;
            ow51.EditCatControlExpense.txtDelSubCat.Visibility = Visibility.Collapsed;
            ow51.tiEvent.Visibility = Visibility.Collapsed;
            // The owner is set before ShowDialog, which blocks until the editor closes, so the
            // reload below sees the edited categories.
            ow51.Owner = this;
            ow51.ShowDialog ();
            // The category's SelectedIndex is checked after assigning SelectedValue: if the
            // category was renamed or removed in the editor, it stays -1. In that case the
            // subcategory list is not reloaded for a name that no longer exists.
            LoadTransCategoriesToComboBox ();
            if (catStr != "")
            {
                cmbCategory.SelectedValue = catStr;
                // The subcategory list is reloaded explicitly for catStr before its value is
                // restored, since the saved subcategory only exists in that category's list.
                if (cmbCategory.SelectedIndex != -1)
                {
                    if (subStr != "")
                    {
                        LoadTransSubCategoriesToComboBox (catStr);
                        cmbSubcategory.SelectedValue = subStr;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the accounts editor the same way the category editor is opened. Afterwards it
        /// reloads the account combo box and reselects the previous account by value, if there was
        /// one.
        /// </summary>
        private void btnEditAcc_Click(object sender, RoutedEventArgs e)
        {
            string accStr = "";
            // An empty accStr (nothing selected) skips the restore, so the combo box keeps
            // whatever the reload leaves selected.
            if (cboxAccounts.SelectedIndex != -1)
            {
                accStr = cboxAccounts.SelectedValue.ToString ();
            }
            AccountsWinC owAccounts = new AccountsWinC ();
            {
                double windowHeight;
                double windowWidth;
                if (MainWindow.winSizes.TryGetValue (owAccounts.WinName + "W", out windowWidth))
                {
                    owAccounts.Width = windowWidth;
                }
                if (MainWindow.winSizes.TryGetValue (owAccounts.WinName + "H", out windowHeight))
                {
                    owAccounts.Height = windowHeight;
                }
            }
            // Account deletion is disabled and hidden for the dialog's lifetime, as with
            // categories.
            owAccounts.btnDelAcc.IsEnabled = false;
            owAccounts.btnDelAcc.Visibility = Visibility.Collapsed;
            owAccounts.Owner = this;
            owAccounts.ShowDialog ();
            LoadAccountsToCombobox ();
            if (accStr != "")
            {
                cboxAccounts.SelectedValue = accStr;
            }
        }

        /// <summary>
        /// Opens the category editor for event categories, the counterpart of btnEditCat_Click for
        /// the event filter's cmbCategory1. Only the category is restored, since this path has no
        /// subcategory.
        /// </summary>
        private void btnEditCat1_Click(object sender, RoutedEventArgs e)
        {
            string catStr = "";
            if (cmbCategory1.SelectedIndex != -1)
            {
                catStr = cmbCategory1.SelectedValue.ToString ();
            }
            EditCatC ow51 = new EditCatC ();
            {
                double windowHeight;
                double windowWidth;
                if (MainWindow.winSizes.TryGetValue (ow51.WinName + "W", out windowWidth))
                {
                    ow51.Width = windowWidth;
                }
                if (MainWindow.winSizes.TryGetValue (ow51.WinName + "H", out windowHeight))
                {
                    ow51.Height = windowHeight;
                }
            }
            ow51.btnDelCat.IsEnabled = false;
            // Tab index 2 selects the event tab. The expense and income tabs are disabled and
            // collapsed so only event categories can be edited.
            ow51.ExpOrIncTab = 2;
            ow51.tiExpense.IsEnabled = false;
            ow51.tiIncome.IsEnabled = false;
            ow51.btnDelCat.Visibility = Visibility.Collapsed;
            ow51.tiExpense.Visibility = Visibility.Collapsed;
            ow51.tiIncome.Visibility = Visibility.Collapsed;
            ow51.Owner = this;
            ow51.ShowDialog ();
            // Reloads the event categories rather than the transaction categories before restoring
            // catStr.
            LoadEventCategoriesToComboBox ();
            if (catStr != "")
            {
                cmbCategory1.SelectedValue = catStr;
            }
        }

        /// <summary>
        /// Each transaction-filter change reruns the transaction search with a null event argument.
        /// The WinLoaded guard stops change events raised during window setup from starting
        /// searches.
        /// </summary>
        private void tboxNameS_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void tboxNoteS_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void dpStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void dpEnd_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void cboxRel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void tboxAmountS_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        /// <summary>
        /// clickCategoryCheckBox suppresses one search for this selection change. It is cleared on
        /// every call, whether or not a search ran, so setting it affects only the next change.
        /// </summary>
        private void cboxCat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded && (!clickCategoryCheckBox))
            {
                btnSearch_Click (this, null);
            }
            clickCategoryCheckBox = false;
        }

        private void cboxAccountS_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void cboxRemindS_Checked(object sender, RoutedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void cboxRemindS_Unchecked(object sender, RoutedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        /// <summary>
        /// Enables and focuses the type combo box so its value can be chosen at once, then searches
        /// with the type filter active.
        /// </summary>
        private void cboxTypeSR_Checked_1(object sender, RoutedEventArgs e)
        {
            comboboxTypeSR.IsEnabled = true;
            comboboxTypeSR.Focus ();
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        /// <summary>
        /// Disables the type combo box before searching, so its value is no longer editable while
        /// the type filter is off.
        /// </summary>
        private void cboxTypeSR_Unchecked_1(object sender, RoutedEventArgs e)
        {
            comboboxTypeSR.IsEnabled = false;
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        private void comboboxTypeSR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch_Click (this, null);
            }
        }

        /// <summary>
        /// The event-filter handlers mirror the transaction ones but call btnSearch1_Click, which
        /// rebuilds the event list.
        /// </summary>
        private void dpStart1_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch1_Click (this, null);
            }
        }

        private void dpEnd1_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch1_Click (this, null);
            }
        }

        private void tboxNameS1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch1_Click (this, null);
            }
        }

        private void tboxNoteS1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch1_Click (this, null);
            }
        }

        private void cboxCat1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch1_Click (this, null);
            }
        }

        private void cboxPriorityS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch1_Click (this, null);
            }
        }

        private void tboxWhereS_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (WinLoaded)
            {
                btnSearch1_Click (this, null);
            }
        }

        /// <summary>
        /// SystemKey is filled in when Alt is held, so Alt+minus shrinks the window. Each press
        /// divides the current rendered size by 1.1; for example, a width of 880 becomes 800.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// Enter in the name or note box saves the transaction directly through
        /// btnSaveTransaction_Click.
        /// </summary>
        private void tboxName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnSaveTransaction_Click (this, null);
            }
        }

        /// <summary>
        /// Both checks read IsOpen before this handler changes it. Enter and the operator keys are
        /// different keys, so at most one branch runs per press.
        /// </summary>
        private void tboxAmount_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Enter saves only while tboxAmount is not open, so Enter typed while it is open is
            // left to the control.
            if ((!tboxAmount.IsOpen) && (e.Key == Key.Enter))
            {
                btnSaveTransaction_Click (this, null);
            }
            // Typing *, /, + or - on a closed amount box opens it and seeds DisplayText with the
            // current Value, so the operator is applied to the existing amount.
            if ((!tboxAmount.IsOpen) && ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract)))
            {
                tboxAmount.IsOpen = true;
                tboxAmount.DisplayText = tboxAmount.Value.ToString ();
            }
        }

        private void tboxNote_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnSaveTransaction_Click (this, null);
            }
        }

        #endregion // All the methods and actions

        #region  //  Context Menu

        private void cmReminder_Click(object sender, RoutedEventArgs e)
        {
            if (lstvTrans.SelectedIndex != -1)
            {
                if (lstvTrans.SelectedItems.Count == 1)
                {
                }
                else
                {
                    var items = lstvTrans.SelectedItems.Count;
                }
            }
        }

        /// <summary>
        /// Turns each selected transaction whose RTransNo is 0 into a new recurrence, then removes
        /// the original from MainWindow.Transactions. Transactions that already have a nonzero
        /// RTransNo are skipped.
        /// </summary>
        private void cmConvertToRec_Click(object sender, RoutedEventArgs e)
        {
            int actSelectedIndex = lstvTrans.SelectedIndex;
            int tranListIndex = 0;
            int tranListSize = 0;
            if (lstvTrans.SelectedIndex != -1)
            {
                foreach (var trans in MainWindow.Transactions)
                {
                    tranListSize += 1;
                    var selIndex = lstvTrans.SelectedIndex;
                    tranListIndex += 1;
                }
                // GetSelectedIndices fills selectedIndices with the selected list rows. TransConn
                // then maps each row (item.List) to its position in MainWindow.Transactions
                // (item.Trans).
                GetSelectedIndices ();
                foreach (int selItem in selectedIndices)
                {
                    // TransConn is scanned in full for every selected row, so the work grows with
                    // the number of selected rows times the number of TransConn entries.
                    foreach (var item in TransConn)
                    {
                        // The row index is converted to decimal for the comparison with item.List.
                        if (Convert.ToDecimal (selItem) == item.List && (MainWindow.Transactions[item.Trans].RTransNo == 0))
                        {
                            // The free number is taken before the Recurrence is added, so the next
                            // selected item gets the next free number.
                            int nextFreeRecNo = NextFreeRecNumber ();
                            // The recurrence's two dates are both the transaction's date. Its
                            // embedded Transact copies every field of the original except
                            // RTransNo, which is set to the new recurrence number to link them.
                            MainWindow.Recurrences.Add (new Recurrence (nextFreeRecNo, MainWindow.Transactions [item.Trans].Date, MainWindow.Transactions [item.Trans].Date,
                                                         -1, 1, 2, 0, false, false, false, false, false, false, false, 0, 0, 0, new Transact (
                                                         MainWindow.Transactions [item.Trans].IE, MainWindow.Transactions [item.Trans].Name, MainWindow.Transactions [item.Trans].Price, MainWindow.Transactions [item.Trans].Date,
                                                         MainWindow.Transactions [item.Trans].Category, MainWindow.Transactions [item.Trans].SubCategory, MainWindow.Transactions [item.Trans].Account, MainWindow.Transactions [item.Trans].Note,
                                                         nextFreeRecNo, MainWindow.Transactions [item.Trans].Remind, MainWindow.Transactions [item.Trans].Payee, MainWindow.Transactions [item.Trans].Spender,
                                                         MainWindow.Transactions [item.Trans].StrforBool, MainWindow.Transactions [item.Trans].Tag1, MainWindow.Transactions [item.Trans].Tag2,
                                                         MainWindow.Transactions [item.Trans].Tag3)));
                            // After the source transaction is removed, AddRecurrenceToTrans is
                            // called with the same number.
                            MainWindow.Transactions.RemoveAt (item.Trans);
                            AddRecurrenceToTrans (nextFreeRecNo);
                        }
                    }
                }
                // The list is sorted, and the save, change and update flags are raised, before the
                // search. The refreshed view is then built from the sorted, modified list.
                SortTransactions ();
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;

                // The search rebuilds lstvTrans before the old selection index is restored.
                // Restoring it first would be overwritten.
                btnSearch_Click (this, null);
                // Keeps the old row index if it still exists, otherwise the row above it. For
                // example, old index 4 with 4 rows left selects 3. Old index 0 with an empty list
                // sets -1, which clears the selection.
                if (lstvTrans.Items.Count > actSelectedIndex)
                {
                    lstvTrans.SelectedIndex = actSelectedIndex;
                }
                else
                {
                    lstvTrans.SelectedIndex = actSelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// Duplicates each selected transaction with RTransNo 0 in place, keeping its date. The
        /// copy goes next in the list, and sorting then reorders it.
        /// </summary>
        private void cmDuplicateTrans_Click(object sender, RoutedEventArgs e)
        {
            int actSelectedIndex = lstvTrans.SelectedIndex;
            int tranListIndex = 0;
            int tranListSize = 0;
            if (lstvTrans.SelectedIndex != -1)
            {
                foreach (var trans in MainWindow.Transactions)
                {
                    tranListSize += 1;
                    var selIndex = lstvTrans.SelectedIndex;
                    tranListIndex += 1;
                }
                GetSelectedIndices ();
                foreach (int selItem in selectedIndices)
                {
                    foreach (var item in TransConn)
                    {
                        if (Convert.ToDecimal (selItem) == item.List && (MainWindow.Transactions[item.Trans].RTransNo == 0))
                        {
                            // The element at item.Trans is inserted at item.Trans + 1, directly
                            // after the source.
                            MainWindow.Transactions.Insert (item.Trans + 1, MainWindow.Transactions[item.Trans]);
                        }
                    }
                }
                // Sorting comes before the search so that the list's order is restored after the
                // inserts.
                SortTransactions ();
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;

                btnSearch_Click (this, null);
                if (lstvTrans.Items.Count > actSelectedIndex)
                {
                    lstvTrans.SelectedIndex = actSelectedIndex;
                }
                else
                {
                    lstvTrans.SelectedIndex = actSelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// Like cmDuplicateTrans_Click, but it appends a new Transact with every field copied and
        /// the date replaced by today. Sorting then moves it into place.
        /// </summary>
        private void cmDuplicateTransToday_Click(object sender, RoutedEventArgs e)
        {
            int actSelectedIndex = lstvTrans.SelectedIndex;
            int tranListIndex = 0;
            int tranListSize = 0;
            if (lstvTrans.SelectedIndex != -1)
            {
                foreach (var trans in MainWindow.Transactions)
                {
                    tranListSize += 1;
                    var selIndex = lstvTrans.SelectedIndex;
                    tranListIndex += 1;
                }
                GetSelectedIndices ();
                foreach (int selItem in selectedIndices)
                {
                    foreach (var item in TransConn)
                    {
                        if (Convert.ToDecimal (selItem) == item.List && (MainWindow.Transactions[item.Trans].RTransNo == 0))
                        {
                            // RTransNo is copied, and the filter above ensures it is 0 here. Only
                            // the date differs from the source.
                            MainWindow.Transactions.Add (new Transact (MainWindow.Transactions [item.Trans].IE, MainWindow.Transactions[item.Trans].Name, MainWindow.Transactions[item.Trans].Price, DateTime.Today,
                                                         MainWindow.Transactions [item.Trans].Category, MainWindow.Transactions [item.Trans].SubCategory, MainWindow.Transactions [item.Trans].Account, MainWindow.Transactions [item.Trans].Note,
                                                         MainWindow.Transactions [item.Trans].RTransNo, MainWindow.Transactions [item.Trans].Remind, MainWindow.Transactions [item.Trans].Payee, MainWindow.Transactions [item.Trans].Spender,
                                                         MainWindow.Transactions [item.Trans].StrforBool, MainWindow.Transactions [item.Trans].Tag1, MainWindow.Transactions [item.Trans].Tag2,
                                                         MainWindow.Transactions [item.Trans].Tag3));
                        }
                    }
                }
                SortTransactions ();
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;

                btnSearch_Click (this, null);
                if (lstvTrans.Items.Count > actSelectedIndex)
                {
                    lstvTrans.SelectedIndex = actSelectedIndex;
                }
                else
                {
                    lstvTrans.SelectedIndex = actSelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// Same as the "today" duplicate, but dated the day before today.
        /// </summary>
        private void cmDuplicateTransYesterday_Click(object sender, RoutedEventArgs e)
        {
            int actSelectedIndex = lstvTrans.SelectedIndex;
            int tranListIndex = 0;
            int tranListSize = 0;
            if (lstvTrans.SelectedIndex != -1)
            {
                foreach (var trans in MainWindow.Transactions)
                {
                    tranListSize += 1;
                    var selIndex = lstvTrans.SelectedIndex;
                    tranListIndex += 1;
                }
                GetSelectedIndices ();
                foreach (int selItem in selectedIndices)
                {
                    foreach (var item in TransConn)
                    {
                        if (Convert.ToDecimal (selItem) == item.List && (MainWindow.Transactions[item.Trans].RTransNo == 0))
                        {
                            // Today.AddDays(-1) moves correctly across month and year boundaries.
                            MainWindow.Transactions.Add (new Transact (MainWindow.Transactions [item.Trans].IE, MainWindow.Transactions[item.Trans].Name, MainWindow.Transactions[item.Trans].Price, DateTime.Today.AddDays (-1),
                                                         MainWindow.Transactions [item.Trans].Category, MainWindow.Transactions [item.Trans].SubCategory, MainWindow.Transactions [item.Trans].Account, MainWindow.Transactions [item.Trans].Note,
                                                         MainWindow.Transactions [item.Trans].RTransNo, MainWindow.Transactions [item.Trans].Remind, MainWindow.Transactions [item.Trans].Payee, MainWindow.Transactions [item.Trans].Spender,
                                                         MainWindow.Transactions [item.Trans].StrforBool, MainWindow.Transactions [item.Trans].Tag1, MainWindow.Transactions [item.Trans].Tag2,
                                                         MainWindow.Transactions [item.Trans].Tag3));
                        }
                    }
                }
                SortTransactions ();
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;

                btnSearch_Click (this, null);
                if (lstvTrans.Items.Count > actSelectedIndex)
                {
                    lstvTrans.SelectedIndex = actSelectedIndex;
                }
                else
                {
                    lstvTrans.SelectedIndex = actSelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// Duplicates the selected events through EventConn. Unlike transactions, events have no
        /// RTransNo filter, and no sort runs afterwards.
        /// </summary>
        private void cmDuplicateEvent_Click(object sender, RoutedEventArgs e)
        {
            int actSelectedIndex = lstvEvent.SelectedIndex;
            int tranListIndex = 0;
            int tranListSize = 0;
            if (lstvEvent.SelectedIndex != -1)
            {
                foreach (var ev in MainWindow.Events)
                {
                    tranListSize += 1;
                    var selIndex = lstvEvent.SelectedIndex;
                    tranListIndex += 1;
                }
                GetSelectedIndicesEvent ();
                foreach (int selItem in selectedIndicesEvent)
                {
                    foreach (var item in EventConn)
                    {
                        // EventConn maps event list rows (item.List) to positions in
                        // MainWindow.Events (item.Trans), just as TransConn does for transactions.
                        if (Convert.ToDecimal (selItem) == item.List)
                        {
                            // The element at item.Trans is inserted at that same index, so the
                            // duplicate comes before the source.
                            MainWindow.Events.Insert (item.Trans, MainWindow.Events[item.Trans]);
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                btnSearch1_Click (this, null);
                if (lstvEvent.Items.Count > actSelectedIndex)
                {
                    lstvEvent.SelectedIndex = actSelectedIndex;
                }
                else
                {
                    lstvEvent.SelectedIndex = actSelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// Appends, for each selected event, a new Event dated today that keeps the source's time
        /// of day, subject, category, priority, note and place.
        /// </summary>
        private void cmDuplicateEventToday_Click(object sender, RoutedEventArgs e)
        {
            int actSelectedIndex = lstvEvent.SelectedIndex;
            int tranListIndex = 0;
            int tranListSize = 0;
            if (lstvEvent.SelectedIndex != -1)
            {
                foreach (var ev in MainWindow.Events)
                {
                    tranListSize += 1;
                    var selIndex = lstvEvent.SelectedIndex;
                    tranListIndex += 1;
                }
                GetSelectedIndicesEvent ();
                foreach (int selItem in selectedIndicesEvent)
                {
                    foreach (var item in EventConn)
                    {
                        if (Convert.ToDecimal (selItem) == item.List)
                        {
                            // Only today's date is combined with the source's hour, minute and
                            // second, so sub-second parts are dropped. For example, an event at
                            // 14:30:00 is duplicated to today at 14:30:00.
                            MainWindow.Events.Add (new Event (MainWindow.Events [item.Trans].Subject, new DateTime (DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day,
                                                             MainWindow.Events [item.Trans].Date_Time.Hour, MainWindow.Events [item.Trans].Date_Time.Minute, MainWindow.Events [item.Trans].Date_Time.Second),
                                                             MainWindow.Events [item.Trans].Category, MainWindow.Events [item.Trans].Priority, MainWindow.Events [item.Trans].Note, MainWindow.Events [item.Trans].Where));
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                btnSearch1_Click (this, null);
                if (lstvEvent.Items.Count > actSelectedIndex)
                {
                    lstvEvent.SelectedIndex = actSelectedIndex;
                }
                else
                {
                    lstvEvent.SelectedIndex = actSelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// Same as the "today" event duplicate, but one day earlier.
        /// </summary>
        private void cmDuplicateEventYesterday_Click(object sender, RoutedEventArgs e)
        {
            int actSelectedIndex = lstvEvent.SelectedIndex;
            int tranListIndex = 0;
            int tranListSize = 0;
            if (lstvEvent.SelectedIndex != -1)
            {
                foreach (var ev in MainWindow.Events)
                {
                    tranListSize += 1;
                    var selIndex = lstvEvent.SelectedIndex;
                    tranListIndex += 1;
                }
                GetSelectedIndicesEvent ();
                foreach (int selItem in selectedIndicesEvent)
                {
                    foreach (var item in EventConn)
                    {
                        if (Convert.ToDecimal (selItem) == item.List)
                        {
                            // The date is built for today with the source's time, then AddDays(-1)
                            // moves it back a day while keeping the time.
                            MainWindow.Events.Add (new Event (MainWindow.Events [item.Trans].Subject, new DateTime (DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day,
                                                             MainWindow.Events [item.Trans].Date_Time.Hour, MainWindow.Events [item.Trans].Date_Time.Minute, MainWindow.Events [item.Trans].Date_Time.Second).AddDays (-1),
                                                             MainWindow.Events [item.Trans].Category, MainWindow.Events [item.Trans].Priority, MainWindow.Events [item.Trans].Note, MainWindow.Events [item.Trans].Where));
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                btnSearch1_Click (this, null);
                if (lstvEvent.Items.Count > actSelectedIndex)
                {
                    lstvEvent.SelectedIndex = actSelectedIndex;
                }
                else
                {
                    lstvEvent.SelectedIndex = actSelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// Returns the smallest recurrence number from 1 to 9999 that no entry in
        /// MainWindow.Recurrences uses, or -1 if every one of them is taken.
        /// </summary>
        public int NextFreeRecNumber()
        {
            int nextNumber = -1;
            bool isNumberFree = true;
            // Each candidate is checked against every recurrence. For example, with Nos {1, 2, 4},
            // candidates 1 and 2 are taken and 3 is returned.
            for (int i = 1; i < 10000; i++)
            {
                isNumberFree = true;
                foreach (Recurrence rec in MainWindow.Recurrences)
                {
                    // rec.No goes through Convert.ToInt32 before it is compared with the
                    // candidate.
                    if (Convert.ToInt32 (rec.No) == i)
                    {
                        isNumberFree = false;
                        break;
                    }
                }
                if (isNumberFree)
                {
                    nextNumber = i;
                    break;
                }
            }
            // Callers receive -1 when the range is exhausted. cmConvertToRec_Click passes the
            // value on without checking.
            return nextNumber;
        }

        #endregion  //  Context Menu
    }
}
