/*
 * Builds the search window's whole interface in code. There are two tabs, one for transactions and
 * one for events, and each is split into three equal columns: the filter criteria, a result list,
 * and a details editor that starts collapsed. The constructor runs InitializeComponent, which
 * creates the controls, stores each in its field, attaches the handlers and hooks the window's
 * Loaded, Closing and PreviewKeyDown events. MakeGrid, Place and LayoutRow do the repeated layout
 * work. Helper methods fill the editors' pick lists from the shared MainWindow collections and the
 * language table, and three static collections hold results shared by every Search instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using System.Collections.ObjectModel;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.DataVisualization;
using System.Windows.Threading;

namespace obbevan
{
    /// <summary>
    /// A plain holder for four values passed together to the constructor. Nothing here checks them,
    /// so empty or null category names are stored exactly as given, and all four properties can
    /// still be changed after construction.
    /// </summary>
    public class CBoxCatType
    { 
        public CBoxCatType(byte ie, string category, string subcategory, byte type)
        {
            IE = ie;
            Category = category;
            SubCategory = subcategory;
            Type = type;
        }

        public byte IE { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public byte Type { get; set; }
    }

    public partial class Search : Window
    {
        /// <summary>
        /// These collections are static, so they outlive any one window and are shared by every
        /// Search instance. Anything left in them by one opening is still there at the next until
        /// something clears it.
        /// </summary>
        public static ObservableCollection<Transact> ResultTransactions = new ObservableCollection<Transact>();
        public static ObservableCollection<Transact> SelectedTransactionsforExport = new ObservableCollection<Transact>();
        public static ObservableCollection<Event> ResultEvents = new ObservableCollection<Event>();

        /// <summary>
        /// These control fields are filled in by InitializeComponent below, which builds the
        /// interface in code rather than from markup. Each one is null until the constructor has
        /// called it.
        /// </summary>
        internal TextBlock WinTitle;
        internal Button WindowCloseButton;

        internal TabItem tiTransactions;
        internal TextBlock tblockSetup;
        internal CheckBox cboxDate;
        /// <summary>
        /// Each field ending in CC is a ContentControl that wraps the input named by the rest of
        /// its name. Those inputs start disabled, and WPF raises no mouse events on a disabled
        /// element, so a click on one reaches the wrapper's MouseUp handler instead.
        /// </summary>
        internal ContentControl cboxDTypeCC;
        internal ComboBox cboxDType;
        internal ContentControl dpStartCC;
        internal DatePicker dpStart;
        internal TextBlock tblockAnd;
        internal ContentControl dpEndCC;
        internal DatePicker dpEnd;
        internal CheckBox cboxName;
        internal ContentControl tboxNameSCC;
        internal TextBox tboxNameS;
        internal CheckBox cboxNote;
        internal ContentControl tboxNoteSCC;
        internal TextBox tboxNoteS;
        internal CheckBox cboxAmount;
        internal ContentControl tboxAmountSCC;
        internal Microsoft.Windows.Controls.CalculatorUpDown tboxAmountS;
        internal ContentControl cboxRelCC;
        internal ComboBox cboxRel;
        internal CheckBox cboxType;
        internal ContentControl cboxIncExpCC;
        internal ComboBox cboxIncExp;
        internal CheckBox cboxCategory;
        internal ContentControl cboxCatCC;
        internal ComboBox cboxCat;
        internal CheckBox cboxAccount1;
        internal ContentControl cboxAccountSCC;
        internal ComboBox cboxAccountS;
        internal Button btnLoad;
        internal Button btnSearch;
        internal TextBlock tblockOKBtn1;
        internal TextBlock tblockSelectedText;
        internal TextBlock tblockSelected;
        internal TextBlock tblockSelectedIncomeText;
        internal TextBlock tblockSelectedIncome;
        internal TextBlock tblockSelectedExpenseText;
        internal TextBlock tblockSelectedExpense;
        internal TextBlock tblockTransFoundText;
        internal TextBlock tblockTransFound;
        internal TextBlock tblockIncFoundText;
        internal TextBlock tblockIncFound;
        internal TextBlock tblockExpFoundText;
        internal TextBlock tblockExpFound;
        internal CheckBox cboxRemindS;
        internal CheckBox cboxTypeSR;
        internal ContentControl comboboxTypeSRCC;
        internal ComboBox comboboxTypeSR;
        internal ListView lstvTrans;
        internal MenuItem cmReminder;
        internal MenuItem cmConvertToRec;
        internal MenuItem cmDuplicateTrans;
        internal MenuItem cmDuplicateTransToday;
        internal MenuItem cmDuplicateTransYesterday;
        internal MenuItem cmExportTrans;
        internal TextBlock tblockSetup1;
        internal Button btnExport;
        internal TextBlock tblockOKBtn2;
        internal Button btnEdit;
        internal TextBlock tblockOKBtn3;
        internal Button btnDelete;
        internal TextBlock tblockOKBtn4;
        internal Border borderDetails;
        internal Grid gridSaveButton;
        internal Button btnSaveTransaction;
        internal TextBlock tblockSaveTransBtn;
        internal TextBlock tblockTransDet;
        internal Grid grdTransDetails;
        internal RadioButton rdbExpense;
        internal RadioButton rdbIncome;
        internal TextBlock tblockName;
        internal TextBlock tblockCat;
        internal TextBlock tblockSubcat;
        internal ComboBox tboxName;
        internal ComboBox cmbCategory;
        internal Button btnEditCat;
        internal ComboBox cmbSubcategory;
        internal Button btnEditCat2;
        internal DatePicker dpDate;
        internal TextBlock tblockPrice;
        internal Microsoft.Windows.Controls.CalculatorUpDown tboxAmount;
        internal TextBlock tblockNotes;
        internal TextBox tboxNote;
        internal ComboBox cboxAccounts;
        internal Button btnEditAcc;
        internal TextBlock tblockAcc;
        internal TextBlock tblockDate;
        internal CheckBox cBoxRemind;

        internal TabItem tiEvent;
        internal TextBlock tblockSetup2;
        internal CheckBox cboxDate1;
        internal ContentControl cboxDType1CC;
        internal ComboBox cboxDType1;
        internal ContentControl dpStart1CC;
        internal DatePicker dpStart1;
        internal TextBlock tblockAnd1;
        internal ContentControl dpEnd1CC;
        internal DatePicker dpEnd1;
        internal CheckBox cboxName1;
        internal ContentControl tboxNameS1CC;
        internal TextBox tboxNameS1;
        internal CheckBox cboxNote1;
        internal ContentControl tboxNoteS1CC;
        internal TextBox tboxNoteS1;
        internal CheckBox cboxCategory1;
        internal ContentControl cboxCat1CC;
        internal ComboBox cboxCat1;
        internal CheckBox cboxPriority;
        internal ContentControl cboxPrioritySCC;
        internal ComboBox cboxPriorityS;
        internal Button btnLoad1;
        internal Button btnSearch1;
        internal TextBlock tblockOKBtn5;
        internal TextBlock tblockTransFoundText1;
        internal TextBlock tblockTransFound1;
        internal CheckBox cboxWhere;
        internal ContentControl tboxWhereSCC;
        internal TextBox tboxWhereS;
        internal ListView lstvEvent;
        internal MenuItem cmDuplicateEvent;
        internal MenuItem cmDuplicateEventToday;
        internal MenuItem cmDuplicateEventYesterday;
        internal TextBlock tblockSetup3;
        internal Button btnExport1;
        internal TextBlock tblockOKBtn6;
        internal Button btnEdit1;
        internal TextBlock tblockOKBtn7;
        internal Button btnDelete1;
        internal TextBlock tblockOKBtn8;
        internal Border borderDetails1;
        internal Grid gridSaveButton1;
        internal Button btnSaveEvent;
        internal TextBlock tblockSaveTransBtn1;
        internal TextBlock tblockTransDet1;
        internal Grid grdEventDetails;
        internal TextBlock tblockSubject;
        internal TextBlock tblockCat2;
        internal TextBlock tblockSubcat2;
        internal ComboBox tboxSubject;
        internal ComboBox cmbCategory1;
        internal Button btnEditCat1;
        internal ComboBox cmbWhere;
        internal Microsoft.Windows.Controls.DateTimePicker dpDateTime;
        internal TextBlock tblockNotes1;
        internal TextBox tboxNote1;
        internal ComboBox cboxPriority1;
        internal TextBlock tblockPriority;
        internal TextBlock tblockDateTime;

        /// <summary>
        /// This builds the control tree and hooks Loaded; the rest of the window's setup waits
        /// until that event fires.
        /// </summary>
        public Search()
        {
            InitializeComponent();
        }

        // Set by the openers (main menu, toolbar, search box) from the main window's search box.
        public string searchString = "";
        public string WinName = "Search";
        // Guards the filter handlers: no search runs until Window_Loaded has set the window up.
        private bool WinLoaded = false;
        // True when the window was opened with a search string; SaveConfigToMem then keeps the saved configuration.
        private bool searchFromOut = false;
        private bool clickCategoryCheckBox = false;
        // Parallel to cboxCat.Items (see FillCategory).
        private List<CBoxCatType> cBoxCatType = new List<CBoxCatType>();

        // Twins of the members of the same names in TransactionsEditWindow2C.
        private string TabItemTransactonsBaseName = "";
        private string TabItemEventsBaseName = "";
        private List<TransConnection> TransConn = new List<TransConnection>();
        private List<TransConnection> EventConn = new List<TransConnection>();
        private List<int> selectedIndices = new List<int>();
        private List<int> selectedIndicesEvent = new List<int>();
        private bool IsTransNameModified = false;
        private bool IsTransCatModified = false;
        private bool IsTransSubCatModified = false;
        private bool IsTransAccountModified = false;
        private bool IsTransPriceModified = false;
        private bool IsTransNoteModified = false;
        private bool IsTransRemindModified = false;
        private bool IsTransDateModified = false;
        private bool IsEventSubjectModified = false;
        private bool IsEventCatModified = false;
        private bool IsEventPriorityModified = false;
        private bool IsEventWhereModified = false;
        private bool IsEventNoteModified = false;
        private bool fromCatMod = false;
        private bool fromCatModEvent = false;
        private bool isRecurringSelected = false;
        public int selectedTransactionNumberinTransactionsG = 0;
        public int selectedEventNumberinEventsG = 0;
        private bool isSelectedRTrans = false;
        private bool needNameListUpdate = true;

        private List<string> PriorityList = new List<string>();
        /// <summary>
        /// Builds the priority names from MainWindow.Lang and keeps the English word for any key
        /// the table lacks. A name is replaced only when TryGetValue returns true, so a missing key
        /// never leaves a blank entry.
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
            // Clearing first lets the method run again without duplicates: every call leaves
            // exactly four items.
            PriorityList.Clear();
            // An item's position in this list is the stored priority byte: 0 is blank, 1 to 3 are
            // low, medium and high.
            PriorityList.Add("");
            PriorityList.Add(TmpPriorityLow);
            PriorityList.Add(TmpPriorityMedium);
            PriorityList.Add(TmpPriorityHigh);
        }

        /// <summary>
        /// A working buffer reused by LoadNameListInitial. After a call it holds the raw names,
        /// duplicates included, while the box shows only the deduplicated set.
        /// </summary>
        private List<string> nameList = new List<string>();
        /// <summary>
        /// Refills the editable name box with the distinct names of transactions of the kind chosen
        /// by the radio buttons. Whatever the user has already typed is kept.
        /// </summary>
        private void LoadNameListInitial()
        {
            // The typed text is read before anything is replaced, because the list swap below may
            // disturb it.
            string cuurentText = tboxName.Text;
            nameList.Clear();
            // MainWindow.Transactions is scanned in full on every call, so the cost grows with the
            // number of transactions.
            foreach (Transact t in MainWindow.Transactions)
            {
                // && binds tighter than ||, so this reads as (income checked and IE is 0) or
                // (expense checked and IE is 1). With neither radio button checked no name is
                // collected, and only the typed text is offered.
                if (rdbIncome.IsChecked == true && t.IE == 0 || rdbExpense.IsChecked == true && t.IE == 1)
                {
                    nameList.Add(t.Name);
                }
            }
            // SortedSet drops duplicates and sorts the rest. For example, the names Rent, Food,
            // Rent become the two items Food, Rent.
            var unique = new SortedSet<string>(nameList);
            // The typed text is added even when no transaction uses it yet, so the selection below
            // can find it among the new items.
            if (cuurentText != "")
            {
                unique.Add(cuurentText);
            }
            // A new set is assigned on each call, which replaces the whole item list rather than
            // editing the old one.
            tboxName.ItemsSource = unique;
            if (cuurentText != "")
            {
                // Selecting the typed entry after the swap puts it back in the box as the chosen
                // item. This works because it was added to the set above.
                tboxName.SelectedValue = cuurentText;
            }
        }

        private List<string> nameListEvent = new List<string>();
        /// <summary>
        /// Follows the same steps as LoadNameListInitial, but for the event subject box. Every
        /// event's subject is taken, with no income or expense test.
        /// </summary>
        private void LoadNameListInitialEvent()
        {
            string cuurentText = tboxSubject.Text;
            nameListEvent.Clear();
            foreach (Event t in MainWindow.Events)
            {
                nameListEvent.Add(t.Subject);
            }
            var unique = new SortedSet<string>(nameListEvent);
            if (cuurentText != "")
            {
                unique.Add(cuurentText);
            }
            tboxSubject.ItemsSource = unique;
            if (cuurentText != "")
            {
                tboxSubject.SelectedValue = cuurentText;
            }
        }

        /// <summary>
        /// Rebuilds the category choices of the event details editor. Items.Clear runs first so
        /// repeated calls do not stack entries.
        /// </summary>
        private void LoadEventCategoriesToComboBox()
        {
            cmbCategory1.Items.Clear();
            // The blank item sits at index 0, so the category at position i of
            // MainWindow.EventCategories appears at index i + 1.
            cmbCategory1.Items.Add("");
            foreach (string t in MainWindow.EventCategories)
            {
                cmbCategory1.Items.Add(t);
            }
        }

        /// <summary>
        /// Builds a cell template in code: a right-aligned TextBlock whose Text is bound to the
        /// given property. A Binding with no Source resolves against the DataContext, which in a
        /// list cell is that row's item. A misspelt path therefore shows an empty cell instead of
        /// raising an error here.
        /// </summary>
        private static DataTemplate RightAlignTemplate(string path)
        {
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(path));
            text.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
            return new DataTemplate { VisualTree = text };
        }

        /// <summary>
        /// Resources.Add throws when a key is already present, so this must run only once per
        /// window; a second call would also attach the window handlers twice. The root grid gives
        /// row 0 an Auto height for the title bar and row 1 a star height for the tabs. Dragging
        /// the title bar moves the window. The title and the close button share one cell, and the
        /// button is right-aligned so it sits at the far end.
        /// </summary>
        public void InitializeComponent()
        {
            // The right-aligned cells FillTransToList and FillEventToList look up; they bind the
            // rows' No, PriceI and PriceE.
            Resources.Add("RightAlignTemplate_DelAccNo", RightAlignTemplate("No"));
            Resources.Add("RightAlignTemplate_DelAccPriceI", RightAlignTemplate("PriceI"));
            Resources.Add("RightAlignTemplate_DelAccPriceE", RightAlignTemplate("PriceE"));
            Loaded += Window_Loaded;
            Closing += Window_Closing;
            PreviewKeyDown += Window_PreviewKeyDown;

            Grid root = MakeGrid(2, 1);
            root.RowDefinitions[0].Height = GridLength.Auto;
            root.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);

            Grid titleBar = new Grid();
            titleBar.MouseLeftButtonDown += OnDragMoveWindow;
            WinTitle = new TextBlock { Text = "Search" };
            WindowCloseButton = new Button { HorizontalAlignment = HorizontalAlignment.Right, Content = "X" };
            WindowCloseButton.Click += WindowCloseButton_Click;
            titleBar.Children.Add(WinTitle);
            titleBar.Children.Add(WindowCloseButton);
            Place(root, titleBar, 0, 0);

            TabControl tabs = new TabControl();
            tiTransactions = new TabItem { Header = "Transactions", Content = BuildTransactionsTab() };
            tabs.Items.Add(tiTransactions);
            tiEvent = new TabItem { Header = "Events", Content = BuildEventsTab() };
            tabs.Items.Add(tiEvent);
            Place(root, tabs, 1, 0);

            Content = root;
        }

        /// <summary>
        /// Lays out the transactions tab as three equal star columns from MakeGrid: criteria in
        /// column 0, results in column 1 and the details editor in column 2. Row 0 is switched from
        /// Auto to star so the tab's only row fills the height, which keeps the list view bounded
        /// so it can scroll.
        /// </summary>
        private UIElement BuildTransactionsTab()
        {
            Grid tab = MakeGrid(1, 3);
            tab.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);

            // Each filter row below is a checkbox plus one or more inputs that start disabled. The
            // checkbox, the input and the input's wrapper each get their own handler.
            StackPanel criteria = new StackPanel();
            tblockSetup = new TextBlock { Text = "Search criteria" };
            criteria.Children.Add(tblockSetup);

            cboxDate = new CheckBox { Content = "Date" };
            cboxDate.Checked += cboxDate_Checked;
            cboxDate.Unchecked += cboxDate_Unchecked;
            cboxDType = new ComboBox { IsEnabled = false };
            cboxDType.SelectionChanged += cboxDType_SelectionChanged;
            cboxDTypeCC = new ContentControl { Content = cboxDType };
            cboxDTypeCC.MouseUp += cboxDTypeCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxDate, cboxDTypeCC));

            dpStart = new DatePicker { IsEnabled = false };
            dpStart.SelectedDateChanged += dpStart_SelectedDateChanged;
            dpStartCC = new ContentControl { Content = dpStart };
            dpStartCC.MouseUp += dpStartCC_MouseUp;
            tblockAnd = new TextBlock { Text = "and" };
            dpEnd = new DatePicker { IsEnabled = false };
            dpEnd.SelectedDateChanged += dpEnd_SelectedDateChanged;
            dpEndCC = new ContentControl { Content = dpEnd };
            dpEndCC.MouseUp += dpEndCC_MouseUp;
            criteria.Children.Add(LayoutRow(dpStartCC, tblockAnd, dpEndCC));

            cboxName = new CheckBox { Content = "Name" };
            cboxName.Checked += cboxName_Checked;
            cboxName.Unchecked += cboxName_Unchecked;
            tboxNameS = new TextBox { IsEnabled = false };
            // PreviewKeyDown tunnels from the root down, so the window's own PreviewKeyDown
            // handler sees each key before this one does.
            tboxNameS.PreviewKeyDown += tboxNameS_PreviewKeyDown;
            tboxNameS.TextChanged += tboxNameS_TextChanged;
            tboxNameSCC = new ContentControl { Content = tboxNameS };
            tboxNameSCC.MouseUp += tboxNameSCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxName, tboxNameSCC));

            cboxNote = new CheckBox { Content = "Notes" };
            cboxNote.Checked += cboxNote_Checked;
            cboxNote.Unchecked += cboxNote_Unchecked;
            tboxNoteS = new TextBox { IsEnabled = false };
            tboxNoteS.PreviewKeyDown += tboxNoteS_PreviewKeyDown;
            tboxNoteS.TextChanged += tboxNoteS_TextChanged;
            tboxNoteSCC = new ContentControl { Content = tboxNoteS };
            tboxNoteSCC.MouseUp += tboxNoteSCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxNote, tboxNoteSCC));

            cboxAmount = new CheckBox { Content = "Amount" };
            cboxAmount.Checked += cboxAmount_Checked;
            cboxAmount.Unchecked += cboxAmount_Unchecked;
            tboxAmountS = new Microsoft.Windows.Controls.CalculatorUpDown { IsEnabled = false };
            tboxAmountS.PreviewKeyDown += tboxAmountS_PreviewKeyDown;
            tboxAmountS.ValueChanged += tboxAmountS_ValueChanged;
            tboxAmountSCC = new ContentControl { Content = tboxAmountS };
            tboxAmountSCC.MouseUp += tboxAmountSCC_MouseUp;
            cboxRel = new ComboBox { IsEnabled = false };
            cboxRel.SelectionChanged += cboxRel_SelectionChanged;
            cboxRelCC = new ContentControl { Content = cboxRel };
            cboxRelCC.MouseUp += cboxRelCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxAmount, tboxAmountSCC, cboxRelCC));

            cboxType = new CheckBox { Content = "Income/Expense" };
            cboxType.Checked += cboxType_Checked;
            cboxType.Unchecked += cboxType_Unchecked;
            cboxIncExp = new ComboBox { IsEnabled = false };
            cboxIncExp.SelectionChanged += cboxIncExp_SelectionChanged;
            cboxIncExpCC = new ContentControl { Content = cboxIncExp };
            cboxIncExpCC.MouseUp += cboxIncExpCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxType, cboxIncExpCC));

            cboxCategory = new CheckBox { Content = "Category" };
            cboxCategory.Checked += cboxCategory_Checked;
            cboxCategory.Unchecked += cboxCategory_Unchecked;
            cboxCat = new ComboBox { IsEnabled = false };
            cboxCat.SelectionChanged += cboxCat_SelectionChanged;
            cboxCatCC = new ContentControl { Content = cboxCat };
            cboxCatCC.MouseUp += cboxCatCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxCategory, cboxCatCC));

            cboxAccount1 = new CheckBox { Content = "Account" };
            cboxAccount1.Checked += cboxAccount1_Checked;
            cboxAccount1.Unchecked += cboxAccount1_Unchecked;
            cboxAccountS = new ComboBox { IsEnabled = false };
            cboxAccountS.SelectionChanged += cboxAccountS_SelectionChanged_1;
            cboxAccountSCC = new ContentControl { Content = cboxAccountS };
            cboxAccountSCC.MouseUp += cboxAccountSCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxAccount1, cboxAccountSCC));

            btnLoad = new Button { Content = "Load" };
            btnLoad.Click += btnLoad_Click;
            // The button's content is a TextBlock kept in a field, so its caption can be changed
            // through tblockOKBtn1.Text. The export, edit, delete and save buttons use the same
            // pattern.
            tblockOKBtn1 = new TextBlock { Text = "Search" };
            btnSearch = new Button { Content = tblockOKBtn1 };
            btnSearch.Click += btnSearch_Click;
            criteria.Children.Add(LayoutRow(btnLoad, btnSearch));

            // The six label-and-value pairs below each put a fixed caption before an empty
            // TextBlock. The value blocks stay blank until a count or total is written to them.
            tblockSelectedText = new TextBlock { Text = "Selected" };
            tblockSelected = new TextBlock();
            criteria.Children.Add(LayoutRow(tblockSelectedText, tblockSelected));
            tblockSelectedIncomeText = new TextBlock { Text = "Income" };
            tblockSelectedIncome = new TextBlock();
            criteria.Children.Add(LayoutRow(tblockSelectedIncomeText, tblockSelectedIncome));
            tblockSelectedExpenseText = new TextBlock { Text = "Expense" };
            tblockSelectedExpense = new TextBlock();
            criteria.Children.Add(LayoutRow(tblockSelectedExpenseText, tblockSelectedExpense));
            tblockTransFoundText = new TextBlock { Text = "Transactions found" };
            tblockTransFound = new TextBlock();
            criteria.Children.Add(LayoutRow(tblockTransFoundText, tblockTransFound));
            tblockIncFoundText = new TextBlock { Text = "Incomes" };
            tblockIncFound = new TextBlock();
            criteria.Children.Add(LayoutRow(tblockIncFoundText, tblockIncFound));
            tblockExpFoundText = new TextBlock { Text = "Expenses" };
            tblockExpFound = new TextBlock();
            criteria.Children.Add(LayoutRow(tblockExpFoundText, tblockExpFound));

            // This is the only criterion on this tab with no input beside it and no ContentControl
            // wrapper.
            cboxRemindS = new CheckBox { Content = "With reminder" };
            cboxRemindS.Checked += cboxRemindS_Checked;
            cboxRemindS.Unchecked += cboxRemindS_Unchecked;
            criteria.Children.Add(cboxRemindS);

            cboxTypeSR = new CheckBox { Content = "Type" };
            cboxTypeSR.Checked += cboxTypeSR_Checked_1;
            cboxTypeSR.Unchecked += cboxTypeSR_Unchecked_1;
            comboboxTypeSR = new ComboBox { IsEnabled = false };
            comboboxTypeSR.SelectionChanged += comboboxTypeSR_SelectionChanged;
            comboboxTypeSRCC = new ContentControl { Content = comboboxTypeSR };
            comboboxTypeSRCC.MouseUp += comboboxTypeSRCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxTypeSR, comboboxTypeSRCC));

            Place(tab, criteria, 0, 0);

            // The button row must be docked to the bottom and added first. A DockPanel gives its
            // last child all remaining space, so the list view, added after it, fills everything
            // above the buttons.
            DockPanel results = new DockPanel();
            tblockSetup1 = new TextBlock { Text = "Transactions" };
            tblockOKBtn2 = new TextBlock { Text = "Export..." };
            btnExport = new Button { Content = tblockOKBtn2 };
            btnExport.Click += btnExport_Click;
            tblockOKBtn3 = new TextBlock { Text = "Edit" };
            btnEdit = new Button { Content = tblockOKBtn3 };
            btnEdit.Click += btnEdit_Click;
            tblockOKBtn4 = new TextBlock { Text = "Delete" };
            btnDelete = new Button { Content = tblockOKBtn4 };
            btnDelete.Click += btnDelete_Click;
            StackPanel resultButtons = LayoutRow(tblockSetup1, btnExport, btnEdit, btnDelete);
            DockPanel.SetDock(resultButtons, Dock.Bottom);
            results.Children.Add(resultButtons);

            // FillTransToList adds the rows itself (Items.Add), so the list view has no ItemsSource.
            lstvTrans = new ListView();
            lstvTrans.SelectionChanged += lstvTrans_SelectionChanged;
            // A ContextMenu set on the list view opens for a right click anywhere in the list,
            // including empty space below the rows, whether or not a row is selected.
            ContextMenu transMenu = new ContextMenu();
            cmReminder = new MenuItem { Header = "Reminder" };
            cmReminder.Click += cmReminder_Click;
            transMenu.Items.Add(cmReminder);
            cmConvertToRec = new MenuItem { Header = "Convert to recurring" };
            cmConvertToRec.Click += cmConvertToRec_Click;
            transMenu.Items.Add(cmConvertToRec);
            cmDuplicateTrans = new MenuItem { Header = "Duplicate" };
            cmDuplicateTrans.Click += cmDuplicateTrans_Click;
            transMenu.Items.Add(cmDuplicateTrans);
            cmDuplicateTransToday = new MenuItem { Header = "Duplicate to today" };
            cmDuplicateTransToday.Click += cmDuplicateTransToday_Click;
            transMenu.Items.Add(cmDuplicateTransToday);
            cmDuplicateTransYesterday = new MenuItem { Header = "Duplicate to yesterday" };
            cmDuplicateTransYesterday.Click += cmDuplicateTransYesterday_Click;
            transMenu.Items.Add(cmDuplicateTransYesterday);
            cmExportTrans = new MenuItem { Header = "Export..." };
            cmExportTrans.Click += cmExportTrans_Click;
            transMenu.Items.Add(cmExportTrans);
            lstvTrans.ContextMenu = transMenu;
            results.Children.Add(lstvTrans);

            Place(tab, results, 0, 1);

            // The details pane stacks the save button, a heading and the details grid, top to
            // bottom.
            StackPanel details = new StackPanel();
            gridSaveButton = new Grid();
            tblockSaveTransBtn = new TextBlock { Text = "Save" };
            btnSaveTransaction = new Button { Content = tblockSaveTransBtn };
            btnSaveTransaction.Click += btnSaveTransaction_Click;
            gridSaveButton.Children.Add(btnSaveTransaction);
            details.Children.Add(gridSaveButton);
            tblockTransDet = new TextBlock { Text = "Transaction details" };
            details.Children.Add(tblockTransDet);

            // The grid has nine Auto rows and three columns: labels in column 0, inputs in column
            // 1 and the "..." edit buttons in column 2. Row 0 holds the expense/income choice and
            // spans all three columns.
            grdTransDetails = MakeGrid(9, 3);
            rdbExpense = new RadioButton { Content = "Expense" };
            rdbExpense.Checked += rdbExpense_Checked;
            rdbIncome = new RadioButton { Content = "Income" };
            rdbIncome.Checked += rdbIncome_Checked;
            // Both radio buttons share one StackPanel parent and have no GroupName. WPF therefore
            // groups them by parent, and checking one unchecks the other.
            StackPanel kindRow = LayoutRow(rdbExpense, rdbIncome);
            Grid.SetColumnSpan(kindRow, 3);
            Place(grdTransDetails, kindRow, 0, 0);

            // Place returns its argument with its own type, so each field can be assigned and
            // positioned in a single expression.
            tblockName = Place(grdTransDetails, new TextBlock { Text = "Name" }, 1, 0);
            // IsEditable lets the user type a name that is not in the list. LoadNameListInitial
            // supplies the items from transactions of the checked kind.
            tboxName = Place(grdTransDetails, new ComboBox { IsEditable = true }, 1, 1);
            tboxName.SelectionChanged += tboxName_SelectionChanged;
            tboxName.PreviewKeyDown += tboxName_PreviewKeyDown;

            tblockCat = Place(grdTransDetails, new TextBlock { Text = "Category" }, 2, 0);
            cmbCategory = Place(grdTransDetails, new ComboBox(), 2, 1);
            cmbCategory.SelectionChanged += cmbCategory_SelectionChanged;
            btnEditCat = Place(grdTransDetails, new Button { Content = "..." }, 2, 2);
            btnEditCat.Click += btnEditCat_Click;

            tblockSubcat = Place(grdTransDetails, new TextBlock { Text = "Subcategory" }, 3, 0);
            cmbSubcategory = Place(grdTransDetails, new ComboBox(), 3, 1);
            cmbSubcategory.SelectionChanged += cmbSubcategory_SelectionChanged;
            btnEditCat2 = Place(grdTransDetails, new Button { Content = "..." }, 3, 2);
            btnEditCat2.Click += btnEditCat2_Click;

            tblockDate = Place(grdTransDetails, new TextBlock { Text = "Date" }, 4, 0);
            dpDate = Place(grdTransDetails, new DatePicker(), 4, 1);
            dpDate.SelectedDateChanged += dpDate_SelectedDateChanged;

            tblockPrice = Place(grdTransDetails, new TextBlock { Text = "Price/Amount" }, 5, 0);
            tboxAmount = Place(grdTransDetails, new Microsoft.Windows.Controls.CalculatorUpDown(), 5, 1);
            tboxAmount.ValueChanged += tboxPrice_ValueChanged;
            tboxAmount.PreviewKeyDown += tboxAmount_PreviewKeyDown_1;

            tblockAcc = Place(grdTransDetails, new TextBlock { Text = "Account" }, 6, 0);
            cboxAccounts = Place(grdTransDetails, new ComboBox(), 6, 1);
            cboxAccounts.SelectionChanged += cboxAccounts_SelectionChanged;
            btnEditAcc = Place(grdTransDetails, new Button { Content = "..." }, 6, 2);
            btnEditAcc.Click += btnEditAcc_Click;

            tblockNotes = Place(grdTransDetails, new TextBlock { Text = "Notes" }, 7, 0);
            tboxNote = Place(grdTransDetails, new TextBox(), 7, 1);
            tboxNote.TextChanged += tboxNote_TextChanged;
            tboxNote.PreviewKeyDown += tboxNote_PreviewKeyDown;

            // The reminder box sits in the input column of the last row and has no label of its
            // own in column 0.
            cBoxRemind = Place(grdTransDetails, new CheckBox { Content = "Reminder" }, 8, 1);
            cBoxRemind.Checked += cBoxRemind_Checked;
            cBoxRemind.Unchecked += cBoxRemind_Unchecked;

            details.Children.Add(grdTransDetails);
            // Collapsed hides the pane without freeing its column, which keeps the star width
            // MakeGrid gave it.
            borderDetails = new Border { Child = details, Visibility = Visibility.Collapsed };
            Place(tab, borderDetails, 0, 2);

            return tab;
        }

        /// <summary>
        /// Mirrors BuildTransactionsTab for events: the same three-column split, wrapped disabled
        /// inputs and collapsed details pane. Subject, priority and where filters replace the
        /// amount, income/expense, account, reminder and type filters, and the details grid has six
        /// rows.
        /// </summary>
        private UIElement BuildEventsTab()
        {
            Grid tab = MakeGrid(1, 3);
            tab.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);

            StackPanel criteria = new StackPanel();
            tblockSetup2 = new TextBlock { Text = "Search criteria" };
            criteria.Children.Add(tblockSetup2);

            cboxDate1 = new CheckBox { Content = "Date" };
            cboxDate1.Checked += cboxDate1_Checked;
            cboxDate1.Unchecked += cboxDate1_Unchecked;
            cboxDType1 = new ComboBox { IsEnabled = false };
            cboxDType1.SelectionChanged += cboxDType1_SelectionChanged;
            cboxDType1CC = new ContentControl { Content = cboxDType1 };
            cboxDType1CC.MouseUp += cboxDType1CC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxDate1, cboxDType1CC));

            dpStart1 = new DatePicker { IsEnabled = false };
            dpStart1.SelectedDateChanged += dpStart1_SelectedDateChanged;
            dpStart1CC = new ContentControl { Content = dpStart1 };
            dpStart1CC.MouseUp += dpStart1CC_MouseUp;
            tblockAnd1 = new TextBlock { Text = "and" };
            dpEnd1 = new DatePicker { IsEnabled = false };
            dpEnd1.SelectedDateChanged += dpEnd1_SelectedDateChanged;
            dpEnd1CC = new ContentControl { Content = dpEnd1 };
            dpEnd1CC.MouseUp += dpEnd1CC_MouseUp;
            criteria.Children.Add(LayoutRow(dpStart1CC, tblockAnd1, dpEnd1CC));

            cboxName1 = new CheckBox { Content = "Subject" };
            cboxName1.Checked += cboxName1_Checked;
            cboxName1.Unchecked += cboxName1_Unchecked;
            tboxNameS1 = new TextBox { IsEnabled = false };
            tboxNameS1.PreviewKeyDown += tboxNameS1_PreviewKeyDown;
            tboxNameS1.TextChanged += tboxNameS1_TextChanged;
            tboxNameS1CC = new ContentControl { Content = tboxNameS1 };
            tboxNameS1CC.MouseUp += tboxNameS1CC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxName1, tboxNameS1CC));

            cboxNote1 = new CheckBox { Content = "Notes" };
            cboxNote1.Checked += cboxNote1_Checked;
            cboxNote1.Unchecked += cboxNote1_Unchecked;
            tboxNoteS1 = new TextBox { IsEnabled = false };
            tboxNoteS1.PreviewKeyDown += tboxNoteS1_PreviewKeyDown;
            tboxNoteS1.TextChanged += tboxNoteS1_TextChanged;
            tboxNoteS1CC = new ContentControl { Content = tboxNoteS1 };
            tboxNoteS1CC.MouseUp += tboxNoteS1CC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxNote1, tboxNoteS1CC));

            cboxCategory1 = new CheckBox { Content = "Category" };
            cboxCategory1.Checked += cboxCategory1_Checked;
            cboxCategory1.Unchecked += cboxCategory1_Unchecked;
            cboxCat1 = new ComboBox { IsEnabled = false };
            cboxCat1.SelectionChanged += cboxCat1_SelectionChanged;
            cboxCat1CC = new ContentControl { Content = cboxCat1 };
            cboxCat1CC.MouseUp += cboxCat1CC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxCategory1, cboxCat1CC));

            cboxPriority = new CheckBox { Content = "Priority" };
            cboxPriority.Checked += cboxPriority_Checked;
            cboxPriority.Unchecked += cboxPriority_Unchecked;
            cboxPriorityS = new ComboBox { IsEnabled = false };
            cboxPriorityS.SelectionChanged += cboxPriorityS_SelectionChanged;
            cboxPrioritySCC = new ContentControl { Content = cboxPriorityS };
            cboxPrioritySCC.MouseUp += cboxPrioritySCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxPriority, cboxPrioritySCC));

            cboxWhere = new CheckBox { Content = "Where" };
            cboxWhere.Checked += cboxWhere_Checked;
            cboxWhere.Unchecked += cboxWhere_Unchecked;
            tboxWhereS = new TextBox { IsEnabled = false };
            tboxWhereS.PreviewKeyDown += tboxWhereS_PreviewKeyDown;
            tboxWhereS.TextChanged += tboxWhereS_TextChanged;
            tboxWhereSCC = new ContentControl { Content = tboxWhereS };
            tboxWhereSCC.MouseUp += tboxWhereSCC_MouseUp;
            criteria.Children.Add(LayoutRow(cboxWhere, tboxWhereSCC));

            btnLoad1 = new Button();
            tblockOKBtn5 = new TextBlock { Text = "Search" };
            btnSearch1 = new Button { Content = tblockOKBtn5 };
            btnSearch1.Click += btnSearch1_Click;
            criteria.Children.Add(LayoutRow(btnLoad1, btnSearch1));

            // Only a count of events is shown. Unlike the transactions tab, there are no income or
            // expense totals.
            tblockTransFoundText1 = new TextBlock { Text = "Events found" };
            tblockTransFound1 = new TextBlock();
            criteria.Children.Add(LayoutRow(tblockTransFoundText1, tblockTransFound1));

            Place(tab, criteria, 0, 0);

            DockPanel results = new DockPanel();
            tblockSetup3 = new TextBlock { Text = "Events" };
            tblockOKBtn6 = new TextBlock { Text = "Export..." };
            btnExport1 = new Button { Content = tblockOKBtn6 };
            btnExport1.Click += btnExport1_Click;
            tblockOKBtn7 = new TextBlock { Text = "Edit" };
            btnEdit1 = new Button { Content = tblockOKBtn7 };
            btnEdit1.Click += btnEdit1_Click;
            tblockOKBtn8 = new TextBlock { Text = "Delete" };
            btnDelete1 = new Button { Content = tblockOKBtn8 };
            btnDelete1.Click += btnDelete1_Click;
            StackPanel resultButtons = LayoutRow(tblockSetup3, btnExport1, btnEdit1, btnDelete1);
            DockPanel.SetDock(resultButtons, Dock.Bottom);
            results.Children.Add(resultButtons);

            // FillEventToList adds the rows itself, as for the transaction list.
            lstvEvent = new ListView();
            lstvEvent.SelectionChanged += lstvEvent_SelectionChanged;
            ContextMenu eventMenu = new ContextMenu();
            cmDuplicateEvent = new MenuItem { Header = "Duplicate" };
            cmDuplicateEvent.Click += cmDuplicateEvent_Click;
            eventMenu.Items.Add(cmDuplicateEvent);
            cmDuplicateEventToday = new MenuItem { Header = "Duplicate to today" };
            cmDuplicateEventToday.Click += cmDuplicateEventToday_Click;
            eventMenu.Items.Add(cmDuplicateEventToday);
            cmDuplicateEventYesterday = new MenuItem { Header = "Duplicate to yesterday" };
            cmDuplicateEventYesterday.Click += cmDuplicateEventYesterday_Click;
            eventMenu.Items.Add(cmDuplicateEventYesterday);
            lstvEvent.ContextMenu = eventMenu;
            results.Children.Add(lstvEvent);

            Place(tab, results, 0, 1);

            StackPanel details = new StackPanel();
            gridSaveButton1 = new Grid();
            tblockSaveTransBtn1 = new TextBlock { Text = "Save" };
            btnSaveEvent = new Button { Content = tblockSaveTransBtn1 };
            btnSaveEvent.Click += btnSaveEvent_Click;
            gridSaveButton1.Children.Add(btnSaveEvent);
            details.Children.Add(gridSaveButton1);
            tblockTransDet1 = new TextBlock { Text = "Event details" };
            details.Children.Add(tblockTransDet1);

            // The grid has six Auto rows and no kind row, so the subject starts at row 0.
            grdEventDetails = MakeGrid(6, 3);

            tblockSubject = Place(grdEventDetails, new TextBlock { Text = "Subject" }, 0, 0);
            tboxSubject = Place(grdEventDetails, new ComboBox { IsEditable = true }, 0, 1);
            tboxSubject.SelectionChanged += tboxSubject_SelectionChanged;

            tblockCat2 = Place(grdEventDetails, new TextBlock { Text = "Category" }, 1, 0);
            cmbCategory1 = Place(grdEventDetails, new ComboBox(), 1, 1);
            cmbCategory1.SelectionChanged += cmbCategory2_SelectionChanged;
            btnEditCat1 = Place(grdEventDetails, new Button { Content = "..." }, 1, 2);
            btnEditCat1.Click += btnEditCat1_Click;

            tblockSubcat2 = Place(grdEventDetails, new TextBlock { Text = "Where" }, 2, 0);
            // Where is an editable combo box, so a place not among its items can still be typed.
            cmbWhere = Place(grdEventDetails, new ComboBox { IsEditable = true }, 2, 1);
            cmbWhere.SelectionChanged += cmbWhere_SelectionChanged;

            tblockDateTime = Place(grdEventDetails, new TextBlock { Text = "Date/time" }, 3, 0);
            dpDateTime = Place(grdEventDetails, new Microsoft.Windows.Controls.DateTimePicker(), 3, 1);

            tblockPriority = Place(grdEventDetails, new TextBlock { Text = "Priority" }, 4, 0);
            cboxPriority1 = Place(grdEventDetails, new ComboBox(), 4, 1);
            cboxPriority1.SelectionChanged += cboxPriority1_SelectionChanged;

            tblockNotes1 = Place(grdEventDetails, new TextBlock { Text = "Notes" }, 5, 0);
            tboxNote1 = Place(grdEventDetails, new TextBox(), 5, 1);
            tboxNote1.TextChanged += tboxNote2_TextChanged;

            details.Children.Add(grdEventDetails);
            borderDetails1 = new Border { Child = details, Visibility = Visibility.Collapsed };
            Place(tab, borderDetails1, 0, 2);

            return tab;
        }

        /// <summary>
        /// Every row starts with an Auto height, so a caller that needs a row to fill the space,
        /// such as the tab grids, overwrites that row's Height afterwards. Columns keep the default
        /// star width and share the space equally; with three columns, each gets a third.
        /// </summary>
        private static Grid MakeGrid(int rows, int columns)
        {
            Grid grid = new Grid();
            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            return grid;
        }

        /// <summary>
        /// Sets the row and column as attached properties, then adds the element. The indexes
        /// should lie within the definitions MakeGrid created, because Grid clamps a larger index
        /// to its last row or column; a miscount stacks elements in one cell rather than failing.
        /// </summary>
        private static T Place<T>(Grid grid, T element, int row, int column) where T : UIElement
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
            return element;
        }

        /// <summary>
        /// Children are placed left to right in argument order in a horizontal StackPanel, and each
        /// one gets only its desired width. An element can have only one parent, so passing one
        /// that is already placed elsewhere makes Children.Add throw.
        /// </summary>
        private static StackPanel LayoutRow(params UIElement[] children)
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (UIElement child in children)
                panel.Children.Add(child);
            return panel;
        }
    }
}
