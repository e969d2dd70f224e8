/*
 * Moves transactions and events between a search window's result lists, its detail panels and the
 * shared lists in MainWindow. A selection change loads the selected rows into the panel through
 * LoadTransactionDetails. When several rows are selected, it merges them so that fields they
 * disagree on show blank. It then clears the IsTrans*Modified flags, which control handlers set
 * again on later edits. btnSaveTransaction_Click reads those flags: with several rows, an
 * untouched blank field keeps each entry's own value. TransConn links a list row (List) to an
 * index in MainWindow.Transactions (Trans), and entries with nonzero RTransNo are never rewritten
 * here. Events follow a similar load and merge path through EventConn and MainWindow.Events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;

namespace obbevan
{
    public partial class Search : Window
    {
        /// <summary>
        /// Writes the detail panel back into MainWindow.Transactions after three nested checks: a
        /// type radio button is checked, the name is present, and the amount is present and parses.
        /// Each failing check shows its own warning and changes nothing. A single selected row is
        /// replaced wholesale from the panel. With several rows, each field comes either from the
        /// panel or from the entry's current value, according to the IsTrans*Modified flags that
        /// lstvTrans_SelectionChanged cleared and the control handlers set.
        /// </summary>
        private void btnSaveTransaction_Click(object sender, RoutedEventArgs e)
        {
            string strErrorIncorrectAmount = "Incorrect number in 'Price/Amount' field";
            string strCaptionWarning = "Warning";
            string strMsgFillBothFieldsOrSelected = "Please fill the 'Name' and 'Price/Amount' fields.";
            string strMsgSelectIncomeExpense = "Please select Expense or Income button.";
            string strTempErrorIncorrectAmount = "";
            string strTempCaptionWarning = "";
            string strTempMsgFillBothFieldsOrSelected = "";
            string strTempMsgSelectIncomeExpense = "";
            // Each message keeps its English default unless MainWindow.Lang has a text under the
            // given key; on a miss TryGetValue sets the temp to null, which is why each assignment
            // is guarded.
            if (MainWindow.Lang.TryGetValue("2313", out strTempErrorIncorrectAmount))
            {
                strErrorIncorrectAmount = strTempErrorIncorrectAmount;
            }
            if (MainWindow.Lang.TryGetValue("9800", out strTempCaptionWarning))
            {
                strCaptionWarning = strTempCaptionWarning;
            }
            if (MainWindow.Lang.TryGetValue("2314", out strTempMsgFillBothFieldsOrSelected))
            {
                strMsgFillBothFieldsOrSelected = strTempMsgFillBothFieldsOrSelected;
            }
            if (MainWindow.Lang.TryGetValue("2318", out strTempMsgSelectIncomeExpense))
            {
                strMsgSelectIncomeExpense = strTempMsgSelectIncomeExpense;
            }
            decimal i;
            if (rdbIncome.IsChecked == true || rdbExpense.IsChecked == true)
            {
                // With one row the name must be non-blank. With several rows and the name box
                // untouched since the selection, a blank box is accepted and means each entry
                // keeps its own name.
                if (!string.IsNullOrWhiteSpace(tboxName.Text) || (IsTransNameModified == false && lstvTrans.SelectedItems.Count > 1))
                {
                    // Same rule for the amount. With several rows and an untouched amount, a blank
                    // box means each entry keeps its own price; LoadTransactionDetails blanks this
                    // box when the selected prices differ.
                    if (!string.IsNullOrWhiteSpace(tboxAmount.Text) || (IsTransPriceModified == false && lstvTrans.SelectedItems.Count > 1))
                    {
                        // The parse result lands in i, which the single-row branch saves as the
                        // price. The multi-row bypass holds only for an empty box; i is then 0, but
                        // that branch never uses i.
                        if (decimal.TryParse(tboxAmount.Text, out i) || (IsTransPriceModified == false && lstvTrans.SelectedItems.Count > 1 && tboxAmount.Text == ""))
                        {
                            string tempPrice = "";
                            string tempCategory = "";
                            string tempSubCategory = "";
                            string tempAccount = "";
                            byte IE = 0;
                            int cind;
                            // cmbCategory items are built through AddTransfer in
                            // LoadTransCategoriesToComboBox, so RemoveTransfer is applied to the
                            // selection before it is stored, and LoadTransactionDetails applies
                            // AddTransfer again when it selects a stored category.
                            if (cmbCategory.SelectedValue != null)
                            {
                                tempCategory = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                            }
                            if (cmbSubcategory.SelectedValue != null)
                            {
                                tempSubCategory = cmbSubcategory.SelectedValue.ToString();
                            }
                            if (cboxAccounts.SelectedValue != null)
                            {
                                tempAccount = cboxAccounts.SelectedValue.ToString();
                            }

                            // Same encoding as Transact.IE everywhere in this file: 1 for expense,
                            // 0 for income. The check at the top guarantees one of the two buttons
                            // is set.
                            if (rdbExpense.IsChecked == true)
                            {
                                IE = 1;
                            }
                            if (rdbIncome.IsChecked == true)
                            {
                                IE = 0;
                            }
                            // The row position is captured before btnSearch_Click rebuilds the
                            // list so the same position can be reselected afterwards.
                            cind = lstvTrans.SelectedIndex;
                            if (lstvTrans.SelectedIndex != -1)
                            {
                                // One row: find the TransConnection whose List is the selected row
                                // and rewrite the entry at its Trans index. An entry with nonzero
                                // RTransNo is skipped, so saving over a recurring one writes
                                // nothing, yet the change flags below are still set.
                                if (lstvTrans.SelectedItems.Count == 1)
                                {
                                    foreach (TransConnection item in TransConn)
                                    {
                                        if (lstvTrans.SelectedIndex == item.List)
                                        {
                                            if (MainWindow.Transactions[item.Trans].RTransNo == 0)
                                            {
                                                // Remove and insert at the same position replaces
                                                // the entry in place. Every other index held in
                                                // TransConn keeps pointing at its own entry.
                                                // Payee, spender and tags are not in the panel: the
                                                // entry keeps its own.
                                                Transact old = MainWindow.Transactions[item.Trans];
                                                MainWindow.Transactions.RemoveAt(item.Trans);
                                                // Convert.ToBoolean receives the nullable IsChecked
                                                // boxed, so an indeterminate reminder box (null) is
                                                // saved as false.
                                                MainWindow.Transactions.Insert(item.Trans, new Transact(IE, tboxName.Text, i, Convert.ToDateTime(dpDate.SelectedDate), tempCategory, tempSubCategory, tempAccount, tboxNote.Text, 0, Convert.ToBoolean(cBoxRemind.IsChecked), old.Payee, old.Spender, old.StrforBool, old.Tag1, old.Tag2, old.Tag3));
                                            }
                                        }
                                    }
                                }
                                else if (lstvTrans.SelectedItems.Count > 1)
                                {
                                    // Several rows: selectedIndices was filled by
                                    // GetSelectedIndices when LoadTransactionDetails ran for this
                                    // selection, so it lists the selected rows in descending
                                    // order. Each row maps through TransConn to an entry;
                                    // recurring entries are skipped and the rest are rebuilt field
                                    // by field.
                                    foreach (int q in selectedIndices)
                                    {
                                        foreach (TransConnection item in TransConn)
                                        {
                                            if (q == item.List)
                                            {
                                                if (MainWindow.Transactions[item.Trans].RTransNo == 0)
                                                {
                                                    // Per-entry results. Every field below is assigned
                                                    // on one of its two flag branches, so these start
                                                    // values never reach the saved entry.
                                                    string TName = "", TCategory = "", TSubCategory = "", TAccount = "", TNote = "";
                                                    Decimal TPrice = 0;
                                                    bool Remind = false;
                                                    DateTime d = DateTime.Today;
                                                    // A field whose control was not touched takes the
                                                    // control's value if it is non-empty, else the
                                                    // entry's own value. Example: entries named Rent,
                                                    // Rent, Power load as a blank name box; saving with
                                                    // the name untouched keeps Rent, Rent, Power, while
                                                    // typing Bills first sets the flag and renames all
                                                    // three.
                                                    if (IsTransNameModified == false)
                                                    {
                                                        if (tboxName.Text != "")
                                                        {
                                                            TName = tboxName.Text;
                                                        }
                                                        else
                                                        {
                                                            TName = MainWindow.Transactions[item.Trans].Name;
                                                        }
                                                    }
                                                    // Once touched, the box value goes to every entry,
                                                    // even when it is blank.
                                                    if (IsTransNameModified == true)
                                                    {
                                                        TName = tboxName.Text;
                                                    }
                                                    // Category, subcategory and account follow the same
                                                    // two rules, with a null combo selection read as
                                                    // empty. The category text again passes through
                                                    // RemoveTransfer.
                                                    String CName = "";
                                                    if (cmbCategory.SelectedValue != null)
                                                    {
                                                        CName = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                                                    }
                                                    if (IsTransCatModified == false)
                                                    {
                                                        if (CName != "")
                                                        {
                                                            TCategory = CName;
                                                        }
                                                        else
                                                        {
                                                            TCategory = MainWindow.Transactions[item.Trans].Category;
                                                        }

                                                    }
                                                    if (IsTransCatModified == true)
                                                    {
                                                        TCategory = CName;
                                                    }
                                                    string SCName = "";
                                                    if (cmbSubcategory.SelectedValue != null)
                                                    {
                                                        SCName = cmbSubcategory.SelectedValue.ToString();
                                                    }
                                                    if (IsTransSubCatModified == false)
                                                    {
                                                        if (SCName != "")
                                                        {
                                                            TSubCategory = SCName;
                                                        }
                                                        else
                                                        {
                                                            TSubCategory = MainWindow.Transactions[item.Trans].SubCategory;
                                                        }
                                                    }
                                                    if (IsTransSubCatModified == true)
                                                    {
                                                        TSubCategory = SCName;
                                                    }
                                                    String ACount = "";
                                                    if (cboxAccounts.SelectedValue != null)
                                                    {
                                                        ACount = cboxAccounts.SelectedValue.ToString();
                                                    }
                                                    if (IsTransAccountModified == false)
                                                    {
                                                        if (ACount != "")
                                                        {
                                                            TAccount = ACount;
                                                        }
                                                        else
                                                        {
                                                            TAccount = MainWindow.Transactions[item.Trans].Account;
                                                        }
                                                    }
                                                    if (IsTransAccountModified == true)
                                                    {
                                                        TAccount = ACount;
                                                    }
                                                    if (IsTransPriceModified == false)
                                                    {
                                                        // A non-empty amount has passed the TryParse
                                                        // check above.
                                                        if (tboxAmount.Text != "")
                                                        {
                                                            TPrice = Convert.ToDecimal(tboxAmount.Text);
                                                        }
                                                        else
                                                        {
                                                            TPrice = MainWindow.Transactions[item.Trans].Price;
                                                        }
                                                    }
                                                    // With IsTransPriceModified true the blank-amount
                                                    // bypass at the top does not apply, so TryParse has
                                                    // already accepted this text and the conversion uses
                                                    // the same culture.
                                                    if (IsTransPriceModified == true)
                                                    {
                                                        TPrice = Convert.ToDecimal(tboxAmount.Text);
                                                    }
                                                    if (IsTransNoteModified == false)
                                                    {
                                                        if (tboxNote.Text != "")
                                                        {
                                                            TNote = tboxNote.Text;
                                                        }
                                                        else
                                                        {
                                                            TNote = MainWindow.Transactions[item.Trans].Note;
                                                        }
                                                    }
                                                    if (IsTransNoteModified == true)
                                                    {
                                                        TNote = tboxNote.Text;
                                                    }
                                                    // An untouched reminder box that is unchecked keeps
                                                    // each entry's own flag; a checked or indeterminate
                                                    // one is written, with indeterminate (null)
                                                    // converted to false. LoadTransactionDetails shows
                                                    // the box checked only when every merged entry has a
                                                    // reminder.
                                                    if (IsTransRemindModified == false)
                                                    {
                                                        if (cBoxRemind.IsChecked == true || cBoxRemind.IsChecked == null)
                                                        {
                                                            Remind = Convert.ToBoolean(cBoxRemind.IsChecked);
                                                        }
                                                        else
                                                        {
                                                            Remind = MainWindow.Transactions[item.Trans].Remind;
                                                        }
                                                    }
                                                    if (IsTransRemindModified == true)
                                                    {
                                                        Remind = Convert.ToBoolean(cBoxRemind.IsChecked);
                                                    }
                                                    // An untouched date picker with no date keeps each
                                                    // entry's own date; LoadTransactionDetails clears
                                                    // the picker when the selected dates differ.
                                                    if (IsTransDateModified == false)
                                                    {
                                                        if (dpDate.SelectedDate != null)
                                                        {
                                                            d = Convert.ToDateTime(dpDate.SelectedDate);
                                                        }
                                                        else
                                                        {
                                                            d = MainWindow.Transactions[item.Trans].Date;
                                                        }
                                                    }
                                                    if (IsTransDateModified == true)
                                                    {
                                                        d = Convert.ToDateTime(dpDate.SelectedDate);
                                                    }
                                                    // The type always comes from the radio buttons, with
                                                    // no keep-own case. When the loaded rows had mixed
                                                    // types both buttons were cleared, so the first
                                                    // check refuses the save until one type is chosen,
                                                    // and every entry then gets it.
                                                    byte TIE = 0;
                                                    if (rdbExpense.IsChecked == true)
                                                    {
                                                        TIE = 1;
                                                    }
                                                    else
                                                    {
                                                        TIE = 0;
                                                    }
                                                    Transact old = MainWindow.Transactions[item.Trans];
                                                    MainWindow.Transactions.RemoveAt(item.Trans);
                                                    MainWindow.Transactions.Insert(item.Trans, new Transact(TIE, TName, TPrice, d, TCategory, TSubCategory, TAccount, TNote, 0, Remind, old.Payee, old.Spender, old.StrforBool, old.Tag1, old.Tag2, old.Tag3));

                                                }
                                            }
                                        }

                                    }
                                }
                            }
                            // Reached after any save that passed validation, even when every
                            // target was recurring and nothing was rewritten.
                            MainWindow.NeedDocumentSave = true;
                            MainWindow.IsTransChange = true;
                            MainWindow.needUpdate = true;
                            // Rerunning the search rebuilds the result list from the updated data.
                            // Reselecting cind then raises lstvTrans_SelectionChanged when it
                            // changes the selection, which reloads the panel and clears the
                            // modification flags.
                            btnSearch_Click(this, null);
                            lstvTrans.SelectedIndex = cind;
                            borderDetails.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            // Reached when the amount text does not parse and the multi-row blank
                            // bypass does not apply; nothing is written.
                            MessageBox.Show(strErrorIncorrectAmount, strCaptionWarning,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    else
                    {
                        // A blank amount and a blank name share the same message.
                        MessageBox.Show(strMsgFillBothFieldsOrSelected, strCaptionWarning,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    MessageBox.Show(strMsgFillBothFieldsOrSelected, strCaptionWarning,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                // Neither type button is checked, which after a multi-row load means the selected
                // entries had mixed types.
                MessageBox.Show(strMsgSelectIncomeExpense, strCaptionWarning,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Runs when Expense becomes checked, including when LoadTransactionDetails sets it.
        /// Rebuilds the category list for the new type, empties the subcategory list and rebuilds
        /// the name suggestions from transactions of the checked type. The null check skips calls
        /// that arrive before cmbCategory exists, as when a radio button's checked state is applied
        /// while the window's XAML loads.
        /// </summary>
        private void rdbExpense_Checked(object sender, RoutedEventArgs e)
        {
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string TName = tboxName.Text;
                // nameList is shared with rdbIncome_Checked. The filter reads both radio buttons,
                // so each handler lists only names whose IE matches whichever button is now
                // checked.
                nameList.Clear();
                foreach (Transact item in MainWindow.Transactions)
                {
                    if (rdbIncome.IsChecked == true && item.IE == 0)
                    {
                        nameList.Add(item.Name);
                    }
                    if (rdbExpense.IsChecked == true && item.IE == 1)
                    {
                        nameList.Add(item.Name);
                    }
                }
                // SortedSet sorts the names and drops duplicates: entries named Rent, Food, Rent
                // give the suggestions Food, Rent. The typed name is added so it stays selectable
                // even when no entry of the new type uses it.
                var source = new SortedSet<string>(nameList);
                tboxName.ItemsSource = source;
                if (TName != "")
                {
                    source.Add(TName);
                }
                tboxName.ItemsSource = source;
                if (TName != "")
                {
                    tboxName.SelectedValue = TName;
                }
            }
        }

        /// <summary>
        /// Same body as rdbExpense_Checked; the shared filter makes it list income names because
        /// Income is now the checked button.
        /// </summary>
        private void rdbIncome_Checked(object sender, RoutedEventArgs e)
        {
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string TName = tboxName.Text;
                nameList.Clear();
                foreach (Transact item in MainWindow.Transactions)
                {
                    if (rdbIncome.IsChecked == true && item.IE == 0)
                    {
                        nameList.Add(item.Name);
                    }
                    if (rdbExpense.IsChecked == true && item.IE == 1)
                    {
                        nameList.Add(item.Name);
                    }
                }
                var source = new SortedSet<string>(nameList);
                tboxName.ItemsSource = source;
                if (TName != "")
                {
                    source.Add(TName);
                }
                tboxName.ItemsSource = source;
                if (TName != "")
                {
                    tboxName.SelectedValue = TName;
                }
            }
        }

        /// <summary>
        /// Marks the account as set by the user. Programmatic fills in LoadTransactionDetails raise
        /// these change events too, which is why lstvTrans_SelectionChanged clears every flag after
        /// that fill.
        /// </summary>
        private void cboxAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsTransAccountModified = true;
        }

        /// <summary>
        /// The amount counts as touched from its ValueChanged event.
        /// </summary>
        private void tboxPrice_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IsTransPriceModified = true;
        }

        /// <summary>
        /// A change of the name control's selection is what counts as a name edit.
        /// </summary>
        private void tboxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsTransNameModified = true;
        }

        private void tboxNote_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsTransNoteModified = true;
        }

        /// <summary>
        /// Refreshes the panel when the list selection changes. With no row selected, the panel and
        /// Save are disabled and the summary shows zero rows and zero amounts.
        /// </summary>
        private void lstvTrans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstvTrans.SelectedIndex == -1)
            {
                grdTransDetails.IsEnabled = false;
                btnSaveTransaction.IsEnabled = false;
                tblockSelected.Text = "0";
                tblockSelectedIncome.Text = StringToCurrency(0);
                tblockSelectedExpense.Text = StringToCurrency(0);
            }
            else
            {
                grdTransDetails.IsEnabled = true;
                btnSaveTransaction.IsEnabled = true;
                LoadTransactionDetails();

            }
            cmbCategory_DataChanged();
            // Cleared after the fills above so that the change events raised by those control
            // writes do not count as edits; the next save then treats only later user changes as
            // modifications.
            IsTransNameModified = false;
            IsTransCatModified = false;
            IsTransSubCatModified = false;
            IsTransAccountModified = false;
            IsTransPriceModified = false;
            IsTransNoteModified = false;
            IsTransRemindModified = false;
            IsTransDateModified = false;
        }

        /// <summary>
        /// Fills selectedIndices with the list positions of the selected rows in descending order,
        /// by negating, sorting ascending and negating back. Example: rows 2, 7, 4 selected give
        /// -2, -7, -4, sorted to -7, -4, -2, and are stored as 7, 4, 2.
        /// </summary>
        private void GetSelectedIndices()
        {
            List<int> tmplist = new List<int>();
            tmplist.Clear();
            selectedIndices.Clear();
            foreach (object rw in lstvTrans.SelectedItems)
            {
                tmplist.Add(lstvTrans.Items.IndexOf(rw) * -1);
            }
            tmplist.Sort();
            foreach (int ro in tmplist)
            {
                selectedIndices.Add(ro * -1);
            }
        }

        /// <summary>
        /// Same positions, in the order SelectedItems yields them, unsorted.
        /// </summary>
        private void GetSelectedIndicesNoReverseOrder()
        {
            selectedIndices.Clear();
            foreach (object rw in lstvTrans.SelectedItems)
            {
                selectedIndices.Add(lstvTrans.Items.IndexOf(rw));
            }
        }

        /// <summary>
        /// Descending-order version for lstvEvent, filling selectedIndicesEvent by the same negate,
        /// sort and negate steps.
        /// </summary>
        private void GetSelectedIndicesEvent()
        {
            List<int> tmplist = new List<int>();
            tmplist.Clear();
            selectedIndicesEvent.Clear();
            foreach (object rw in lstvEvent.SelectedItems)
            {
                tmplist.Add(lstvEvent.Items.IndexOf(rw) * -1);
            }
            tmplist.Sort();
            foreach (int ro in tmplist)
            {
                selectedIndicesEvent.Add(ro * -1);
            }
        }

        /// <summary>
        /// Rebuilds cmbCategory with a blank first item, then each top-level category (Parent 0)
        /// whose type matches the checked radio: CategoryType 1 with Expense or 0 with Income.
        /// &amp;&amp; binds tighter than ||, so the test reads as two type and button pairs. With
        /// neither button checked, only the blank item is added. Names pass through AddTransfer, so
        /// selections must use AddTransfer too.
        /// </summary>
        private void LoadTransCategoriesToComboBox()
        {

            cmbCategory.Items.Clear();
            cmbCategory.Items.Add("");
            foreach (TransCat item in MainWindow.TransCategories)
            {
                if (item.Parent == 0)
                {
                    if (rdbExpense.IsChecked == true && item.CategoryType == 1 || rdbIncome.IsChecked == true && item.CategoryType == 0)
                    {
                        cmbCategory.Items.Add(AddTransfer(item.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds cmbSubcategory with a blank first item plus the children (Parent equal to the
        /// category's Number) of the matching type. The parent is found by the current cmbCategory
        /// selection or by the Category argument. Nothing is added while cmbCategory has no
        /// selected item, so callers select the category first. isSelectedRTrans, set by
        /// DisableInputFields, keeps the list disabled.
        /// </summary>
        private void LoadTransSubCategoriesToComboBox(string Category)
        {
            cmbSubcategory.Items.Clear();
            cmbSubcategory.Items.Add("");
            cmbSubcategory.IsEnabled = true;
            if (isSelectedRTrans == true)
            {
                cmbSubcategory.IsEnabled = false;
            }
            foreach (TransCat item in MainWindow.TransCategories)
            {
                if (cmbCategory.SelectedItem != null)
                {
                    if (item.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString()) || item.Name == Category)
                    {
                        foreach (TransCat item2 in MainWindow.TransCategories)
                        {
                            if (item2.Parent == item.Number)
                            {
                                if (rdbExpense.IsChecked == true && item2.CategoryType == 1 || rdbIncome.IsChecked == true && item2.CategoryType == 0)
                                {
                                    cmbSubcategory.Items.Add(item2.Name);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blank first item, then every account name in MainWindow.Accounts order, with no
        /// filtering.
        /// </summary>
        private void LoadAccountsToCombobox()
        {
            cboxAccounts.Items.Clear();
            cboxAccounts.Items.Add("");
            foreach (Account item in MainWindow.Accounts)
            {
                cboxAccounts.Items.Add(item.Name);
            }
        }

        /// <summary>
        /// Turns every transaction editing control on and clears the recurring markers
        /// isSelectedRTrans and isRecurringSelected as well as the panel tooltip.
        /// </summary>
        private void EnableInputFields()
        {
            btnSaveTransaction.IsEnabled = true;
            cboxAccounts.IsEnabled = true;
            tboxNote.IsEnabled = true;
            tboxAmount.IsEnabled = true;
            cBoxRemind.IsEnabled = true;
            dpDate.IsEnabled = true;
            cmbSubcategory.IsEnabled = true;
            cmbCategory.IsEnabled = true;
            tboxName.IsEnabled = true;
            rdbIncome.IsEnabled = true;
            rdbExpense.IsEnabled = true;
            btnEditCat.IsEnabled = true;
            btnEditCat2.IsEnabled = true;
            btnEditAcc.IsEnabled = true;
            cBoxRemind.IsEnabled = true;
            isSelectedRTrans = false;
            borderDetails.ToolTip = null;
            isRecurringSelected = false;
        }

        /// <summary>
        /// Event-panel counterpart of EnableInputFields; it sets no markers.
        /// </summary>
        private void EnableInputFieldsEvents()
        {
            btnSaveEvent.IsEnabled = true;
            tboxNote1.IsEnabled = true;
            dpDateTime.IsEnabled = true;
            cmbCategory1.IsEnabled = true;
            tboxSubject.IsEnabled = true;
            btnEditCat1.IsEnabled = true;
            cboxPriority1.IsEnabled = true;
            cmbWhere.IsEnabled = true;
        }

        /// <summary>
        /// Locks the transaction controls and sets both recurring markers; callers set the tooltip
        /// themselves.
        /// </summary>
        private void DisableInputFields()
        {
            btnSaveTransaction.IsEnabled = false;
            cboxAccounts.IsEnabled = false;
            tboxNote.IsEnabled = false;
            tboxAmount.IsEnabled = false;
            cBoxRemind.IsEnabled = true;
            dpDate.IsEnabled = false;
            cmbSubcategory.IsEnabled = false;
            cmbCategory.IsEnabled = false;
            tboxName.IsEnabled = false;
            rdbIncome.IsEnabled = false;
            rdbExpense.IsEnabled = false;
            btnEditCat.IsEnabled = false;
            btnEditCat2.IsEnabled = false;
            btnEditAcc.IsEnabled = false;
            cBoxRemind.IsEnabled = false;
            isSelectedRTrans = true;
            isRecurringSelected = true;
        }

        /// <summary>
        /// Fills the transaction panel from the selection and updates the summary with the row
        /// count, the income sum and the expense sum. One row is loaded as is. Several rows are
        /// merged so that a field shows a value only when every non-recurring entry agrees. Those
        /// blanks pair with the keep-own rules in btnSaveTransaction_Click.
        /// </summary>
        private void LoadTransactionDetails()
        {
            int Times = 0;
            Decimal Income = 0;
            Decimal Expenses = 0;

            string strTooltipRecurring = "Recurring transactions can be edited only in 'Recurring transactions window'.";
            string strTempTooltipRecurring = "";
            if (MainWindow.Lang.TryGetValue("2316", out strTempTooltipRecurring))
            {
                strTooltipRecurring = strTempTooltipRecurring;
            }

            if (lstvTrans.SelectedIndex != -1 && lstvTrans.SelectedItems.Count == 1)
            {
                // ResultTransactions is walked in step with the list rows. i is compared before it
                // is incremented and j is incremented after, so at the match j equals the item's
                // position, which is kept in selectedTransactionNumberinTransactionsG.
                int i = 0, j = 0;
                foreach (var item in ResultTransactions)
                {
                    if (i++ == lstvTrans.SelectedIndex)
                    {
                        Times++;
                        // Setting a radio button raises its Checked handler, which reloads
                        // categories and name suggestions before the fields below are filled.
                        switch (item.IE)
                        {
                            case 0:
                                rdbIncome.IsChecked = true;
                                break;
                            case 1:
                                rdbExpense.IsChecked = true;
                                break;
                        }
                        if (item.IE == 0)
                        {
                            Income += item.Price;
                        }
                        if (item.IE == 1)
                        {
                            Expenses += item.Price;
                        }
                        // A recurring entry is shown read-only with the tooltip, and btnDelete is
                        // disabled for it below.
                        if (item.RTransNo != 0)
                        {
                            DisableInputFields();
                            borderDetails.ToolTip = strTooltipRecurring;
                        }
                        else
                        {
                            EnableInputFields();
                        }
                        tboxName.Text = item.Name;
                        dpDate.SelectedDate = item.Date;
                        dpDate.DisplayDate = item.Date;
                        // Categories are reloaded for the type just set and the category is
                        // selected; only then are subcategories built, since
                        // LoadTransSubCategoriesToComboBox reads cmbCategory's selected item.
                        LoadTransCategoriesToComboBox();
                        cmbCategory.SelectedValue = AddTransfer(item.Category);
                        LoadTransSubCategoriesToComboBox(item.Category);
                        cmbSubcategory.SelectedValue = item.SubCategory;
                        LoadAccountsToCombobox();
                        // After LoadAccountsToCombobox clears the items, an entry with no account
                        // leaves the combo without a selection.
                        if (item.Account != "")
                        {
                            cboxAccounts.SelectedValue = item.Account;
                        }
                        tboxAmount.Text = item.Price.ToString();
                        tboxNote.Text = item.Note;
                        cBoxRemind.IsChecked = item.Remind;
                        selectedTransactionNumberinTransactionsG = j;
                        btnDelete.IsEnabled = item.RTransNo == 0;
                    }
                    j++;
                }
            }

            // First pass: CanShow turns true at the first selected row whose entry is not
            // recurring. The inner break leaves TransConn and the outer one leaves
            // selectedIndices. If every selected entry is recurring, the panel is locked.
            if (lstvTrans.SelectedIndex != -1 && lstvTrans.SelectedItems.Count > 1)
            {
                bool CanShow = false;
                GetSelectedIndices();
                foreach (int q in selectedIndices)
                {
                    foreach (TransConnection item in TransConn)
                    {
                        if (q == item.List)
                        {
                            if (MainWindow.Transactions[item.Trans].RTransNo == 0)
                            {
                                CanShow = true;
                                break;
                            }
                        }
                    }
                    if (CanShow)
                    {
                        break;
                    }
                }
                if (CanShow)
                {
                    EnableInputFields();
                    // Merge state. TIsExpenseIndex uses -9 for mixed types and TPrice uses
                    // -999999999 for mixed prices, while text fields become empty on a mismatch.
                    // TDateB stays true until the first non-recurring entry has been taken as the
                    // baseline. TDateBB records whether every merged date matched.
                    int TIsExpenseIndex = 0;
                    string TName = "";
                    string TCategory = "";
                    string TSubCategory = "";
                    string TAccount = "";
                    Boolean TRemind = false;
                    Decimal TPrice = 0;
                    string TNote = "";
                    bool TDateB = true;
                    bool TRecurring = false;
                    DateTime TDateDT = DateTime.Today;
                    bool TDateBB = false;
                    foreach (int q in selectedIndices)
                    {
                        foreach (TransConnection item in TransConn)
                        {
                            if (q == item.List)
                            {
                                // Every mapped row counts toward the summary, recurring or not,
                                // with its price added to Income or Expenses by IE.
                                Times++;
                                if (MainWindow.Transactions[item.Trans].IE == 0)
                                {
                                    Income += MainWindow.Transactions[item.Trans].Price;
                                }
                                if (MainWindow.Transactions[item.Trans].IE == 1)
                                {
                                    Expenses += MainWindow.Transactions[item.Trans].Price;
                                }
                                if (MainWindow.Transactions[item.Trans].RTransNo == 0)
                                {
                                    TRecurring = false;
                                    // The first non-recurring entry sets the baseline, and each
                                    // later one is compared field by field. Example: prices 10,
                                    // 10, 12 keep 10 until 12 differs; TPrice then becomes the
                                    // sentinel and the amount box is left empty.
                                    if (TDateB == true)
                                    {
                                        if (MainWindow.Transactions[item.Trans].IE == 0)
                                        {
                                            TIsExpenseIndex = 0;
                                        }
                                        else
                                        {
                                            TIsExpenseIndex = 1;
                                        }
                                        TName = MainWindow.Transactions[item.Trans].Name;
                                        TCategory = MainWindow.Transactions[item.Trans].Category;
                                        TSubCategory = MainWindow.Transactions[item.Trans].SubCategory;
                                        TAccount = MainWindow.Transactions[item.Trans].Account;
                                        TPrice = MainWindow.Transactions[item.Trans].Price;
                                        TNote = MainWindow.Transactions[item.Trans].Note;
                                        TDateDT = MainWindow.Transactions[item.Trans].Date;
                                        TRemind = MainWindow.Transactions[item.Trans].Remind;
                                        TDateBB = true;
                                    }
                                    else
                                    {
                                        // Once a value has taken its mixed marker it keeps it: no
                                        // IE equals -9, and a blanked text stays blank whatever
                                        // later entries hold. Remind ends true only when every
                                        // merged entry has it set.
                                        if (TIsExpenseIndex != MainWindow.Transactions[item.Trans].IE)
                                        {
                                            TIsExpenseIndex = -9;
                                        }
                                        if (TName != MainWindow.Transactions[item.Trans].Name)
                                        {
                                            TName = "";
                                        }
                                        if (TCategory != MainWindow.Transactions[item.Trans].Category)
                                        {
                                            TCategory = "";
                                        }
                                        if (TSubCategory != MainWindow.Transactions[item.Trans].SubCategory)
                                        {
                                            TSubCategory = "";
                                        }
                                        if (TAccount != MainWindow.Transactions[item.Trans].Account)
                                        {
                                            TAccount = "";
                                        }
                                        if (TPrice != MainWindow.Transactions[item.Trans].Price)
                                        {
                                            TPrice = -999999999;
                                        }
                                        if (TNote != MainWindow.Transactions[item.Trans].Note)
                                        {
                                            TNote = "";
                                        }
                                        if (TDateDT != MainWindow.Transactions[item.Trans].Date)
                                        {
                                            TDateBB = false;
                                        }
                                        if (TRemind != MainWindow.Transactions[item.Trans].Remind)
                                        {
                                            TRemind = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // A recurring row met before any baseline sets TRecurring,
                                    // which keeps TDateB true so that a later non-recurring row
                                    // can still become the baseline.
                                    if (TDateB == true)
                                    {
                                        TRecurring = true;
                                    }
                                }
                            }
                        }
                        if (TRecurring == false)
                        {
                            TDateB = false;
                        }
                    }

                    // Mixed types clear both radio buttons, so LoadTransCategoriesToComboBox below
                    // offers only the blank category.
                    if (TIsExpenseIndex == 0)
                    {
                        rdbExpense.IsChecked = false;
                        rdbIncome.IsChecked = true;
                    }
                    if (TIsExpenseIndex == 1)
                    {
                        rdbExpense.IsChecked = true;
                        rdbIncome.IsChecked = false;
                    }
                    if (TIsExpenseIndex == -9)
                    {
                        rdbExpense.IsChecked = false;
                        rdbIncome.IsChecked = false;
                    }
                    tboxName.Text = TName;

                    // Mixed dates clear the picker, which the save reads as keeping each entry's
                    // own date while the date is untouched.
                    if (TDateBB)
                    {
                        dpDate.SelectedDate = TDateDT;
                        dpDate.DisplayDate = TDateDT;
                    }
                    else
                    {
                        dpDate.SelectedDate = null;
                    }
                    LoadTransCategoriesToComboBox();
                    cmbCategory.SelectedValue = AddTransfer(TCategory);
                    LoadTransSubCategoriesToComboBox(TCategory);
                    cmbSubcategory.SelectedValue = TSubCategory;
                    LoadAccountsToCombobox();
                    if (TAccount != "")
                    {
                        cboxAccounts.SelectedValue = TAccount;
                    }
                    // The mixed-price sentinel shows as an empty amount box; with the price
                    // untouched, the save then keeps each entry's own price.
                    if (TPrice != -999999999)
                    {
                        tboxAmount.Text = TPrice.ToString();
                    }
                    else
                    {
                        tboxAmount.Text = "";
                    }
                    tboxNote.Text = TNote;
                    cBoxRemind.IsChecked = TRemind;
                }
                else
                {
                    DisableInputFields();
                }
            }
            // The summary is written in every case; without a selection, all three values are
            // zero.
            tblockSelected.Text = Times.ToString();
            tblockSelectedIncome.Text = StringToCurrency(Income);
            tblockSelectedExpense.Text = StringToCurrency(Expenses);
        }

        /// <summary>
        /// Event counterpart of LoadTransactionDetails, using ResultEvents, EventConn and
        /// MainWindow.Events. A single row fills the event panel and stores its position in
        /// selectedEventNumberinEventsG. Several rows are merged so that a field shows a value only
        /// when every selected event agrees. There is no recurring check, and no modification flags
        /// are reset here.
        /// </summary>
        private void LoadEventDetails()
        {
            if (lstvEvent.SelectedIndex != -1 && lstvEvent.SelectedItems.Count == 1)
            {
                int i = 0;
                int j = 0;
                foreach (var item in ResultEvents)
                {
                    if (i++ == lstvEvent.SelectedIndex)
                    {
                        tboxSubject.Text = item.Subject;
                        dpDateTime.Value = item.Date_Time;
                        LoadEventCategoriesToComboBox();
                        cmbCategory1.SelectedValue = item.Category;
                        cmbWhere.Text = item.Where;
                        tboxNote1.Text = item.Note;
                        cboxPriority1.SelectedIndex = item.Priority;
                        selectedEventNumberinEventsG = j;
                    }
                    j++;
                }
            }
            if (lstvEvent.SelectedIndex != -1 && lstvEvent.SelectedItems.Count > 1)
            {
                GetSelectedIndicesEvent();
                EnableInputFieldsEvents();
                bool TFirst = true;
                string TName = "";
                string TCategory = "";
                byte TPriority = 0;
                string TWhere = "";
                string TNote = "";
                DateTime TDate = DateTime.Today;
                bool TAllDates = false;
                // TFirst becomes false after the first selected row, so that row's event is the
                // baseline and later ones are compared against it.
                foreach (int q in selectedIndicesEvent)
                {
                    foreach (TransConnection item in EventConn)
                    {
                        if (q == item.List)
                        {
                            if (TFirst)
                            {
                                TName = MainWindow.Events[item.Trans].Subject;
                                TCategory = MainWindow.Events[item.Trans].Category;
                                TPriority = MainWindow.Events[item.Trans].Priority;
                                TWhere = MainWindow.Events[item.Trans].Where;
                                TNote = MainWindow.Events[item.Trans].Note;
                                TDate = MainWindow.Events[item.Trans].Date_Time;

                                TAllDates = true;
                            }
                            else
                            {
                                if (TName != MainWindow.Events[item.Trans].Subject)
                                {
                                    TName = "";
                                }
                                if (TCategory != MainWindow.Events[item.Trans].Category)
                                {
                                    TCategory = "";
                                }
                                if (TPriority != MainWindow.Events[item.Trans].Priority)
                                {
                                    // Differing priorities fall back to 0, the blank item, which keeps
                                    // each event's own priority.
                                    TPriority = 0;
                                }
                                if (TWhere != MainWindow.Events[item.Trans].Where)
                                {
                                    TWhere = "";
                                }
                                if (TNote != MainWindow.Events[item.Trans].Note)
                                {
                                    TNote = "";
                                }
                                if (TDate != MainWindow.Events[item.Trans].Date_Time)
                                {
                                    TAllDates = false;
                                }
                            }
                        }
                    }
                    TFirst = false;
                }
                tboxSubject.Text = TName;
                // The shared date goes to the event picker; differing dates leave it empty.
                if (TAllDates)
                {
                    dpDateTime.Value = TDate;
                }
                else
                {
                    dpDateTime.Value = null;
                }
                LoadEventCategoriesToComboBox();
                // A mixed category leaves the reloaded combo without a selection.
                if (TCategory != "")
                {
                    cmbCategory1.SelectedValue = TCategory;
                }
                cboxPriority1.SelectedIndex = TPriority;
                cmbWhere.Text = TWhere;
                tboxNote1.Text = TNote;
            }
        }

        /// <summary>
        /// Any date change, including one written by LoadTransactionDetails, marks the date as
        /// touched until lstvTrans_SelectionChanged clears the flag.
        /// </summary>
        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            IsTransDateModified = true;
        }

        /// <summary>
        /// Restores the search settings through LoadConfigFromMem and reruns the search with them.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            LoadConfigFromMem();
            btnSearch_Click(this, null);
        }

        /// <summary>
        /// Checking and unchecking both count as a reminder edit.
        /// </summary>
        private void cBoxRemind_Checked(object sender, RoutedEventArgs e)
        {
            IsTransRemindModified = true;
        }

        private void cBoxRemind_Unchecked(object sender, RoutedEventArgs e)
        {
            IsTransRemindModified = true;
        }

        private void tboxSubject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsEventSubjectModified = true;
        }

        /// <summary>
        /// Rebuilds the subject suggestions from events whose Category text equals the chosen
        /// category, sorted and deduplicated, keeping the subject already typed. fromCatModEvent is
        /// true only while this handler runs. Index 0 also loads the initial list through
        /// LoadNameListInitialEvent.
        /// </summary>
        private void cmbCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            fromCatModEvent = true;
            IsEventCatModified = true;
            if (cmbCategory1.SelectedIndex != -1 && cmbCategory1.SelectedValue != null)
            {
                string TSubject = tboxSubject.Text;
                nameListEvent.Clear();
                foreach (Event item in MainWindow.Events)
                {
                    if (item.Category.ToString() == cmbCategory1.SelectedValue.ToString())
                    {
                        nameListEvent.Add(item.Subject);
                    }
                }
                var source = new SortedSet<string>(nameListEvent);
                if (TSubject != "")
                {
                    source.Add(TSubject);
                }
                tboxSubject.ItemsSource = source;
                if (TSubject != "")
                {
                    tboxSubject.SelectedValue = TSubject;
                }
            }
            if (cmbCategory1.SelectedIndex == 0)
            {
                LoadNameListInitialEvent();
            }
            fromCatModEvent = false;
        }

        private void cmbWhere_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsEventWhereModified = true;
        }

        private void cboxPriority1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsEventPriorityModified = true;
        }

        private void tboxNote2_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsEventNoteModified = true;
        }

        /// <summary>
        /// Toggles the event detail panel between visible and collapsed.
        /// </summary>
        private void btnEdit1_Click(object sender, RoutedEventArgs e)
        {
            if (borderDetails1.Visibility == Visibility.Visible)
            {
                borderDetails1.Visibility = Visibility.Collapsed;
            }
            else
            {
                borderDetails1.Visibility = Visibility.Visible;
            }
        }
    }
}
