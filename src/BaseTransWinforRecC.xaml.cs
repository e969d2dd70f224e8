/*
 * Edits the base transaction of a recurring entry held in RecWindowS.BTrans: on load it translates
 * labels, copies the single entry (if there is exactly one) into the form, and builds a sorted
 * list of past transaction names of the checked type for the name box. Picking a name fills price,
 * category, subcategory, account and note from the matching past transaction dated nearest to
 * today, but only into fields whose IsWeak flag is still true; each field's change handler flips
 * its flag. Category, subcategory and type changes narrow the name list, with needNameListUpdate
 * and fromCatMod keeping these refills and autocompletion from re-triggering each other. Transfer
 * categories (Number above 10000) appear with a " (Transfer)" suffix that AddTransfer adds and
 * RemoveTransfer strips. Saving replaces BTrans with one new entry and, when the transfer box is
 * ticked, sets the RecWindowS fields for an opposite entry before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan
{
    public partial class BaseTransWinforRecC : Window
    {

        #region Declarations
        //------------------------------------------------------------------------ Declarations
        public bool createRec;
        /// <summary>
        /// Stays true for the whole of cmbCategory_SelectionChanged, so tboxName_SelectionChanged
        /// skips autocompletion when that handler replaces the name list and its selection.
        /// </summary>
        private bool fromCatMod; // When called from categories modification set to true.
        /// <summary>
        /// Key prefix in MainWindow.winSizes; Window_Closing stores the width under WinName + "W".
        /// </summary>
        public string WinName = "BaseTransWinforRecC"; // For resizing

        #region Dynamic wight decs for prediction
        /// <summary>
        /// Scratch list that each filter clears and refills. It may hold duplicates, because it is
        /// always turned into a SortedSet before use.
        /// </summary>
        List<string> nameList = new List<string>(); // Need for some events
        /// <summary>
        /// IsWeak flags: true means autocompletion may still overwrite the field. Each field's
        /// change handler sets its flag false once the field holds a real value, and back to true
        /// when the field is blank.
        /// </summary>
        private bool IsWeakCat = true; // The value is overwritten when category is choosed manually.
        private bool IsWeakSubCat = true; // The value is overwritten when subCategory is choosed manually.
        private bool IsWeakAccount = true; // The value is overwritten when account is choosed manually.
        private bool IsWeakPrice = true; // The value is overwritten when price is entered manually.
        private bool IsWeakNote = true; // The value is overwritten when note is entered manually.
        /// <summary>
        /// Cleared while autocompletion writes into the category, subcategory and other fields, so
        /// the combo box handlers skip their name-list filtering. Set back to true once filling
        /// ends.
        /// </summary>
        private bool needNameListUpdate = true; // It have to set false if change other items that linked with "Name" item.
        #endregion

        #endregion

        public BaseTransWinforRecC()
        {
            InitializeComponent();
        }

        #region Loading

        /// <summary>
        /// Each label keeps its current text unless MainWindow.Lang has an entry for its key, so a
        /// missing translation falls back to the default. After the labels, the form is filled from
        /// BTrans, the name list is built and the name box gets focus.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string newVal = "";

            if (MainWindow.Lang.TryGetValue("1300", out newVal)) {
                tblockWinTitle.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9901", out newVal)) {
                rdbExpense.Content = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9902", out newVal)) {
                rdbIncome.Content = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9903", out newVal)) {
                tblockCat.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9904", out newVal)) {
                tblockSubcat.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9900", out newVal)) {
                tblockName.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9905", out newVal)) {
                tblockAcc.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9906", out newVal)) {
                tblockPrice.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("9907", out newVal)) {
                tblockNotes.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("0102", out newVal)) {
                tblockOKBtn.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("0104", out newVal)) {
                tblockCancelBtn.Text = newVal;
            }

            if (MainWindow.Lang.TryGetValue("2330", out newVal)) {
                cboxTransfer.Content = newVal + " ";
            }

            LoadTransactionDetails(); // Must be before weght decs.

            // Runs after the details are loaded, so the base entry's name, already in tboxName, is
            // added to the suggestions and selected.
            LoadNameListInitial();
            tboxName.Focus();
        }

        /// <summary>
        /// Builds the suggestions from every past transaction of the checked type, with no category
        /// filter. The SortedSet sorts the names and drops duplicates. The current text is added so
        /// that setting SelectedValue can find it even when no past transaction has that name.
        /// Example: "Rent", "Food", "Rent" with "Gym" typed gives Food, Gym, Rent.
        /// </summary>
        private void LoadNameListInitial()
        {
            string tmpName = tboxName.Text; // Save tboxName
            nameList.Clear();
            foreach (var T in MainWindow.Transactions) {
                // Keeps T only if income is checked and T is income, or expense is checked and T
                // is expense. Every other case reaches continue. The same two-level test is
                // repeated throughout this class.
                if (rdbIncome.IsChecked != true || T.IE != (byte)Transact.IETypes.Income) {
                    if (rdbExpense.IsChecked != true || T.IE != (byte)Transact.IETypes.Expense) {
                        continue; // Part of income/expense filter
                    }
                }

                nameList.Add(T.Name);
            }

            SortedSet<string> BufferNameList = new SortedSet<string>(nameList);
            tboxName.ItemsSource = BufferNameList;

            if (tmpName != "") {
                BufferNameList.Add(tmpName);
            }
            tboxName.ItemsSource = BufferNameList;
            if (tmpName != "") {
                tboxName.SelectedValue = tmpName;
            }
        }

        /// <summary>
        /// With exactly one base entry, its values fill the form. The category list is loaded
        /// before the category is selected, and the subcategory list is loaded for that category
        /// before the subcategory is selected, because SelectedValue only matches items already in
        /// the list. With zero or several entries the form starts blank with price 0.
        /// </summary>
        private void LoadTransactionDetails()
        {
            // If there is one item selected in BTrans => Load it's details
            if (RecWindowS.BTrans.Count == 1) {
                // An IE value that is neither income nor expense leaves the radio buttons as they
                // are.
                switch (RecWindowS.BTrans[0].IE) {
                    case (byte)Transact.IETypes.Income:
                        rdbIncome.IsChecked = true;
                        break;
                    case (byte)Transact.IETypes.Expense:
                        rdbExpense.IsChecked = true;
                        break;
                }

                tboxName.Text = RecWindowS.BTrans[0].Name;

                LoadTransCategoriesToComboBox();
                // Transfer categories are listed with a suffix, so the stored bare name goes
                // through AddTransfer to match the list item.
                cmbCategory.SelectedValue = AddTransfer(RecWindowS.BTrans[0].Category);
                LoadTransSubCategoriesToComboBox(RecWindowS.BTrans[0].Category);
                cmbSubcategory.SelectedValue = RecWindowS.BTrans[0].SubCategory;

                LoadAccountsToCombobox();
                cboxAccounts.SelectedValue = RecWindowS.BTrans[0].Account;

                // The price is written with the current culture, which decimal.TryParse also uses
                // when reading it back on save.
                tboxPrice.Text = RecWindowS.BTrans[0].Price.ToString();
                tboxNote.Text = RecWindowS.BTrans[0].Note;
            } else {
                LoadTransCategoriesToComboBox();
                LoadAccountsToCombobox();
                tboxPrice.Text = "0";
            }

            // Applies the category and subcategory name filter for the values just selected.
            cmbCategory_DataChanged();
        }

        // Load
        //-------------------------

        // Load Transaction Categories To ComboBox
        private void LoadTransCategoriesToComboBox()
        {
            // Index 0 is a blank entry meaning no category; other handlers test SelectedIndex == 0
            // for this case.
            cmbCategory.Items.Clear();
            cmbCategory.Items.Add("");

            foreach (var cat in MainWindow.TransCategories) {
                // Only top-level categories (Parent 0) of the checked type are listed.
                if (cat.Parent == 0) {
                    // Filter income/expense
                    if (rdbExpense.IsChecked != true || cat.CategoryType != (byte)TransCat.CategoryTypes.Expense) {
                        if (rdbIncome.IsChecked != true || cat.CategoryType != (byte)TransCat.CategoryTypes.Income) {
                            continue;
                        }
                    }

                    // Numbers above 10000 mark transfer categories. They get the 11-character
                    // suffix " (Transfer)", which RemoveTransfer and IsTransferCategorySelected
                    // later cut off by length.
                    if (cat.Number <= 10000) // Do not show transfer cat
                    {
                        cmbCategory.Items.Add(cat.Name);
                    } else {
                        cmbCategory.Items.Add(cat.Name + " (Transfer)");
                    }
                }
            }
        }

        // Load Transaction SubCategories To ComboBox with Specifed Parent Category
        private void LoadTransSubCategoriesToComboBox(string Category)
        {
            // Lists the children of any category whose name matches either the selected combo item
            // with its transfer suffix removed or the Category argument; callers pass "" to match
            // only the selection. With nothing selected in cmbCategory, only the blank entry is
            // added.
            cmbSubcategory.Items.Clear();
            cmbSubcategory.Items.Add("");
            cmbSubcategory.IsEnabled = true;

            foreach (var item1 in MainWindow.TransCategories) {
                if (cmbCategory.SelectedItem != null) {
                    if (item1.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString()) || item1.Name == Category) {
                        foreach (var item2 in MainWindow.TransCategories) {
                            // The parent is matched by Number, and children of the other type are
                            // skipped.
                            if (item2.Parent == item1.Number) {
                                // Filter income/expense
                                if (rdbExpense.IsChecked != true || item2.CategoryType != (byte)TransCat.CategoryTypes.Expense) {
                                    if (rdbIncome.IsChecked != true || item2.CategoryType != (byte)TransCat.CategoryTypes.Income) {
                                        continue;
                                    }
                                }

                                cmbSubcategory.Items.Add(item2.Name);
                            }
                        }
                    }
                }
            }
        }

        // Load Accounts To Combobox
        private void LoadAccountsToCombobox()
        {
            // Lists every account after a blank entry at index 0, which
            // cboxAccounts_SelectionChanged treats as no account.
            cboxAccounts.Items.Clear();
            cboxAccounts.Items.Add("");

            foreach (var account in MainWindow.Accounts) {
                cboxAccounts.Items.Add(account.Name);
            }
        }

        #endregion

        #region Filters for Name/Category/Subcategory
        //------------------------------------------------------------------------  Filters for Name/Category/Subcategory

        #region Income/Expense RadioButton CHANGED - OK
        private void rdbExpense_Checked(object sender, RoutedEventArgs e)
        {
            // If IsChecked on loading than there are no "Name" combobox 
            if (cmbCategory != null) {
                // The category list is rebuilt for the new type and the subcategories are cleared,
                // because the old entries may belong to the other type. The name list is then
                // rebuilt as in LoadNameListInitial, keeping the typed name.
                LoadTransCategoriesToComboBox();
                // The selection is cleared before the items, so no stale subcategory of the other
                // type remains selected.
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string tmpName = tboxName.Text; // Save tboxName 
                nameList.Clear();
                foreach (var T in MainWindow.Transactions) {
                    // Filter income/expense
                    if (rdbIncome.IsChecked != true || T.IE != (byte)Transact.IETypes.Income) {
                        if (rdbExpense.IsChecked != true || T.IE != (byte)Transact.IETypes.Expense) {
                            continue;
                        }
                    }

                    nameList.Add(T.Name);
                }

                SortedSet<string> BufferNameList = new SortedSet<string>(nameList);
                tboxName.ItemsSource = BufferNameList;
                if (tmpName != "") {
                    BufferNameList.Add(tmpName);
                }
                tboxName.ItemsSource = BufferNameList;
                if (tmpName != "") {
                    tboxName.SelectedValue = tmpName;
                }
            }
            // These flags are reset even during initialization, so after a type switch
            // autocompletion may fill category and subcategory again.
            IsWeakCat = true; // Also we clear category
            IsWeakSubCat = true;
        }

        private void rdbIncome_Checked(object sender, RoutedEventArgs e)
        {
            // If IsChecked on loading than there are no "Name" combobox 
            if (cmbCategory != null) {
                // Same steps as rdbExpense_Checked. The shared filter reads the radio buttons, so
                // here it yields income names.
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string tmpName = tboxName.Text; // Save tboxName 
                nameList.Clear();
                foreach (var T in MainWindow.Transactions) {
                    // Filter income/expense
                    if (rdbIncome.IsChecked != true || T.IE != (byte)Transact.IETypes.Income) {
                        if (rdbExpense.IsChecked != true || T.IE != (byte)Transact.IETypes.Expense) {
                            continue;
                        }
                    }

                    nameList.Add(T.Name);
                }

                SortedSet<string> BufferNameList = new SortedSet<string>(nameList);
                tboxName.ItemsSource = BufferNameList;
                if (tmpName != "") {
                    BufferNameList.Add(tmpName);
                }
                tboxName.ItemsSource = BufferNameList;
                if (tmpName != "") {
                    tboxName.SelectedValue = tmpName;
                }
            }
            IsWeakCat = true; // Also we clear category
            IsWeakSubCat = true;
        }
        #endregion

        #region cmbCategory Selection CHANGED - Update name/subcategory lists - OK
        /// <summary>
        /// Rebuilds the subcategories for the new category and narrows the names to past
        /// transactions in that category. Choosing the blank entry falls back to all names. The
        /// transfer controls are shown only when createRec is true and the chosen category is a
        /// transfer category that also exists as a transfer category of the other type.
        /// </summary>
        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Must be set before the name list is replaced below, because changing the name box's
            // ItemsSource and SelectedValue can raise tboxName_SelectionChanged.
            fromCatMod = true;

            if (cmbCategory.SelectedIndex > 0 && cmbCategory.SelectedValue != null) {
                IsWeakCat = false; // Mark that user choosed the category manually, not via autocompletion.
            } else {
                IsWeakCat = true;
            }

            IsWeakCat = false; // Mark that user choosed the category manually, not via autocompletion.         

            if (cmbCategory.SelectedIndex != -1) {
                LoadTransSubCategoriesToComboBox(""); // Empty as we need to reset

                // UPDATE ITEMLIST for looking for NAME (if we are not choosing from autocompletitor now)
                if (needNameListUpdate && cmbCategory.SelectedValue != null) {
                    string tmpName = tboxName.Text; // Save tboxName 
                    nameList.Clear();
                    foreach (var T in MainWindow.Transactions) {
                        // If not choosen "All" category than filter by it.
                        if (T.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString())) {
                            // Filter income/expense
                            if (rdbIncome.IsChecked != true || T.IE != (byte)Transact.IETypes.Income) {
                                if (rdbExpense.IsChecked != true || T.IE != (byte)Transact.IETypes.Expense) {
                                    continue;
                                }
                            }

                            nameList.Add(T.Name); // We will use this list at the end
                        }
                    }

                    // The typed name is kept in the narrowed list even when it belongs to another
                    // category, so SelectedValue can still point to it.
                    SortedSet<string> BufferNameList = new SortedSet<string>(nameList);
                    if (tmpName != "") {
                        BufferNameList.Add(tmpName);
                    }
                    tboxName.ItemsSource = BufferNameList;
                    if (tmpName != "") {
                        tboxName.SelectedValue = tmpName;
                    }
                }
            }

            // Category removed
            if (cmbCategory.SelectedIndex == 0) {
                LoadNameListInitial();
            }

            // Cleared before the transfer check, which does not touch the name box.
            fromCatMod = false;

            // Batch Transfer is available
            if (IsTransferCategorySelected() && HaveOppositeTransferCategory() && createRec) {
                cboxTransfer.Visibility = Visibility.Visible;
                cboxAccountsTo.Visibility = Visibility.Visible;
            } else {
                cboxTransfer.Visibility = Visibility.Hidden;
                cboxAccountsTo.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region "Name" Selection CHANGED - OK

        /// <summary>
        /// Narrows the names to past transactions of the checked type that match both the selected
        /// category (suffix removed) and this subcategory.
        /// </summary>
        private void cmbSubcategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsWeakSubCat = false; // We need it first, when we delete cmbCategory

            if (cmbSubcategory.SelectedIndex > 0 && cmbSubcategory.SelectedValue != null) {
                IsWeakSubCat = false; // Mark that user choosed the subcategory manually, not via autocompletion.
            } else {
                IsWeakSubCat = true;
            }

            // UPDATE ITEMLIST (if we are not choosing from autocompletitor now)        
            if (cmbSubcategory.SelectedIndex != -1 && needNameListUpdate && cmbSubcategory.SelectedValue != null) {
                string tmpName = tboxName.Text; // Save tboxName 
                nameList.Clear();

                foreach (var T in MainWindow.Transactions) {
                    // If not choosen "All" category than filter by it.
                    if (T.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString())) {
                        // Filter income/expense
                        if (rdbIncome.IsChecked != true || T.IE != (byte)Transact.IETypes.Income) {
                            if (rdbExpense.IsChecked != true || T.IE != (byte)Transact.IETypes.Expense) {
                                continue;
                            }
                        }

                        // If not choosen "All" subcategory than filter by it.
                        if (T.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString()) {
                            // Compares the subcategory as text with the selected item. Choosing
                            // the blank entry keeps only transactions with an empty subcategory.
                            nameList.Add(T.Name); // We will use this list at the end
                        }
                    }
                }

                SortedSet<string> BufferNameList = new SortedSet<string>(nameList);
                if (tmpName != "") {
                    BufferNameList.Add(tmpName);
                }
                tboxName.ItemsSource = BufferNameList;
                if (tmpName != "") {
                    tboxName.SelectedValue = tmpName;
                }
            }
        }

        // Filter Names Because of Category changed
        private void cmbCategory_DataChanged()
        {
            // UPDATE ITEMLIST (if we are not choosing from autocompletitor now)
            if (cmbCategory.SelectedIndex != -1 && needNameListUpdate && cmbCategory.SelectedValue != null) {
                // Works like the category handler but also applies the current subcategory when
                // one is selected. It does not add the typed name to the new list.
                nameList.Clear();

                foreach (var T in MainWindow.Transactions) {
                    // If not choosen "All" category than filter by it.
                    if (T.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString())) {
                        // Filter income/expense
                        if (rdbIncome.IsChecked != true || T.IE != (byte)Transact.IETypes.Income) {
                            if (rdbExpense.IsChecked != true || T.IE != (byte)Transact.IETypes.Expense) {
                                continue;
                            }
                        }

                        // If not choosen "All" subcategory than filter by it.
                        if (cmbSubcategory.SelectedValue != null) {
                            if (T.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString()) {
                                nameList.Add(T.Name); // We will use this list at the end
                            }
                        } else {
                            nameList.Add(T.Name);
                        }
                    }
                }
                SortedSet<string> BufferNameList = new SortedSet<string>(nameList);
                tboxName.ItemsSource = BufferNameList;
            }

            // A blank category widens the list back to all names of the checked type.
            if (cmbCategory.SelectedIndex == 0) // Category removed
            {
                LoadNameListInitial();
            }
        }
        #endregion

        #endregion

        #region Button Click Events

        /// <summary>
        /// The English defaults are replaced when MainWindow.Lang has entries. Saving needs a
        /// non-blank name and a price that decimal.TryParse accepts under the current culture;
        /// otherwise a warning is shown and the window stays open.
        /// </summary>
        private void btnSaveTransaction_Click(object sender, RoutedEventArgs e)
        {
            // Language    
            // ------------------------------------
            // Language support
            string field1, field2, field3;
            string wrongNumberVal = "Incorrect number in 'Price/Amount' field";
            string enterFields = "Please fill the 'Name' and 'Price/Amount' fields.";
            string warningVal = "Warning";
            field1 = "";
            field2 = "";
            field3 = "";

            if (MainWindow.Lang.TryGetValue("1301", out field1)) {
                wrongNumberVal = field1;
            }

            if (MainWindow.Lang.TryGetValue("1302", out field2)) {
                enterFields = field2;
            }

            if (MainWindow.Lang.TryGetValue("9800", out field3)) {
                warningVal = field3;
            }
            // ------------------------------------
            // ------------------------------------

            if (!string.IsNullOrWhiteSpace(tboxName.Text) && !string.IsNullOrWhiteSpace(tboxPrice.Text)) {
                // Check price is correct
                decimal price;
                // Example: a price of "abc" fails to parse and shows the incorrect-number warning.
                if (decimal.TryParse(tboxPrice.Text, out price)) {
                    string cat = "";
                    string subCat = "";
                    string acc = "";
                    string accTo = "";
                    // Both stay 0 when neither radio button is checked.
                    byte IEType = 0;
                    byte IEType_inv = 0; // Used in balance changes of opposite transaction in Batch Transfer.

                    #region Prepare Data (if null)
                    // Empty strings stand for unselected boxes, and the category is stored without
                    // its transfer suffix.
                    if (cmbCategory.SelectedValue != null) {
                        cat = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                    }
                    if (cmbSubcategory.SelectedValue != null) {
                        subCat = cmbSubcategory.SelectedValue.ToString();
                    }
                    if (cboxAccounts.SelectedValue != null) {
                        acc = cboxAccounts.SelectedValue.ToString();
                    }
                    // accTo is only passed on when the transfer box is ticked, and may be empty if
                    // no destination was chosen.
                    if (cboxAccountsTo.SelectedValue != null) {
                        accTo = cboxAccountsTo.SelectedValue.ToString();
                    }

                    if (rdbExpense.IsChecked == true) {
                        IEType = (byte)Transact.IETypes.Expense;
                        IEType_inv = (byte)Transact.IETypes.Income;
                    }
                    if (rdbIncome.IsChecked == true) {
                        IEType = (byte)Transact.IETypes.Income;
                        IEType_inv = (byte)Transact.IETypes.Expense;
                    }

                    // BTrans is the hand-off to the caller: after save it always holds exactly
                    // this one entry. Fields this window does not show are kept from the base
                    // transaction being edited.
                    Transact old = RecWindowS.BTrans.Count == 1 ? RecWindowS.BTrans[0] : new Transact(0, "", 0, DateTime.Today, "", "", "", "", 0, false, "", "", "", "", "", "");
                    RecWindowS.BTrans.Clear();
                    // The saved entry's date is always today, whatever the base entry held. Payee,
                    // spender, tags and the remind flag come from the base entry, or are empty for
                    // a new one.
                    RecWindowS.BTrans.Add(new Transact(IEType, tboxName.Text, price, DateTime.Today, cat, subCat, acc, tboxNote.Text, 0, old.Remind, old.Payee, old.Spender, old.StrforBool, old.Tag1, old.Tag2, old.Tag3));
                    #endregion

                    // Batch Transfer
                    RecWindowS.needInverse = false;
                    // needInverse is reset before this check, so an earlier save cannot leave it
                    // true. When the box is ticked, the destination account and the opposite type
                    // are handed over for the mirrored entry.
                    if (cboxTransfer.IsChecked == true) {
                        RecWindowS.acc_inv = accTo;
                        RecWindowS.ie_inv = IEType_inv;
                        RecWindowS.needInverse = true;
                    }

                    Close();
                } else // Incorrect format of price
                  {
                    MessageBox.Show(wrongNumberVal, warningVal, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            } else {
                MessageBox.Show(enterFields, warningVal, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region Window Resizing

        /// <summary>
        /// Lets the window be dragged by the mouse. DragMove must be called while the left mouse
        /// button is down.
        /// </summary>
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only the width is stored. Remove comes before Add so that Add does not hit a key already
        /// stored; a maximized or minimized window keeps the old value.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (WindowState == WindowState.Normal) // Save size only if not maximized
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
            }
        }

        #endregion

        #region Autocompletition for Name
        //------------------------------------------------------------------------ Autocompletition for Name
        private void tboxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Autocompletion runs only when the setting is on and no category change is in
            // progress. For the selected name it collects past transactions of the checked type.
            // It then looks for one dated today, yesterday and so on backwards, and failing that
            // tomorrow onwards; the first hit fills every field that is still weak. Example:
            // matches 3 and 10 days old pick the 3-day one.
            if (!fromCatMod) {
                // Only when enabled from the settings
                if (MainWindow.AutocompleteInput) {
                    bool AutocompletionFound = false; // Found for some case
                    TimeSpan calcDiff;
                    // Bounds the backward search, since no match is older than this many days.
                    // Future-dated matches give negative day counts and leave it at 0.
                    int MaxDateDiff = 0; // Largest day distance of a matching transaction.
                    // Inserting at index 0 reverses the order, so among matches on the same date
                    // the one appearing later in MainWindow.Transactions is found first.
                    ObservableCollection<Transact> BufferTransactions = new ObservableCollection<Transact>();
                    BufferTransactions.Clear();
                    bool isNamePresent = false;

                    // The outer loop only finds the selected name among the items. The SortedSet
                    // holds each name once, so the search runs for it at most once.
                    foreach (string item in tboxName.Items) {
                        if (tboxName.SelectedValue == null) {
                            break;
                        }

                        if (item == tboxName.SelectedValue.ToString()) {
                            foreach (var item1 in MainWindow.Transactions) {
                                if (item1.Name == item) {
                                    // Filter income/expense
                                    if (rdbIncome.IsChecked != true || item1.IE != (byte)Transact.IETypes.Income) {
                                        if (rdbExpense.IsChecked != true || item1.IE != (byte)Transact.IETypes.Expense) {
                                            continue;
                                        }
                                    }
                                    BufferTransactions.Insert(0, item1); // Save specified transactions to "BufferTransactions"

                                    // Calculate MAX Day difference. We don't have to search further than max needed day
                                    calcDiff = DateTime.Today - item1.Date;
                                    // Example: matches 2 and 9 days old give MaxDateDiff 9.
                                    if (calcDiff.Days > MaxDateDiff) {
                                        MaxDateDiff = calcDiff.Days;
                                    }
                                }
                            }

                            // Search Backwards
                            for (int i = 0; i < MainWindow.LookingBackDayForPrefilling; i++) {
                                if (i > MaxDateDiff) {
                                    break; // If we search further than needed day => Break.
                                }

                                // If not found then search further in previous day
                                foreach (var item2 in BufferTransactions) {
                                    // Needs exact DateTime equality with midnight of that day, as
                                    // DateTime.Today has no time part.
                                    if (item2.Date == DateTime.Today.AddDays(-1 * (double)i)) {
                                        // Mark that we currently changing transaction name and we don't need to search for autrocompletitions
                                        needNameListUpdate = false;
                                        isNamePresent = true;

                                        // Each field is filled only while its flag is true.
                                        // Writing the price or note raises their change handlers,
                                        // which mark the field as set once it holds a value, so
                                        // the flag is put back to true right after; an autofilled
                                        // value stays replaceable by the next autocompletion.
                                        if (IsWeakPrice) // If not set manually
                                        {
                                            tboxPrice.Value = item2.Price;
                                            IsWeakPrice = true;
                                        }
                                        if (IsWeakCat) // If not set manually
                                        {
                                            // The category handler raised here marks the category
                                            // as set, so both flags are put back to true. The
                                            // subcategory list is loaded from the stored category
                                            // name before the subcategory is selected.
                                            cmbCategory.SelectedValue = AddTransfer(item2.Category);
                                            LoadTransSubCategoriesToComboBox(item2.Category);
                                            IsWeakCat = true; IsWeakSubCat = true;
                                        }
                                        if (IsWeakSubCat) // If not set manually
                                        {
                                            cmbSubcategory.SelectedValue = item2.SubCategory;
                                            IsWeakSubCat = true;
                                        }
                                        if (IsWeakAccount) // If not set manually
                                        {
                                            cboxAccounts.SelectedValue = item2.Account;
                                            IsWeakAccount = true;
                                        }
                                        if (IsWeakNote) // If not set manually
                                        {
                                            tboxNote.Text = item2.Note;
                                            IsWeakNote = true;
                                        }

                                        // This break leaves the per-date loop; the checks after it
                                        // end the day loop and the outer name loop.
                                        AutocompletionFound = true;
                                        needNameListUpdate = true; // Now we can fill lists in loaders.
                                        break;
                                    }
                                }

                                if (AutocompletionFound) {
                                    break;
                                }
                            }

                            // Search Forward (Only if we do not found in backwords cycle)
                            if (!AutocompletionFound) {
                                // If not found then search further in next day
                                for (int i = 1; i < MainWindow.LookingForwardDayForPrefilling; i++) {
                                    foreach (var item2 in BufferTransactions) {
                                        if (item2.Date == DateTime.Today.AddDays(i)) {
                                            // Mark that we currently changing transaction name and we don't need to search for autrocompletitions
                                            needNameListUpdate = false;
                                            isNamePresent = true;

                                            if (IsWeakPrice) // If not set manually
                                            {
                                                tboxPrice.Value = item2.Price;
                                                IsWeakPrice = true;
                                            }
                                            if (IsWeakCat) // If not set manually
                                            {
                                                cmbCategory.SelectedValue = AddTransfer(item2.Category);
                                                LoadTransSubCategoriesToComboBox(item2.Category);
                                                IsWeakCat = true; IsWeakSubCat = true;
                                            }
                                            if (IsWeakSubCat) // If not set manually
                                            {
                                                cmbSubcategory.SelectedValue = item2.SubCategory;
                                                IsWeakSubCat = true;
                                            }
                                            if (IsWeakAccount) // If not set manually
                                            {
                                                cboxAccounts.SelectedValue = item2.Account;
                                                IsWeakAccount = true;
                                            }
                                            if (IsWeakNote) // If not set manually
                                            {
                                                tboxNote.Text = item2.Note;
                                                IsWeakNote = true;
                                            }

                                            AutocompletionFound = true;
                                            needNameListUpdate = true; // Now we can fill lists in loaders.
                                            break;
                                        }
                                    }
                                    if (AutocompletionFound) {
                                        break;
                                    }
                                }
                            }
                        }

                        if (AutocompletionFound) {
                            break;
                        }
                    }

                    // Name not found in database
                    if (!isNamePresent && tboxName.Text != "") // If not set manually and it is different from blank name of category.
                    {
                        needNameListUpdate = false;
                        if (IsWeakCat) {
                            cmbCategory.SelectedIndex = 0;
                            IsWeakCat = true;
                        }
                        if (IsWeakSubCat) {
                            cmbSubcategory.SelectedIndex = 0;
                            IsWeakSubCat = true;
                        }
                        if (IsWeakAccount) {
                            cboxAccounts.SelectedIndex = 0;
                            IsWeakAccount = true;
                        }
                        if (IsWeakPrice) {
                            tboxPrice.Value = null;
                            IsWeakPrice = true;
                        }
                        if (IsWeakNote) {
                            tboxNote.Text = "";
                            IsWeakNote = true;
                        }
                        needNameListUpdate = true; // Now we can fill lists in loaders.
                    }

                    // When the name is empty
                    if (tboxName.Text == "") {
                        LoadNameListInitial();
                    }
                }
            }
        }
        #endregion

        #region Transfer Category Removing and Adding ...(Transfer) to name - OK

        // Add (Transfer) text if this cat is transfer
        public string AddTransfer(string originalName)
        {
            // Returns the name with the " (Transfer)" suffix when a category of the checked type
            // has that name and a Number above 10000; otherwise the name is returned unchanged.
            // Example: "Savings" numbered 10005 as an expense becomes "Savings (Transfer)".
            string newName = "";
            newName = originalName;

            foreach (var cat in MainWindow.TransCategories) {
                if (cat.Name == originalName) {
                    // Filter income/expense
                    if (rdbExpense.IsChecked != true || cat.CategoryType != (byte)TransCat.CategoryTypes.Expense) {
                        if (rdbIncome.IsChecked != true || cat.CategoryType != (byte)TransCat.CategoryTypes.Income) {
                            continue;
                        }
                    }

                    if (cat.Number > 10000) {
                        newName = originalName + " (Transfer)";
                    }
                }
            }

            return newName;
        }

        // Remove (Transfer) text if this cat is transfer
        public string RemoveTransfer(string originalName)
        {
            // Cuts the last 11 characters when what remains names a transfer category of the
            // checked type. Names of 11 characters or fewer are returned unchanged. Example:
            // "Savings (Transfer)", 18 characters, becomes "Savings".
            string newName = "";
            newName = originalName;

            foreach (var cat in MainWindow.TransCategories) {
                // The length test keeps Substring from getting a negative length, which would
                // throw.
                if (originalName.Length > 11 && cat.Name == originalName.Substring(0, originalName.Length - 11)) // -11 removes Transfer string length
                {
                    // Filter income/expense
                    if (rdbExpense.IsChecked != true || cat.CategoryType != (byte)TransCat.CategoryTypes.Expense) {
                        if (rdbIncome.IsChecked != true || cat.CategoryType != (byte)TransCat.CategoryTypes.Income) {
                            continue;
                        }
                    }

                    if (cat.Number > 10000) {
                        newName = originalName.Substring(0, originalName.Length - 11); // -11 removes Transfer string length
                    }
                }
            }

            return newName;
        }

        public bool IsTransferCategorySelected()
        {
            // Uses the same suffix cut as RemoveTransfer, but here a transfer category of either
            // type counts.
            bool IsCatFound = false; // It is set by SUCCESSFUL searching cat

            if (cmbCategory.SelectedItem != null) {
                foreach (var cat in MainWindow.TransCategories) {
                    if (cmbCategory.SelectedItem.ToString().Length > 11 && cat.Name == cmbCategory.SelectedItem.ToString().Substring(0, cmbCategory.SelectedItem.ToString().Length - 11) && cat.Number > 10000) // -11 removes Transfer string length
                    {
                        IsCatFound = true;
                        break;
                    }
                }
            }

            return IsCatFound;
        }

        #region Show OR Hide cboxTransfer
        // If at least one transfer category (opposite cat, income-expense) is used then we show cboxTransfer, otherwise hide it.
        public bool HaveOppositeTransferCategory()
        {
            // Looks for a transfer category with the same bare name but the other type: with
            // expense checked it needs an income one, and with income checked an expense one.
            bool FoundTransferCat = false;

            if (cmbCategory.SelectedItem != null) {
                foreach (var item in MainWindow.TransCategories) {
                    if (item.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString())) {
                        // Filter to get OPPOSITE cat. If Income then need to find Expense cat and vice versa.
                        if (rdbExpense.IsChecked != true || item.CategoryType != (byte)TransCat.CategoryTypes.Income) {
                            if (rdbIncome.IsChecked != true || item.CategoryType != (byte)TransCat.CategoryTypes.Expense) {
                                continue;
                            }
                        }

                        if (item.Number > 10000) {
                            FoundTransferCat = true;
                        }
                    }
                }
            }

            return FoundTransferCat;
        }

        #endregion

        #endregion

        #region Show And Hide Combobox for Transfer Case
        // Load Accounts To Combobox
        private void LoadAccounts2ToCombobox()
        {
            // The destination list leaves out the source account; with no source selected, only
            // the blank entry is added.
            cboxAccountsTo.Items.Clear();
            cboxAccountsTo.Items.Add("");

            foreach (var account in MainWindow.Accounts) {
                if (cboxAccounts.SelectedValue != null) {
                    if (cboxAccounts.SelectedValue.ToString() != account.Name) {
                        cboxAccountsTo.Items.Add(account.Name);
                    }
                }
            }
        }
        #endregion

        #region cboxAccount SelectionChanged - OK
        private void cboxAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The blank entry (index 0) marks the account weak, so autocompletion may fill it.
            IsWeakAccount = false; // We need it first, when we delete cmbCategory
            if (cboxAccounts.SelectedIndex == 0) {
                IsWeakAccount = true;
            } else {
                IsWeakAccount = false;
            }

            // We have to live account from combobox choosed (needed for cmbbox2 filter)
            if (cboxTransfer.IsChecked == true) {
                string accTmp = "";
                if (cboxAccountsTo.SelectedValue != null) {
                    accTmp = cboxAccountsTo.SelectedItem.ToString();
                }
                LoadAccounts2ToCombobox();
                cboxAccountsTo.SelectedValue = accTmp;
            }
        }

        #endregion

        #region Custom IsWeakPrice for amount

        private void tboxPrice_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A null value marks the price weak again. Any other value marks it as set, including
            // one written by autocompletion.
            IsWeakPrice = false;
            if (tboxPrice.Value == null) {
                IsWeakPrice = true;
            } else {
                IsWeakPrice = false;
            }
        }

        #endregion

        #region Custom IsWeakPote for notes

        private void tboxNote_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty note marks it weak again; any text marks it as set.
            IsWeakNote = false;
            if (tboxNote.Text == "") {
                IsWeakNote = true;
            } else {
                IsWeakNote = false;
            }
        }

        #endregion

        #region Custom IsWeakPote for Account - DONE 

        /// <summary>
        /// Enables the destination box and fills it from the current source account.
        /// </summary>
        private void cboxTransfer_Checked(object sender, RoutedEventArgs e)
        {
            cboxAccountsTo.IsEnabled = true;
            LoadAccounts2ToCombobox();

        }

        /// <summary>
        /// Only disables the box; its items and selection remain, and saving uses them only when
        /// the transfer box is ticked.
        /// </summary>
        private void cboxTransfer_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxAccountsTo.IsEnabled = false;
        }

        #endregion

        #region tboxPrice Ctrl+C/V
        private void tboxPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        #region Edit Cat and Acc

        /// <summary>
        /// The current selections are read before the modal editor opens and selected again after
        /// the category list is rebuilt. The subcategory is restored only if the category is still
        /// found. Both are matched by display text, so a transfer category is found again with its
        /// suffix.
        /// </summary>
        private void btnEditCat_Click(object sender, RoutedEventArgs e)
        {
            string cat = "";
            string subcat = "";
            if (cmbCategory.SelectedIndex != -1) {
                cat = cmbCategory.SelectedValue.ToString();
            }
            if (cmbSubcategory.SelectedIndex != -1) {
                subcat = cmbSubcategory.SelectedValue.ToString();
            }


            EditCatC editCatWin = new EditCatC();
            double tmpLog = 0.0;
            // The stored width and height from winSizes are applied when present.
            if (MainWindow.winSizes.TryGetValue(editCatWin.WinName + "W", out tmpLog)) { editCatWin.Width = tmpLog; }
            if (MainWindow.winSizes.TryGetValue(editCatWin.WinName + "H", out tmpLog)) { editCatWin.Height = tmpLog; }

            // To avoid executing cat deleting events.
            editCatWin.EditCatControlIncome.btnDelCat.IsEnabled = false;
            editCatWin.EditCatControlIncome.txtDelSubCat.IsEnabled = false;
            editCatWin.EditCatControlExpense.btnDelCat.IsEnabled = false;
            editCatWin.EditCatControlExpense.txtDelSubCat.IsEnabled = false;
            // Opens the editor on the tab matching the checked type.
            editCatWin.ExpOrIncTab = rdbExpense.IsChecked == true ? (byte)WorkPieces.Rec.ExpOrInc.Expense : (byte)WorkPieces.Rec.ExpOrInc.Income;
            editCatWin.tiEvent.IsEnabled = false;
            editCatWin.Owner = this;
            // ShowDialog blocks, so the reload below runs only after the editor has closed.
            editCatWin.ShowDialog();

            // Restore values
            LoadTransCategoriesToComboBox();
            if (cat != "") {
                cmbCategory.SelectedValue = cat;
                if (cmbCategory.SelectedIndex != -1) {
                    if (subcat != "") {
                        LoadTransSubCategoriesToComboBox(cat);
                        cmbSubcategory.SelectedValue = subcat;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for accounts: remember the selection, edit in a modal window with deletion
        /// disabled, then reload and select again by name.
        /// </summary>
        private void btnEditAcc_Click(object sender, RoutedEventArgs e)
        {
            string acc = "";
            if (cboxAccounts.SelectedIndex != -1) {
                acc = cboxAccounts.SelectedValue.ToString();
            }

            AccountsWinC accountsWin = new AccountsWinC();
            double tmpLog = 0.0;
            if (MainWindow.winSizes.TryGetValue(accountsWin.WinName + "W", out tmpLog)) { accountsWin.Width = tmpLog; }
            if (MainWindow.winSizes.TryGetValue(accountsWin.WinName + "H", out tmpLog)) { accountsWin.Height = tmpLog; }

            // To avoid executing acc deleting events.
            accountsWin.btnDelAcc.IsEnabled = false;
            accountsWin.Owner = this;
            accountsWin.ShowDialog();

            // Restore values
            LoadAccountsToCombobox();
            // Selected again by name. If the account no longer exists under that name, no item
            // matches and the box stays unselected.
            if (acc != "") {
                cboxAccounts.SelectedValue = acc;
            }
        }

        #endregion

      /// <summary>
      /// Alt+minus shrinks the window; with Alt held, the key arrives in SystemKey. Example: 660 by
      /// 440 becomes 600 by 400.
      /// </summary>
      private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.OemMinus) {
                Width = (ActualWidth / 1.1);
                Height = (ActualHeight / 1.1);
            }
        }

       private void tboxName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tboxNote_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

      /// <summary>
      /// When one of the four arithmetic keys is pressed while the price popup is closed, the popup
      /// opens and its display starts from the current value.
      /// </summary>
      private void tboxPrice_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // prevent open dialog on +,-,/,* sign typed, because of text only input
            if (tboxPrice.IsOpen == false) {
                if (e.Key == Key.Multiply || e.Key == Key.Divide || e.Key == Key.Add || e.Key == Key.Subtract) {
                    tboxPrice.IsOpen = true;
                    tboxPrice.DisplayText = tboxPrice.Value.ToString();
                }
            }
        }
        }
}
