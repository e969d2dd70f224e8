/*
 * Runs the window that lists, edits, adds and deletes the accounts held in MainWindow.Accounts.
 * When the window loads, SetLanguageText builds the list's GridView first, and LoadAccountsToList
 * then fills it with one row per account in the same order as MainWindow.Accounts, so a list index
 * is always used directly as an Accounts index. Selecting a row copies that account into the
 * detail fields. btnSave_Click checks the name, and SaveAccount writes the account back, renaming
 * the account in every transaction and recurrence template that used the old name. Deleting an
 * account that has transactions goes through a modal dialog, after which PurgeTranslistbyDelAcc
 * drops those entries or moves them to another account and rebuilds the moved recurrences.
 * SortingAccounts then keeps MainWindow.Accounts ordered by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for AccountsWinC.xaml
    /// </summary>
    public partial class AccountsWinC
    {
        /// <summary>
        /// Prefix of the keys under which this window's size is stored in MainWindow.winSizes,
        /// giving the "W" and "H" entries written in Window_Closing.
        /// </summary>
        public string WinName = "AccountsWinC";
        /// <summary>
        /// Read by PurgeTranslistbyDelAcc after the delete dialog closes. An empty string means the
        /// deleted account's transactions and recurrences are dropped; any other value is the
        /// account name they are moved to. Nothing in this class assigns it, so it keeps whatever
        /// value it was last given.
        /// </summary>
        public static string transferAccount = "";
        /// <summary>
        /// Account names for the autocomplete source of tboxName, refilled from MainWindow.Accounts
        /// by LoadToAutoComp.
        /// </summary>
        private List<string> accList = new List<string>();
        /// <summary>
        /// Set back to 0 by btnDelAcc_Click before each delete. Only the value 1 is tested, both in
        /// PurgeTranslistbyDelAcc and after it returns, and it is what allows the account and its
        /// entries to be removed.
        /// </summary>
        public static byte deleteAccount = 0;
        /// <summary>
        /// True when at least one transaction names the account being deleted, which is the case
        /// that opens the delete dialog.
        /// </summary>
        private bool isDelAccinTransList;

        public AccountsWinC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the setup in a fixed order: the GridView must exist before LoadAccountsToList,
        /// because that method casts lviewAccounts.View to GridView and walks its columns.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the columns and sets the captions; it has to run before the rows are loaded.
            SetLanguageText();
            LoadAccountsToList();
            // Fills the name autocomplete after the list, from the same MainWindow.Accounts
            // collection.
            LoadToAutoComp();

            // Sets both the selected date and the month shown, so the calendar opens on today even
            // before a row is selected.
            dpIDate.SelectedDate = DateTime.Today;
            dpIDate.DisplayDate = DateTime.Today;

            // Only the values 1 and 0 change the first day of the week; any other value leaves the
            // DatePicker's own default in place.
            if (MainWindow.ReservedProgramIntParam2 == 1) dpIDate.FirstDayOfWeek = DayOfWeek.Monday;
            if (MainWindow.ReservedProgramIntParam2 == 0) dpIDate.FirstDayOfWeek = DayOfWeek.Sunday;

            // Selecting the first row raises lviewAccounts_SelectionChanged, which fills and
            // enables the detail fields. With an empty list nothing is selected, so the details
            // stay as they are.
            if (lviewAccounts.Items.Count != 0)
            {
                lviewAccounts.SelectedIndex = 0;
            }
            // Puts keyboard focus on the first focusable element in the window's tab order.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }


        /// <summary>
        /// Every caption starts from an English default and is replaced only when MainWindow.Lang
        /// has an entry for its key, so a missing translation never leaves a blank caption.
        /// </summary>
        private void SetLanguageText()
        {
            var header1 = "Name";
            var header3 = "Initial balance";
            var header4 = "Initial date";
            var header5 = "Notes";
            string lang1;
            string lang3;
            string lang4;
            string lang5;

            // Key "9900" serves both the Name column header here and the Name label further down,
            // so the two always show the same text.
            if (MainWindow.Lang.TryGetValue("9900", out lang1))
            {
                header1 = lang1;
            }

            // The Initial balance header chosen here must equal the text that LoadAccountsToList
            // looks up, because that method finds the column by comparing header strings.
            if (MainWindow.Lang.TryGetValue("0903", out lang3))
            {
                header3 = lang3;
            }

            if (MainWindow.Lang.TryGetValue("0904", out lang4))
            {
                header4 = lang4;
            }

            if (MainWindow.Lang.TryGetValue("9907", out lang5))
            {
                header5 = lang5;
            }


            // AllowsColumnReorder lets the user drag headers. LoadAccountsToList does not depend
            // on column positions, because it finds the balance column by its header.
            var gridView = new GridView { AllowsColumnReorder = true };

            // A Width of Double.NaN makes each column size itself to its content.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Name"),
                Header = header1,
                Width = Double.NaN
            });

            // This column has no DisplayMemberBinding. LoadAccountsToList gives it the
            // "RightAlignTemplate_AccIBal" cell template instead, and a DisplayMemberBinding would
            // take precedence over that template.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = header3,
                Width = Double.NaN
            });

            // Binds to the row's IDate; LoadAccountsToList passes the initial date to the row
            // already converted with ToShortDateString.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("IDate"),
                Header = header4,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = header5,
                Width = Double.NaN
            });

            // The view is replaced on every call, so calling this method again starts over with
            // fresh columns.
            lviewAccounts.View = gridView;


            string lang0261;
            string lang0901;
            string lang0906;
            string lang0907;
            string lang0908;
            string lang9900;
            string lang0903;
            string lang0904;
            string lang9907;
            string lang0909;
            string lang1403;


            // The captions below follow the same rule as the headers: the text set in XAML stays
            // unless the key exists in MainWindow.Lang.
            if (MainWindow.Lang.TryGetValue("0261", out lang0261))
            {
                tblockAccWinTitle.Text = lang0261;
            }

            if (MainWindow.Lang.TryGetValue("0901", out lang0901))
            {
                tblockAccList.Text = lang0901;
            }

            if (MainWindow.Lang.TryGetValue("0906", out lang0906))
            {
                tblockAddNewAccBtn.Text = lang0906;
            }

            if (MainWindow.Lang.TryGetValue("0907", out lang0907))
            {
                tblockDelAccBtn.Text = lang0907;
            }

            if (MainWindow.Lang.TryGetValue("0908", out lang0908))
            {
                tblockAccdetails.Text = lang0908;
            }

            // Key "9900" is also used for the first column header above.
            if (MainWindow.Lang.TryGetValue("9900", out lang9900))
            {
                tblockName.Text = lang9900;
            }

            if (MainWindow.Lang.TryGetValue("0903", out lang0903))
            {
                tblockInitialBal.Text = lang0903;
            }

            if (MainWindow.Lang.TryGetValue("0904", out lang0904))
            {
                tblockInitialDate.Text = lang0904;
            }

            if (MainWindow.Lang.TryGetValue("9907", out lang9907))
            {
                tblockNotes.Text = lang9907;
            }

            if (MainWindow.Lang.TryGetValue("0909", out lang0909))
            {
                tblockSaveAccBtn.Text = lang0909;
            }

            if (MainWindow.Lang.TryGetValue("1403", out lang1403))
            {
                // Caption of the context menu item whose click handler, cmTransList_Click, lists
                // the selected account's transactions.
                cmTransList.Header = lang1403;
            }
        }


        /// <summary>
        /// Rebuilds the autocomplete list from the account names. The SortedSet removes duplicate
        /// names and orders them with the default string comparer, so the suggestions are sorted
        /// whatever the order of MainWindow.Accounts.
        /// </summary>
        private void LoadToAutoComp()
        {
            // Clearing first stops names from earlier calls from piling up.
            accList.Clear();
            foreach (var txt in
                 MainWindow.Accounts)
            {
                accList.Add(txt.Name);
            }
            // A new set is created on each call and assigned to ItemsSource, so the control
            // receives a new source object every time.
            SortedSet<string> sortedAcc = new SortedSet<string>(accList);
            tboxName.ItemsSource = sortedAcc;
        }


        /// <summary>
        /// Refills the list from MainWindow.Accounts one row per account in collection order. That
        /// order is what keeps the list index equal to the Accounts index, which
        /// lviewAccounts_SelectionChanged, SaveAccount and btnDelAcc_Click all rely on.
        /// </summary>
        private void LoadAccountsToList()
        {
            // Looks up the same key and default as SetLanguageText, so it produces the same header
            // text and finds the balance column.
            var headeriBalance = "Initial balance";

            string lang0903;

            if (MainWindow.Lang.TryGetValue("0903", out lang0903))
            {
                headeriBalance = lang0903;
            }

            // Clearing the items sets SelectedIndex to -1, which raises
            // lviewAccounts_SelectionChanged and disables the detail grid. Callers that want a
            // selection set it again afterwards.
            lviewAccounts.Items.Clear();

            // The hard cast assumes SetLanguageText has already run and installed a GridView.
            var gridView = ((GridView)lviewAccounts.View);
            foreach (var col in gridView.Columns)
            {
                // Compares by header text rather than by position, so this still finds the column
                // after the user reorders columns.
                if ((string)col.Header == headeriBalance)
                {
                    col.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_AccIBal");
                }
                else
                {
                    // Changing the width to a fixed value and then back to NaN makes the
                    // auto-sized column measure itself again, so it fits the new rows instead of
                    // keeping its old width. A column that is not NaN is first reset to its
                    // current width.
                    if (Double.IsNaN(col.Width)) col.Width = col.ActualWidth;
                    col.Width = Double.NaN;
                }
            }

            foreach (var transf in
                 MainWindow.Accounts)
            {
                // The balance goes into the row as text already formatted by StringToCurrency, and
                // the date goes in as the current culture's short date string.
                lviewAccounts.Items.Add(new AccountRow<string, string, string, string, string>(transf.Name, transf.Currency, transf.Note, StringToCurrency(transf.IBalance), transf.IDate.ToShortDateString()));
            }

        }

        /// <summary>
        /// Formats an amount with group separators and as many decimals as the first entry of
        /// MainWindow.Currencies requires. Example: with Dec 2, 1234.5 becomes "1,234.50" in a
        /// culture that groups with commas, then a space, then the currency code.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            var str = "";

            var strCurrencyCode = "";

            // Without ShowCurrencyCode the code stays empty, but the space is still added, so the
            // result ends in a trailing space.
            if (MainWindow.ShowCurrencyCode) strCurrencyCode = MainWindow.Currencies[0].Code;
            // Only Dec values 0 to 4 are handled; any other value falls through every case and the
            // method returns an empty string.
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    // Custom numeric formats round to the number of places shown, so 2.5 with Dec
                    // 0 gives "3".
                    str = sum.ToString("#,##0") + @" " + strCurrencyCode;
                    break;
                case 1:
                    str = sum.ToString("#,##0.0") + @" " + strCurrencyCode;
                    break;
                case 2:
                    str = sum.ToString("#,##0.00") + @" " + strCurrencyCode;
                    break;
                case 3:
                    str = sum.ToString("#,##0.000") + @" " + strCurrencyCode;
                    break;
                case 4:
                    str = sum.ToString("#,##0.0000") + @" " + strCurrencyCode;
                    break;
            }

            return str;
        }



        /// <summary>
        /// Prepares the detail fields for a new account. Reloading the list clears the selection,
        /// and btnSave_Click treats SelectedIndex == -1 as "add", so the next save appends an
        /// account instead of overwriting one.
        /// </summary>
        private void btnAddNewAcc_Click(object sender, RoutedEventArgs e)
        {
            // This also disables the detail grid through lviewAccounts_SelectionChanged, which is
            // why it runs before the grid is enabled again.
            LoadAccountsToList();

            gridAccDetails.IsEnabled = true;
            tboxName.Text = "";
            dpIDate.SelectedDate = DateTime.Today;
            dpIDate.DisplayDate = DateTime.Today;
            // Starts the balance at "0", so the required balance field is not empty.
            tboxIBalance.Text = "0";
            tboxNote.Text = "";
        }

        /// <summary>
        /// Checks the fields and the name, saves through SaveAccount, then reloads the list and
        /// selects a row again. Validation failures show a warning and leave the collections
        /// untouched, although SortingAccounts still runs at the end on every path.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The English defaults are replaced only when MainWindow.Lang has the key.
            var lang0910 = "The account name is already exist.";
            var lang9800 = "Warning";
            var lang0911 = "Reserved account name.";
            var lang0912 = "Please fill the 'Name' and 'Initial Balance' fields.";
            string tmp0910;
            string tmp9800;
            string tmp0911;
            string tmp0912;

            if (MainWindow.Lang.TryGetValue("0910", out tmp0910))
            {
                lang0910 = tmp0910;
            }

            if (MainWindow.Lang.TryGetValue("9800", out tmp9800))
            {
                lang9800 = tmp9800;
            }

            if (MainWindow.Lang.TryGetValue("0911", out tmp0911))
            {
                lang0911 = tmp0911;
            }

            if (MainWindow.Lang.TryGetValue("0912", out tmp0912))
            {
                lang0912 = tmp0912;
            }

            // Both fields must hold something other than whitespace; the balance is parsed as a
            // number only later, in SaveAccount.
            if (!string.IsNullOrWhiteSpace(tboxName.Text) && !string.IsNullOrWhiteSpace(tboxIBalance.Text))
            {
                // For a new account, the row count is the index the appended account gets before
                // the accounts are sorted again.
                var tmp = lviewAccounts.Items.Count;
                // 0 means the name is free, 1 means another account already uses it, and 2 means
                // it is reserved.
                byte check1 = 0;

                // With no selection this is an add, so the name must not match any existing
                // account. The comparison is exact and case-sensitive.
                if (lviewAccounts.SelectedIndex == -1)
                {
                    foreach (var forIn in MainWindow.Accounts)
                    {
                        if (forIn.Name == tboxName.Text)
                        {
                            check1 = 1;
                            break;
                        }
                    }
                }
                else
                {
                    // When editing, the selected row is both the row to select again afterwards
                    // and the account excluded from the duplicate check, so keeping the same name
                    // is allowed.
                    tmp = lviewAccounts.SelectedIndex;

                    // Relies on list index i matching MainWindow.Accounts index i.
                    for (var i = 0; i < MainWindow.Accounts.Count; i++)
                    {
                        if (i != lviewAccounts.SelectedIndex)
                        {
                            if (MainWindow.Accounts[i].Name == tboxName.Text)
                            {
                                check1 = 1;
                                break;
                            }
                        }
                    }
                }

                // This check comes after the duplicate check and overrides it, so the reserved
                // name always gives the reserved-name warning rather than the duplicate one.
                if (tboxName.Text == "All account")
                {
                    check1 = 2;
                }

                // Only case 0 writes anything; cases 1 and 2 only warn.
                switch (check1)
                {
                    case 0:
                        SaveAccount();
                        break;
                    case 1:
                        Microsoft.Windows.Controls.MessageBox.Show(
                            lang0910,
                            lang9800,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                    case 2:
                        Microsoft.Windows.Controls.MessageBox.Show(
                            lang0911,
                            lang9800,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }

                // check1 stays 0 even when SaveAccount rejects the balance text, so the list is
                // reloaded in that case too.
                if (check1 == 0)
                {
                    LoadAccountsToList();
                    // The reload has just cleared the selection, so the detail grid is disabled
                    // here; selecting tmp on the next line enables it again through
                    // lviewAccounts_SelectionChanged.
                    if (lviewAccounts.SelectedIndex == -1) gridAccDetails.IsEnabled = false;

                    // Example: adding to a list of 3 rows gives tmp = 3, the position of the
                    // appended account. An index past the last row leaves nothing selected.
                    lviewAccounts.SelectedIndex = tmp;
                }
            }
            else
            {
                // Shown when the name or the balance is blank.
                MessageBox.Show(
                    lang0912,
                    lang9800,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // Sorts MainWindow.Accounts by name. The list shown is the one loaded above and is not
            // reloaded here.
            SortingAccounts();
        }

        /// <summary>
        /// Fills the shared RecTransList.ListTransactions with every transaction whose Account
        /// equals the selected account's name, in the order they appear in MainWindow.Transactions.
        /// The caller has to make sure a row is selected.
        /// </summary>
        private void TransactionsToListing()
        {
            // Clearing first keeps entries from an earlier listing out of this one.
            RecTransList.ListTransactions.Clear();
            foreach (var transf in MainWindow.Transactions)
            {
                if (transf.Account == MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                {
                    RecTransList.ListTransactions.Add(transf);
                }
            }

        }


        /// <summary>
        /// Parses the balance and writes the account into MainWindow.Accounts, replacing the
        /// selected account or appending a new one. A rename is carried over to the transactions
        /// and recurrence templates before the account itself is replaced.
        /// </summary>
        private void SaveAccount()
        {
            var lang0913 = "Incorrect number in 'Initial balance' field";
            var lang9800 = "Warning";
            string tmp0913;
            string tmp9800;

            if (MainWindow.Lang.TryGetValue("0913", out tmp0913))
            {
                lang0913 = tmp0913;
            }

            if (MainWindow.Lang.TryGetValue("9800", out tmp9800))
            {
                lang9800 = tmp9800;
            }


            decimal numvalue;
            // decimal.TryParse uses the current culture, the same culture
            // lviewAccounts_SelectionChanged uses to show the balance, so a displayed value parses
            // back unchanged.
            if (decimal.TryParse(tboxIBalance.Text, out numvalue))
            {
                // A selected row means edit; SelectedIndex is also the account's position in
                // MainWindow.Accounts.
                if (lviewAccounts.SelectedIndex != -1)
                {
                    // The rename has to happen while MainWindow.Accounts still holds the old
                    // account, because each comparison below reads the old name from it.
                    if (tboxName.Text != MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                    {
                        Transact transfer;

                        // Each matching transaction is replaced at the same index by a copy that
                        // differs only in the account name, so the order of the collection does
                        // not change.
                        for (var i = 0; i < MainWindow.Transactions.Count; i++)
                        {
                            if (MainWindow.Transactions[i].Account ==
                                MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                            {
                                transfer = MainWindow.Transactions[i];

                                // Removing at i and then inserting at i leaves Count unchanged, so
                                // the loop index stays valid.
                                MainWindow.Transactions.RemoveAt(i);
                                MainWindow.Transactions.Insert(i, new Transact(transfer.IE, transfer.Name, transfer.Price,
                                    transfer.Date, transfer.Category, transfer.SubCategory, tboxName.Text, transfer.Note,
                                    transfer.RTransNo, transfer.Remind, transfer.Payee, transfer.Spender, transfer.StrforBool, transfer.Tag1, transfer.Tag2, transfer.Tag3));
                                MainWindow.NeedDocumentSave = true;

                            }

                        }

                        Recurrence recur;

                        // Does the same for the template transaction inside each recurrence, so
                        // transactions generated later also carry the new name.
                        for (var i = 0; i < MainWindow.Recurrences.Count; i++)
                        {
                            if (MainWindow.Recurrences[i].BTrans.Account ==
                                MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                            {
                                recur = MainWindow.Recurrences[i];

                                MainWindow.Recurrences.RemoveAt(i);

                                // Every recurrence field is copied unchanged, including No, so
                                // transactions already linked to the recurrence by that number
                                // stay linked.
                                MainWindow.Recurrences.Insert(i, new Recurrence(recur.No, recur.SDate, recur.EDate, recur.AllOccurrences, recur.Occurrences,
                                    recur.RPattern, recur.TPattern, recur.H, recur.K, recur.Szer, recur.C,
                                    recur.P, recur.Szom, recur.V, recur.No2, recur.Day, recur.Month,
                                    new Transact(recur.BTrans.IE, recur.BTrans.Name, recur.BTrans.Price,
                                        recur.BTrans.Date, recur.BTrans.Category, recur.BTrans.SubCategory, tboxName.Text,
                                        recur.BTrans.Note, recur.BTrans.RTransNo, recur.BTrans.Remind, recur.BTrans.Payee, recur.BTrans.Spender,
                                        recur.BTrans.StrforBool, recur.BTrans.Tag1, recur.BTrans.Tag2, recur.BTrans.Tag3)));


                                MainWindow.NeedDocumentSave = true;
                            }
                        }
                    }

                    // Removing before inserting is what lets NextFreeAccountNumber, evaluated in
                    // the argument list below, count the edited account's own number as free
                    // again.
                    MainWindow.Accounts.RemoveAt(lviewAccounts.SelectedIndex);

                    // The number is the lowest free one, converted with Convert.ToByte, which
                    // throws OverflowException for values outside 0 to 255. Currency is stored as
                    // an empty string. Convert.ToDateTime turns a null SelectedDate into
                    // DateTime.MinValue.
                    MainWindow.Accounts.Insert(lviewAccounts.SelectedIndex,
                                                        new Account(Convert.ToByte(NextFreeAccountNumber()), tboxName.Text, "",
                                                                        tboxNote.Text, numvalue, Convert.ToDateTime(dpIDate.SelectedDate)));
                    // Sets MainWindow's save, update and account-change flags.
                    MainWindow.NeedDocumentSave = true;
                    MainWindow.needUpdate = true;
                    MainWindow.IsAccChange = true;
                }
                else
                {
                    // For an add the account is appended; SortingAccounts below then moves it to
                    // its place by name.
                    MainWindow.Accounts.Add(new Account(Convert.ToByte(NextFreeAccountNumber()), tboxName.Text, "",
                        tboxNote.Text, numvalue, Convert.ToDateTime(dpIDate.SelectedDate)));
                    MainWindow.NeedDocumentSave = true;
                    MainWindow.needUpdate = true;
                    MainWindow.IsAccChange = true;
                }
            }
            else
            {
                // Shown when the balance text is not a valid decimal in the current culture;
                // nothing is changed in that case.
                Microsoft.Windows.Controls.MessageBox.Show(
                    lang0913,
                    lang9800,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // Keeps MainWindow.Accounts ordered by name after every add or edit.
            SortingAccounts();
        }


        /// <summary>
        /// Copies the selected account into the detail fields. The row index is used directly as an
        /// index into MainWindow.Accounts, which holds because LoadAccountsToList adds rows in
        /// collection order.
        /// </summary>
        private void lviewAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 after a reload, when the list is empty, or when nothing is
            // picked; in those cases the fields are only disabled and keep their old text.
            if (lviewAccounts.SelectedIndex != -1)
            {
                gridAccDetails.IsEnabled = true;
                tboxName.Text = MainWindow.Accounts[lviewAccounts.SelectedIndex].Name;

                dpIDate.SelectedDate = MainWindow.Accounts[lviewAccounts.SelectedIndex].IDate;

                // Formatted with the current culture, which is the culture SaveAccount parses
                // with.
                tboxIBalance.Text = MainWindow.Accounts[lviewAccounts.SelectedIndex].IBalance.ToString();
                tboxNote.Text = MainWindow.Accounts[lviewAccounts.SelectedIndex].Note;


            }
            else
            {
                // Disabling the grid rather than clearing it is what lets btnAddNewAcc_Click
                // enable it again and fill it itself.
                gridAccDetails.IsEnabled = false;
            }
        }

        /// <summary>
        /// Deletes the selected account. An account with transactions goes through the delete
        /// dialog and is removed only if deleteAccount is 1 afterwards; an account without
        /// transactions is removed at once. The list is then reloaded and a nearby row selected.
        /// </summary>
        private void btnDelAcc_Click(object sender, RoutedEventArgs e)
        {
            // The position is kept so that a row near the deleted one can be selected after the
            // reload.
            int tmpIndex = lviewAccounts.SelectedIndex;
            // Both values are reset so that a previous delete cannot decide this one.
            isDelAccinTransList = false;
            deleteAccount = 0;

            if (lviewAccounts.SelectedIndex != -1)
            {

                // Only transactions are checked; an account named only in recurrence templates
                // counts as unused and skips the dialog.
                foreach (var temp in
                MainWindow.Transactions)
                {
                    if (temp.Account == MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                    {
                        isDelAccinTransList = true;
                        break;
                    }
                }

                // Opens the modal dialog and, when deleteAccount is 1, rewrites the transactions
                // and recurrences.
                if (isDelAccinTransList)
                {
                    PurgeTranslistbyDelAcc();
                    MainWindow.NeedDocumentSave = true;
                }

                // The account itself is removed either when the dialog confirmed the delete or
                // when no transaction used it. SelectedIndex still points at the same account
                // here, because the list has not been reloaded yet.
                if ((deleteAccount == 1) || (!isDelAccinTransList))
                {
                    MainWindow.Accounts.RemoveAt(lviewAccounts.SelectedIndex);
                    MainWindow.NeedDocumentSave = true;
                    MainWindow.needUpdate = true;
                    MainWindow.IsAccChange = true;
                }
            }



            // Reloads the list even when nothing was deleted, which also clears the selection.
            LoadAccountsToList();

            // Example: deleting row 2 of 3 leaves 2 rows; 2 > 2 is false, so row 1, the new last
            // row, is selected. With no selection at the start, tmpIndex is -1 and the selection
            // stays -1.
            if (lviewAccounts.Items.Count > tmpIndex)
            {
                lviewAccounts.SelectedIndex = tmpIndex;

            }
            else
            {
                // Deleting the only row gives 0 > 0 false and tmpIndex - 1 = -1, so nothing is
                // selected.
                lviewAccounts.SelectedIndex = (tmpIndex - 1);
            }
        }

        /// <summary>
        /// Shows the delete dialog for the selected account and, if deleteAccount is 1 when it
        /// closes, rebuilds MainWindow.Transactions and MainWindow.Recurrences without that
        /// account, either dropping its entries or moving them to transferAccount. Moved
        /// recurrences are then regenerated from their templates.
        /// </summary>
        private void PurgeTranslistbyDelAcc()
        {
            var delTransListByAcc = new DelTransListByAccountC();

            double winData = 0;

            // Restores the dialog's saved size from the WinName + "W" and WinName + "H" keys, the
            // same naming that Window_Closing uses for this window.
            if (MainWindow.winSizes.TryGetValue(delTransListByAcc.WinName + "W", out winData))
            {
                delTransListByAcc.Width = winData;
            }

            if (MainWindow.winSizes.TryGetValue(delTransListByAcc.WinName + "H", out winData))
            {
                delTransListByAcc.Height = winData;
            }

            // The dialog receives the account name, not its index.
            delTransListByAcc.delAccount = MainWindow.Accounts[lviewAccounts.SelectedIndex].Name;

            delTransListByAcc.Owner = this;
            // ShowDialog blocks until the dialog closes, so deleteAccount and transferAccount are
            // read only after the user has decided.
            delTransListByAcc.ShowDialog();


            // Any value other than 1 leaves the transactions and recurrences as they were.
            if (deleteAccount == 1)
            {
                //Redo everything
                var TransactionDT = new System.Collections.ObjectModel.ObservableCollection<Transact>();
                TransactionDT.Clear();

                var RecurrenceDT = new System.Collections.ObjectModel.ObservableCollection<Recurrence>();
                RecurrenceDT.Clear();
                // Numbers of the recurrences moved to transferAccount, so that only those are
                // regenerated below.
                var movedRecurrences = new List<int>();

                foreach (var temp in MainWindow.Transactions)
                {
                    // With no transfer account, entries of the deleted account are left out of the
                    // rebuilt collection, which deletes them.
                    if (transferAccount == "")
                    {
                        if (temp.Account != MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                        {
                            TransactionDT.Add(temp);
                        }
                    }
                    else
                    {
                        if (temp.Account != MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                        {
                            TransactionDT.Add(temp);
                        }
                        else
                        {
                            // Moved transactions keep every field but the account, like the moved
                            // recurrence templates below.
                            TransactionDT.Add(new Transact(temp.IE, temp.Name, temp.Price, temp.Date, temp.Category,
                                temp.SubCategory, transferAccount, temp.Note, temp.RTransNo, temp.Remind, temp.Payee, temp.Spender,
                                temp.StrforBool, temp.Tag1, temp.Tag2, temp.Tag3));
                        }
                    }
                }

                // Recurrences are matched by the account of their template transaction, BTrans.
                foreach (var temp in MainWindow.Recurrences)
                {
                    if (transferAccount == "")
                    {
                        if (temp.BTrans.Account != MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                        {
                            RecurrenceDT.Add(temp);
                        }
                    }
                    else
                    {
                        if (temp.BTrans.Account != MainWindow.Accounts[lviewAccounts.SelectedIndex].Name)
                        {
                            RecurrenceDT.Add(temp);
                        }
                        else
                        {
                            // The moved recurrence keeps its number, which is what
                            // AddRecurrenceToTrans looks it up by.
                            movedRecurrences.Add(temp.No);
                            RecurrenceDT.Add(new Recurrence(temp.No, temp.SDate, temp.EDate, temp.AllOccurrences, temp.Occurrences, temp.RPattern, temp.TPattern, temp.H, temp.K, temp.Szer, temp.C, temp.P, temp.Szom, temp.V, temp.No2, temp.Day, temp.Month, new Transact(temp.BTrans.IE, temp.BTrans.Name, temp.BTrans.Price, temp.BTrans.Date, temp.BTrans.Category,
                                temp.BTrans.SubCategory, transferAccount, temp.BTrans.Note, temp.BTrans.RTransNo, temp.BTrans.Remind, temp.BTrans.Payee, temp.BTrans.Spender,
                                        temp.BTrans.StrforBool, temp.BTrans.Tag1, temp.BTrans.Tag2, temp.BTrans.Tag3)));
                        }
                    }


                }

                // Refills the existing collection objects instead of assigning new ones, so
                // anything that holds a reference to MainWindow.Transactions or
                // MainWindow.Recurrences sees the new contents.
                MainWindow.Transactions.Clear();
                foreach (var temp in TransactionDT)
                {
                    MainWindow.Transactions.Add(temp);
                }

                // Recurrences have to be in place before the loop below, because
                // AddRecurrenceToTrans looks each one up in MainWindow.Recurrences.
                MainWindow.Recurrences.Clear();
                foreach (var temp in RecurrenceDT)
                {
                    MainWindow.Recurrences.Add(temp);
                }

                // Regenerates only the recurrences moved to transferAccount. AddRecurrenceToTrans
                // first deletes the transactions carrying that recurrence number, so this does not
                // duplicate them, and the other recurrences keep their individually edited
                // generated entries.
                foreach (var recNo in movedRecurrences)
                {
                    AddRecurrenceToTrans(recNo);
                    MainWindow.NeedDocumentSave = true;
                }
            }
        }


        /// <summary>
        /// Returns the lowest number from 0 to 9999 that no account in MainWindow.Accounts uses, or
        /// -1 when all of them are taken. Example: with numbers 0, 1 and 3 in use it returns 2.
        /// </summary>
        public int NextFreeAccountNumber()
        {
            int numring = -1;
            bool boundff = true;

            // Each candidate is checked against every account, so the cost grows with candidates
            // times accounts.
            for (var i = 0; i < 10000; i++)
            {
                boundff = true;

                foreach (var transaction in MainWindow.Accounts)
                {
                    // Convert.ToInt32 lets the account number be compared with the int candidate
                    // whatever its numeric type.
                    if (Convert.ToInt32(transaction.Number) == i)
                    {
                        boundff = false;
                        break;
                    }
                }

                if (boundff)
                {
                    numring = i;
                    break;
                }
            }

            // Stays -1 only when the loop finds no free number.
            return numring;
        }

        /// <summary>
        /// Removes every transaction whose RTransNo equals Drec, which are the transactions
        /// generated from that recurrence, keeping the order of the rest.
        /// </summary>
        private void DelRecurrenceFromTrans(int Drec)
        {
            var TransactionDT = new System.Collections.ObjectModel.ObservableCollection<Transact>();
            TransactionDT.Clear();

            foreach (var temp in MainWindow.Transactions)
            {
                if (temp.RTransNo != Drec)
                {
                    TransactionDT.Add(temp);
                }
            }

            // The collection is rewritten only when at least one transaction was removed;
            // otherwise it is left untouched.
            if (TransactionDT.Count != MainWindow.Transactions.Count)
            {
                MainWindow.Transactions.Clear();
                foreach (var temp in TransactionDT)
                {
                    MainWindow.Transactions.Add(temp);
                }
            }
        }

        /// <summary>
        /// Regenerates the transactions of the recurrence numbered Arec: it deletes the ones
        /// generated before, then adds new ones from the recurrence's template transaction, using
        /// RPattern 0 for daily, 1 for weekly, 2 for monthly and 3 for yearly steps of Occurrences
        /// units. AllOccurrences == -1 stops at EDate; any other value is a count of transactions.
        /// </summary>
        private void AddRecurrenceToTrans(int Arec)
        {
            int i = -1;
            int id = -1;

            // i counts positions during the scan, so id ends as the index of the first recurrence
            // with number Arec, or stays -1 if none has it.
            foreach (var r in MainWindow.Recurrences)
            {
                i++;

                if (r.No == Arec)
                {
                    id = i;
                    break;
                }
            }

            // An unknown number changes nothing; a known one is always cleared first, so an
            // RPattern outside 0 to 3 leaves it with no generated transactions.
            if (id != -1)
            {
                // Deleting first means regenerating never duplicates transactions, whatever was
                // generated before.
                DelRecurrenceFromTrans(Arec);
                MainWindow.NeedDocumentSave = true;
                var check = false;

                int helpNumber = 0;
                // Every date below is computed from holdDate plus a multiple of the step rather
                // than from the previous date, so rounding in month and year arithmetic does not
                // build up.
                var holdDate = MainWindow.Recurrences[id].SDate;
                var d = holdDate;
                //===repetition every day

                if (MainWindow.Recurrences[id].RPattern == 0)
                {
                    // A do-while always adds the first transaction at SDate, even when SDate is
                    // after EDate or AllOccurrences is below 1.
                    do
                    {

                        // Each generated copy carries the recurrence's No where the template's
                        // RTransNo would go, which is the link DelRecurrenceFromTrans removes them
                        // by.
                        MainWindow.Transactions.Add(
                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                MainWindow.Recurrences[id].BTrans.Name, MainWindow.Recurrences[id].BTrans.Price,
                                d,
                                MainWindow.Recurrences[id].BTrans.Category,
                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                MainWindow.Recurrences[id].BTrans.Account,
                                MainWindow.Recurrences[id].BTrans.Note,
                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender, 
                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));

                        helpNumber++;

                        // Example: a start S with Occurrences 2 gives the dates S, S+2 and S+4.
                        d = holdDate.AddDays(helpNumber * MainWindow.Recurrences[id].Occurrences);

                        // In end-date mode the loop stops once the next date is later than EDate,
                        // so a date equal to EDate is still generated.
                        if (MainWindow.Recurrences[id].AllOccurrences == -1)
                        {
                            if (d > MainWindow.Recurrences[id].EDate)
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            // In count mode helpNumber equals the number of transactions already
                            // added. Example: AllOccurrences 3 adds three transactions and then
                            // stops.
                            if (helpNumber >= MainWindow.Recurrences[id].AllOccurrences)
                            {
                                check = true;
                            }
                        }

                    } while (!check);
                }

                //===End repetition every day
                //===repetition every week
                if (MainWindow.Recurrences[id].RPattern == 1)
                {
                    // dd falls on a Monday, so day1 through day7 hold the names of Monday to
                    // Sunday. Both sides of each comparison below come from DayOfWeek.ToString, so
                    // they match whatever the UI culture.
                    var dd = new DateTime(2011, 12, 12);
                    var day1 = dd.DayOfWeek.ToString();
                    var day2 = dd.AddDays(1).DayOfWeek.ToString();
                    var day3 = dd.AddDays(2).DayOfWeek.ToString();
                    var day4 = dd.AddDays(3).DayOfWeek.ToString();
                    var day5 = dd.AddDays(4).DayOfWeek.ToString();
                    var day6 = dd.AddDays(5).DayOfWeek.ToString();
                    var day7 = dd.AddDays(6).DayOfWeek.ToString();

                    // Counts the transactions added in weekly mode; count mode uses it both as the
                    // cap inside a week and as the stop test.
                    var occ2 = 0;
                    do
                    {
                        // Scans the seven days starting at d, not starting at a fixed weekday, and
                        // adds a transaction on each day whose flag is set. H is tested on day1, K
                        // on day2, Szer on day3, C on day4, P on day5, Szom on day6 and V on day7.
                        for (int tt = 0; tt < 7; tt++)
                        {
                            if (((d.AddDays(tt)).DayOfWeek.ToString() == day1) && MainWindow.Recurrences[id].H)
                            {
                                // In end-date mode each day is checked against EDate on its own,
                                // so a week that runs past EDate still adds its earlier days.
                                if (MainWindow.Recurrences[id].AllOccurrences == -1)
                                {
                                    if (d.AddDays(tt) <= MainWindow.Recurrences[id].EDate)
                                    {
                                        MainWindow.Transactions.Add(
                                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                                MainWindow.Recurrences[id].BTrans.Name,
                                                MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                                MainWindow.Recurrences[id].BTrans.Category,
                                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                                MainWindow.Recurrences[id].BTrans.Account,
                                                MainWindow.Recurrences[id].BTrans.Note,
                                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }


                                }
                                else
                                {
                                    // In count mode the cap is checked before each add, so a week
                                    // stops partway once AllOccurrences transactions exist.
                                    if (occ2 < MainWindow.Recurrences[id].AllOccurrences)
                                    {

                                        MainWindow.Transactions.Add(
                                new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                    MainWindow.Recurrences[id].BTrans.Name,
                                    MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                    MainWindow.Recurrences[id].BTrans.Category,
                                    MainWindow.Recurrences[id].BTrans.SubCategory,
                                    MainWindow.Recurrences[id].BTrans.Account,
                                    MainWindow.Recurrences[id].BTrans.Note,
                                    MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                    MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                    MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                    MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }

                            }

                            if (((d.AddDays(tt)).DayOfWeek.ToString() == day2) && MainWindow.Recurrences[id].K)
                            {
                                if (MainWindow.Recurrences[id].AllOccurrences == -1)
                                {
                                    if (d.AddDays(tt) <= MainWindow.Recurrences[id].EDate)
                                    {
                                        MainWindow.Transactions.Add(
                                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                                MainWindow.Recurrences[id].BTrans.Name,
                                                MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                                MainWindow.Recurrences[id].BTrans.Category,
                                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                                MainWindow.Recurrences[id].BTrans.Account,
                                                MainWindow.Recurrences[id].BTrans.Note,
                                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                                else
                                {
                                    if (occ2 < MainWindow.Recurrences[id].AllOccurrences)
                                    {

                                        MainWindow.Transactions.Add(
                                    new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                        MainWindow.Recurrences[id].BTrans.Name,
                                        MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                        MainWindow.Recurrences[id].BTrans.Category,
                                        MainWindow.Recurrences[id].BTrans.SubCategory,
                                        MainWindow.Recurrences[id].BTrans.Account,
                                        MainWindow.Recurrences[id].BTrans.Note,
                                        MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                        MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }

                            }

                            if (((d.AddDays(tt)).DayOfWeek.ToString() == day3) && MainWindow.Recurrences[id].Szer)
                            {
                                if (MainWindow.Recurrences[id].AllOccurrences == -1)
                                {
                                    if (d.AddDays(tt) <= MainWindow.Recurrences[id].EDate)
                                    {
                                        MainWindow.Transactions.Add(
                                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                                MainWindow.Recurrences[id].BTrans.Name,
                                                MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                                MainWindow.Recurrences[id].BTrans.Category,
                                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                                MainWindow.Recurrences[id].BTrans.Account,
                                                MainWindow.Recurrences[id].BTrans.Note,
                                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                                else
                                {
                                    if (occ2 < MainWindow.Recurrences[id].AllOccurrences)
                                    {

                                        MainWindow.Transactions.Add(
                                    new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                        MainWindow.Recurrences[id].BTrans.Name,
                                        MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                        MainWindow.Recurrences[id].BTrans.Category,
                                        MainWindow.Recurrences[id].BTrans.SubCategory,
                                        MainWindow.Recurrences[id].BTrans.Account,
                                        MainWindow.Recurrences[id].BTrans.Note,
                                        MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                        MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }

                            }

                            if (((d.AddDays(tt)).DayOfWeek.ToString() == day4) && MainWindow.Recurrences[id].C)
                            {
                                if (MainWindow.Recurrences[id].AllOccurrences == -1)
                                {
                                    if (d.AddDays(tt) <= MainWindow.Recurrences[id].EDate)
                                    {
                                        MainWindow.Transactions.Add(
                                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                                MainWindow.Recurrences[id].BTrans.Name,
                                                MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                                MainWindow.Recurrences[id].BTrans.Category,
                                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                                MainWindow.Recurrences[id].BTrans.Account,
                                                MainWindow.Recurrences[id].BTrans.Note,
                                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                                else
                                {
                                    if (occ2 < MainWindow.Recurrences[id].AllOccurrences)
                                    {

                                        MainWindow.Transactions.Add(
                                    new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                        MainWindow.Recurrences[id].BTrans.Name,
                                        MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                        MainWindow.Recurrences[id].BTrans.Category,
                                        MainWindow.Recurrences[id].BTrans.SubCategory,
                                        MainWindow.Recurrences[id].BTrans.Account,
                                        MainWindow.Recurrences[id].BTrans.Note,
                                        MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                        MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }

                            }

                            if (((d.AddDays(tt)).DayOfWeek.ToString() == day5) && MainWindow.Recurrences[id].P)
                            {
                                if (MainWindow.Recurrences[id].AllOccurrences == -1)
                                {
                                    if (d.AddDays(tt) <= MainWindow.Recurrences[id].EDate)
                                    {
                                        MainWindow.Transactions.Add(
                                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                                MainWindow.Recurrences[id].BTrans.Name,
                                                MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                                MainWindow.Recurrences[id].BTrans.Category,
                                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                                MainWindow.Recurrences[id].BTrans.Account,
                                                MainWindow.Recurrences[id].BTrans.Note,
                                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                                else
                                {
                                    if (occ2 < MainWindow.Recurrences[id].AllOccurrences)
                                    {

                                        MainWindow.Transactions.Add(
                                    new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                        MainWindow.Recurrences[id].BTrans.Name,
                                        MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                        MainWindow.Recurrences[id].BTrans.Category,
                                        MainWindow.Recurrences[id].BTrans.SubCategory,
                                        MainWindow.Recurrences[id].BTrans.Account,
                                        MainWindow.Recurrences[id].BTrans.Note,
                                        MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                        MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                            }

                            if ((d.AddDays(tt).DayOfWeek.ToString() == day6) && MainWindow.Recurrences[id].Szom)
                            {
                                if (MainWindow.Recurrences[id].AllOccurrences == -1)
                                {
                                    if (d.AddDays(tt) <= MainWindow.Recurrences[id].EDate)
                                    {
                                        MainWindow.Transactions.Add(
                                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                                MainWindow.Recurrences[id].BTrans.Name,
                                                MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                                MainWindow.Recurrences[id].BTrans.Category,
                                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                                MainWindow.Recurrences[id].BTrans.Account,
                                                MainWindow.Recurrences[id].BTrans.Note,
                                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                                else
                                {
                                    if (occ2 < MainWindow.Recurrences[id].AllOccurrences)
                                    {

                                        MainWindow.Transactions.Add(
                                    new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                        MainWindow.Recurrences[id].BTrans.Name,
                                        MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                        MainWindow.Recurrences[id].BTrans.Category,
                                        MainWindow.Recurrences[id].BTrans.SubCategory,
                                        MainWindow.Recurrences[id].BTrans.Account,
                                        MainWindow.Recurrences[id].BTrans.Note,
                                        MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                        MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                            }

                            if (((d.AddDays(tt).DayOfWeek.ToString() == day7) && MainWindow.Recurrences[id].V))
                            {
                                if (MainWindow.Recurrences[id].AllOccurrences == -1)
                                {
                                    if (d.AddDays(tt) <= MainWindow.Recurrences[id].EDate)
                                    {
                                        MainWindow.Transactions.Add(
                                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                                MainWindow.Recurrences[id].BTrans.Name,
                                                MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                                MainWindow.Recurrences[id].BTrans.Category,
                                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                                MainWindow.Recurrences[id].BTrans.Account,
                                                MainWindow.Recurrences[id].BTrans.Note,
                                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                                else
                                {
                                    if (occ2 < MainWindow.Recurrences[id].AllOccurrences)
                                    {

                                        MainWindow.Transactions.Add(
                                    new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                        MainWindow.Recurrences[id].BTrans.Name,
                                        MainWindow.Recurrences[id].BTrans.Price,
                                                d.AddDays(tt),
                                        MainWindow.Recurrences[id].BTrans.Category,
                                        MainWindow.Recurrences[id].BTrans.SubCategory,
                                        MainWindow.Recurrences[id].BTrans.Account,
                                        MainWindow.Recurrences[id].BTrans.Note,
                                        MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                        MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                                MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                                MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));
                                        occ2++;
                                    }
                                }
                            }

                        }

                        // The block below moves to the next group of seven days and decides
                        // whether to keep going.
                        helpNumber++;

                        // Moves on by 7 × Occurrences days from the start. Example: Occurrences 2
                        // scans days 0–6 from SDate, then days 14–20, skipping the week in
                        // between.
                        d = holdDate.AddDays(7 * helpNumber * MainWindow.Recurrences[id].Occurrences);

                        if (MainWindow.Recurrences[id].AllOccurrences == -1)
                        {
                            if (d > MainWindow.Recurrences[id].EDate)
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            // Stops once occ2 reaches AllOccurrences. Example: starting on day3
                            // with H and Szer set and AllOccurrences 3, the first week adds day3
                            // and day1 (occ2 = 2), and the second week adds day3 (occ2 = 3) and
                            // then stops.
                            if ((occ2 + 1) > MainWindow.Recurrences[id].AllOccurrences)
                            {
                                check = true;
                            }
                        }
                    } while (!check);
                }
                //===End repetition every week
                //===repetition every month
                if (MainWindow.Recurrences[id].RPattern == 2)
                {

                    // Same loop shape as the daily pattern, stepping in months.
                    do
                    {

                        MainWindow.Transactions.Add(
                            new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                MainWindow.Recurrences[id].BTrans.Name, MainWindow.Recurrences[id].BTrans.Price,
                                d,
                                MainWindow.Recurrences[id].BTrans.Category,
                                MainWindow.Recurrences[id].BTrans.SubCategory,
                                MainWindow.Recurrences[id].BTrans.Account,
                                MainWindow.Recurrences[id].BTrans.Note,
                                MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));

                        helpNumber++;

                        // AddMonths clamps to the end of a shorter month but stays anchored to
                        // holdDate. Example: a start on the 31st gives the last day of a 30-day
                        // month next, and the 31st again in the month after that.
                        d = holdDate.AddMonths(helpNumber * MainWindow.Recurrences[id].Occurrences);

                        if (MainWindow.Recurrences[id].AllOccurrences == -1)
                        {
                            if (d > MainWindow.Recurrences[id].EDate)
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            if (helpNumber >= MainWindow.Recurrences[id].AllOccurrences)
                            {
                                check = true;
                            }
                        }

                    } while (!check);
                }
                //===End repetition every month
                //=== Repetition every year
                if (MainWindow.Recurrences[id].RPattern == 3)
                {
                    // Same loop shape as the monthly pattern, stepping in years.
                    do
                    {
                        MainWindow.Transactions.Add(
                                        new Transact(MainWindow.Recurrences[id].BTrans.IE,
                                            MainWindow.Recurrences[id].BTrans.Name,
                                            MainWindow.Recurrences[id].BTrans.Price,
                                            d,
                                            MainWindow.Recurrences[id].BTrans.Category,
                                            MainWindow.Recurrences[id].BTrans.SubCategory,
                                            MainWindow.Recurrences[id].BTrans.Account,
                                            MainWindow.Recurrences[id].BTrans.Note,
                                            MainWindow.Recurrences[id].No, MainWindow.Recurrences[id].BTrans.Remind,
                                        MainWindow.Recurrences[id].BTrans.Payee, MainWindow.Recurrences[id].BTrans.Spender,
                                        MainWindow.Recurrences[id].BTrans.StrforBool, MainWindow.Recurrences[id].BTrans.Tag1,
                                        MainWindow.Recurrences[id].BTrans.Tag2, MainWindow.Recurrences[id].BTrans.Tag3));

                        ++helpNumber;

                        // AddYears moves a start on February 29 to February 28 in years without
                        // that day.
                        d = holdDate.AddYears(helpNumber * MainWindow.Recurrences[id].Occurrences);

                        if (MainWindow.Recurrences[id].AllOccurrences == -1)
                        {
                            if (d > MainWindow.Recurrences[id].EDate)
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            if (helpNumber >= MainWindow.Recurrences[id].AllOccurrences)
                            {
                                check = true;
                            }
                        }

                    } while (!check);
                }
            }
        }


        /// <summary>
        /// Closes the window, which raises Window_Closing and stores the window size.
        /// </summary>
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the primary mouse button to be pressed at the moment of the call,
            // otherwise it throws.
            DragMove();
        }

        /// <summary>
        /// Stores the window size only in the Normal state, so a maximized or minimized size is
        /// never saved as this window's size.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                // Removing the keys first means Add never meets a key that is already present.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        /// <summary>
        /// Keyboard shortcuts for the list: Delete removes the selected account when the list has
        /// rows, and Insert starts a new account.
        /// </summary>
        private void lviewAccounts_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Delete) && (lviewAccounts.Items.Count > 0))
            {
                // The handlers are called with null event args; neither one reads its arguments.
                btnDelAcc_Click(this, null);
            }

            if (e.Key == Key.Insert)
            {
                btnAddNewAcc_Click(this, null);
            }
        }

        /// <summary>
        /// Enter saves, Escape closes the window, and the *, /, + and - keys set IsOpen on the
        /// balance field.
        /// </summary>
        private void tboxIBalance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return saves whether or not IsOpen is set.
            if (e.Key == Key.Return)
            {
                btnSave_Click(this, null);
            }

            // Escape closes the window only while IsOpen is false.
            if (!tboxIBalance.IsOpen)
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            }

            if (!tboxIBalance.IsOpen)
            {
                // These are the numeric keypad operator keys. Opening starts DisplayText from the
                // current Value, so the entry continues from the number already in the field.
                if ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract))
                {
                    tboxIBalance.IsOpen = true;
                    tboxIBalance.DisplayText = tboxIBalance.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Enter in the name field saves the account, the same as the save button.
        /// </summary>
        private void tboxName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSave_Click(this, null);
            }
        }

        /// <summary>
        /// Enter in the notes field saves the account, the same as the save button.
        /// </summary>
        private void tboxNote_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSave_Click(this, null);
            }
        }


        /// <summary>
        /// WPF reports keys pressed with Alt as Key.System and puts the real key in SystemKey, so
        /// this reacts to Alt together with the minus key.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.OemMinus)
            {
                // Shrinks the window by a factor of 1.1 each time. Example: 660 × 440 becomes 600
                // × 400.
                Width = ActualWidth / 1.1;
                Height = ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// Reorders MainWindow.Accounts by name in place. OrderBy is stable, so accounts with the
        /// same name keep their relative order, and names are compared with the default
        /// culture-sensitive string comparer.
        /// </summary>
        private void SortingAccounts()
        {

            // The copy is needed because the LINQ query runs only when enumerated, after
            // MainWindow.Accounts has been cleared; querying the original collection would then
            // return nothing.
            System.Collections.ObjectModel.ObservableCollection<Account> AccountsDT = new System.Collections.ObjectModel.ObservableCollection<Account>();
            AccountsDT.Clear();

            foreach (var temp in MainWindow.Accounts)
            {
                AccountsDT.Add(temp);
            }

            var query = from item in AccountsDT
                        orderby item.Name
                        select item;


            // Refills the same collection object, so every holder of MainWindow.Accounts sees the
            // new order.
            MainWindow.Accounts.Clear();
            foreach (var temp in query)
            {
                MainWindow.Accounts.Add(temp);
            }
        }

        /// <summary>
        /// Shows the selected account's transactions in a modal RecTransList window, filled through
        /// the shared RecTransList.ListTransactions.
        /// </summary>
        private void cmTransList_Click(object sender, RoutedEventArgs e)
        {
            // TransactionsToListing indexes with SelectedIndex, so it runs only with a selected row.
            if (lviewAccounts.SelectedIndex != -1)
            {
                // The list has to be filled before the window is created and shown.
                TransactionsToListing();
                var recTransList = new RecTransList();

                double winData = 0;

                // Restores that window's saved width and height from the same kind of WinName keys
                // this window stores.
                if (MainWindow.winSizes.TryGetValue(recTransList.WinName + "W", out winData))
                {
                    recTransList.Width = winData;
                }

                if (MainWindow.winSizes.TryGetValue(recTransList.WinName + "H", out winData))
                {
                    recTransList.Height = winData;
                }

                // RecTransListWinType is set before ShowDialog, so the window has it when it
                // opens.
                recTransList.RecTransListWinType = 3;
                recTransList.ShowDialog();
            }
        }

        /// <summary>
        /// Double-clicking opens the same listing as the context menu; with no row selected nothing
        /// opens.
        /// </summary>
        private void lviewAccounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            cmTransList_Click(this, null);
        }
    }
}
