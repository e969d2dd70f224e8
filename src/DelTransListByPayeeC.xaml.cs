/*
 * Lists, in a dialog, every transaction in MainWindow.Transactions whose payee equals delPayee,
 * and records whether the user confirmed deleting that payee and which other payee, if any, should
 * receive its transactions. On load, SetLanguageText builds the list's GridView columns and
 * translated labels. LoadTransactionsToList then fills rows with anonymous objects whose property
 * names match those column bindings, and LoadPayeesToCboxList fills the transfer choice. Nothing
 * is returned directly: the buttons write PayeeWinC.deletePayee and PayeeWinC.transferPayee before
 * closing. Closing in the normal state stores the window size in MainWindow.winSizes under keys
 * built from WinName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace obbevan
{
    public partial class DelTransListByPayeeC : Window
    {
        /// <summary>
        /// Prefix for the size keys written in Window_Closing, giving "DelTransListByPayeeCW" and
        /// "DelTransListByPayeeCH".
        /// </summary>
        public string WinName = "DelTransListByPayeeC";
        /// <summary>
        /// Payee whose transactions are listed. It must be set before the window loads, because
        /// both the transaction filter and the payee choice list compare against it; with the empty
        /// default, only transactions whose Payee is empty would be listed.
        /// </summary>
        public string delPayee = "";

        public DelTransListByPayeeC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SetLanguageText must run before LoadTransactionsToList, which casts
        /// lviewTransactions.View to the GridView built there and picks cell templates by comparing
        /// column headers.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguageText();
            LoadTransactionsToList();

            LoadPayeesToCboxList();
        }

        /// <summary>
        /// Each label starts in English and is replaced only when MainWindow.Lang holds its key, so
        /// a missing key leaves the English text rather than an empty one.
        /// </summary>
        private void SetLanguageText()
        {
            string Type = "Type";
            string Name = "Name";
            string Date = "Date";
            string Category = "Category";
            string Subcategory = "Subcategory";
            string Income = "Income";
            string Expense = "Expense";
            string Account = "Account";
            string Payee = "Payee";
            string Reminder = "Reminder";
            string Notes = "Notes";
            string Attachment = "Attachment";
            string Link = "Link";
            string VOID = "Void";
            string Calendar = "Calendar";

            string translation = ""; //To support languages other than English

            if (MainWindow.Lang.TryGetValue("9909", out translation))
                Type = translation;
            if (MainWindow.Lang.TryGetValue("9900", out translation))
                Name = translation;
            if (MainWindow.Lang.TryGetValue("9910", out translation))
                Date = translation;
            if (MainWindow.Lang.TryGetValue("9903", out translation))
                Category = translation;
            if (MainWindow.Lang.TryGetValue("9904", out translation))
                Subcategory = translation;
            if (MainWindow.Lang.TryGetValue("9902", out translation))
                Income = translation;
            if (MainWindow.Lang.TryGetValue("9901", out translation))
                Expense = translation;
            if (MainWindow.Lang.TryGetValue("9905", out translation))
                Account = translation;
            if (MainWindow.Lang.TryGetValue("9926", out translation))
                Payee = translation;
            if (MainWindow.Lang.TryGetValue("9914", out translation))
                Reminder = translation;
            if (MainWindow.Lang.TryGetValue("9907", out translation))
                Notes = translation;
            if (MainWindow.Lang.TryGetValue("2502", out translation))
                Attachment = translation;
            if (MainWindow.Lang.TryGetValue("2520", out translation))
                Link = translation;
            if (MainWindow.Lang.TryGetValue("2339", out translation))
                VOID = translation;
            if (MainWindow.Lang.TryGetValue("0400", out translation))
                Calendar = translation;

            #region Set Account List Language
            // Column order here is the display order. Each DisplayMemberBinding path names a
            // property of the anonymous rows added in LoadTransactionsToList, so renaming either
            // side leaves that column blank without any error.
            GridView gv2 = new GridView();
            gv2.AllowsColumnReorder = true;
            
            // The "#", Income and Expense columns have no binding. LoadTransactionsToList gives
            // them cell templates found by their headers, so these headers must stay equal to the
            // text it looks for.
            gv2.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), 
                Header = "#", Width = Double.NaN });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("TypeofTrans"),
                Header = Type, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Name"),
                Header = Name, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = Date, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = Category, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Subcategory"),
                Header = Subcategory, Width = Double.NaN
            });
            // The Income and Expense headers come from keys 9902 and 9901, the same keys
            // LoadTransactionsToList translates, so both methods arrive at the same header text.
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = Income, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = Expense, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Account"),
                Header = Account, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Payee"),
                Header = Payee, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Remind"),
                Header = Reminder, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Vo"),
                Header = VOID, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Cal"),
                Header = Calendar, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Link1"),
                Header = Link, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Attachment1"),
                Header = Attachment, Width = Double.NaN
            });
            gv2.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = Notes, Width = Double.NaN
            });

            lviewTransactions.View = gv2;
            #endregion

            // The window's text blocks are translated the same way; any key not found keeps the
            // text set in the markup.
            string translation2 = "";
            
            if (MainWindow.Lang.TryGetValue("1400", out translation2))
                tblockWinTitle.Text = translation2;
            if (MainWindow.Lang.TryGetValue("9800", out translation2))
                tblockWarning.Text = translation2;
            if (MainWindow.Lang.TryGetValue("1552", out translation2))
                tblockWarningText.Text = translation2;
            if (MainWindow.Lang.TryGetValue("1403", out translation2))
                tblockTransList.Text = translation2;
            if (MainWindow.Lang.TryGetValue("1404", out translation2))
                tblockTransOpt.Text = translation2;
            if (MainWindow.Lang.TryGetValue("1405", out translation2))
                tblockTransTo.Text = translation2;
            if (MainWindow.Lang.TryGetValue("0956", out translation2))
                tblockDelAcc.Text = translation2;
            if (MainWindow.Lang.TryGetValue("0956", out translation2))
                tblockDelAccBtn.Text = translation2;
            if (MainWindow.Lang.TryGetValue("0104", out translation2))
                tblockCancelBtn.Text = translation2;
            if (MainWindow.Lang.TryGetValue("9926", out translation2))
                tblockAcc.Text = translation2;
        }

        /// <summary>
        /// Rebuilds the rows from scratch: it sets cell templates, then adds one row per
        /// transaction of delPayee, numbered from 1 in the order of MainWindow.Transactions.
        /// </summary>
        private void LoadTransactionsToList()
        {
            #region Language
            // Only Income and Expense must match column headers; the On/Off and Show/Hide words
            // fill the Reminder, Void and Calendar cells.
            string Income = "Income";
            string Expense = "Expense";
            string on = "On";
            string off = "Off";
            string display = "Show";
            string hide = "Hide";

            string translation = ""; //To support languages other than English

            if (MainWindow.Lang.TryGetValue("9902", out translation))
                Income = translation;
            if (MainWindow.Lang.TryGetValue("9901", out translation))
                Expense = translation;
            if (MainWindow.Lang.TryGetValue("2346", out translation))
                on = translation;
            if (MainWindow.Lang.TryGetValue("2347", out translation))
                off = translation;
            if (MainWindow.Lang.TryGetValue("2345", out translation))
                display = translation;
            if (MainWindow.Lang.TryGetValue("2344", out translation))
                hide = translation;
            #endregion

            string rec = "";
            int i = 0;

            // Clearing first lets the method run again without duplicating rows.
            lviewTransactions.Items.Clear();

            string attachcount = "";
            string linkscount = "";
            string remindtext = "";
            string voidtext = "";
            string Calendar = "";

            #region Fit GridView To View
            foreach (var column in ((GridView)lviewTransactions.View).Columns)
            {
                // Matching on header text ties these templates to the strings set in
                // SetLanguageText.
                if (column.Header == "#")
                {
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (column.Header == Income)
                {
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (column.Header == Expense)
                {
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");

                }
                else
                {
                    // Assigning the measured width and then NaN again makes an auto-sized column
                    // recompute its width for the rows about to be added, instead of keeping a
                    // width fitted to earlier content.
                    if (Double.IsNaN(column.Width))
                        column.Width = column.ActualWidth;

                    column.Width = Double.NaN;
                }
            }
            #endregion

            #region Display With Language
            // Only exact, case-sensitive equality with delPayee selects a transaction; i counts
            // the matches and becomes the row number.
            foreach (var item in MainWindow.Transactions)
            {
                if (item.Payee == delPayee)
                {
                    i++;

                    // Any non-zero RTransNo marks the transaction as recurring; these two words
                    // are not translated.
                    if (item.RTransNo != 0)
                        rec = "Recurring";
                    else
                        rec = "Single";

                    if (item.Remind)
                        remindtext = on;
                    else
                        remindtext = off;

                    // StrforBool holds flags by position: character 0 is Void, and character 1 is
                    // the calendar setting, where '1' means hide. For "10" the row shows Void as
                    // On and Calendar as Show; a shorter string counts its missing flags as off.
                    if (StringToBool(item.StrforBool, 0))
                        voidtext = on;
                    else
                        voidtext = off;

                    if (StringToBool(item.StrforBool, 1))
                        Calendar = hide;
                    else
                        Calendar = display;

                    // Reset for each transaction, so a null or empty list shows "-" instead of the
                    // previous row's count.
                    attachcount = "-";
                    if (item.AttachedFiles != null)
                    {
                        if (item.AttachedFiles.Count == 0)
                            attachcount = "-";
                        else
                            attachcount = item.AttachedFiles.Count.ToString();
                    }

                    linkscount = "-";
                    if (item.Links != null)
                    {
                        if (item.Links.Count == 0)
                            linkscount = "-";
                        else
                            linkscount = item.Links.Count.ToString();
                    }

                    // IE 0 puts the formatted amount in TransInPrice and IE 1 in TransExPrice; the
                    // two rows are otherwise identical. The note loses its CRLF line breaks, with
                    // no space inserted, and is trimmed, keeping it on one line.
                    if (item.IE == 0)
                        lviewTransactions.Items.Add(new
                        {
                            No = i,
                            TypeofTrans = rec,
                            Name = item.Name,
                            Date = item.Date.ToShortDateString(),
                            Category = AddTransferToList(item.Category, item.IE),
                            Subcategory = item.SubCategory,
                            TransInPrice = StringToCurrency(item.Price),
                            Account = item.Account,
                            Payee = item.Payee,
                            Remind = remindtext,
                            Note = item.Note.Replace("\r\n", "").Trim(),
                            Attachment1 = attachcount,
                            Link1 = linkscount,
                            Vo = voidtext,
                            Cal = Calendar
                        });

                    if (item.IE == 1)
                        lviewTransactions.Items.Add(new
                        {
                            No = i,
                            TypeofTrans = rec,
                            Name = item.Name,
                            Date = item.Date.ToShortDateString(),
                            Category = AddTransferToList(item.Category, item.IE),
                            Subcategory = item.SubCategory,
                            TransExPrice = StringToCurrency(item.Price),
                            Account = item.Account,
                            Payee = item.Payee,
                            Remind = remindtext,
                            Note = item.Note.Replace("\r\n", "").Trim(),
                            Attachment1 = attachcount,
                            Link1 = linkscount,
                            Vo = voidtext,
                            Cal = Calendar
                        });
                }
            }
            #endregion
        }

        /// <summary>
        /// Formats with the decimal count of the first entry in MainWindow.Currencies, grouping
        /// thousands by the current culture, then appends a space and the currency code when
        /// ShowCurrencyCode is set. For example, 1234.5 with Dec 2 gives "1,234.50 " in an English
        /// culture; the trailing space stays even without a code. A Dec outside 0 to 4 matches no
        /// case and returns an empty string.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string final = "";
            string currSymbol = "";

            if (MainWindow.ShowCurrencyCode)
            {
                currSymbol = MainWindow.Currencies[0].Code;
            }

            switch (MainWindow.Currencies[0].Dec)
            {
                case (0):
                    final = sum.ToString("#,##0") + " " + currSymbol;
                    break;
                case (1):
                    final = sum.ToString("#,##0.0") + " " + currSymbol;
                    break;
                case (2):
                    final = sum.ToString("#,##0.00") + " " + currSymbol;
                    break;
                case (3):
                    final = sum.ToString("#,##0.000") + " " + currSymbol;
                    break;
                case (4):
                    final = sum.ToString("#,##0.0000") + " " + currSymbol;
                    break;
            }

            return final;
        }
        
        /// <summary>
        /// Index 0 is always the "delete without transfer" entry, which btnDelete_Click relies on.
        /// The payee being deleted is left out, so its transactions cannot be moved to itself.
        /// Pre-selecting entry 0 makes plain deletion the default.
        /// </summary>
        private void LoadPayeesToCboxList()
        {
            string deleteWithoutTransfer = "Delete without transfer";
            string translation = ""; //To support languages other than English

            if (MainWindow.Lang.TryGetValue("1408", out translation))
                deleteWithoutTransfer = translation;

            cboxTransfer.Items.Clear();
            cboxTransfer.Items.Add(deleteWithoutTransfer);

            foreach (Payee cat in MainWindow.Payees)
            {
                if (cat.Description != delPayee)
                {
                    cboxTransfer.Items.Add(cat.Description);
                }
            }

            cboxTransfer.SelectedValue = deleteWithoutTransfer;
        }
        
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The outcome passes through static fields on PayeeWinC rather than a return value:
            // deletePayee 1 means confirmed, and transferPayee carries the target payee's
            // description or an empty string.
            PayeeWinC.deletePayee = 1;

            // Index 0 (delete without transfer) and -1 (nothing selected) both mean no transfer.
            if (cboxTransfer.SelectedIndex != 0 && cboxTransfer.SelectedIndex != -1)
            {
                PayeeWinC.transferPayee = cboxTransfer.SelectedValue.ToString();
            }
            else
            {
                PayeeWinC.transferPayee = "";
            }

            this.Close();
        }

        /// <summary>
        /// Appends " (Transfer)" when MainWindow.TransCategories holds a category with the same
        /// name and type whose Number exceeds 10000, the range this code treats as transfer
        /// categories. For "Savings" with type 1 and Number 10003, the list shows "Savings
        /// (Transfer)"; with no match, the name comes back unchanged.
        /// </summary>
        public string AddTransferToList (string originalName, byte categoryType)
        {
            string modifiedName = "";
            modifiedName = originalName;

            foreach (TransCat catSelected in MainWindow.TransCategories)
            { //Assume maximum 10,000 Transaction Categories yet to reach this point
                if (catSelected.Name == originalName && catSelected.CategoryType == categoryType && catSelected.Number > 10000)
                {
                    modifiedName = originalName + " (Transfer)";
                }
            }

            return modifiedName;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling resets deletePayee to 0, so a 1 left over from an earlier dialog does not
            // count as confirmation.
            PayeeWinC.deletePayee = 0;
            this.Close();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The title-bar close button counts as cancel, the same as btnCancel_Click.
            PayeeWinC.deletePayee = 0;

            this.Close();
        }

        /// <summary>
        /// Lets the window be dragged from whatever element raises this handler; DragMove requires
        /// the left mouse button to be held down.
        /// </summary>
        void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The size is saved only in the normal state, so maximized or minimized dimensions are
            // not stored. Removing both keys first keeps Add from clashing with values stored by
            // an earlier close.
            if (this.WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey carries the key when Alt is held, so Alt+minus shrinks the window by a
            // factor of 1.1 on each press; for example, 1100 by 660 becomes 1000 by 600.
            if (e.SystemKey == System.Windows.Input.Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// Returns true only when s1 has a character at index pos and that character is '1'. An
        /// empty string, or any other character, gives false.
        /// </summary>
        private bool StringToBool (string s1, byte pos)
        {
            bool a = false;
            if (s1.Length > pos && s1[pos] == '1') a = true;
            return a;
        }       
    }
}
