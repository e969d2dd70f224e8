/*
 * Shows a borderless WPF window that lists scheduled transactions for one of four purposes and
 * reports which button closed it. The caller fills the static ListTransactions, sets
 * RecTransListWinType and shows the window, then reads WinAnswer once it has closed. Window_Loaded
 * builds the grid columns from translated headers, fills one row per income or expense
 * transaction, and shows the buttons and title for the chosen mode. StringToCurrency formats
 * amounts from the first entry of MainWindow.Currencies, and AddTransferToList marks transfer
 * categories. On closing, the window writes its size into MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Holds a numbered span between Begin and End; nothing else in this window uses it.
    /// </summary>
    public class Interval
    {
        public Interval(int number, DateTime begin, DateTime end)
        {
            this.Number = number;
            this.Begin = begin;
            this.End = end;
        }
        public int Number { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
    }

    public partial class RecTransList : Window
    {
        /// <summary>
        /// Static, so every instance shares one list; it must be filled before the window loads,
        /// because Window_Loaded reads it only once.
        /// </summary>
        public static ObservableCollection<Transact> ListTransactions = new ObservableCollection<Transact>();
        public string WinName = "RecTransList";
        public byte RecTransListWinType; // 0 - сохранение регулярных транзакций, 1 - удаление регулярных транзакций, 2 - преобразования регулярных транзакций в простые, 3 - просмотр отделяемых от графика транзакций
        public byte WinAnswer; // 1 - Ok, 2 - Del, 3 - Transfer, 4 - Cancel

        public RecTransList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once, after the fields have been set. It translates the labels, builds the
        /// GridView, fills the rows and then picks the buttons and title from RecTransListWinType.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) 
        {
            #region Смена названия заголовка таблицы
            // English defaults stay in use whenever MainWindow.Lang has no entry for a key.
            string l_Date = "Date";
            string l_Name = "Name";
            string l_Category = "Category";
            string l_Subcategory = "Subcategory";
            string l_Income = "Income";
            string l_Expense = "Expense";
            string l_Account = "Account";
            string l_Note = "Notes";
            string l_Translist = "Transaction list";
            string l_DelTransList = "Transactions in the list will be deleted";
            string l_TransferTransList = "Transactions in the list will be converted to simple transactions";
            
            if (MainWindow.Lang.TryGetValue("9910", out string resultLang))
            {
                l_Date = resultLang;
            }
            if (MainWindow.Lang.TryGetValue("9900", out string resultLang3))
            {
                l_Name = resultLang3;
            }
            if (MainWindow.Lang.TryGetValue("9903", out string resultLang4))
            {
                l_Category = resultLang4;
            }
            if (MainWindow.Lang.TryGetValue("9904", out string resultLang5))
            {
                l_Subcategory = resultLang5;
            }
            if (MainWindow.Lang.TryGetValue("9902", out string resultLang6))
            {
                l_Income = resultLang6;
            }
            if (MainWindow.Lang.TryGetValue("9901", out string resultLang7))
            {
                l_Expense = resultLang7;
            }
            if (MainWindow.Lang.TryGetValue("9905", out string resultLang8))
            {
                l_Account = resultLang8;
            }
            if (MainWindow.Lang.TryGetValue("9907", out string resultLang9))
            {
                l_Note = resultLang9;
            }
            if (MainWindow.Lang.TryGetValue("1403", out string resultLang10))
            {
                l_Translist = resultLang10;
            }
            if (MainWindow.Lang.TryGetValue("1233", out string resultLang11))
            {
                l_DelTransList = resultLang11;
            }
            if (MainWindow.Lang.TryGetValue("1234", out string resultLang12))
            {
                l_TransferTransList = resultLang12;
            }
            #endregion

            #region заполненение таблицы, просто создание шапки
            GridView gridView1 = new GridView();
            gridView1.AllowsColumnReorder = true;

            // The "#" column has no binding; the cell template assigned below displays it.
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = l_Date,
                Width = Double.NaN
            });
            // Modes 0 to 2 size this TypeofTrans column to the window's MinWidth and mode 3
            // auto-sizes it. Either way, the next column binds TypeofTrans a second time.
            if (RecTransListWinType == 0 || RecTransListWinType == 1 || RecTransListWinType == 2)
            {
                gridView1.Columns.Add(new GridViewColumn
                {
                    HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                    DisplayMemberBinding = new Binding("TypeofTrans"),
                    Header = "",
                    Width = MinWidth
                });
            }
            if (RecTransListWinType == 3)
            {
                gridView1.Columns.Add(new GridViewColumn
                {
                    HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                    DisplayMemberBinding = new Binding("TypeofTrans"),
                    Header = "",
                    Width = Double.NaN
                });
            }
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("TypeofTrans"),
                Header = "",
                Width = MinWidth
            });
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Name"),
                Header = l_Name,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = l_Category,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Subcategory"),
                Header = l_Subcategory,
                Width = Double.NaN
            });
            // Income and Expense have no DisplayMemberBinding, because their right-aligned cell
            // templates are set in the loop below.
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = l_Income,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = l_Expense,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Account"),
                Header = l_Account,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = l_Note,
                Width = Double.NaN
            });
            lstvTrans.View = gridView1;
            #endregion
            // This title is a fallback only, because modes 0 to 3 overwrite WinTitle further down.
            if (MainWindow.Lang.TryGetValue("0434", out string resultText))
            {
                WinTitle.Text = resultText;
            }
            if (MainWindow.Lang.TryGetValue("0102", out resultText))
            {
                tblockOKBtn.Text = resultText;
            }
            if (MainWindow.Lang.TryGetValue("0109", out resultText))
            {
                tblockDelBtn.Text = resultText;
            }
            if (MainWindow.Lang.TryGetValue("0110", out resultText))
            {
                tblockTransferBtn.Text = resultText;
            }
            if (MainWindow.Lang.TryGetValue("0104", out resultText))
            {
                tblockCancelBtn.Text = resultText;
            }

            #region Заполнение таблицы транзакциями
            lstvTrans.Items.Clear();

            GridView gridView = (GridView)this.lstvTrans.View;
            // Headers are compared by reference. This works because each header was assigned from
            // the same string instance ("#" literal, l_Income, l_Expense) that it is compared
            // with.
            foreach (GridViewColumn gvc in gridView.Columns)
            {
                if (gvc.Header == (object)"#")
                {
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (gvc.Header == (object)l_Income)
                {
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (gvc.Header == (object)l_Expense)
                {
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else
                {
                    // Every other column, including those that started at MinWidth, ends at NaN.
                    // Setting a concrete width first and then NaN makes WPF re-measure the auto
                    // width.
                    if (Double.IsNaN(gvc.Width))
                    {
                        gvc.Width = gvc.ActualWidth;
                    }
                    gvc.Width = Double.NaN;
                }
            }

            // The row number counts every transaction, so a transaction whose IE is neither 0 nor
            // 1 is skipped but still uses a number. For example, with IE values 0, 5, 1 the rows
            // are numbered 1 and 3.
            int i = 0;
            foreach (var Transact in ListTransactions)
            {
                i++;
                // Each row is an anonymous object. An income row fills Income and an expense row
                // fills Expense, so the other amount cell stays empty.
                if (Transact.IE == 0)
                {
                    lstvTrans.Items.Add(new
                    {
                        Number = i,
                        Date = Transact.Date.ToShortDateString(),
                        Name = Transact.Name,
                        Category = AddTransferToList(Transact.Category, Transact.IE),
                        Subcategory = Transact.SubCategory,
                        Income = StringToCurrency(Transact.Price),
                        Account = Transact.Account,
                        Note = Transact.Note
                    });
                }
                if (Transact.IE == 1)
                {
                    lstvTrans.Items.Add(new
                    {
                        Number = i,
                        Date = Transact.Date.ToShortDateString(),
                        Name = Transact.Name,
                        Category = AddTransferToList(Transact.Category, Transact.IE),
                        Subcategory = Transact.SubCategory,
                        Expense = StringToCurrency(Transact.Price),
                        Account = Transact.Account,
                        Note = Transact.Note
                    });
                }
            }

            // Modes 0 and 3 offer only OK. Mode 1 offers Delete and Cancel, and mode 2 offers
            // Transfer and Cancel. Any other value leaves the button visibility from the XAML
            // unchanged.
            if (RecTransListWinType == 0)
            {
                btnOk.Visibility = Visibility.Visible;
                btnDel.Visibility = Visibility.Collapsed;
                btnTransfer.Visibility = Visibility.Collapsed;
                btnCancel.Visibility = Visibility.Collapsed;
                WinTitle.Text = l_Translist;
            }
            if (RecTransListWinType == 1)
            {
                btnOk.Visibility = Visibility.Collapsed;
                btnDel.Visibility = Visibility.Visible;
                btnTransfer.Visibility = Visibility.Collapsed;
                btnCancel.Visibility = Visibility.Visible;
                WinTitle.Text = l_DelTransList;
            }
            if (RecTransListWinType == 2)
            {
                btnOk.Visibility = Visibility.Collapsed;
                btnDel.Visibility = Visibility.Collapsed;
                btnTransfer.Visibility = Visibility.Visible;
                btnCancel.Visibility = Visibility.Visible;
                WinTitle.Text = l_TransferTransList;
            }
            if (RecTransListWinType == 3)
            {
                btnOk.Visibility = Visibility.Visible;
                btnDel.Visibility = Visibility.Collapsed;
                btnTransfer.Visibility = Visibility.Collapsed;
                btnCancel.Visibility = Visibility.Collapsed;
                WinTitle.Text = l_Translist;
            }
            lstvTrans.Focus();
            #endregion
        }

        /// <summary>
        /// Formats an amount with thousands separators and as many decimals as
        /// MainWindow.Currencies[0].Dec gives, from 0 to 4. For example, 1234.5 with Dec 2 becomes
        /// "1,234.50 " followed by the code. Separators follow the current culture. Any Dec outside
        /// 0 to 4 returns an empty string.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string ret = "";
            string currencyCode = "";

            // When the code is hidden, the result still ends with the separating space.
            if (MainWindow.ShowCurrencyCode)
            {
                currencyCode = MainWindow.Currencies[0].Code;
            }

            switch (MainWindow.Currencies[0].Dec)
            {
                case 0: ret = sum.ToString("#,##0") + " " + currencyCode; break;
                case 1: ret = sum.ToString("#,##0.0") + " " + currencyCode; break;
                case 2: ret = sum.ToString("#,##0.00") + " " + currencyCode; break;
                case 3: ret = sum.ToString("#,##0.000") + " " + currencyCode; break;
                case 4: ret = sum.ToString("#,##0.0000") + " " + currencyCode; break;
            }
            return ret;
        }

        /// <summary>
        /// Добавить на экран после названия категории, если транзакция - перевод
        /// </summary>
        /// <param name="originalName">Категория транзакции</param>
        /// <param name="categoryType">0 - доходы, 1 - расходы</param>
        /// <returns></returns>
        public string AddTransferToList(string originalName, byte categoryType)
        {
            // Returns originalName unchanged when no category matches.
            string resultName = "";
            resultName = originalName;
            // Only a category whose name and type both match is checked. A Number above 10000
            // marks a transfer; for example, expense category "Savings" numbered 10003 becomes
            // "Savings (Transfer)".
            foreach (var cat in MainWindow.TransCategories)
            {
                if (cat.Name == originalName && cat.CategoryType == categoryType)
                {
                    if (cat.Number > 10000)
                    {
                        resultName = originalName + " (Transfer)";
                    }
                }
            }
            return resultName;
        }

        /// <summary>
        /// Stores the size only in the Normal state, so a maximized or minimized size is never
        /// saved. The keys are WinName plus "W" or "H", for example "RecTransListW".
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                // Removing the keys first keeps Add from meeting a key that is already there when
                // the window has been closed before.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        // Делать перетаскиваемым
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Each button handler closes the window and records its code in WinAnswer. The caller
        /// reads that code after the window has closed.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            WinAnswer = 1; // Ok
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            WinAnswer = 2; // Del transactions
        }

        private void btnTransfer_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Code 3 asks the caller to turn the listed transactions into simple ones, which is
            // mode 2 of RecTransListWinType.
            WinAnswer = 3; // Del link to scheduler
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            WinAnswer = 4; // Cancel
        }
        /// <summary>
        /// SystemKey is set only while Alt is held, so Alt+minus shrinks the window by a factor of
        /// 1.1. For example, 1100 by 770 becomes 1000 by 700.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
