/*
 * Shows every transaction booked to one account that is about to be deleted, and lets the user
 * pick another account to move those transactions to before confirming. On load, the window's
 * texts and list columns are localized first, then the account's transactions are read from
 * MainWindow.Transactions into the list, then the transfer combo box is filled from
 * MainWindow.Accounts. The answer goes back through static fields on AccountsWinC rather than a
 * return value: deleteAccount is set to 1 and transferAccount to the chosen account name, or to an
 * empty string for deleting without transfer. On closing, the window also stores its size in
 * MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for DelTransListByAccountC.xaml
    /// </summary>
    public partial class DelTransListByAccountC : Window
    {
        /// <summary>
        /// Prefix for the width and height keys this window writes to MainWindow.winSizes when it
        /// closes.
        /// </summary>
        public string WinName = "DelTransListByAccountC";
        /// <summary>
        /// Account whose transactions are listed and which is left out of the transfer choices; it
        /// must be set before the window loads, because both lists read it in Window_Loaded.
        /// </summary>
        public string delAccount = "";

        public DelTransListByAccountC()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This must run first: LoadTransactionsToList casts lviewTransactions.View to the
            // GridView built here.
            SetLanguageText();

            LoadTransactionsToList();

            LoadAccountsToCboxList();
        }

        private void SetLanguageText()
        {
            // English defaults, each replaced only when MainWindow.Lang has the matching key.
            string lblType = "Type";
            string lblName = "Name";
            string lblDate = "Date";
            string lblCategory = "Category";
            string lblSubcategory = "Subcategory";
            string lblIncome = "Income";
            string lblExpense = "Expense";
            string lblAccount = "Account";
            string lblReminder = "Reminder";
            string lblNote = "Notes";

            string testString = "";

            if (MainWindow.Lang.TryGetValue("9909", out testString) == true) lblType = testString;
            if (MainWindow.Lang.TryGetValue("9900", out testString) == true) lblName = testString;
            if (MainWindow.Lang.TryGetValue("9910", out testString) == true) lblDate = testString;
            if (MainWindow.Lang.TryGetValue("9903", out testString) == true) lblCategory = testString;
            if (MainWindow.Lang.TryGetValue("9904", out testString) == true) lblSubcategory = testString;
            if (MainWindow.Lang.TryGetValue("9902", out testString) == true) lblIncome = testString;
            if (MainWindow.Lang.TryGetValue("9901", out testString) == true) lblExpense = testString;
            if (MainWindow.Lang.TryGetValue("9905", out testString) == true) lblAccount = testString;
            if (MainWindow.Lang.TryGetValue("9914", out testString) == true) lblReminder = testString;
            if (MainWindow.Lang.TryGetValue("9907", out testString) == true) lblNote = testString;

            // ListViw ==============================================================

            GridView winContent = new GridView();

            // Each column uses Width NaN so it sizes itself to its content.
            winContent.AllowsColumnReorder = true;
            // The "#" column has no DisplayMemberBinding and keeps a fixed header;
            // LoadTransactionsToList finds it by that header and gives it a cell template.
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("TypeofTrans"),
                Header = lblType,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Name"),
                Header = lblName,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = lblDate,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = lblCategory,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Subcategory"),
                Header = lblSubcategory,
                Width = Double.NaN
            });
            // Income and Expense have no DisplayMemberBinding; their cells come from templates
            // attached in LoadTransactionsToList, which finds these columns by matching the same
            // localized header text.
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = lblIncome,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = lblExpense,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Account"),
                Header = lblAccount,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Remind"),
                Header = lblReminder,
                Width = Double.NaN
            });
            winContent.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = lblNote,
                Width = Double.NaN
            });

            lviewTransactions.View = winContent;

            //Others ==============================================================

            string testString1 = "";

            if (MainWindow.Lang.TryGetValue("1400", out testString1) == true) tblockWinTitle.Text = testString1;

            if (MainWindow.Lang.TryGetValue("9800", out testString1) == true) tblockWarning.Text = testString1;
            if (MainWindow.Lang.TryGetValue("1402", out testString1) == true) tblockWarningText.Text = testString1;
            if (MainWindow.Lang.TryGetValue("1403", out testString1) == true) tblockTransList.Text = testString1;
            if (MainWindow.Lang.TryGetValue("1404", out testString1) == true) tblockTransOpt.Text = testString1;
            if (MainWindow.Lang.TryGetValue("1405", out testString1) == true) tblockTransTo.Text = testString1;
            // The label and the delete button both take the text for key "0907".
            if (MainWindow.Lang.TryGetValue("0907", out testString1) == true) tblockDelAcc.Text = testString1;
            if (MainWindow.Lang.TryGetValue("0907", out testString1) == true) tblockDelAccBtn.Text = testString1;
            if (MainWindow.Lang.TryGetValue("0104", out testString1) == true) tblockCancelBtn.Text = testString1;

            if (MainWindow.Lang.TryGetValue("9905", out testString1) == true) tblockAcc.Text = testString1;
        }

        private void LoadTransactionsToList()
        {
            string lblIncome = "Income";
            string lblExpense = "Expense";
            string lblReminder = "Reminder";

            string testString = "";

            // These keys must match the ones SetLanguageText used, or the Income and Expense
            // columns won't be found by header below.
            if (MainWindow.Lang.TryGetValue("9902", out testString) == true) lblIncome = testString;
            if (MainWindow.Lang.TryGetValue("9901", out testString) == true) lblExpense = testString;
            if (MainWindow.Lang.TryGetValue("9914", out testString) == true) lblReminder = testString;

            // END Language load

            string typeOfTrasn = "";

            int i = 0;

            // Clearing first lets the list be rebuilt without duplicate rows.
            lviewTransactions.Items.Clear();

            string remind = "";

            GridView gridView = (GridView)lviewTransactions.View;
            foreach (GridViewColumn gvc in gridView.Columns)
            {
                if (gvc.Header == "#")
                {
                    // The "#", Income and Expense columns get their cells from named DataTemplate
                    // resources, not from a binding.
                    gvc.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (gvc.Header == lblIncome)
                {
                    gvc.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (gvc.Header == lblExpense)
                {
                    gvc.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else
                {
                    // Setting a fixed width and then NaN again makes an auto-sized column measure
                    // its content again after the rows change.
                    if (Double.IsNaN(gvc.Width)) gvc.Width = gvc.ActualWidth;

                    gvc.Width = Double.NaN;
                }
            }

            // Transaction load ==================================== Repetition ==============================
            foreach (Transact item in MainWindow.Transactions)
            {
                // Only transactions whose Account equals delAccount exactly are listed; the
                // running number i counts just these.
                if (item.Account == delAccount)
                {
                    i += 1;

                    // A nonzero RTransNo marks a transaction that belongs to a recurring series.
                    if (item.RTransNo != 0)
                    {
                        typeOfTrasn = "Recurring";
                    }
                    else
                    {
                        typeOfTrasn = "Single";
                    }
                
                    // Reminder
                    if (item.Remind == true)
                    {
                        remind = lblReminder;
                    }
                    else
                    {
                        remind = "-";
                    }

                    // --------------------------------------------------------------

                    if (item.IE == 0)
                    {
                        // IE 0 fills only Income and IE 1 fills only Expense, so each row shows
                        // its amount in one of the two columns; a transaction with any other IE
                        // value is not added, though it has already taken a number.
                        this.lviewTransactions.Items.Add(new
                        {
                            No = i,
                            TypeofTrans = typeOfTrasn,
                            Name = item.Name,
                            Date = item.Date.ToShortDateString(),
                            Category = AddTransferToList(item.Category, item.IE),
                            Subcategory = item.SubCategory,
                            Income = StringToCurrency(item.Price),
                            Account = item.Account,
                            Remind = remind,
                            Note = item.Note
                        });
                    }

                    if (item.IE == 1)
                    {
                        this.lviewTransactions.Items.Add(new
                        {
                            No = i,
                            TypeofTrans = typeOfTrasn,
                            Name = item.Name,
                            Date = item.Date.ToShortDateString(),
                            Category = AddTransferToList(item.Category, item.IE),
                            Subcategory = item.SubCategory,
                            Expense = StringToCurrency(item.Price),
                            Account = item.Account,
                            Remind = remind,
                            Note = item.Note
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Formats an amount with thousands separators and as many decimals as the first entry in
        /// MainWindow.Currencies asks for, then a space and the currency code if ShowCurrencyCode
        /// is set. For example 1234.5 with Dec 2 becomes "1,234.50 EUR" in a culture using those
        /// separators, or "1,234.50 " without the code. A Dec outside 0 to 4 returns an empty
        /// string.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string strSum = "";
            string code = "";

            if (MainWindow.ShowCurrencyCode == true)
            {
                code = MainWindow.Currencies[0].Code;
            }

            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    strSum = sum.ToString("#,##0") + " " + code;
                    break;
                case 1:
                    strSum = sum.ToString("#,##0.0") + " " + code;
                    break;
                case 2:
                    strSum = sum.ToString("#,##0.00") + " " + code;
                    break;
                case 3:
                    strSum = sum.ToString("#,##0.000") + " " + code;
                    break;
                case 4:
                    strSum = sum.ToString("#,##0.0000") + " " + code;
                    break;
            }

            return strSum;
        }

        private void LoadAccountsToCboxList()
        {
            string strDelNoTransf = "Delete without transfer";
            string testStr = "";

            // The no-transfer option is always added first, so index 0 means "delete without
            // moving transactions".
            if (MainWindow.Lang.TryGetValue("1408", out testStr) == true) strDelNoTransf = testStr;
            // End Language 

            cboxTransfer.Items.Clear();
            cboxTransfer.Items.Add(strDelNoTransf);

            foreach (Account accData in MainWindow.Accounts)
            {
                // The account being deleted is left out so its transactions can't be moved onto
                // itself.
                if (accData.Name != delAccount)
                {
                    cboxTransfer.Items.Add(accData.Name);
                }
            }

            cboxTransfer.SelectedValue = strDelNoTransf;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Sets the static flags that AccountsWinC reads after this window closes; only this
            // button sets deleteAccount, while Cancel and the close button leave it as it was.
            AccountsWinC.deleteAccount = 1;

            // Index 0 is the no-transfer entry and -1 means nothing is selected, and both give an
            // empty transfer account.
            if (cboxTransfer.SelectedIndex != 0 && cboxTransfer.SelectedIndex != -1)
            {
                AccountsWinC.transferAccount = cboxTransfer.SelectedValue.ToString();
            }
            else
            {
                AccountsWinC.transferAccount = "";
            }

            this.Close();
        }

        /// <summary>
        /// Adds " (Transfer)" to a category name when MainWindow.TransCategories has a category
        /// with that name, the same income or expense type and a Number above 10000. Several
        /// matches still add the suffix only once, because each match rebuilds the name from
        /// originalName.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType)
        {
            string name = "";

            name = originalName;

            foreach (TransCat category in MainWindow.TransCategories)
            {
                if (category.Name == originalName && category.CategoryType == categoryType && category.Number > 10000)
                {
                    name = originalName + " (Transfer)";
                }
            }

            return name;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The size is stored only in the normal state, so closing while maximized or minimized
            // keeps the last normal size.
            if (WindowState == System.Windows.WindowState.Normal)
            {
                // Removing the keys first means the Add calls below never meet an entry that
                // already exists.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");

                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey holds the key only when it is pressed together with Alt, so Alt+minus
            // shrinks the window by a factor of 1.1; a width of 550 becomes 500.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
