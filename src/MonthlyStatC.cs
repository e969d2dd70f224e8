/*
 * Shows a summary of the shared transaction list for one calendar month, or for its month-to-date
 * part: opening and closing balances, highest and lowest daily balance, total income, total
 * expense and their difference, for one account or for all accounts together. The viewed month is
 * MainWindow.GeneratedCalendarMonth shifted by MonthCorrection. The navigation buttons, the
 * month-to-date check box and the account combo box each update that state, rebuild the title and
 * call createData. createData depends on addDays, which GenerateDays must have refreshed for the
 * viewed month, and gets each balance from CalculateBalance, which replays transactions from a
 * known starting point to the asked date. Amounts are formatted by StringToCurrency from the first
 * entry of MainWindow.Currencies, and labels come from MainWindow.Lang when it holds the key.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Globalization;
using System.Windows.Navigation;
using System.Diagnostics;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for MonthlyStatC.xaml
    /// </summary>
    public partial class MonthlyStatC : Window
    {
        /// <summary>
        /// Prefix for the key under which the window width is stored in MainWindow.winSizes on
        /// closing; "MonthlyStatC" gives the key "MonthlyStatCW".
        /// </summary>
        public string WinName = "MonthlyStatC";
        /// <summary>
        /// Current culture's date formats, used for the "d" and "MMMM yyyy" strings in the title
        /// and on the month button.
        /// </summary>
        DateTimeFormatInfo cultInfo = DateTimeFormatInfo.CurrentInfo;

        public DateTime Month = new DateTime(); // Calendar month
        public string WindowFunctionTitle = "";
        /// <summary>
        /// Filter value compared against Transact.Account; the literal "All account" means no
        /// account filter in createData and CalculateBalance, whatever text is displayed.
        /// </summary>
        public string account = "All account";
        /// <summary>
        /// Display text of the chosen combo box entry, shown in the title; for the first entry it
        /// can be a localized string while account stays "All account".
        /// </summary>
        public string accountName = "All account";

        int MonthCorrection; // Month navigation control
        int addDays = 0; // Days from the first of the month up to the month-to-date day
        int monthDays = 0; // How many days is in the current month

        public MonthlyStatC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets monthDays to the length of the viewed month and addDays to the zero-based
        /// month-to-date day: addDays = min(monthDays, today's day) - 1. On the 31st while viewing
        /// a 28-day February, addDays is 27; on the 15th it is 14 for any month. Today's day number
        /// is used even when the viewed month is not the current one.
        /// </summary>
        public void GenerateDays()
        {
            // The first of the viewed month, plus one month, minus one day, is that month's last
            // day, so .Day is the day count, e.g. 30 for April.
            monthDays = new DateTime(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Year, 
                                     MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Month, 1).AddMonths(1).AddDays(-1).Day;
            if (monthDays < DateTime.Today.Day)
            {
                addDays = monthDays - 1;
            }
            else
            {
                addDays = DateTime.Today.Day - 1;
            }
        }
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Without the pro flag the month-to-date box is hidden and cleared, so every figure covers
        /// the whole month.
        /// </summary>
        private void VersionSetup()
        {
            if (MainWindow.isProVersion == false)
            {
                cboxMTB.Visibility = Visibility.Hidden;
                cboxMTB.IsChecked = false;
            }
        }
        /// <summary>
        /// Fills the account combo box with an all-accounts entry at index 0, followed by the
        /// account names in MainWindow.Accounts order; cboxAcc_SelectionChanged relies on index 0
        /// being the all-accounts entry. The previous accountName is then reselected, and any
        /// exception from that is swallowed.
        /// </summary>
        private void LoadAccounts()
        {
            string loadedString = "All account";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("2412", out newString))
            {
                loadedString = newString;
            }
            cboxAcc.Items.Clear();
            cboxAcc.Items.Add(loadedString);
            foreach (Account tempAccount in MainWindow.Accounts)
            {
                cboxAcc.Items.Add(tempAccount.Name);
            }            
            try
            {
                cboxAcc.SelectedItem = accountName;
            }
            catch { }
        }
        /// <summary>
        /// Labels and accounts are set up before the figures. GenerateDays must run before
        /// createData because the month-to-date dates in createData depend on addDays.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            VersionSetup();
            LoadAccounts();
            SetLanguageText();
            GenerateDays();
            createData();
            
            // The English text is the fallback when the language table lacks the key.
            tblockMTD.Text = "What is MTD?";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("2432", out newString)) { tblockMTD.Text = newString; }
            
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            
        }

        /// <summary>
        /// Recomputes every figure for the viewed period and writes it to the text blocks. The
        /// period runs from the viewed month's first day through finalDate inclusive. Balances come
        /// from CalculateBalance, and the income and expense sums come from a direct scan of
        /// MainWindow.Transactions.
        /// </summary>
        private void createData()
        {
            // When GeneratedCalendarMonth is on a month's first day, this is the last day of the
            // viewed month, e.g. 31 May for May.
            DateTime finalDate = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1).AddDays(-1);
            if (cboxMTB.IsChecked == true)
            {
                // Undoing the step above returns to the month's first day, then addDays moves
                // forward: with addDays 14 the period ends on the 15th.
                finalDate = finalDate.AddDays(1).AddMonths(-1).AddDays(addDays); // for MTD
            }
            decimal incomeSum = 0;
            decimal expenseSum = 0;
            bool isSameCurrency = true;
            // When all accounts are shown and any transaction has an empty Account, the four
            // balance figures are hidden below; the totals are still shown.
            if (account == "All account")
            {
                foreach (Transact transaction in MainWindow.Transactions)
                {
                    if (transaction.Account == "")
                    {
                        isSameCurrency = false;
                        break;
                    }
                }
            }
            if (isSameCurrency == true)
            {
                tblockIBalV.Visibility = Visibility.Visible;
                tblockRBalV.Visibility = Visibility.Visible;
                tblockHBalV.Visibility = Visibility.Visible;
                tblockLBalV.Visibility = Visibility.Visible;

                // CalculateBalance counts only transactions dated before its argument, so the
                // first of the month gives the opening balance and the first of the next month
                // gives the balance after the month's last day.
                tblockIBalV.Text = StringToCurrency(CalculateBalance(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection)));
                tblockRBalV.Text = StringToCurrency(CalculateBalance(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1)));
                // In month-to-date mode the closing balance is taken at day addDays + 2, after the
                // last counted day: with addDays 14 that is the start of the 16th, which covers
                // the 15th.
                if (cboxMTB.IsChecked == true) { tblockRBalV.Text = StringToCurrency(CalculateBalance(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays + 1))); }

                #region min and max balance count
                ObservableCollection<decimal> list = new ObservableCollection<decimal>();
                list.Clear();
                // Number of days whose end-of-day balance is sampled: the month length, or addDays
                // + 1 in month-to-date mode. It is at least 1, so list[0] below exists.
                int calcDays = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1).AddDays(-1).Day;
                if (cboxMTB.IsChecked == true) { calcDays = addDays + 1; }
                for (int i = 1; i <= calcDays; i++)
                {
                    // Month start plus i days is the start of day i + 1, so each entry is the
                    // balance after day i. Each call scans all transactions, so this loop costs
                    // days times transactions.
                    list.Add(CalculateBalance(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(i)));
                }
                decimal min = list[0];
                decimal max = list[0];
                foreach (decimal value in list)
                {
                    if (value < min)
                    {
                        min = value;
                    }
                    if (value > max)
                    {
                        max = value;
                    }
                }

                tblockHBalV.Text = StringToCurrency(max);
                tblockLBalV.Text = StringToCurrency(min);
                #endregion
            }
            else
            {
                tblockIBalV.Visibility = Visibility.Hidden;
                tblockRBalV.Visibility = Visibility.Hidden;
                tblockHBalV.Visibility = Visibility.Hidden;
                tblockLBalV.Visibility = Visibility.Hidden;
            }

            #region income summ calculate
            // Income counts transactions with IE 0 dated from the month's first day through
            // finalDate. For all accounts, transfer categories are left out of the total; for one
            // account they are kept, and only that account's transactions count.
            incomeSum = 0;
            foreach (Transact transaction in MainWindow.Transactions)
            {
                if ((!IsTransferCategory(transaction.Category, transaction.IE) && account == "All account") || account != "All account")
                {
                    if (transaction.IE == 0 && transaction.Date >= MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection) && transaction.Date <= finalDate)
                    {
                        if (transaction.Account == account || account == "All account")
                        {
                            incomeSum += transaction.Price;
                        }
                    }
                }
            }
            tblockTIncV.Text = StringToCurrency(incomeSum);
            #endregion

            #region expense summ calculate
            // Same filters as the income sum, applied to transactions with IE 1.
            expenseSum = 0;
            foreach (Transact transaction in MainWindow.Transactions)
            {
                if ((!IsTransferCategory(transaction.Category, transaction.IE) && account == "All account") || account != "All account")
                {
                    if (transaction.IE == 1 && transaction.Date >= MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection) && transaction.Date <= finalDate)
                    {
                        if (transaction.Account == account || account == "All account")
                        {
                            expenseSum += transaction.Price;
                        }
                    }
                }
            }
            tblockTExpV.Text = StringToCurrency(expenseSum);
            #endregion

            #region balance calculate
            // Net result of the period, income minus expense, e.g. 1,200 - 950 = 250; unlike the
            // balances, it is shown even when the balance figures are hidden.
            tblockMBalV.Text = StringToCurrency(incomeSum - expenseSum);
            #endregion
        }

        /// <summary>
        /// Returns the balance before the given date, counting transactions dated strictly earlier
        /// than Date. It starts from a known balance at initDate. It rolls forward by adding income
        /// and subtracting expense for transactions in [initDate, Date), and rolls back by
        /// reversing transactions in [Date, initDate). With a starting balance of 100 on 1 March,
        /// income 50 on 5 March and income 30 on 20 February, the result is 150 for 1 April and 70
        /// for 1 February.
        /// </summary>
        private decimal CalculateBalance(DateTime Date)
        {
            DateTime initDate = DateTime.Today;
            decimal initBal = 0;
            decimal currentBal = 0;
            // For one account the anchor is that account's own starting date and balance; if no
            // account has that name, initDate stays today and initBal stays 0.
            if (account != "All account")
            {
                foreach (Account tempAccount in MainWindow.Accounts)
                {
                    if (tempAccount.Name == account)
                    {
                        initDate = tempAccount.IDate;
                        initBal = tempAccount.IBalance;
                        break;
                    }
                }
            }
            else
            {
                // For all accounts the anchor is today: each account's starting balance is moved
                // from its IDate to today, skipping transfer categories, and the results are
                // summed into initBal.
                decimal sum = 0;
                foreach (Account tempAccount in MainWindow.Accounts)
                {
                    // Assigned, not added, so each account starts its own running sum.
                    sum = tempAccount.IBalance;
                    foreach (Transact transaction in MainWindow.Transactions)
                    {
                        if (!IsTransferCategory(transaction.Category, transaction.IE))
                        {
                            if (transaction.Date >= tempAccount.IDate && transaction.Date < initDate && transaction.Account == tempAccount.Name)
                            {
                                if (transaction.IE == 0)
                                {
                                    sum += transaction.Price;
                                }
                                if (transaction.IE == 1)
                                {
                                    sum -= transaction.Price;
                                }
                            }
                            // Transactions between today and a later IDate are reversed, which
                            // brings that account's balance back to today.
                            if (transaction.Date < tempAccount.IDate && transaction.Date >= initDate && transaction.Account == tempAccount.Name)
                            {
                                if (transaction.IE == 0)
                                {
                                    sum -= transaction.Price;
                                }
                                if (transaction.IE == 1)
                                {
                                    sum += transaction.Price;
                                }
                            }
                        }
                    }
                    initBal += sum;
                }
            }

            currentBal = initBal;
            foreach (Transact transaction in MainWindow.Transactions)
            {
                // Same transfer rule as in createData: transfers are skipped only in the
                // all-accounts total.
                if ((!IsTransferCategory(transaction.Category, transaction.IE) && account == "All account") || account != "All account")
                {
                    if (transaction.Date >= initDate && transaction.Date < Date)
                    {
                        if (account == transaction.Account || account == "All account")
                        {
                            if (transaction.IE == 0)
                            {
                                currentBal += transaction.Price;
                            }
                            if (transaction.IE == 1)
                            {
                                currentBal -= transaction.Price;
                            }
                        }
                    }
                    // Rolling back: transactions dated on or after Date but before the anchor are
                    // undone.
                    if (transaction.Date < initDate && transaction.Date >= Date)
                    {
                        if (account == transaction.Account || account == "All account")
                        {
                            if (transaction.IE == 0)
                            {
                                currentBal -= transaction.Price;
                            }
                            if (transaction.IE == 1)
                            {
                                currentBal += transaction.Price;
                            }
                        }
                    }
                }
            }
            return currentBal;
        }

        /// <summary>
        /// Each label keeps its XAML text unless MainWindow.Lang holds its key.
        /// </summary>
        private void SetLanguageText()
        {
            string newString = "";
            if (MainWindow.Lang.TryGetValue("0454", out newString)) { btnPrev.ToolTip = newString; }
            // The month button text is built from "Show " plus the viewed month's name and year in
            // the current culture.
            if (MainWindow.Lang.TryGetValue("0455", out newString)) { tblockBtnCurr.Text = "Show " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo); }
            if (MainWindow.Lang.TryGetValue("0456", out newString)) { btnNext.ToolTip = newString; }
            if (MainWindow.Lang.TryGetValue("0102", out newString)) { tblockOKBtn.Text = newString; }
            if (MainWindow.Lang.TryGetValue("0903", out newString)) { tblockIBal.Text = newString; }
            if (MainWindow.Lang.TryGetValue("0431", out newString)) { tblockTInc.Text = newString; }
            if (MainWindow.Lang.TryGetValue("0432", out newString)) { tblockTExp.Text = newString; }
            if (MainWindow.Lang.TryGetValue("0433", out newString)) { tblockBal.Text = newString; }
            if (MainWindow.Lang.TryGetValue("0468", out newString)) { tblockRBal.Text = newString; }
            if (MainWindow.Lang.TryGetValue("0469", out newString)) { tblockHBal.Text = newString; }
            if (MainWindow.Lang.TryGetValue("0470", out newString)) { tblockLBal.Text = newString; }
            if (MainWindow.Lang.TryGetValue("2423", out newString)) { cboxMTB.Content = newString; }
            if (MainWindow.Lang.TryGetValue("9905", out newString)) { tblockAcc.Text = newString + ":"; }
        }

        /// <summary>
        /// Moves one month back, refreshes addDays for the new month's length, rebuilds the title
        /// and recomputes the figures. In month-to-date mode the title shows the first day and day
        /// addDays + 1 as short dates; otherwise it shows the month name and year. The same title
        /// logic is repeated in the other navigation handlers, the check box handlers and
        /// cboxAcc_SelectionChanged.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string accString = "Account";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("9905", out newString)) { accString = newString; }
            MonthCorrection = MonthCorrection - 1;
            GenerateDays();
            if (cboxMTB.IsChecked == true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                                                            MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + accString + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + accString + ": " + accountName;
            }
            createData();
        }

        private void btnCurr_Click(object sender, RoutedEventArgs e)
        {
            string accString = "Account";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("9905", out newString)) { accString = newString; }
            // A zero offset returns to MainWindow.GeneratedCalendarMonth itself.
            MonthCorrection = 0;
            GenerateDays();
            if (cboxMTB.IsChecked == true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                                                            MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + accString + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + accString + ": " + accountName;
            }
            createData();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string accString = "Account";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("9905", out newString)) { accString = newString; }
            // MonthCorrection has no bound in either direction; AddMonths handles year changes, so
            // offset 1 from December gives January of the next year.
            MonthCorrection = MonthCorrection + 1;
            GenerateDays();
            if (cboxMTB.IsChecked == true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                                                            MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + accString + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + accString + ": " + accountName;
            }
            createData();
        }

        /// <summary>
        /// Formats an amount with thousands grouping and the number of decimals set in the first
        /// entry of MainWindow.Currencies, then a space and the currency code when ShowCurrencyCode
        /// is set. Dec values 0 to 4 are handled; any other value gives an empty string. For
        /// example, 1234.5 with Dec 2 gives "1,234.50 " plus the code in a culture using comma
        /// grouping. No format provider is passed, so the current culture applies.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string result = "";

            string strCode = "";
            if (MainWindow.ShowCurrencyCode == true)
            {
                strCode = MainWindow.Currencies[0].Code;
            }

            switch (MainWindow.Currencies[0].Dec)
            {
                case 0: result = sum.ToString("#,##0") + " " + strCode;
                    break;
                case 1: result = sum.ToString("#,##0.0") + " " + strCode;
                    break;
                case 2: result = sum.ToString("#,##0.00") + " " + strCode;
                    break;
                case 3: result = sum.ToString("#,##0.000") + " " + strCode;
                    break;
                case 4: result = sum.ToString("#,##0.0000") + " " + strCode;
                    break;
                default: break;
            }

            return result;
        }

        /// <summary>
        /// Checked and Unchecked share one body: both read IsChecked, then rebuild the title and
        /// figures. addDays is not recomputed here, so it still matches the month set by the last
        /// navigation or load.
        /// </summary>
        private void cboxMTB_Checked(object sender, RoutedEventArgs e)
        {
            string accString = "Account";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("9905", out newString)) { accString = newString; }
            if (cboxMTB.IsChecked == true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                                                            MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + accString + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + accString + ": " + accountName;
            }
            createData();
        }

        /// <summary>
        /// Identical to cboxMTB_Checked; because it reads IsChecked, either handler is correct for
        /// both states.
        /// </summary>
        private void cboxMTB_Unchecked(object sender, RoutedEventArgs e)
        {
            string accString = "Account";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("9905", out newString)) { accString = newString; }
            if (cboxMTB.IsChecked == true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                                                            MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + accString + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + accString + ": " + accountName;
            }
            createData();
        }

        /// <summary>
        /// The width is saved only in the normal window state, so a maximized or minimized size is
        /// not stored; calling Remove before Add replaces any existing entry.
        /// </summary>
        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
            }
        }

        /// <summary>
        /// This window has no chart, so the window with its figures is printed.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            if (pd.ShowDialog() == true)
            {
                // The window's own visual goes to the chosen printer with an empty job
                // description.
                pd.PrintVisual(this, "");
            }
        }

       
        /// <summary>
        /// True when a category in MainWindow.TransCategories has this name, a CategoryType equal
        /// to catType and a Number above 10000. The first match ends the scan, and no match gives
        /// false. Used to keep transfers out of all-account totals and balances.
        /// </summary>
        public bool IsTransferCategory(String category, byte catType)
        {
            bool res = false;
            foreach (TransCat tempCategory in MainWindow.TransCategories)
            {
                if (tempCategory.Name == category && tempCategory.Number > 10000 && tempCategory.CategoryType == catType)
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        private void hlLinkIconSet1_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The hyperlink opens a fixed web page through the shell; any exception, such as
                // no handler for web addresses, is swallowed.
                System.Diagnostics.Process.Start("http://en.wikipedia.org/wiki/Month-to-date");
            }
            catch { }
        }

        /// <summary>
        /// SystemKey is set when a key is pressed together with Alt, so Alt+minus shrinks the
        /// window by a factor of 1.1 in both directions, e.g. from 660 to 600 wide.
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
        /// Index 0 is the all-accounts entry whatever its localized text, so it maps to the "All
        /// account" filter; any other entry's name becomes the filter. accountName always keeps the
        /// displayed text for the title.
        /// </summary>
        private void cboxAcc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            accountName = cboxAcc.SelectedItem.ToString();
            if (cboxAcc.SelectedIndex == 0)
            {
                account = "All account";
            }
            else
            {
                account = cboxAcc.SelectedItem.ToString();
            }
            string accString = "Account";
            string newString = "";
            if (MainWindow.Lang.TryGetValue("9905", out newString)) { accString = newString; }
            if (cboxMTB.IsChecked == true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                                                            MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + accString + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + accString + ": " + accountName;
            }
            createData();
        }
    }
}
