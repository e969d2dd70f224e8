/*
 * Shows the transactions behind one row of a statistics view, as a sortable list. The caller fills
 * the public filter strings and RowIndex before the window loads. On Loaded the window builds
 * localized columns, picks a filter from the selected Statistics2.Adatlista1 row's Type, fills the
 * list with numbered rows in date order, and sets the title. Clicking a header sorts the rows in
 * place: Sort maps the header text back to a column and a row property. The window reads static
 * state on MainWindow (Lang, Transactions, AccountStat, Currencies, TransCategories) and writes
 * its size into MainWindow.winSizes when it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using System.Timers;
using System.Data;
using Microsoft.Win32;
using System.Windows.Threading;

namespace obbevan
{
    public partial class Statistics2InfoC : Window
    {
        /// <summary>
        /// Category to match, compared exactly against Transact.Category for Types 3, 4, 5, 8, 9
        /// and 10. It is also shown in the title.
        /// </summary>
        public string tblockCat = "";

        /// <summary>
        /// Subcategory to match exactly for Types 4 and 8. Types 5 and 10 ignore this value and
        /// require an empty subcategory instead.
        /// </summary>
        public string tblockSubcat = "";

        /// <summary>
        /// Transaction name to match exactly for Types 8, 9, 10 and 11. It is also shown in the
        /// title.
        /// </summary>
        public string tblockName = "";

        /// <summary>
        /// Start of the date range, inclusive, used by every Type. It is parsed with
        /// Convert.ToDateTime in the current culture on every comparison, so it must hold a
        /// parseable date before loading, or Window_Loaded throws a FormatException.
        /// </summary>
        public string tblockBegin = "";

        /// <summary>
        /// End of the date range, inclusive, parsed the same way as tblockBegin on every
        /// comparison.
        /// </summary>
        public string tblockEnd = "";

        /// <summary>
        /// Prefix of the two keys under which Window_Closing stores this window's width and height
        /// in MainWindow.winSizes.
        /// </summary>
        public string WinName = "Statistics2InfoC";
        /// <summary>
        /// Header of the last sort. A second click on the same header reverses the direction, and a
        /// click on a different header clears this header's arrow.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        /// <summary>
        /// Direction of the last sort, read only when the same header is clicked again.
        /// </summary>
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;
        private int rowIndex = 0;

        /// <summary>
        /// Index into Statistics2.Adatlista1 of the statistics row whose Type and IE choose the
        /// filter. Window_Loaded reads it, so it must be set to a valid index before the window
        /// loads.
        /// </summary>
        public int RowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                if (rowIndex != value)
                    rowIndex = value;
            }
        }
        /// <summary>
        /// Only builds the XAML content. The list is filled in Window_Loaded, so fields set between
        /// construction and showing still take effect.
        /// </summary>
        public Statistics2InfoC()
        {
            this.InitializeComponent();
            
        }
        /// <summary>
        /// Closing through this button or btnClose still raises Window_Closing, so the size is
        /// saved either way.
        /// </summary>
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left mouse button is held down while it runs.
            this.DragMove();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Builds the column layout, then fills the list. The columns are localized first because
        /// the template loop and Sort both find columns by their header text.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // English fallbacks, kept whenever MainWindow.Lang has no entry for the key.
            // TryGetValue assigns to the variable only on success.
            String Date = "Date";
            String Type = "Type";
            String Name = "Name";
            String Category = "Category";
            String Subcategory = "Subcategory";
            String Income = "Income";
            String Expense = "Expense";
            String Account = "Account";
            String Reminder = "Reminder";
            String Notes = "Notes";
            String NameR = "Name";
            String tmp = "";
            if (MainWindow.Lang.TryGetValue("9910", out tmp)) Date = tmp;
            if (MainWindow.Lang.TryGetValue("9909", out tmp)) Type = tmp;
            // Name and NameR read the same key, as do Income with Salary and Expense with Expense1
            // further down. Each pair therefore always holds equal text, which is what lets the
            // template loop recognize the Income and Expense headers.
            if (MainWindow.Lang.TryGetValue("9900", out tmp)) Name = tmp;
            if (MainWindow.Lang.TryGetValue("9903", out tmp)) Category = tmp;
            if (MainWindow.Lang.TryGetValue("9904", out tmp)) Subcategory = tmp;
            if (MainWindow.Lang.TryGetValue("9902", out tmp)) Income = tmp;
            if (MainWindow.Lang.TryGetValue("9901", out tmp)) Expense = tmp;
            if (MainWindow.Lang.TryGetValue("9905", out tmp)) Account = tmp;
            if (MainWindow.Lang.TryGetValue("9914", out tmp)) Reminder = tmp;
            if (MainWindow.Lang.TryGetValue("9907", out tmp)) Notes = tmp;
            if (MainWindow.Lang.TryGetValue("9900", out tmp)) NameR = tmp;
            // Width NaN makes every column size to its content. The user may drag columns into a
            // new order; Sort does not depend on that order because it finds columns by header.
            GridView gridView = new GridView();
            gridView.AllowsColumnReorder = true;
            // The "#" column has no binding. Its cells come from the template the loop below
            // assigns.
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = "#", Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Date"), Header = Date, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("TypeofTrans"), Header = Type, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Name"), Header = Name, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Category"), Header = Category, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Subcategory"), Header = Subcategory, Width = double.NaN });
            // Income and Expense have no binding either; their cells come from the Income and
            // Expense templates assigned below.
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = Income, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = Expense, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Account"), Header = Account, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Remind"), Header = Reminder, Width = double.NaN });
            gridView.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Note"), Header = Notes, Width = double.NaN });
            lstvTrans.View = gridView;

            if (MainWindow.Lang.TryGetValue("0434", out tmp))
                WinTitle.Text = tmp;
            if (MainWindow.Lang.TryGetValue("0102", out tmp))
                tblockOKBtn.Text = tmp;

            // Deferred and ordered by ascending Date. Each filter branch enumerates it once.
            // OrderBy is stable, so transactions on the same date keep their order in
            // MainWindow.Transactions.
            IEnumerable<Transact> Query = MainWindow.Transactions.OrderBy(Transact => Transact.Date);
            // Rows go straight into Items rather than through ItemsSource, which is what lets Sort
            // clear and re-add them.
            lstvTrans.Items.Clear();
            String Salary = "Income";
            String Expense1 = "Expense";
            String Transaction = "Transactions";
            String Reminder1 = "Reminder";
            tmp = "";
            // The same keys as the column headers, so these strings compare equal to those headers
            // in the loop below.
            if (MainWindow.Lang.TryGetValue("9902", out tmp)) Salary = tmp;
            if (MainWindow.Lang.TryGetValue("9901", out tmp)) Expense1 = tmp;
            if (MainWindow.Lang.TryGetValue("0434", out tmp)) Transaction = tmp;
            if (MainWindow.Lang.TryGetValue("9914", out tmp)) Reminder1 = tmp;
            GridView view = (GridView)lstvTrans.View;
            // Gives the number, Income and Expense columns their right-aligned templates by
            // matching the header text. Every other column is re-measured.
            foreach (GridViewColumn gvc in view.Columns)
            {
                if (((string)gvc.Header) == "#")
                {
                    gvc.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (((string)gvc.Header) == Salary)
                {
                    gvc.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (((string)gvc.Header) == Expense1)
                {
                    gvc.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else
                {
                    // Assigning a fixed width and then NaN again forces the auto-sized column to
                    // measure its content once more.
                    if (double.IsNaN(gvc.Width))
                        gvc.Width = gvc.ActualWidth;
                    gvc.Width = double.NaN;
                }
            }

            // c numbers the shown rows; it starts at 0 and is raised before each row is added, so
            // the first row shows 1. x and Remind hold the per-row Type and Reminder texts.
            var c = 0;
            var x = "";
            var Remind = "";
            // Type 4 keeps transactions with the given category and subcategory, within the date
            // range, whose IE equals the selected statistics row's IE.
            if (Statistics2.Adatlista1[rowIndex].Type == 4)//income-expense-category-subcategory-date
            {
                foreach (var Transact in Query)
                {
                    // Both bounds are inclusive.
                    if (Transact.Category == tblockCat && Transact.SubCategory == tblockSubcat && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        // The literal "All account" in MainWindow.AccountStat turns the account
                        // filter off. Any other value must equal Transact.Account exactly.
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            // A non-zero RTransNo marks the row "Recurring". These labels are not
                            // looked up in MainWindow.Lang.
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            // Shows the localized Reminder text for flagged transactions and "-"
                            // for the rest.
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            // IE 0 becomes a Statistics2Line and IE 1 a Statistics2ExpenseLine.
                            // The IE is also passed to AddTransferToList as the category type, and
                            // the price is formatted by StringToCurrency.
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 8)//income-expense-category-subcategory-name-date
            {
                // Type 8 is Type 4 with the name matched as well.
                foreach (var Transact in Query)
                {
                    if (Transact.Category == tblockCat && Transact.SubCategory == tblockSubcat && Transact.Name == tblockName && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 10)//income-expense-category-name-date
            {
                // Type 10 matches the category and the name, and accepts only transactions without
                // a subcategory.
                foreach (var Transact in Query)
                {
                    if (Transact.Category == tblockCat && Transact.SubCategory == "" && Transact.Name == tblockName && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 9)//income-expense-category-name-date
            {
                // Type 9 matches the category and the name with any subcategory, so it also
                // includes the rows Type 10 would show.
                foreach (var Transact in Query)
                {
                    if (Transact.Category == tblockCat && Transact.Name == tblockName && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 11)//income-expense-name-date
            {
                // Type 11 matches the name among transactions that have neither a category nor a
                // subcategory.
                foreach (var Transact in Query)
                {
                    if (Transact.Category == "" && Transact.SubCategory == "" && Transact.Name == tblockName && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }

            else if (Statistics2.Adatlista1[rowIndex].Type == 3)//income-expense-category-date
            {
                // Type 3 matches the category with any subcategory.
                foreach (var Transact in Query)
                {
                    if (Transact.Category == tblockCat && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 5)//income-expense-category-date
            {
                // Type 5 matches the category but accepts only transactions without a subcategory.
                foreach (var Transact in Query)
                {
                    if (Transact.Category == tblockCat && Transact.SubCategory == "" && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 6)//income-expense-date
            {
                // Type 6 shows only uncategorized transactions, that is, an empty category and an
                // empty subcategory.
                foreach (var Transact in Query)
                {
                    if (Transact.Category == "" && Transact.SubCategory == "" && Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == Statistics2.Adatlista1[rowIndex].IE)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 0)//income-date
            {
                // Type 0 shows every income transaction in the range. Its IE is fixed at 0 rather
                // than read from the statistics row.
                foreach (var Transact in Query)
                {
                    if (Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == 0)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 1)//expense-date
            {
                // Type 1 shows every expense transaction in the range, with IE fixed at 1.
                foreach (var Transact in Query)
                {
                    if (Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd) && Transact.IE == 1)
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            else if (Statistics2.Adatlista1[rowIndex].Type == 2)//date
            {
                // Type 2 shows income and expense together, with no IE test. For any Type not
                // handled here the list stays empty.
                foreach (var Transact in Query)
                {
                    if (Transact.Date >= Convert.ToDateTime(tblockBegin) &&
                        Transact.Date <= Convert.ToDateTime(tblockEnd))
                    {
                        if (Transact.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account")
                        {
                            c++;
                            if (Transact.RTransNo != 0)
                                x = "Recurring";
                            else
                                x = "Single";
                            if (Transact.Remind)
                                Remind = Reminder1;
                            else
                                Remind = "-";
                            if (Transact.IE == 0)
                                lstvTrans.Items.Add(new Statistics2Line<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                            if (Transact.IE == 1)
                                lstvTrans.Items.Add(new Statistics2ExpenseLine<int, String, String, String, String, String, String, String, String, String>(c, Transact.Date.ToShortDateString(), x, Transact.Name, AddTransferToList(Transact.Category, Transact.IE), Transact.SubCategory, StringToCurrency(Transact.Price), Transact.Account, Remind, Transact.Note));
                        }
                    }
                }
            }
            // Replaces the earlier title with the range and the three filter values, each labelled
            // with its localized column text.
            WinTitle.Text = Transaction + ": " + tblockBegin + " - " + tblockEnd + "       " + Category + ": " + tblockCat + "       " + Subcategory + ": " + tblockSubcat + "       " + NameR + ": " + tblockName;
            // Gives the list keyboard focus so arrow keys work immediately.
            lstvTrans.Focus();
        }
        /// <summary>
        /// Formats an amount with group separators and the number of decimal places set by the
        /// first currency's Dec. The separators come from the current culture. For example, with
        /// comma grouping and a point decimal, 1234.56 with Dec 1 gives "1,234.6 " followed by the
        /// code when ShowCurrencyCode is on.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            String StartValue = "";
            String per = "";
            // When the code is hidden, per stays empty and the result still ends in a space. Sort
            // relies on that space to cut the number off with Split.
            if (MainWindow.ShowCurrencyCode)
                per = MainWindow.Currencies[0].Code;
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    StartValue = sum.ToString("#,##0") + " " + per;
                    break;
                case 1:
                    StartValue = sum.ToString("#,##0.0") + " " + per;
                    break;
                case 2:
                    StartValue = sum.ToString("#,##0.00") + " " + per;
                    break;
                case 3:
                    StartValue = sum.ToString("#,##0.000") + " " + per;
                    break;
                case 4:
                    StartValue = sum.ToString("#,##0.0000") + " " + per;
                    break;
            }
            // A Dec outside 0 to 4 matches no case and returns an empty string.
            return StartValue;
        }
        /// <summary>
        /// Returns the category name with " (Transfer)" appended when MainWindow.TransCategories
        /// holds a category with that name, the same category type and a Number above 10000.
        /// Otherwise the name is returned unchanged.
        /// </summary>
        public String AddTransferToList(String originalName, Byte categoryType)
        {
            String add = "";
            add = originalName;
            foreach (var category in MainWindow.TransCategories)
            {
                if (category.Name == originalName && category.CategoryType == categoryType && category.Number > 10000)
                {
                    // The suffix is rebuilt from originalName each time, so several matching
                    // categories still add it only once.
                    add = originalName + " (Transfer)";
                }
            }
            return add;
        }

        /// <summary>
        /// Saves the size so the window can reopen at it. Only a Normal window is saved; maximized
        /// or minimized sizes leave the earlier entries in place.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                // Removing first means Add never meets an existing key, so each key holds one
                // size.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");

                MainWindow.winSizes.Add(WinName + "W", ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", ActualHeight);
            }
        }

        private void lstvTrans_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Picks the sort direction for the clicked header, sorts, and moves the arrow to that
        /// header.
        /// </summary>
        private void GridViewColumnHeaderClickedHandler(object sender,
                                                        RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked =
                  e.OriginalSource as GridViewColumnHeader;
            ListSortDirection direction;

            if (headerClicked != null)
            {
                // The padding header fills the space right of the last column and has no column to
                // sort.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    // A new header always starts ascending. Clicking the same header again flips
                    // the direction.
                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (_lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    // The header text serves as the sort key, and Sort maps it back to its column.
                    var columnBinding = headerClicked.Column.Header as string;
                    // Sort is skipped only when the header text is exactly "Expense". The arrow
                    // and saved state still update in that case.
                    if (columnBinding != "Expense")
                        Sort(columnBinding, direction);

                    if (direction == ListSortDirection.Ascending)
                    {
                        // Looked up in the window's own Resources. A missing key gives null, so no
                        // arrow template is set.
                        headerClicked.Column.HeaderTemplate =
                        Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate =
                        Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    }

                    // Remove arrow from previously sorted header 
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        // Clears the arrow from the previously sorted column so only one header
                        // shows a direction.
                        _lastHeaderClicked.Column.HeaderTemplate = null;
                    }

                    // Stored after sorting so the next click can decide between toggling and
                    // starting over.
                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        /// <summary>
        /// sortBy is the shown header text, so the rows are sorted on the property its column
        /// shows: the column's binding, or for the template columns No, Income and Expense. Dates
        /// and amounts are compared as the values they show, rows without the property come first.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // First finds the column by its header text. When two columns share a text, the
            // leftmost match wins.
            GridViewColumn column = ((GridView)lstvTrans.View).Columns.First(gvc => (string)gvc.Header == sortBy);
            // Example: clicking "#" finds a column with no binding and the number template, so the
            // property is "No". The Date column's binding path gives "Date".
            string property = column.DisplayMemberBinding != null ? ((Binding)column.DisplayMemberBinding).Path.Path
                : column.CellTemplate == FindResource("RightAlignTemplate_DelAccNo") ? "No"
                : column.CellTemplate == FindResource("RightAlignTemplate_DelAccPriceI") ? "Income" : "Expense";
            // The key is computed per row by reflection, because income and expense rows are of
            // different types.
            Func<object, object> key = row =>
            {
                System.Reflection.PropertyInfo info = row.GetType().GetProperty(property);
                object value = info == null ? null : info.GetValue(row, null);
                DateTime date;
                decimal amount;
                // Short dates are written and parsed in the current culture, so they compare as
                // dates. As text, a date starting with 10 would sort before one starting with 9.
                if (property == "Date" && DateTime.TryParse((string)value, out date)) return date;
                // "1,234.50 EUR" is cut at the first space to "1,234.50", which parses to 1234.50.
                // Compared as text, "10.00" would sort before "9.00".
                if ((property == "Income" || property == "Expense") && value != null && decimal.TryParse(((string)value).Split(' ')[0], out amount)) return amount;
                return value;
            };
            // Copied before Items is cleared, because the sort runs on this copy.
            List<object> rows = lstvTrans.Items.Cast<object>().ToList();
            // A stable sort, so equal keys keep their current order. Ascending on "#" restores the
            // original date order, because c was assigned in that order.
            rows = (direction == ListSortDirection.Ascending ? rows.OrderBy(key) : rows.OrderByDescending(key)).ToList();
            // Items is emptied and refilled in the new order. The list's own sort descriptions are
            // not used.
            lstvTrans.Items.Clear();
            foreach (object row in rows)
            {
                lstvTrans.Items.Add(row);
            }
        }



        /// <summary>
        /// Shrinks the window by a factor of 1.1 on each press.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey carries the key only when it arrives as a system key, such as when Alt is
            // held, so a plain minus does nothing here.
            if (e.SystemKey == Key.OemMinus)
            {
                // Example: 1100 by 770 becomes 1000 by 700.
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

    }
}
