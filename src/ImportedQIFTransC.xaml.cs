/*
 * Lets the user review, edit, remove and duplicate transactions parsed from a QIF file before they
 * are added to the saved transaction list. CreateTransactionRows rebuilds the rows of lviewTrans
 * from ImportWindowQIFC.TempTransactions, and TransConn maps each row position back to a position
 * in that list. Selecting rows loads one or many transactions into the detail editors, and saving
 * writes the editor values back into TempTransactions and then rebuilds the rows. The IsWeak flags
 * mark editors that name autocomplete may overwrite, and the IsTrans...Modified flags record user
 * edits since the last selection so a multi-row save knows which fields to apply. Load copies
 * TempTransactions into MainWindow.Transactions, and closing the window by any route clears
 * TempTransactions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Documents;

namespace obbevan
{
    public partial class ImportedQIFTransC : Window
    {
        /// <summary>
        /// Scratch buffer for the names offered by tboxName. Each name-list rebuild clears and
        /// refills it, then copies it into a SortedSet, so the order and any duplicates here do not
        /// matter.
        /// </summary>
        private List<string> nameList = new List<string>();
        /// <summary>
        /// Prefix of the keys under which Window_Closing stores this window's size in
        /// MainWindow.winSizes, followed by "W" for width and "H" for height.
        /// </summary>
        public String WinName = "ImportedQIFTransC";
        /// <summary>
        /// List positions of the selected rows. GetSelectedIndices fills it from highest to lowest,
        /// so a removal or insertion at a higher position never shifts a position that is still
        /// waiting to be processed.
        /// </summary>
        private List<int> selectedIndices = new List<int>();
        /// <summary>
        /// Set only when exactly one row is selected. LoadTransactionDetails advances its row
        /// counter and its transaction counter together, so the stored value equals the selected
        /// row index.
        /// </summary>
        public int selectedTransactionNumberinTransactionsG = 0; //Selected transaction in Transactions list by a user
        /// <summary>
        /// While a weak flag is true, its editor (category, subcategory, account, amount or note)
        /// is empty, was just reset by a type change, or was filled by prefill. In that state
        /// tboxName_SelectionChanged may overwrite it with values from an earlier transaction of
        /// the same name. A non-empty user entry in the editor clears the flag.
        /// </summary>
        private bool IsWeakCat = true;
        private bool IsWeakSubCat = true;
        private bool IsWeakAccount = true;
        private bool IsWeakPrice = true;
        private bool IsWeakNote = true;
        /// <summary>
        /// Turned off while prefill changes the category and subcategory, so their selection
        /// handlers do not replace the name list under the name being chosen. Turned back on once a
        /// prefill match has been applied.
        /// </summary>
        private bool needNameListUpdate = true;
        /// <summary>
        /// The seven modified flags record which editors changed since the last row selection, and
        /// lviewTrans_SelectionChanged clears all of them after loading. A multi-row save takes a
        /// field from its editor when the flag is set, even if the editor is empty. Otherwise it
        /// takes the field only when the editor holds a value.
        /// </summary>
        private bool IsTransNameModified = false;
        private bool IsTransCatModified = false;
        private bool IsTransSubCatModified = false;
        private bool IsTransAccountModified = false;
        private bool IsTransPriceModified = false;
        private bool IsTransNoteModified = false;
        private bool IsTransDateModified = false;

        /// <summary>
        /// True only while cmbCategory_SelectionChanged runs. Name-list swaps made there raise
        /// tboxName selection changes, and this flag stops those changes from starting a prefill.
        /// </summary>
        private bool fromCatMod = false;

        /// <summary>
        /// Holds one entry per TempTransactions item and is rebuilt by CreateTransactionRows. Both
        /// values of each entry are set to the same 0-based position, so finding a row index in
        /// List gives the TempTransactions index in Trans.
        /// </summary>
        private List<TransConnection> TransConn = new List<TransConnection>();

        public ImportedQIFTransC()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The details border starts hidden. btnEdit_Click shows it, and a successful save
            // hides it again.
            borderDetails.Visibility = System.Windows.Visibility.Collapsed;

            // SetLanguageText must run first. It installs the GridView that CreateTransactionRows
            // casts lviewTrans.View to, and whose headers it matches.
            SetLanguageText();
            CreateTransactionRows();

            // Selecting the first row raises lviewTrans_SelectionChanged, which loads that
            // transaction into the editors.
            if (lviewTrans.Items.Count != 0) lviewTrans.SelectedIndex = 0;

            // A setting of 1 starts the date picker's week on Monday and 0 starts it on Sunday.
            // Any other value keeps the picker's default.
            if (MainWindow.ReservedProgramIntParam2 == 1)
            {
                dpDate.FirstDayOfWeek = DayOfWeek.Monday;
            }
            if (MainWindow.ReservedProgramIntParam2 == 0)
            {
                dpDate.FirstDayOfWeek = DayOfWeek.Sunday;
            }
        }

        //Collect selected indices of transactions in listview
        private void GetSelectedIndices()
        {
            List<int> temp = new List<int>();
            temp.Clear();
            selectedIndices.Clear();

            // IndexOf finds the right row because anonymous-type rows compare equal only when all
            // their property values match, and NumberIndex is different on every row.
            foreach (var selTrans in lviewTrans.SelectedItems)
            {
                //NumberNeg - Collect selected transaction serial numbers and convert to negative numbers to avoid duplications with TransConn.List
                temp.Add(-1 * lviewTrans.Items.IndexOf(selTrans));
            }
            // Sorting the negated positions and negating them back orders them from highest to
            // lowest. For selected rows 1, 4 and 2, temp becomes -1, -4, -2, sorts to -4, -2, -1,
            // and selectedIndices ends as 4, 2, 1.
            temp.Sort();
            foreach (int index in temp)
            {
                selectedIndices.Add(-1 * index);
            }
        }

        /// <summary>
        /// Builds the grid columns in code so their headers can use localized text, then sets the
        /// window captions from MainWindow.Lang. A missing key leaves the English default header or
        /// leaves the control's existing text unchanged.
        /// </summary>
        private void SetLanguageText()
        {
            String tempDate = "Date";
            String tempName = "Name";
            String tempCategory = "Category";
            String tempSubcategory = "Subcategory";
            String tempIncome = "Income";
            String tempExpense = "Expense";
            String tempAccount = "Account";
            String tempNotes = "Notes";

            if (MainWindow.Lang.TryGetValue("9910", out string resourceValue1)) { tempDate = resourceValue1; }
            if (MainWindow.Lang.TryGetValue("9900", out string resourceValue3)) { tempName = resourceValue3; }
            if (MainWindow.Lang.TryGetValue("9903", out string resourceValue5)) { tempCategory = resourceValue5; }
            if (MainWindow.Lang.TryGetValue("9904", out string resourceValue6)) { tempSubcategory = resourceValue6; }
            // The Income and Expense headers must come from the same keys, 9902 and 9901, that
            // CreateTransactionRows reads, because it finds those columns by comparing header
            // text.
            if (MainWindow.Lang.TryGetValue("9902", out string resourceValue7)) { tempIncome = resourceValue7; }
            if (MainWindow.Lang.TryGetValue("9901", out string resourceValue8)) { tempExpense = resourceValue8; }
            if (MainWindow.Lang.TryGetValue("9905", out string resourceValue9)) { tempAccount = resourceValue9; }
            if (MainWindow.Lang.TryGetValue("9907", out string resourceValue11)) { tempNotes = resourceValue11; }

            GridView gridView = new GridView();
            gridView.AllowsColumnReorder = true;
            // The "#" column has no binding. CreateTransactionRows finds it by this literal header
            // and assigns its cell template. A NaN width makes each column size to its content.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = tempDate,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Name"),
                Header = tempName,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = tempCategory,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Subcategory"),
                Header = tempSubcategory,
                Width = Double.NaN
            });
            // The Income and Expense columns have no DisplayMemberBinding. CreateTransactionRows
            // assigns their cell templates instead, since rows carry their amount in either
            // Incomes or Expenses.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = tempIncome,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = tempExpense,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Account"),
                Header = tempAccount,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = tempNotes,
                Width = Double.NaN
            });
            // Replacing the view here means any column configured in markup is discarded, and only
            // the nine columns built above exist.
            lviewTrans.View = gridView;

            //Set text in... text boxes and buttons
            String resourceValue = "";
            if (MainWindow.Lang.TryGetValue("1814", out resourceValue)) { tblockWinTitle.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1403", out resourceValue)) { tblockTransList.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1802", out resourceValue)) { tblockRemBtn.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1300", out resourceValue)) { tblockTransDet.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9901", out resourceValue)) { rdbExpense.Content = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9902", out resourceValue)) { rdbIncome.Content = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9903", out resourceValue)) { tblockCat.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9904", out resourceValue)) { tblockSubcat.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9900", out resourceValue)) { tblockName.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9910", out resourceValue)) { tblockDate.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9905", out resourceValue)) { tblockAcc.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9906", out resourceValue)) { tblockPrice.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9907", out resourceValue)) { tblockNote.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1804", out resourceValue)) { tblockSaveBtn.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1805", out resourceValue)) { tblockFinalize.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1806", out resourceValue)) { tblockImportBtn.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1807", out resourceValue)) { tblockBackBtn.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("1808", out resourceValue)) { tblockAbortBtn.Text = resourceValue; }
            if (MainWindow.Lang.TryGetValue("9912", out resourceValue)) { tblockRemBtn1.Text = resourceValue; }
            // The transfer check box caption gets a trailing space after the localized text.
            if (MainWindow.Lang.TryGetValue("2330", out resourceValue)) { cboxTransfer.Content = resourceValue + " "; }
            if (MainWindow.Lang.TryGetValue("2333", out resourceValue)) { cmDuplicateTrans.Header = resourceValue; }
        }

        /// <summary>
        /// Fills the name autocomplete with the names of every saved transaction whose IE matches
        /// the checked type radio: 0 goes with Income and 1 with Expense. The SortedSet drops
        /// duplicates and sorts the names. Any name already typed is added to the set and
        /// reselected, so it is not lost when the source is replaced.
        /// </summary>
        private void LoadNameListInitial()
        {
            string tempName = tboxName.Text;
            nameList.Clear();
            foreach (var trans in MainWindow.Transactions)
            {
                if ((rdbIncome.IsChecked == true && trans.IE == 0) || (rdbExpense.IsChecked == true && trans.IE == 1))
                {
                    nameList.Add(trans.Name);
                }
            }
            var mytemp = new SortedSet<string>(nameList);
            tboxName.ItemsSource = mytemp;
            if (tempName != "") mytemp.Add(tempName);
            tboxName.ItemsSource = mytemp;
            if (tempName != "") tboxName.SelectedValue = tempName;
        }

        /// <summary>
        /// Clears and rebuilds every row and every TransConn entry from TempTransactions, so any
        /// change to that list must be followed by a call here before row indices are used again.
        /// NumberIndex is 1-based while TransConn stores 0-based positions: the third transaction
        /// shows 3 and maps to position 2.
        /// </summary>
        private void CreateTransactionRows()
        {
            String tempIncome = "Income";
            String tempExpense = "Expense";
            // Uses the same keys as SetLanguageText, so the header text compared below matches the
            // headers actually built.
            if (MainWindow.Lang.TryGetValue("9902", out string resourceValue2)) { tempIncome = resourceValue2; }
            if (MainWindow.Lang.TryGetValue("9901", out string resourceValue8)) { tempExpense = resourceValue8; }

            TransConn.Clear();
            lviewTrans.Items.Clear();
            GridView gridView = (GridView)lviewTrans.View;

            // Cell templates are assigned by matching header text: one for "#", one for the Income
            // column and one for the Expense column.
            foreach (var column in gridView.Columns)
            {
                if (column.Header == "#")
                {
                    column.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (column.Header == tempIncome)
                {
                    column.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (column.Header == tempExpense)
                {
                    column.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else
                {
                    // Setting Width to ActualWidth and then back to NaN makes the grid measure the
                    // auto width again for the new rows. Without this, a column keeps the width it
                    // measured for the old contents.
                    if (Double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }
                    column.Width = Double.NaN;
                }
            }

            int counter1 = 0;
            foreach (var trans in ImportWindowQIFC.TempTransactions)
            {
                counter1++;
                TransConn.Add(new TransConnection((counter1 - 1), (counter1 - 1)));

                // A transaction with IE 0 gets its formatted amount in Incomes, and one with IE 1
                // gets it in Expenses; the row has no property for the other column. Category
                // shows the " (Transfer)" suffix when AddTransferToList finds a matching transfer
                // category of the row's own type.
                if (trans.IE == 0)
                {
                    lviewTrans.Items.Add(new
                    {
                        NumberIndex = counter1,
                        Name = trans.Name,
                        Date = trans.Date.ToShortDateString(),
                        Category = AddTransferToList(trans.Category, trans.IE),
                        Subcategory = trans.SubCategory,
                        Incomes = StringToCurrency(trans.Price),
                        Account = trans.Account,
                        Note = trans.Note,
                    });
                }
                if (trans.IE == 1)
                {
                    lviewTrans.Items.Add(new
                    {
                        NumberIndex = counter1,
                        Name = trans.Name,
                        Date = trans.Date.ToShortDateString(),
                        Category = AddTransferToList(trans.Category, trans.IE),
                        Subcategory = trans.SubCategory,
                        Expenses = StringToCurrency(trans.Price),
                        Account = trans.Account,
                        Note = trans.Note,
                    });
                }
            }
        }

        /// <summary>
        /// Formats an amount with group separators and as many decimals as the first currency's Dec
        /// allows (0 to 4), then a space and the currency code when ShowCurrencyCode is set. For
        /// 1234.5 with Dec 2 the result is "1,234.50 " followed by the code, using the current
        /// culture's separators. A Dec outside 0 to 4 returns an empty string.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string temp = "";
            string Code = "";
            if (MainWindow.ShowCurrencyCode == true)
            {
                Code = MainWindow.Currencies[0].Code;
            }
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    temp = sum.ToString("#,##0") + " " + Code;
                    break;
                case 1:
                    temp = sum.ToString("#,##0.0") + " " + Code;
                    break;
                case 2:
                    temp = sum.ToString("#,##0.00") + " " + Code;
                    break;
                case 3:
                    temp = sum.ToString("#,##0.000") + " " + Code;
                    break;
                case 4:
                    temp = sum.ToString("#,##0.0000") + " " + Code;
                    break;
            }
            return temp;
        }


        private void lviewTrans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, both the editors and the save button are disabled. This also
            // happens after CreateTransactionRows clears the items.
            if (lviewTrans.SelectedIndex == -1)
            {
                grdTransDetails.IsEnabled = false;
                btnSaveTransaction.IsEnabled = false;
            }
            else
            {
                grdTransDetails.IsEnabled = true;
                btnSaveTransaction.IsEnabled = true;

                LoadTransactionDetails();

                // Loaded values come from the imported data, so they are marked non-weak and
                // prefill will not overwrite them. The editors' own change handlers may set these
                // flags either way while LoadTransactionDetails runs, so the final values are set
                // here.
                IsWeakCat = false;
                IsWeakSubCat = false;
                IsWeakAccount = false;
                IsWeakPrice = false;
                IsWeakNote = false;
            }

            // Rebuilds the name suggestions for the category now shown, or the full list when the
            // blank category is selected.
            cmbCategory_DataChanged();

            // Loading the editors raises their change handlers, which set these flags. Clearing
            // them afterwards means only edits the user makes after this selection count as
            // modifications when saving.
            IsTransNameModified = false;
            IsTransCatModified = false;
            IsTransSubCatModified = false;
            IsTransAccountModified = false;
            IsTransPriceModified = false;
            IsTransNoteModified = false;
            IsTransDateModified = false;
        }

        //Load details while selecting transaction from transactions listview
        private void LoadTransactionDetails()
        {
            // For a single selection, walks TempTransactions to the selected position. The type
            // radio is set first because the category list, AddTransfer and the name lists all
            // read which radio is checked. Setting the radio raises its Checked handler, which
            // reloads categories and empties the subcategories.
            if (lviewTrans.SelectedIndex != -1 && lviewTrans.SelectedItems.Count == 1)
            {
                var counter = 0;
                var selectedTransaction = 0;
                foreach (var trans in ImportWindowQIFC.TempTransactions)
                {
                    if (counter++ == lviewTrans.SelectedIndex)
                    {
                        switch (trans.IE)
                        {
                            case 0:
                                rdbIncome.IsChecked = true;
                                break;
                            case 1:
                                rdbExpense.IsChecked = true;
                                break;
                        }

                        tboxName.Text = trans.Name;
                        // DisplayDate is also set so the calendar opens on the transaction's
                        // month.
                        dpDate.SelectedDate = trans.Date;
                        dpDate.DisplayDate = trans.Date;

                        LoadTransCategoriesToComboBox();

                        // AddTransfer turns a transfer category name into its " (Transfer)" list
                        // entry, so SelectedValue matches an item that exists in cmbCategory.
                        cmbCategory.SelectedValue = AddTransfer(trans.Category);
                        // Subcategories depend on the selected category, so they are loaded only
                        // after it is selected.
                        LoadTransSubCategoriesToComboBox(trans.Category);
                        cmbSubcategory.SelectedValue = trans.SubCategory;

                        LoadAccountsToCombobox();
                        // An empty account leaves the freshly reloaded account box without a
                        // selection.
                        if (trans.Account != "")
                        {
                            cboxAccounts.SelectedValue = trans.Account;
                        }
                        
                        tboxAmount.Value = trans.Price;
                        tboxNote.Text = trans.Note;
                        selectedTransactionNumberinTransactionsG = selectedTransaction;
                    }
                    ++selectedTransaction;
                }
            }
            // For a multi-selection, the editors show the fields that all selected transactions
            // share and leave differing fields blank. Example: two rows named "Rent" with amounts
            // 100 and 120 show the name "Rent" and an empty amount.
            if (lviewTrans.SelectedIndex != -1 && lviewTrans.SelectedItems.Count > 1)
            {
                GetSelectedIndices();

                // tempIE becomes -9 and tempPrice becomes -999999999 when the selected
                // transactions disagree on those fields. For text fields an empty string plays
                // that role, and for the date isDateInside turns false.
                int tempIE = 0;
                string tempName = "";
                string tempCat = "";
                string tempSubCat = "";
                string tempAccount = "";
                decimal tempPrice = 0;
                string tempNote = "";
                DateTime tempDate = DateTime.Today;
                bool isDateInside = false;
                bool isFirst = true;
                // Each selected row index is looked up in TransConn to reach its TempTransactions
                // position. isFirst turns false after the first index whether or not a match was
                // found.
                foreach (var sel in selectedIndices)
                {
                    foreach (var tc in TransConn)
                    {
                        if (sel == tc.List)
                        {
                            if (isFirst == true)
                            {
                                if (ImportWindowQIFC.TempTransactions[tc.Trans].IE == 0)
                                {
                                    tempIE = 0;
                                }
                                else
                                {
                                    tempIE = 1;
                                }
                                tempName = ImportWindowQIFC.TempTransactions[tc.Trans].Name;
                                tempCat = ImportWindowQIFC.TempTransactions[tc.Trans].Category;
                                tempSubCat = ImportWindowQIFC.TempTransactions[tc.Trans].SubCategory;
                                tempAccount = ImportWindowQIFC.TempTransactions[tc.Trans].Account;
                                tempPrice = ImportWindowQIFC.TempTransactions[tc.Trans].Price;
                                tempNote = ImportWindowQIFC.TempTransactions[tc.Trans].Note;
                                tempDate = ImportWindowQIFC.TempTransactions[tc.Trans].Date;
                                isDateInside = true;
                            }
                            else
                            {
                                if (tempIE != ImportWindowQIFC.TempTransactions[tc.Trans].IE)
                                {
                                    tempIE = -9;
                                }
                                if (tempName != ImportWindowQIFC.TempTransactions[tc.Trans].Name)
                                {
                                    tempName = "";
                                }
                                if (tempCat != ImportWindowQIFC.TempTransactions[tc.Trans].Category)
                                {
                                    tempCat = "";
                                }
                                if (tempSubCat != ImportWindowQIFC.TempTransactions[tc.Trans].SubCategory)
                                {
                                    tempSubCat = "";
                                }
                                if (tempAccount != ImportWindowQIFC.TempTransactions[tc.Trans].Account)
                                {
                                    tempAccount = "";
                                }
                                if (tempPrice != ImportWindowQIFC.TempTransactions[tc.Trans].Price)
                                {
                                    tempPrice = -999999999;
                                }
                                if (tempNote != ImportWindowQIFC.TempTransactions[tc.Trans].Note)
                                {
                                    tempNote = "";
                                }
                                if (tempDate != ImportWindowQIFC.TempTransactions[tc.Trans].Date)
                                {
                                    isDateInside = false;
                                }
                            }
                        }
                    }
                    isFirst = false;
                }
                if (tempIE == 0)
                {
                    rdbExpense.IsChecked = false;
                    rdbIncome.IsChecked = true;
                }
                if (tempIE == 1)
                {
                    rdbExpense.IsChecked = true;
                    rdbIncome.IsChecked = false;
                }
                // A mixed selection leaves both radios unchecked, and save then refuses to proceed
                // until the user picks a type.
                if (tempIE == -9)
                {
                    rdbExpense.IsChecked = false;
                    rdbIncome.IsChecked = false;
                }

                tboxName.Text = tempName;

                if (isDateInside == true)
                {
                    dpDate.SelectedDate = tempDate;
                    dpDate.DisplayDate = tempDate;
                }
                else
                {
                    // A null date means that, unless the date is changed, a multi-row save keeps
                    // each transaction's own date.
                    dpDate.SelectedDate = null;
                }

                LoadTransCategoriesToComboBox();
                cmbCategory.SelectedValue = AddTransfer(tempCat);
                LoadTransSubCategoriesToComboBox(tempCat);
                cmbSubcategory.SelectedValue = tempSubCat;

                LoadAccountsToCombobox();
                if (tempAccount != "")
                {
                    cboxAccounts.SelectedValue = tempAccount;
                }

                // A null amount means that, unless the amount is changed, a multi-row save keeps
                // each transaction's own amount.
                if (tempPrice != -999999999)
                {
                    tboxAmount.Value = tempPrice;
                }
                else
                {
                    tboxAmount.Value = null;
                }
                tboxNote.Text = tempNote;
            }
        }

        /// <summary>
        /// Entry 0 is blank, so cboxAccounts_SelectionChanged treats index 0 as no account.
        /// Reloading also drops the current selection, so callers reselect afterwards.
        /// </summary>
        private void LoadAccountsToCombobox()
        {
            cboxAccounts.Items.Clear();
            cboxAccounts.Items.Add("");
            foreach (var account in MainWindow.Accounts)
            {
                cboxAccounts.Items.Add(account.Name);
            }
        }

        /// <summary>
        /// The destination list leaves out the account chosen in cboxAccounts, so a transfer cannot
        /// target its own source. With no source account chosen, the list holds only the blank
        /// entry.
        /// </summary>
        private void LoadAccounts2ToCombobox()
        {
            cboxAccountsTo.Items.Clear();
            cboxAccountsTo.Items.Add("");
            foreach (var account in MainWindow.Accounts)
            {
                if (cboxAccounts.SelectedValue != null)
                {
                    if (cboxAccounts.SelectedValue.ToString() != account.Name)
                    {
                        cboxAccountsTo.Items.Add(account.Name);
                    }
                }
            }
        }

        private void rdbExpense_Checked(object sender, RoutedEventArgs e)
        {
            // Guards against the Checked event firing during InitializeComponent, before later
            // controls exist. Switching the type reloads categories for the new type, empties the
            // subcategories and rebuilds the name list, keeping any typed name.
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();

                string tempName = tboxName.Text;
                nameList.Clear();
                foreach (var trans in MainWindow.Transactions)
                {
                    if ((rdbIncome.IsChecked == true && trans.IE == 0) || (rdbExpense.IsChecked == true && trans.IE == 1))
                    {
                        nameList.Add(trans.Name);
                    }
                }
                var mytemp = new SortedSet<string>(nameList);
                tboxName.ItemsSource = mytemp;
                if (tempName != "") mytemp.Add(tempName);
                tboxName.ItemsSource = mytemp;
                if (tempName != "") tboxName.SelectedValue = tempName;
            }
            // The category and subcategory are reset by the type change, so they are marked weak
            // and name autocomplete may fill them for the new type.
            IsWeakCat = true;
            IsWeakSubCat = true;
        }

        private void rdbIncome_Checked(object sender, RoutedEventArgs e)
        {
            // Mirrors rdbExpense_Checked. Both handlers read the radio states rather than assuming
            // their own type, so the result depends only on which radio is now checked.
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();

                string tempName = tboxName.Text;
                nameList.Clear();
                foreach (var trans in MainWindow.Transactions)
                {
                    if ((rdbIncome.IsChecked == true && trans.IE == 0) || (rdbExpense.IsChecked == true && trans.IE == 1))
                    {
                        nameList.Add(trans.Name);
                    }
                }
                var mytemp = new SortedSet<string>(nameList);
                tboxName.ItemsSource = mytemp;
                if (tempName != "") mytemp.Add(tempName);
                tboxName.ItemsSource = mytemp;
                if (tempName != "") tboxName.SelectedValue = tempName;
            }
            IsWeakCat = true;
            IsWeakSubCat = true;
        }

        /// <summary>
        /// Lists only top-level categories (Parent 0) of the checked type, after a blank entry 0
        /// that means no category. Categories numbered above 10000 are shown with " (Transfer)",
        /// which RemoveTransfer strips again before a name is stored.
        /// </summary>
        private void LoadTransCategoriesToComboBox()
        {
            cmbCategory.Items.Clear();
            cmbCategory.Items.Add("");
            foreach (var category in MainWindow.TransCategories)
            {
                if (category.Parent == 0)
                {
                    if ((rdbExpense.IsChecked == true && category.CategoryType == 1) || (rdbIncome.IsChecked == true && category.CategoryType == 0))
                    {
                        if (category.Number <= 10000)
                        {
                            cmbCategory.Items.Add(category.Name);
                        }
                        else
                        {
                            cmbCategory.Items.Add(category.Name + " (Transfer)");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists subcategories whose Parent is the Number of the category matching either the
        /// selected item (suffix removed) or the Category argument, filtered by the checked type.
        /// When cmbCategory has no selection, only the blank entry is added, whatever Category
        /// holds.
        /// </summary>
        private void LoadTransSubCategoriesToComboBox(String Category)
        {
            cmbSubcategory.Items.Clear();
            cmbSubcategory.Items.Add("");
            cmbSubcategory.IsEnabled = true;
            foreach (var category in MainWindow.TransCategories)
            {
                if (cmbCategory.SelectedItem != null)
                {
                    if (category.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString()) || category.Name == Category)
                    {
                        foreach (var subcategory in MainWindow.TransCategories)
                        {
                            if (subcategory.Parent == category.Number)
                            {
                                if ((rdbExpense.IsChecked == true && subcategory.CategoryType == 1) || (rdbIncome.IsChecked == true && subcategory.CategoryType == 0))
                                {
                                    cmbSubcategory.Items.Add(subcategory.Name);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            var index = lviewTrans.SelectedIndex;
            if (lviewTrans.SelectedIndex != -1)
            { //Delete multiple items
                // The highest positions are removed first. Removing position 4 before position 1
                // leaves position 1 still pointing at the intended transaction.
                GetSelectedIndices(); //Get serial numbers of selected transactions

                foreach (var sel in selectedIndices)
                {
                    foreach (var tc in TransConn)
                    {
                        if (sel == tc.List)
                        {
                            ImportWindowQIFC.TempTransactions.RemoveAt(tc.Trans);
                        }
                    }
                }

                // Rebuilding realigns the rows and TransConn with the shortened list.
                CreateTransactionRows();
            }

            // Keeps the selection at the old position, or moves it up one when that position is
            // gone. Example: with 5 rows and row 4 deleted, 4 rows remain; Count 4 is not above 4,
            // so row 3 is selected.
            if (lviewTrans.Items.Count > index)
            {
                lviewTrans.SelectedIndex = index;
            }
            else
            {
                lviewTrans.SelectedIndex = index - 1;
            }
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            // Builds the localized messages. Both trial messages get the limit text appended, and
            // the zero-count message is the count caption followed by " 0.".
            String resourceValue3 = "You can import only";
            String resourceValue4 = "transactions.";
            String resourceValue5 = "Number of imported transactions: 0.";
            String resourceValue6 = "Number of imported transactions:";
            String resourceValue7 = "Warning";
            String resourceValue8 = "Information";
            String resourceValue23 = "Maximum number of transactions in Trial version are 50. Please activate to remove all limitations. Click Registration in Main menu to registration.";
            if (MainWindow.Lang.TryGetValue("1809", out string resourceValue11)) { resourceValue3 = resourceValue11; }
            if (MainWindow.Lang.TryGetValue("1810", out string resourceValue12)) { resourceValue4 = resourceValue12; }
            if (MainWindow.Lang.TryGetValue("1811", out string resourceValue13)) { resourceValue5 = resourceValue13 + " 0."; }
            if (MainWindow.Lang.TryGetValue("1811", out string resourceValue14)) { resourceValue6 = resourceValue14; }
            if (MainWindow.Lang.TryGetValue("9800", out string resourceValue15)) { resourceValue7 = resourceValue15; }
            if (MainWindow.Lang.TryGetValue("9801", out string resourceValue16)) { resourceValue8 = resourceValue16; }
            if (MainWindow.Lang.TryGetValue("1815", out string resourceValue17)) { resourceValue23 = resourceValue17; }
            resourceValue4 = resourceValue4 + " " + resourceValue23;
            resourceValue5 = resourceValue5 + " " + resourceValue23;

            bool isTrial = false;
            int importedTrans = 0;
            bool transFoundInAccounts;
            foreach (var trans in ImportWindowQIFC.TempTransactions)
            {
                // Each transaction is added only while MainWindow.Transactions holds fewer than
                // transactionsInTrial entries, or when activatedOK is set. Count grows with each
                // add, so with a limit of 50 and 48 existing transactions, exactly 2 are added and
                // the rest set isTrial.
                if (MainWindow.Transactions.Count < MainWindow.transactionsInTrial || MainWindow.activatedOK)
                {
                    // A transaction whose account matches an existing account name is added as it
                    // is. Otherwise a new Transact with an empty account and the same other fields
                    // is added. Both cases count as imported and mark the document for saving.
                    transFoundInAccounts = false;
                    foreach (var account in MainWindow.Accounts)
                    {
                        if (trans.Account == account.Name)
                        {
                            transFoundInAccounts = true;
                            break;
                        }
                    }
                    if (transFoundInAccounts)
                    {
                        importedTrans++;
                        MainWindow.Transactions.Add(trans); //Load to Transactions from temp ImportWindowTransactions list.
                        MainWindow.NeedDocumentSave = true; // Please save data document in the Main Window.
                    }
                    else
                    {
                        importedTrans++;
                        MainWindow.Transactions.Add(new Transact(trans.IE, trans.Name, trans.Price, trans.Date, trans.Category, trans.SubCategory, "", trans.Note, trans.RTransNo, false, "", "", "", "", "", ""));
                        MainWindow.NeedDocumentSave = true;
                    }
                    MainWindow.IsTransChange = true;
                }
                else
                {
                    isTrial = true;
                }
            }

            // The warning reports how many were imported before the limit, or uses the zero-count
            // text when none were. Without a limit hit, an information box shows the count.
            if (isTrial)
            {
                if (importedTrans != 0)
                {
                    System.Windows.MessageBox.Show(resourceValue3 + " " + importedTrans.ToString() + " " + resourceValue4, resourceValue7, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    System.Windows.MessageBox.Show(resourceValue5, resourceValue7, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(resourceValue6 + " " + importedTrans.ToString(), resourceValue8, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // The button name tells the import window how this window ended. TempTransactions is
            // cleared only after its items have been added to MainWindow.Transactions.
            ImportWindowQIFC.ImportedTransButton = "Load";
            ImportWindowQIFC.TempTransactions.Clear();
            this.Close();
        }

        private void btnSaveTransaction_Click(object sender, RoutedEventArgs e)
        {
            String resourceValue3 = "Incorrect number in 'Price/Amount' field";
            String resourceValue4 = "Warning";
            String resourceValue9 = "Please fill the 'Name' and 'Price/Amount' fields.";
            String resourceValue10 = "Please select Expense or Income button.";
            if (MainWindow.Lang.TryGetValue("2313", out string resourceValue11)) { resourceValue3 = resourceValue11; }
            if (MainWindow.Lang.TryGetValue("9800", out string resourceValue12)) { resourceValue4 = resourceValue12; }
            if (MainWindow.Lang.TryGetValue("2314", out string resourceValue13)) { resourceValue9 = resourceValue13; }
            if (MainWindow.Lang.TryGetValue("2318", out string resourceValue14)) { resourceValue10 = resourceValue14; }

            // Checks run in this order: a type is chosen, a name is present, an amount is present,
            // and the amount parses. For a multi-selection, an empty name or amount passes when
            // the user has not touched it, since each transaction then keeps its own value.
            if (rdbIncome.IsChecked == true || rdbExpense.IsChecked == true)
            {
                if (!string.IsNullOrWhiteSpace(tboxName.Text) || (IsTransNameModified == false && lviewTrans.SelectedItems.Count > 1))
                {
                    if (!string.IsNullOrWhiteSpace(tboxAmount.Text) || (IsTransPriceModified == false && lviewTrans.SelectedItems.Count > 1))
                    {
                        decimal price;
                        if (decimal.TryParse(tboxAmount.Text, out price) || (IsTransPriceModified == false && lviewTrans.SelectedItems.Count > 1 && tboxAmount.Text == ""))
                        {
                            string category = "", subCategory = "", tempAccount = "", tempAccountTo = "";
                            // catType is the edited transaction's type. catType2 is the opposite
                            // type, used for the counter transaction of a transfer.
                            byte catType = 0, catType2 = 0;

                            if (cmbCategory.SelectedValue != null)
                            {
                                // RemoveTransfer strips the list suffix, so the stored category is
                                // the plain category name.
                                category = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                            }
                            if (cmbSubcategory.SelectedValue != null)
                            {
                                subCategory = cmbSubcategory.SelectedValue.ToString();
                            }
                            if (cboxAccounts.SelectedValue != null)
                            {
                                tempAccount = cboxAccounts.SelectedValue.ToString();
                            }
                            if (cboxAccountsTo.SelectedValue != null)
                            {
                                tempAccountTo = cboxAccountsTo.SelectedValue.ToString();
                            }

                            if (rdbExpense.IsChecked == true)
                            {
                                catType = 1; 
                                catType2 = 0;
                            }
                            if (rdbIncome.IsChecked == true)
                            {
                                catType = 0; 
                                catType2 = 1;
                            }

                            var index = lviewTrans.SelectedIndex;
                            if (lviewTrans.SelectedIndex != -1)
                            {
                                if (lviewTrans.SelectedItems.Count == 1)
                                { //Edit single item
                                    var counter = -1;
                                    var tempSelectedTransNo = 0;
                                    foreach (var trans in ImportWindowQIFC.TempTransactions)
                                    {
                                        counter++;
                                        if (counter == lviewTrans.SelectedIndex)
                                        {
                                            tempSelectedTransNo = counter;
                                            break;
                                        }
                                    }
                                    // Replacing the transaction in place with RemoveAt and Insert
                                    // keeps it at the same list position and row.
                                    ImportWindowQIFC.TempTransactions.RemoveAt(tempSelectedTransNo);

                                    ImportWindowQIFC.TempTransactions.Insert(tempSelectedTransNo, new Transact(catType, tboxName.Text, price, System.Convert.ToDateTime(dpDate.SelectedDate), category, subCategory, tempAccount, tboxNote.Text, 0, false, "", "", "", "", "", ""));
                                    // With the transfer box ticked, a second transaction of the
                                    // opposite type, using the destination account and the same
                                    // other fields, is inserted right after. The list then gains
                                    // one row.
                                    if (cboxTransfer.IsChecked == true)
                                    {
                                        ImportWindowQIFC.TempTransactions.Insert(tempSelectedTransNo + 1, new Transact(catType2, tboxName.Text, price, System.Convert.ToDateTime(dpDate.SelectedDate), category, subCategory, tempAccountTo, tboxNote.Text, 0, false, "", "", "", "", "", ""));
                                    }
                                }
                                else if (lviewTrans.SelectedItems.Count > 1)
                                { //Edit multiple items
                                    // Uses selectedIndices as filled when the multi-selection was
                                    // loaded. For each field, a modified editor applies to every
                                    // selected transaction; an unmodified editor applies only when
                                    // it holds a value, and otherwise each transaction keeps its
                                    // own. Example: rows "Rent" and "Gas" show a blank name, so
                                    // changing only the note leaves both names as they were.
                                    foreach (var sel in selectedIndices)
                                    {
                                        foreach (var tc in TransConn)
                                        {
                                            if (sel == tc.List)
                                            {
                                                //Save multiple transactions
                                                String tempName = "";
                                                String tempCategory = "";
                                                String tempSubcategory = "";
                                                String tempAccount2 = "";
                                                decimal tempPrice = 0;
                                                String tempNotes = "";
                                                DateTime tempDate = DateTime.Today;

                                                if (IsTransNameModified == false)
                                                {
                                                    if (tboxName.Text != "")
                                                    {
                                                        tempName = tboxName.Text;
                                                    }
                                                    else
                                                    {
                                                        tempName = ImportWindowQIFC.TempTransactions[tc.Trans].Name;
                                                    }
                                                }
                                                if (IsTransNameModified == true)
                                                {
                                                    tempName = tboxName.Text;
                                                }

                                                string tempCat = "";
                                                if (cmbCategory.SelectedValue != null)
                                                {
                                                    tempCat = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                                                }
                                                if (IsTransCatModified == false)
                                                {
                                                    if (tempCat != "")
                                                    {
                                                        tempCategory = tempCat;
                                                    }
                                                    else
                                                    {
                                                        tempCategory = ImportWindowQIFC.TempTransactions[tc.Trans].Category;
                                                    }
                                                }
                                                if (IsTransCatModified == true)
                                                {
                                                    tempCategory = tempCat;
                                                }

                                                string tempSubCat = "";
                                                if (cmbSubcategory.SelectedValue != null)
                                                {
                                                    tempSubCat = cmbSubcategory.SelectedValue.ToString();
                                                }
                                                if (IsTransSubCatModified == false)
                                                {
                                                    if (tempSubCat != "")
                                                    {
                                                        tempSubcategory = tempSubCat;
                                                    }
                                                    else
                                                    {
                                                        tempSubcategory = ImportWindowQIFC.TempTransactions[tc.Trans].SubCategory;
                                                    }
                                                }
                                                if (IsTransSubCatModified == true)
                                                {
                                                    tempSubcategory = tempSubCat;
                                                }

                                                string tempAcc = "";
                                                if (cboxAccounts.SelectedValue != null)
                                                {
                                                    tempAcc = cboxAccounts.SelectedValue.ToString();
                                                }
                                                if (IsTransAccountModified == false)
                                                {
                                                    if (tempAcc != "")
                                                    {
                                                        tempAccount2 = tempAcc;
                                                    }
                                                    else
                                                    {
                                                        tempAccount2 = ImportWindowQIFC.TempTransactions[tc.Trans].Account;
                                                    }
                                                }
                                                if (IsTransAccountModified == true)
                                                {
                                                    tempAccount2 = tempAcc;
                                                }

                                                if (IsTransPriceModified == false)
                                                {
                                                    if (tboxAmount.Text != "")
                                                    {
                                                        // A non-empty amount has passed the TryParse
                                                        // check above.
                                                        tempPrice = Convert.ToDecimal(tboxAmount.Text);
                                                    }
                                                    else
                                                    {
                                                        tempPrice = ImportWindowQIFC.TempTransactions[tc.Trans].Price;
                                                    }
                                                }
                                                // A modified amount applies to every selected
                                                // transaction.
                                                if (IsTransPriceModified == true)
                                                {
                                                    tempPrice = Convert.ToDecimal(tboxAmount.Text);
                                                }

                                                if (IsTransNoteModified == false)
                                                {
                                                    if (tboxNote.Text != "")
                                                    {
                                                        tempNotes = tboxNote.Text;
                                                    }
                                                    else
                                                    {
                                                        tempNotes = ImportWindowQIFC.TempTransactions[tc.Trans].Note;
                                                    }
                                                }
                                                if (IsTransNoteModified == true)
                                                {
                                                    tempNotes = tboxNote.Text;
                                                }

                                                if (IsTransDateModified == false)
                                                {
                                                    if (dpDate.SelectedDate != null)
                                                    {
                                                        tempDate = Convert.ToDateTime(dpDate.SelectedDate);
                                                    }
                                                    else
                                                    {
                                                        tempDate = ImportWindowQIFC.TempTransactions[tc.Trans].Date;
                                                    }
                                                }
                                                if (IsTransDateModified == true)
                                                {
                                                    tempDate = Convert.ToDateTime(dpDate.SelectedDate);
                                                }

                                                // The type always comes from the radios, so all
                                                // selected transactions get the checked type.
                                                if (rdbExpense.IsChecked == true)
                                                {
                                                    catType = 1;
                                                }
                                                else
                                                {
                                                    catType = 0;
                                                }
                                                // Replacing at the same position keeps the positions
                                                // of all other selected transactions unchanged.
                                                ImportWindowQIFC.TempTransactions.RemoveAt(tc.Trans);
                                                ImportWindowQIFC.TempTransactions.Insert(tc.Trans, new Transact(catType, tempName, tempPrice, tempDate, tempCategory, tempSubcategory, tempAccount2, tempNotes, 0, false, "", "", "", "", "", ""));
                                            }
                                        }
                                    }
                                }
                            }

                            // Rows are rebuilt to show the edits, the selection returns to the old
                            // position, and the editor border hides.
                            CreateTransactionRows();
                            lviewTrans.SelectedIndex = index;
                            borderDetails.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            // Each failed check only shows a warning and leaves TempTransactions
                            // unchanged.
                            System.Windows.MessageBox.Show(resourceValue3, resourceValue4, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(resourceValue9, resourceValue4, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(resourceValue9, resourceValue4, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(resourceValue10, resourceValue4, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            fromCatMod = true;
            IsTransCatModified = true;

            // The blank entry at index 0, or no selection, counts as no category and keeps the
            // category open to prefill.
            if (cmbCategory.SelectedIndex <= 0 || cmbCategory.SelectedValue == null)
            { IsWeakCat = true; }
            else
            { IsWeakCat = false; }

            if (cmbCategory.SelectedIndex != -1)
            {
                // Passes "" because the selected item alone decides which category's subcategories
                // are listed.
                LoadTransSubCategoriesToComboBox("");

                // Suggests names from the imported transactions with this category and the checked
                // type, keeping any typed name. needNameListUpdate is off during prefill, so this
                // step is skipped then.
                if (needNameListUpdate == true && cmbCategory.SelectedValue != null)
                {
                    string tempName = tboxName.Text;
                    nameList.Clear();

                    foreach (var trans in ImportWindowQIFC.TempTransactions)
                    {
                        if (trans.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                        {
                            if ((rdbIncome.IsChecked == true && trans.IE == 0) || (rdbExpense.IsChecked == true && trans.IE == 1))
                            {
                                {
                                    nameList.Add(trans.Name);
                                }
                            }
                        }
                    }
                    var mytemp = new SortedSet<string>(nameList);
                    if (tempName != "") mytemp.Add(tempName);
                    tboxName.ItemsSource = mytemp;
                    if (tempName != "") tboxName.SelectedValue = tempName;
                }
            }
            // Choosing the blank category restores the full name list for the current type.
            if (cmbCategory.SelectedIndex == 0)
            {
                LoadNameListInitial();
            }
            fromCatMod = false;

            // The transfer box and destination account appear only for a single selected row whose
            // category is a transfer category with a matching transfer category of the opposite
            // type.
            if (IsTransferCategorySelected() && lviewTrans.SelectedItems.Count == 1)
            {
                if (HaveOppositeTransferCategory())
                {
                    cboxTransfer.Visibility = System.Windows.Visibility.Visible;
                    cboxAccountsTo.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    cboxTransfer.Visibility = System.Windows.Visibility.Hidden;
                    cboxAccountsTo.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                cboxTransfer.Visibility = System.Windows.Visibility.Hidden;
                cboxAccountsTo.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Called after a row selection. Suggests names from saved transactions with the selected
        /// category and checked type, narrowed to the selected subcategory when one is set. Unlike
        /// the other rebuilds, it does not add back the typed name.
        /// </summary>
        private void cmbCategory_DataChanged()
        {
            if (cmbCategory.SelectedIndex != -1 && needNameListUpdate == true && cmbCategory.SelectedValue != null)
            {
                nameList.Clear();
                foreach (var trans in MainWindow.Transactions)
                {
                    if (trans.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                    {
                        if ((rdbIncome.IsChecked == true && trans.IE == 0) || (rdbExpense.IsChecked == true && trans.IE == 1))
                        {
                            if (cmbSubcategory.SelectedValue != null)
                            {
                                if (trans.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                                {
                                    nameList.Add(trans.Name);
                                }
                            }
                            else
                            {
                                nameList.Add(trans.Name);
                            }
                        }
                    }
                }
                var mytemp = new SortedSet<string>(nameList);
                tboxName.ItemsSource = mytemp;
            }
            if (cmbCategory.SelectedIndex == 0)
            {
                LoadNameListInitial();
            }
        }

        private void cmbSubcategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsTransSubCatModified = true;

            // The blank entry or no selection counts as no subcategory and keeps the subcategory
            // open to prefill.
            if (cmbSubcategory.SelectedIndex <= 0 || cmbSubcategory.SelectedValue == null)
            { IsWeakSubCat = true; }
            else
            { IsWeakSubCat = false; }

            // Narrows the name suggestions to saved transactions matching both the category and
            // the subcategory, and keeps any typed name.
            if (cmbSubcategory.SelectedIndex != -1 && needNameListUpdate == true && cmbSubcategory.SelectedValue != null && cmbCategory.SelectedValue != null)
            {
                string tempName = tboxName.Text;
                nameList.Clear();
                foreach (var trans in MainWindow.Transactions)
                {
                    if (trans.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                    {
                        if ((rdbIncome.IsChecked == true && trans.IE == 0) || (rdbExpense.IsChecked == true && trans.IE == 1))
                        {
                            if (trans.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                            {
                                nameList.Add(trans.Name);
                            }
                        }
                    }
                }
                var mytemp = new SortedSet<string>(nameList);
                if (tempName != "") mytemp.Add(tempName);
                tboxName.ItemsSource = mytemp;
                if (tempName != "") tboxName.SelectedValue = tempName;
            }
        }

        private void btnBackToImportWin_Click(object sender, RoutedEventArgs e)
        {
            // Records "Back" for the import window and discards the parsed transactions without
            // importing them.
            ImportWindowQIFC.ImportedTransButton = "Back";
            ImportWindowQIFC.TempTransactions.Clear();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Records "Cancel" for the import window and discards the parsed transactions without
            // importing them.
            ImportWindowQIFC.ImportedTransButton = "Cancel";
            ImportWindowQIFC.TempTransactions.Clear();
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Also covers the title-bar close button, which sets no ImportedTransButton value. The
            // list is cleared however the window ends.
            ImportWindowQIFC.TempTransactions.Clear();
        }

        private void cboxAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsTransAccountModified = true;
            // Index 0 is the blank entry, so it counts as no account and stays open to prefill.
            if (cboxAccounts.SelectedIndex == 0)
            { IsWeakAccount = true; }
            else
            { IsWeakAccount = false; }

            // When the transfer box is ticked, the destination list is rebuilt to exclude the new
            // source, and the earlier destination is reselected. If that destination is now the
            // source, it is missing from the list and no destination stays selected.
            if (cboxTransfer.IsChecked == true)
            {
                string temp = "";
                if (cboxAccountsTo.SelectedValue != null)
                {
                    temp = cboxAccountsTo.SelectedItem.ToString();
                }
                LoadAccounts2ToCombobox();
                cboxAccountsTo.SelectedValue = temp;
            }
        }

        private void btnEditCat_Click(object sender, RoutedEventArgs e)
        {
            String tempCat = "";
            String tempSubCat = "";
            if (cmbCategory.SelectedIndex != -1)
            {
                // Remembers the current selections, including any " (Transfer)" suffix, so they
                // can be restored after the dialog changes the category tree.
                tempCat = cmbCategory.SelectedValue.ToString();
            }
            if (cmbSubcategory.SelectedIndex != -1)
            {
                tempSubCat = cmbSubcategory.SelectedValue.ToString();
            }

            EditCatC test = new EditCatC();
            if (MainWindow.winSizes.TryGetValue(test.WinName + "W", out double resourceValue)) { test.Width = resourceValue; }
            if (MainWindow.winSizes.TryGetValue(test.WinName + "H", out resourceValue)) { test.Height = resourceValue; }
            // Delete controls and the tiEvent tab are disabled and collapsed, so the dialog opened
            // from here can only add or edit categories. ExpOrIncTab opens the tab matching the
            // checked type.
            test.EditCatControlIncome.btnDelCat.IsEnabled = false;
            test.EditCatControlIncome.txtDelSubCat.IsEnabled = false;
            test.EditCatControlExpense.btnDelCat.IsEnabled = false;
            test.EditCatControlExpense.txtDelSubCat.IsEnabled = false;
            test.ExpOrIncTab = rdbExpense.IsChecked == true ? 1 : 0;
            test.tiEvent.IsEnabled = false;
            test.EditCatControlIncome.btnDelCat.Visibility = Visibility.Collapsed;
            test.EditCatControlIncome.txtDelSubCat.Visibility = Visibility.Collapsed;
            test.EditCatControlExpense.btnDelCat.Visibility = Visibility.Collapsed;
            test.EditCatControlExpense.txtDelSubCat.Visibility = Visibility.Collapsed;
            test.tiEvent.Visibility = Visibility.Collapsed;
            test.Owner = this;
            test.ShowDialog();
            // The reload clears the selection. The old category is selected again if it still
            // exists, and its subcategory is restored only in that case.
            LoadTransCategoriesToComboBox();
            if (tempCat != "")
            {
                cmbCategory.SelectedValue = tempCat;
                if (cmbCategory.SelectedIndex != -1)
                {
                    if (tempSubCat != "")
                    {
                        LoadTransSubCategoriesToComboBox(tempCat);
                        cmbSubcategory.SelectedValue = tempSubCat;
                    }
                }
            }
        }

        private void btnEditAcc_Click(object sender, RoutedEventArgs e)
        {
            String tempAccount = "";
            if (cboxAccounts.SelectedIndex != -1)
            {
                // Remembers the current account so it can be reselected after the dialog.
                tempAccount = cboxAccounts.SelectedValue.ToString();
            }

            AccountsWinC test = new AccountsWinC();
            if (MainWindow.winSizes.TryGetValue(test.WinName + "W", out double resourceValue)) { test.Width = resourceValue; }
            if (MainWindow.winSizes.TryGetValue(test.WinName + "H", out resourceValue)) { test.Height = resourceValue; }
            // Account deletion is disabled and hidden in the dialog opened from here.
            test.btnDelAcc.IsEnabled = false;
            test.btnDelAcc.Visibility = Visibility.Collapsed;
            test.Owner = this;
            test.ShowDialog();
            // Reloads accounts to include any added or renamed in the dialog, then reselects the
            // remembered account by name.
            LoadAccountsToCombobox();
            if (tempAccount != "")
            {
                cboxAccounts.SelectedValue = tempAccount;
            }
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        { DragMove(); }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Only a normal-state size is stored, so a maximized or minimized size is not reused.
            // Old keys are removed first, so Add never meets an existing key.
            if (this.WindowState == WindowState.Normal)
            {
                if (MainWindow.winSizes.ContainsKey(WinName + "W")) { MainWindow.winSizes.Remove(WinName + "W"); }
                if (MainWindow.winSizes.ContainsKey(WinName + "H")) { MainWindow.winSizes.Remove(WinName + "H"); }
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        private void lviewTrans_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Delete key runs the same removal as the remove button. Only non-empty lists are
            // handled, and btnDel_Click does not read the event arguments, so passing null is
            // harmless.
            if (e.Key == Key.Delete)
            {
                if (lviewTrans.Items.Count > 0)
                {
                    btnDel_Click(this, null);
                }
            }
        }

        private void tboxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsTransNameModified = true;
            if (fromCatMod == false)
            {
                // Prefill runs only when autocomplete input is enabled and the name change did not
                // come from cmbCategory_SelectionChanged.
                if (MainWindow.AutocompleteInput == true)
                {
                    bool foundTransaction = false;
                    TimeSpan span;
                    int maxPastDay = 0;
                    var tempList = new ObservableCollection<Transact>();
                    tempList.Clear();
                    bool loadDefaultMostRecentValues = false;

                    // Finds the chosen name among the suggestions, then collects the saved
                    // transactions with that name and the checked type.
                    foreach (string names in tboxName.Items)
                    {
                        if (tboxName.SelectedValue != null)
                        {
                            if (names == tboxName.SelectedValue.ToString())
                            {
                                foreach (Transact tr in MainWindow.Transactions)
                                {
                                    if (tr.Name == names)
                                    {
                                        if ((rdbIncome.IsChecked == true && tr.IE == 0) || (rdbExpense.IsChecked == true && tr.IE == 1))
                                        {
                                            // Inserting at the front reverses the order. When two
                                            // matches share a date, the one later in
                                            // MainWindow.Transactions is tried first.
                                            tempList.Insert(0, tr);
                                            // maxPastDay ends as the age in days of the oldest
                                            // match, so the backward search stops once it passes
                                            // that age.
                                            span = DateTime.Today - tr.Date;
                                            if (span.Days > maxPastDay)
                                            {
                                                maxPastDay = span.Days;
                                            }
                                        }
                                    }
                                }
                                // Searches today, then each earlier day up to
                                // LookingBackDayForPrefilling minus one days back, and uses the
                                // first day with a match. Example: matches 3 and 10 days old make
                                // past 3 the hit, so the newer values are used.
                                for (int past = 0; past < MainWindow.LookingBackDayForPrefilling; past++) //While searching from current date
                                {
                                    if (past > maxPastDay)
                                        break;

                                    foreach (Transact tr in tempList)
                                    {
                                        if (tr.Date == DateTime.Today.AddDays(-1 * past))
                                        {
                                            // Prefill writes only into weak editors.
                                            // needNameListUpdate is turned off so the category and
                                            // subcategory changes below do not rebuild the name
                                            // list.
                                            needNameListUpdate = false;

                                            loadDefaultMostRecentValues = true;
                                            if (IsWeakPrice == true)
                                            {
                                                tboxAmount.Value = tr.Price;
                                                IsWeakPrice = true; //Set true to override setting in tboxAmount.ValueChanged={...} from Price.TextChanged={...}
                                            }
                                            if (IsWeakCat == true)
                                            {
                                                cmbCategory.SelectedValue = AddTransfer(tr.Category);
                                                LoadTransSubCategoriesToComboBox(tr.Category);
                                                // Setting the category raises its handler, which
                                                // marks a non-blank category as non-weak. Resetting
                                                // both flags keeps prefilled values replaceable when
                                                // another name is chosen.
                                                IsWeakCat = true;
                                                IsWeakSubCat = true;
                                            }
                                            if (IsWeakSubCat == true)
                                            {
                                                cmbSubcategory.SelectedValue = tr.SubCategory;
                                                // Resetting the flag after the assignment keeps the
                                                // prefilled subcategory replaceable by a later
                                                // prefill.
                                                IsWeakSubCat = true;
                                            }
                                            if (IsWeakAccount == true)
                                            {
                                                cboxAccounts.SelectedValue = tr.Account;
                                                // Resetting the flag after the assignment keeps the
                                                // prefilled account replaceable by a later prefill.
                                                IsWeakAccount = true;
                                            }
                                            if (IsWeakNote == true)
                                            {
                                                tboxNote.Text = tr.Note;
                                                // Resetting the flag after the assignment keeps the
                                                // prefilled note replaceable by a later prefill.
                                                IsWeakNote = true;
                                            }
                                            foundTransaction = true;
                                            needNameListUpdate = true;
                                            break;
                                        }
                                    }
                                    if (foundTransaction)
                                        break;
                                }
                                if (foundTransaction == false)
                                {
                                    // With no past match, searches from tomorrow up to
                                    // LookingForwardDayForPrefilling minus one days ahead. The
                                    // same weak-only rules apply.
                                    for (int future = 1; future < MainWindow.LookingForwardDayForPrefilling; future++)
                                    {
                                        foreach (Transact tr in tempList)
                                        {
                                            if (tr.Date == DateTime.Today.AddDays(future))
                                            {
                                                needNameListUpdate = false;

                                                loadDefaultMostRecentValues = true;
                                                if (IsWeakPrice == true)
                                                {
                                                    tboxAmount.Value = tr.Price;
                                                    IsWeakPrice = true; //Set true to override setting in tboxAmount.ValueChanged={...} from Price.TextChanged={...} 
                                                }
                                                if (IsWeakCat == true)
                                                {
                                                    cmbCategory.SelectedValue = AddTransfer(tr.Category);
                                                    LoadTransSubCategoriesToComboBox(tr.Category);
                                                    IsWeakCat = true;
                                                    IsWeakSubCat = true;
                                                }
                                                if (IsWeakSubCat == true)
                                                {
                                                    cmbSubcategory.SelectedValue = tr.SubCategory;
                                                    IsWeakSubCat = true;
                                                }
                                                if (IsWeakAccount == true)
                                                {
                                                    cboxAccounts.SelectedValue = tr.Account;
                                                    IsWeakAccount = true;
                                                }
                                                if (IsWeakNote == true)
                                                {
                                                    tboxNote.Text = tr.Note;
                                                    IsWeakNote = true;
                                                }
                                                foundTransaction = true;
                                                needNameListUpdate = true;
                                                break;
                                            }
                                        }
                                        if (foundTransaction)
                                            break;
                                    }
                                }
                                if (foundTransaction)
                                    break;
                            }
                        }
                    }
                    // When no dated match was found, a non-empty name clears the weak editors, so
                    // values from an earlier prefill do not stay attached to a different name.
                    if (loadDefaultMostRecentValues == false)
                    {
                        if (tboxName.Text != "")
                        {
                            if (IsWeakCat == true)
                            {
                                cmbCategory.SelectedIndex = 0;
                                IsWeakCat = true;
                            }
                            if (IsWeakSubCat == true)
                            {
                                cmbSubcategory.SelectedIndex = 0;
                                IsWeakSubCat = true;
                            }
                            if (IsWeakAccount == true)
                            {
                                cboxAccounts.SelectedIndex = 0;
                                IsWeakAccount = true;
                            }
                            if (IsWeakPrice == true)
                            {
                                tboxAmount.Value = null;
                                IsWeakPrice = true;
                            }
                            if (IsWeakNote == true)
                            {
                                tboxNote.Text = "";
                                IsWeakNote = true;
                            }
                        }
                    }
                    if (tboxName.Text == "") //If "Name" field is empty than load normal list to ComboBox
                    {
                        LoadNameListInitial();
                    }
                }
            }
        }

        private void tboxNote_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsTransNoteModified = true;
            // An emptied note becomes weak again and can be prefilled. Any text typed by the user
            // protects it.
            if (tboxNote.Text == "")
            { IsWeakNote = true; }
            else
            { IsWeakNote = false; }
        }

        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the date for a multi-row save, which then applies the picker's date to every
            // selected transaction.
            IsTransDateModified = true;
        }

        private void tboxAmount_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Marks the amount as modified, so a multi-row save applies it to all selected
            // transactions. A null value makes it weak again.
            IsTransPriceModified = true;

            if (tboxAmount.Value == null)
            { IsWeakPrice = true; }
            else
            { IsWeakPrice = false; }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            borderDetails.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// True when a category has the selected name (suffix removed), the type opposite to the
        /// checked radio, and a number above 10000. The transfer box depends on this, since a
        /// transfer needs a counter category.
        /// </summary>
        public bool HaveOppositeTransferCategory()
        {
            bool tempBool = false;
            if (cmbCategory.SelectedItem != null)
            {
                foreach (var category in MainWindow.TransCategories)
                {
                    if (category.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString()))
                    {
                        if ((rdbExpense.IsChecked == true && category.CategoryType == 0) || (rdbIncome.IsChecked == true && category.CategoryType == 1))
                        {
                            if (category.Number > 10000)
                            {
                                tempBool = true;
                            }
                        }
                    }
                }
            }
            return tempBool;
        }

        /// <summary>
        /// Drops the last 11 characters, the length of " (Transfer)", and looks for a category with
        /// that name numbered above 10000. An item of 11 characters or fewer never counts as a
        /// transfer.
        /// </summary>
        public bool IsTransferCategorySelected()
        {
            bool tempBool = false;
            if (cmbCategory.SelectedItem != null)
            {
                foreach (var category in MainWindow.TransCategories)
                {
                    if (cmbCategory.SelectedItem.ToString().Length > 11)
                    {
                        if (category.Name == cmbCategory.SelectedItem.ToString().Substring(0, cmbCategory.SelectedItem.ToString().Length - 11) && category.Number > 10000)
                        {
                            tempBool = true;
                            break;
                        }
                    }
                }
            }
            return tempBool;
        }

        /// <summary>
        /// True when a category has this exact name, the given type and a number above 10000.
        /// </summary>
        public bool IsTransferCategory(string category, byte catType)
        {
            bool tempBool = false;
            foreach (var cat in MainWindow.TransCategories)
            {
                if (cat.Name == category && cat.Number > 10000 && cat.CategoryType == catType)
                {
                    tempBool = true;
                    break;
                }
            }
            return tempBool;
        }

        /// <summary>
        /// Strips the 11-character suffix when the remaining name is a transfer category of the
        /// checked type. Example: "Savings (Transfer)" has 18 characters and becomes "Savings". Any
        /// other name is returned unchanged.
        /// </summary>
        public string RemoveTransfer(string originalName)
        {
            string tempName = "";
            tempName = originalName;
            foreach (var category in MainWindow.TransCategories)
            {
                if (originalName.Length > 11)
                {
                    if (category.Name == originalName.Substring(0, originalName.Length - 11))
                    {
                        if ((rdbExpense.IsChecked == true && category.CategoryType == 1) || (rdbIncome.IsChecked == true && category.CategoryType == 0))
                        {
                            if (category.Number > 10000)
                            {
                                tempName = originalName.Substring(0, originalName.Length - 11);
                            }
                        }
                    }
                }
            }
            return tempName;
        }

        /// <summary>
        /// The reverse of RemoveTransfer: appends " (Transfer)" when the name belongs to a transfer
        /// category of the checked type, so it matches an entry from LoadTransCategoriesToComboBox.
        /// </summary>
        public string AddTransfer(string originalName)
        {
            string tempName = "";
            tempName = originalName;
            foreach (var category in MainWindow.TransCategories)
            {
                if (category.Name == originalName)
                {
                    if ((rdbExpense.IsChecked == true && category.CategoryType == 1)  || (rdbIncome.IsChecked == true && category.CategoryType == 0))
                    {
                        if (category.Number > 10000)
                        {
                            tempName = originalName + " (Transfer)";
                        }
                    }
                }
            }
            return tempName;
        }
        /// <summary>
        /// Like AddTransfer, but it takes the type from the caller instead of the radios, because
        /// list rows of both types are built in one pass.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType)
        {
            string tempName = "";
            tempName = originalName;
            foreach (var category in MainWindow.TransCategories)
            {
                if (category.Name == originalName)
                {
                    if (category.CategoryType == categoryType)
                    {
                        if (category.Number > 10000)
                        {
                            tempName = originalName + " (Transfer)";
                        }
                    }
                }
            }
            return tempName;
        }

        private void cboxTransfer_Checked(object sender, RoutedEventArgs e)
        {
        // Enables and fills the destination list, excluding the current source account.
        cboxAccountsTo.IsEnabled = true;
        LoadAccounts2ToCombobox();
        }

        private void cboxTransfer_Unchecked(object sender, RoutedEventArgs e)
        {
        // Disables the destination box; save then adds no counter transaction because it reads the
        // check box state.
        cboxAccountsTo.IsEnabled = false;
        }
        private void tboxAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the amount box saves the current editor values.
            if (e.Key == Key.Enter)
            {
                btnSaveTransaction_Click(this, null);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey holds the key when Alt is pressed, so Alt+minus shrinks the window by a
            // factor of 1.1. Example: 1100 by 800 becomes 1000 by about 727.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        private void tboxName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the name box saves the current editor values.
            if (e.Key == Key.Enter)
            {
                btnSaveTransaction_Click(this, null);
            }
        }

        private void tboxAmount_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Enter saves only while the calculator popup is closed, so Enter inside the popup is
            // left to the control.
            if (tboxAmount.IsOpen == false)
            {
                if (e.Key == Key.Enter)
                {
                    btnSaveTransaction_Click(this, null);
                }
            }
            if (tboxAmount.IsOpen == false)
            {
                // An arithmetic key opens the popup and seeds its display with the current amount,
                // so the calculation starts from that value.
                if (e.Key == Key.Multiply || e.Key == Key.Divide || e.Key == Key.Add || e.Key == Key.Subtract)
                {
                    tboxAmount.IsOpen = true;
                    tboxAmount.DisplayText = tboxAmount.Value.ToString();
                }
            }
        }

        private void tboxNote_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the note box saves the current editor values.
            if (e.Key == Key.Enter)
            {
                btnSaveTransaction_Click(this, null);
            }
        }

        private void btnEditCat2_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to btnEditCat_Click, which does not read its arguments.
            btnEditCat_Click(this, null);
        }

        private void cmDuplicateTrans_Click(object sender, RoutedEventArgs e)
        {
            var index = lviewTrans.SelectedIndex;
            if (lviewTrans.SelectedIndex != -1)
            {
                GetSelectedIndices(); //Get serial numbers of selected transactions

                // Inserts each selected transaction again right after itself, working from the
                // highest position down. Example: selecting 1 and 3 inserts the copy of 3 at
                // position 4 first, so position 1 is unaffected when its copy goes to position 2.
                foreach (var sel in selectedIndices)
                {
                    foreach (var tc in TransConn)
                    {
                        if (sel == tc.List)
                        {
                            ImportWindowQIFC.TempTransactions.Insert(tc.Trans + 1, ImportWindowQIFC.TempTransactions[tc.Trans]);
                        }
                    }
                }

                // Rebuilds the rows to include the copies. The selection then returns to its old
                // position, or moves up one if that position is past the end.
                CreateTransactionRows();

                if (lviewTrans.Items.Count > index)
                {
                    lviewTrans.SelectedIndex = index;
                }
                else
                {
                    lviewTrans.SelectedIndex = index - 1;
                }
            }
        }
    }
}
