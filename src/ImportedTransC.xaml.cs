/*
 * Lets the user review and edit the transactions held in ImportWindowC.TempTransactions before
 * they are added to MainWindow.Transactions. On load the window builds localized list columns,
 * adds one row per pending transaction and selects the first row; selecting rows copies their
 * values into a detail editor. There the user can change, remove or duplicate single or multiple
 * rows, and the list is then rebuilt from TempTransactions. Per-field flags record which fields
 * the user edited and which a name autocomplete may still fill from earlier stored transactions.
 * Import, Back and Cancel each record the pressed button in ImportWindowC.ImportedTransButton,
 * clear the pending list and close the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq; 
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Input;
 

namespace obbevan
{
    /// <summary>
    /// Interaction logic for ImportedTransC.xaml
    /// This class is used for modify imported transactions, before it import to data base.
    /// </summary>
    public partial class ImportedTransC : Window
    {
        public string WinName = "ImportedTransC";         // Name of window - is used in save window sizes
        /// <summary>
        /// Names offered by the tboxName drop-down. Each name-list loader clears it, fills it again
        /// and then turns it into a sorted set.
        /// </summary>
        private List<string> nameList = new List<string>();
        /// <summary>
        /// Position in TempTransactions of the row that a single selection loaded. Only
        /// LoadTransactionDetails sets it.
        /// </summary>
        public int selectedTransactionNumberinTransactionsG;
        /// <summary>
        /// Selected row positions in descending order, filled by GetSelectedIndices. The multi-row
        /// save reads this list without refilling it, so it must still match the selection that
        /// LoadTransactionDetails last loaded.
        /// </summary>
        private List<int> selectedIndices = new List<int>();
        /// <summary>
        /// User-edit flags, one per detail field. The change handlers set them, and
        /// lviewTrans_SelectionChanged clears them after a selection is loaded. In a multi-row
        /// save, a false flag lets an empty field keep each transaction's own value, while a true
        /// flag writes the field as shown, even when it is empty.
        /// </summary>
        private bool IsTransNameModified;
        private bool IsTransCatModified;
        private bool IsTransSubCatModified;
        private bool IsTransAccountModified;
        private bool IsTransPriceModified;
        private bool IsTransNoteModified;
        private bool IsTransDateModified;
        /// <summary>
        /// Weak flags mark fields that the name autocomplete may overwrite. A flag is true while
        /// its field is empty or was filled by autocomplete, and false once the field holds a value
        /// the user chose or a value loaded from a row.
        /// </summary>
        private bool IsWeakCat = true;
        private bool IsWeakSubCat = true;
        private bool IsWeakAccount = true;
        private bool IsWeakPrice = true;
        private bool IsWeakNote = true;
        /// <summary>
        /// True while cmbCategory_SelectionChanged runs, so name-box changes made by that handler
        /// do not start the autocomplete in tboxName_SelectionChanged.
        /// </summary>
        private bool fromCatMod = false;
        /// <summary>
        /// Cleared while autocomplete writes category and subcategory values, so the category
        /// handlers leave the name list and its selection alone during that write.
        /// </summary>
        private bool needNameListUpdate = true;
        /// <summary>
        /// Row-to-transaction map built by CreateTransactionRows. Each entry pairs a list row
        /// position with the same position in TempTransactions.
        /// </summary>
        private List<TransConnection> TransConn = new List<TransConnection>();

        public ImportedTransC()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // SetLanguageText must run before CreateTransactionRows. CreateTransactionRows casts
            // lviewTrans.View to the GridView that SetLanguageText creates and finds the amount
            // columns by their headers. Selecting row 0 raises the selection handler, which fills
            // the detail editor.
            borderDetails.Visibility = Visibility.Collapsed;
            SetLanguageText();
            CreateTransactionRows();                      // Create Data Rows for transactions
            if (lviewTrans.Items.Count != 0)
            {
                lviewTrans.SelectedIndex = 0;
            }
            // Any value of ReservedProgramIntParam2 other than 0 or 1 leaves the date picker's
            // default first day of the week.
            if (MainWindow.ReservedProgramIntParam2 == 1)       // Start week with Monday
            {
                dpDate.FirstDayOfWeek = DayOfWeek.Monday;
            }
            if (MainWindow.ReservedProgramIntParam2 == 0)       // Start week with Sunday
            {
                dpDate.FirstDayOfWeek = DayOfWeek.Sunday;
            }
        }

        /// <summary>
        /// Get list of all selected row numbers
        /// </summary>
        private void GetSelectedIndices()                  
        {
            // Descending order comes from negating, sorting ascending and negating back. Selected
            // rows 2, 7 and 4 become -2, -7, -4, sort to -7, -4, -2 and come out as 7, 4, 2.
            // Callers that remove or insert at these positions work from the highest index down,
            // so positions they have not reached yet stay valid. An empty selection gives an empty
            // list.
            List<int> temp = new List<int>();
            temp.Clear();
            selectedIndices.Clear();
            foreach (object sel in lviewTrans.SelectedItems)
            {
                // The item's position in the list is also its position in TempTransactions,
                // because CreateTransactionRows adds one row per transaction in order.
                temp.Add(lviewTrans.Items.IndexOf(sel) * -1);
            }
            temp.Sort();
            foreach (int i in temp)
            {
                selectedIndices.Add(i * -1);
            }
        }

        /// <summary>
        /// Set language text to items
        /// </summary>
        private void SetLanguageText()              
        {

            // The English defaults stay when MainWindow.Lang has no entry for a key. Every text in
            // this window follows the same pattern.
            string Text_Date = "Date";
            string Text_Name = "Name";
            string Text_Category = "Category";
            string Text_Subcategory = "Subcategory";
            string Text_Income = "Income";
            string Text_Expense = "Expense";
            string Text_Account = "Account";
            string Text_Notes = "Notes";
            string TempS = "", TempS1 = "", TempS2 = "", TempS3 = "", TempS4 = "", TempS5 = "", TempS6 = "", TempS7 = "";
            if (MainWindow.Lang.TryGetValue("9910", out TempS)) { Text_Date = TempS; }
            if (MainWindow.Lang.TryGetValue("9900", out TempS1)) { Text_Name = TempS1; }
            if (MainWindow.Lang.TryGetValue("9903", out TempS2)) { Text_Category = TempS2; }
            if (MainWindow.Lang.TryGetValue("9904", out TempS3)) { Text_Subcategory = TempS3; }
            if (MainWindow.Lang.TryGetValue("9902", out TempS4)) { Text_Income = TempS4; }
            if (MainWindow.Lang.TryGetValue("9901", out TempS5)) { Text_Expense = TempS5; }
            if (MainWindow.Lang.TryGetValue("9905", out TempS6)) { Text_Account = TempS6; }
            if (MainWindow.Lang.TryGetValue("9907", out TempS7)) { Text_Notes = TempS7; }

            // Columns are created in code so their headers can use the localized texts. A
            // Double.NaN width makes each column size to its content.
            GridView view = new GridView();
            view.AllowsColumnReorder = true;

            // The "#" column and the Income and Expense columns have no DisplayMemberBinding.
            // CreateTransactionRows gives them cell templates, and it finds the two amount columns
            // by comparing their headers with the same localized texts set here.
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Date"),
                Header = Text_Date,
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Name"),
                Header = Text_Name,
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Category"),
                Header = Text_Category,
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("SubCategory"),
                Header = Text_Subcategory,
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = Text_Income,
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = Text_Expense,
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Account"),
                Header = Text_Account,
                Width = Double.NaN
            });
            view.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Notes"),
                Header = Text_Notes,
                Width = Double.NaN
            });
            // Assigning a new view replaces any earlier columns, so calling this method again
            // rebuilds the header set instead of adding to it.
            lviewTrans.View = view;
            string TempS9;
            // One variable serves all the remaining lookups, because each result is used right
            // after its own TryGetValue.
            if (MainWindow.Lang.TryGetValue("1800", out TempS9)) { tblockWinTitle.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1403", out TempS9)) { tblockTranslist.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1802", out TempS9)) { tblockRemoveBtn.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1300", out TempS9)) { tblockTransDetails.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9901", out TempS9)) { rdbExpense.Content = TempS9; }
            if (MainWindow.Lang.TryGetValue("9902", out TempS9)) { rdbIncome.Content = TempS9; }
            if (MainWindow.Lang.TryGetValue("9903", out TempS9)) { tblockCat.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9904", out TempS9)) { tblockSubcat.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9900", out TempS9)) { tbockName.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9910", out TempS9)) { tblockDate.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9905", out TempS9)) { tblockAcc.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9906", out TempS9)) { tblockPrice.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9907", out TempS9)) { tblockNote.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1804", out TempS9)) { tblockSaveBtn.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1805", out TempS9)) { tblockFinalize.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1806", out TempS9)) { tblockImportBtn.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1807", out TempS9)) { tblockBackBtn.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("1808", out TempS9)) { tblockAbortBtn.Text = TempS9; }
            if (MainWindow.Lang.TryGetValue("9912", out TempS9)) { tblockRemoveBtn1.Text = TempS9; }
            // The transfer checkbox label gets a trailing space after the localized text.
            if (MainWindow.Lang.TryGetValue("2330", out TempS9)) { cboxTransfer.Content = TempS9 + " "; }
            if (MainWindow.Lang.TryGetValue("2333", out TempS9)) { cmDuplicateTrans.Header = TempS9; }
        }

        /// <summary>
        /// Load name list only from Income or Expense (with match to filtering).
        /// </summary>
        private void LoadNameListInitial()
        {
            string tempName;
            // The typed name is kept so it can be added back to the rebuilt list and selected
            // again.
            tempName = tboxName.Text;
            nameList.Clear();
            // Only names of stored transactions of the checked type are kept: Income keeps IE 0
            // and Expense keeps IE 1. With neither button checked, every name passes.
            foreach (Transact TempTransaction in MainWindow.Transactions)
            {
                if ((rdbIncome.IsChecked == true && TempTransaction.IE != 0) || (rdbExpense.IsChecked == true && TempTransaction.IE != 1))
                {
                    continue;
                }
                nameList.Add(TempTransaction.Name);
            }
            // SortedSet sorts the names and drops duplicates, so a name used by many transactions
            // appears once.
            SortedSet<string> temp1 = new SortedSet<string>(nameList);
            tboxName.ItemsSource = temp1;
            // Adding the typed name lets the box keep it as its selected value even when no stored
            // transaction uses it.
            if (tempName != "") 
            { 
                temp1.Add(tempName); 
            
            }
            tboxName.ItemsSource = temp1;
            if (tempName != "") { tboxName.SelectedValue = tempName; }
        }
        /// <summary>
        /// Create rows for data
        /// </summary>
        private void CreateTransactionRows()
        {
            // The localized Income and Expense texts must equal the headers SetLanguageText gave
            // the amount columns, because the loop below finds those columns by their headers.
            string TempSIncome = "Income",
            TempSExpense = "Expense",
            Test1 = "",
            Test2 = "";
            if (MainWindow.Lang.TryGetValue("9902", out Test1)) { TempSIncome = Test1; }
            if (MainWindow.Lang.TryGetValue("9901", out Test2)) { TempSExpense = Test2; }
            // TransConn and the list items are rebuilt together from TempTransactions, so every
            // row index lines up with its map entry.
            TransConn.Clear();

            lviewTrans.Items.Clear();
            GridView gv = (GridView)lviewTrans.View;
            foreach (GridViewColumn column in gv.Columns)
            {
                // The "#" column and the two amount columns get right-aligned cell templates from
                // the window resources. They need templates because they have no display binding.
                if (column.Header == "#")
                {
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (column.Header == TempSIncome)
                {
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (column.Header == TempSExpense)
                {
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else
                {
                    // For the other columns, setting Width to the current ActualWidth and then
                    // back to NaN makes WPF measure the column again. Auto-sized widths then
                    // follow the new rows instead of keeping the widths of the previous content.
                    if (Double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }
                    column.Width = Double.NaN;
                }
            }
            // i counts from 1 for the visible "#" number, while the map stores the zero-based
            // position i - 1.
            int i = 0;
            foreach (Transact TempTrans in ImportWindowC.TempTransactions)
            {
                i++;
                TransConn.Add(new TransConnection(i - 1, i - 1));
                // Income rows (IE 0) put the formatted price only into the income member and
                // Expense rows (IE 1) only into the expense member, so each amount shows in one
                // column. AddTransferToList is given the transaction's own IE rather than the
                // radio buttons, because the rows do not depend on the editor's state.
                if (TempTrans.IE == 0)
                {
                    // The anonymous objects use the names Incomes, Expenses, SubCategory and
                    // Notes. The cell templates, the "#" column and the column bindings find their
                    // values through these names.
                    lviewTrans.Items.Add(new
                    {
                        No = i,
                        Name = TempTrans.Name,
                        Date = TempTrans.Date.ToShortDateString(),
                        Category = AddTransferToList(TempTrans.Category, TempTrans.IE),
                        SubCategory = TempTrans.SubCategory,
                        Incomes = StringToCurrency(TempTrans.Price),
                        Account = TempTrans.Account,
                        Notes = TempTrans.Note,
                    });
                }
                if (TempTrans.IE == 1)
                {
                    lviewTrans.Items.Add(new
                    {
                        No = i,
                        Name = TempTrans.Name,
                        Date = TempTrans.Date.ToShortDateString(),
                        Category = AddTransferToList(TempTrans.Category, TempTrans.IE),
                        SubCategory = TempTrans.SubCategory,
                        Expenses = StringToCurrency(TempTrans.Price),
                        Account = TempTrans.Account,
                        Notes = TempTrans.Note,
                    });
                }
            }
        }

        /// <summary>
        /// Modify currency according to settings
        /// </summary>
        /// <param name="sum">Amount</param>
        /// <returns>Formated amount as string</returns>
        private string StringToCurrency(decimal sum)
        {
            // Formats the amount with the decimal count of the first entry in
            // MainWindow.Currencies, using the current culture's separators. With Dec 2, 1234.5
            // becomes "1,234.50 " in an en-US culture, followed by the currency code when
            // ShowCurrencyCode is true. When codes are hidden, the result still ends with the
            // space.
            string stemp;
            string stemp1 = "";
            if (MainWindow.ShowCurrencyCode == true)
            {
                stemp1 = MainWindow.Currencies[0].Code;
            }
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    stemp = sum.ToString("#,##0") + " " + stemp1;
                    break;
                case 1:
                    stemp = sum.ToString("#,##0.0") + " " + stemp1;
                    break;
                case 2:
                    stemp = sum.ToString("#,##0.00") + " " + stemp1;
                    break;
                case 3:
                    stemp = sum.ToString("#,##0.000") + " " + stemp1;
                    break;
                case 4:
                    stemp = sum.ToString("#,##0.0000") + " " + stemp1;
                    break;
                // A Dec outside 0 to 4 gives an empty string, so the amount cell shows nothing.
                default:
                    stemp = "";
                    break;
            }
            return stemp;
        }

        private void lviewTrans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With nothing selected, the editor and the save button are disabled, but the
            // name-list refresh and the flag reset below still run.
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
                // Clearing the weak flags after loading means that picking a name in the name box
                // does not replace the loaded category, subcategory, account, price or note.
                IsWeakCat = false;
                IsWeakSubCat = false;
                IsWeakAccount = false;
                IsWeakPrice = false;
                IsWeakNote = false;
            }
            // Rebuilds the name list for the loaded category and type.
            cmbCategory_DataChanged();
            // These are cleared last, after every assignment above has run its change handler, so
            // the flags start false for each new selection and only later user edits set them.
            IsTransNameModified = false;
            IsTransCatModified = false;
            IsTransSubCatModified = false;
            IsTransAccountModified = false;
            IsTransPriceModified = false;
            IsTransNoteModified = false;
            IsTransDateModified = false;
        }


        /// <summary>
        /// Load selected transaction details
        /// 
        /// </summary>
        private void LoadTransactionDetails()
        {
            // A single selection copies one transaction into the editor. A multiple selection
            // shows a value only where all selected transactions agree.
            if (lviewTrans.SelectedIndex != -1)
            {
                // ------- Load single selected tramsaction
                if (lviewTrans.SelectedItems.Count == 1)
                {
                    // The loop walks TempTransactions up to the position equal to SelectedIndex. i
                    // and n advance together, so n holds that same position when it is recorded.
                    int i = 0;
                    int n = 0;
                    foreach (Transact TempTrans in ImportWindowC.TempTransactions)
                    {

                        if (i++ == lviewTrans.SelectedIndex)
                        {

                            // An IE other than 0 or 1 leaves both radio buttons as they were.
                            switch (TempTrans.IE)
                            {
                                case 0:
                                    rdbIncome.IsChecked = true;
                                    break;
                                case 1:
                                    rdbExpense.IsChecked = true;
                                    break;
                            }
                            tboxName.Text = TempTrans.Name;
                            dpDate.SelectedDate = TempTrans.Date;
                            dpDate.DisplayDate = TempTrans.Date;
                            // The order matters. First the category list is reloaded for the type
                            // just checked. Then the category is selected in its displayed form,
                            // with the transfer suffix when it applies. Only then are
                            // subcategories loaded, because LoadTransSubCategoriesToComboBox adds
                            // children only while cmbCategory has a selected item.
                            LoadTransCategoriesToComboBox();
                            cmbCategory.SelectedValue = AddTransfer(TempTrans.Category);
                            LoadTransSubCategoriesToComboBox(TempTrans.Category);
                            cmbSubcategory.SelectedValue = TempTrans.SubCategory;
                            LoadAccountsToCombobox();
                            // An empty account name skips the assignment to the freshly reloaded
                            // account box.
                            if (TempTrans.Account != "") { cboxAccounts.SelectedValue = TempTrans.Account; }
                            tboxAmount.Value = TempTrans.Price;
                            tboxNote.Text = TempTrans.Note;
                            selectedTransactionNumberinTransactionsG = n;      // Save information about currently selected transaction for Back function
                        }
                        n++;
                    }
                }
                // ------- Load multiselect (more tramsactions are selectad) transactions
                if (lviewTrans.SelectedItems.Count > 1)
                {
                    // Refreshes selectedIndices, which the multi-row save reads later. The
                    // comparison starts from the highest selected position.
                    GetSelectedIndices();
                    int typeEx = 0;         // Income/Expense type of selected transactions 0 = Income, 1 = Expense, -9 = Different
                    // The Last values start from the first matched transaction and are blanked
                    // when any later one differs. For three rows named A, A and B, LastName ends
                    // empty. The price uses -999999999 to mean "differs", and the date uses
                    // datesam instead.
                    string LastName = "";
                    string LastCategory = "";
                    string LastSubCat = "";
                    string LastAccount = "";
                    decimal LastPrice = 0;
                    string LastNote = "";
                    DateTime LastDate = DateTime.Today;
                    bool datesam = false;
                    bool first = true;
                    foreach (int i in selectedIndices)
                    {
                        // The TransConn lookup turns each selected row position into its
                        // TempTransactions position.
                        foreach (TransConnection tc in TransConn)
                        {
                            if (i == tc.List)
                            {
                                if (first)                      // Remember first value and then compare if another items of selected trans is the same as first
                                {
                                    if (ImportWindowC.TempTransactions[tc.Trans].IE == 0)
                                    {
                                        typeEx = 0;
                                    }
                                    else
                                    {
                                        typeEx = 1;
                                    }
                                    LastName = ImportWindowC.TempTransactions[tc.Trans].Name;
                                    LastCategory = ImportWindowC.TempTransactions[tc.Trans].Category;
                                    LastSubCat = ImportWindowC.TempTransactions[tc.Trans].SubCategory;
                                    LastAccount = ImportWindowC.TempTransactions[tc.Trans].Account;
                                    LastPrice = ImportWindowC.TempTransactions[tc.Trans].Price;
                                    LastNote = ImportWindowC.TempTransactions[tc.Trans].Note;
                                    LastDate = ImportWindowC.TempTransactions[tc.Trans].Date;
                                    datesam = true;
                                }
                                else
                                {
                                    // Once typeEx is -9 it can never equal an IE of 0 or 1 again,
                                    // so a mixed selection stays marked as mixed.
                                    if (typeEx != ImportWindowC.TempTransactions[tc.Trans].IE) { typeEx = -9; }
                                    if (LastName != ImportWindowC.TempTransactions[tc.Trans].Name) { LastName = ""; }
                                    if (LastCategory != ImportWindowC.TempTransactions[tc.Trans].Category) { LastCategory = ""; }
                                    if (LastSubCat != ImportWindowC.TempTransactions[tc.Trans].SubCategory) { LastSubCat = ""; }
                                    if (LastAccount != ImportWindowC.TempTransactions[tc.Trans].Account) { LastAccount = ""; }
                                    if (LastPrice != ImportWindowC.TempTransactions[tc.Trans].Price) { LastPrice = -999999999; }
                                    if (LastNote != ImportWindowC.TempTransactions[tc.Trans].Note) { LastNote = ""; }
                                    if (LastDate != ImportWindowC.TempTransactions[tc.Trans].Date) { datesam = false; }
                                }
                            }
                        }
                        // first turns false after the first selected index, whether or not a map
                        // entry matched it.
                        first = false;
                    }
                    if (typeEx == 0)
                    {
                        rdbExpense.IsChecked = false;
                        rdbIncome.IsChecked = true;
                    }
                    if (typeEx == 1)
                    {
                        rdbExpense.IsChecked = true;
                        rdbIncome.IsChecked = false;
                    }
                    // Mixed types leave both radio buttons unchecked, so the save stops with a
                    // warning until the user checks one.
                    if (typeEx == -9)
                    {
                        rdbExpense.IsChecked = false;
                        rdbIncome.IsChecked = false;
                    }
                    tboxName.Text = LastName;
                    if (datesam)
                    {
                        dpDate.SelectedDate = LastDate;
                        dpDate.DisplayDate = LastDate;
                    }
                    else
                    {
                        // A null date shows that the dates differ. A multi-row save that leaves
                        // the date untouched then keeps each transaction's own date.
                        dpDate.SelectedDate = null;
                    }

                    // Same order as for a single row: categories for the type, then the category,
                    // then its subcategories. An empty LastCategory selects the blank entry.
                    LoadTransCategoriesToComboBox();
                    cmbCategory.SelectedValue = AddTransfer(LastCategory);
                    LoadTransSubCategoriesToComboBox(LastCategory);
                    cmbSubcategory.SelectedValue = LastSubCat;
                    LoadAccountsToCombobox();
                    if (LastAccount != "") { cboxAccounts.SelectedValue = LastAccount; }
                    // Differing prices leave the amount box empty, so a save that does not touch
                    // the amount keeps each transaction's price.
                    if (LastPrice != -999999999)
                    {
                        tboxAmount.Value = LastPrice;
                    }
                    else
                    {
                        tboxAmount.Value = null;
                    }
                    tboxNote.Text = LastNote;
                }
            }
        }

        private void LoadAccountsToCombobox()
        {
            // Entry 0 is a blank item meaning no account. cboxAccounts_SelectionChanged_1 treats
            // index 0 as an empty account that autocomplete may still fill.
            cboxAccounts.Items.Clear();
            cboxAccounts.Items.Add("");
            foreach (Account TempTransaction in MainWindow.Accounts)
            {
                cboxAccounts.Items.Add(TempTransaction.Name);
            }
        }

        private void LoadAccounts2ToCombobox()
        {
            // Target accounts for a transfer: a blank entry plus every account except the one
            // chosen as the source. With no source account selected, only the blank entry is
            // added.
            cboxAccountsTo.Items.Clear();
            cboxAccountsTo.Items.Add("");
            foreach (Account TempTransaction in MainWindow.Accounts)
            {
                if (cboxAccounts.SelectedValue != null)
                {
                    if (cboxAccounts.SelectedValue.ToString() != TempTransaction.Name)
                    {
                        cboxAccountsTo.Items.Add(TempTransaction.Name);
                    }
                }
            }
        }

        /// <summary>
        /// If user changes to Expense type reload Categories and Names.
        /// Change sub-categories to empty and reset Subcategory combo box
        /// </summary>
        private void rdbExpense_Checked(object sender, RoutedEventArgs e)
        {
            // This handler may run before cmbCategory has been created, for example while the XAML
            // is loading. The null check skips the reload in that case.
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                // Subcategories depend on the category, so they are cleared until a category of
                // the new type is chosen.
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string tempName;
                tempName = tboxName.Text;
                // Rebuilds the name list for the new type with the same steps as
                // LoadNameListInitial and keeps the typed name selected.
                nameList.Clear();
                foreach (Transact TempTransaction in MainWindow.Transactions)
                {
                    if ((rdbIncome.IsChecked == true && TempTransaction.IE != 0) || (rdbExpense.IsChecked == true && TempTransaction.IE != 1))
                    {
                        continue;
                    }
                    nameList.Add(TempTransaction.Name);
                }
                SortedSet<string> temp1 = new SortedSet<string>(nameList);
                tboxName.ItemsSource = temp1;
                if (tempName != "") { temp1.Add(tempName); }
                tboxName.ItemsSource = temp1;
                if (tempName != "") { tboxName.SelectedValue = tempName; }
            }
            // After a type change, category and subcategory can be filled by autocomplete again.
            IsWeakCat = true;
            IsWeakSubCat = true;
        }

        /// <summary>
        /// If user changes to Income type reload Categories and Names.
        /// Change sub-categories to empty and reset Subcategory combo box
        /// </summary>
        private void rdbIncome_Checked(object sender, RoutedEventArgs e)
        {
            // Same as rdbExpense_Checked, for the Income button. The filter below reads whichever
            // button is now checked, so both handlers build the list for the new type.
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string tempName;
                tempName = tboxName.Text;
                nameList.Clear();
                foreach (Transact TempTransaction in MainWindow.Transactions)
                {
                    if ((rdbIncome.IsChecked == true && TempTransaction.IE != 0) || (rdbExpense.IsChecked == true && TempTransaction.IE != 1))
                    {
                        continue;
                    }
                    nameList.Add(TempTransaction.Name);
                }
                SortedSet<string> temp1 = new SortedSet<string>(nameList);
                tboxName.ItemsSource = temp1;
                if (tempName != "") { temp1.Add(tempName); }
                tboxName.ItemsSource = temp1;
                if (tempName != "") { tboxName.SelectedValue = tempName; }
            }
            IsWeakCat = true;
            IsWeakSubCat = true;
        }

        /// <summary>
        /// Load categories from PersonalFinance
        /// With match by Expense or Income
        /// Only parent categories
        /// </summary>
        private void LoadTransCategoriesToComboBox()
        {
            // Index 0 is a blank entry. The category handlers treat index 0 as "no category" and
            // reload the full name list for the type.
            cmbCategory.Items.Clear();
            cmbCategory.Items.Add("");

            // Load Parent categories - not transfer - match with Expense or Income
            foreach (TransCat DocCat in MainWindow.TransCategories)
            {
                // Only top-level categories (Parent 0) are listed. Their children appear in the
                // subcategory box.
                if (DocCat.Parent != 0)
                {
                    continue;
                }
                // Expense keeps CategoryType 1 and Income keeps CategoryType 0. With neither
                // button checked, every top-level category is listed.
                if ((rdbExpense.IsChecked == true && DocCat.CategoryType != 1) || (rdbIncome.IsChecked == true && DocCat.CategoryType != 0))
                {
                    continue;
                }
                // A Number above 10000 marks a transfer category, which is shown with the "
                // (Transfer)" suffix. RemoveTransfer strips the suffix before the name is compared
                // or stored.
                if (DocCat.Number <= 10000)
                {
                    cmbCategory.Items.Add(DocCat.Name);
                }
                else
                {
                    cmbCategory.Items.Add(DocCat.Name + " (Transfer)");
                }
            }
        }

        /// <summary>
        /// Load subcategories with match to selected category
        /// </summary>
        /// <param name="Category">Category to match name</param>
        private void LoadTransSubCategoriesToComboBox(string Category)
        {
            // The box is reset to a blank entry and enabled on every call. A parent is found
            // either by the selected category with its suffix removed or by the Category argument,
            // but only while cmbCategory has a selected item; with no selection, only the blank
            // entry remains. Children are categories whose Parent equals that parent's Number and
            // whose type matches the checked button.
            cmbSubcategory.Items.Clear();
            cmbSubcategory.Items.Add("");
            cmbSubcategory.IsEnabled = true;
            foreach (TransCat DocCat in MainWindow.TransCategories)
            {
                if (cmbCategory.SelectedItem != null)
                {
                    if (DocCat.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString()) ||
                        DocCat.Name == Category)
                    {
                        foreach (TransCat DocCategory in MainWindow.TransCategories)
                        {
                            if (DocCategory.Parent == DocCat.Number)
                            {
                                if ((rdbExpense.IsChecked == true && DocCategory.CategoryType != 1) || (rdbIncome.IsChecked == true && DocCategory.CategoryType != 0))
                                {
                                    continue;
                                }
                                cmbSubcategory.Items.Add(DocCategory.Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove selected/deleted transaction(s).
        /// Called after press "Remove" button.
        /// More rows can be selected.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // selRow is kept so the selection can return to the same position after the list is
            // rebuilt.
            int selRow = lviewTrans.SelectedIndex;
            if (lviewTrans.SelectedIndex != -1)
            {
                // Removal goes from the highest selected position to the lowest, so each RemoveAt
                // leaves the positions still to be removed unchanged. Deleting rows 2 and 5
                // removes 5 first, then 2.
                GetSelectedIndices();
                foreach (int i in selectedIndices)
                {
                    foreach (TransConnection tc in TransConn)
                    {
                        if (i == tc.List)
                        {
                            ImportWindowC.TempTransactions.RemoveAt(tc.Trans);
                        }
                    }
                }
                // TransConn still describes the old rows during the loop, so the rebuild waits
                // until all removals are done.
                CreateTransactionRows();
            }

            // If a row remains at the old position, it stays selected; otherwise the row before it
            // is chosen. Deleting the last of five rows, at position 4, leaves four rows and
            // selects position 3. With no selection, selRow is -1 and the list stays unselected.
            if (lviewTrans.Items.Count > selRow)
            {
                lviewTrans.SelectedIndex = selRow;
            }
            else
            {
                lviewTrans.SelectedIndex = selRow - 1;
            }
        }


        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            // The messages default to English and take localized text when it exists. The
            // activation notice is appended to both limit messages.
            string TempS1 = "You can import only", TempS2 = "transactions.", TempS3 = "Number of imported transactions: 0.", TempS4 = "Number of imported transactions:",
                TempS5 = "Warning", TempS6 = "Information", TempS7 = "Maximum number of transactions in Trial version are 50. Please activate to remove all limitations. Click Registration in Main menu to registration.";
            string test1 = "", test2 = "", test3 = "", test4 = "", test5 = "", test6 = "", test7 = "";
            if (MainWindow.Lang.TryGetValue("1809", out test1)) { TempS1 = test1; }
            if (MainWindow.Lang.TryGetValue("1810", out test2)) { TempS2 = test2; }
            // The zero-count message reuses key 1811 with " 0." appended.
            if (MainWindow.Lang.TryGetValue("1811", out test3)) { TempS3 = test3 + " 0."; }
            if (MainWindow.Lang.TryGetValue("1811", out test4)) { TempS4 = test4; }
            if (MainWindow.Lang.TryGetValue("9800", out test5)) { TempS5 = test5; }
            if (MainWindow.Lang.TryGetValue("9801", out test6)) { TempS6 = test6; }
            if (MainWindow.Lang.TryGetValue("1815", out test7)) { TempS7 = test7; }
            TempS2 = TempS2 + " " + TempS7;
            TempS3 = TempS3 + " " + TempS7;
            bool out1 = false;
            int ret = 0;
            // Each pending transaction is added only while the stored count is below
            // MainWindow.transactionsInTrial or the program is activated. The count grows as
            // transactions are added: with a limit of 50 and 48 stored, importing five adds two,
            // sets out1 and reports that only 2 could be imported.
            foreach (Transact trans in ImportWindowC.TempTransactions)
            {
                bool IsInAccounts = false;
                if (MainWindow.Transactions.Count < MainWindow.transactionsInTrial || MainWindow.activatedOK == true)
                {
                    // A transaction is stored unchanged only when its account name matches an
                    // entry in MainWindow.Accounts.
                    foreach (Account account in MainWindow.Accounts)
                    {
                        if (trans.Account == account.Name)
                        {
                            IsInAccounts = true;
                            break;
                        }
                    }
                    if (IsInAccounts == true)
                    {
                        ret++;
                        MainWindow.Transactions.Add(trans);             // Fill data base with new transaction
                        MainWindow.NeedDocumentSave = true;             // document need save
                    }
                    else                                                // this name of account is NOT in Accounts List 
                    {
                        ret++;
                        // Otherwise a new Transact is stored with an empty account and blank
                        // trailing fields. It keeps the type, name, price, date, categories, note
                        // and RTransNo.
                        MainWindow.Transactions.Add(new Transact(trans.IE, trans.Name, trans.Price, trans.Date, trans.Category, trans.SubCategory, "", trans.Note, trans.RTransNo, false, "", "", "", "", "", ""));        // Else - Delete Account info from imported transaction
                        MainWindow.NeedDocumentSave = true;             // document need save
                    }
                    // The change flags are set for every transaction that is added, and left
                    // unchanged when none is added.
                    MainWindow.IsTransChange = true;
                }
                else
                {
                    out1 = true;
                }
            }
            // Three outcomes: some skipped with some added, all skipped, or all added with the
            // added count shown.
            if (out1 == true)
            {
                if (ret != 0)
                {
                    MessageBox.Show(TempS1 + " " + ret.ToString() + " " + TempS2, TempS5, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    MessageBox.Show(TempS3, TempS5, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                MessageBox.Show(TempS4 + " " + ret.ToString(), TempS6, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // The pressed button is recorded for ImportWindowC before the pending list is cleared
            // and the window closes.
            ImportWindowC.ImportedTransButton = "Load";
            ImportWindowC.TempTransactions.Clear();
            Close();
        }

        private void btnSaveTransaction_Click(object sender, RoutedEventArgs e)
        {
            // Checks the editor first. Then it writes the editor values back into
            // TempTransactions, for one row or for every selected row, rebuilds the list and
            // restores the selection.
            string TempS1 = "Incorrect number in 'Price/Amount' field", TempS2 = "Warning", TempS3 = "Please fill the 'Name' and 'Price/Amount' fields.",
                TempS4 = "Please select Expense or Income button.";
            string test1 = "", test2 = "", test3 = "", test4 = "";
            if (MainWindow.Lang.TryGetValue("2313", out test1)) { TempS1 = test1; }
            if (MainWindow.Lang.TryGetValue("9800", out test2)) { TempS2 = test2; }
            if (MainWindow.Lang.TryGetValue("2314", out test3)) { TempS3 = test3; }
            if (MainWindow.Lang.TryGetValue("2318", out test4)) { TempS4 = test4; }
            decimal TempD1;
            string TempS;
            string TempS5 = "";
            string TempS6 = "";
            string TempSTo = "";
            byte IE = 0;
            byte IEEx = 0;
            // IsChecked is a nullable bool. When both buttons are unchecked, as after loading a
            // mixed selection, the save stops with a warning.
            if (!rdbIncome.IsChecked == true && !rdbExpense.IsChecked == true)
            {
                MessageBox.Show(TempS4, TempS2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The name must not be blank, except in a multi-row edit where the name was not
            // touched. There an empty box keeps each transaction's own name.
            if (!String.IsNullOrWhiteSpace(tboxName.Text) || (IsTransNameModified == false && (lviewTrans.SelectedItems.Count > 1)))
            {
                // The same exception applies to the amount: an untouched, empty amount in a
                // multi-row edit keeps each transaction's price.
                if (!String.IsNullOrWhiteSpace(tboxAmount.Text) || (IsTransPriceModified == false && (lviewTrans.SelectedItems.Count > 1)))
                {
                    // In that multi-row case, with an empty box, TempD1 stays unparsed. It is used
                    // only by the single-row branch, which already requires a parsed value.
                    if (Decimal.TryParse(tboxAmount.Text, out TempD1) || (IsTransPriceModified == false && (lviewTrans.SelectedItems.Count > 1) && tboxAmount.Text == ""))
                    {
                        // Empty combo-box selections become empty strings. The category is stored
                        // without its transfer suffix.
                        if (cmbCategory.SelectedValue != null)
                        {
                            TempS = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                        }
                        else
                        {
                            TempS = "";
                        }
                        if (cmbSubcategory.SelectedValue != null)
                        {
                            TempS5 = cmbSubcategory.SelectedValue.ToString();
                        }
                        else
                        {
                            TempS5 = "";
                        }
                        if (cboxAccounts.SelectedValue != null)
                        {
                            TempS6 = cboxAccounts.SelectedValue.ToString();
                        }
                        else
                        {
                            TempS6 = "";
                        }
                        if (cboxAccountsTo.SelectedValue != null)
                        {
                            TempSTo = cboxAccountsTo.SelectedValue.ToString();
                        }
                        else
                        {
                            TempSTo = "";
                        }

                        // IEEx is the opposite of IE. It is used for the mirror transaction of a
                        // transfer.
                        if (rdbExpense.IsChecked == true)
                        {
                            IE = 1;
                            IEEx = 0;
                        }
                        if (rdbIncome.IsChecked == true)
                        {
                            IE = 0;
                            IEEx = 1;
                        }

                        // iOld is applied again after the rebuild so the edited row stays
                        // selected.
                        int iOld = lviewTrans.SelectedIndex;
                        // ------- Save single selected transaction modification
                        if (lviewTrans.SelectedIndex != -1)
                        {
                            if (lviewTrans.SelectedItems.Count == 1)
                            {
                                {
                                    // The loop stops with j equal to SelectedIndex when that
                                    // position exists in TempTransactions. The element there is
                                    // replaced by a new Transact built from the editor with
                                    // RTransNo 0.
                                    int i = -1;
                                    int j = 0;
                                    foreach (Transact TempTrans in ImportWindowC.TempTransactions)
                                    {
                                        i++;
                                        if (i == lviewTrans.SelectedIndex)
                                        {
                                            j = i;
                                            break;
                                        }
                                    }
                                    ImportWindowC.TempTransactions.RemoveAt(j);
                                    // Convert.ToDateTime turns a null SelectedDate into
                                    // DateTime.MinValue.
                                    ImportWindowC.TempTransactions.Insert(j, new Transact(IE, tboxName.Text, TempD1, Convert.ToDateTime(dpDate.SelectedDate),
                                        TempS, TempS5, TempS6, tboxNote.Text, 0, false, "", "", "", "", "", ""));
                                    // With the transfer box checked, a second transaction of the
                                    // opposite type is inserted right after the first. It has the
                                    // same name, amount, date, categories and note, but uses the
                                    // target account.
                                    if (cboxTransfer.IsChecked == true)
                                    {
                                        ImportWindowC.TempTransactions.Insert(j + 1, new Transact(IEEx, tboxName.Text, TempD1, Convert.ToDateTime(dpDate.SelectedDate),
                                            TempS, TempS5, TempSTo, tboxNote.Text, 0, false, "", "", "", "", "", ""));
                                    }
                                }
                            }
                            // ------- Save multi-selected transactions modification
                            else if (lviewTrans.SelectedItems.Count > 1)
                            {
                                // Uses selectedIndices as filled when the selection was loaded,
                                // highest position first. Each replacement happens in place at the
                                // same index, so all positions stay valid.
                                foreach (int i in selectedIndices)
                                {
                                    foreach (TransConnection tc in TransConn)
                                    {
                                        if (i == tc.List)
                                        {
                                            string NName = "";
                                            string NCategory = "";
                                            string NSubCategory = "";
                                            string NAccount = "";
                                            decimal NPrice = 0;
                                            string NNote = "";
                                            DateTime NDate = DateTime.Today;
                                            // Rule for each field of each transaction: if the user
                                            // did not edit the field, a non-empty editor value is
                                            // applied and an empty one keeps the transaction's
                                            // value. If the user edited it, the editor value is
                                            // written even when empty. Example: rows named A, B
                                            // and C load an empty name box; an untouched save
                                            // keeps A, B and C, while typing D renames all three.
                                            if (IsTransNameModified == false)
                                            {
                                                if (tboxName.Text != "")
                                                {
                                                    NName = tboxName.Text;
                                                }
                                                else
                                                {
                                                    NName = ImportWindowC.TempTransactions[tc.Trans].Name;
                                                }
                                            }
                                            if (IsTransNameModified == true)
                                            {
                                                NName = tboxName.Text;
                                            }
                                            // The transfer suffix is removed before the value is
                                            // checked for empty and stored.
                                            string NCatStr = "";
                                            if (cmbCategory.SelectedValue != null)
                                            {
                                                NCatStr = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                                            }
                                            if (IsTransCatModified == false)
                                            {
                                                if (NCatStr != "")
                                                {
                                                    NCategory = NCatStr;
                                                }
                                                else
                                                {
                                                    NCategory = ImportWindowC.TempTransactions[tc.Trans].Category;
                                                }
                                            }
                                            if (IsTransCatModified == true)
                                            {
                                                NCategory = NCatStr;
                                            }
                                            string NSubCStr = "";
                                            if (cmbSubcategory.SelectedValue != null)
                                            {
                                                NSubCStr = cmbSubcategory.SelectedValue.ToString();
                                            }
                                            if (IsTransSubCatModified == false)
                                            {
                                                if (NSubCStr != "")
                                                {
                                                    NSubCategory = NSubCStr;
                                                }
                                                else
                                                {
                                                    NSubCategory = ImportWindowC.TempTransactions[tc.Trans].SubCategory;
                                                }
                                            }
                                            if (IsTransSubCatModified == true)
                                            {
                                                NSubCategory = NSubCStr;
                                            }
                                            string NAccStr = "";
                                            if (cboxAccounts.SelectedValue != null)
                                            {
                                                NAccStr = cboxAccounts.SelectedValue.ToString();
                                            }
                                            if (IsTransAccountModified == false)
                                            {
                                                if (NAccStr != "")
                                                {
                                                    NAccount = NAccStr;
                                                }
                                                else
                                                {
                                                    NAccount = ImportWindowC.TempTransactions[tc.Trans].Account;
                                                }
                                            }
                                            if (IsTransAccountModified == true)
                                            {
                                                NAccount = NAccStr;
                                            }
                                            // An empty amount box means the prices differed or
                                            // were cleared. If the amount was not touched, each
                                            // transaction keeps its own price.
                                            if (IsTransPriceModified == false)
                                            {
                                                if (tboxAmount.Text != "")
                                                {
                                                    // A non-empty amount has passed the TryParse
                                                    // check above.
                                                    NPrice = Convert.ToDecimal(tboxAmount.Text);
                                                }
                                                else
                                                {
                                                    NPrice = ImportWindowC.TempTransactions[tc.Trans].Price;
                                                }
                                            }
                                            if (IsTransPriceModified == true)
                                            {
                                                NPrice = Convert.ToDecimal(tboxAmount.Text);
                                            }
                                            if (IsTransNoteModified == false)
                                            {
                                                if (tboxNote.Text != "")
                                                {
                                                    NNote = tboxNote.Text;
                                                }
                                                else
                                                {
                                                    NNote = ImportWindowC.TempTransactions[tc.Trans].Note;
                                                }
                                            }
                                            if (IsTransNoteModified == true)
                                            {
                                                NNote = tboxNote.Text;
                                            }
                                            if (IsTransDateModified == false)
                                            {
                                                // A null date keeps each transaction's own date when
                                                // the date was not touched.
                                                if (dpDate.SelectedDate != null)
                                                {
                                                    NDate = Convert.ToDateTime(dpDate.SelectedDate);
                                                }
                                                else
                                                {
                                                    NDate = ImportWindowC.TempTransactions[tc.Trans].Date;
                                                }
                                            }
                                            if (IsTransDateModified == true)
                                            {
                                                NDate = Convert.ToDateTime(dpDate.SelectedDate);
                                            }
                                            // The type comes from the radio buttons for every
                                            // selected row. The earlier check ensures one of them
                                            // is checked.
                                            if (rdbExpense.IsChecked == true)
                                            {
                                                IE = 1;
                                            }
                                            else
                                            {
                                                IE = 0;
                                            }
                                            // Each selected transaction is replaced by a new
                                            // Transact with RTransNo 0 and blank trailing fields.
                                            ImportWindowC.TempTransactions.RemoveAt(tc.Trans);
                                            ImportWindowC.TempTransactions.Insert(tc.Trans, new Transact(IE, NName, NPrice, NDate,
                                                NCategory, NSubCategory, NAccount, NNote, 0, false, "", "", "", "", "", ""));
                                        }
                                    }
                                }
                            }
                        }
                        // Rebuilding clears the list and its selection. The saved index is applied
                        // again and the details panel is hidden.
                        CreateTransactionRows();
                        lviewTrans.SelectedIndex = iOld;
                        borderDetails.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Shown when the amount is not a valid decimal.
                        MessageBox.Show(TempS1, TempS2, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    MessageBox.Show(TempS3, TempS2, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                MessageBox.Show(TempS3, TempS2, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // fromCatMod stays true for the whole handler, so the name-box changes below do not
            // start the autocomplete.
            fromCatMod = true;
            IsTransCatModified = true;
            // A real category (index above 0) is protected from autocomplete. The blank entry or
            // no selection leaves it open to autocomplete.
            if (cmbCategory.SelectedIndex > 0 && cmbCategory.SelectedValue != null)
            {
                IsWeakCat = false;
            }
            else if (cmbCategory.SelectedIndex <= 0 || cmbCategory.SelectedValue == null)
            {
                IsWeakCat = true;
            }
            if (cmbCategory.SelectedIndex != -1)
            {
                // Subcategories are reloaded from the selected item. The empty argument matches a
                // category name only if that name is empty.
                LoadTransSubCategoriesToComboBox("");
                // Unlike the other name loaders, this one takes names from the pending
                // TempTransactions that have the selected category and type. It keeps the typed
                // name selected.
                if (needNameListUpdate == true && cmbCategory.SelectedValue != null)
                {
                    string tempName;
                    tempName = tboxName.Text;
                    nameList.Clear();
                    foreach (Transact TempTransaction in ImportWindowC.TempTransactions)                //And this go through all of the list - it has to be shorted first and then take just first record - but I think no performace issue should be here
                    {
                        if (TempTransaction.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                        {
                            if ((rdbIncome.IsChecked == true && TempTransaction.IE != 0) || (rdbExpense.IsChecked == true && TempTransaction.IE != 1))
                            {
                                continue;
                            }
                            nameList.Add(TempTransaction.Name);
                        }
                    }
                    SortedSet<string> temp1 = new SortedSet<string>(nameList);
                    if (tempName != "") { temp1.Add(tempName); }
                    tboxName.ItemsSource = temp1;
                    if (tempName != "") { tboxName.SelectedValue = tempName; }
                }
            }
            // The blank category brings back the full list of names for the type.
            if (cmbCategory.SelectedIndex == 0)
            {
                LoadNameListInitial();
            }
            fromCatMod = false;
            // The transfer checkbox and target account box appear only when all of these hold: one
            // row is selected, its category is a transfer category, and the other type has a
            // transfer category with the same name.
            if (IsTransferCategorySelected() == true && lviewTrans.SelectedItems.Count == 1 && HaveOppositeTransferCategory() == true)
            {
                cboxTransfer.Visibility = Visibility.Visible;
                cboxAccountsTo.Visibility = Visibility.Visible;
            }
            else
            {
                cboxTransfer.Visibility = Visibility.Hidden;
                cboxAccountsTo.Visibility = Visibility.Hidden;
            }
        }

        private void cmbCategory_DataChanged()
        {
            // Runs after each selection change. It lists names of stored transactions with the
            // selected category and type, narrowed to the selected subcategory when there is one.
            // Unlike the other loaders, it does not add the typed name back.
            if (cmbCategory.SelectedIndex != -1 && needNameListUpdate == true && cmbCategory.SelectedValue != null)
            {
                nameList.Clear();
                foreach (Transact TempTransaction in MainWindow.Transactions)                //And this go through all of the list - it has to be shorted first and then take just first record - but I think no performace issue should be here
                {
                    if (TempTransaction.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                    {
                        if ((rdbIncome.IsChecked == true && TempTransaction.IE != 0) || (rdbExpense.IsChecked == true && TempTransaction.IE != 1))
                        {
                            continue;
                        }
                        if (cmbSubcategory.SelectedValue != null)
                        {
                            if (TempTransaction.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                            {
                                nameList.Add(TempTransaction.Name);
                            }
                        }
                        else
                        {
                            nameList.Add(TempTransaction.Name);
                        }
                    }
                }
                SortedSet<string> temp1 = new SortedSet<string>(nameList);
                tboxName.ItemsSource = temp1;
            }
            // The blank category brings back the full name list for the type.
            if (cmbCategory.SelectedIndex == 0)
            {
                LoadNameListInitial();
            }
        }

        private void cmbSubcategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsTransSubCatModified = true;
            // Index 0 is the blank entry; it leaves the subcategory open to autocomplete.
            if (cmbSubcategory.SelectedIndex > 0 && cmbSubcategory.SelectedValue != null)
            {
                IsWeakSubCat = false;
            }
            else if (cmbSubcategory.SelectedIndex <= 0 || cmbSubcategory.SelectedValue == null)
            {
                IsWeakSubCat = true;
            }
            // Names are narrowed to stored transactions with both the selected category and the
            // selected subcategory. This is skipped while autocomplete writes values, because
            // needNameListUpdate is then false.
            if (cmbSubcategory.SelectedIndex != -1 && needNameListUpdate == true && cmbSubcategory.SelectedValue != null && cmbCategory.SelectedValue != null)
            {
                string tempName;
                tempName = tboxName.Text;
                nameList.Clear();
                foreach (Transact TempTransaction in MainWindow.Transactions)                //And this go through all of the list - it has to be shorted first and then take just first record - but I think no performace issue should be here
                {
                    if (TempTransaction.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                    {
                        if ((rdbIncome.IsChecked == true && TempTransaction.IE != 0) || (rdbExpense.IsChecked == true && TempTransaction.IE != 1))
                        {
                            continue;
                        }
                        if (TempTransaction.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                        {
                            nameList.Add(TempTransaction.Name);
                        }
                    }
                }
                SortedSet<string> temp1 = new SortedSet<string>(nameList);
                if (tempName != "") { temp1.Add(tempName); }
                tboxName.ItemsSource = temp1;
                if (tempName != "") { tboxName.SelectedValue = tempName; }
            }
        }

        private void btnBackToImportWin_Click(object sender, RoutedEventArgs e)
        {
            // Back and Cancel differ only in the value recorded for ImportWindowC. Both discard
            // the pending list.
            ImportWindowC.ImportedTransButton = "Back";
            ImportWindowC.TempTransactions.Clear();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ImportWindowC.ImportedTransButton = "Cancel";
            ImportWindowC.TempTransactions.Clear();
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Clears the pending list on every close, including the close button, which records no
            // button value.
            ImportWindowC.TempTransactions.Clear();
        }

        private void btnEditCat_Click(object sender, RoutedEventArgs e)
        {
            // Remembers the displayed category and subcategory. It then opens the category editor
            // as a modal dialog, with the delete controls and the event tab hidden and the tab
            // preset to the current type. Afterwards it reloads the categories and reselects the
            // remembered values.
            string temp = "";
            string temp1 = "";
            if (cmbCategory.SelectedIndex != -1)
            {
                temp = cmbCategory.SelectedValue.ToString();
            }
            if (cmbSubcategory.SelectedIndex != -1)
            {
                temp1 = cmbSubcategory.SelectedValue.ToString();
            }

            EditCatC EditCatWin = new EditCatC();                           // Edit Categories window
            double d = 0;
            // Saved sizes from MainWindow.winSizes are read under the editor's WinName plus "W"
            // and "H". Window_Closing stores this window's size under the same scheme.
            if (MainWindow.winSizes.TryGetValue(EditCatWin.WinName + "W", out d))
            {
                EditCatWin.Width = d;
            }
            if (MainWindow.winSizes.TryGetValue(EditCatWin.WinName + "H", out d))
            {
                EditCatWin.Height = d;
            }
            EditCatWin.EditCatControlIncome.btnDelCat.IsEnabled = false;
            EditCatWin.EditCatControlIncome.txtDelSubCat.IsEnabled = false;
            EditCatWin.EditCatControlExpense.btnDelCat.IsEnabled = false;
            EditCatWin.EditCatControlExpense.txtDelSubCat.IsEnabled = false;
            // Tab 1 is used for Expense and tab 0 for Income.
            EditCatWin.ExpOrIncTab = rdbExpense.IsChecked == true ? 1 : 0;
            EditCatWin.tiEvent.IsEnabled = false;
            EditCatWin.EditCatControlIncome.btnDelCat.Visibility = Visibility.Collapsed;
            EditCatWin.EditCatControlIncome.txtDelSubCat.Visibility = Visibility.Collapsed;
            EditCatWin.EditCatControlExpense.btnDelCat.Visibility = Visibility.Collapsed;
            EditCatWin.EditCatControlExpense.txtDelSubCat.Visibility = Visibility.Collapsed;
            EditCatWin.tiEvent.Visibility = Visibility.Collapsed;
            EditCatWin.Owner = this;
            EditCatWin.ShowDialog();
            // The reload clears the selection, so the remembered texts are assigned again.
            // Subcategories are reloaded only when the category is found again.
            LoadTransCategoriesToComboBox();                                // Load Categories
            if (temp != "")
            {
                cmbCategory.SelectedValue = temp;
                if (cmbCategory.SelectedIndex != -1 && temp1 != "")         // Load sub-categories
                {
                    LoadTransSubCategoriesToComboBox(temp);
                    cmbSubcategory.SelectedValue = temp1;
                }

            }
        }

        private void btnEditAcc_Click(object sender, RoutedEventArgs e)
        {
            // Opens the accounts editor as a modal dialog with deleting disabled. Afterwards it
            // reloads the account list and reselects the previous account by name.
            string temp = "";
            if (cboxAccounts.SelectedIndex != -1)
            {
                temp = cboxAccounts.SelectedValue.ToString();
            }
            AccountsWinC Accounts = new AccountsWinC();                   // Edit Accounts window
            double d1 = 0;
            if (MainWindow.winSizes.TryGetValue(Accounts.WinName + "W", out d1))
            {
                Accounts.Width = d1;
            }
            if (MainWindow.winSizes.TryGetValue(Accounts.WinName + "H", out d1))
            {
                Accounts.Height = d1;
            }
            Accounts.btnDelAcc.IsEnabled = false;
            Accounts.btnDelAcc.Visibility = Visibility.Collapsed;
            Accounts.Owner = this;
            Accounts.ShowDialog();
            LoadAccountsToCombobox();                                  // Load Accounts from PersonalFinance
            if (temp != "")
            {
                cboxAccounts.SelectedValue = temp;
            }
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the user drag the window by the element this handler is attached to. DragMove
            // works only while the left mouse button is down.
            DragMove();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Sizes are saved only in the Normal state, so a maximized or minimized window does
            // not overwrite them. Removing the keys first lets Add store the new values without
            // meeting existing keys.
            if (WindowState == System.Windows.WindowState.Normal)
            {
                // Remove old settings
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                // Add new settings
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        private void lviewTrans_KeyUp(object sender, KeyEventArgs e)
        {
            // The Delete key on the list acts like the Remove button when the list has rows.
            // btnDel_Click does not use its arguments.
            if (e.Key == Key.Delete)
            {
                if (lviewTrans.Items.Count > 0)
                {
                    btnDel_Click(this, null);
                }
            }
        }

        private void tboxName_SelectionChanged(object sender, SelectionChangedEventArgs e)      // This is Autocomplete function for Name - it is quite complicated
        {
            // Every change to the name box counts as a user edit of the name, including selections
            // made by the name-list loaders.
            IsTransNameModified = true;
            // Autocomplete runs only when MainWindow.AutocompleteInput is on and the change does
            // not come from the category handler.
            if (fromCatMod == false)
            {
                if (MainWindow.AutocompleteInput == true)
                {
                    bool NameFound = false;
                    TimeSpan DateSpan;
                    int Day = 0;
                    ObservableCollection<Transact> TempList = new ObservableCollection<Transact>();
                    TempList.Clear();
                    bool IsFirstPartNameFound = false;      // remeber if whole name is found, but filtered by type or category - 
                    // Only the list item equal to the selected value is used. That name's stored
                    // transactions of the checked type go into TempList, newest in storage order
                    // first, because each is inserted at the front. Day becomes the age in days of
                    // the oldest match.
                    foreach (string TempTransaction in tboxName.Items)
                    {
                        if (tboxName.SelectedValue == null)
                        {
                            break;
                        }
                        if (TempTransaction == tboxName.SelectedValue.ToString())
                        {
                            foreach (Transact transaction in MainWindow.Transactions)
                            {
                                if (transaction.Name == TempTransaction)
                                {
                                    if ((rdbIncome.IsChecked == true && transaction.IE != 0) || (rdbExpense.IsChecked == true && transaction.IE != 1))         //  Loaded NameList is filtered by type - but autocopy options goes through all of the names - so I decided to ignore autocopy if found name is not in filtered list.
                                    {
                                        continue;
                                    }
                                    TempList.Insert(0, transaction);
                                    DateSpan = DateTime.Today - transaction.Date;
                                    if (DateSpan.Days > Day)
                                    {
                                        Day = DateSpan.Days;
                                    }

                                }
                            }
                            // Searches back from today one day at a time, for up to
                            // LookingBackDayForPrefilling days and no further back than the oldest
                            // match. Example: matches dated 3 and 10 days ago give Day 10; days 0
                            // to 2 find nothing, and day 3 picks the newer match. Only fields
                            // still marked weak are filled.
                            for (int i = 0; i < MainWindow.LookingBackDayForPrefilling; i++)        // Try to find the same name X last days (x = LookingBackDayForPrefilling) 
                            {
                                if (i > Day)
                                {
                                    break;
                                }
                                foreach (Transact tempTrans in TempList)        //TempList starts from newest found records in TransList
                                {
                                    if (tempTrans.Date == DateTime.Today.AddDays(-1 * i))
                                    {
                                        // needNameListUpdate is false while values are written, so
                                        // the category and subcategory handlers do not rebuild the
                                        // name list that this loop is walking through.
                                        needNameListUpdate = false;
                                        IsFirstPartNameFound = true;
                                        if (IsWeakPrice == true)
                                        {
                                            // Each value is written only while its field is weak.
                                            // Setting the flag to true after the write keeps the
                                            // field marked as filled by autocomplete, so a later
                                            // name choice can replace it again.
                                            tboxAmount.Value = tempTrans.Price;
                                            IsWeakPrice = true;
                                        }
                                        if (IsWeakCat == true)
                                        {
                                            // The category is selected in its displayed form and
                                            // its subcategories are loaded. The subcategory flag
                                            // is set to true so the matching subcategory is filled
                                            // next.
                                            cmbCategory.SelectedValue = AddTransfer(tempTrans.Category);
                                            LoadTransSubCategoriesToComboBox(tempTrans.Category);
                                            IsWeakCat = true;
                                            IsWeakSubCat = true;
                                        }
                                        if (IsWeakSubCat == true)
                                        {
                                            cmbSubcategory.SelectedValue = tempTrans.SubCategory;
                                            IsWeakSubCat = true;
                                        }
                                        if (IsWeakAccount == true)
                                        {
                                            cboxAccounts.SelectedValue = tempTrans.Account;
                                            IsWeakAccount = true;
                                        }
                                        if (IsWeakNote == true)
                                        {
                                            tboxNote.Text = tempTrans.Note;
                                            IsWeakNote = true;
                                        }
                                        NameFound = true;
                                        needNameListUpdate = true;
                                        break;
                                    }
                                }
                                if (NameFound == true)
                                {
                                    break;                 // The latest found
                                }
                            }
                            if (NameFound == false)
                            {
                                // When nothing matched in the past, dates from tomorrow up to
                                // LookingForwardDayForPrefilling - 1 days ahead are searched the
                                // same way.
                                for (int i = 1; i < MainWindow.LookingForwardDayForPrefilling; i++)     // Fix issue of "future" dates if name is found the first time
                                {
                                    foreach (Transact tempTrans in TempList)        //TempList starts from newest found records in TransList
                                    {
                                        if (tempTrans.Date == DateTime.Today.AddDays(i))
                                        {
                                            needNameListUpdate = false;
                                            IsFirstPartNameFound = true;
                                            if (IsWeakPrice == true)
                                            {
                                                tboxAmount.Value = tempTrans.Price;
                                                IsWeakPrice = true;
                                            }
                                            if (IsWeakCat == true)
                                            {
                                                cmbCategory.SelectedValue = AddTransfer(tempTrans.Category);
                                                LoadTransSubCategoriesToComboBox(tempTrans.Category);
                                                IsWeakCat = true;
                                                IsWeakSubCat = true;
                                            }
                                            if (IsWeakSubCat == true)
                                            {
                                                cmbSubcategory.SelectedValue = tempTrans.SubCategory;
                                                IsWeakSubCat = true;
                                            }
                                            if (IsWeakAccount == true)
                                            {
                                                cboxAccounts.SelectedValue = tempTrans.Account;
                                                IsWeakAccount = true;
                                            }
                                            if (IsWeakNote == true)
                                            {
                                                tboxNote.Text = tempTrans.Note;
                                                IsWeakNote = true;
                                            }
                                            NameFound = true;
                                            needNameListUpdate = true;
                                            break;
                                        }
                                    }
                                    if (NameFound == true)
                                    {
                                        break;
                                    }
                                }
                            }
                            // Once a match has filled the fields, the remaining list items are not
                            // checked.
                            if (NameFound == true)
                            {
                                break;
                            }
                        }
                    }
                    // When the name matches no stored transaction in the search window, the weak
                    // fields are blanked so values from an earlier name do not stay. Fields the
                    // user set are kept.
                    if (IsFirstPartNameFound == false && tboxName.Text != "")               // Name input is not complete - reset to combobox to blank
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
                    if (tboxName.Text == "")            // Name also need reset after delete the whole word
                    {
                        LoadNameListInitial();
                    }
                }
            }
        }

        private void cboxAccounts_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the blank account. Any other account is protected from autocomplete.
            IsTransAccountModified = true;
            if (cboxAccounts.SelectedIndex == 0)
            {
                IsWeakAccount = true;
            }
            else
            {
                IsWeakAccount = false;
            }
            // While a transfer is being entered, the target list is rebuilt without the new source
            // account, and the previous target is reselected by name.
            if (cboxTransfer.IsChecked == true)
            {
                string sLast = "";
                if (cboxAccountsTo.SelectedValue != null)
                {
                    sLast = cboxAccountsTo.SelectedItem.ToString();
                }
                LoadAccounts2ToCombobox();
                cboxAccountsTo.SelectedValue = sLast;
            }
        }
        private void tboxNote_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty note stays open to autocomplete; any text marks the note as set.
            IsTransNoteModified = true;
            if (tboxNote.Text == "")
            {
                IsWeakNote = true;
            }
            else
            {
                IsWeakNote = false;
            }
        }

        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // The date has no weak flag because autocomplete never sets it.
            IsTransDateModified = true;
        }

        private void tboxAmount_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // An empty amount stays open to autocomplete; any value marks the price as set.
            IsTransPriceModified = true;
            if (tboxAmount.Value == null)
            {
                IsWeakPrice = true;
            }
            else
            {
                IsWeakPrice = false;
            }
        }

        private void btnEdit_Click_1(object sender, RoutedEventArgs e)
        {
            // Shows the details panel. A successful save hides it again.
            borderDetails.Visibility = Visibility.Visible;
        }

        public bool HaveOppositeTransferCategory()
        {
            // Read all transfer categories only from categories which are filtered by Income/Expense
            // If there is a right category then return true
            bool ret = false;
            if (cmbCategory.SelectedItem != null)
            {
                foreach (TransCat DocCategory in MainWindow.TransCategories)
                {
                    if (DocCategory.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString()))
                    {
                        // Skips categories of the checked type, so only a same-named category of
                        // the other type can set the result; with Expense checked it looks at
                        // CategoryType 0. The result is true if any such category is a transfer
                        // category.
                        if ((rdbExpense.IsChecked == true && DocCategory.CategoryType != 0) || (rdbIncome.IsChecked == true && DocCategory.CategoryType != 1))
                        {
                            continue;
                        }
                        if (DocCategory.Number > 10000) // if number of category is greater than 10000 then this is international code for transfer category -> return True
                        {
                            ret = true;
                        }
                    }
                }
            }
            return ret;
        }
        public bool IsTransferCategorySelected()
        {
            // Check if actual selected category is transfer type or not
            bool ret = false;
            if (cmbCategory.SelectedItem != null)
            {
                foreach (TransCat DocCategory in MainWindow.TransCategories)
                {
                    // The last 11 characters, the length of " (Transfer)", are cut off: "Savings
                    // (Transfer)" becomes "Savings". The cut is made without checking that the
                    // suffix is present, and the type is not checked, so a same-named transfer
                    // category of either type counts.
                    if ((cmbCategory.SelectedItem.ToString().Length > 11) && (DocCategory.Name == cmbCategory.SelectedItem.ToString().Substring(0, cmbCategory.SelectedItem.ToString().Length - 11)) && (DocCategory.Number > 10000))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        public bool IsTransferCategory(string category, byte catType)
        {
            // Check if category is transfer ot not with test on number bigger then 10000
            bool ret = false;
            foreach (TransCat DocCategory in MainWindow.TransCategories)
            {
                // Matches the name, the transfer Number range and the given type. The radio
                // buttons are not read.
                if (DocCategory.Name == category)
                {
                    if (DocCategory.Number > 10000 && DocCategory.CategoryType == catType)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        public string RemoveTransfer(string originalName)
        {
            // Remove "(Transfer)" from the end of the string
            string TempName = "";
            TempName = originalName;
            foreach (TransCat DocCategory in MainWindow.TransCategories)
            {
                // The last 11 characters are stripped only when the shortened name belongs to a
                // transfer category of the checked type. Any other text, including a plain
                // category name, is returned unchanged. With neither button checked, any type
                // qualifies.
                if ((originalName.Length > 11) && (DocCategory.Name == originalName.Substring(0, originalName.Length - 11)))
                {
                    if ((rdbExpense.IsChecked == true && DocCategory.CategoryType != 1) || (rdbIncome.IsChecked == true && DocCategory.CategoryType != 0))
                    {
                        continue;
                    }
                    if (DocCategory.Number > 10000)
                    {
                        TempName = originalName.Substring(0, originalName.Length - 11);
                    }
                }
            }
            return TempName;
        }

        public string AddTransfer(string originalName)
        {
            // Add " (Transfer)" to the end of the string
            string TempName = "";
            TempName = originalName;
            foreach (TransCat DocCategory in MainWindow.TransCategories)
            {
                // Reverses RemoveTransfer. It appends the suffix when a same-named category of the
                // checked type is a transfer category, so the result matches the entries that
                // LoadTransCategoriesToComboBox lists.
                if (DocCategory.Name == originalName)
                {
                    if ((rdbExpense.IsChecked == true && DocCategory.CategoryType != 1) || (rdbIncome.IsChecked == true && DocCategory.CategoryType != 0))
                    {
                        continue;
                    }
                    if (DocCategory.Number > 10000)
                    {
                        TempName = originalName + " (Transfer)";
                    }
                }
            }
            return TempName;
        }

        public string AddTransferToList(string originalName, byte categoryType)
        {
            // Add " (Transfer)" to the end of the string
            string TempName = "";
            TempName = originalName;
            foreach (TransCat DocCategory in MainWindow.TransCategories)
            {
                // Uses the given type instead of the radio buttons, so each list row gets the
                // suffix from its own transaction's IE.
                if (DocCategory.Name == originalName && DocCategory.CategoryType == categoryType && DocCategory.Number > 10000)
                {
                    TempName = originalName + " (Transfer)";
                }
            }
            return TempName;
        }

        private void cboxTransfer_Checked(object sender, RoutedEventArgs e)
        {
            // Transfer Checkbox checked ->
            // Enable Account To combobox
            // Load account To combobox
            cboxAccountsTo.IsEnabled = true;
            LoadAccounts2ToCombobox();
        }

        private void cboxTransfer_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking only disables the target box and keeps its selection. The save adds the
            // mirror transaction only while the box is checked.
            cboxAccountsTo.IsEnabled = false;
        }

        private void tboxAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the amount box saves the current edit, as it does in the name and note
            // boxes.
            if (e.Key == Key.Return)
            {
                btnSaveTransaction_Click(this, null);
            }
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt with the minus key, reported as a system key, shrinks the window to 1/1.1 of its
            // current size: 1100 by 770 becomes 1000 by 700.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }


        private void tboxName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSaveTransaction_Click(this, null);
            }
        }

        private void tboxAmount_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Keys are handled only while the amount control's popup is closed. An arithmetic key
            // opens the popup with the current value as its display text; with no value, the text
            // is empty.
            if (tboxAmount.IsOpen == false)
            {
                if (e.Key == Key.Return)
                {
                    btnSaveTransaction_Click(this, null);
                }
                if (e.Key == Key.Multiply || e.Key == Key.Divide || e.Key == Key.Add || e.Key == Key.Subtract)
                {
                    tboxAmount.IsOpen = true;
                    tboxAmount.DisplayText = tboxAmount.Value.ToString();
                }
            }
        }

        private void tboxNote_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSaveTransaction_Click(this, null);
            }
        }

        private void btnEditCat2_Click(object sender, RoutedEventArgs e)
        {
            btnEditCat_Click(this, null);
        }

        private void cmDuplicateTrans_Click(object sender, RoutedEventArgs e)
        {
            // Each selected transaction is inserted again right after itself, highest position
            // first, so lower positions stay valid. Selecting rows 1 and 3 of A, B, C, D gives A,
            // B, B, C, D, D.
            int selRow = lviewTrans.SelectedIndex;
            if (lviewTrans.SelectedIndex != -1)
            {
                GetSelectedIndices();
                foreach (int i in selectedIndices)
                {
                    foreach (TransConnection tc in TransConn)
                    {
                        if (i == tc.List)
                        {
                            ImportWindowC.TempTransactions.Insert(tc.Trans + 1, ImportWindowC.TempTransactions[tc.Trans]);
                        }
                    }
                }
                // The rebuild gives the copies their own rows and map entries.
                CreateTransactionRows();

                // The selection returns to the old position when the list is long enough,
                // otherwise to the row before it.
                if (lviewTrans.Items.Count > selRow)
                {
                    lviewTrans.SelectedIndex = selRow;
                }
                else
                {
                    lviewTrans.SelectedIndex = selRow - 1;
                }
            }

        }
    }

}
