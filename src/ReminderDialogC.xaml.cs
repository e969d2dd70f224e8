/*
 * Lists the transactions in MainWindow.Transactions whose Remind flag is true, in date order, and
 * lets the user rebuild the selected entries from a context menu. On load the window limits
 * selection for non-pro use, builds localized GridView columns, re-sorts the shared collection by
 * date, and then fills the list with one anonymous row per reminder. LoadTransactions records in
 * TransConn which position in MainWindow.Transactions each row came from. cmReminder_Click uses
 * that map to find the shared entries, replace them in place, reload the rows and raise
 * MainWindow's save and update flags. When the window closes in its normal state, its size is
 * stored in MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for ReminderDialogC.xaml
    /// </summary>
    public partial class ReminderDialogC : Window
    {
        /// <summary>
        /// Key prefix for this window's entries in MainWindow.winSizes; Window_Closing appends "W"
        /// and "H" to it.
        /// </summary>
        public string WinName = "ReminderDialogC";
        /// <summary>
        /// Row positions of the current selection in descending order, refilled by
        /// GetSelectedIndices before each context-menu action.
        /// </summary>
        private List<int> selectedIndices = new List<int>();
        /// <summary>
        /// Pairs each list row with the position of its transaction in MainWindow.Transactions.
        /// LoadTransactions rebuilds it on every reload, so it only matches the rows now on screen.
        /// </summary>
        private List<TransConnection> TransConn = new List<TransConnection>();

        public ReminderDialogC()
        {
            this.InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void VersionSetup()
        {
            // Outside the pro version the list allows one selected row, so the context-menu action
            // handles a single entry.
            if (MainWindow.isProVersion == false)
            {
                lstvTrans.SelectionMode = SelectionMode.Single;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // SortTransactions must run before LoadTransactions, because the positions stored in
            // TransConn refer to the sorted collection that SortTransactions installs.
            VersionSetup();
            SetLanguageText();

            SortTransactions();
            LoadTransactions();
        }

        /// <summary>
        /// Replaces MainWindow.Transactions with a new collection ordered by Date. OrderBy is a
        /// stable sort, so entries on the same date keep their previous relative order.
        /// </summary>
        internal static void SortTransactions()
        {
            ObservableCollection<Transact> sortedTransactions = new ObservableCollection<Transact>();
            sortedTransactions.Clear();

            var SortedTrans = MainWindow.Transactions.OrderBy(Transact => Transact.Date);
            foreach (Transact _Trans in SortedTrans)
            {
                sortedTransactions.Add(_Trans);
            }
            // This assigns a new collection instance rather than reordering the old one, so later
            // reads of MainWindow.Transactions see the sorted order.
            MainWindow.Transactions = sortedTransactions;
        }

        private void SetLanguageText()
        {
            // English defaults for the nine headers; each one is replaced below only if
            // MainWindow.Lang has a text for its key.
            string[] colNames = new string[9];
            colNames[0] = "Date";
            colNames[1] = "Name";
            colNames[2] = "Category";
            colNames[3] = "Subcategory";
            colNames[4] = "Income";
            colNames[5] = "Expense";
            colNames[6] = "Account";
            colNames[7] = "Notes";
            colNames[8] = "Days left";


            string dialogLsid = "";
            if (MainWindow.Lang.TryGetValue("9910", out dialogLsid))
            {
                colNames[0] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9900", out dialogLsid))
            {
                colNames[1] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9903", out dialogLsid))
            {
                colNames[2] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9904", out dialogLsid))
            {
                colNames[3] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9902", out dialogLsid))
            {
                colNames[4] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9901", out dialogLsid))
            {
                colNames[5] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9905", out dialogLsid))
            {
                colNames[6] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9907", out dialogLsid))
            {
                colNames[7] = dialogLsid;
            }
            if (MainWindow.Lang.TryGetValue("9924", out dialogLsid))
            {
                colNames[8] = dialogLsid;
            }


            // Columns are added in display order: #, Date, Days left, Name, Category, Subcategory,
            // Income, Expense, Account, Notes. The #, Days left, Income and Expense columns have
            // no DisplayMemberBinding; the loop further down gives them cell templates instead.
            GridView gridView = new GridView();
            gridView.AllowsColumnReorder = true;

            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#", Width = Double.NaN
            });

            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Date"),
                Header = colNames[0], Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = colNames[8],
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Name"),
                Header = colNames[1], Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Category"),
                Header = colNames[2], Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Subcategory"),
                Header = colNames[3], Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = colNames[4], Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = colNames[5], Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Account"),
                Header = colNames[6], Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Note"),
                Header = colNames[7], Width = Double.NaN
            });
            this.lstvTrans.View = gridView;

            string winTitle = "";
            if (MainWindow.Lang.TryGetValue("9915", out winTitle))
            {
                WinTitle.Text = winTitle;
            }
            if (MainWindow.Lang.TryGetValue("0102", out winTitle))
            {
                tblockOKBtn.Text = winTitle;
            }
            //Context Menu
            if (MainWindow.Lang.TryGetValue("2336", out winTitle))
            {
                cmReminder.Header = winTitle;
            }

            // Clears any existing rows before the view is used; LoadTransactions fills them again.
            this.lstvTrans.Items.Clear();

            // These names are read from the same keys (9902, 9901) used for the Income and Expense
            // headers, so the header comparison below finds those two columns.
            string incomeName = "Income";
            string expenseName = "Expense";
            string langText = "";
            if (MainWindow.Lang.TryGetValue("9902", out langText))
            {
                incomeName = langText;
            }
            if (MainWindow.Lang.TryGetValue("9901", out langText))
            {
                expenseName = langText;
            }

            GridView columnsView = (GridView)this.lstvTrans.View;
            // Columns are matched to templates by header text, so the match depends on the
            // localized header strings being distinct from each other and from "#".
            foreach (GridViewColumn column in columnsView.Columns)
            {
                string header = column.Header as string;
                if (header == "#")
                {
                    column.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (header == colNames[8])
                {
                    column.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DaysLeft");
                }
                else if (header == incomeName)
                {
                    column.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (header == expenseName)
                {
                    column.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else
                {
                    // Setting the width to the actual width and then back to NaN makes WPF
                    // auto-size the column again from its current content.
                    if (double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }
                    column.Width = double.NaN;
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows and TransConn from MainWindow.Transactions. ind3 counts every
        /// transaction and ind/ind2 count reminders only, so each TransConn entry pairs a
        /// zero-based transaction position with a zero-based row position. For example, if only the
        /// 1st and 4th transactions have Remind set, TransConn receives (0,0) and (3,1).
        /// </summary>
        private void LoadTransactions()
        {
            this.lstvTrans.Items.Clear();

            TransConn.Clear();
            int ind = 0;
            int ind2 = 0;
            int ind3 = 0;
            foreach (Transact Trans in MainWindow.Transactions)
            {
                ind3++;
                if (Trans.Remind == true)
                {
                    ind++;
                    ind2++;

                    // IE 0 puts the formatted amount in PriceI and IE 1 puts it in PriceE, so each
                    // row has only one of the two amount properties.
                    if (Trans.IE == 0)
                    {
                        this.lstvTrans.Items.Add(new
                        {
                            No = ind,
                            Date = Trans.Date.ToShortDateString(),
                            DaysLeft = (Trans.Date - DateTime.Today).TotalDays,
                            Name = Trans.Name,
                            Category = this.AddTransferToList(Trans.Category, Trans.IE),
                            Subcategory = Trans.SubCategory,
                            PriceI = this.StringToCurrency(Trans.Price),
                            Account = Trans.Account,
                            Note = Trans.Note
                        });
                    }
                    if (Trans.IE == 1)
                    {
                        this.lstvTrans.Items.Add(new
                        {
                            No = ind,
                            Date = Trans.Date.ToShortDateString(),
                            DaysLeft = (Trans.Date - DateTime.Today).TotalDays,
                            Name = Trans.Name,
                            Category = this.AddTransferToList(Trans.Category, Trans.IE),
                            Subcategory = Trans.SubCategory,
                            PriceE = this.StringToCurrency(Trans.Price),
                            Account = Trans.Account,
                            Note = Trans.Note
                        });
                    }

                    // A TransConn entry is added for every reminder, whatever its IE value.
                    TransConn.Add(new TransConnection(ind3 - 1,ind2 - 1));
                }
            }
        }

        /// <summary>
        /// Fills selectedIndices with the row positions of the selected items, highest first.
        /// Negating, sorting ascending and negating back reverses the order: rows 2, 0, 5 become
        /// -2, 0, -5, then sort to -5, -2, 0, and come back as 5, 2, 0.
        /// </summary>
        private void GetSelectedIndices()
        {
            List<int> selectedUIIndices = new List<int>();
            selectedUIIndices.Clear();
            this.selectedIndices.Clear();

            foreach (object curItem in this.lstvTrans.SelectedItems)
            {
                selectedUIIndices.Add(-1 * this.lstvTrans.Items.IndexOf(curItem));
            }

            selectedUIIndices.Sort();
            foreach (int Item in selectedUIIndices)
            {
                this.selectedIndices.Add(-1 * (Item));
            }
        }

        /// <summary>
        /// Returns originalName with " (Transfer)" appended when any category in
        /// MainWindow.TransCategories has the same name and type and a Number above 10000;
        /// otherwise it returns the name unchanged. The suffix is built from originalName each
        /// time, so several matching categories still add it only once.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType)
        {
            string name = "";

            name = originalName;
            foreach (TransCat _Cat in MainWindow.TransCategories)
            {
                if (_Cat.Name == originalName && _Cat.CategoryType == categoryType && _Cat.Number > 10000)
                {
                    name = originalName + " (Transfer)";
                }
            }

            return name;
        }

        /// <summary>
        /// Formats sum with thousands separators and the decimal count of the first currency,
        /// followed by a space and, if ShowCurrencyCode is set, that currency's code. For example,
        /// 1234.5 with Dec 2 and code "EUR" gives "1,234.50 EUR" under a culture that uses comma
        /// grouping. If Dec is outside 0 to 4, no case matches and the result is an empty string.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string convertedSum = "";
            string codeC = "";
            if (MainWindow.ShowCurrencyCode == true)
            {
                codeC = MainWindow.Currencies[0].Code;
            }
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:  
                        convertedSum = sum.ToString("#,##0") + " " + codeC;
                                    break;
                case 1:
                        convertedSum = sum.ToString("#,##0.0") + " " + codeC;
                                    break;
                case 2:
                        convertedSum = sum.ToString("#,##0.00") + " " + codeC;
                                    break;
                case 3:
                        convertedSum = sum.ToString("#,##0.000") + " " + codeC;
                                    break;
                case 4:
                        convertedSum = sum.ToString("#,##0.0000") + " " + codeC;
                                    break;
            }
            return convertedSum;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Size is saved only in the normal state, so a maximized or minimized size is not
            // stored. Each key is removed before it is added so that Add never meets an existing
            // key.
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                MainWindow.winSizes.Remove(this.WinName + "W");
                MainWindow.winSizes.Remove(this.WinName + "H");
                MainWindow.winSizes.Add(this.WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(this.WinName + "H", this.ActualHeight);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey carries the key while Alt is held, so Alt+minus shrinks the window by a
            // factor of 1.1; for example, a width of 1100 becomes 1000.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// Runs only when the list has rows and at least one is selected. Each selected row is
        /// mapped through TransConn to its transaction, and when RTransNo is 0 that entry is
        /// replaced by a new Transact built from its fields, with false passed in the argument
        /// after RTransNo.
        /// </summary>
        private void cmReminder_Click(object sender, RoutedEventArgs e)
        {
            if (this.lstvTrans.Items.Count > 0)
            {
                if (this.lstvTrans.SelectedIndex != -1)
                {
                    GetSelectedIndices();

                    foreach (int indObj in selectedIndices)
                    {
                        foreach (TransConnection TransConObj in TransConn)
                        {
                            if (indObj == TransConObj.List)
                            {
                                if (MainWindow.Transactions[TransConObj.Trans].RTransNo == 0)
                                {
                                    // The copy is inserted at the same position and the original,
                                    // which moves to position + 1, is then removed. This keeps
                                    // every other entry at its index, so the remaining TransConn
                                    // positions still point at the right transactions.
                                    MainWindow.Transactions.Insert(TransConObj.Trans, new Transact(
                                    MainWindow.Transactions[TransConObj.Trans].IE,
                                    MainWindow.Transactions[TransConObj.Trans].Name,
                                    MainWindow.Transactions[TransConObj.Trans].Price,
                                    MainWindow.Transactions[TransConObj.Trans].Date,
                                    MainWindow.Transactions[TransConObj.Trans].Category,
                                    MainWindow.Transactions[TransConObj.Trans].SubCategory,
                                    MainWindow.Transactions[TransConObj.Trans].Account,
                                    MainWindow.Transactions[TransConObj.Trans].Note,
                                    MainWindow.Transactions[TransConObj.Trans].RTransNo,
                                    false,
                                    MainWindow.Transactions[TransConObj.Trans].Payee,
                                    MainWindow.Transactions[TransConObj.Trans].Spender,
                                    MainWindow.Transactions[TransConObj.Trans].StrforBool,
                                    MainWindow.Transactions[TransConObj.Trans].Tag1,
                                    MainWindow.Transactions[TransConObj.Trans].Tag2,
                                    MainWindow.Transactions[TransConObj.Trans].Tag3));

                                    MainWindow.Transactions.RemoveAt(TransConObj.Trans + 1);
                                }
                            }
                        }
                    }
                }

                // Rebuilds the rows and TransConn from the changed collection. The flags below are
                // set whenever the list had rows, even if no entry was replaced.
                LoadTransactions();

                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
            }
        }

    }
}
