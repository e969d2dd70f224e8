/*
 * Maintains the recurring transactions of MainWindow.Recurrences: it lists them in a localized
 * grid, lets the user add, edit, delete or convert one, and expands each into dated entries of
 * MainWindow.Transactions. Selecting a row copies its recurrence into the form and into the static
 * BTrans list. btnSave_Click validates the form and, when exactly one base transaction is staged,
 * rebuilds the recurrence through AddToRec. Saving deletes the entries generated under a
 * recurrence number and regenerates them, using the same stepping that ListingTransToRecList uses
 * for previews. Rows match MainWindow.Recurrences by position, so LoadRecToList rebuilds the list
 * after every change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using Brushes = System.Windows.Media.Brushes;
using MessageBox = System.Windows.MessageBox;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for RecWindowS.xaml
    /// </summary>
    public partial class RecWindowS : Window
    {
        /// <summary>
        /// Key prefix for this window's saved size. Window_Closing stores WinName + "W" and WinName
        /// + "H" in MainWindow.winSizes, so renaming it leaves earlier saved sizes unused.
        /// </summary>
        public String WinName = "RecWindowS";

        /// <summary>
        /// Created together with the window. The code refers to RecTransList.ListTransactions,
        /// which by C# name lookup means this field if ListTransactions is an instance member and
        /// the type if it is static.
        /// </summary>
        private RecTransList RecTransList = new RecTransList();

        /// <summary>
        /// Staging list for the base transaction of the recurrence being edited. btnSave_Click
        /// saves only when it holds exactly one entry, and AddToRec and AddToRecInverse copy from
        /// BTrans[0]. Being static, it is shared by every RecWindowS instance and keeps its content
        /// after the window closes. btnNew_Click empties it and lviewRec_SelectionChanged replaces
        /// it.
        /// </summary>
        public static List<Transact> BTrans = new List<Transact>();
        /// <summary>
        /// Account and IE value read only by AddToRecInverse for the second recurrence of a pair.
        /// This class reads them but never assigns them.
        /// </summary>
        public static String acc_inv = "";
        public static Byte ie_inv = 0;
        /// <summary>
        /// Read and reset by btnSave_Click. When it is set during a new-recurrence save,
        /// AddToRecInverse adds a second recurrence right after the first and the flag goes back to
        /// false. The edit path neither reads nor resets it.
        /// </summary>
        public static Boolean needInverse = false;

        public RecWindowS()
        {
            InitializeComponent();
        }

        void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// DragMove only works while the left mouse button is pressed, so this handler has to stay
        /// attached to a button-down event.
        /// </summary>
        private void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Order matters here. SetLanguageText installs the GridView that LoadRecToList casts
        /// lviewRec.View to, so the list can only be filled after it. Selecting row 0 raises
        /// lviewRec_SelectionChanged, which copies the first recurrence into the form and into
        /// BTrans. With an empty list nothing is selected and the form is not filled.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguageText();
            LoadDayNames();
            LoadRecToList();
            if (lviewRec.Items.Count != 0)
            {
                lviewRec.SelectedIndex = 0;
            }
            // Moves keyboard focus to the first focusable element in tab order, so keys work
            // without a click.
            MoveFocus(new System.Windows.Input.TraversalRequest
                (System.Windows.Input.FocusNavigationDirection.First));

            //Home Screen day first 
            if (MainWindow.ReservedProgramIntParam2 == 1)
            {
                // A value of 1 makes both pickers start their weeks on Monday, 0 (below) on
                // Sunday; any other value keeps the DatePicker's own default.
                dpStart.FirstDayOfWeek = DayOfWeek.Monday;
                dpEnd.FirstDayOfWeek = DayOfWeek.Monday;
            }
            if (MainWindow.ReservedProgramIntParam2 == 0)
            {
                dpStart.FirstDayOfWeek = DayOfWeek.Sunday;
                dpEnd.FirstDayOfWeek = DayOfWeek.Sunday;
            }
        }

        #region CLASS - downloads needed text data from all languages

        /// <summary>
        /// Every caption starts with an English default and is replaced only when MainWindow.Lang
        /// has the key, so an absent key leaves the English text rather than an empty label. The
        /// GridView is built in code, and LoadRecToList later finds its columns by their headers.
        /// </summary>
        void SetLanguageText()
        {
            string lWork = "Name";
            string lDate = "Start date";
            string lCat = "Category";
            string lSub = "Subcategory";
            string lInc = "Income";
            string lExp = "Expense";
            string lAcc = "Account";
            string lNote = "Notes";
            string lStr = "";
            if (MainWindow.Lang.TryGetValue("9900", out lStr)) { lWork = lStr; }
            if (MainWindow.Lang.TryGetValue("1202", out lStr)) { lDate = lStr; }
            if (MainWindow.Lang.TryGetValue("9903", out lStr)) { lCat = lStr; }
            if (MainWindow.Lang.TryGetValue("9904", out lStr)) { lSub = lStr; }
            if (MainWindow.Lang.TryGetValue("9902", out lStr)) { lInc = lStr; }
            if (MainWindow.Lang.TryGetValue("9901", out lStr)) { lExp = lStr; }
            if (MainWindow.Lang.TryGetValue("9905", out lStr)) { lAcc = lStr; }
            if (MainWindow.Lang.TryGetValue("9907", out lStr)) { lNote = lStr; }
            // Width NaN makes each column size to its content. AllowsColumnReorder lets the user
            // drag headers into a different order.
            GridView gridView = new GridView();
            gridView.AllowsColumnReorder = true;
            // The "#" header is a fixed literal and is never localized. LoadRecToList recognizes
            // this column by comparing Header with "#" and gives it the RTransNo template, since
            // the column has no DisplayMemberBinding.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Name"),
                Header = lWork,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("SDate"),
                Header = lDate,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Category"),
                Header = lCat,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Subcategory"),
                Header = lSub,
                Width = Double.NaN
            });
            // The Income and Expense columns have no DisplayMemberBinding. LoadRecToList finds
            // them by their localized headers and assigns the cell templates that show PriceI or
            // PriceE.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = lInc,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = lExp,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Account"),
                Header = lAcc,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Note"),
                Header = lNote,
                Width = Double.NaN
            });
            // Replaces whatever view lviewRec had; LoadRecToList relies on this being a GridView
            // when it casts.
            lviewRec.View = gridView;
            // Window and control captions; each one is overwritten only when its key is present.
            string lStr2 = "";
            if (MainWindow.Lang.TryGetValue("0263", out lStr2)) { tblockWinTitle.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1201", out lStr2)) { tblockRecTransList.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1203", out lStr2)) { tblockNewTransBtn.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1204", out lStr2)) { tblockDelTransBtn.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("9908", out lStr2)) { tblockDetails.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1205", out lStr2)) { tblockRange.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1206", out lStr2)) { tblockStart.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1207", out lStr2)) { rbEndOcc.Content = lStr2; }
            if (MainWindow.Lang.TryGetValue("1208", out lStr2)) { tblockAllOcc.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1209", out lStr2)) { rbEndDate.Content = lStr2; }
            if (MainWindow.Lang.TryGetValue("1210", out lStr2)) { tblockEditBtn.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1211", out lStr2)) { tblockRecPatt.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1212", out lStr2)) { rbDaily.Content = lStr2; }
            if (MainWindow.Lang.TryGetValue("1215", out lStr2)) { rbWeekly.Content = lStr2; }
            if (MainWindow.Lang.TryGetValue("1217", out lStr2)) { rbMonthly.Content = lStr2; }
            if (MainWindow.Lang.TryGetValue("1219", out lStr2)) { rbYearly.Content = lStr2; }
            // The same text goes to tb1, tb3, tb5 and tb7, while tb2, tb4, tb6 and tb8 each get a
            // key of their own.
            if (MainWindow.Lang.TryGetValue("1213", out lStr2)) { tb1.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1213", out lStr2)) { tb3.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1213", out lStr2)) { tb5.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1213", out lStr2)) { tb7.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1214", out lStr2)) { tb2.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1216", out lStr2)) { tb4.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1218", out lStr2)) { tb6.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1220", out lStr2)) { tb8.Text = lStr2; }
            if (MainWindow.Lang.TryGetValue("1232", out lStr2)) { tblockSaveBtn.Text = lStr2; }
            // btnTrans and cmConvert share one caption key, and btnList and cmTransList share
            // another.
            if (MainWindow.Lang.TryGetValue("1235", out lStr2)) { btnTrans.ToolTip = lStr2; }
            if (MainWindow.Lang.TryGetValue("1403", out lStr2)) { btnList.ToolTip = lStr2; }
            if (MainWindow.Lang.TryGetValue("1403", out lStr2)) { cmTransList.Header = lStr2; }
            if (MainWindow.Lang.TryGetValue("1235", out lStr2)) { cmConvert.Header = lStr2; }
        }
        #endregion

        #region CLASS - build WeekDays

        /// <summary>
        /// Labels the seven weekday checkboxes with day names taken from consecutive days after a
        /// fixed reference date. That date falls on a Monday, so cboxH shows Monday and so on
        /// through cboxV, which shows Sunday. This is the same order in which AddRecurrenceToTrans
        /// maps the flags H to V onto day0 to day6. The "dddd" format follows the current culture,
        /// so labels are localized while the stored flags keep their fixed meaning.
        /// </summary>
        void LoadDayNames()
        {
            DateTime knownThusday = new DateTime(2014, 12, 8);
            cboxH.Content = knownThusday.AddDays(0).ToString("dddd");
            cboxK.Content = knownThusday.AddDays(1).ToString("dddd");
            cboxSzer.Content = knownThusday.AddDays(2).ToString("dddd");
            cboxC.Content = knownThusday.AddDays(3).ToString("dddd");
            cboxP.Content = knownThusday.AddDays(4).ToString("dddd");
            cboxSzom.Content = knownThusday.AddDays(5).ToString("dddd");
            cboxV.Content = knownThusday.AddDays(6).ToString("dddd");
        }
        #endregion

        #region CLASS - load recurrences into list

        /// <summary>
        /// Rebuilds the rows from MainWindow.Recurrences in list order and re-applies the cell
        /// templates and auto widths. RTransNo is the 1-based position, not the recurrence's No:
        /// recurrences numbered 3, 7 and 9 show as rows 1, 2 and 3. Clearing Items drops the
        /// selection, which raises lviewRec_SelectionChanged and disables the edit panel, so
        /// callers reselect afterwards.
        /// </summary>
        private void LoadRecToList()
        {
            string lInc = "Income";
            string lExp = "Expense";
            string lStr = "";
            // These lookups must match the ones in SetLanguageText, or the header comparisons
            // below will not find the Income and Expense columns.
            if (MainWindow.Lang.TryGetValue("9902", out lStr)) { lInc = lStr; }
            if (MainWindow.Lang.TryGetValue("9901", out lStr)) { lExp = lStr; }
            lviewRec.Items.Clear();
            int lCount = 0;
            // The cast requires SetLanguageText to have installed a GridView first.
            GridView ly = (GridView)lviewRec.View;
            foreach (GridViewColumn coll in ly.Columns)
            {
                // Header is typed object, so == here compares references, not text. It matches
                // because each header was set from the same literal or the same MainWindow.Lang
                // entry. A header string built any other way would make these branches miss, and
                // the price and number columns would lose their templates.
                if (coll.Header == "#")
                {
                    coll.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_RTransNo");
                }
                else if (coll.Header == lInc)
                {
                    coll.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (coll.Header == lExp)
                {
                    coll.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else
                {
                    // A width already at NaN does not re-measure when rows change. Setting it to
                    // the current ActualWidth and back to NaN makes WPF auto-size the column again
                    // for the new content.
                    if (Double.IsNaN(coll.Width)) { coll.Width = coll.ActualWidth; }
                    coll.Width = Double.NaN;
                }
            }
            // lCount advances for every recurrence, including one that gets no row, so RTransNo
            // always equals the position in MainWindow.Recurrences plus one.
            foreach (Recurrence lTmpRec in MainWindow.Recurrences)
            {
                lCount++;
                // Rows use two anonymous shapes that differ only in PriceI or PriceE, depending on
                // IE. The cell templates and bindings must name those properties. A recurrence
                // with an IE other than 0 or 1 gets no row, so list indexes would no longer match
                // MainWindow.Recurrences.
                if (lTmpRec.BTrans.IE == 0)
                {
                    lviewRec.Items.Add(new
                    {
                        RTransNo = lCount,
                        Name = lTmpRec.BTrans.Name,
                        SDate = lTmpRec.SDate.ToShortDateString(),
                        Category = AddTransferToList(lTmpRec.BTrans.Category, lTmpRec.BTrans.IE),
                        Subcategory = lTmpRec.BTrans.SubCategory,
                        PriceI = StringToCurrency(lTmpRec.BTrans.Price),
                        Account = lTmpRec.BTrans.Account,
                        Note = lTmpRec.BTrans.Note
                    });
                }
                if (lTmpRec.BTrans.IE == 1)
                {
                    lviewRec.Items.Add(new
                    {
                        RTransNo = lCount,
                        Name = lTmpRec.BTrans.Name,
                        SDate = lTmpRec.SDate.ToShortDateString(),
                        Category = AddTransferToList(lTmpRec.BTrans.Category, lTmpRec.BTrans.IE),
                        Subcategory = lTmpRec.BTrans.SubCategory,
                        PriceE = StringToCurrency(lTmpRec.BTrans.Price),
                        Account = lTmpRec.BTrans.Account,
                        Note = lTmpRec.BTrans.Note
                    });
                }
            }
        }

        /// <summary>
        /// Formats an amount with group separators and the number of decimals set by
        /// MainWindow.Currencies[0], which must exist. Example: 1234.5 with Dec 2 gives "1,234.50"
        /// in a culture that uses comma grouping, followed by a space and the code. With
        /// ShowCurrencyCode off, only the trailing space follows. A Dec value outside 0 to 4 hits
        /// no case and returns an empty string. The formats round: 2.56 with Dec 1 gives "2.6".
        /// </summary>
        private String StringToCurrency(Decimal sum)
        {
            string _strValue = "";
            string _strCode = "";
            if (MainWindow.ShowCurrencyCode)
            {
                _strCode = MainWindow.Currencies[0].Code;
            }
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    _strValue = sum.ToString("#,##0") + " " + _strCode;
                    break;
                case 1:
                    _strValue = sum.ToString("#,##0.0") + " " + _strCode;
                    break;
                case 2:
                    _strValue = sum.ToString("#,##0.00") + " " + _strCode;
                    break;
                case 3:
                    _strValue = sum.ToString("#,##0.000") + " " + _strCode;
                    break;
                case 4:
                    _strValue = sum.ToString("#,##0.0000") + " " + _strCode;
                    break;
            }
            return _strValue;
        }
        #endregion

        #region BUTTON - NEW

        /// <summary>
        /// Puts the form into new-recurrence mode. The guard compares the recurrence count with
        /// MainWindow.transactionsInTrial unless activatedOK is set, and returns before any state
        /// changes. The warning caption appends the count of MainWindow.Transactions.
        /// </summary>
        void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindow.Recurrences.Count >= MainWindow.transactionsInTrial && !MainWindow.activatedOK)
            {
                string lMess1 = "Maximum number of transactions in Trial version are 50. Please activate to remove all limitations. Click Registration in Main menu to registration.";
                string lCapt1 = "Warning";
                string lCap = "Number of transactions in current document:";
                string lStr = "";
                string lStr2 = "";
                string lStr3 = "";
                if (MainWindow.Lang.TryGetValue("1815", out lStr)) { lMess1 = lStr; }
                if (MainWindow.Lang.TryGetValue("9800", out lStr2)) { lCapt1 = lStr2; }
                if (MainWindow.Lang.TryGetValue("2317", out lStr3)) { lCap = lStr3; }
                MessageBox.Show(lMess1, lCapt1 + ": " + lCap + " " +
                    MainWindow.Transactions.Count.ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Clearing the selection raises lviewRec_SelectionChanged, which disables grdRecData
            // and btnSave, so the two lines after this one must run afterwards to enable them
            // again. SelectedIndex -1 is also how btnSave_Click tells a new recurrence from a
            // replacement of the selected one.
            lviewRec.SelectedIndex = -1;
            grdRecData.IsEnabled = true;
            btnSave.IsEnabled = true;
            ClearDataFields();
            // With BTrans empty, Save reports that no base transaction is set until BTrans holds
            // an entry again, so a new recurrence cannot silently reuse the data of the row
            // selected before.
            BTrans.Clear();
            // New recurrences default to end-date mode with both dates set to today. Checking
            // rbEndDate runs its handler, which enables dpEnd, and DisplayDate opens the calendars
            // on the current month.
            rbEndDate.IsChecked = true;
            dpStart.SelectedDate = DateTime.Today;
            dpStart.DisplayDate = DateTime.Today;
            dpEnd.SelectedDate = DateTime.Today;
            dpEnd.DisplayDate = DateTime.Today;
        }

        #endregion

        #region BUTTON - DEL

        /// <summary>
        /// Deletes the selected recurrence after confirmation. The dates it produces are listed
        /// first, then a RecTransList dialog opens in mode 1 with its saved size, and only a
        /// WinAnswer of 2 deletes. Generated transactions are removed by number before the
        /// recurrence is removed by position, because both lookups read the selected index. The
        /// three flags mark the document and the recurrences as changed for the rest of the
        /// program.
        /// </summary>
        void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Saved before the list is rebuilt, because LoadRecToList resets the selection.
            int tmpIndex = lviewRec.SelectedIndex;
            if (lviewRec.SelectedIndex != -1)
            {
                ListingTransToRecList();
                RecTransList mwnd = new RecTransList();
                Double wwidth = 0;
                // Restores the dialog's last saved size, stored under the dialog's own WinName.
                if (MainWindow.winSizes.TryGetValue(mwnd.WinName + "W", out wwidth))
                {
                    mwnd.Width = wwidth;
                }
                Double wheight = 0;
                if (MainWindow.winSizes.TryGetValue(mwnd.WinName + "H", out wheight))
                {
                    mwnd.Height = wheight;
                }
                mwnd.RecTransListWinType = 1;
                // ShowDialog blocks until the dialog closes, so WinAnswer holds its final value
                // when it is read below.
                mwnd.ShowDialog();
                if (mwnd.WinAnswer == 2)
                {
                    DelRecurrenceFromTrans(MainWindow.Recurrences[lviewRec.SelectedIndex].No);
                    MainWindow.Recurrences.RemoveAt(lviewRec.SelectedIndex);
                    MainWindow.NeedDocumentSave = true;
                    MainWindow.IsRecChange = true;
                    MainWindow.needUpdate = true;
                }
            }
            // Reselection keeps the cursor near where it was. Deleting row 2 of three leaves two
            // rows, so 2 > 2 fails and row 1 is selected; deleting the only row selects -1. If
            // nothing was selected, tmpIndex is -1, Count > -1 holds and the selection stays -1.
            // After a cancelled dialog the same row is selected again.
            LoadRecToList();
            lviewRec.SelectedIndex = -1;
            ClearDataFields();
            if (lviewRec.Items.Count > tmpIndex)
            {
                lviewRec.SelectedIndex = tmpIndex;
            }
            else
            {
                lviewRec.SelectedIndex = tmpIndex - 1;
            }
        }
        #endregion

        #region BUTTON - SAVE

        /// <summary>
        /// Validates the form in stages before writing anything: the date range, then empty fields
        /// (can1), then parsing (can2), then the staged base transaction. Each failing check shows
        /// its own warning, so one click can raise several message boxes. Only when BTrans holds
        /// exactly one entry does it replace the selected recurrence or add a new one.
        /// </summary>
        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // English defaults, each replaced by its MainWindow.Lang entry when present.
            string lMess1 = "Please fill the 'All occurrences' field.";
            string lMess2 = "Please fill the 'Occurrences' field.";
            string lMess3 = "Please select at least one day.";
            string lMess4 = "Incorrect number in 'All occurrences' field.";
            string lMess5 = "Incorrect number in 'Daily occurrence' field.";
            string lMess6 = "Incorrect number in 'Weekly occurrence' field.";
            string lMess7 = "Incorrect number in 'Monthly occurrence' field.";
            string lMess8 = "Incorrect number in 'Yearly occurrence' field.";
            string lMess9 = "Please fill the 'Base transaction' data panel.";
            string lMess10 = "The start date must be earlier than the end date.";
            string lCapt = "Warning";
            string lStr = "";
            string lStr2 = "";
            string lStr3 = "";
            string lStr4 = "";
            string lStr5 = "";
            string lStr6 = "";
            string lStr7 = "";
            string lStr8 = "";
            string lStr9 = "";
            string lStr10 = "";
            string lStr11 = "";
            if (MainWindow.Lang.TryGetValue("1221", out lStr)) { lMess1 = lStr; }
            if (MainWindow.Lang.TryGetValue("1222", out lStr2)) { lMess2 = lStr2; }
            if (MainWindow.Lang.TryGetValue("1223", out lStr3)) { lMess3 = lStr3; }
            if (MainWindow.Lang.TryGetValue("1224", out lStr4)) { lMess4 = lStr4; }
            if (MainWindow.Lang.TryGetValue("1225", out lStr5)) { lMess5 = lStr5; }
            if (MainWindow.Lang.TryGetValue("1226", out lStr6)) { lMess6 = lStr6; }
            if (MainWindow.Lang.TryGetValue("1227", out lStr7)) { lMess7 = lStr7; }
            if (MainWindow.Lang.TryGetValue("1228", out lStr8)) { lMess8 = lStr8; }
            if (MainWindow.Lang.TryGetValue("1229", out lStr9)) { lMess9 = lStr9; }
            if (MainWindow.Lang.TryGetValue("1230", out lStr10)) { lMess10 = lStr10; }
            if (MainWindow.Lang.TryGetValue("9800", out lStr11)) { lCapt = lStr11; }
            Boolean can1 = true;
            Boolean can2 = true;
            int n1;
            int n2;
            int n3;
            int n4;
            int n5;
            // Applies when rbEndDate is checked or indeterminate. Comparing nullable dates with <=
            // yields false when either date is null, so an empty start or end date also lands here
            // and returns. Equal dates pass, so a series may start and end on the same day.
            if (!(dpStart.SelectedDate <= dpEnd.SelectedDate) && rbEndDate.IsChecked != false)
            {
                MessageBox.Show(lMess10, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Stage one checks for empty text. The weekly case uses one message both for an empty
            // interval and for no checked weekday.
            if (rbEndOcc.IsChecked == true && tboxAOcc.Text == "")
            {
                can1 = false;
                MessageBox.Show(lMess1, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (rbDaily.IsChecked == true && tboxDailyOcc.Text == "")
            {
                can1 = false;
                MessageBox.Show(lMess2, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (rbWeekly.IsChecked == true)
            {
                if (tboxWeeklyOcc.Text == "" || (cboxH.IsChecked == false && cboxK.IsChecked == false &&
                    cboxSzer.IsChecked == false && cboxC.IsChecked == false && cboxP.IsChecked == false &&
                    cboxSzom.IsChecked == false && cboxV.IsChecked == false))
                {
                    can1 = false;
                    MessageBox.Show(lMess3, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            if (rbMonthly.IsChecked == true && tboxMonthlyOcc.Text == "")
            {
                can1 = false;
                MessageBox.Show(lMess2, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (rbYearly.IsChecked == true && tboxYearlyOcc.Text == "")
            {
                can1 = false;
                MessageBox.Show(lMess2, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // Stage two runs only if stage one passed. The all-occurrences count only has to parse
            // as an int, while each interval must also be at least 1. n1 to n5 only receive the
            // parse results, since AddToRec reads the text boxes again.
            if (can1)
            {
                if (rbEndOcc.IsChecked == true && !int.TryParse(tboxAOcc.Text, out n1))
                {
                    can2 = false;
                    MessageBox.Show(lMess4, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                if (rbDaily.IsChecked == true && (!int.TryParse(tboxDailyOcc.Text, out n2) || n2 < 1))
                {
                    can2 = false;
                    MessageBox.Show(lMess5, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                if (rbWeekly.IsChecked == true && (!int.TryParse(tboxWeeklyOcc.Text, out n3) || n3 < 1))
                {
                    can2 = false;
                    MessageBox.Show(lMess6, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                if (rbMonthly.IsChecked == true && (!int.TryParse(tboxMonthlyOcc.Text, out n4) || n4 < 1))
                {
                    can2 = false;
                    MessageBox.Show(lMess7, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                if (rbYearly.IsChecked == true && (!int.TryParse(tboxYearlyOcc.Text, out n5) || n5 < 1))
                {
                    can2 = false;
                    MessageBox.Show(lMess8, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            // Reached with valid fields but nothing staged. A BTrans count above one matches
            // neither this warning nor the save branch below, so the click then does nothing.
            if (can1)
            {
                if (can2 && BTrans.Count == 0)
                {
                    MessageBox.Show(lMess9, lCapt, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            // Editing replaces instead of updating: the old recurrence and its transactions are
            // removed first, then AddToRec appends a new one at the end. Because the old number is
            // freed first, NextFreeRecNumber can return it again: editing No 3 among 1 to 5 gives
            // 3 again. The row still moves to the bottom, which is why the last item is selected.
            if (can1 && can2 && BTrans.Count == 1)
            {
                // Row count before adding, which after AddToRec rebuilds the list is the index of
                // the new row. Example: with four rows, the save adds row 4 (and row 5 for an
                // inverse), and row 4 is selected.
                int indexCount = lviewRec.Items.Count;
                if (lviewRec.SelectedIndex != -1)
                {
                    DelRecurrenceFromTrans(MainWindow.Recurrences[lviewRec.SelectedIndex].No);
                    MainWindow.Recurrences.RemoveAt(lviewRec.SelectedIndex);
                    MainWindow.NeedDocumentSave = true;
                    AddToRec();
                    lviewRec.SelectedIndex = lviewRec.Items.Count - 1;
                }
                else
                {
                    AddToRec();
                    if (needInverse == true)
                    {
                        AddToRecInverse();
                        needInverse = false;
                    }
                    lviewRec.SelectedIndex = indexCount;
                }
            }
        }
        #endregion

        #region PUBLIC voids - methods for BUTTON - SAVE

        /// <summary>
        /// Builds a Recurrence from the form and BTrans[0], appends it to MainWindow.Recurrences,
        /// generates its transactions and reloads the list. It relies on btnSave_Click having
        /// validated the text boxes, since Convert.ToInt32 throws on text that is not a number. In
        /// end-date mode AllOccurrences is -1; otherwise EDate stays today and the typed count
        /// limits the series.
        /// </summary>
        void AddToRec()
        {
            DateTime startD = DateTime.Today;
            DateTime endD = DateTime.Today;
            int allOccurrences = 0;
            int occurrences = 0;
            byte rPattern = 0;
            Boolean dH = false;
            Boolean dK = false;
            Boolean dSzer = false;
            Boolean dC = false;
            Boolean dP = false;
            Boolean dSzom = false;
            Boolean dV = false;
            // Convert.ToDateTime receives the boxed nullable, so an empty SelectedDate gives
            // DateTime.MinValue instead of throwing. Only end-date mode has already rejected empty
            // dates.
            startD = Convert.ToDateTime(dpStart.SelectedDate);
            if (rbEndDate.IsChecked == true)
            {
                endD = Convert.ToDateTime(dpEnd.SelectedDate);
                // -1 is the end-date marker that lviewRec_SelectionChanged and all three
                // generators test.
                allOccurrences = -1;
            }
            if (rbEndOcc.IsChecked == true)
            {
                allOccurrences = Convert.ToInt32(tboxAOcc.Text);
            }
            // rPattern encodes the pattern as 0 daily, 1 weekly, 2 monthly and 3 yearly, the
            // values the generators and lviewRec_SelectionChanged branch on. The day flags are
            // read only for weekly, so the other patterns store all seven as false.
            if (rbDaily.IsChecked == true)
            {
                rPattern = 0;
                occurrences = Convert.ToInt32(tboxDailyOcc.Text);
            }
            if (rbWeekly.IsChecked == true)
            {
                rPattern = 1;
                occurrences = Convert.ToInt32(tboxWeeklyOcc.Text);
                if (cboxH.IsChecked == true)
                {
                    dH = true;
                }
                if (cboxK.IsChecked == true)
                {
                    dK = true;
                }
                if (cboxSzer.IsChecked == true)
                {
                    dSzer = true;
                }
                if (cboxC.IsChecked == true)
                {
                    dC = true;
                }
                if (cboxP.IsChecked == true)
                {
                    dP = true;
                }
                if (cboxSzom.IsChecked == true)
                {
                    dSzom = true;
                }
                if (cboxV.IsChecked == true)
                {
                    dV = true;
                }
            }
            if (rbMonthly.IsChecked == true)
            {
                rPattern = 2;
                occurrences = Convert.ToInt32(tboxMonthlyOcc.Text);
            }
            if (rbYearly.IsChecked == true)
            {
                rPattern = 3;
                occurrences = Convert.ToInt32(tboxYearlyOcc.Text);
            }
            // The new number is stored in the Recurrence and also passed as the ninth Transact
            // argument of its base transaction, the position where lviewRec_SelectionChanged
            // stages 0.
            int nnew = NextFreeRecNumber();
            // The literal arguments after rPattern and after the seven day flags are 0 in every
            // creation path of this class.
            MainWindow.Recurrences.Add(new Recurrence(nnew, startD, endD, allOccurrences, occurrences, rPattern, 0,
                dH, dK, dSzer, dC, dP, dSzom, dV, 0, 0, 0,
                new Transact(BTrans[0].IE, BTrans[0].Name, BTrans[0].Price, BTrans[0].Date,
            BTrans[0].Category, BTrans[0].SubCategory, BTrans[0].Account, BTrans[0].Note,
            nnew, BTrans[0].Remind, BTrans[0].Payee, BTrans[0].Spender,
            BTrans[0].StrforBool, BTrans[0].Tag1, BTrans[0].Tag2, BTrans[0].Tag3)));
            MainWindow.NeedDocumentSave = true;
            MainWindow.IsRecChange = true;
            MainWindow.needUpdate = true;
            // AddRecurrenceToTrans finds the recurrence by number in MainWindow.Recurrences, so it
            // must run after the Add above. Called earlier, it would find nothing and generate no
            // transactions.
            AddRecurrenceToTrans(nnew);
            MainWindow.NeedDocumentSave = true;
            LoadRecToList();
        }

        /// <summary>
        /// Same construction as AddToRec, except that the base transaction takes ie_inv and acc_inv
        /// in place of BTrans[0]'s IE and account. It runs after AddToRec, so NextFreeRecNumber
        /// already sees the first recurrence and returns another number: with 1 and 2 in use, the
        /// pair gets 3 and 4.
        /// </summary>
        void AddToRecInverse()
        {
            DateTime startD = DateTime.Today;
            DateTime endD = DateTime.Today;
            int allOccurrences = 0;
            int occurrences = 0;
            byte rPattern = 0;
            Boolean dH = false;
            Boolean dK = false;
            Boolean dSzer = false;
            Boolean dC = false;
            Boolean dP = false;
            Boolean dSzom = false;
            Boolean dV = false;
            startD = Convert.ToDateTime(dpStart.SelectedDate);
            if (rbEndDate.IsChecked == true)
            {
                endD = Convert.ToDateTime(dpEnd.SelectedDate);
                allOccurrences = -1;
            }
            if (rbEndOcc.IsChecked == true)
            {
                allOccurrences = Convert.ToInt32(tboxAOcc.Text);
            }
            if (rbDaily.IsChecked == true)
            {
                rPattern = 0;
                occurrences = Convert.ToInt32(tboxDailyOcc.Text);
            }
            if (rbWeekly.IsChecked == true)
            {
                rPattern = 1;
                occurrences = Convert.ToInt32(tboxWeeklyOcc.Text);
                if (cboxH.IsChecked == true)
                {
                    dH = true;
                }
                if (cboxK.IsChecked == true)
                {
                    dK = true;
                }
                if (cboxSzer.IsChecked == true)
                {
                    dSzer = true;
                }
                if (cboxC.IsChecked == true)
                {
                    dC = true;
                }
                if (cboxP.IsChecked == true)
                {
                    dP = true;
                }
                if (cboxSzom.IsChecked == true)
                {
                    dSzom = true;
                }
                if (cboxV.IsChecked == true)
                {
                    dV = true;
                }
            }
            if (rbMonthly.IsChecked == true)
            {
                rPattern = 2;
                occurrences = Convert.ToInt32(tboxMonthlyOcc.Text);
            }
            if (rbYearly.IsChecked == true)
            {
                rPattern = 3;
                occurrences = Convert.ToInt32(tboxYearlyOcc.Text);
            }
            int nnew = NextFreeRecNumber();
            MainWindow.Recurrences.Add(new Recurrence(nnew, startD, endD, allOccurrences, occurrences, rPattern, 0,
                dH, dK, dSzer, dC, dP, dSzom, dV, 0, 0, 0,
                new Transact(ie_inv, BTrans[0].Name, BTrans[0].Price, BTrans[0].Date,
            BTrans[0].Category, BTrans[0].SubCategory, acc_inv, BTrans[0].Note,
            nnew, BTrans[0].Remind, BTrans[0].Payee, BTrans[0].Spender, BTrans[0].StrforBool,
            BTrans[0].Tag1, BTrans[0].Tag2, BTrans[0].Tag3)));
            MainWindow.NeedDocumentSave = true;
            MainWindow.IsRecChange = true;
            MainWindow.needUpdate = true;
            AddRecurrenceToTrans(nnew);
            MainWindow.NeedDocumentSave = true;
            LoadRecToList();
        }

        /// <summary>
        /// Returns the smallest number from 1 to 9999 that no recurrence uses, scanning all
        /// recurrences for each candidate. Numbers in use {1, 2, 4} give 3, and an empty list gives
        /// 1. If every number through 9999 is taken, the result stays -1. Freed numbers are reused,
        /// so a number identifies a recurrence only while that recurrence exists.
        /// </summary>
        public int NextFreeRecNumber()
        {
            int result = -1;
            Boolean free = true;
            for (int i = 1; i < 10000; i++)
            {
                free = true;
                foreach (Recurrence rec in MainWindow.Recurrences)
                {
                    if (Convert.ToInt32(rec.No) == i)
                    {
                        free = false;
                        break;
                    }
                }
                if (free)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
        #endregion

        #region BUTTON - EDIT

        /// <summary>
        /// Opens the base-transaction dialog modally with this window as owner, restoring only its
        /// saved width. createRec is set when no row is selected. This handler does not reload the
        /// list after the dialog closes.
        /// </summary>
        void btnEditBaseTrans_Click(object sender, RoutedEventArgs e)
        {
            BaseTransWinforRecC mwnd = new BaseTransWinforRecC();
            Double wwidth = 0;
            if (MainWindow.winSizes.TryGetValue(mwnd.WinName + "W", out wwidth))
            {
                mwnd.Width = wwidth;
            }
            if (lviewRec.SelectedIndex == -1)
            {
                mwnd.createRec = true;
            }
            mwnd.Owner = this;
            mwnd.ShowDialog();
        }
        #endregion

        #region RADIO - GOTO ends

        /// <summary>
        /// Checked events can fire while InitializeComponent is still building the window, before
        /// the fields of controls declared later are assigned. The null checks skip those early
        /// calls.
        /// </summary>
        void rbEndOcc_Checked(object sender, RoutedEventArgs e)
        {
            if (tboxAOcc != null) { tboxAOcc.IsEnabled = true; }
            if (tboxAOcc != null) { tblockAllOcc.Foreground = Brushes.Black; }
        }

        /// <summary>
        /// The label turns gray together with the disabled box.
        /// </summary>
        void rbEndOcc_Unchecked(object sender, RoutedEventArgs e)
        {
            if (tboxAOcc != null) { tboxAOcc.IsEnabled = false; }
            if (tboxAOcc != null) { tblockAllOcc.Foreground = Brushes.Gray; }
        }

        /// <summary>
        /// dpEnd is enabled only in end-date mode, which is also the only mode where btnSave_Click
        /// checks the date range.
        /// </summary>
        void rbEndDate_Checked(object sender, RoutedEventArgs e)
        {
            if (dpEnd != null) { dpEnd.IsEnabled = true; }
        }

        void rbEndDate_Unchecked(object sender, RoutedEventArgs e)
        {
            if (dpEnd != null) { dpEnd.IsEnabled = false; }
        }
        #endregion

        #region RADIO - reccurence type

        /// <summary>
        /// Each pattern handler enables its own interval box and labels and disables the other
        /// three groups, including the weekday checkboxes outside weekly mode. Because every
        /// Checked handler resets all groups, the Unchecked handlers can stay empty.
        /// </summary>
        void rbDaily_Checked(object sender, RoutedEventArgs e)
        {
            if (tboxDailyOcc != null) { tboxDailyOcc.IsEnabled = true; }
            if (tb1 != null) { tb1.Foreground = Brushes.Black; }
            if (tb2 != null) { tb2.Foreground = Brushes.Black; }
            if (cboxH != null) { cboxH.IsEnabled = false; }
            if (cboxK != null) { cboxK.IsEnabled = false; }
            if (cboxSzer != null) { cboxSzer.IsEnabled = false; }
            if (cboxC != null) { cboxC.IsEnabled = false; }
            if (cboxP != null) { cboxP.IsEnabled = false; }
            if (cboxSzom != null) { cboxSzom.IsEnabled = false; }
            if (cboxV != null) { cboxV.IsEnabled = false; }
            if (tboxWeeklyOcc != null) { tboxWeeklyOcc.IsEnabled = false; }
            if (tb3 != null) { tb3.Foreground = Brushes.Gray; }
            if (tb4 != null) { tb4.Foreground = Brushes.Gray; }
            if (tboxMonthlyOcc != null) { tboxMonthlyOcc.IsEnabled = false; }
            if (tb5 != null) { tb5.Foreground = Brushes.Gray; }
            if (tb6 != null) { tb6.Foreground = Brushes.Gray; }
            if (tboxYearlyOcc != null) { tboxYearlyOcc.IsEnabled = false; }
            if (tb7 != null) { tb7.Foreground = Brushes.Gray; }
            if (tb8 != null) { tb8.Foreground = Brushes.Gray; }
        }

        /// <summary>
        /// Nothing to undo here: the Checked handler of the newly chosen pattern resets every
        /// group.
        /// </summary>
        void rbDaily_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Weekly is the only pattern that enables the seven weekday checkboxes that AddToRec
        /// reads.
        /// </summary>
        void rbWeekly_Checked(object sender, RoutedEventArgs e)
        {
            if (tboxWeeklyOcc != null) { tboxWeeklyOcc.IsEnabled = true; }
            if (tb3 != null) { tb3.Foreground = Brushes.Black; }
            if (tb4 != null) { tb4.Foreground = Brushes.Black; }
            if (cboxH != null) { cboxH.IsEnabled = true; }
            if (cboxK != null) { cboxK.IsEnabled = true; }
            if (cboxSzer != null) { cboxSzer.IsEnabled = true; }
            if (cboxC != null) { cboxC.IsEnabled = true; }
            if (cboxP != null) { cboxP.IsEnabled = true; }
            if (cboxSzom != null) { cboxSzom.IsEnabled = true; }
            if (cboxV != null) { cboxV.IsEnabled = true; }
            if (tboxDailyOcc != null) { tboxDailyOcc.IsEnabled = false; }
            if (tb1 != null) { tb1.Foreground = Brushes.Gray; }
            if (tb2 != null) { tb2.Foreground = Brushes.Gray; }
            if (tboxMonthlyOcc != null) { tboxMonthlyOcc.IsEnabled = false; }
            if (tb5 != null) { tb5.Foreground = Brushes.Gray; }
            if (tb6 != null) { tb6.Foreground = Brushes.Gray; }
            if (tboxYearlyOcc != null) { tboxYearlyOcc.IsEnabled = false; }
            if (tb7 != null) { tb7.Foreground = Brushes.Gray; }
            if (tb8 != null) { tb8.Foreground = Brushes.Gray; }
        }

        void rbWeekly_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Enables only the monthly interval; the weekday boxes stay disabled, and their checked
        /// state is ignored when saving.
        /// </summary>
        void rbMonthly_Checked(object sender, RoutedEventArgs e)
        {
            if (tboxMonthlyOcc != null) { tboxMonthlyOcc.IsEnabled = true; }
            if (tb5 != null) { tb5.Foreground = Brushes.Black; }
            if (tb6 != null) { tb6.Foreground = Brushes.Black; }
            if (cboxH != null) { cboxH.IsEnabled = false; }
            if (cboxK != null) { cboxK.IsEnabled = false; }
            if (cboxSzer != null) { cboxSzer.IsEnabled = false; }
            if (cboxC != null) { cboxC.IsEnabled = false; }
            if (cboxP != null) { cboxP.IsEnabled = false; }
            if (cboxSzom != null) { cboxSzom.IsEnabled = false; }
            if (cboxV != null) { cboxV.IsEnabled = false; }
            if (tboxDailyOcc != null) { tboxDailyOcc.IsEnabled = false; }
            if (tb1 != null) { tb1.Foreground = Brushes.Gray; }
            if (tb2 != null) { tb2.Foreground = Brushes.Gray; }
            if (tboxWeeklyOcc != null) { tboxWeeklyOcc.IsEnabled = false; }
            if (tb3 != null) { tb3.Foreground = Brushes.Gray; }
            if (tb4 != null) { tb4.Foreground = Brushes.Gray; }
            if (tboxYearlyOcc != null) { tboxYearlyOcc.IsEnabled = false; }
            if (tb7 != null) { tb7.Foreground = Brushes.Gray; }
            if (tb8 != null) { tb8.Foreground = Brushes.Gray; }
        }

        void rbMonthly_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Enables only the yearly interval and disables every other group, as the daily handler
        /// does.
        /// </summary>
        void rbYearly_Checked(object sender, RoutedEventArgs e)
        {
            if (tboxYearlyOcc != null) { tboxYearlyOcc.IsEnabled = true; }
            if (tb7 != null) { tb7.Foreground = Brushes.Black; }
            if (tb8 != null) { tb8.Foreground = Brushes.Black; }
            if (cboxH != null) { cboxH.IsEnabled = false; }
            if (cboxK != null) { cboxK.IsEnabled = false; }
            if (cboxSzer != null) { cboxSzer.IsEnabled = false; }
            if (cboxC != null) { cboxC.IsEnabled = false; }
            if (cboxP != null) { cboxP.IsEnabled = false; }
            if (cboxSzom != null) { cboxSzom.IsEnabled = false; }
            if (cboxV != null) { cboxV.IsEnabled = false; }
            if (tboxDailyOcc != null) { tboxDailyOcc.IsEnabled = false; }
            if (tb1 != null) { tb1.Foreground = Brushes.Gray; }
            if (tb2 != null) { tb2.Foreground = Brushes.Gray; }
            if (tboxWeeklyOcc != null) { tboxWeeklyOcc.IsEnabled = false; }
            if (tb3 != null) { tb3.Foreground = Brushes.Gray; }
            if (tb4 != null) { tb4.Foreground = Brushes.Gray; }
            if (tboxMonthlyOcc != null) { tboxMonthlyOcc.IsEnabled = false; }
            if (tb5 != null) { tb5.Foreground = Brushes.Gray; }
            if (tb6 != null) { tb6.Foreground = Brushes.Gray; }
        }

        void rbYearly_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region CLASS - rec selection changed

        /// <summary>
        /// Loads the selected recurrence into the form, using the list index directly as the index
        /// into MainWindow.Recurrences. BTrans gets a copy of its base transaction with 0 as the
        /// ninth argument, and AddToRec later puts the new number there. With no selection the edit
        /// panel and Save are disabled, which happens whenever the list is cleared or reloaded.
        /// </summary>
        void lviewRec_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lviewRec.SelectedIndex != -1)
            {
                grdRecData.IsEnabled = true;
                btnSave.IsEnabled = true;
                ClearDataFields();
                BTrans.Clear();
                BTrans.Add(new Transact(MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.IE,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Name,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Price,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Date,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Category,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.SubCategory,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Account,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Note,
                    0,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Remind,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Payee,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Spender,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.StrforBool,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Tag1,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Tag2,
                    MainWindow.Recurrences[lviewRec.SelectedIndex].BTrans.Tag3));
                // dpEnd is filled only in end-date mode and otherwise stays empty from
                // ClearDataFields.
                dpStart.SelectedDate = MainWindow.Recurrences[lviewRec.SelectedIndex].SDate;
                // -1 is the end-date marker written by AddToRec; any other value is shown as the
                // occurrence count. Setting IsChecked runs the radio handlers, which enable the
                // matching input.
                if (MainWindow.Recurrences[lviewRec.SelectedIndex].AllOccurrences == -1)
                {
                    rbEndDate.IsChecked = true;
                    dpEnd.SelectedDate = MainWindow.Recurrences[lviewRec.SelectedIndex].EDate;
                }
                else
                {
                    rbEndOcc.IsChecked = true;
                    tboxAOcc.Text = MainWindow.Recurrences[lviewRec.SelectedIndex].AllOccurrences.ToString();
                }
                // RPattern values 0 to 3 select daily, weekly, monthly and yearly; any other value
                // leaves the pattern radios as they were. Weekday boxes are filled only for weekly
                // and otherwise stay cleared by ClearDataFields.
                if (MainWindow.Recurrences[lviewRec.SelectedIndex].RPattern == 0)
                {
                    rbDaily.IsChecked = true;
                    tboxDailyOcc.Text = MainWindow.Recurrences[lviewRec.SelectedIndex].Occurrences.ToString();
                }
                if (MainWindow.Recurrences[lviewRec.SelectedIndex].RPattern == 1)
                {
                    rbWeekly.IsChecked = true;
                    tboxWeeklyOcc.Text = MainWindow.Recurrences[lviewRec.SelectedIndex].Occurrences.ToString();
                    cboxH.IsChecked = MainWindow.Recurrences[lviewRec.SelectedIndex].H;
                    cboxK.IsChecked = MainWindow.Recurrences[lviewRec.SelectedIndex].K;
                    cboxSzer.IsChecked = MainWindow.Recurrences[lviewRec.SelectedIndex].Szer;
                    cboxC.IsChecked = MainWindow.Recurrences[lviewRec.SelectedIndex].C;
                    cboxP.IsChecked = MainWindow.Recurrences[lviewRec.SelectedIndex].P;
                    cboxSzom.IsChecked = MainWindow.Recurrences[lviewRec.SelectedIndex].Szom;
                    cboxV.IsChecked = MainWindow.Recurrences[lviewRec.SelectedIndex].V;
                }
                if (MainWindow.Recurrences[lviewRec.SelectedIndex].RPattern == 2)
                {
                    rbMonthly.IsChecked = true;
                    tboxMonthlyOcc.Text = MainWindow.Recurrences[lviewRec.SelectedIndex].Occurrences.ToString();
                }
                if (MainWindow.Recurrences[lviewRec.SelectedIndex].RPattern == 3)
                {
                    rbYearly.IsChecked = true;
                    tboxYearlyOcc.Text = MainWindow.Recurrences[lviewRec.SelectedIndex].Occurrences.ToString();
                }
            }
            else
            {
                grdRecData.IsEnabled = false;
                btnSave.IsEnabled = false;
            }
        }
        #endregion

        #region CLASS - clear data fields

        /// <summary>
        /// Resets both dates to empty, every count and interval to 1 and all weekday boxes to
        /// unchecked. It leaves the radio buttons and BTrans alone, so callers set those
        /// themselves.
        /// </summary>
        void ClearDataFields()
        {
            dpStart.SelectedDate = null;
            dpEnd.SelectedDate = null;
            tboxAOcc.Text = "1";
            tboxDailyOcc.Text = "1";
            tboxWeeklyOcc.Text = "1";
            tboxMonthlyOcc.Text = "1";
            tboxYearlyOcc.Text = "1";
            cboxH.IsChecked = false;
            cboxK.IsChecked = false;
            cboxSzer.IsChecked = false;
            cboxC.IsChecked = false;
            cboxP.IsChecked = false;
            cboxSzom.IsChecked = false;
            cboxV.IsChecked = false;
        }
        #endregion

        #region CLASS - del recurrence from trans

        /// <summary>
        /// Removes every transaction whose RTransNo equals Drec and keeps the rest in their order.
        /// It filters into a new collection and refills MainWindow.Transactions only when something
        /// was removed, so a number with no transactions leaves the collection untouched. Example:
        /// with five transactions, two of them with RTransNo 4, Drec 4 leaves three.
        /// </summary>
        void DelRecurrenceFromTrans(int Drec)
        {
            ObservableCollection<Transact> lTr = new ObservableCollection<Transact>();
            lTr.Clear();
            foreach (Transact lTmpTrans in MainWindow.Transactions)
            {
                if (lTmpTrans.RTransNo != Drec)
                {
                    lTr.Add(lTmpTrans);
                }
            }
            if (lTr.Count != MainWindow.Transactions.Count)
            {
                MainWindow.Transactions.Clear();
                foreach (Transact lTmpTrans in lTr)
                {
                    MainWindow.Transactions.Add(lTmpTrans);
                }
            }
        }
        #endregion

        #region CLASS - add recurrence to trans

        /// <summary>
        /// Regenerates the transactions of the recurrence numbered Arec: it deletes the existing
        /// ones, then walks forward from SDate by the pattern and adds one Transact per date. Each
        /// one carries the recurrence No in the ninth argument. An unknown number does nothing.
        /// Each next date is computed as SDate plus the step count times the interval, not from the
        /// previous date, so month-end and leap-day clamping does not build up over the series.
        /// </summary>
        void AddRecurrenceToTrans(int Arec)
        {
            int lCount1 = -1;
            int lRecIndex = -1;
            foreach (Recurrence lTmpRec in MainWindow.Recurrences)
            {
                lCount1++;
                if (lTmpRec.No == Arec)
                {
                    lRecIndex = lCount1;
                    break;
                }
            }
            if (lRecIndex != -1)
            {
                DelRecurrenceFromTrans(Arec); // Delete all transactions from the recurrence if exists
                MainWindow.NeedDocumentSave = true; // Then the program can set it back if needed
                bool exit = false;
                int count = 0;
                DateTime sd = MainWindow.Recurrences[lRecIndex].SDate;
                // loopDate starts at SDate, so the daily, monthly and yearly patterns always put
                // their first entry on the start date.
                DateTime loopDate = sd;
                // Daily: the do-while always adds SDate first, even when it lies after EDate.
                // Example: interval 3 from day 1 with EDate on day 10 gives days 1, 4, 7 and 10,
                // then day 13 is past EDate and ends the loop. In count mode AllOccurrences 3
                // gives three entries, and a count of 0 still yields one.
                if (MainWindow.Recurrences[lRecIndex].RPattern == 0)
                {
                    // Daily recurrence
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            MainWindow.Recurrences[lRecIndex].No,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddDays(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                // Weekly: each pass checks the seven days starting at loopDate and adds those
                // whose weekday flag is set, then jumps to SDate plus 7 × count × interval days.
                // Weekdays are compared by DayOfWeek names, which do not depend on culture. day0
                // to day6 run Monday to Sunday because the reference date is a Monday, matching
                // LoadDayNames. Windows start on SDate's weekday, so the first entry is the first
                // flagged day on or after SDate.
                if (MainWindow.Recurrences[lRecIndex].RPattern == 1)
                {
                    // Weekly recurrence
                    DateTime dummyThurs = new DateTime(2011, 12, 12);
                    string day0 = dummyThurs.DayOfWeek.ToString();
                    string day1 = dummyThurs.AddDays(1).DayOfWeek.ToString();
                    string day2 = dummyThurs.AddDays(2).DayOfWeek.ToString();
                    string day3 = dummyThurs.AddDays(3).DayOfWeek.ToString();
                    string day4 = dummyThurs.AddDays(4).DayOfWeek.ToString();
                    string day5 = dummyThurs.AddDays(5).DayOfWeek.ToString();
                    string day6 = dummyThurs.AddDays(6).DayOfWeek.ToString();
                    int countW = 0;
                    do
                    {
                        for (int i = 0; i < 7; i++)
                        {
                            if (loopDate.AddDays(i).DayOfWeek.ToString() == day0 && MainWindow.Recurrences[lRecIndex].H == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day1 && MainWindow.Recurrences[lRecIndex].K == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day2 && MainWindow.Recurrences[lRecIndex].Szer == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day3 && MainWindow.Recurrences[lRecIndex].C == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day4 && MainWindow.Recurrences[lRecIndex].P == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day5 && MainWindow.Recurrences[lRecIndex].Szom == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day6 && MainWindow.Recurrences[lRecIndex].V == true)
                            {
                                // End-date mode checks each date against EDate, because the last
                                // seven-day window can reach past it.
                                if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                                {
                                    if (loopDate.AddDays(i) <= MainWindow.Recurrences[lRecIndex].EDate)
                                    {
                                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                                            loopDate.AddDays(i), MainWindow.Recurrences[lRecIndex].BTrans.Category,
                                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                                            MainWindow.Recurrences[lRecIndex].No,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                                        countW++;
                                    }
                                }
                                else
                                {
                                    // Count mode: countW counts the entries added and stops
                                    // additions in the middle of a window once it reaches
                                    // AllOccurrences. Example: Monday and Thursday flagged,
                                    // interval 2, count 3, start on a Monday. The first window
                                    // adds Monday and Thursday, the window two weeks later adds
                                    // only Monday, and the exit test 3 + 1 > 3 ends the loop.
                                    if (countW < MainWindow.Recurrences[lRecIndex].AllOccurrences)
                                    {
                                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                                            loopDate.AddDays(i), MainWindow.Recurrences[lRecIndex].BTrans.Category,
                                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                                            MainWindow.Recurrences[lRecIndex].No,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                                        countW++;
                                    }
                                }
                            }
                        }
                        count++;
                        // Pass n starts at SDate plus 7 × n × interval days, so with interval 2
                        // the passes begin 0, 14, 28 days after SDate.
                        loopDate = sd.AddDays(7 * count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            // countW + 1 > AllOccurrences is the same as countW >= AllOccurrences:
                            // once the target count has been added, no further window starts.
                            if (countW + 1 > MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                // Monthly: AddMonths clamps to the last day of the month. Because each date is
                // SDate plus count × interval months, a series starting on the 31st gives the 28th
                // or 29th in February and the 31st again in March.
                if (MainWindow.Recurrences[lRecIndex].RPattern == 2)
                {
                    // Monthly recurrence
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            MainWindow.Recurrences[lRecIndex].No,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddMonths(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                // Yearly: for the same reason, a start on 29 February gives 28 February in
                // non-leap years and 29 February again in leap years.
                if (MainWindow.Recurrences[lRecIndex].RPattern == 3)
                {
                    // Yearly recurrence
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            MainWindow.Recurrences[lRecIndex].No,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddYears(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
            }
        }

        /// <summary>
        /// Same generation as AddRecurrenceToTrans, step for step, except that each new Transact
        /// gets 0 in the ninth argument where that method passes the recurrence No. btnTrans_Click
        /// uses it to write a recurrence's dates out as ordinary transactions before the recurrence
        /// is removed. The stepping rules here, in AddRecurrenceToTrans and in
        /// ListingTransToRecList must change together, or previews and generated entries will
        /// disagree.
        /// </summary>
        void AddRecurrenceToTransAsSimple(int Arec)
        {
            int lCount1 = -1;
            int lRecIndex = -1;
            foreach (Recurrence lTmpRec in MainWindow.Recurrences)
            {
                lCount1++;
                if (lTmpRec.No == Arec)
                {
                    lRecIndex = lCount1;
                    break;
                }
            }
            if (lRecIndex != -1)
            {
                // Clears the entries generated under this number first, so afterwards only the new
                // copies remain for these dates.
                DelRecurrenceFromTrans(Arec); // Delete all transactions from the recurrence if exists
                MainWindow.NeedDocumentSave = true; // Then the program can set it back if needed
                bool exit = false;
                int count = 0;
                DateTime sd = MainWindow.Recurrences[lRecIndex].SDate;
                DateTime loopDate = sd;
                // The daily, weekly, monthly and yearly branches below repeat the stepping and end
                // rules of AddRecurrenceToTrans.
                if (MainWindow.Recurrences[lRecIndex].RPattern == 0)
                {
                    // Daily recurrence
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            0,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddDays(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                if (MainWindow.Recurrences[lRecIndex].RPattern == 1)
                {
                    // Weekly recurrence
                    DateTime dummyThurs = new DateTime(2011, 12, 12);
                    string day0 = dummyThurs.DayOfWeek.ToString();
                    string day1 = dummyThurs.AddDays(1).DayOfWeek.ToString();
                    string day2 = dummyThurs.AddDays(2).DayOfWeek.ToString();
                    string day3 = dummyThurs.AddDays(3).DayOfWeek.ToString();
                    string day4 = dummyThurs.AddDays(4).DayOfWeek.ToString();
                    string day5 = dummyThurs.AddDays(5).DayOfWeek.ToString();
                    string day6 = dummyThurs.AddDays(6).DayOfWeek.ToString();
                    int countW = 0;
                    do
                    {
                        for (int i = 0; i < 7; i++)
                        {
                            if (loopDate.AddDays(i).DayOfWeek.ToString() == day0 && MainWindow.Recurrences[lRecIndex].H == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day1 && MainWindow.Recurrences[lRecIndex].K == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day2 && MainWindow.Recurrences[lRecIndex].Szer == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day3 && MainWindow.Recurrences[lRecIndex].C == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day4 && MainWindow.Recurrences[lRecIndex].P == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day5 && MainWindow.Recurrences[lRecIndex].Szom == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day6 && MainWindow.Recurrences[lRecIndex].V == true)
                            {
                                if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                                {
                                    if (loopDate.AddDays(i) <= MainWindow.Recurrences[lRecIndex].EDate)
                                    {
                                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                                            loopDate.AddDays(i), MainWindow.Recurrences[lRecIndex].BTrans.Category,
                                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                                            0,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                                        countW++;
                                    }
                                }
                                else
                                {
                                    if (countW < MainWindow.Recurrences[lRecIndex].AllOccurrences)
                                    {
                                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                                            loopDate.AddDays(i), MainWindow.Recurrences[lRecIndex].BTrans.Category,
                                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                                            0,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                                        countW++;
                                    }
                                }
                            }
                        }
                        count++;
                        loopDate = sd.AddDays(7 * count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (countW + 1 > MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                if (MainWindow.Recurrences[lRecIndex].RPattern == 2)
                {
                    // Monthly recurrence
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            0,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddMonths(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                if (MainWindow.Recurrences[lRecIndex].RPattern == 3)
                {
                    // Yearly recurrence
                    do
                    {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            0,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddYears(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
            }
        }
        #endregion

        #region CLASS - Form - closing

        /// <summary>
        /// Saves the size only in the normal state, so closing while maximized or minimized keeps
        /// the last normal size for the next opening. Remove comes first so that Add never meets a
        /// key that already exists.
        /// </summary>
        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", ActualHeight);
            }
        }
        #endregion

        #region CLASS - List box key up

        /// <summary>
        /// Delete runs the delete flow only when the list has rows, and Insert starts a new
        /// recurrence. The handlers are called with null event arguments, which they do not read.
        /// </summary>
        void lviewRec_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete && lviewRec.Items.Count > 0)
            {
                btnDel_Click(this, null);
            }
            if (e.Key == System.Windows.Input.Key.Insert)
            {
                btnNew_Click(this, null);
            }
        }
        #endregion

        #region BUTTON - String trans to recurrence

        /// <summary>
        /// Turns the selected recurrence into plain transactions after confirmation in a
        /// RecTransList dialog of mode 2, acting only on a WinAnswer of 3. The copies are written
        /// while the recurrence still exists to be looked up by number, and only then is the
        /// recurrence removed by position. Reselection afterwards works as in btnDel_Click.
        /// </summary>
        void btnTrans_Click(object sender, RoutedEventArgs e)
        {
            int tmpIndex = lviewRec.SelectedIndex;
            if (lviewRec.SelectedIndex != -1)
            {
                ListingTransToRecList();
                RecTransList mwnd = new RecTransList();
                Double wwidth = 0;
                if (MainWindow.winSizes.TryGetValue(mwnd.WinName + "W", out wwidth))
                {
                    mwnd.Width = wwidth;
                }
                Double wheight = 0;
                if (MainWindow.winSizes.TryGetValue(mwnd.WinName + "H", out wheight))
                {
                    mwnd.Height = wheight;
                }
                mwnd.RecTransListWinType = 2;
                mwnd.ShowDialog();
                if (mwnd.WinAnswer == 3)
                {
                    // Both calls read the No at the selected index, so they must run before
                    // RemoveAt shifts later recurrences into that position.
                    AddRecurrenceToTransAsSimple(MainWindow.Recurrences[lviewRec.SelectedIndex].No);
                    DelRecurrenceFromTrans(MainWindow.Recurrences[lviewRec.SelectedIndex].No);
                    MainWindow.Recurrences.RemoveAt(lviewRec.SelectedIndex);
                    MainWindow.NeedDocumentSave = true;
                    MainWindow.IsRecChange = true;
                    MainWindow.needUpdate = true;
                }
            }
            LoadRecToList();
            lviewRec.SelectedIndex = -1;
            ClearDataFields();
            if (lviewRec.Items.Count > tmpIndex)
            {
                lviewRec.SelectedIndex = tmpIndex;
            }
            else
            {
                lviewRec.SelectedIndex = tmpIndex - 1;
            }
        }
        #endregion

        #region CLASS - Listing transactions of selected recurrence

        /// <summary>
        /// Fills RecTransList.ListTransactions with the dates the selected recurrence produces,
        /// using the stepping of AddRecurrenceToTrans, with 0 in the ninth argument and without
        /// touching MainWindow.Transactions. It needs a selected row, which every caller checks
        /// first. The No is then looked up again by number, which lands on the selected index when
        /// numbers are unique.
        /// </summary>
        void ListingTransToRecList()
        {
            // Cleared first so a preview never mixes in the dates of an earlier listing.
            RecTransList.ListTransactions.Clear();
            int lnow = MainWindow.Recurrences[lviewRec.SelectedIndex].No;
            int lCount1 = -1;
            int lRecIndex = -1;
            foreach (Recurrence lTmpRec in MainWindow.Recurrences)
            {
                lCount1++;
                if (lTmpRec.No == lnow)
                {
                    lRecIndex = lCount1;
                    break;
                }
            }
            if (lRecIndex != -1)
            {
                bool exit = false;
                int count = 0;
                DateTime sd = MainWindow.Recurrences[lRecIndex].SDate;
                DateTime loopDate = sd;
                // The four pattern branches below match AddRecurrenceToTrans; that method
                // describes the stepping and end rules.
                if (MainWindow.Recurrences[lRecIndex].RPattern == 0)
                {
                    // Daily recurrence
                    do
                    {
                        RecTransList.ListTransactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            0,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddDays(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                if (MainWindow.Recurrences[lRecIndex].RPattern == 1)
                {
                    // Weekly recurrence
                    DateTime dummyThurs = new DateTime(2011, 12, 12);
                    string day0 = dummyThurs.DayOfWeek.ToString();
                    string day1 = dummyThurs.AddDays(1).DayOfWeek.ToString();
                    string day2 = dummyThurs.AddDays(2).DayOfWeek.ToString();
                    string day3 = dummyThurs.AddDays(3).DayOfWeek.ToString();
                    string day4 = dummyThurs.AddDays(4).DayOfWeek.ToString();
                    string day5 = dummyThurs.AddDays(5).DayOfWeek.ToString();
                    string day6 = dummyThurs.AddDays(6).DayOfWeek.ToString();
                    int countW = 0;
                    do
                    {
                        for (int i = 0; i < 7; i++)
                        {
                            if (loopDate.AddDays(i).DayOfWeek.ToString() == day0 && MainWindow.Recurrences[lRecIndex].H == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day1 && MainWindow.Recurrences[lRecIndex].K == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day2 && MainWindow.Recurrences[lRecIndex].Szer == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day3 && MainWindow.Recurrences[lRecIndex].C == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day4 && MainWindow.Recurrences[lRecIndex].P == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day5 && MainWindow.Recurrences[lRecIndex].Szom == true ||
                                loopDate.AddDays(i).DayOfWeek.ToString() == day6 && MainWindow.Recurrences[lRecIndex].V == true)
                            {
                                if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                                {
                                    if (loopDate.AddDays(i) <= MainWindow.Recurrences[lRecIndex].EDate)
                                    {
                                        RecTransList.ListTransactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                                            loopDate.AddDays(i), MainWindow.Recurrences[lRecIndex].BTrans.Category,
                                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                                            0,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                                        countW++;
                                    }
                                }
                                else
                                {
                                    if (countW < MainWindow.Recurrences[lRecIndex].AllOccurrences)
                                    {
                                        RecTransList.ListTransactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                                            loopDate.AddDays(i), MainWindow.Recurrences[lRecIndex].BTrans.Category,
                                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                                            0,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                                        countW++;
                                    }
                                }
                            }
                        }
                        count++;
                        loopDate = sd.AddDays(7 * count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (countW + 1 > MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                if (MainWindow.Recurrences[lRecIndex].RPattern == 2)
                {
                    // Monthly recurrence
                    do
                    {
                        RecTransList.ListTransactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            0,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddMonths(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
                if (MainWindow.Recurrences[lRecIndex].RPattern == 3)
                {
                    // Yearly recurrence
                    do
                    {
                        RecTransList.ListTransactions.Add(new Transact(MainWindow.Recurrences[lRecIndex].BTrans.IE,
                            MainWindow.Recurrences[lRecIndex].BTrans.Name, MainWindow.Recurrences[lRecIndex].BTrans.Price,
                            loopDate, MainWindow.Recurrences[lRecIndex].BTrans.Category,
                            MainWindow.Recurrences[lRecIndex].BTrans.SubCategory,
                            MainWindow.Recurrences[lRecIndex].BTrans.Account,
                            MainWindow.Recurrences[lRecIndex].BTrans.Note,
                            0,
                            MainWindow.Recurrences[lRecIndex].BTrans.Remind,
                            MainWindow.Recurrences[lRecIndex].BTrans.Payee,
                            MainWindow.Recurrences[lRecIndex].BTrans.Spender,
                            MainWindow.Recurrences[lRecIndex].BTrans.StrforBool,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag1,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag2,
                            MainWindow.Recurrences[lRecIndex].BTrans.Tag3));
                        count++;
                        loopDate = sd.AddYears(count * MainWindow.Recurrences[lRecIndex].Occurrences);
                        if (MainWindow.Recurrences[lRecIndex].AllOccurrences == -1)
                        {
                            if (loopDate > MainWindow.Recurrences[lRecIndex].EDate)
                            {
                                exit = true;
                            }
                        }
                        else
                        {
                            if (count >= MainWindow.Recurrences[lRecIndex].AllOccurrences)
                            {
                                exit = true;
                            }
                        }
                    } while (!exit);
                }
            }
        }
        #endregion

        #region BUTTON - List of transactions of the selected recurrence

        /// <summary>
        /// Opens the date preview for the selected recurrence in mode 0. SelectedValue is null when
        /// no row is selected. The dialog's answer is not read, so this path changes no data here.
        /// </summary>
        void btnList_Click(object sender, RoutedEventArgs e)
        {
            if (lviewRec.SelectedValue != null)
            {
                ListingTransToRecList();
                RecTransList mwnd = new RecTransList();
                Double wwidth = 0;
                if (MainWindow.winSizes.TryGetValue(mwnd.WinName + "W", out wwidth))
                {
                    mwnd.Width = wwidth;
                }
                Double wheight = 0;
                if (MainWindow.winSizes.TryGetValue(mwnd.WinName + "H", out wheight))
                {
                    mwnd.Height = wheight;
                }
                mwnd.RecTransListWinType = 0;
                mwnd.ShowDialog();
            }
        }
        #endregion

        #region CLASS - recurrence transfer to the list

        /// <summary>
        /// Returns the given category name with " (Transfer)" appended when
        /// MainWindow.TransCategories holds a category with the same name, a CategoryType equal to
        /// the recurrence's IE, and a Number above 10000. Several matches give the same text, since
        /// each one builds on the given name. Example: "Savings" with IE 1 and such a category
        /// numbered 10002 shows "Savings (Transfer)"; otherwise the name comes back unchanged.
        /// </summary>
        public String AddTransferToList(String originalName, Byte categoryType)
        {
            String result = "";
            result = originalName;
            foreach (TransCat lTransCat in MainWindow.TransCategories)
            {
                if (lTransCat.Name == originalName
                     && lTransCat.CategoryType == categoryType
                     && lTransCat.Number > 10000)
                {
                    result = originalName + " (Transfer)";
                }
            }
            return result;
        }
        #endregion
        #region CLASS - PreviewKeyDown Window

        /// <summary>
        /// SystemKey carries the key while Alt is held, so Alt+minus shrinks the window by a factor
        /// of 1.1 per press: 1100 by 770 becomes 1000 by 700. Other keys pass through unchanged.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.SystemKey == System.Windows.Input.Key.OemMinus)
            {
                Width = ActualWidth / 1.1;
                Height = ActualHeight / 1.1;
            }
        }
        #endregion

        #region CLASS - Double click

        /// <summary>
        /// A double-click opens the base-transaction editor just as the Edit button does, with
        /// createRec set when no row is selected.
        /// </summary>
        private void lviewRec_MouseDoubleClick(object sender,
            System.Windows.Input.MouseButtonEventArgs e)
        {
            btnEditBaseTrans_Click(this, null);
        }
        #endregion
    }
}
