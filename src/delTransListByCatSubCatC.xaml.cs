/*
 * Shows the transactions of a category or subcategory that is about to be deleted, and lets the
 * user choose whether to move them to another category and subcategory first. On load,
 * SetLanguageText builds the list's columns with translated headers, LoadTransactionsToList fills
 * the list with the matching transactions, and LoadCategoriesToCboxList offers the target
 * categories. Picking a target fills the subcategory box through the selection handler. The caller
 * sets delCatSubCat, delSubCat, CatorSubcat and CategoryType before the window loads, then reads
 * the outcome from EditCatControlC's static fields deleteCatSubcat, transferCategory and
 * transferSubCategory, which the buttons set before closing.
 */
namespace obbevan {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.DataVisualization.Charting;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Data;
    
    /// <summary>
    /// Interaction logic for DelTransListByCatSubCatC.xaml
    /// </summary>
    public partial class DelTransListByCatSubCatC : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Number of the top-level category chosen in cboxTransfer. The selection handler sets it,
        /// and LoadSubCategoriesToCboxList reads it to find that category's children.
        /// </summary>
        private int parentNumber;
        
        /// <summary>
        /// Selects the mode. A value of 1 means the subcategory delSubCat under the category
        /// delCatSubCat is being deleted, so only its transactions are listed; any other value
        /// lists every transaction of the category.
        /// </summary>
        public byte CatorSubcat;
        
        /// <summary>
        /// Write-only. The value is compared with TransCat.CategoryType and with Transact.IE, where
        /// 0 puts the amount in the income column and 1 in the expense column, so it must be set
        /// before the window loads.
        /// </summary>
        public byte CategoryType {
            set { categoryType = value; }
        }
        
        private byte categoryType;

        /// <summary>
        /// Prefix for the keys under which Window_Closing stores this window's width and height in
        /// MainWindow.winSizes.
        /// </summary>
        public string WinName = "DelTransListByCatSubCatC";

        /// <summary>
        /// Name of the category being deleted, or of the parent category when a subcategory is
        /// deleted; it is matched exactly against transaction and category names.
        /// </summary>
        public string delCatSubCat = "";
        public string delSubCat = "";

