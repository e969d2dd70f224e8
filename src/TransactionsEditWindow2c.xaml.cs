/*
 * Lets the user view and edit the transactions and events of one day, held in the shared static
 * lists MainWindow.Transactions and MainWindow.Events. Window_Loaded builds the localized list
 * columns. CreateTransactionRows and CreateEventRows then filter both lists by transEditWinDate
 * and record, in TransConn and EventConn, which list row stands for which index in the shared
 * list. Selection handlers copy the chosen entries into the detail controls. Save, delete,
 * duplicate and convert handlers change the shared lists, set MainWindow.NeedDocumentSave,
 * IsTransChange and needUpdate, rebuild the rows and set needCalendarUpdate, which is reported to
 * listeners when the window closes. Two groups of flags steer editing: IsWeak* marks fields that
 * name autocomplete may still overwrite, and IsTrans*Modified / IsEvent*Modified tell a
 * multi-selection save which fields the user changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Data;
namespace obbevan {
    public partial class TransactionsEditWindow2C : System.Windows.Window {
        /// <summary>
        /// Raised by Close_Click or Window_Closing, and only while needCalendarUpdate is set. Both
        /// paths clear that flag after raising, so one close never reports the change twice.
        /// </summary>
        public delegate void CalendarUpdateHandler(TransactionsEditWindow2C sender);
        public event CalendarUpdateHandler CalendarUpdateFromTransEditWin;
        /// <summary>
        /// Raised in Window_Closing whenever MainWindow.IsTransChange is true. This window sets
        /// that flag on every change but never clears it, so the value may also reflect changes
        /// made before the window opened.
        /// </summary>
        public delegate void UndoUpdateHandler(TransactionsEditWindow2C sender);
        public event UndoUpdateHandler UndoUpdateFromTransEditWin;
        /// <summary>
        /// Prefix for the size entries this window stores in MainWindow.winSizes: WinName + "W"
        /// holds the width and WinName + "H" the height, both written in Window_Closing.
        /// </summary>
        public string WinName = "TransactionsEditWindow2C";
        // Results of DuplicateSpecC (types 0 and 2); nothing in this version opens it.
        public static bool duplicateSpecOK, duplicateRemind, duplicateRemindChange, duplicateVoid, duplicateVoidChange, duplicateShow, duplicateShowChange;
        public static DateTime duplicateSpecDate;
        public TransactionsEditWindow2C() {
            InitializeComponent();
        }
        /// <summary>
        /// Tab header text without the row count, captured at the end of SetLanguageText.
        /// CreateTransactionRows appends " (n)" to this base, so rebuilding gives "Transactions
        /// (3)" rather than "Transactions (2) (3)".
        /// </summary>
        private string TabItemTransactonsBaseName = "";
        private string TabItemEventsBaseName = "";
        /// <summary>
        /// In the non-pro build both lists allow only one selected row, so the multi-row branches
        /// of details loading, saving, deleting and duplicating are reached only when
        /// MainWindow.isProVersion is true.
        /// </summary>
        private void VersionSetup()
        {
            if (!MainWindow.isProVersion)
            {
                //disable multi selection
                this.lstvTrans.SelectionMode = SelectionMode.Single;
                this.lstvEvent.SelectionMode = SelectionMode.Single;
            }
        }
        /// <summary>
        /// Item positions double as stored priority values: index 0 is the blank entry, 1 to 3 are
        /// low, medium and high. CreateEventRows indexes this list with Event.Priority and
        /// cboxPriority is filled from it in this order, so the order must match the stored bytes.
        /// </summary>
        private List<string> PriorityList = new List<string>();
        /// <summary>
        /// Each label comes from MainWindow.Lang when its key exists and keeps the English default
        /// otherwise. The list is cleared first, so a repeated call does not append a second set of
        /// entries.
        /// </summary>
        private void FillPriorityList()
        {
            string TmpPriorityLow = "Low";
            string TmpPriorityMedium = "Medium";
            string TmpPriorityHigh = "High";
            string TmpStr1 = ""; string TmpStr2 = ""; string TmpStr3 = "";

            if (MainWindow.Lang.TryGetValue("9919", out TmpStr1)) { TmpPriorityLow = TmpStr1; }
            if (MainWindow.Lang.TryGetValue("9920", out TmpStr2)) { TmpPriorityMedium = TmpStr2; }
            if (MainWindow.Lang.TryGetValue("9921", out TmpStr3)) { TmpPriorityHigh = TmpStr3; }
            PriorityList.Clear();
            PriorityList.Add("");
            PriorityList.Add(TmpPriorityLow);
            PriorityList.Add(TmpPriorityMedium);
            PriorityList.Add(TmpPriorityHigh);
        }

        /// <summary>
        /// The day the window shows. Callers set it before the window loads, and Window_Loaded
        /// reads the backing field directly. Every match against Transact.Date uses exact equality,
        /// so a value carrying a time of day matches only transactions stored with that same time.
        /// </summary>
        public DateTime TransEditWinDate {
            get {
                return transEditWinDate;
            }
            set {
                if (transEditWinDate != value) {
                    transEditWinDate = value;
                }
            }
        }

        /// <summary>
        /// The order matters. FillPriorityList must run before loadDefPriority and CreateEventRows,
        /// which both read PriorityList. SetLanguageText must run before CreateTransactionRows,
        /// which casts lstvTrans.View to the GridView built there and appends the row count to the
        /// tab name captured there.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            FillPriorityList();
            VersionSetup();
            SetLanguageText();

            string tmpWinTitle = "Daily transactions/events";
            string tmpWinTitle1 = "";

            // SetLanguageText has already put the bare title into WinTitle. This local copy is
            // used at the end of the method, where the title is rewritten with the day appended.
            if (MainWindow.Lang.TryGetValue("2329", out tmpWinTitle1)) { tmpWinTitle = tmpWinTitle1; }

            loadDefPriority();
            CreateTransactionRows(-1);
            CreateEventRows(-1);
            LoadStat();
            // DisplayDate is set before SelectedDate so the calendar opens on the month of the
            // shown day.
            TransEditWinCalendar.DisplayDate = transEditWinDate;
            TransEditWinCalendar.SelectedDate = transEditWinDate;
            this.WinTitle.Text = tmpWinTitle + " - " + transEditWinDate.ToShortDateString();
            // The event list stays single-selection after loading, whatever VersionSetup chose for
            // it.
            lstvEvent.SelectionMode = SelectionMode.Single;

            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));

            // Only the values 1 (Monday) and 0 (Sunday) are handled. Any other value leaves both
            // calendars with the first weekday set in XAML.
            if (MainWindow.ReservedProgramIntParam2 == 1) {
                TransEditWinCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
                dpDate.FirstDayOfWeek = System.DayOfWeek.Monday;
            }
            if (MainWindow.ReservedProgramIntParam2 == 0) {
                TransEditWinCalendar.FirstDayOfWeek = System.DayOfWeek.Sunday;
                dpDate.FirstDayOfWeek = System.DayOfWeek.Sunday;
            }
        }
        /// <summary>
        /// Builds a GridView for each list and localizes every static label. The "#" column and the
        /// Income and Expense columns get no DisplayMemberBinding. CreateTransactionRows later
        /// finds these columns by their header and gives them cell templates, so their headers must
        /// be the same strings it looks up.
        /// </summary>
        private void SetLanguageText() {
            string tmpHdrType = "Type";
            string tmpHdrName = "Name";
            string tmpHdrCat = "Category";
            string tmpHdrSubcat = "Subcategory";
            string tmpHdrInc = "Income";
            string tmpHdrExp = "Expense";
            string tmpHdrAcc = "Account";
            string tmpHdrRem = "Reminder"; ;
            string tmpHdrNote = "Notes";

            string TmpStr1 = ""; string TmpStr2 = ""; string TmpStr3 = ""; string TmpStr4 = "";
            string TmpStr5 = ""; string TmpStr6 = ""; string TmpStr7 = ""; string TmpStr8 = ""; string TmpStr9 = "";

            // Each TryGetValue that misses leaves its default English header in place, because the
            // assignment inside the braces is skipped.
            if (MainWindow.Lang.TryGetValue("9909", out TmpStr1)) { tmpHdrType = TmpStr1; }
            if (MainWindow.Lang.TryGetValue("9900", out TmpStr2)) { tmpHdrName = TmpStr2; }
            if (MainWindow.Lang.TryGetValue("9903", out TmpStr3)) { tmpHdrCat = TmpStr3; }
            if (MainWindow.Lang.TryGetValue("9904", out TmpStr4)) { tmpHdrSubcat = TmpStr4; }
            if (MainWindow.Lang.TryGetValue("9902", out TmpStr5)) { tmpHdrInc = TmpStr5; }
            if (MainWindow.Lang.TryGetValue("9901", out TmpStr6)) { tmpHdrExp = TmpStr6; }
            if (MainWindow.Lang.TryGetValue("9905", out TmpStr7)) { tmpHdrAcc = TmpStr7; }
            if (MainWindow.Lang.TryGetValue("9914", out TmpStr8)) { tmpHdrRem = TmpStr8; }
            if (MainWindow.Lang.TryGetValue("9907", out TmpStr9)) { tmpHdrNote = TmpStr9; }

            //Create a GridView object and initialize its properties
            GridView MyView = new GridView();
            // Columns can be reordered by dragging. Code that changes the columns finds them by
            // header, not by position, so reordering does not disturb it.
            MyView.AllowsColumnReorder = true;
            //Create new columns and add 
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = "#", Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("TypeofTrans"), Header = tmpHdrType, Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Name"), Header = tmpHdrName, Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Category"), Header = tmpHdrCat, Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Subcategory"), Header = tmpHdrSubcat, Width = double.NaN });
            // The Income and Expense columns show nothing until CreateTransactionRows gives them
            // the price templates; each row object carries only one of the two properties,
            // depending on its type.
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = tmpHdrInc, Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = tmpHdrExp, Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Account"), Header = tmpHdrAcc, Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Remind"), Header = tmpHdrRem, Width = double.NaN });
            MyView.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Note"), Header = tmpHdrNote, Width = double.NaN });

            lstvTrans.View = MyView;

            //Create a GridView object and initialize its properties
            string tmpEvSubj = "Subject";
            string tmpEvDateTime = "Date/time";
            string tmpEvCat = "Category";
            string tmpEvPrio = "Priority";
            string tmpEvWhere = "Where";
            string tmpEvNote = "Notes";

            string TmpStr10 = ""; string TmpStr11 = ""; string TmpStr12 = ""; string TmpStr13 = "";
            string TmpStr14 = ""; string TmpStr15 = "";

            if (MainWindow.Lang.TryGetValue("9916", out TmpStr10)) { tmpEvSubj = TmpStr10; }
            if (MainWindow.Lang.TryGetValue("9922", out TmpStr11)) { tmpEvDateTime = TmpStr11; }
            if (MainWindow.Lang.TryGetValue("9903", out TmpStr12)) { tmpEvCat = TmpStr12; }
            if (MainWindow.Lang.TryGetValue("9917", out TmpStr13)) { tmpEvPrio = TmpStr13; }
            if (MainWindow.Lang.TryGetValue("9918", out TmpStr14)) { tmpEvWhere = TmpStr14; }
            if (MainWindow.Lang.TryGetValue("9907", out TmpStr15)) { tmpEvNote = TmpStr15; }

            GridView MyView1 = new GridView();
            MyView1.AllowsColumnReorder = true;

            // Like the transaction list, the event list's "#" column is recognized by its literal
            // header when CreateEventRows attaches the row-number template.
            MyView1.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = "#", Width = double.NaN });
            MyView1.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Subject"), Header = tmpEvSubj, Width = double.NaN });
            MyView1.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Date"), Header = tmpEvDateTime, Width = double.NaN });
            MyView1.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Category"), Header = tmpEvCat, Width = double.NaN });
            MyView1.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Priority"), Header = tmpEvPrio, Width = double.NaN });
            MyView1.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Where"), Header = tmpEvWhere, Width = double.NaN });
            MyView1.Columns.Add(new GridViewColumn { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Note"), Header = tmpEvNote, Width = double.NaN });

            lstvEvent.View = MyView1;

            // One variable serves every lookup below. A miss leaves the control with the text it
            // had in XAML, because only a hit assigns.
            string TmpLangText = "";

            // Sets the bare title here; Window_Loaded rewrites it afterwards with the shown day
            // appended.
            if (MainWindow.Lang.TryGetValue("2329", out TmpLangText)) { this.WinTitle.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2301", out TmpLangText)) { tblockSelectedDay.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2302", out TmpLangText)) { tblockSelectToday.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2303", out TmpLangText)) { tblockDailyStat.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9902", out TmpLangText)) { tblockDailyInc.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9901", out TmpLangText)) { tblockDailyExp.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9911", out TmpLangText)) { tblockDailyBal.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("1403", out TmpLangText)) { tblockTransList.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2308", out TmpLangText)) { tblockAddNewTransBtn.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2309", out TmpLangText)) { tblockDelTransBtn.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("1300", out TmpLangText)) { tblockTransDet.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9901", out TmpLangText)) { rdbExpense.Content = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9902", out TmpLangText)) { rdbIncome.Content = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9903", out TmpLangText)) { tblockCat.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9904", out TmpLangText)) { tblockSubcat.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9900", out TmpLangText)) { tblockName.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9910", out TmpLangText)) { tblockDate.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9905", out TmpLangText)) { tblockAcc.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9906", out TmpLangText)) { tblockPrice.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9907", out TmpLangText)) { tblockNotes.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("1804", out TmpLangText)) { tblockSaveTransBtn.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("0106", out TmpLangText)) { tblockBactToCalBtn.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2319", out TmpLangText)) { btnPrevDay.ToolTip = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2320", out TmpLangText)) { btnNextDay.ToolTip = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9914", out TmpLangText)) { cBoxRemind.Content = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("0434", out TmpLangText)) { tiTransactions.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9923", out TmpLangText)) { tiEvent.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2321", out TmpLangText)) { tblockEventList.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2327", out TmpLangText)) { tblockAddNewEventBtn.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2328", out TmpLangText)) { tblockDelEventBtn.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2322", out TmpLangText)) { tblockEventDet.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9916", out TmpLangText)) { tblockSubject.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9922", out TmpLangText)) { tblockDateTime.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9903", out TmpLangText)) { tblockCat1.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9917", out TmpLangText)) { tblockPriority.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9918", out TmpLangText)) { tblockSubcat1.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9907", out TmpLangText)) { tblockNotes1.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2323", out TmpLangText)) { tblockSaveEventBtn.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("0106", out TmpLangText)) { tblockBactToCalBtn1.Text = TmpLangText; }
            // A space is appended after the transfer checkbox text.
            if (MainWindow.Lang.TryGetValue("2330", out TmpLangText)) { cboxTransfer.Content = TmpLangText + " "; }
            // The same key feeds two different text blocks.
            if (MainWindow.Lang.TryGetValue("2440", out TmpLangText)) { tblockSelected.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2440", out TmpLangText)) { tblockSelectedText.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9902", out TmpLangText)) { tblockSelectedIncText.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9901", out TmpLangText)) { tblockSelectedExpText.Text = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2332", out TmpLangText)) { cmConvertToRec.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2333", out TmpLangText)) { cmDuplicateTrans.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2334", out TmpLangText)) { cmDuplicateTransToday.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2335", out TmpLangText)) { cmDuplicateTransYesterday.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2333", out TmpLangText)) { cmDuplicateEvent.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2334", out TmpLangText)) { cmDuplicateEventToday.Header = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("2335", out TmpLangText)) { cmDuplicateEventYesterday.Header = TmpLangText; }
            // Must run after both tab headers are localized and before the first
            // CreateTransactionRows or CreateEventRows, which append the count to these bases.
            // Capturing later would fold a count into the base.
            TabItemTransactonsBaseName = tiTransactions.Header.ToString();
            TabItemEventsBaseName = tiEvent.Header.ToString();           
        }
        /// <summary>
        /// Reusable buffer for collecting names before duplicates are removed. Each filling method
        /// clears it first.
        /// </summary>
        private List<string> nameList = new List<string>();
        /// <summary>
        /// Offers as autocomplete items every transaction name of the type picked by the radio
        /// buttons (IE 0 for income, 1 for expense). If neither radio is checked, no history names
        /// are added. The text already typed is added to the set and selected again, so a name that
        /// exists in no transaction is not lost when the item source is replaced.
        /// </summary>
        private void LoadNameListInitial() {
            string cuurentText = tboxName.Text;
            nameList.Clear();
            foreach (Transact t in MainWindow.Transactions) {
                // && binds tighter than ||, so this reads (income checked and IE 0) or (expense
                // checked and IE 1).
                if (rdbIncome.IsChecked == true && t.IE == 0 || rdbExpense.IsChecked == true && t.IE == 1) {
                    nameList.Add(t.Name);
                }
            }
            // SortedSet drops duplicate names and sorts the rest with the default string comparer.
            // For example, names Rent, Food, Rent become Food, Rent.
            var unique = new SortedSet<string>(nameList);
            tboxName.ItemsSource = unique;
            // The typed text has to be in the set so that setting SelectedValue below finds a
            // matching item.
            if (cuurentText != "") {
                unique.Add(cuurentText);
            }
            tboxName.ItemsSource = unique;
            if (cuurentText != "") {
                tboxName.SelectedValue = cuurentText;
            }
        }
        private List<string> nameListEvent = new List<string>();
        /// <summary>
        /// Same as LoadNameListInitial, but for event subjects. Events have no income/expense type,
        /// so every subject is offered.
        /// </summary>
        private void LoadNameListInitialEvent() {
            string cuurentText = tboxSubject.Text;
            nameListEvent.Clear();
            foreach (Event t in MainWindow.Events) {
                nameListEvent.Add(t.Subject);
            }
            var unique = new SortedSet<string>(nameListEvent);
            tboxSubject.ItemsSource = unique;
            if (cuurentText != "") {
                unique.Add(cuurentText);
            }
            tboxSubject.ItemsSource = unique;
            if (cuurentText != "") {
                tboxSubject.SelectedValue = cuurentText;
            }
        }
        /// <summary>
        /// Lists the top-level categories (Parent 0) whose CategoryType matches the chosen radio: 1
        /// for expense, 0 for income. Numbers above 10000 mark transfer categories; they get the
        /// 11-character suffix " (Transfer)", which RemoveTransfer strips again. Entry 0 is blank,
        /// and the category handler treats index 0 as no category.
        /// </summary>
        private void LoadTransCategoriesToComboBox() {
            cmbCategory.Items.Clear();
            cmbCategory.Items.Add("");
            foreach (TransCat t in MainWindow.TransCategories) {
                if (t.Parent == 0) {
                    if (rdbExpense.IsChecked == true && t.CategoryType == 1|| rdbIncome.IsChecked == true && t.CategoryType == 0) {
                        if (t.Number <= 10000) {
                            cmbCategory.Items.Add(t.Name);
                        } else {
                            cmbCategory.Items.Add(t.Name + " (Transfer)");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when the selected category, once its suffix is stripped, also exists as a transfer
        /// category (Number above 10000) of the opposite type. For example, with Expense checked
        /// and "Savings (Transfer)" selected, the result is true only if an income category named
        /// "Savings" has a number above 10000. The category handler uses this to decide whether to
        /// offer the paired transfer transaction.
        /// </summary>
        public bool HaveOppositeTransferCategory() {
            bool HaveOppositeTransferCategory = false;
            if (cmbCategory.SelectedItem != null) {
                foreach (TransCat t in MainWindow.TransCategories) {
                    if (t.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString())) {
                        if (rdbExpense.IsChecked == true && t.CategoryType == 0 || rdbIncome.IsChecked == true && t.CategoryType == 1) {
                            if (t.Number > 10000) {
                                HaveOppositeTransferCategory = true;
                            }
                        }
                    }
                }
            }
            return HaveOppositeTransferCategory;
        }
        /// <summary>
        /// Strips the last 11 characters (the length of " (Transfer)") and looks for any category
        /// with the remaining name and a number above 10000, of either type. For example, "Savings
        /// (Transfer)", 18 characters long, is checked as "Savings". Names of 11 characters or
        /// fewer never match.
        /// </summary>
        public bool IsTransferCategorySelected() {
            bool IsTransferCategorySelected = false;
            if (cmbCategory.SelectedItem != null) {
                foreach (TransCat t in MainWindow.TransCategories) {
                    if (cmbCategory.SelectedItem.ToString().Length > 11 && t.Name == cmbCategory.SelectedItem.ToString().Substring(0, cmbCategory.SelectedItem.ToString().Length - 11) && t.Number > 10000) {
                        IsTransferCategorySelected = true;
                        break;
                    }
                }
            }
            return IsTransferCategorySelected;
        }
        /// <summary>
        /// Exact test on a stored category name and type, with no suffix involved. LoadStat uses it
        /// to leave transfer categories out of the daily totals.
        /// </summary>
        public bool IsTransferCategory(string category, byte catType) {
            bool IsTransferCategory = false;
            foreach (TransCat t in MainWindow.TransCategories) {
                if (t.Name == category && t.Number > 10000 && t.CategoryType == catType) {
                    IsTransferCategory = true;
                    break;
                }
            }
            return IsTransferCategory;
        }     
        /// <summary>
        /// Returns the name without " (Transfer)" only when stripping the 11 characters yields a
        /// transfer category of the radio-selected type; any other input comes back unchanged. So
        /// both plain and suffixed combo values can be passed before comparing with
        /// Transact.Category or saving.
        /// </summary>
        public string RemoveTransfer(string originalName) {
            string lisName = "";
            lisName = originalName;
            foreach (TransCat t in MainWindow.TransCategories) {
                if (originalName.Length > 11 && t.Name == originalName.Substring(0, originalName.Length - 11)) {
                    if (rdbExpense.IsChecked == true && t.CategoryType == 1 || rdbIncome.IsChecked == true && t.CategoryType == 0 ) {
                        if (t.Number > 10000) {
                            lisName = originalName.Substring(0, originalName.Length - 11);
                        }
                    }
                }
            }
            return lisName;
        }
        /// <summary>
        /// Inverse of RemoveTransfer. It reads the radio buttons, so callers must set the type
        /// radio before calling it; LoadTransactionDetails checks the radio first and then selects
        /// AddTransfer(t.Category).
        /// </summary>
        public string AddTransfer(string originalName) {
            string lisName = "";
            lisName = originalName;
            foreach (TransCat t in MainWindow.TransCategories) {
                if (t.Name == originalName) {
                    if (rdbExpense.IsChecked == true && t.CategoryType == 1 || rdbIncome.IsChecked == true && t.CategoryType == 0 ) {
                        if (t.Number > 10000) {
                            lisName = originalName + " (Transfer)";
                        }
                    }
                }
            }
            return lisName;
        }
        /// <summary>
        /// Like AddTransfer, but the type is passed in rather than read from the radios. Each list
        /// row therefore gets its suffix from its own IE value, whatever type the detail panel
        /// currently shows.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType) {
            // for list only
            string lisName = "";
            lisName = originalName;
            foreach (TransCat t in MainWindow.TransCategories) {
                if (t.Name == originalName) {
                    if (t.CategoryType == categoryType && t.Number > 10000) {
                        lisName = originalName + " (Transfer)";
                    }
                }
            }
            return lisName;
        }
        /// <summary>
        /// Event categories are plain strings; a blank entry comes first so index 0 can mean no
        /// category.
        /// </summary>
        private void LoadEventCategoriesToComboBox() {
            cmbCategory1.Items.Clear();
            cmbCategory1.Items.Add("");
            foreach (string t in MainWindow.EventCategories) {
                    cmbCategory1.Items.Add(t);
            }
        }
        /// <summary>
        /// Rebuilds the subcategory combo with the children (Parent equal to the parent's Number)
        /// of the selected category, or of the category named by the Category argument, keeping
        /// only those whose type matches the radio. If nothing is selected in cmbCategory, only the
        /// blank entry results, whatever Category holds. The combo is enabled first and then
        /// disabled again while a recurring transaction is shown, so DisableInputFields must set
        /// isSelectedRTrans before this runs.
        /// </summary>
        private void LoadTransSubCategoriesToComboBox(string Category) {
            cmbSubcategory.Items.Clear();
            cmbSubcategory.Items.Add("");
            cmbSubcategory.IsEnabled = true;
            if (isSelectedRTrans) {
                cmbSubcategory.IsEnabled = false;
            }
            foreach (TransCat t in MainWindow.TransCategories) {
                if (cmbCategory.SelectedItem != null) {
                    if (t.Name == RemoveTransfer(cmbCategory.SelectedItem.ToString()) || t.Name == Category) {
                        foreach (TransCat tS in MainWindow.TransCategories) {
                            if (tS.Parent == t.Number) {
                                if (rdbExpense.IsChecked == true && tS.CategoryType == 1 || rdbIncome.IsChecked == true && tS.CategoryType == 0) {
                                    cmbSubcategory.Items.Add(tS.Name);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every account name follows a blank first entry; index 0 is what
        /// cboxAccounts_SelectionChanged treats as no account.
        /// </summary>
        private void LoadAccountsToCombobox() {
            cboxAccounts.Items.Clear();
            cboxAccounts.Items.Add("");
            foreach (Account t in MainWindow.Accounts) {
                cboxAccounts.Items.Add(t.Name);
            }
        }
        /// <summary>
        /// Target accounts for a transfer: every account except the source. While no source is
        /// selected, SelectedValue is null and only the blank entry is listed.
        /// </summary>
        private void LoadAccounts2ToCombobox() {
            cboxAccountsTo.Items.Clear();
            cboxAccountsTo.Items.Add("");
            foreach (Account t in MainWindow.Accounts) {
                if (cboxAccounts.SelectedValue != null && cboxAccounts.SelectedValue.ToString() != t.Name) {
                    cboxAccountsTo.Items.Add(t.Name);
                }
            }
        }
        /// <summary>
        /// Sums the shown day's incomes and expenses and leaves out transfer categories, so moving
        /// money between accounts does not change the balance. For example, income 100, expense 30
        /// and a transfer expense of 50 show income 100, expense 30 and balance 70. The year and
        /// month tests only return early; the day is decided by the exact date equality.
        /// </summary>
        private void LoadStat() {
            Decimal TotalExp = 0; Decimal TotalInc = 0;
            foreach (Transact t in MainWindow.Transactions) {
                if (t.Date.Year == transEditWinDate.Year) {
                    if (t.Date.Month == transEditWinDate.Month && t.Date == transEditWinDate) {
                        if (!IsTransferCategory(t.Category, t.IE)) {
                            if (t.IE == 0) { TotalInc += t.Price; }
                            if (t.IE == 1) { TotalExp += t.Price; }
                        }
                    }
                }
            }
            lblDExp.Text = StringToCurrency(TotalExp);
            lblDInc.Text = StringToCurrency(TotalInc);
            lblDBal.Text = StringToCurrency(TotalInc - TotalExp);
        }
        /// <summary>
        /// Rebuilds the transaction rows of transEditWinDate in the order of
        /// MainWindow.Transactions and records (list index, row index) pairs in TransConn. For
        /// example, with Transactions [A on the day, B on another day, C on the day] the rows are A
        /// and C, and TransConn holds (0,0) and (2,1). An argument of -1 selects the first row, if
        /// any; any other value selects that row.
        /// </summary>
        private void CreateTransactionRows(int selectionFromProgram) {
            string TmpInc = "Income";
            string TmpExp = "Expense";
            string tmpRem = "Reminder";

            string TmpStr1 = ""; string TmpStr2 = ""; string TmpStr3 = "";

            // These must resolve to the same strings SetLanguageText used as the Income and
            // Expense headers, because the column loop below identifies the price columns by
            // header.
            if (MainWindow.Lang.TryGetValue("9902", out TmpStr1)) { TmpInc = TmpStr1; }
            if (MainWindow.Lang.TryGetValue("9901", out TmpStr2)) { TmpExp = TmpStr2; }
            if (MainWindow.Lang.TryGetValue("9914", out TmpStr3)) { tmpRem = TmpStr3; }

            lstvTrans.Items.Clear();
            TransConn.Clear();

            GridView MyView = (GridView)lstvTrans.View;
            foreach (GridViewColumn tmpCol in MyView.Columns) {
                // Header is typed object, so == compares references. The match relies on this
                // method and SetLanguageText taking the header from the same MainWindow.Lang entry
                // or the same string literal.
                if (tmpCol.Header == "#") {
                    tmpCol.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else if (tmpCol.Header == TmpInc) {
                    tmpCol.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
                }
                else if (tmpCol.Header == TmpExp) {
                    tmpCol.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");
                }
                else {
                    // Copying ActualWidth into Width and then setting NaN again makes an
                    // auto-sized column measure itself anew for the new rows. Assigning NaN to a
                    // column that is already NaN would not change the property.
                    if (Double.IsNaN(tmpCol.Width)) {
                        tmpCol.Width = tmpCol.ActualWidth;
                    }
                    tmpCol.Width = double.NaN;
                }
            }

            string Type = "";
            int m = 0; int TransId = 0;
            string TmpRem = "";
            foreach (Transact t in MainWindow.Transactions) {
                // TransId counts every transaction, so TransId - 1 is the index in
                // MainWindow.Transactions; m counts only matching ones, so m - 1 is the row index.
                TransId++;
                if (t.Date == transEditWinDate) {
                    m++;
                    TransConn.Add(new TransConnection(TransId - 1, m - 1));
                    // A nonzero RTransNo marks a transaction produced from a recurrence. Such rows
                    // show "Recurring" and cannot be edited, deleted, duplicated or converted
                    // here; these two literals are not localized.
                    if (t.RTransNo != 0) {
                        Type = "Recurring";
                    } else {
                        Type = "Single";
                    }
                    if(t.Remind) {
                        TmpRem = tmpRem;
                    } else {
                        TmpRem = "-";
                    }

                    // Income rows set only Income and expense rows only Expense, so the other
                    // price column stays empty. Nr is one-based and differs from row to row, which
                    // also makes every anonymous row object distinct for Items.IndexOf.
                    if (t.IE == 0) {
                        lstvTrans.Items.Add(new { Nr = m, TypeofTrans = Type, Name = t.Name, Category = AddTransferToList(t.Category, t.IE), Subcategory = t.SubCategory, Income = StringToCurrency(t.Price), Account = t.Account, Remind = TmpRem, Note = t.Note });
                    }
                    if (t.IE == 1) {
                        lstvTrans.Items.Add(new { Nr = m, TypeofTrans = Type, Name = t.Name, Category = AddTransferToList(t.Category, t.IE), Subcategory = t.SubCategory, Expense = StringToCurrency(t.Price), Account = t.Account, Remind = TmpRem, Note = t.Note });
                    }
                }
            }

            if (selectionFromProgram != -1) {
                lstvTrans.SelectedIndex = selectionFromProgram;
            } else {
                if (lstvTrans.Items.Count != 0) {
                    lstvTrans.SelectedIndex = 0;
                }
            }
            // The tab header shows the base name plus the number of rows, for example
            // "Transactions (4)".
            tiTransactions.Header = TabItemTransactonsBaseName + " (" + lstvTrans.Items.Count.ToString() + ")";
        }
        /// <summary>
        /// The event counterpart of CreateTransactionRows. An event belongs to the day when the
        /// date part of Date_Time equals transEditWinDate, so the time of day is ignored here,
        /// unlike the exact match used for transactions. EventConn gets the same (list index, row
        /// index) pairs.
        /// </summary>
        private void CreateEventRows(int selectionFromProgram) {
            lstvEvent.Items.Clear();
            EventConn.Clear();

            GridView MyView = (GridView)lstvEvent.View;
            foreach (GridViewColumn tmpCol in MyView.Columns) {
                if (tmpCol.Header == "#") {
                    tmpCol.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else {
                    if (Double.IsNaN(tmpCol.Width)) {
                        tmpCol.Width = tmpCol.ActualWidth;
                    }
                    tmpCol.Width = double.NaN;
                }
            }

            int m = 0; int TransId = 0;
            foreach (Event t in MainWindow.Events) {
                TransId++;
                // Year, month and day are rebuilt into a DateTime with a midnight time so the
                // comparison ignores the event's time of day.
                if (new DateTime(Convert.ToDateTime(t.Date_Time).Year, Convert.ToDateTime(t.Date_Time).Month, Convert.ToDateTime(t.Date_Time).Day) == transEditWinDate) {
                    m++;
                    EventConn.Add(new TransConnection(TransId - 1, m - 1));
                    // Priority indexes PriorityList directly, so a stored priority outside 0 to 3
                    // throws here. Date and time are formatted in the current culture's short
                    // patterns.
                    lstvEvent.Items.Add(new { Nr = m, Subject = t.Subject, Date = t.Date_Time.ToShortDateString() + " " + t.Date_Time.ToShortTimeString(), Category = t.Category, Priority = PriorityList[t.Priority], Where = t.Where, Note = t.Note });
                }
            }

            if (selectionFromProgram != -1) {
                lstvEvent.SelectedIndex = selectionFromProgram;
            } else {
                if (lstvEvent.Items.Count != 0) {
                    lstvEvent.SelectedIndex = 0;
                }
            }
            tiEvent.Header = TabItemEventsBaseName + " (" + lstvEvent.Items.Count.ToString() + ")";
        }
        /// <summary>
        /// Formats an amount with group separators and the number of decimals given by
        /// MainWindow.Currencies[0].Dec (0 to 4), followed by a space and the currency code when
        /// MainWindow.ShowCurrencyCode is set. For example, 1234.5 with Dec 2 and code "USD" gives
        /// "1,234.50 USD" in a culture that groups with commas. Without the code the trailing space
        /// remains, and a Dec outside 0 to 4 returns an empty string.
        /// </summary>
        private string StringToCurrency(decimal sum) {
            String TmpVal1 = "";
            String TmpVal2 = "";
            if (MainWindow.ShowCurrencyCode) { TmpVal2 = MainWindow.Currencies[0].Code; }
            switch (MainWindow.Currencies[0].Dec) {
                case 0:
                    TmpVal1 = sum.ToString("#,##0");
                    TmpVal1 = TmpVal1 + " " + TmpVal2;
                    break;
                case 1:
                    TmpVal1 = sum.ToString("#,##0.0");
                    TmpVal1 = TmpVal1 + " " + TmpVal2;
                    break;
                case 2:
                    TmpVal1 = sum.ToString("#,##0.00");
                    TmpVal1 = TmpVal1 + " " + TmpVal2;
                    break;
                case 3:
                    TmpVal1 = sum.ToString("#,##0.000");
                    TmpVal1 = TmpVal1 + " " + TmpVal2;
                    break;
                case 4:
                    TmpVal1 = sum.ToString("#,##0.0000");
                    TmpVal1 = TmpVal1 + " " + TmpVal2;
                    break;
            }
            return TmpVal1;
        }

        /// <summary>
        /// The calendar listener is told before the window closes and the flag is cleared, so
        /// Window_Closing, which runs during Close, does not raise the event a second time.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e) {
            if (needCalendarUpdate && CalendarUpdateFromTransEditWin != null) {
                CalendarUpdateFromTransEditWin(this);
                needCalendarUpdate = false;
            }
            this.Close();
        }
        /// <summary>
        /// With no selection, the detail grid is disabled and the selection summary shows zero.
        /// Otherwise the details are loaded and every IsWeak flag is cleared, so autocomplete
        /// cannot overwrite loaded values. The Modified flags are reset last, because loading the
        /// controls fires their change handlers; only edits made after this point count as modified
        /// in a multi-row save.
        /// </summary>
        private void lstvTrans_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (lstvTrans.SelectedIndex == -1) {
                grdTransDetails.IsEnabled = false;
                Close.IsEnabled = true;
                btnSaveTransaction.IsEnabled = false;
                lblDSelected.Text = "0";
                lblDSelectedInc.Text = StringToCurrency(0);
                lblDSelectedExp.Text = StringToCurrency(0);
            } else {
                grdTransDetails.IsEnabled = true;
                btnSaveTransaction.IsEnabled = true;
                LoadTransactionDetails();
                IsWeakCat = false;
                IsWeakSubCat = false;
                IsWeakAccount = false;
                IsWeakPrice = false;
                IsWeakNote = false;
                IsWeakRemind = false;
            }
            // Recomputes the name suggestions for the category and subcategory now shown, without
            // keeping the typed text.
            cmbCategory_DataChanged();
            IsTransNameModified = false;
            IsTransCatModified = false;
            IsTransSubCatModified = false;
            IsTransAccountModified = false;
            IsTransPriceModified = false;
            IsTransNoteModified = false;
            IsTransRemindModified = false;
        }
        /// <summary>
        /// Clears the transaction fields for a new entry. The date defaults to the shown day and
        /// the type to expense. The category and subcategory items are emptied, so the caller must
        /// reload them; btnAddNewTransaction_Click calls LoadTransCategoriesToComboBox right after
        /// this.
        /// </summary>
        private void InputFieldsToEmpty() {
            rdbExpense.IsChecked = true;
            tboxName.Text = "";
            dpDate.SelectedDate = transEditWinDate;
            dpDate.DisplayDate = transEditWinDate;
            cmbCategory.SelectedValue = null;
            cmbSubcategory.SelectedValue = null;
            cmbCategory.Items.Clear();
            cmbSubcategory.Items.Clear();
            tboxPrice.Text = "0";
            tboxNote.Text = "";
            cBoxRemind.IsChecked = false;
        }
        /// <summary>
        /// Clears the event fields for a new entry. Priority index 1 is the first non-blank entry
        /// of PriorityList, and the date and time default to transEditWinDate.
        /// </summary>
        private void InputFieldsToEmptyEvent() {
            tboxSubject.Text = "";
            dpDateTime.Value = transEditWinDate;
            cmbCategory1.SelectedValue = null;
            cboxPriority.SelectedIndex = 1;
            cmbWhere.Text = "";
            tboxNote1.Text = "";
        }

        /// <summary>
        /// Row indices of the selected transaction rows, highest first. Filled by
        /// GetSelectedIndices and consumed by the multi-row details load, the multi-row save and
        /// the context-menu actions.
        /// </summary>
        private List<int> selectedIndices = new List<int>();
        /// <summary>
        /// SelectedItems lists rows in the order they were clicked. Negating the indices, sorting
        /// ascending and negating back yields descending order: clicks on rows 1, 4, 2 give -1, -4,
        /// -2, sorted -4, -2, -1, stored 4, 2, 1. Because rows follow list order, working from the
        /// highest index down lets RemoveAt and Insert change one transaction without moving the
        /// lower indices still to be used.
        /// </summary>
        private void GetSelectedIndices() {
            // controling user seleting from bottom to top
            List<int> tmpListtobesorted = new List<int>();
            tmpListtobesorted.Clear();
            selectedIndices.Clear();
            foreach (var item in lstvTrans.SelectedItems) {
                // IndexOf finds each row by value equality of the anonymous row objects; the
                // distinct Nr keeps two otherwise identical rows apart.
                tmpListtobesorted.Add(-1 * lstvTrans.Items.IndexOf(item));
            }
            tmpListtobesorted.Sort();
            foreach (int a in tmpListtobesorted) {
                selectedIndices.Add(-1 * a);
            }
        }
        private List<int> selectedIndicesEvent = new List<int>();
        /// <summary>
        /// Same descending ordering as GetSelectedIndices, applied to the event list and stored in
        /// selectedIndicesEvent.
        /// </summary>
        private void GetSelectedIndicesEvent() {
            List<int> tmpListtobesorted = new List<int>();
            tmpListtobesorted.Clear();
            selectedIndicesEvent.Clear();
            foreach (var item in lstvEvent.SelectedItems) {
                tmpListtobesorted.Add(-1 * lstvEvent.Items.IndexOf(item));
            }
            tmpListtobesorted.Sort();
            foreach (int a in tmpListtobesorted) {
                selectedIndicesEvent.Add(-1 * a);
            }
        }
        /// <summary>
        /// Besides enabling every transaction input, it clears isSelectedRTrans and
        /// isRecurringSelected and removes the recurring-message tooltip.
        /// LoadTransSubCategoriesToComboBox reads the first flag and
        /// borderDetails_MouseLeftButtonUp the second.
        /// </summary>
        private void EnableInputFields() {
            btnSaveTransaction.IsEnabled = true;
            cboxAccounts.IsEnabled = true;
            tboxNote.IsEnabled = true;
            tboxPrice.IsEnabled = true;
            cBoxRemind.IsEnabled = true;
            dpDate.IsEnabled = true;
            cmbSubcategory.IsEnabled = true;
            cmbCategory.IsEnabled = true;
            tboxName.IsEnabled = true;
            rdbIncome.IsEnabled = true;
            rdbExpense.IsEnabled = true;
            btnEditCat.IsEnabled = true;
            btnEditCat2.IsEnabled = true;
            btnEditAcc.IsEnabled = true;
            isSelectedRTrans = false;
            borderDetails.ToolTip = null;
            isRecurringSelected = false;
        }
        /// <summary>
        /// Locks the panel for recurring transactions and sets both recurring flags. The tooltip is
        /// not touched here; LoadTransactionDetails sets it right after the call.
        /// </summary>
        private void DisableInputFields() {
            btnSaveTransaction.IsEnabled = false;
            cboxAccounts.IsEnabled = false;
            tboxNote.IsEnabled = false;
            tboxPrice.IsEnabled = false;
            cBoxRemind.IsEnabled = false;
            dpDate.IsEnabled = false;
            cmbSubcategory.IsEnabled = false;
            cmbCategory.IsEnabled = false;
            tboxName.IsEnabled = false;
            rdbIncome.IsEnabled = false;
            rdbExpense.IsEnabled = false;
            btnEditCat.IsEnabled = false;
            btnEditCat2.IsEnabled = false;
            btnEditAcc.IsEnabled = false;
            isSelectedRTrans = true;
            isRecurringSelected = true;
        }
        /// <summary>
        /// Event counterpart of EnableInputFields; events have no recurring state, so no flags
        /// change.
        /// </summary>
        private void EnableInputFieldsEvents() {
            btnSaveEvent.IsEnabled = true;
            tboxNote1.IsEnabled = true;
            dpDateTime.IsEnabled = true;
            cmbCategory1.IsEnabled = true;
            tboxSubject.IsEnabled = true;
            btnEditCat1.IsEnabled = true;
            cboxPriority.IsEnabled = true;
            cmbWhere.IsEnabled = true;
        }
        /// <summary>
        /// Event counterpart of DisableInputFields; only controls change.
        /// </summary>
        private void DisableInputFieldsEvents() {
            btnSaveEvent.IsEnabled = false;
            tboxNote1.IsEnabled = false;
            dpDateTime.IsEnabled = false;
            cmbCategory1.IsEnabled = false;
            tboxSubject.IsEnabled = false;
            btnEditCat1.IsEnabled = false;
            cboxPriority.IsEnabled = false;
            cmbWhere.IsEnabled = false;
        }

        /// <summary>
        /// Fills the transaction panel from the current selection and updates the selection
        /// summary. For one row it walks MainWindow.Transactions: j counts the day's transactions
        /// to find the selected row, and i keeps the absolute index. For several rows it merges the
        /// values the selected rows share. The summary labels get the count and the income and
        /// expense sums of the rows it handles.
        /// </summary>
        private void LoadTransactionDetails() {
            // Default English text, replaced by the MainWindow.Lang entry when the key exists. It
            // becomes the panel tooltip when a recurring transaction is shown.
            string recMessage = "Recurring transactions can be edited only in 'Recurring transactions window'.";

            string TmpLangText = "";
            if (MainWindow.Lang.TryGetValue("2316", out TmpLangText)) { recMessage = TmpLangText; }
            
            int iNoCounter = 0;
            decimal totIncome = 0;
            decimal totExpense = 0;

            if (lstvTrans.SelectedIndex != -1 && lstvTrans.SelectedItems.Count == 1) {
                int i = 0; int j = 0;
                foreach (Transact t in MainWindow.Transactions) {
                    if (t.Date == transEditWinDate) {
                        // j++ compares before incrementing. For example, with Transactions [A on
                        // the day, B elsewhere, C on the day] and row 1 selected, A compares 0 and
                        // C compares 1, so C matches with i = 2.
                        if (j++ == lstvTrans.SelectedIndex) {
                            iNoCounter++;
                            // The radio must be set before AddTransfer and the category and
                            // subcategory loads below, because they all read it.
                            switch (t.IE) {
                                case 0:
                                    rdbIncome.IsChecked = true;
                                    break;
                                case 1:
                                    rdbExpense.IsChecked = true;
                                    break;
                            }
                            if (t.IE == 0) { totIncome += t.Price; }
                            if (t.IE == 1) { totExpense += t.Price; }
                            // DisableInputFields runs before LoadTransSubCategoriesToComboBox so
                            // that isSelectedRTrans is already set and the subcategory combo stays
                            // locked.
                            if (t.RTransNo != 0) {
                                DisableInputFields();
                                this.borderDetails.ToolTip = recMessage;
                            } else {
                                EnableInputFields();
                            }
                            tboxName.Text = t.Name;
                            dpDate.SelectedDate = t.Date;
                            dpDate.DisplayDate = t.Date;
                            LoadTransCategoriesToComboBox();
                            cmbCategory.SelectedValue = AddTransfer(t.Category);
                            LoadTransSubCategoriesToComboBox(t.Category);
                            cmbSubcategory.SelectedValue = t.SubCategory;
                            LoadAccountsToCombobox();
                            if (t.Account != "") {
                                cboxAccounts.SelectedValue = t.Account;
                            }
                            tboxPrice.Text = t.Price.ToString();
                            tboxNote.Text = t.Note;
                            cBoxRemind.IsChecked = t.Remind;
                            // Public absolute index of the single selected transaction; multi-row
                            // selections do not update it.
                            selectedTransactionNumberinTransactionsG = i;
                            btnDeleteTransation.IsEnabled = (t.RTransNo != 0) ? false : true;
                        }
                    }
                    i++;
                }
            }
            // With several rows selected, the panel stays editable only if at least one selected
            // transaction is non-recurring. checkIfAllRecSelected becomes true on the first
            // non-recurring row found; if every selected row is recurring, the inputs are
            // disabled.
            if (lstvTrans.SelectedIndex != -1 && lstvTrans.SelectedItems.Count > 1) {
                bool checkIfAllRecSelected = false;
                GetSelectedIndices();
                // check first if all selected are recurring. If yes then all off. 
                foreach (int a in selectedIndices) {  
                    foreach (TransConnection tcTmp in TransConn) {
                        if (a == tcTmp.List) {
                            if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0 ) {
                                checkIfAllRecSelected = true;
                                break;
                            }
                        }
                    }
                    if (checkIfAllRecSelected) { break; }
                }
                if (checkIfAllRecSelected) {
                    EnableInputFields();
                    int iIoE = 0;
                    string tName = ""; string tCat = ""; string tSubcat = "";
                    string tAcc = ""; decimal tPrice = 0; string tNotes = "";
                    bool tRemind = false; bool firstLoop = true; bool allIncluded = false;
                    // Merges the non-recurring selected rows. The first one supplies every value,
                    // and each later one blanks any field it disagrees on. A type mismatch sets
                    // iIoE to -9 (both radios cleared), a price mismatch sets the sentinel
                    // -999999999 (empty price box), and a remind mismatch sets false. Recurring
                    // rows add to the totals but not to the merge.
                    foreach (int a in selectedIndices) {
                        foreach (TransConnection tcTmp in TransConn) {
                            if (a == tcTmp.List) {
                                iNoCounter++;
                                if (MainWindow.Transactions[tcTmp.Trans].IE == 0) { totIncome += MainWindow.Transactions[tcTmp.Trans].Price; }
                                if (MainWindow.Transactions[tcTmp.Trans].IE == 1) { totExpense += MainWindow.Transactions[tcTmp.Trans].Price; }
                                if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0 ) {
                                    allIncluded = false;
                                    // firstLoop stays true until the first non-recurring row has
                                    // been read. For rows [recurring R, single S1, single S2]: R
                                    // sets allIncluded, so firstLoop survives; S1 clears
                                    // allIncluded and supplies the values; S2 is then compared
                                    // against them.
                                    if (firstLoop) {
                                        if ((MainWindow.Transactions[tcTmp.Trans].IE == 0)) { iIoE = 0; } else { iIoE = 1; }
                                        tName = MainWindow.Transactions[tcTmp.Trans].Name;
                                        tCat = MainWindow.Transactions[tcTmp.Trans].Category;
                                        tSubcat = MainWindow.Transactions[tcTmp.Trans].SubCategory;
                                        tAcc = MainWindow.Transactions[tcTmp.Trans].Account;
                                        tPrice = MainWindow.Transactions[tcTmp.Trans].Price;
                                        tNotes = MainWindow.Transactions[tcTmp.Trans].Note;
                                        tRemind = MainWindow.Transactions[tcTmp.Trans].Remind;
                                    } else {
                                        if (iIoE !=  MainWindow.Transactions[tcTmp.Trans].IE) {
                                            iIoE = -9;
                                        }
                                        if (tName != MainWindow.Transactions[tcTmp.Trans].Name) {
                                            tName = "";
                                        }
                                        if (tCat != MainWindow.Transactions[tcTmp.Trans].Category) {
                                            tCat = "";
                                        }
                                        if (tSubcat != MainWindow.Transactions[tcTmp.Trans].SubCategory) {
                                            tSubcat = "";
                                        }
                                        if (tAcc != MainWindow.Transactions[tcTmp.Trans].Account) {
                                            tAcc = "";
                                        }
                                        if (tPrice != MainWindow.Transactions[tcTmp.Trans].Price) {
                                            tPrice = -999999999;
                                        }
                                        if (tNotes != MainWindow.Transactions[tcTmp.Trans].Note) {
                                            tNotes = "";
                                        }
                                        if (tRemind != MainWindow.Transactions[tcTmp.Trans].Remind) {
                                            tRemind = false;
                                        }
                                    }
                                } else {   
                                    if (firstLoop) {
                                        allIncluded = true;
                                    }
                                }
                            }
                        }
                        if (!allIncluded) {
                            firstLoop = false;
                        }
                    }
                    if (iIoE == 0) {
                        rdbExpense.IsChecked = false;
                        rdbIncome.IsChecked = true;
                    }
                    if (iIoE == 1) { 
                        rdbExpense.IsChecked = true; 
                        rdbIncome.IsChecked = false;
                    }
                    if (iIoE == -9) {
                        rdbExpense.IsChecked = false;
                        rdbIncome.IsChecked = false;
                    }
                    tboxName.Text = tName;
                    // The date box always shows the window's day for multiple rows, because a save
                    // writes one date to every selected row.
                    dpDate.SelectedDate = transEditWinDate;
                    dpDate.DisplayDate = transEditWinDate;
                    LoadTransCategoriesToComboBox();
                    cmbCategory.SelectedValue = AddTransfer(tCat);
                    LoadTransSubCategoriesToComboBox(tCat);
                    cmbSubcategory.SelectedValue = tSubcat;
                    LoadAccountsToCombobox();
                    if (tAcc != "") {
                        cboxAccounts.SelectedValue = tAcc;
                    }
                    // The sentinel only marks disagreement. Showing an empty price keeps the price
                    // untouched, so the save keeps each row's own price.
                    if (tPrice != -999999999) {
                        tboxPrice.Text = tPrice.ToString();
                    }
                    else {
                        tboxPrice.Text = "";
                    }
                    tboxNote.Text = tNotes;
                    cBoxRemind.IsChecked = tRemind;
                } else {
                    DisableInputFields();
                }
            }
            // Written for every selection state; lstvTrans_SelectionChanged covers the empty
            // selection by showing zero directly.
            this.lblDSelected.Text = iNoCounter.ToString();
            this.lblDSelectedInc.Text = StringToCurrency(totIncome);
            this.lblDSelectedExp.Text = StringToCurrency(totExpense);
        }
        /// <summary>
        /// Fills the event panel. A single row is found as in LoadTransactionDetails and its
        /// absolute index is stored in selectedEventNumberinEventsG. For several rows, fields on
        /// which all selected events agree are shown and the rest blanked; a priority mismatch
        /// becomes 0, which leaves the priority combo unchanged.
        /// </summary>
        private void LoadEventDetails() {
            if (lstvEvent.SelectedIndex != -1 && lstvEvent.SelectedItems.Count == 1) {
                int i = 0; int j = 0;
                foreach (Event t in MainWindow.Events) {
                    if (new DateTime(Convert.ToDateTime(t.Date_Time).Year, Convert.ToDateTime(t.Date_Time).Month, Convert.ToDateTime(t.Date_Time).Day) == transEditWinDate) {
                        if (j++ == lstvEvent.SelectedIndex) {
                            tboxSubject.Text = t.Subject;
                            dpDateTime.Value = t.Date_Time;
                            LoadEventCategoriesToComboBox();
                            cmbCategory1.SelectedValue = t.Category;
                            cmbWhere.Text = t.Where;
                            tboxNote1.Text = t.Note;
                            cboxPriority.SelectedIndex = t.Priority;
                            selectedEventNumberinEventsG = i;
                        }
                    }
                    i++;
                }
            }
            if (lstvEvent.SelectedIndex != -1 && lstvEvent.SelectedItems.Count > 1) {
                GetSelectedIndicesEvent();
                EnableInputFieldsEvents();
                bool firstLoop = true;
                string tSubject = "";
                string tcat = ""; byte tPriority = 0;
                string tWhere = ""; string tNote = "";
                foreach (int a in selectedIndicesEvent) {
                    foreach (TransConnection tcTmp in EventConn) {
                        if (a == tcTmp.List) {
                            if (firstLoop) {
                                tSubject = MainWindow.Events[tcTmp.Trans].Subject;
                                tcat = MainWindow.Events[tcTmp.Trans].Category;
                                tPriority = MainWindow.Events[tcTmp.Trans].Priority;
                                tWhere = MainWindow.Events[tcTmp.Trans].Where;
                                tNote = MainWindow.Events[tcTmp.Trans].Note;
                            }
                            else {
                                if (tSubject != MainWindow.Events[tcTmp.Trans].Subject) { tSubject = ""; }                             
                                if (tcat != MainWindow.Events[tcTmp.Trans].Category) { tcat = ""; }
                                if (tPriority != MainWindow.Events[tcTmp.Trans].Priority) { tPriority = 0; }
                                if (tWhere != MainWindow.Events[tcTmp.Trans].Where) { tWhere = ""; }
                                if (tNote != MainWindow.Events[tcTmp.Trans].Note) { tNote = ""; }
                            }
                        }
                    }
                    // firstLoop is cleared after every selected index, since events have no
                    // recurring rows to skip.
                    firstLoop = false;
                }
                tboxSubject.Text = tSubject;
                // The shared date box shows the window's day. lstvEvent_SelectionChanged disables
                // it for multiple rows, and a multi-row save writes this value to every selected
                // event.
                dpDateTime.Value = transEditWinDate;
                LoadEventCategoriesToComboBox();
                if (tcat != "") {
                    cmbCategory1.SelectedValue = tcat;
                }
                if (tPriority != 0) {
                    cboxPriority.SelectedIndex = tPriority;
                }
                cmbWhere.Text = tWhere;
                tboxNote1.Text = tNote;
            }
        }

        /// <summary>
        /// fromCatMod is true while this handler runs, so tboxName_SelectionChanged skips
        /// autocomplete when this code changes the name items or selection. A blank or missing
        /// choice marks the category as overwritable. The subcategories are rebuilt, and when
        /// needNameListUpdate is true the name suggestions narrow to transactions of this category
        /// and type.
        /// </summary>
        private void cmbCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            fromCatMod = true;
            IsTransCatModified = true;
            if (cmbCategory.SelectedIndex <= 0 || cmbCategory.SelectedValue == null) {
                IsWeakCat = true;
            }
            else {
                IsWeakCat = false;
            }
            // needNameListUpdate is false while autocomplete is copying values in, so choosing a
            // category from a remembered transaction does not replace the name list the user is
            // picking from.
            if (cmbCategory.SelectedIndex != -1) {
                LoadTransSubCategoriesToComboBox("");
                if (needNameListUpdate && cmbCategory.SelectedValue != null) {
                    string cuurentText = tboxName.Text;
                    nameList.Clear();
                    foreach (Transact t in MainWindow.Transactions) {
                        if (t.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString())) {
                            if (rdbIncome.IsChecked == true && t.IE == 0 || rdbExpense.IsChecked == true && t.IE == 1) {
                                nameList.Add(t.Name);
                            }
                        }
                    }
                    var unique = new SortedSet<string>(nameList);
                    if (cuurentText != "") {
                        unique.Add(cuurentText);
                    }
                    tboxName.ItemsSource = unique;
                    if (cuurentText != "") {
                        tboxName.SelectedValue = cuurentText;
                    }
                }
            }
            // Index 0 is the blank entry, so the full unfiltered name list returns.
            if (cmbCategory.SelectedIndex == 0) {
                LoadNameListInitial();
            }
            fromCatMod = false;
            // The transfer checkbox and target-account combo appear only while entering a new
            // transaction (no row selected), when the chosen category is a transfer category that
            // has a counterpart of the opposite type.
            if (IsTransferCategorySelected() && lstvTrans.SelectedIndex == -1 && HaveOppositeTransferCategory()) {
                cboxTransfer.Visibility = Visibility.Visible;
                cboxAccountsTo.Visibility = Visibility.Visible;
            }
            else {
                cboxTransfer.Visibility = Visibility.Hidden;
                cboxAccountsTo.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Narrows the name suggestions to transactions with this category, type and subcategory,
        /// keeping the typed text selectable. Index 0 or no choice marks the subcategory as
        /// overwritable.
        /// </summary>
        private void cmbSubcategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            IsTransSubCatModified = true;
            if (cmbSubcategory.SelectedIndex <= 0 || cmbSubcategory.SelectedValue == null) {
                IsWeakSubCat = true;
            } else {
                IsWeakSubCat = false;
            }
            if (cmbSubcategory.SelectedIndex != -1 && needNameListUpdate && cmbSubcategory.SelectedValue != null && cmbCategory.SelectedValue != null) {
                string cuurentText = tboxName.Text;
                nameList.Clear();
                foreach (Transact t in MainWindow.Transactions) {
                    if (t.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString())) {
                        if (rdbIncome.IsChecked == true && t.IE == 0 || rdbExpense.IsChecked == true && t.IE == 1) {
                            if (t.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString()) {
                                nameList.Add(t.Name);
                            }
                        }
                    }
                }
                var unique = new SortedSet<string>(nameList);
                if (cuurentText != "") {
                    unique.Add(cuurentText);
                }
                tboxName.ItemsSource = unique;
                if (cuurentText != "") {
                    tboxName.SelectedValue = cuurentText;
                }
            }
        }
        /// <summary>
        /// Rebuilds the name suggestions for the category and subcategory now shown, without
        /// re-adding the typed text. It is called after a row selection has loaded the details;
        /// with no subcategory selected, every name in the category and type is offered.
        /// </summary>
        private void cmbCategory_DataChanged() {
            if (cmbCategory.SelectedIndex != -1 && needNameListUpdate && cmbCategory.SelectedValue != null) {
                nameList.Clear();
                foreach (Transact t in MainWindow.Transactions) {
                    if (t.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString())) {
                        if (rdbIncome.IsChecked == true && t.IE == 0 || rdbExpense.IsChecked == true && t.IE == 1) {
                            if (cmbSubcategory.SelectedValue != null) {
                                if (t.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString()) {
                                    nameList.Add(t.Name);
                                }
                            } else {
                                nameList.Add(t.Name);
                            }
                        } 
                    }
                }
                var unique = new SortedSet<string>(nameList);
                tboxName.ItemsSource = unique;
            }
            if (cmbCategory.SelectedIndex == 0) {
                LoadNameListInitial();
            }
        }
        /// <summary>
        /// Event counterpart: subjects of events in the selected category, or every subject when
        /// the blank entry is chosen.
        /// </summary>
        private void cmbCategory1_DataChanged() {
            if (cmbCategory1.SelectedIndex != -1 && needNameListUpdateEvent && cmbCategory1.SelectedValue != null) {
                nameListEvent.Clear();
                foreach (Event t in MainWindow.Events) {
                    if (t.Category.ToString() == cmbCategory1.SelectedValue.ToString()) {
                        nameListEvent.Add(t.Subject);
                    }
                }
                var unique = new SortedSet<string>(nameListEvent);
                tboxSubject.ItemsSource = unique;
            }
            if (cmbCategory1.SelectedIndex == 0) {
                LoadNameListInitialEvent();
            }
        }

        /// <summary>
        /// Refuses to start a new entry when the document already holds
        /// MainWindow.transactionsInTrial transactions and MainWindow.activatedOK is false.
        /// Otherwise it clears the selection first; the selection handler then disables the grid
        /// and resets the flags. The controls are enabled again afterwards, and every IsWeak flag
        /// is set so picking a name may prefill every field.
        /// </summary>
        private void btnAddNewTransaction_Click(object sender, RoutedEventArgs e) {
            if (MainWindow.Transactions.Count >= MainWindow.transactionsInTrial && !MainWindow.activatedOK) {
                string tmpLimitReached = "Maximum number of transactions in Trial version are 50. Please activate to remove all limitations. Click Registration in Main menu to registration.";
                string tmpWarning = "Warning";
                string tmpNumberOfTrans = "Number of transactions in current document:";
                string Val1 = ""; string Val2 = ""; string Val3 = "";
                if (MainWindow.Lang.TryGetValue("1815", out Val1)) { tmpLimitReached = Val1; }
                if (MainWindow.Lang.TryGetValue("9800", out Val2)) { tmpWarning = Val2; }
                if (MainWindow.Lang.TryGetValue("2317", out Val3)) { tmpNumberOfTrans = Val3; }
                // The caption combines the warning word with the current transaction count.
                MessageBox.Show(tmpLimitReached, tmpWarning + ": " + tmpNumberOfTrans + " " + MainWindow.Transactions.Count.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            isRecurringSelected = false;
            lstvTrans.SelectedIndex = -1;
            btnSaveTransaction.IsEnabled = true;
            cboxAccounts.IsEnabled = true;
            tboxNote.IsEnabled = true;
            tboxPrice.IsEnabled = true;
            cBoxRemind.IsEnabled = true;
            dpDate.IsEnabled = true;
            cmbSubcategory.IsEnabled = true;
            cmbCategory.IsEnabled = true;
            tboxName.IsEnabled = true;
            btnEditCat.IsEnabled = true;
            btnEditCat2.IsEnabled = true;
            btnEditAcc.IsEnabled = true;
            rdbIncome.IsEnabled = true;
            rdbExpense.IsEnabled = true;
            isSelectedRTrans = false;
            grdTransDetails.IsEnabled = true;
            btnSaveTransaction.IsEnabled = true;
            InputFieldsToEmpty();
            LoadTransCategoriesToComboBox();
            LoadAccountsToCombobox();
            LoadNameListInitial();
            tboxName.Focus();
            IsWeakCat = true;
            IsWeakSubCat = true;
            IsWeakAccount = true;
            IsWeakPrice = true;
            IsWeakNote = true;
            IsWeakRemind = true;
        }

        /// <summary>
        /// Removes every selected non-recurring transaction; recurring rows are skipped silently.
        /// selectedIndices runs from the highest row down, so each RemoveAt leaves the lower
        /// TransConn indices still valid. Afterwards the same row position is selected again, or
        /// the one above it when the list became shorter.
        /// </summary>
        private void btnDeleteTransation_Click(object sender, RoutedEventArgs e) {
            int j = lstvTrans.SelectedIndex;
            if (lstvTrans.SelectedIndex != -1) {
                GetSelectedIndices();
                foreach (int a in selectedIndices) {
                    foreach (TransConnection tcTmp in TransConn) {
                        if (a == tcTmp.List) {
                            if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0) {
                                MainWindow.Transactions.RemoveAt(tcTmp.Trans);
                            }
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateTransactionRows(-1);
                if (lstvTrans.Items.Count > j) {
                    lstvTrans.SelectedIndex = j;
                } else {
                    lstvTrans.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        /// <summary>
        /// Validates the panel and then adds, edits one, or edits several transactions, depending
        /// on the selection. An empty name or price passes only for an untouched field of a
        /// multi-row selection, where blank means keep each row's value. After saving, the window
        /// moves to the saved date if it changed, and the rows are rebuilt with the saved row
        /// selected.
        /// </summary>
        private void btnSaveTransaction_Click(object sender, RoutedEventArgs e) {
            string TmpWinTitle = "Daily transactions";        
            string TmpWrongFormat = "Incorrect number in 'Price/Amount' field";
            string TmpNeedFields = "Please fill the 'Name' and 'Price/Amount' fields.";            
            string TmpLimitReached = "Maximum number of transactions in Trial version are 50. Please activate to remove all limitations. Click Registration in Main menu to registration.";
            string TmpWarning = "Warning";            
            string TmpNoExpIncWarning = "Please select Expense or Income button.";
            
            string TmpStr1 = ""; string TmpStr2 = "";string TmpStr3 = ""; string TmpStr4 = "";
            string TmpStr5 = ""; string TmpStr6 = "";

            if (MainWindow.Lang.TryGetValue("2329", out TmpStr1)) { TmpWinTitle = TmpStr1; }
            if (MainWindow.Lang.TryGetValue("2313", out TmpStr2)) { TmpWrongFormat = TmpStr2; }
            if (MainWindow.Lang.TryGetValue("2314", out TmpStr3)) { TmpNeedFields = TmpStr3; }
            if (MainWindow.Lang.TryGetValue("1815", out TmpStr4)) { TmpLimitReached = TmpStr4; }
            if (MainWindow.Lang.TryGetValue("9800", out TmpStr5)) { TmpWarning = TmpStr5; }
            if (MainWindow.Lang.TryGetValue("2318", out TmpStr6)) { TmpNoExpIncWarning = TmpStr6; }

            if (rdbIncome.IsChecked != true && rdbExpense.IsChecked != true) {
                MessageBox.Show(TmpNoExpIncWarning, TmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            } else {
                if (!string.IsNullOrWhiteSpace(tboxName.Text) || !IsTransNameModified && lstvTrans.SelectedItems.Count > 1) {
                    if (!string.IsNullOrWhiteSpace(tboxPrice.Text) || !IsTransPriceModified && lstvTrans.SelectedItems.Count > 1) {
                        needActivate = false;
                        decimal TmpVal1;
                        // decimal.TryParse uses the current culture, so the decimal separator
                        // follows the user's locale. In the multi-row branch TmpVal1 is not read
                        // again; each row's price is worked out later.
                        if (decimal.TryParse(tboxPrice.Text, out TmpVal1) || !IsTransPriceModified && lstvTrans.SelectedItems.Count > 1 && tboxPrice.Text == "") {
                            int HowLow = -1;
                            string TmpCategoryorg = "";
                            string TmpSubcategory = "";
                            string TmpAccount1 = "";
                            string TmpAccount2 = "";

                            // in case of transfer remove the " (Transfer)" suffix from the category
                            if (cmbCategory.SelectedValue != null) {
                                TmpCategoryorg = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                            }
                            if (cmbSubcategory.SelectedValue != null) {
                                TmpSubcategory = cmbSubcategory.SelectedValue.ToString();
                            }
                            if (cboxAccounts.SelectedValue != null) {
                                TmpAccount1 = cboxAccounts.SelectedValue.ToString();
                            }
                            if (cboxAccountsTo.SelectedValue != null) {
                                TmpAccount2 = cboxAccountsTo.SelectedValue.ToString();
                            }

                            // TmpType2 is the opposite type, used for the paired transaction of a
                            // transfer. For example, an expense from one account creates a
                            // matching income in the target account.
                            byte TmpType = 0; byte TmpType2 = 0;
                            if (this.rdbExpense.IsChecked == true) { TmpType = 1; TmpType2 = 0; }
                            if (this.rdbIncome.IsChecked == true) { TmpType = 0; TmpType2 = 1; }
                            // No row selected means a new transaction. Add appends, so the new
                            // transaction (and its transfer pair) is the last of its day in list
                            // order.
                            if (lstvTrans.SelectedIndex == -1) {                                
                                // add new
                                if (MainWindow.Transactions.Count < MainWindow.transactionsInTrial || MainWindow.activatedOK) {
                                    MainWindow.Transactions.Add(new Transact(TmpType, tboxName.Text, TmpVal1, Convert.ToDateTime(dpDate.SelectedDate), TmpCategoryorg, TmpSubcategory, TmpAccount1, tboxNote.Text, 0, Convert.ToBoolean(cBoxRemind.IsChecked), "", "", "", "", "", ""));
                                    if (cboxTransfer.IsChecked == true) {
                                        MainWindow.Transactions.Add(new Transact(TmpType2, tboxName.Text, TmpVal1, Convert.ToDateTime(dpDate.SelectedDate), TmpCategoryorg, TmpSubcategory, TmpAccount2, tboxNote.Text, 0, Convert.ToBoolean(cBoxRemind.IsChecked), "", "", "", "", "", ""));
                                    }
                                    MainWindow.NeedDocumentSave = true;
                                    MainWindow.IsTransChange = true;
                                    MainWindow.needUpdate = true;
                                    // HowLow ends as the row index of the last transaction on the
                                    // saved date, which is the newest one. For example, with two
                                    // existing rows that day it climbs from -1 to 2, selecting the
                                    // third row. With a transfer pair it points at the pair's
                                    // second half.
                                    foreach (Transact t in MainWindow.Transactions) {
                                        if (transEditWinDate == dpDate.SelectedDate) {
                                            if (t.Date == transEditWinDate) {
                                                HowLow++;
                                            }
                                        }
                                        else {
                                            if (t.Date == dpDate.SelectedDate) {
                                                HowLow++;
                                            }
                                        }
                                    }
                                }
                                else {
                                    needActivate = true;
                                }
                            }
                            else {
                                // A single edit replaces the transaction at the same index, so its
                                // list position and row order stay the same. Payee, Spender,
                                // StrforBool and the tags are copied from the old transaction,
                                // because the panel does not edit them; RTransNo is always 0 here,
                                // since recurring rows cannot be saved.
                                if (lstvTrans.SelectedItems.Count == 1) {
                                    // edit single
                                    int i = -1; int j = 0;
                                    foreach (Transact t in MainWindow.Transactions) {
                                        i++;
                                        if (t.Date == transEditWinDate) {
                                            if (j++ == lstvTrans.SelectedIndex) {
                                                MainWindow.Transactions.RemoveAt(i);
                                                MainWindow.Transactions.Insert(i, new Transact(TmpType, tboxName.Text, decimal.Parse(tboxPrice.Text), Convert.ToDateTime(dpDate.SelectedDate), TmpCategoryorg, TmpSubcategory, TmpAccount1, tboxNote.Text, 0, Convert.ToBoolean(cBoxRemind.IsChecked), t.Payee, t.Spender, t.StrforBool, t.Tag1, t.Tag2, t.Tag3));
                                                MainWindow.NeedDocumentSave = true;
                                                MainWindow.needUpdate = true;
                                                MainWindow.IsTransChange = true;
                                                break;
                                            }
                                        }
                                    }

                                    // Works out which row the edited transaction occupies after
                                    // saving. If the date is unchanged, j stopped one past the
                                    // selected row, so j - 1 is that row. Otherwise p counts the
                                    // transactions on the new date up to index i. For example,
                                    // with [X on the new day, Y on the old day, edited Z now on
                                    // the new day at i = 2], X and Z raise p to 1, so row 1 is
                                    // selected.
                                    int p = -1;
                                    foreach (Transact t in MainWindow.Transactions) {
                                        if (transEditWinDate == dpDate.SelectedDate) {
                                            HowLow = j - 1;
                                            break;
                                        }
                                        HowLow++;
                                        if (MainWindow.Transactions[i].Date == t.Date) {
                                            p++;
                                        }
                                        if (HowLow == i) {
                                            HowLow = p;
                                            break;
                                        }
                                    }
                                }
                                else {
                                    // edit multiple
                                    if (lstvTrans.SelectedItems.Count > 1) {
                                        // selectedIndices is not refreshed here; it holds what
                                        // LoadTransactionDetails computed when the selection last
                                        // changed. Every field follows one rule: if the user
                                        // changed it since selecting, the panel value is taken,
                                        // even if empty; otherwise a non-empty panel value (one
                                        // all rows shared) is applied and an empty one keeps each
                                        // row's own value.
                                        foreach (int a in selectedIndices) {
                                            foreach (TransConnection tcTmp in TransConn) {
                                                if (a == tcTmp.List) {
                                                    if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0) {
                                                        string tName = "";
                                                        string tCat = "";
                                                        string tSubcat = "";
                                                        string tAcc = "";
                                                        decimal tPrice = 0;
                                                        string tNotes = "";
                                                        bool tRemind = false;
                                                        // For example, with names Rent, Rent and Food the
                                                        // box loads empty. Left untouched, each row keeps
                                                        // its name; typing Bills renames all three.
                                                        if (!IsTransNameModified) {
                                                            if (tboxName.Text != "") {
                                                                tName = tboxName.Text;
                                                            }
                                                            else {
                                                                tName = MainWindow.Transactions[tcTmp.Trans].Name;
                                                            }
                                                        }
                                                        if (IsTransNameModified) {
                                                            tName = tboxName.Text;
                                                        }

                                                        string TmpCat = "";
                                                        if (cmbCategory.SelectedValue != null) {
                                                            TmpCat = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                                                        }
                                                        if (!IsTransCatModified) {
                                                            if (TmpCat != "") {
                                                                tCat = TmpCat;
                                                            }
                                                            else {
                                                                tCat = MainWindow.Transactions[tcTmp.Trans].Category;
                                                            }
                                                        }
                                                        if (IsTransCatModified) {
                                                            tCat = TmpCat;
                                                        }

                                                        string TmpsubCat = "";
                                                        if (cmbSubcategory.SelectedValue != null) {
                                                            TmpsubCat = cmbSubcategory.SelectedValue.ToString();
                                                        }
                                                        if (!IsTransSubCatModified) {
                                                            if (TmpsubCat != "") {
                                                                tSubcat = TmpsubCat;
                                                            }
                                                            else {
                                                                tSubcat = MainWindow.Transactions[tcTmp.Trans].SubCategory;
                                                            }
                                                        }
                                                        if (IsTransSubCatModified) {
                                                            tSubcat = TmpsubCat;
                                                        }

                                                        string TmpAcc = "";
                                                        if (cboxAccounts.SelectedValue != null) {
                                                            TmpAcc = cboxAccounts.SelectedValue.ToString();
                                                        }
                                                        if (!IsTransAccountModified) {
                                                            if (TmpAcc != "") {
                                                                tAcc = TmpAcc;
                                                            }
                                                            else {
                                                                tAcc = MainWindow.Transactions[tcTmp.Trans].Account;
                                                            }
                                                        }
                                                        if (IsTransAccountModified) {
                                                            tAcc = TmpAcc;
                                                        }
                                                        // Convert.ToDecimal cannot meet an empty modified
                                                        // price, because the checks above reject a blank
                                                        // price the user touched; an untouched empty box
                                                        // keeps each row's price.
                                                        if (!IsTransPriceModified) {
                                                            if (tboxPrice.Text != "") {
                                                                tPrice = Convert.ToDecimal(tboxPrice.Text);
                                                            }
                                                            else {
                                                                tPrice = MainWindow.Transactions[tcTmp.Trans].Price;
                                                            }
                                                        }
                                                        if (IsTransPriceModified) {
                                                            tPrice = Convert.ToDecimal(tboxPrice.Text);
                                                        }
                                                        if (!IsTransNoteModified) {
                                                            if (tboxNote.Text != "") {
                                                                tNotes = tboxNote.Text;
                                                            }
                                                            else {
                                                                tNotes = MainWindow.Transactions[tcTmp.Trans].Note;
                                                            }
                                                        }
                                                        if (IsTransNoteModified) {
                                                            tNotes = tboxNote.Text;
                                                        }
                                                        // A merged remind shows unchecked on mismatch, so an
                                                        // untouched unchecked box keeps each row's own flag,
                                                        // while a checked box applies to all.
                                                        if (!IsTransRemindModified) {
                                                            if (cBoxRemind.IsChecked == true || cBoxRemind.IsChecked == null) {
                                                                tRemind = Convert.ToBoolean(cBoxRemind.IsChecked);
                                                            }
                                                            else {
                                                                tRemind = MainWindow.Transactions[tcTmp.Trans].Remind;
                                                            }

                                                        }
                                                        if (IsTransRemindModified) {
                                                            tRemind = Convert.ToBoolean(cBoxRemind.IsChecked);
                                                        }
                                                        // Either radio is known to be checked here, because
                                                        // the opening test rejects neither. Every row gets
                                                        // the same type and the date from dpDate.
                                                        byte TmpType3 = 0;
                                                        if (this.rdbExpense.IsChecked == true) { TmpType3 = 1; }
                                                        else { TmpType3 = 0; }
                                                        Transact tOld = MainWindow.Transactions[tcTmp.Trans];
                                                        MainWindow.Transactions.RemoveAt(tcTmp.Trans);
                                                        MainWindow.Transactions.Insert(tcTmp.Trans, new Transact(TmpType3, tName, tPrice, Convert.ToDateTime(dpDate.SelectedDate), tCat, tSubcat, tAcc, tNotes, 0, tRemind, tOld.Payee, tOld.Spender, tOld.StrforBool, tOld.Tag1, tOld.Tag2, tOld.Tag3));
                                                        MainWindow.NeedDocumentSave = true;
                                                        MainWindow.needUpdate = true;
                                                        MainWindow.IsTransChange = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // When the date was changed, the window moves to the saved day, so the
                            // saved rows are the ones listed.
                            if (transEditWinDate != dpDate.SelectedDate) {
                                transEditWinDate = Convert.ToDateTime(dpDate.SelectedDate);
                                TransEditWinCalendar.SelectedDate = dpDate.SelectedDate;
                                this.WinTitle.Text = TmpWinTitle + " - " + transEditWinDate.ToShortDateString();
                            }
                            // HowLow stays -1 for a multi-row save, so the first row is selected.
                            CreateTransactionRows(HowLow);
                            needCalendarUpdate = true;
                        } else {
                            MessageBox.Show(TmpWrongFormat, TmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    } else {
                        MessageBox.Show(TmpNeedFields, TmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                } else {
                    MessageBox.Show(TmpNeedFields, TmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            // Shown outside the validation chain, after the limit check in the add branch blocked
            // the save.
            if (needActivate) {
                MessageBox.Show(TmpLimitReached, TmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            LoadStat();
            // The transfer option resets after every save attempt, so the next new entry starts as
            // a plain transaction.
            cboxTransfer.IsChecked = false;
            cboxAccountsTo.IsEnabled = false;
        }

        /// <summary>
        /// Unlike InputFieldsToEmpty, this keeps the combo items and selects their blank entries. A
        /// null price marks the price as overwritable through tboxPrice_ValueChanged.
        /// </summary>
        private void resetTransDetails() {
            rdbExpense.IsChecked = true;
            tboxName.Text = "";
            cmbCategory.SelectedIndex = 0;
            cmbSubcategory.SelectedIndex = 0;
            cboxAccounts.SelectedIndex = 0;
            tboxPrice.Value = null;
            tboxNote.Text = "";
            cBoxRemind.IsChecked = false;
        }
        private void resetEventDetails() {
            tboxSubject.Text = "";
            cmbCategory1.SelectedIndex = 0;
            tboxNote1.Text = "";
            cboxPriority.SelectedIndex = 1;
            cmbWhere.Text = "";
        }
        /// <summary>
        /// Fills the priority combo in PriorityList order, so each item's index equals the priority
        /// byte stored in events.
        /// </summary>
        private void loadDefPriority() {
            cboxPriority.Items.Clear();
            foreach (string t in PriorityList) {
                cboxPriority.Items.Add(t);
            }
        }

        /// <summary>
        /// The only handler that takes the day from the calendar. It clears both panels, sets
        /// transEditWinDate and the date box, and rebuilds the totals, both lists and the title. If
        /// the calendar selection is cleared, Convert.ToDateTime of the null selection gives
        /// DateTime.MinValue.
        /// </summary>
        private void TransEditWinCalendar_SelectedDatesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            resetTransDetails();
            resetEventDetails();
            string TmpWinTitle = "Daily transactions/events";

            string Val1 = "";
            if (MainWindow.Lang.TryGetValue("2329", out Val1)) { TmpWinTitle = Val1; }

            transEditWinDate = Convert.ToDateTime(TransEditWinCalendar.SelectedDate);
            dpDate.SelectedDate = transEditWinDate;
            dpDate.DisplayDate = transEditWinDate;
            LoadStat();
            CreateTransactionRows(-1);
            CreateEventRows(-1);
            this.WinTitle.Text = TmpWinTitle + " - " + transEditWinDate.ToShortDateString();
        }

        /// <summary>
        /// Selecting today on the calendar moves transEditWinDate through
        /// TransEditWinCalendar_SelectedDatesChanged. The title here reads transEditWinDate, so it
        /// relies on that handler having already run when SelectedDate was set.
        /// </summary>
        private void btnCalToday_Click(object sender, RoutedEventArgs e) {
            string TmpWinTitle = "Daily transactions/events";    
            string Val3 = "";
            if (MainWindow.Lang.TryGetValue("2329", out Val3)) { TmpWinTitle = Val3; }
            TransEditWinCalendar.SelectedDate = DateTime.Today;
            TransEditWinCalendar.DisplayDate = DateTime.Today;
            CreateTransactionRows(-1);
            this.WinTitle.Text = TmpWinTitle + " - " + transEditWinDate.ToShortDateString();
        }
        /// <summary>
        /// cmbCategory is null when this runs during InitializeComponent, before that control is
        /// created, so the reload is skipped then. Otherwise switching to expense reloads the
        /// expense categories, clears the subcategories and rebuilds the name suggestions for the
        /// new type. Category and subcategory become overwritable again.
        /// </summary>
        private void rdbExpense_Checked(object sender, RoutedEventArgs e) {
            if (cmbCategory != null) {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string cuurentText = tboxName.Text;
                nameList.Clear();
                foreach (Transact t in MainWindow.Transactions) {
                    if (rdbIncome.IsChecked == true && t.IE == 0 || rdbExpense.IsChecked == true && t.IE == 1) {
                        nameList.Add(t.Name);
                    }
                }
                var unique = new SortedSet<string>(nameList);
                tboxName.ItemsSource = unique;
                if (cuurentText != "") {
                    unique.Add(cuurentText);
                }
                tboxName.ItemsSource = unique;
                if (cuurentText != "") {
                    tboxName.SelectedValue = cuurentText;
                }
            }
            IsWeakCat = true;
            IsWeakSubCat = true;
        }
        /// <summary>
        /// Mirror of rdbExpense_Checked for the income type, with the same null guard during
        /// InitializeComponent.
        /// </summary>
        private void rdbIncome_Checked(object sender, RoutedEventArgs e) {
            if (cmbCategory != null) {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();
                string cuurentText = tboxName.Text;
                nameList.Clear();
                foreach (Transact t in MainWindow.Transactions) {
                    if (rdbIncome.IsChecked == true && t.IE == 0 || rdbExpense.IsChecked == true && t.IE == 1) {
                        nameList.Add(t.Name);
                    }
                }
                var unique = new SortedSet<string>(nameList);
                tboxName.ItemsSource = unique;
                if (cuurentText != "") {
                    unique.Add(cuurentText);
                }
                tboxName.ItemsSource = unique;
                if (cuurentText != "") {
                    tboxName.SelectedValue = cuurentText;
                }
            }
            IsWeakCat = true;
            IsWeakSubCat = true;
        }
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        /// <summary>
        /// DragMove moves the window while the left mouse button is held on the element wired to
        /// this handler.
        /// </summary>
        private void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.DragMove();
        }
        /// <summary>
        /// The size is stored only in the normal window state, so a maximized or minimized size is
        /// never saved. Each key is removed before Add so Add does not meet an existing key. The
        /// calendar and undo listeners are then told of any changes.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (this.WindowState == WindowState.Normal) {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
            if (needCalendarUpdate && CalendarUpdateFromTransEditWin != null) {
                CalendarUpdateFromTransEditWin(this);
                needCalendarUpdate = false;
            }
            if (MainWindow.IsTransChange && UndoUpdateFromTransEditWin != null) {
                UndoUpdateFromTransEditWin(this);
            }
        }
        /// <summary>
        /// Releases the mouse capture the calendar keeps after a click, so the next click elsewhere
        /// in the window reaches its target.
        /// </summary>
        private void TransEditWinCalendar_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            if (Mouse.Captured is Calendar || Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
                Mouse.Capture(null);
        }
        /// <summary>
        /// Delete removes the selected rows and Insert starts a new entry. Both handlers ignore
        /// their arguments, so null event args are passed.
        /// </summary>
        private void lstvTrans_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Delete) {
                if (lstvTrans.Items.Count > 0) {
                    btnDeleteTransation_Click(this, null);
                }
            }
            if (e.Key == Key.Insert) {
                btnAddNewTransaction_Click(this, null);
            }
        }
        /// <summary>
        /// The detail inputs are disabled for recurring transactions, so clicking the panel
        /// explains why instead.
        /// </summary>
        private void borderDetails_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            string recMessage = "Recurring transactions can be edited only in 'Recurring transactions window'.";
            string tmpWarning = "Warning";

            string TmpLangText = ""; string TmpLangText1 = "";
            if (MainWindow.Lang.TryGetValue("2316", out TmpLangText)) { recMessage = TmpLangText; }
            if (MainWindow.Lang.TryGetValue("9800", out TmpLangText1)) { tmpWarning = TmpLangText1; }
            if (isRecurringSelected) {
                MessageBox.Show(recMessage, tmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Autocomplete for names, skipped while a category handler runs or when
        /// MainWindow.AutocompleteInput is off. Transactions with the chosen name and current type
        /// are collected, and the one nearest the shown day is searched for: back up to
        /// LookingBackDayForPrefilling - 1 days, then forward up to LookingForwardDayForPrefilling
        /// - 1 days. Its values are copied only into fields whose IsWeak flag is set.
        /// </summary>
        private void tboxName_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IsTransNameModified = true;
            if (!fromCatMod && MainWindow.AutocompleteInput) {
                bool SomethingFound = false;
                TimeSpan interval;
                int SmallestDaysRange = 0;
                ObservableCollection<Transact> TmpTransactonTable = new ObservableCollection<Transact>();
                TmpTransactonTable.Clear();
                bool tmpControl = false;
                foreach (string t in tboxName.Items) {
                    if (tboxName.SelectedValue == null) { break; }
                    if (t == tboxName.SelectedValue.ToString()) {
                        foreach (Transact tS in MainWindow.Transactions) {
                            if (tS.Name == t) {
                                if (rdbIncome.IsChecked == true && tS.IE == 0 || rdbExpense.IsChecked == true && tS.IE == 1) {
                                    // Insert(0) reverses list order, so among several matches on
                                    // the same day the one listed last in MainWindow.Transactions
                                    // is found first.
                                    TmpTransactonTable.Insert(0, tS);
                                    interval = transEditWinDate - tS.Date;
                                    // SmallestDaysRange ends as the largest distance back from the
                                    // shown day to any match, which caps the backward search. For
                                    // example, matches 2 and 7 days earlier give 7, and the search
                                    // finds the first at i = 2.
                                    if (interval.Days > SmallestDaysRange) {
                                        SmallestDaysRange = interval.Days;
                                    }
                                }
                            }
                        }
                        for (int i = 0; i < MainWindow.LookingBackDayForPrefilling; i++) {
                            if (i <= SmallestDaysRange) {
                                foreach (Transact tmpXX in TmpTransactonTable) {
                                    if (tmpXX.Date == transEditWinDate.AddDays(-1 * i)) {
                                        // needNameListUpdate is false while values are copied in,
                                        // so the category and subcategory handlers do not replace
                                        // the name list during the prefill.
                                        needNameListUpdate = false;
                                        tmpControl = true;
                                        // Setting a control fires its change handler, which clears
                                        // the IsWeak flag; setting the flag true again lets a
                                        // later name choice overwrite the prefilled value too.
                                        if (IsWeakPrice) { tboxPrice.Value = tmpXX.Price; IsWeakPrice = true; }
                                        if (IsWeakCat) { cmbCategory.SelectedValue = AddTransfer(tmpXX.Category); LoadTransSubCategoriesToComboBox(tmpXX.Category); IsWeakCat = true; IsWeakSubCat = true; }
                                        if (IsWeakSubCat) { cmbSubcategory.SelectedValue = tmpXX.SubCategory; IsWeakSubCat = true; }
                                        if (IsWeakAccount) { cboxAccounts.SelectedValue = tmpXX.Account; IsWeakAccount = true; }
                                        if (IsWeakNote) { tboxNote.Text = tmpXX.Note; IsWeakNote = true; }
                                        if (IsWeakRemind) { cBoxRemind.IsChecked = tmpXX.Remind; IsWeakRemind = true; }
                                        SomethingFound = true;
                                        needNameListUpdate = true;
                                        break;
                                    }
                                }
                                if (SomethingFound) { break; }
                            }
                        }
                        if (!SomethingFound) {
                            // The forward search starts at 1, because day 0 was already covered by
                            // the backward search.
                            for (int i = 1; i < MainWindow.LookingForwardDayForPrefilling; i++) {
                                foreach (Transact tmpXX in TmpTransactonTable) {
                                    if (tmpXX.Date == transEditWinDate.AddDays(i)) {
                                        needNameListUpdate = false;
                                        tmpControl = true;
                                        if (IsWeakPrice) { tboxPrice.Value = tmpXX.Price; IsWeakPrice = true; }
                                        if (IsWeakCat) { cmbCategory.SelectedValue = AddTransfer(tmpXX.Category); LoadTransSubCategoriesToComboBox(tmpXX.Category); IsWeakCat = true; IsWeakSubCat = true; }
                                        if (IsWeakSubCat) { cmbSubcategory.SelectedValue = tmpXX.SubCategory; IsWeakSubCat = true; }
                                        if (IsWeakAccount) { cboxAccounts.SelectedValue = tmpXX.Account; IsWeakAccount = true; }
                                        if (IsWeakNote) { tboxNote.Text = tmpXX.Note; IsWeakNote = true; }
                                        if (IsWeakRemind) { cBoxRemind.IsChecked = tmpXX.Remind; IsWeakRemind = true; }
                                        SomethingFound = true;
                                        needNameListUpdate = true;
                                        break;
                                    }
                                }
                                if (SomethingFound) { break; }
                            }
                        }
                        if (SomethingFound) { break; }
                    }
                }
                // A new name with no remembered transaction resets every still-overwritable field
                // to blank, so values from an earlier prefill do not stay behind.
                if (!tmpControl && tboxName.Text != "") {
                    if (IsWeakCat) { cmbCategory.SelectedIndex = 0; IsWeakCat = true; }
                    if (IsWeakSubCat) { cmbSubcategory.SelectedIndex = 0; IsWeakSubCat = true; }
                    if (IsWeakAccount) { cboxAccounts.SelectedIndex = 0; IsWeakAccount = true; }
                    if (IsWeakPrice) { tboxPrice.Value = null; IsWeakPrice = true; }
                    if (IsWeakNote) { tboxNote.Text = ""; IsWeakNote = true; }
                    if (IsWeakRemind) { cBoxRemind.IsChecked = false; IsWeakRemind = true; }
                }
                if (tboxName.Text == "") {
                    LoadNameListInitial();
                }
            }
        }
        /// <summary>
        /// Choosing the blank account marks the account as overwritable. When a transfer is being
        /// entered, the target list is rebuilt without the new source account and the previous
        /// target is selected again if it is still listed.
        /// </summary>
        private void cboxAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IsTransAccountModified = true;
            if (cboxAccounts.SelectedIndex == 0) { 
                IsWeakAccount = true; 
            } else {
                IsWeakAccount = false;
            }
            if (cboxTransfer.IsChecked == true) {
                string tmpAccount = "";
                if (cboxAccountsTo.SelectedValue != null) {
                    tmpAccount = cboxAccountsTo.SelectedItem.ToString();
                }
                LoadAccounts2ToCombobox();
                cboxAccountsTo.SelectedValue = tmpAccount;
            }
        }
        /// <summary>
        /// Any value change counts as a modification; a null value marks the price as empty and
        /// overwritable.
        /// </summary>
        private void tboxPrice_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            IsTransPriceModified = true;
            if (!tboxPrice.Value.HasValue) {
                IsWeakPrice = true;
            } else {
                IsWeakPrice = false;
            }
        }
        private void tboxNote_TextChanged(object sender, TextChangedEventArgs e) {
            IsTransNoteModified = true;
            if (tboxNote.Text == "") {
                IsWeakNote = true;
            } else {
                IsWeakNote = false;
            }
        }
        /// <summary>
        /// Checking or unchecking both mark the remind box as modified, yet the box stays
        /// overwritable by autocomplete.
        /// </summary>
        private void cBoxRemind_Checked(object sender, RoutedEventArgs e) {
            IsTransRemindModified = true;
            IsWeakRemind = true;
        }
        private void cBoxRemind_Unchecked(object sender, RoutedEventArgs e) {
            IsTransRemindModified = true;
            IsWeakRemind = true;
        }
        /// <summary>
        /// Selecting the previous day on the calendar moves transEditWinDate through the calendar
        /// selection handler; the rebuilds and title below read that updated value.
        /// </summary>
        private void btnPrevDay_Click(object sender, RoutedEventArgs e) {
            string tmpWinTitle = "Daily transactions/events";
            
            string TmpVal3 = "";

            if (MainWindow.Lang.TryGetValue("2329", out TmpVal3)) { tmpWinTitle = TmpVal3; }
            TransEditWinCalendar.SelectedDate = transEditWinDate.AddDays(-1);
            TransEditWinCalendar.DisplayDate = transEditWinDate.AddDays(-1);
            CreateTransactionRows(-1);
            CreateEventRows(-1);
            this.WinTitle.Text = tmpWinTitle + " - " + transEditWinDate.ToShortDateString();
        }
        /// <summary>
        /// Like btnPrevDay_Click, one day forward.
        /// </summary>
        private void btnNextDay_Click(object sender, RoutedEventArgs e) {
            string tmpWinTitle = "Daily transactions/events";

            string TmpVal3 = "";

            if (MainWindow.Lang.TryGetValue("2329", out TmpVal3)) { tmpWinTitle = TmpVal3; }
            TransEditWinCalendar.SelectedDate = transEditWinDate.AddDays(1);
            TransEditWinCalendar.DisplayDate = transEditWinDate.AddDays(1);
            CreateTransactionRows(-1);
            CreateEventRows(-1);
            this.WinTitle.Text = tmpWinTitle + " - " + transEditWinDate.ToShortDateString();
        }
        /// <summary>
        /// Events share the transaction limit MainWindow.transactionsInTrial. Otherwise the event
        /// panel is cleared and enabled for a new entry, and every event field is marked
        /// overwritable so picking a subject may prefill them.
        /// </summary>
        private void btnAddNewEvent_Click(object sender, RoutedEventArgs e) {
            if (MainWindow.Events.Count >= MainWindow.transactionsInTrial && !MainWindow.activatedOK) {
                string tmpLimitReached = "Maximum number of events in Trial version are 50. Please activate to remove all limitations. Click Registration in Main menu to registration.";
                string tmpWarning = "Warning";
                string tmpNumberOfTrans = "Number of events in current document:";
                string Val1 = ""; string Val2 = ""; string Val3 = "";
                if (MainWindow.Lang.TryGetValue("2325", out Val1)) { tmpLimitReached = Val1; }
                if (MainWindow.Lang.TryGetValue("9800", out Val2)) { tmpWarning = Val2; }
                if (MainWindow.Lang.TryGetValue("2326", out Val3)) { tmpNumberOfTrans = Val3; }
                MessageBox.Show(tmpLimitReached, tmpWarning + ": " + tmpNumberOfTrans + " " + MainWindow.Events.Count.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            lstvEvent.SelectedIndex = -1;
            btnSaveEvent.IsEnabled = true;
            tboxNote1.IsEnabled = true;
            dpDateTime.IsEnabled = true;
            cmbCategory1.IsEnabled = true;
            tboxSubject.IsEnabled = true;
            btnEditCat1.IsEnabled = true;
            cboxPriority.IsEnabled = true;
            cmbWhere.IsEnabled = true;
            grdEventDetails.IsEnabled = true;
            btnSaveEvent.IsEnabled = true;
            InputFieldsToEmptyEvent();
            LoadEventCategoriesToComboBox();
            LoadNameListInitialEvent();
            tboxSubject.Focus();
            IsWeakCatEvent = true;
            IsWeakPriority = true;
            IsWeakWhere = true;
            IsWeakNoteEvent = true;
        }
        /// <summary>
        /// Removes every selected event; events have no recurring state, so none is skipped.
        /// Removal runs from the highest row down to keep the lower EventConn indices valid, and
        /// the same row position is selected again afterwards.
        /// </summary>
        private void btnDeleteEvent_Click(object sender, RoutedEventArgs e) {
            int j = lstvEvent.SelectedIndex;
            if (lstvEvent.SelectedIndex != -1) {
                GetSelectedIndicesEvent();
                foreach (int a in selectedIndicesEvent) {
                    foreach (TransConnection tcTmp in EventConn) {
                        if (a == tcTmp.List) {
                            MainWindow.Events.RemoveAt(tcTmp.Trans);
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateEventRows(-1);
                if (lstvEvent.Items.Count > j) {
                    lstvEvent.SelectedIndex = j;
                } else {
                    lstvEvent.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        private void lstvEvent_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Delete) {
                if (lstvEvent.Items.Count > 0) {
                    btnDeleteEvent_Click(this, null);
                }
            }
            if (e.Key == Key.Insert) {
                btnAddNewEvent_Click(this, null);
            }
        }
        /// <summary>
        /// Loads the selection into the event panel, clears the overwrite flags and then resets the
        /// modified flags, as lstvTrans_SelectionChanged does for transactions. The date box is
        /// disabled for multiple rows because a save writes one date to all of them.
        /// </summary>
        private void lstvEvent_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (lstvEvent.SelectedIndex == -1) {
                grdEventDetails.IsEnabled = false;
                Close1.IsEnabled = true;
                btnSaveEvent.IsEnabled = false;
            }
            else {
                EnableInputFieldsEvents();
                grdEventDetails.IsEnabled = true;
                btnSaveEvent.IsEnabled = true;
                LoadEventDetails();             
                IsWeakCatEvent = false;
                IsWeakPriority = false;
                IsWeakWhere = false;
                IsWeakNoteEvent = false;
            }
            this.cmbCategory1_DataChanged();
            IsEventSubjectModified = false;
            IsEventCatModified = false;
            IsEventPriorityModified = false;
            IsEventWhereModified = false;
            IsEventNoteModified = false;
            if (lstvEvent.SelectedIndex != -1 && lstvEvent.SelectedItems.Count > 1) {
                dpDateTime.IsEnabled = false;
            }
            else {
                dpDateTime.IsEnabled = true;
            }
        }
        /// <summary>
        /// Validates the subject and then adds, edits one, or edits several events, with the same
        /// blank-means-keep rule for untouched fields of a multi-row save. The window then moves to
        /// the saved day if it changed, and both lists are rebuilt with the saved event selected.
        /// </summary>
        private void btnSaveEvent_Click(object sender, RoutedEventArgs e) {            
            string TmpWinTitle = "Daily transactions, events";
            string tmpNeedFields = "Please fill the 'Subject' field.";
            string tmpLimitReached = "Maximum number of events in Trial version are 50. Please activate to remove all limitations.";
            string tmpWarning = "Warning";

            string TmpStr1 = ""; string TmpStr2 = ""; string TmpStr3 = ""; string TmpStr4 = ""; 

            if (MainWindow.Lang.TryGetValue("2329", out TmpStr1)) { TmpWinTitle = TmpStr1; }
            if (MainWindow.Lang.TryGetValue("2324", out TmpStr2)) { tmpNeedFields = TmpStr2; }
            if (MainWindow.Lang.TryGetValue("2325", out TmpStr3)) { tmpLimitReached = TmpStr3; }
            if (MainWindow.Lang.TryGetValue("9800", out TmpStr4)) { tmpWarning = TmpStr4; }

            if (!string.IsNullOrWhiteSpace(tboxSubject.Text) || !IsEventSubjectModified && lstvEvent.SelectedItems.Count > 1) {
                needActivate = false;
                int HowLow = -1;
                string TmpCategory = "";
                byte TmpPriority = 0;
                if (cmbCategory1.SelectedValue != null) {
                    TmpCategory = cmbCategory1.SelectedValue.ToString();
                }
                if (cboxPriority.SelectedValue != null || cboxPriority.SelectedIndex != -1) {
                    // The stored priority is the combo index, so it maps straight back to
                    // PriorityList.
                    TmpPriority = System.Convert.ToByte(cboxPriority.SelectedIndex);
                }

                if (lstvEvent.SelectedIndex == -1) {
                    // add new
                    if (MainWindow.Events.Count < MainWindow.transactionsInTrial || MainWindow.activatedOK) {
                        MainWindow.Events.Add(new Event(tboxSubject.Text, System.Convert.ToDateTime(dpDateTime.Value), TmpCategory, TmpPriority, tboxNote1.Text, cmbWhere.Text));
                        MainWindow.NeedDocumentSave = true;
                        MainWindow.IsTransChange = true;
                        MainWindow.needUpdate = true;

                        // As for transactions, HowLow ends as the row of the newest event on the
                        // saved day, because Add appends and rows follow list order; days are
                        // compared without the time of day.
                        foreach (Event t in MainWindow.Events) {
                            if (transEditWinDate == new DateTime(Convert.ToDateTime(dpDateTime.Value).Year, Convert.ToDateTime(dpDateTime.Value).Month, Convert.ToDateTime(dpDateTime.Value).Day)) {
                                if (new DateTime(Convert.ToDateTime(t.Date_Time).Year, Convert.ToDateTime(t.Date_Time).Month, Convert.ToDateTime(t.Date_Time).Day) == transEditWinDate) {
                                    HowLow++;
                                }
                            }
                            else {
                                if (new DateTime(Convert.ToDateTime(t.Date_Time).Year, Convert.ToDateTime(t.Date_Time).Month, Convert.ToDateTime(t.Date_Time).Day) == new DateTime(Convert.ToDateTime(dpDateTime.Value).Year, Convert.ToDateTime(dpDateTime.Value).Month, Convert.ToDateTime(dpDateTime.Value).Day)) {
                                    HowLow++;
                                }
                            }
                        }
                    } else {
                        needActivate = true;
                    }
                } else {
                    if (lstvEvent.SelectedItems.Count == 1) {
                        int i = -1; int j = 0;
                        foreach (Event t in MainWindow.Events) {
                            i++; 
                            if (new DateTime(Convert.ToDateTime(t.Date_Time).Year, Convert.ToDateTime(t.Date_Time).Month, Convert.ToDateTime(t.Date_Time).Day) == transEditWinDate) {
                                if (j++ == lstvEvent.SelectedIndex) {
                                    MainWindow.Events.RemoveAt(i); 
                                    MainWindow.Events.Insert(i, new Event(tboxSubject.Text, System.Convert.ToDateTime(dpDateTime.Value), TmpCategory, TmpPriority, tboxNote1.Text, cmbWhere.Text));
                                    MainWindow.NeedDocumentSave = true;
                                    MainWindow.needUpdate = true;
                                    MainWindow.IsTransChange = true;
                                    break;
                                }
                            }
                        }

                        // If the day is unchanged, j - 1 is the edited row. Otherwise l counts, up
                        // to index i, the events whose Date_Time equals the edited event's
                        // exactly.
                        int l = -1;
                        foreach (Event t in MainWindow.Events) {
                            if (transEditWinDate == new DateTime(Convert.ToDateTime(dpDateTime.Value).Year, Convert.ToDateTime(dpDateTime.Value).Month, Convert.ToDateTime(dpDateTime.Value).Day)) {
                                HowLow = j - 1;
                                break;
                            }
                            HowLow++;
                            if (MainWindow.Events[i].Date_Time == t.Date_Time) {
                                l++;
                            }
                            if (HowLow == i) {
                                HowLow = l;
                                break;
                            }
                        }
                    }
                    else {
                        // edit multiple
                        if (lstvEvent.SelectedItems.Count > 1) {
                            // Multi-row save. A field the user changed is applied to every
                            // selected event. An untouched field applies a non-empty panel value
                            // and otherwise keeps each event's own value; for priority, 0 means
                            // keep. Every selected event gets dpDateTime's value, which
                            // LoadEventDetails set to the window's day, so their individual times
                            // are replaced.
                            foreach (int a in selectedIndicesEvent) {
                                foreach (TransConnection tcTmp in EventConn) {
                                    if (a == tcTmp.List) {
                                        string tSubject = "";
                                        string tCat = "";
                                        byte tPriority = 0;
                                        string tWhere = "";
                                        string tNote = "";
                                        if (!IsEventSubjectModified) {
                                            if (tboxSubject.Text != "") {
                                                tSubject = tboxSubject.Text;
                                            }
                                            else {
                                                tSubject = MainWindow.Events[tcTmp.Trans].Subject;
                                            }
                                        }
                                        if (IsEventSubjectModified) {
                                            tSubject = tboxSubject.Text;
                                        }

                                        string TmpCat = "";
                                        if (cmbCategory1.SelectedValue != null) {
                                            TmpCat = cmbCategory1.SelectedValue.ToString();
                                        }
                                        if (!IsEventCatModified) {
                                            if (TmpCat != "") {
                                                tCat = TmpCat;
                                            }
                                            else {
                                                tCat = MainWindow.Events[tcTmp.Trans].Category;
                                            }
                                        }
                                        if (IsEventCatModified) {
                                            tCat = TmpCat;
                                        }

                                        byte TmpPriority2 = 0;
                                        if (cboxPriority.SelectedValue != null) {
                                            TmpPriority2 = System.Convert.ToByte(cboxPriority.SelectedIndex);
                                        }
                                        if (!IsEventPriorityModified) {
                                            if (TmpPriority2 != 0) {
                                                tPriority = TmpPriority2;
                                            }
                                            else {
                                                tPriority = MainWindow.Events[tcTmp.Trans].Priority;
                                            }
                                        }
                                        if (IsEventPriorityModified) {
                                            tPriority = TmpPriority2;
                                        }

                                        string TmpWhere = "";
                                        if (cmbWhere.Text != null) {
                                            TmpWhere = cmbWhere.Text;
                                        }
                                        if (!IsEventWhereModified) {
                                            if (TmpWhere != "") {
                                                tWhere = TmpWhere;
                                            }
                                            else {
                                                tWhere = MainWindow.Events[tcTmp.Trans].Where;
                                            }
                                        }
                                        if (IsEventWhereModified) {
                                            tWhere = TmpWhere;
                                        }

                                        if (!IsEventNoteModified) {
                                            if (tboxNote1.Text != "") {
                                                tNote = tboxNote1.Text;
                                            }
                                            else {
                                                tNote = MainWindow.Events[tcTmp.Trans].Note;
                                            }
                                        }
                                        if (IsEventNoteModified) {
                                            tNote = tboxNote1.Text;
                                        }

                                        MainWindow.Events.RemoveAt(tcTmp.Trans);
                                        MainWindow.Events.Insert(tcTmp.Trans, new Event(tSubject, System.Convert.ToDateTime(dpDateTime.Value), tCat, tPriority, tNote, tWhere));
                                        MainWindow.NeedDocumentSave = true;
                                        MainWindow.needUpdate = true;
                                        MainWindow.IsTransChange = true;
                                    }
                                }
                            }
                        }

                    }
                }
                // Events are compared by day, so the window moves only when the saved date part
                // differs from the shown day.
                if (transEditWinDate != new DateTime(Convert.ToDateTime(dpDateTime.Value).Year, Convert.ToDateTime(dpDateTime.Value).Month, Convert.ToDateTime(dpDateTime.Value).Day)) {
                        transEditWinDate = new DateTime(Convert.ToDateTime(dpDateTime.Value).Year, Convert.ToDateTime(dpDateTime.Value).Month, Convert.ToDateTime(dpDateTime.Value).Day);
                        TransEditWinCalendar.SelectedDate = new DateTime(Convert.ToDateTime(dpDateTime.Value).Year, Convert.ToDateTime(dpDateTime.Value).Month, Convert.ToDateTime(dpDateTime.Value).Day);
                        this.WinTitle.Text = TmpWinTitle + " - " + transEditWinDate.ToShortDateString();
                }
                // Both lists are rebuilt because both depend on transEditWinDate, which may have
                // just changed.
                CreateTransactionRows(-1);
                CreateEventRows(HowLow);
                needCalendarUpdate = true;
            } else {
                MessageBox.Show(tmpNeedFields, tmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (needActivate) {
                MessageBox.Show(tmpLimitReached, tmpWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            LoadStat();
        }
        private void borderDetails1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {

        }
        /// <summary>
        /// Autocomplete for event subjects, like tboxName_SelectionChanged but without a type
        /// filter and comparing days without the time of day. The nearest event with the chosen
        /// subject fills category, priority, place and notes where their IsWeak flags allow.
        /// </summary>
        private void tboxSubject_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IsEventSubjectModified = true;
            if (!fromCatModEvent && MainWindow.AutocompleteInput) {
                bool SomethingFound = false;
                TimeSpan interval;
                int SmallestDaysRange = 0;
                ObservableCollection<Event> TmpEventTable = new ObservableCollection<Event>();
                TmpEventTable.Clear();
                bool tmpControl = false;
                foreach (string t in tboxSubject.Items) {
                    if (tboxSubject.SelectedValue == null) { break; }
                    if (t == tboxSubject.SelectedValue.ToString()) {
                        foreach (Event tS in MainWindow.Events) {
                            if (tS.Subject == t) {                               
                                    TmpEventTable.Insert(0, tS);
                                    interval = transEditWinDate - new DateTime(Convert.ToDateTime(tS.Date_Time).Year, Convert.ToDateTime(tS.Date_Time).Month, Convert.ToDateTime(tS.Date_Time).Day);
                                    if (interval.Days > SmallestDaysRange) {
                                        SmallestDaysRange = interval.Days;
                                    }                             
                            }
                        }
                        for (int i = 0; i < MainWindow.LookingBackDayForPrefilling; i++) {
                            if (i <= SmallestDaysRange) {
                                foreach (Event tmpXX in TmpEventTable) {
                                    if (new DateTime(Convert.ToDateTime(tmpXX.Date_Time).Year, Convert.ToDateTime(tmpXX.Date_Time).Month, Convert.ToDateTime(tmpXX.Date_Time).Day) == transEditWinDate.AddDays(-1 * i)) {
                                        needNameListUpdateEvent = false;
                                        tmpControl = true;
                                        if (IsWeakCatEvent) { cmbCategory1.SelectedValue = tmpXX.Category; IsWeakCatEvent = true; }
                                        if (IsWeakPriority) { cboxPriority.SelectedIndex = tmpXX.Priority; IsWeakPriority = true; }
                                        if (IsWeakWhere) { cmbWhere.Text = tmpXX.Where; IsWeakWhere = true; }
                                        if (IsWeakNoteEvent) { tboxNote1.Text = tmpXX.Note; IsWeakNoteEvent = true; }
                                        SomethingFound = true;
                                        needNameListUpdateEvent = true;
                                        break;
                                    }
                                }
                                if (SomethingFound) { break; }
                            }
                        }
                        if (!SomethingFound) {
                            for (int i = 1; i < MainWindow.LookingForwardDayForPrefilling; i++) {
                                foreach (Event tmpXX in TmpEventTable) {
                                    if (new DateTime(Convert.ToDateTime(tmpXX.Date_Time).Year, Convert.ToDateTime(tmpXX.Date_Time).Month, Convert.ToDateTime(tmpXX.Date_Time).Day) == transEditWinDate.AddDays(i)) {
                                        needNameListUpdateEvent = false;
                                        tmpControl = true;
                                        if (IsWeakCatEvent) { cmbCategory1.SelectedValue = tmpXX.Category; IsWeakCatEvent = true; }
                                        if (IsWeakPriority) { cboxPriority.SelectedIndex = tmpXX.Priority; IsWeakPriority = true; }
                                        if (IsWeakWhere) { cmbWhere.Text = tmpXX.Where; IsWeakWhere = true; }
                                        if (IsWeakNoteEvent) { tboxNote1.Text = tmpXX.Note; IsWeakNoteEvent = true; }
                                        SomethingFound = true;
                                        needNameListUpdateEvent = true;
                                        break;
                                    }
                                }
                                if (SomethingFound) { break; }
                            }
                        }
                        if (SomethingFound) { break; }
                    }
                }
                // An unknown subject resets the overwritable event fields, including priority back
                // to the blank entry 0.
                if (!tmpControl && tboxSubject.Text != "") {
                    if (IsWeakCatEvent) { cmbCategory1.SelectedIndex = 0; IsWeakCatEvent = true; }
                    if (IsWeakPriority) { cboxPriority.SelectedIndex = 0; IsWeakPriority = true; }
                    if (IsWeakWhere) { cmbWhere.Text = ""; IsWeakWhere = true; }
                    if (IsWeakNoteEvent) { tboxNote1.Text = ""; IsWeakNoteEvent = true; }
                }
                if (tboxSubject.Text == "") {
                    LoadNameListInitialEvent();
                }
            }
        }
        /// <summary>
        /// fromCatModEvent suppresses subject autocomplete while this handler changes the subject
        /// items. The subject suggestions narrow to the chosen category, or return to all subjects
        /// for the blank entry.
        /// </summary>
        private void cmbCategory1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            fromCatModEvent = true;
            IsEventCatModified = true;
            if (cmbCategory1.SelectedIndex <= 0 || cmbCategory1.SelectedValue == null) {
                IsWeakCatEvent = true;
            } else {
                IsWeakCatEvent = false;
            }
            if (cmbCategory1.SelectedIndex != -1 && needNameListUpdateEvent && cmbCategory1.SelectedValue != null) {
                string cuurentText = tboxSubject.Text;
                nameListEvent.Clear();
                foreach (Event t in MainWindow.Events) {
                    if (t.Category.ToString() == cmbCategory1.SelectedValue.ToString()) {
                        nameListEvent.Add(t.Subject);
                    }
                }
                var unique = new SortedSet<string>(nameListEvent);
                if (cuurentText != "") {
                    unique.Add(cuurentText);
                }
                tboxSubject.ItemsSource = unique;
                if (cuurentText != "") {
                    tboxSubject.SelectedValue = cuurentText;
                }
            }
            if (cmbCategory1.SelectedIndex == 0) {
                LoadNameListInitialEvent();
            }
            fromCatModEvent = false;
        }
        /// <summary>
        /// Index 0 is the blank priority, so it counts as not set and stays overwritable.
        /// </summary>
        private void cboxPriority_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IsEventPriorityModified = true;
            if (cboxPriority.SelectedIndex == 0) {
                IsWeakPriority = true;
            } else {
                IsWeakPriority = false;
            }
        }
        /// <summary>
        /// A place counts as set when the combo text is non-empty.
        /// </summary>
        private void cmbWhere_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IsEventWhereModified = true;
            if (cmbWhere.Text == "") {
                IsWeakWhere = true;
            } else {
                IsWeakWhere = false;
            }
        }
        private void tboxNote1_TextChanged(object sender, TextChangedEventArgs e) {
            IsEventNoteModified = true;
            if (tboxNote1.Text == "") {
                IsWeakNoteEvent = true;
            } else {
                IsWeakNoteEvent = false;
            }
        }
        private void dpDate_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {           
        }

        /// <summary>
        /// The Modified flags are set by the change handlers and cleared by the selection handlers
        /// after loading. Only the multi-row saves read them, to tell fields the user edited from
        /// fields left as merged.
        /// </summary>
        private bool IsTransNameModified = false;
        private bool IsTransCatModified = false;
        private bool IsTransSubCatModified = false;
        private bool IsTransAccountModified = false;
        private bool IsTransPriceModified = false;
        private bool IsTransNoteModified = false;
        private bool IsTransRemindModified = false;
        private bool IsEventSubjectModified = false;
        private bool IsEventCatModified = false;
        private bool IsEventPriorityModified = false;
        private bool IsEventWhereModified = false;
        private bool IsEventNoteModified = false;
        /// <summary>
        /// True only while cmbCategory_SelectionChanged runs; stops tboxName_SelectionChanged from
        /// prefilling in the middle of a category change.
        /// </summary>
        private bool fromCatMod = false;
        private bool fromCatModEvent = false;
        /// <summary>
        /// Set while a recurring transaction (or a selection of recurring ones only) is shown;
        /// borderDetails_MouseLeftButtonUp shows its message only then.
        /// </summary>
        private bool isRecurringSelected = false;
        /// <summary>
        /// Absolute indices into MainWindow.Transactions and MainWindow.Events of the last single
        /// selection; multi-row selections leave them unchanged.
        /// </summary>
        public int selectedTransactionNumberinTransactionsG = 0;
        public int selectedEventNumberinEventsG = 0;
        /// <summary>
        /// Keeps the subcategory combo disabled when it is rebuilt for a recurring transaction.
        /// </summary>
        private bool isSelectedRTrans = false;
        /// <summary>
        /// Escape closes the window unless the price control's popup is open. An arithmetic key on
        /// the number pad opens the popup and seeds it with the current value; a null value gives
        /// an empty string.
        /// </summary>
        private void tboxPrice_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (!tboxPrice.IsOpen && e.Key == Key.Escape) {
                this.Close();
            }
            if (!tboxPrice.IsOpen) {
                if (e.Key == Key.Multiply || e.Key == Key.Divide || e.Key == Key.Add || e.Key == Key.Subtract) {
                    tboxPrice.IsOpen = true;
                    tboxPrice.DisplayText = tboxPrice.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Set by a save handler when the limit blocked an add; the handler shows the limit message
        /// at its end.
        /// </summary>
        private bool needActivate = false;
        /// <summary>
        /// An IsWeak flag that is true means autocomplete may overwrite that field. Change handlers
        /// clear it when the user enters a value, loading a row clears all of them, and starting a
        /// new entry or switching type sets them again.
        /// </summary>
        private bool IsWeakCat = true;
        private bool IsWeakSubCat = true;
        private bool IsWeakAccount = true;
        private bool IsWeakPrice = true;
        private bool IsWeakNote = true;
        private bool IsWeakRemind = true;
        private bool IsWeakCatEvent = true;
        private bool IsWeakPriority = true;
        private bool IsWeakWhere = true;
        private bool IsWeakNoteEvent = true;
        /// <summary>
        /// Cleared during autocomplete prefill so category changes made by the prefill leave the
        /// name or subject list alone.
        /// </summary>
        private bool needNameListUpdate = true;
        private bool needNameListUpdateEvent = true;
        private DateTime transEditWinDate;
        /// <summary>
        /// Set after any change to the shared lists and reported through
        /// CalendarUpdateFromTransEditWin when the window closes.
        /// </summary>
        private bool needCalendarUpdate = false;
        /// <summary>
        /// Each entry pairs a list row index (List) with the index in MainWindow.Transactions or
        /// MainWindow.Events (Trans). The pairs hold only until the shared list changes, which is
        /// why each handler that changes it rebuilds the rows.
        /// </summary>
        private List<TransConnection> TransConn = new List<TransConnection>();
        private List<TransConnection> EventConn = new List<TransConnection>();
        /// <summary>
        /// Checking transfer enables the target-account combo and lists every account except the
        /// source.
        /// </summary>
        private void cboxTransfer_Checked(object sender, RoutedEventArgs e) {
            cboxAccountsTo.IsEnabled = true;
            LoadAccounts2ToCombobox();
        }
        private void cboxTransfer_Unchecked(object sender, RoutedEventArgs e) {
            cboxAccountsTo.IsEnabled = false;
        }
        /// <summary>
        /// Opens the category editor modally on the tab matching the radio (1 for expense, 0 for
        /// income), with deleting and the event tab hidden. Afterwards the categories are reloaded
        /// and the previous category and subcategory are selected again by their text; a transfer
        /// category's text keeps its suffix, which the reload produces again.
        /// </summary>
        private void btnEditCat_Click(object sender, RoutedEventArgs e) {
            string exCat = "";
            string exSub = "";
            if (cmbCategory.SelectedIndex != -1) {
                exCat = cmbCategory.SelectedValue.ToString();
            }
            if (cmbSubcategory.SelectedIndex != -1) {
                exSub = cmbSubcategory.SelectedValue.ToString();
            }
            EditCatC CatEditWindow = new EditCatC();
            double winWidth = 0;
            if (MainWindow.winSizes.TryGetValue(CatEditWindow.WinName + "W", out winWidth)) {
                CatEditWindow.Width = winWidth;
            }
            if (MainWindow.winSizes.TryGetValue(CatEditWindow.WinName + "H", out winWidth)) {
                CatEditWindow.Height = winWidth;
            }
            CatEditWindow.EditCatControlIncome.btnDelCat.IsEnabled = false;
            CatEditWindow.EditCatControlIncome.txtDelSubCat.IsEnabled = false;
            CatEditWindow.EditCatControlExpense.btnDelCat.IsEnabled = false;
            CatEditWindow.EditCatControlExpense.txtDelSubCat.IsEnabled = false;
            CatEditWindow.ExpOrIncTab = rdbExpense.IsChecked == true ? 1 : 0;
            CatEditWindow.tiEvent.IsEnabled = false;
            CatEditWindow.EditCatControlIncome.btnDelCat.Visibility = Visibility.Hidden;
            CatEditWindow.EditCatControlIncome.txtDelSubCat.Visibility = Visibility.Hidden;
            CatEditWindow.EditCatControlExpense.btnDelCat.Visibility = Visibility.Hidden;
            CatEditWindow.EditCatControlExpense.txtDelSubCat.Visibility = Visibility.Hidden;
            CatEditWindow.tiEvent.Visibility = Visibility.Hidden;
            CatEditWindow.Owner = this;
            CatEditWindow.ShowDialog();
            LoadTransCategoriesToComboBox();
            if (exCat != "") {
                cmbCategory.SelectedValue = exCat;
                if (cmbCategory.SelectedIndex != -1 && exSub != "") {
                    LoadTransSubCategoriesToComboBox(exCat);
                    cmbSubcategory.SelectedValue = exSub;
                }
            }
        }
        /// <summary>
        /// Opens the account editor modally with deleting hidden, then reloads the accounts and
        /// selects the previous one again by name.
        /// </summary>
        private void btnEditAcc_Click(object sender, RoutedEventArgs e) {
            string exAcc = "";
            if (cboxAccounts.SelectedIndex != -1) {
                exAcc = cboxAccounts.SelectedValue.ToString();
            }
            AccountsWinC AccEditWindow = new AccountsWinC();
            double winWidth = 0;
            if (MainWindow.winSizes.TryGetValue(AccEditWindow.WinName + "W", out winWidth)) {
                AccEditWindow.Width = winWidth;
            }
            if (MainWindow.winSizes.TryGetValue(AccEditWindow.WinName + "H", out winWidth)) {
                AccEditWindow.Height = winWidth;
            }          
            AccEditWindow.btnDelAcc.IsEnabled = false;
            AccEditWindow.btnDelAcc.Visibility = Visibility.Hidden;
            AccEditWindow.Owner = this;
            AccEditWindow.ShowDialog();
            LoadAccountsToCombobox();
            if (exAcc != "") {
                cboxAccounts.SelectedValue = exAcc;
            }
        }
        /// <summary>
        /// Opens the category editor on its event tab (2) with the transaction tabs and deleting
        /// hidden, then reloads the event categories and selects the previous one again.
        /// </summary>
        private void btnEditCat1_Click(object sender, RoutedEventArgs e) {
            string exCat = "";
            if (cmbCategory1.SelectedIndex != -1) {
                exCat = cmbCategory1.SelectedValue.ToString();
            }
            EditCatC CatEditWindow = new EditCatC();
            double winWidth = 0;
            if (MainWindow.winSizes.TryGetValue(CatEditWindow.WinName + "W", out winWidth)) {
                CatEditWindow.Width = winWidth;
            }
            if (MainWindow.winSizes.TryGetValue(CatEditWindow.WinName + "H", out winWidth)) {
                CatEditWindow.Height = winWidth;
            }
            CatEditWindow.btnDelCat.IsEnabled = false;
            CatEditWindow.ExpOrIncTab = 2;
            CatEditWindow.tiExpense.IsEnabled = false;
            CatEditWindow.tiIncome.IsEnabled = false;
            CatEditWindow.btnDelCat.Visibility = Visibility.Hidden;
            CatEditWindow.tiExpense.Visibility = Visibility.Hidden;
            CatEditWindow.tiIncome.Visibility = Visibility.Hidden;
            CatEditWindow.Owner = this;
            CatEditWindow.ShowDialog();
            LoadEventCategoriesToComboBox();
            if (exCat != "") {
                cmbCategory1.SelectedValue = exCat;
            }
        }
        /// <summary>
        /// SystemKey is set while Alt is held, so Alt+minus shrinks the window by a factor of 1.1;
        /// for example, 1100 by 660 becomes 1000 by 600.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.SystemKey == Key.OemMinus) {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        private void cmReminder_Click(object sender, RoutedEventArgs e) {
            if (lstvTrans.SelectedIndex != -1) {
                if (lstvTrans.SelectedItems.Count != 1) {
                    // multiple
                }
                else {
                    //single
                }
            }
        }
        /// <summary>
        /// Converts each selected non-recurring transaction into a recurrence. A Recurrence with
        /// the next free number is created, whose start and end are the transaction's date and
        /// whose base transaction carries that number. The original is removed, and
        /// AddRecurrenceToTrans appends the generated occurrences. Removing at a high index and
        /// appending at the end leave the lower indices still to be converted unchanged.
        /// </summary>
        private void cmConvertToRec_Click(object sender, RoutedEventArgs e) {
            int j = lstvTrans.SelectedIndex;
            if (lstvTrans.SelectedIndex != -1) {
                GetSelectedIndices();
                foreach (int a in selectedIndices) {
                    foreach (TransConnection tcTmp in TransConn) {
                        if (a == tcTmp.List) {
                            if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0) {
                                // NextFreeRecNumber sees the recurrences added in earlier passes,
                                // so every converted transaction gets its own number.
                                int newRec = NextFreeRecNumber();
                                MainWindow.Recurrences.Add(new Recurrence(newRec, MainWindow.Transactions[tcTmp.Trans].Date, MainWindow.Transactions[tcTmp.Trans].Date, -1, 1, 2, 0, false, false, false, false, false, false, false, 0, 0, 0, new Transact(MainWindow.Transactions[tcTmp.Trans].IE, MainWindow.Transactions[tcTmp.Trans].Name, MainWindow.Transactions[tcTmp.Trans].Price, MainWindow.Transactions[tcTmp.Trans].Date, MainWindow.Transactions[tcTmp.Trans].Category, MainWindow.Transactions[tcTmp.Trans].SubCategory, MainWindow.Transactions[tcTmp.Trans].Account, MainWindow.Transactions[tcTmp.Trans].Note, newRec, MainWindow.Transactions[tcTmp.Trans].Remind, MainWindow.Transactions[tcTmp.Trans].Payee, MainWindow.Transactions[tcTmp.Trans].Spender, MainWindow.Transactions[tcTmp.Trans].StrforBool, MainWindow.Transactions[tcTmp.Trans].Tag1, MainWindow.Transactions[tcTmp.Trans].Tag2, MainWindow.Transactions[tcTmp.Trans].Tag3)));
                                MainWindow.Transactions.RemoveAt(tcTmp.Trans);
                                AddRecurrenceToTrans(newRec);
                            }
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateTransactionRows(-1);
                if (lstvTrans.Items.Count > j) {
                    lstvTrans.SelectedIndex = j;
                } else {
                    lstvTrans.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        /// <summary>
        /// Inserts the same element again right after each selected non-recurring transaction.
        /// Working from the highest row down, each insert lands above every index still to be used,
        /// so those indices stay valid.
        /// </summary>
        private void cmDuplicateTrans_Click(object sender, RoutedEventArgs e) {
            int j = lstvTrans.SelectedIndex;
            if (lstvTrans.SelectedIndex != -1) {
                GetSelectedIndices();
                foreach (int a in selectedIndices) {
                    foreach (TransConnection tcTmp in TransConn) {
                        if (a == tcTmp.List) {
                            if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0) {
                                MainWindow.Transactions.Insert(tcTmp.Trans + 1, MainWindow.Transactions[tcTmp.Trans]);
                            }
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateTransactionRows(-1);
                if (lstvTrans.Items.Count > j) {
                    lstvTrans.SelectedIndex = j;
                } else {
                    lstvTrans.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        /// <summary>
        /// Adds a copy of each selected non-recurring transaction dated today, at the end of the
        /// list. The copies appear in this window only when it shows today.
        /// </summary>
        private void cmDuplicateTransToday_Click(object sender, RoutedEventArgs e) {
            int j = lstvTrans.SelectedIndex;
            if (lstvTrans.SelectedIndex != -1) {
                GetSelectedIndices();
                foreach (int a in selectedIndices) {
                    foreach (TransConnection tcTmp in TransConn) {
                        if (a == tcTmp.List) {
                            if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0) {
                                MainWindow.Transactions.Add(new Transact(MainWindow.Transactions[tcTmp.Trans].IE, MainWindow.Transactions[tcTmp.Trans].Name, MainWindow.Transactions[tcTmp.Trans].Price, DateTime.Today, MainWindow.Transactions[tcTmp.Trans].Category, MainWindow.Transactions[tcTmp.Trans].SubCategory, MainWindow.Transactions[tcTmp.Trans].Account, MainWindow.Transactions[tcTmp.Trans].Note, MainWindow.Transactions[tcTmp.Trans].RTransNo, MainWindow.Transactions[tcTmp.Trans].Remind, MainWindow.Transactions[tcTmp.Trans].Payee, MainWindow.Transactions[tcTmp.Trans].Spender, MainWindow.Transactions[tcTmp.Trans].StrforBool, MainWindow.Transactions[tcTmp.Trans].Tag1, MainWindow.Transactions[tcTmp.Trans].Tag2, MainWindow.Transactions[tcTmp.Trans].Tag3));
                            }
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateTransactionRows(-1);
                if (lstvTrans.Items.Count > j) {
                    lstvTrans.SelectedIndex = j;
                } else {
                    lstvTrans.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        /// <summary>
        /// Like cmDuplicateTransToday_Click, but the copies are dated one day before today.
        /// </summary>
        private void cmDuplicateTransYesterday_Click(object sender, RoutedEventArgs e) {
            int j = lstvTrans.SelectedIndex;
            if (lstvTrans.SelectedIndex != -1) {
                GetSelectedIndices();
                foreach (int a in selectedIndices) {
                    foreach (TransConnection tcTmp in TransConn) {
                        if (a == tcTmp.List) {
                            if (MainWindow.Transactions[tcTmp.Trans].RTransNo == 0) {
                                MainWindow.Transactions.Add(new Transact(MainWindow.Transactions[tcTmp.Trans].IE, MainWindow.Transactions[tcTmp.Trans].Name, MainWindow.Transactions[tcTmp.Trans].Price, DateTime.Today.AddDays(-1), MainWindow.Transactions[tcTmp.Trans].Category, MainWindow.Transactions[tcTmp.Trans].SubCategory, MainWindow.Transactions[tcTmp.Trans].Account, MainWindow.Transactions[tcTmp.Trans].Note, MainWindow.Transactions[tcTmp.Trans].RTransNo, MainWindow.Transactions[tcTmp.Trans].Remind, MainWindow.Transactions[tcTmp.Trans].Payee, MainWindow.Transactions[tcTmp.Trans].Spender, MainWindow.Transactions[tcTmp.Trans].StrforBool, MainWindow.Transactions[tcTmp.Trans].Tag1, MainWindow.Transactions[tcTmp.Trans].Tag2, MainWindow.Transactions[tcTmp.Trans].Tag3));
                            }
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateTransactionRows(-1);
                if (lstvTrans.Items.Count > j) {
                    lstvTrans.SelectedIndex = j;
                } else {
                    lstvTrans.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        /// <summary>
        /// Inserts each selected event again at its own position. The original moves up one index,
        /// and rows handled later, being lower, are unaffected.
        /// </summary>
        private void cmDuplicateEvent_Click(object sender, RoutedEventArgs e) {
            int j = lstvEvent.SelectedIndex;
            if (lstvEvent.SelectedIndex != -1) {
                GetSelectedIndicesEvent();
                foreach (int a in selectedIndicesEvent) {
                    foreach (TransConnection tcTmp in EventConn) {
                        if (a == tcTmp.List) {
                            MainWindow.Events.Insert(tcTmp.Trans, MainWindow.Events[tcTmp.Trans]);
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateEventRows(-1);
                if (lstvEvent.Items.Count > j) {
                    lstvEvent.SelectedIndex = j;
                } else {
                    lstvEvent.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        /// <summary>
        /// Copies each selected event to today, keeping its hour, minute and second.
        /// </summary>
        private void cmDuplicateEventToday_Click(object sender, RoutedEventArgs e) {
            int j = lstvEvent.SelectedIndex;
            if (lstvEvent.SelectedIndex != -1) {
                GetSelectedIndicesEvent(); 
                foreach (int a in selectedIndicesEvent) {
                    foreach (TransConnection tcTmp in EventConn) {
                        if (a == tcTmp.List) {
                            MainWindow.Events.Add(new Event(MainWindow.Events[tcTmp.Trans].Subject, new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, MainWindow.Events[tcTmp.Trans].Date_Time.Hour, MainWindow.Events[tcTmp.Trans].Date_Time.Minute, MainWindow.Events[tcTmp.Trans].Date_Time.Second), MainWindow.Events[tcTmp.Trans].Category, MainWindow.Events[tcTmp.Trans].Priority, MainWindow.Events[tcTmp.Trans].Note, MainWindow.Events[tcTmp.Trans].Where));
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateEventRows(-1);
                if (lstvEvent.Items.Count > j) {
                    lstvEvent.SelectedIndex = j;
                } else {
                    lstvEvent.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
        /// <summary>
        /// Copies each selected event to the day before today with the same time of day.
        /// </summary>
        private void cmDuplicateEventYesterday_Click(object sender, RoutedEventArgs e) {
            int j = lstvEvent.SelectedIndex;
            if (lstvEvent.SelectedIndex != -1) {
                GetSelectedIndicesEvent();
                foreach (int a in selectedIndicesEvent) {
                    foreach (TransConnection tcTmp in EventConn) {
                        if (a == tcTmp.List) {
                            MainWindow.Events.Add(new Event(MainWindow.Events[tcTmp.Trans].Subject, new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, MainWindow.Events[tcTmp.Trans].Date_Time.Hour, MainWindow.Events[tcTmp.Trans].Date_Time.Minute, MainWindow.Events[tcTmp.Trans].Date_Time.Second).AddDays(-1), MainWindow.Events[tcTmp.Trans].Category, MainWindow.Events[tcTmp.Trans].Priority, MainWindow.Events[tcTmp.Trans].Note, MainWindow.Events[tcTmp.Trans].Where));
                        }
                    }
                }
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                CreateEventRows(-1);
                if (lstvEvent.Items.Count > j) {
                    lstvEvent.SelectedIndex = j;
                } else {
                    lstvEvent.SelectedIndex = j - 1;
                }
                needCalendarUpdate = true;
            }
            LoadStat();
        }
 
        /// <summary>
        /// Looks up the recurrence with number Arec and appends its generated transactions, each
        /// tagged with that number. Nothing happens if the number is absent. RPattern picks a step
        /// of days (0), weeks with weekday flags (1), months (2) or years (3), and Occurrences
        /// multiplies the step. AllOccurrences of -1 means repeat until EDate; any other value is
        /// the number of transactions. The first date is added before any test, so at least one
        /// transaction is always produced.
        /// </summary>
        private void AddRecurrenceToTrans(int Arec) {
            // check if exist and get no in memory copy
            int iR = -1;
            int iP = -1;
            foreach (Recurrence r in MainWindow.Recurrences) {
                iR++;
                if (r.No == Arec) {
                    iP = iR;
                    break;
                }
            }
            if (iP != -1) {
                bool Next = false;
                int Counter = 0;
                DateTime startDate = MainWindow.Recurrences[iP].SDate; DateTime iDate = startDate;
                // 0
                if (MainWindow.Recurrences[iP].RPattern == 0) {
                    do {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[iP].BTrans.IE, MainWindow.Recurrences[iP].BTrans.Name, MainWindow.Recurrences[iP].BTrans.Price, iDate, MainWindow.Recurrences[iP].BTrans.Category, MainWindow.Recurrences[iP].BTrans.SubCategory, MainWindow.Recurrences[iP].BTrans.Account, MainWindow.Recurrences[iP].BTrans.Note, MainWindow.Recurrences[iP].No, MainWindow.Recurrences[iP].BTrans.Remind, MainWindow.Recurrences[iP].BTrans.Payee, MainWindow.Recurrences[iP].BTrans.Spender, MainWindow.Recurrences[iP].BTrans.StrforBool, MainWindow.Recurrences[iP].BTrans.Tag1, MainWindow.Recurrences[iP].BTrans.Tag2, MainWindow.Recurrences[iP].BTrans.Tag3));
                        Counter++;
                        // Every date is counted from startDate rather than from the previous date.
                        // For example, with step 3 and AllOccurrences 4 the dates are start, +3,
                        // +6 and +9 days, after which Counter reaches 4 and the loop ends.
                        iDate = startDate.AddDays(Counter * MainWindow.Recurrences[iP].Occurrences);
                        if (MainWindow.Recurrences[iP].AllOccurrences == -1) {
                            if (iDate > MainWindow.Recurrences[iP].EDate) { 
                                Next = true; 
                            }
                        } else {
                            if (Counter >= MainWindow.Recurrences[iP].AllOccurrences) { 
                                Next = true; 
                            }
                        }
                    } while (!Next);
                }
                // 1
                if (MainWindow.Recurrences[iP].RPattern == 1) {
                    // The seven strings are the weekday names of seven consecutive days from a
                    // fixed reference date, so each DayOfWeek name occurs once. The flags H, K,
                    // Szer, C, P, Szom and V are matched to them in that order.
                    DateTime TmpDateForDays = new DateTime(2011, 12, 12);
                    string adS = TmpDateForDays.DayOfWeek.ToString();
                    string adM = TmpDateForDays.AddDays(1).DayOfWeek.ToString();
                    string adT = TmpDateForDays.AddDays(2).DayOfWeek.ToString();
                    string adW = TmpDateForDays.AddDays(3).DayOfWeek.ToString();
                    string adTh = TmpDateForDays.AddDays(4).DayOfWeek.ToString();
                    string adF = TmpDateForDays.AddDays(5).DayOfWeek.ToString();
                    string adS1 = TmpDateForDays.AddDays(6).DayOfWeek.ToString();
                    int Counter2 = 0;                   
                    do {
                        // Each pass scans the seven days of one week from iDate and adds every day
                        // whose weekday flag is set, as long as it stays within EDate or below the
                        // count limit.
                        for (int i = 0; i < 7; i++) {
                            if (iDate.AddDays(i).DayOfWeek.ToString() == adS && MainWindow.Recurrences[iP].H == true ||
                                iDate.AddDays(i).DayOfWeek.ToString() == adM && MainWindow.Recurrences[iP].K == true ||
                                iDate.AddDays(i).DayOfWeek.ToString() == adT && MainWindow.Recurrences[iP].Szer == true ||
                                iDate.AddDays(i).DayOfWeek.ToString() == adW && MainWindow.Recurrences[iP].C == true ||
                                iDate.AddDays(i).DayOfWeek.ToString() == adTh && MainWindow.Recurrences[iP].P == true ||
                                iDate.AddDays(i).DayOfWeek.ToString() == adF && MainWindow.Recurrences[iP].Szom == true ||
                                iDate.AddDays(i).DayOfWeek.ToString() == adS1 && MainWindow.Recurrences[iP].V == true) {

                                if (MainWindow.Recurrences[iP].AllOccurrences == -1) {
                                    if (iDate.AddDays(i) <= MainWindow.Recurrences[iP].EDate) {
                                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[iP].BTrans.IE, MainWindow.Recurrences[iP].BTrans.Name, MainWindow.Recurrences[iP].BTrans.Price, iDate.AddDays(i), MainWindow.Recurrences[iP].BTrans.Category, MainWindow.Recurrences[iP].BTrans.SubCategory, MainWindow.Recurrences[iP].BTrans.Account, MainWindow.Recurrences[iP].BTrans.Note, MainWindow.Recurrences[iP].No, MainWindow.Recurrences[iP].BTrans.Remind, MainWindow.Recurrences[iP].BTrans.Payee, MainWindow.Recurrences[iP].BTrans.Spender, MainWindow.Recurrences[iP].BTrans.StrforBool, MainWindow.Recurrences[iP].BTrans.Tag1, MainWindow.Recurrences[iP].BTrans.Tag2, MainWindow.Recurrences[iP].BTrans.Tag3));
                                        Counter2++;
                                    }
                                }
                                else {
                                    if (Counter2 < MainWindow.Recurrences[iP].AllOccurrences) {
                                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[iP].BTrans.IE, MainWindow.Recurrences[iP].BTrans.Name, MainWindow.Recurrences[iP].BTrans.Price, iDate.AddDays(i), MainWindow.Recurrences[iP].BTrans.Category, MainWindow.Recurrences[iP].BTrans.SubCategory, MainWindow.Recurrences[iP].BTrans.Account, MainWindow.Recurrences[iP].BTrans.Note, MainWindow.Recurrences[iP].No, MainWindow.Recurrences[iP].BTrans.Remind, MainWindow.Recurrences[iP].BTrans.Payee, MainWindow.Recurrences[iP].BTrans.Spender, MainWindow.Recurrences[iP].BTrans.StrforBool, MainWindow.Recurrences[iP].BTrans.Tag1, MainWindow.Recurrences[iP].BTrans.Tag2, MainWindow.Recurrences[iP].BTrans.Tag3));
                                        Counter2++;
                                    }
                                }
                            }
                        }
                        Counter++;
                        // Weeks advance by 7 × Occurrences days from the start, so with
                        // Occurrences 2 every other week is scanned.
                        iDate = startDate.AddDays(7 * Counter * MainWindow.Recurrences[iP].Occurrences);
                        if (MainWindow.Recurrences[iP].AllOccurrences == -1) {
                            if (iDate > MainWindow.Recurrences[iP].EDate) {
                                Next = true;
                            }
                        }
                        else {
                            // With a count limit, the loop ends once Counter2, the number of
                            // transactions added, has reached AllOccurrences.
                            if (Counter2 + 1 > MainWindow.Recurrences[iP].AllOccurrences) {
                                Next = true;
                            }
                        }
                    } while (!Next);
                }
                // 2
                if (MainWindow.Recurrences[iP].RPattern == 2) {
                    do {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[iP].BTrans.IE, MainWindow.Recurrences[iP].BTrans.Name, MainWindow.Recurrences[iP].BTrans.Price, iDate, MainWindow.Recurrences[iP].BTrans.Category, MainWindow.Recurrences[iP].BTrans.SubCategory, MainWindow.Recurrences[iP].BTrans.Account, MainWindow.Recurrences[iP].BTrans.Note, MainWindow.Recurrences[iP].No, MainWindow.Recurrences[iP].BTrans.Remind, MainWindow.Recurrences[iP].BTrans.Payee, MainWindow.Recurrences[iP].BTrans.Spender, MainWindow.Recurrences[iP].BTrans.StrforBool, MainWindow.Recurrences[iP].BTrans.Tag1, MainWindow.Recurrences[iP].BTrans.Tag2, MainWindow.Recurrences[iP].BTrans.Tag3));
                        Counter++;
                        // AddMonths clamps to the month's last day, and counting from startDate
                        // each time keeps that clamp from accumulating: a start on the 31st gives
                        // the 30th in shorter months and returns to the 31st afterwards.
                        iDate = startDate.AddMonths(Counter * MainWindow.Recurrences[iP].Occurrences);
                        if (MainWindow.Recurrences[iP].AllOccurrences == -1) {
                            if (iDate > MainWindow.Recurrences[iP].EDate) { 
                                Next = true; 
                            }
                        } else {
                            if (Counter >= MainWindow.Recurrences[iP].AllOccurrences) { 
                                Next = true; 
                            }
                        }
                    } while (!Next);
                }
                // 3
                if (MainWindow.Recurrences[iP].RPattern == 3) {
                    do {
                        MainWindow.Transactions.Add(new Transact(MainWindow.Recurrences[iP].BTrans.IE, MainWindow.Recurrences[iP].BTrans.Name, MainWindow.Recurrences[iP].BTrans.Price, iDate, MainWindow.Recurrences[iP].BTrans.Category, MainWindow.Recurrences[iP].BTrans.SubCategory, MainWindow.Recurrences[iP].BTrans.Account, MainWindow.Recurrences[iP].BTrans.Note, MainWindow.Recurrences[iP].No, MainWindow.Recurrences[iP].BTrans.Remind, MainWindow.Recurrences[iP].BTrans.Payee, MainWindow.Recurrences[iP].BTrans.Spender, MainWindow.Recurrences[iP].BTrans.StrforBool, MainWindow.Recurrences[iP].BTrans.Tag1, MainWindow.Recurrences[iP].BTrans.Tag2, MainWindow.Recurrences[iP].BTrans.Tag3));
                        Counter++;
                        // Years are counted from startDate in the same way, so a clamped date does
                        // not carry over into later years.
                        iDate = startDate.AddYears(Counter * MainWindow.Recurrences[iP].Occurrences);
                        if (MainWindow.Recurrences[iP].AllOccurrences == -1) {
                            if (iDate > MainWindow.Recurrences[iP].EDate) { 
                                Next = true; 
                            }
                        } else {
                            if (Counter >= MainWindow.Recurrences[iP].AllOccurrences) { 
                                Next = true; 
                            }
                        }
                    } while (!Next);
                }
            }
        }
        /// <summary>
        /// Returns the smallest number from 1 to 9999 that no recurrence uses, or -1 when all are
        /// taken. For example, existing numbers 1, 2 and 4 give 3. Each candidate scans every
        /// recurrence.
        /// </summary>
        public int NextFreeRecNumber() {
            int result = -1;
            bool tmpv = true;
            for (int i = 1; i < 10000; i++) {
                tmpv = true;
                foreach (Recurrence tmpRec in MainWindow.Recurrences) {
                    if (System.Convert.ToInt32(tmpRec.No) == i) {
                        tmpv = false;
                        break;
                    }
                }
                if (tmpv) {
                    result = i;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Second category button, leading to the same category editor and reselection as
        /// btnEditCat_Click.
        /// </summary>
        private void btnEditCat2_Click(object sender, RoutedEventArgs e)
        {
            btnEditCat_Click(this, null);
        }
    }
}
