/*
 * Fills a new document's shared lists in MainWindow from this dialog's inputs. Loaded proposes the
 * region's currency and its number of decimals. Window_Closing then writes everything, so the
 * window's Owner has to be the MainWindow before it closes. Closing also clears any currency
 * already in the list and adds exactly one, numbered 0. An account and categories are added only
 * when asked for.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Sets up a new, empty document: its currency (the program uses Currencies[0] everywhere),
    /// a first account, the default categories and the event categories. The setup runs however
    /// the window closes, so a new document always has a currency.
    /// </summary>
    public partial class CatLanguageC : Window
    {
        // Default categories of a new document: income (0) and expense (1) names.
        private static readonly string[] IncomeCategories = { "Interest", "Other income", "Salary" };
        /// <summary>
        /// The income names get numbers 1 to 3 and the expense names 4 to 11, in array order.
        /// </summary>
        private static readonly string[] ExpenseCategories = { "Clothing", "Entertainment", "Food", "Health", "Housing", "Other expenses", "Transport", "Utilities" };

        public CatLanguageC()
        {
            InitializeComponent();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string temp = "";
            if (MainWindow.Lang.TryGetValue("0102", out temp)) tblockOKBtn.Text = temp;
            // Texts missing from the language table keep their XAML values.
            if (MainWindow.Lang.TryGetValue("0600", out temp)) tblockWinTitle.Text = temp;

            // The current region's currency is offered first.
            try
            {
                // If the region can't be read, the catch leaves both boxes with their XAML text.
                tboxCurrencyName.Text = RegionInfo.CurrentRegion.CurrencyEnglishName;
                tboxCurrencyCode.Text = RegionInfo.CurrentRegion.ISOCurrencySymbol;
            }
            catch
            {
            }
            // The items are the texts 0 to 4, so an item's index equals its number of decimals.
            for (int i = 0; i <= 4; i++)
            {
                cboxDecimals.Items.Add(i.ToString());
            }
            int dec = NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits;
            // For example, a region with 3 currency digits selects index 3. A value outside 0 to 4
            // falls back to 2.
            cboxDecimals.SelectedIndex = (dec >= 0 && dec <= 4) ? dec : 2;
        }

        /// <summary>
        /// Closing starts Window_Closing, which does all the writing.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The currency list is cleared first, so a new document ends with one currency
            // numbered 0, which OptDefCurrency points to.
            MainWindow.Currencies.Clear();
            MainWindow.Currencies.Add(new Currency(0, tboxCurrencyName.Text, tboxCurrencyCode.Text, Convert.ToByte(cboxDecimals.SelectedIndex), 0, 1));
            MainWindow.OptDefCurrency = 0;

            // A blank or whitespace-only account name adds no account. A name that is kept is
            // trimmed, and the account's last argument is today's date.
            if (tboxAccount.Text.Trim() != "")
            {
                MainWindow.Accounts.Add(new Account(0, tboxAccount.Text.Trim(), "", "", 0, DateTime.Today));
            }

            if (cboxDefaultCategories.IsChecked == true)
            {
                // Numbering runs on across both loops, so an income and an expense category never
                // share a number here.
                int number = 1;
                foreach (string name in IncomeCategories)
                {
                    MainWindow.TransCategories.Add(new TransCat((byte)TransCat.CategoryTypes.Income, number++, 0, name));
                }
                foreach (string name in ExpenseCategories)
                {
                    MainWindow.TransCategories.Add(new TransCat((byte)TransCat.CategoryTypes.Expense, number++, 0, name));
                }
            }

            ((MainWindow)Owner).FillPredefinedEventCategories();
        }
    }
}