        public DelTransListByCatSubCatC() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Order matters here: LoadTransactionsToList casts lviewTransactions.View to the GridView
        /// that SetLanguageText creates and finds columns by their header text, so SetLanguageText
        /// must run first.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e) {
            SetLanguageText();
            LoadTransactionsToList();
            LoadCategoriesToCboxList();
        }
        
        /// <summary>
        /// Each label starts with an English default, which is replaced only when MainWindow.Lang
        /// holds a translation for its key.
        /// </summary>
        private void SetLanguageText() {
            // TextBlock Transaction Type
            string lblTransactionType = "Type";
            string tempString2 = "";
            if (MainWindow.Lang.TryGetValue("9909", out tempString2)) {
                lblTransactionType = tempString2;
            }

            // TextBlock Payee
            string lblPayee = "Name";
            string tempString3 = "";
            if (MainWindow.Lang.TryGetValue("9900", out tempString3)) {
                lblPayee = tempString3;
            }

            // TextBlock Date
            string lblDate = "Date";
            string tempString4 = "";
            if (MainWindow.Lang.TryGetValue("9910", out tempString4)) {
                lblDate = tempString4;
            }

            // TextBlock Category
            string lblCategory = "Category";
            string tempString5 = "";
            if (MainWindow.Lang.TryGetValue("9903", out tempString5)) {
                lblCategory = tempString5;
            }

            // TextBlock Subcategory
            string lblSubcategory = "Subcategory";
            string tempString6 = "";
            if (MainWindow.Lang.TryGetValue("9904", out tempString6)) {
                lblSubcategory = tempString6;
            }

            // TextBlock Income
            string lblIncome = "Income";
            string tempString7 = "";
            if (MainWindow.Lang.TryGetValue("9902", out tempString7)) {
                lblIncome = tempString7;
            }

            // TextBlock Expense
            string lblExpense = "Expense";
            string tempString8 = "";
            if (MainWindow.Lang.TryGetValue("9901", out tempString8)) {
                lblExpense = tempString8;
            }

            // TextBlock Account
            string lblAccount = "Account";
            string tempString9 = "";
            if (MainWindow.Lang.TryGetValue("9905", out tempString9)) {
                lblAccount = tempString9;
            }

            // TextBlock Reminder
            string lblReminder = "Reminder";
            string tempString18 = "";
            if (MainWindow.Lang.TryGetValue("9914", out tempString18)) {
                lblReminder = tempString18;
            }

            // TextBlock Notes
            string lblNotes = "Notes";
            string tempString10 = "";
            if (MainWindow.Lang.TryGetValue("9907", out tempString10)) {
                lblNotes = tempString10;
            }

            #region Set up ListView
            // Columns with Width NaN size themselves to their content. The #, income and expense
            // columns have no DisplayMemberBinding because LoadTransactionsToList gives them cell
            // templates instead. The other columns bind to the same-named properties of the row
            // objects that method adds.
            var set = new GridView();
            set.AllowsColumnReorder = true;

            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("TypeofTrans"),
                Header = lblTransactionType,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Name"),
                Header = lblPayee,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = lblDate,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = lblCategory,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Subcategory"),
                Header = lblSubcategory,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = lblIncome,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = lblExpense,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Account"),
                Header = lblAccount,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Remind"),
                Header = lblReminder,
                Width = Double.NaN
            });
            set.Columns.Add(new GridViewColumn {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = lblNotes,
                Width = Double.NaN
            });
            lviewTransactions.View = set;
            #endregion Set up ListView

            // Window Header
            string tempString14 = "";
            if (MainWindow.Lang.TryGetValue("1500", out tempString14)) {
                this.tblockWinTitle.Text = tempString14;
            }
            
            // Warning
            string tempString16 = "";
            if (MainWindow.Lang.TryGetValue("9800", out tempString16)) {
                this.tblockWarning.Text = tempString16;
            }

            // Warning Text
            string tempString17 = "";
            if (MainWindow.Lang.TryGetValue("1502", out tempString17)) {
                this.tblockWarningText.Text = tempString17;
            }

            // Transaction List
            string tempString22 = "";
            if (MainWindow.Lang.TryGetValue("1403", out tempString22)) {
                this.tblockTransList.Text = tempString22;
            }
            
            // Transfer transactions to
            string tempString23 = "";
            if (MainWindow.Lang.TryGetValue("1404", out tempString23)) {
                this.tblockTransOpt.Text = tempString23;
            }
            
            // to
            string tempString24 = "";
            if (MainWindow.Lang.TryGetValue("1405", out tempString24)) {
                this.tblockTransTo.Text = tempString24;
            }
            
            // Category
            string tempString26 = "";
            if (MainWindow.Lang.TryGetValue("9903", out tempString26)) {
                this.tblockCat.Text = tempString26;
            }

            // Subcategory
            string tempString27 = "";
            if (MainWindow.Lang.TryGetValue("9904", out tempString27)) {
                this.tblockSubcat.Text = tempString27;
            }

            // Delete Category and its transactions
            string tempString28 = "";
            if (MainWindow.Lang.TryGetValue("1506", out tempString28)) {
                this.tblockDelCat.Text = tempString28;
            }

            // Button Delete
            string tempString20 = "";
            if (MainWindow.Lang.TryGetValue("1506", out tempString20)) {
                this.tblockDelCatBtn.Text = tempString20;
            }

            // Button Cancel
            string tempString21 = "";
            if (MainWindow.Lang.TryGetValue("0104", out tempString21)) {
                this.tblockCancelBtn.Text = tempString21;
            }
        }

        /// <summary>
        /// Lists only the transactions of the deleted category (and of the subcategory, in
        /// subcategory mode) whose IE equals categoryType. Rows are numbered from 1 in the order of
        /// MainWindow.Transactions.
        /// </summary>
        private void LoadTransactionsToList() {
            // Income
            string lblIncome = "Income";
            string tempString2 = "";
            if (MainWindow.Lang.TryGetValue("9902", out tempString2)) {
                lblIncome = tempString2;
            }

            // Expense
            string lblExpense = "Expense";
            string tempString3 = "";
            if (MainWindow.Lang.TryGetValue("9901", out tempString3)) {
                lblExpense = tempString3;
            }

            // Reminder
            string lblReminder = "Reminder";
            string tempString4 = "";
            if (MainWindow.Lang.TryGetValue("9914", out tempString4)) {
                lblReminder = tempString4;
            }
            // end of translation

            // Transaction for delete 
            string chosenTransaction = "";

            // Counts only the transactions that pass the filters below, giving each listed row its
            // number.
            int i = 0;
            this.lviewTransactions.Items.Clear();
            // Add Listview Items for each account
            string tempRemind = "";

            // Prepare Listview
            GridView gv = (GridView)lviewTransactions.View;
            // Matching columns get right-aligned templates from resources; every other column is
            // re-measured.
            foreach (GridViewColumn col in gv.Columns) {
                if (col.Header == "#") {
                    col.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (col.Header == lblIncome) {
                    col.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (col.Header == lblExpense) {
                    col.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else {
                    // Assigning ActualWidth and then NaN again makes an auto-sized column size
                    // itself anew to its content. Widths then fit the rows about to be added
                    // rather than keeping the widths of an earlier fill.
                    if (System.Double.IsNaN(col.Width)) {
                        col.Width = col.ActualWidth;
                        col.Width = Double.NaN;
                    }
                    else {
                        col.Width = Double.NaN;
                    }
                }
            }

            // Example: with delCatSubCat "Food", delSubCat "Lunch", CatorSubcat 1 and categoryType
            // 1, an expense under Food/Dinner is skipped. An expense under Food/Lunch becomes row
            // 1, with its amount in PriceExpense.
            foreach (Transact t in MainWindow.Transactions) {
                if (t.Category == delCatSubCat) {
                    if (CatorSubcat != 1 || (CatorSubcat == 1 && t.SubCategory == delSubCat)) {
                        if (t.IE == categoryType) {
                            i++;
                            // A nonzero RTransNo marks a transaction that belongs to a recurring
                            // series.
                            if (t.RTransNo != 0) {
                                chosenTransaction = "Recurring";
                            }
                            else {
                                chosenTransaction = "Single";
                            }
                            if (t.Remind == true)
                                tempRemind = lblReminder;
                            else
                                tempRemind = "-";
                            // Each row object has only one of PriceIncome and PriceExpense, so the
                            // other amount column stays empty for that row. The category name gets
                            // the transfer suffix according to the transaction's own IE.
                            if (t.IE == 0)
                                lviewTransactions.Items.Add(new
                                    {
                                        Number = i,
                                        TypeofTrans = chosenTransaction,
                                        Name = t.Name,
                                        Date = t.Date.ToShortDateString(),
                                        Category = AddTransferToList(t.Category, t.IE),
                                        Subcategory = t.SubCategory,
                                        PriceIncome = StringToCurrency(t.Price),
                                        Account = t.Account,
                                        Remind = tempRemind,
                                        Note = t.Note
                                    });
                            if (t.IE == 1)
                                lviewTransactions.Items.Add(new
                                {
                                    Number = i,
                                    TypeofTrans = chosenTransaction,
                                    Name = t.Name,
                                    Date = t.Date.ToShortDateString(),
                                    Category = AddTransferToList(t.Category, t.IE),
                                    Subcategory = t.SubCategory,
                                    PriceExpense = StringToCurrency(t.Price),
                                    Account = t.Account,
                                    Remind = tempRemind,
                                    Note = t.Note
                                });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats an amount with group separators and the number of decimals given by the first
        /// entry of MainWindow.Currencies, followed by a space and that currency's code when
        /// MainWindow.ShowCurrencyCode is set. For example, Dec 2 with code "EUR" turns 1234.5 into
        /// "1,234.50 EUR" under a culture that groups with commas; without the code, the result
        /// keeps a trailing space. A Dec value outside 0 to 4 yields an empty string.
        /// </summary>
        private string StringToCurrency(decimal sum) {
            string priceWithCurrency = "";
            string curCode = "";
            
            if (MainWindow.ShowCurrencyCode) {
                curCode = MainWindow.Currencies[0].Code;
            }

            switch (MainWindow.Currencies[0].Dec) {
                case 0:
                    priceWithCurrency = sum.ToString("#,##0") + " " + curCode; ;
                    break;
                case 1:
                    priceWithCurrency = sum.ToString("#,##0.0") + " " + curCode; ;
                    break;
                case 2:
                    priceWithCurrency = sum.ToString("#,##0.00") + " " + curCode; ;
                    break;
                case 3:
                    priceWithCurrency = sum.ToString("#,##0.000") + " " + curCode; ;
                    break;
                case 4:
                    priceWithCurrency = sum.ToString("#,##0.0000") + " " + curCode; ;
                    break;
            }

            return priceWithCurrency;
        }

        /// <summary>
        /// Index 0 always holds the no-transfer label, which btnDelete_Click treats as deleting
        /// without moving transactions.
        /// </summary>
        private void LoadCategoriesToCboxList() {
            // get the translation of selection String
            string lblComboboxSelection = "Delete without transfer";
            string tempString2 = "";
            if (MainWindow.Lang.TryGetValue("1408", out tempString2)) {
                lblComboboxSelection = tempString2;
            }

            this.cboxTransfer.Items.Clear();
            this.cboxTransfer.Items.Add(lblComboboxSelection);

            // Targets are the top-level categories (Parent 0) of the same type, other than the
            // deleted one, shown with the transfer suffix where it applies. In subcategory mode
            // the deleted subcategory's own parent is added too, without the suffix, so its
            // transactions can move to a sibling subcategory.
            foreach (TransCat tCategory in MainWindow.TransCategories) {
                if (tCategory.Parent == 0 && tCategory.Name != delCatSubCat && tCategory.CategoryType == categoryType) {
                    this.cboxTransfer.Items.Add(AddTransfer(tCategory.Name));
                }
                if (tCategory.Parent == 0 && tCategory.Name == delCatSubCat && tCategory.CategoryType == categoryType && CatorSubcat == 1) {
                    this.cboxTransfer.Items.Add(tCategory.Name);
                }
            }
            // The box starts with no transfer chosen. cboxTransfer_SelectionChanged handles that
            // choice by emptying and disabling the subcategory box until a real target is picked.
            this.cboxTransfer.SelectedValue = lblComboboxSelection;
        }

        /// <summary>
        /// Fills cboxTransferSub with the children of parentNumber, leaving out the subcategory
        /// being deleted. A child named delSubCat is skipped only when its parent's name equals
        /// delCatSubCat, so a same-named subcategory under another category stays available.
        /// </summary>
        private void LoadSubCategoriesToCboxList() {
            this.cboxTransferSub.Items.Clear();
            bool temp = true;
            string tempParentCategory;
            foreach (TransCat tCategory in MainWindow.TransCategories) {
                if (tCategory.Parent == parentNumber) {
                    if (tCategory.Name == delSubCat) {
                        tempParentCategory = "";
                        foreach (TransCat tpCategory in MainWindow.TransCategories) {
                            if (tCategory.Parent == tpCategory.Number) {
                                tempParentCategory = tpCategory.Name;
                                break;
                            }
                        }
                        if (delCatSubCat == tempParentCategory)
                            temp = false;
                    }
                    if (temp == true)
                        this.cboxTransferSub.Items.Add(tCategory.Name);
                }
                // Resetting the flag after every category confines a skip to that one entry.
                temp = true;
            }
        }

        private void cboxTransfer_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // get the translation of selection String
            string lblComboboxSelection = "Delete without transfer";
            string tempString2 = "";
            if (MainWindow.Lang.TryGetValue("1408", out tempString2)) {
                lblComboboxSelection = tempString2;
            }

            // SelectedIndex is -1 while the box is being cleared, and such changes are ignored.
            if (cboxTransfer.SelectedIndex != -1) {
                if (cboxTransfer.SelectedItem.ToString() != lblComboboxSelection) {
                    this.cboxTransferSub.IsEnabled = true;
                    // The displayed name has its transfer suffix removed before matching. If
                    // several categories match, the last one wins; if none match, parentNumber
                    // keeps its previous value.
                    foreach (TransCat tCategory in MainWindow.TransCategories) {
                        if (tCategory.Name == RemoveTransfer(cboxTransfer.SelectedItem.ToString()) && tCategory.CategoryType == categoryType && tCategory.Parent == 0) {
                            parentNumber = tCategory.Number;
                        }
                    }
                    LoadSubCategoriesToCboxList();
                }
                else {
                    this.cboxTransferSub.Items.Clear();
                    this.cboxTransferSub.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Setting deleteCatSubcat to 1 confirms the deletion to EditCatControlC. An empty
        /// transferCategory means no transfer, since index 0 is the no-transfer label.
        /// transferSubCategory becomes empty when no subcategory is picked, and is left unchanged
        /// when no target category is chosen.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e) {
            EditCatControlC.deleteCatSubcat = 1;
            if (cboxTransfer.SelectedIndex != 0 && cboxTransfer.SelectedIndex != -1) {
                EditCatControlC.transferCategory = RemoveTransfer(cboxTransfer.SelectedValue.ToString());
                if (cboxTransferSub.SelectedIndex != -1) {
                    EditCatControlC.transferSubCategory = cboxTransferSub.SelectedValue.ToString();
                }
                else {
                    EditCatControlC.transferSubCategory = "";
                }
            }
            else {
                EditCatControlC.transferCategory = "";
            }

            this.Close();
        }
        
        /// <summary>
        /// A value of 0 tells EditCatControlC the deletion was cancelled; the window's own close
        /// button below reports the same.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            EditCatControlC.deleteCatSubcat = 0;
            this.Close();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e) {
            EditCatControlC.deleteCatSubcat = 0;
            Close();
        }

        /// <summary>
        /// Lets the window be dragged by the element this handler is attached to.
        /// </summary>
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // save window postion and size only if it is in normal state
            if (WindowState == WindowState.Normal) {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");

                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            } 
        }
        
        // this function adds "Transfer" word at the end of category in the ComboBox if it is Transfer
        public string AddTransfer(string originalName) {
            // Categories numbered above 10000 are the ones treated as transfer categories here.
            // The suffix is added when one of them has this name and categoryType, so "Savings"
            // becomes "Savings (Transfer)".
            string tempName = "";
            tempName = originalName;
            foreach (TransCat t in MainWindow.TransCategories) {
                if (t.Name == originalName && t.CategoryType == categoryType && t.Number > 10000) {
                    tempName = originalName + " (Transfer)";
                }
            }
            return tempName;
        }

        // this function removes "Transfer" string in combobox to get an original category name in TransCategories list
        public string RemoveTransfer(string originalName) {
            string tempName = "";
            tempName = originalName;
            foreach (TransCat t in MainWindow.TransCategories) {
                // 11 is the length of " (Transfer)", so this must stay in step with AddTransfer.
                // For "Savings (Transfer)" (18 characters), the first 7 characters, "Savings", are
                // returned if a transfer category of that name and type exists. Otherwise, and for
                // names of 11 characters or fewer, the input comes back unchanged.
                if (originalName.Length > 11 && t.Name == originalName.Substring(0, originalName.Length - 11) && t.CategoryType == categoryType && t.Number > 10000) {
                    tempName = originalName.Substring(0, originalName.Length - 11);
                }
            }
            return tempName;
        }

        // this function adds "Transfer" word at the end of category in the ListView if it is Transfer
        public string AddTransferToList(string originalName, byte categoryType) {
            // The parameter categoryType hides the field of the same name, so list rows are
            // checked against the transaction's own IE rather than the window's type.
            string tempName = "";
            tempName = originalName;
            foreach (TransCat t in MainWindow.TransCategories) {
                if (t.Name == originalName && t.CategoryType == categoryType && t.Number > 10000)
                {
                    tempName = originalName + " (Transfer)";
                }
            }
            return tempName;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey carries the key while Alt is held, so Alt+minus shrinks the window by a
            // factor of 1.1; for example, 550 by 440 becomes 500 by 400.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
