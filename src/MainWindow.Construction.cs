/*
 * Builds the main window's startup state: default window geometry, shared static flags, document
 * file names, the in-memory data collections and the system tray icon with its localized context
 * menu. The constructor runs in a fixed order: it sets up the version and tray icon, shows the
 * calendar view and hides the statistics and reports views, resolves portable mode, turns the bare
 * settings file names into full paths, loads the saved layout and finally sets the statistics and
 * report date ranges. The remaining methods are callbacks that child controls and windows call
 * back into, to refresh monthly totals, record undo snapshots or apply a newly loaded language.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Win32;
using Microsoft.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Documents;


using System.Windows.Xps; 

namespace obbevan
{
    public partial class MainWindow : Window
    {



        // Program startup default window settings
        //////////////////////////////////////////
        private double thisHeightSave = 600.0;
        /// <summary>
        /// Restored window geometry starts at 1200 by 600 pixels, placed 50 pixels from the
        /// screen's top-left corner, until a saved layout replaces it.
        /// </summary>
        private double thisWidthSave = 1200.0;
        private double thisTopSave = 50.0;
        private double thisLeftSave = 50.0;
        private WindowState thisWindowStateSave = WindowState.Normal;

        public bool runOnly1Instance = false;

        //"Needed update or not" flag
        public static bool needUpdate = false;

        //"True" if we are in a save/open operation, independent of user cancelation
        private bool fromProgram = false;

        /// <summary>
        /// Static initializer, so this captures the clock once, when the MainWindow type is first
        /// used, not each time a window is built.
        /// </summary>
        public static DateTime GeneratedCalendarMonth = DateTime.Now;

        /// <summary>
        /// Both the calendar account and the statistics/report accounts start as "*", the same
        /// marker for all three selectors.
        /// </summary>
        public static string GeneratedCalendarAccount = "*";

        public static string AccountStat = "*";
        public static string AccountRep = "*";

        public static bool activatedOK = false;
        public static bool activatedOK0 = false;

        /// <summary>
        /// Static chart toggle states shared across windows; only the columns toggle starts on, and
        /// the type selector starts at index 0.
        /// </summary>
        public static bool tbtnLinesS = false;
        public static bool tbtnColumnsS = true;
        public static int cboxTypeS = 0;
        public static bool tbtnTrendsS = false;
        public static bool tbtnTotalS = false;

        // Is the ALT key pressed already?
        private bool AltDown = false;

        // Calendar Zoom level
        private int calendarZoom = 0;

        // If needed to notify the user about "Daily interval"
        private bool needNotifyDailyInterval = true;

        private bool IsStartWinLoop = true;

        private int needBackup = 0;

        private bool saveload = false;

        //document printing/exporting visibility
        public static bool cboxAccountDescription = true;
        public static bool cboxAccountInitialBalance = true;
        public static bool cboxAccountNotes = true;
        public static bool cboxCategoriesName = true;
        public static bool cboxLimitAmount = true;
        public static bool cboxTransDescription = true;
        public static bool cboxTransAmount = true;
        public static bool cboxTransNotes = true;
        public static bool cboxEventSubject = true;
        public static bool cboxEventWhere = true;
        public static bool cboxEventNotes = true;

        // Variables to pass documents information to Options Window
        public static String DocumentString01 = "";
        public static String DocumentString02 = "";
        public static String DocumentString03 = "";
        public static String DocumentString04 = "";
        public static String DocumentString05 = "";
        public static String DocumentString06 = "";
        public static String DocumentString07 = "";
        public static String DocumentString08 = "";
        public static String DocumentString09 = "";
        public static String DocumentString10 = "";

        /// <summary>
        /// Integer and decimal slots mirror the ten string slots above; all are static so the
        /// options window reads and writes them without holding a MainWindow reference.
        /// </summary>
        public static int DocumentInt01 = 0;
        public static int DocumentInt02 = 0;
        public static int DocumentInt03 = 0;
        public static int DocumentInt04 = 0;
        public static int DocumentInt05 = 0;
        public static int DocumentInt06 = 0;
        public static int DocumentInt07 = 0;
        public static int DocumentInt08 = 0;
        public static int DocumentInt09 = 0;
        public static int DocumentInt10 = 0;

        public static decimal DocumentDecimal01 = 0;
        public static decimal DocumentDecimal02 = 0;
        public static decimal DocumentDecimal03 = 0;
        public static decimal DocumentDecimal04 = 0;
        public static decimal DocumentDecimal05 = 0;
        public static decimal DocumentDecimal06 = 0;
        public static decimal DocumentDecimal07 = 0;
        public static decimal DocumentDecimal08 = 0;
        public static decimal DocumentDecimal09 = 0;
        public static decimal DocumentDecimal10 = 0;

        public static bool ShowTransactionsInCalendar = true;
        public static bool ShowEventsInCalendar = true;

        public static bool AskPWfromSystemTray = false;

        /// <summary>
        /// MintoSystemTray is read once by NotifyIconSetup to set the check mark of the
        /// minimize-to-tray menu item, so changing it later does not update that mark by itself.
        /// </summary>
        public static bool MintoSystemTray = false;
        public static bool StartSystemTray = false;
        public static bool ClosingSystemTray = false;

        public static bool AutocompleteInput = false;

        //First generate report after importing a transaction file, flag
        private bool mayGenerateReport = false;

        //System tray context menu
        private System.Windows.Forms.ContextMenu NotifyIcon_ContextMenu;
        /// <summary>
        /// Seven tray menu items; their on-screen order comes from the Index values assigned in
        /// NotifyIconSetup, not from the field numbers.
        /// </summary>
        private System.Windows.Forms.MenuItem NotifyIcon_MenuItem0;
        private System.Windows.Forms.MenuItem NotifyIcon_MenuItem1;
        private System.Windows.Forms.MenuItem NotifyIcon_MenuItem2;
        private System.Windows.Forms.MenuItem NotifyIcon_MenuItem3;
        private System.Windows.Forms.MenuItem NotifyIcon_MenuItem4;
        private System.Windows.Forms.MenuItem NotifyIcon_MenuItem5;
        private System.Windows.Forms.MenuItem NotifyIcon_MenuItem6;

        ////This is the destination file, where the file data are being save/load
        //// Only use i/o if it's non-empty
        private string documentFileName = "";

        //Backup for actual documentFileName
        private string documentFileNameSave = "";

        //Name for layout file
        private string layoutFileName = "Layout.dat";

        //Name for sample file
        private string sampleFileName = "Sample.ymg";

        //Name for the "first run" control file
        private string firstRunFile = "F.dat";

        //Name for the file with actual start screen settings
        private string startSetupFileName = "Start.dat";

        //Name for the file with "Last Search Configuration"
        private string lastSearchConfigFileName = "Lsearch.dat";

        //Name for the file with window sizes
        private string winSizesFileName = "WinS.dat";

        /// <summary>
        /// These file names are bare until setFileNames prefixes them with the settings or
        /// documents folder, so code running before that call sees only the short name.
        /// </summary>
        private string recentDocumentsFileName = "Recent.dat";

        //extension for "documentFileName"
        private string documentExtension = "ymg";

        //extension for the backup file
        private string backupExtension = "b00";

        //extension for the last loaded backup file, backup deletion
        private string lastLoadedBackupExtension = "ymglast";

        //extension for "anonymous" documents
        private string anonymousExtension = "ymga";

        //Base date for layout types
        private DateTime BaseDateforLayout = new DateTime(2012, 1, 1);

        //Data collections of the running program
        private ObservableCollection<Transact> Transactions_A = new ObservableCollection<Transact>();

        /// <summary>
        /// Each collection starts empty at construction; loading a document fills them, and as
        /// ObservableCollection instances they raise change notifications to any bound controls.
        /// </summary>
        private ObservableCollection<TransCat> TransCategories_A =
            new ObservableCollection<TransCat>();

        private ObservableCollection<Recurrence> Recurrences_A = new ObservableCollection<Recurrence>();

        private ObservableCollection<Account> Accounts_A = new ObservableCollection<Account>();

        private ObservableCollection<Limit> Limits_A = new ObservableCollection<Limit>();

        private ObservableCollection<Event> Events_A = new ObservableCollection<Event>();

        private ObservableCollection<String> EventCategories_A = new ObservableCollection<String>();

        //Used in Statistics2
        private List<int> cBoxTypeSelectedTypes = new List<int>();

        //Use to show and hide scrolls in stat graph
        private int cboxTypeSelectedIndexTrend = -1;

        /// <summary>
        /// -1 matches the ComboBox convention for no selection, used here as the starting value
        /// before any type is chosen.
        /// </summary>
        private int cboxTypeSelectedIndexTotal = -1;

        /// <summary>
        /// Stay empty until the matching document, layout or last-search file has been read.
        /// </summary>
        private string SavedFileProgramVersionNumber = "";

        private string SavedLayoutFileProgramVersionNumber = "";

        private string SavedLastSearchConfigFileVersionNumber = "";

        private string regTextInWindowTitle = "";

        private string programNameInWindowTitle = "YourMoneyGuard";

        /// <summary>
        /// Captured once at construction from the current thread's culture; a later culture change
        /// does not refresh this field.
        /// </summary>
        private System.Globalization.DateTimeFormatInfo cultInfo =
            System.Globalization.DateTimeFormatInfo.CurrentInfo;

        /// <summary>
        /// Created with the window but stays hidden until something sets Visible to true;
        /// double-clicking it hides it again after restoring the window.
        /// </summary>
        private System.Windows.Forms.NotifyIcon ni = new System.Windows.Forms.NotifyIcon();
        #region "initializations"
        public MainWindow()
        {
            // InitializeComponent must run first, because every named element touched below, such
            // as gridCalendarSetup and pfReports, is created by it.
            InitializeComponent();

            // NotifyIconSetup reads MainWindow.Lang and MintoSystemTray at this point, so the tray
            // menu text and check mark reflect whatever those statics hold during construction.
            VersionSetup();

            //NotifyIcon (system tray) setup
            NotifyIconSetup();

            //Initial visibilities
            gridCalendarSetup.Visibility = Visibility.Visible;
            // The calendar view with its monthly statistics and charts is the one shown at
            // startup; the upgrade menu entry is collapsed.
            gridMonthlyStatistic.Visibility = Visibility.Visible;
            borderChart.Visibility = Visibility.Visible;
            gridChart.Visibility = Visibility.Visible;
            gridMonthlyCharts.Visibility = Visibility.Visible;
            mmUpgrade.Visibility = Visibility.Collapsed;

            // The statistics and reports setup panels start collapsed, matching the calendar being
            // the active view.
            gridStatisticsSetup.Visibility = Visibility.Collapsed;
            gridReportsSetup.Visibility = Visibility.Collapsed;

            pfCalendar.Visibility = Visibility.Visible;
            borderCalendarTitle.Visibility = Visibility.Visible;

            pfStatistics.Visibility = Visibility.Collapsed;
            pfReports.Visibility = Visibility.Collapsed;
            // The inner report grid is collapsed separately from its parent control, so showing
            // pfReports later does not by itself show gridRep.
            pfReports.gridRep.Visibility = Visibility.Collapsed;

            //To better portability if something is wrong with the "Settings" folder
            portableModeCheck();

            //sets folder names
            setFileNames();

            //Load the layout, if it's needed
            LoadActualProgramLayout();

            //Setting the "base month" for statistics2
            pfStatistics.baseDate = new DateTime(BaseDateforLayout.Year, BaseDateforLayout.Month, 1);
            // With BaseDateforLayout at 2012-01-01, the start is 2012-01-01 and the end is
            // 2012-01-01 plus one month (2012-02-01) minus one day, giving 2012-01-31; reports get
            // the same whole-month range.
            pfStatistics.endDate = new DateTime(BaseDateforLayout.Year, BaseDateforLayout.Month, 1).AddMonths(1)
                .AddDays(-1);
            pfReports.beginDate = new DateTime(BaseDateforLayout.Year, BaseDateforLayout.Month, 1);
            pfReports.endDate = new DateTime(BaseDateforLayout.Year, BaseDateforLayout.Month, 1).AddMonths(1)
                .AddDays(-1);
        }

        //NotifyIcon (system tray) setup
        public void NotifyIconSetup()
        {
            // English defaults are used for each menu label whenever the language dictionary has
            // no entry for the key.
            string tSys = "Minimize to System tray", tAdd = "Add new transaction", tEvent = "Add new event",
                tCalc = "Calculator", tAbout = "About...", tExit = "Exit";
            string lSys = "";
            string lAdd = "";
            string lEvent = "";
            string lCalc = "";
            string lAbout = "";
            string lExit = "";

            // TryGetValue writes the out variable even on failure, so the label is only replaced
            // inside the if, keeping the default when the key is missing.
            if (MainWindow.Lang.TryGetValue("2021", out lSys))
            {
                tSys = lSys;
            }

            if (MainWindow.Lang.TryGetValue("2308", out lAdd))
            {
                tAdd = lAdd;
            }

            if (MainWindow.Lang.TryGetValue("2327", out lEvent))
            {
                tEvent = lEvent;
            }

            if (MainWindow.Lang.TryGetValue("2100", out lCalc))
            {
                tCalc = lCalc;
            }

            if (MainWindow.Lang.TryGetValue("0294", out lAbout))
            {
                tAbout = lAbout;
            }

            if (MainWindow.Lang.TryGetValue("0208", out lExit))
            {
                tExit = lExit;
            }

            // All items are created and added to the context menu before their Index and Text are
            // set; setting Index then moves an item to that position in the menu.
            this.NotifyIcon_ContextMenu = new System.Windows.Forms.ContextMenu();
            this.NotifyIcon_MenuItem0 = new System.Windows.Forms.MenuItem();
            this.NotifyIcon_MenuItem1 = new System.Windows.Forms.MenuItem();
            this.NotifyIcon_MenuItem2 = new System.Windows.Forms.MenuItem();
            this.NotifyIcon_MenuItem3 = new System.Windows.Forms.MenuItem();
            this.NotifyIcon_MenuItem4 = new System.Windows.Forms.MenuItem();
            this.NotifyIcon_MenuItem5 = new System.Windows.Forms.MenuItem();
            this.NotifyIcon_MenuItem6 = new System.Windows.Forms.MenuItem();

            // Initialize NotifyIcon_ContextMenu
            this.NotifyIcon_ContextMenu.MenuItems.AddRange(
                new System.Windows.Forms.MenuItem[]
                {
                    this.NotifyIcon_MenuItem0, this.NotifyIcon_MenuItem1, this.NotifyIcon_MenuItem2,
                    this.NotifyIcon_MenuItem3, this.NotifyIcon_MenuItem4, this.NotifyIcon_MenuItem5,
                    this.NotifyIcon_MenuItem6
                });

            // Initialize NotifyIcon_MenuItem0
            this.NotifyIcon_MenuItem0.Index = 0;
            // The first entry carries the program name and runs NotifyIcon_MenuItem5_Click, while
            // the Exit entry below runs NotifyIcon_MenuItem0_Click; handlers are paired by these
            // delegates, not by matching item numbers.
            this.NotifyIcon_MenuItem0.Text = "YourMoneyGuard";
            this.NotifyIcon_MenuItem0.Click +=
                new System.EventHandler(this.NotifyIcon_MenuItem5_Click);

            // Given Index 1, the checkable minimize-to-tray entry appears second, right under the
            // program name, although it is item 3.
            this.NotifyIcon_MenuItem3.Checked = MainWindow.MintoSystemTray;
            this.NotifyIcon_MenuItem3.Index = 1;
            this.NotifyIcon_MenuItem3.Text = tSys;
            this.NotifyIcon_MenuItem3.Click += new System.EventHandler(this.NotifyIcon_MenuItem3_Click);

            // Resulting menu order: program name, minimize to tray, add transaction, add event,
            // calculator, about, exit.
            this.NotifyIcon_MenuItem1.Index = 2;
            this.NotifyIcon_MenuItem1.Text = tAdd;
            this.NotifyIcon_MenuItem1.Click += new System.EventHandler(this.NotifyIcon_MenuItem1_Click);

            this.NotifyIcon_MenuItem2.Index = 3;
            this.NotifyIcon_MenuItem2.Text = tEvent;
            this.NotifyIcon_MenuItem2.Click += new System.EventHandler(this.NotifyIcon_MenuItem2_Click);

            this.NotifyIcon_MenuItem6.Index = 4;
            this.NotifyIcon_MenuItem6.Text = tCalc;
            this.NotifyIcon_MenuItem6.Click += new System.EventHandler(this.NotifyIcon_MenuItem6_Click);

            this.NotifyIcon_MenuItem4.Index = 5;
            this.NotifyIcon_MenuItem4.Text = tAbout;
            this.NotifyIcon_MenuItem4.Click += new System.EventHandler(this.NotifyIcon_MenuItem4_Click);

            this.NotifyIcon_MenuItem5.Index = 6;
            this.NotifyIcon_MenuItem5.Text = tExit;
            this.NotifyIcon_MenuItem5.Click +=
                new System.EventHandler(this.NotifyIcon_MenuItem0_Click);


            // The context menu is attached before the icon is loaded, so the menu exists even if
            // loading the icon fails below.
            ni.ContextMenu = NotifyIcon_ContextMenu;

            //Bad or none icon
            try
            {
                // The icon is loaded by a relative path, resolved against the process's current
                // working directory, and any exception from a missing or bad file is caught.
                ni.Icon = new System.Drawing.Icon("ymg.ico");
            }
            catch
            {
                // On failure the user gets a localized warning and the tray icon is left without
                // an image; startup continues.
                string warningText = "Unable access to the Logo file.";
                string warningTitle = "Warning";
                string lWarningText = "";
                string lWarningTitle = "";

                if (MainWindow.Lang.TryGetValue("0508", out lWarningText))
                {
                    warningText = lWarningText;
                }

                if (MainWindow.Lang.TryGetValue("9800", out lWarningTitle))
                {
                    warningTitle = lWarningTitle;
                }

                // Shown from the constructor, this message box appears before the main window
                // itself is visible.
                System.Windows.MessageBox.Show(warningText, warningTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            //Event for double clic in "NotifyIcon"
            ni.DoubleClick +=
                delegate(object sender, EventArgs args)
                {
                    //Open to show only if no password or password incorrect or unable "AskPWfromSystemTray"
                    if (docPW != "" && AskPWfromSystemTray == true)
                    {
                        // The tray icon is hidden while the password dialog is open so it cannot
                        // be double-clicked again during the prompt.
                        ni.Visible = false;
                        // IsPasswordOK is set true before the dialog opens, so the window is
                        // restored afterwards unless something during the dialog sets it back to
                        // false.
                        IsPasswordOK = true;

                        var PasswordCWindow = new PasswordC();
                        PasswordCWindow.tboxDoc.Text = RemovePath(documentFileName);

                        PasswordCWindow.Owner = this;
                        PasswordCWindow.Activate();

                        // ShowDialog blocks this handler until the password dialog closes, so the
                        // check below always sees the dialog's result.
                        PasswordCWindow.ShowDialog();
                        PasswordCWindow.Activate();
                        ni.Visible = true;
                    }

                    // && binds tighter than ||, so the window is restored when there is no
                    // password, when a password exists and IsPasswordOK is true, or when asking
                    // for the password from the tray is turned off.
                    if ((docPW == "") || (docPW != "" && IsPasswordOK == true || AskPWfromSystemTray == false))
                    {
                        // Show is followed by setting WindowState to Normal, so a window that was
                        // minimized before going to the tray comes back at its normal size.
                        this.Show();
                        this.WindowState = WindowState.Normal;
                        ni.Visible = false;
                    }
                };

            //Event for single clic in "NotifyIcon", not in use
            ni.Click +=
                delegate(object sender, EventArgs args)
                {
                };
        }



        /// <summary>
        /// Called by the calendar control after it recomputes a month; the sender argument is not
        /// used, and the figures are read from pfCalendar directly.
        /// </summary>
        public void MonthlyStatisticsUpdate(CalendarUC sender)
        {
            // Each monthly figure (initial balance, income, expense, balance, ending balance) is
            // formatted through CurrencyToString before display.
            tblockMonthlyIBalance.Text = CurrencyToString(pfCalendar.monthlyIBalance);
            tblockMonthlyIncome.Text = CurrencyToString(pfCalendar.monthlyIncome);
            tblockMonthlyExpense.Text = CurrencyToString(pfCalendar.monthlyExpense);
            tblockMonthlyBalance.Text = CurrencyToString(pfCalendar.monthlyBalance);
            tblockMonthlyEBalance.Text = CurrencyToString(pfCalendar.monthlyEBalance);

            // The running-balance chart is rebuilt after the five text fields, from the same
            // calendar month.
            CreateMonthlyRunBalChart();
        }



        //Called by Statistics2, for saving all data in temp
        public void ToSaveAllDataToTempFromLim(Statistics2 sender)
        {
            SaveAllDataToTemp();
        }



        //Called by Statistics2, for filling undo information
        public void ToUndoUpdateFromMLim(Statistics2 sender)
        {
            // Marks that statistics need regenerating by showing and enabling the generate button;
            // unlike the calendar callbacks, the report generate button is left as it is here.
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            // ChangeType is assigned before SaveAllDataToUndo is called, so the snapshot is taken
            // with this label already set.
            ChangeType = "Edit monthly limits";
            SaveAllDataToUndo();
        }



        //Called by Calendar, for filling undo information
        public void ToUndoUpdate3(CalendarUC sender)
        {
            // Any transaction change from the calendar makes both statistics and reports stale, so
            // both generate buttons are shown and enabled.
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;

            ChangeType = "Edit transactions";
            SaveAllDataToUndo();
        }



        //Called by QTrans, for filling undo information
        public void ToUndoUpdateQTrans(QTransC sender)
        {
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;

            ChangeType = "Edit transactions";
            SaveAllDataToUndo();
        }



        //Called by QEvents, for filling undo information
        public void ToUndoUpdateQEvents(QEventC sender)
        {
            // Event edits use the same "Edit transactions" label and enable the same buttons as
            // the transaction callbacks.
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;

            ChangeType = "Edit transactions";
            SaveAllDataToUndo();
        }



        //Called by Options, for language files load
        public void ToLanguageFileLoad(OptionsWindowC sender)
        {
            // All three generate buttons are enabled because a language change affects text in the
            // reports, statistics and calendar.
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
            // The calendar is regenerated by calling its click handler directly with null event
            // arguments, and this happens before the new language elements are loaded below.
            btnGenerateCal_Click(this, null);

            // Language elements are loaded first and then applied to the window text; swapping
            // these two would apply text from the previous language data.
            LoadLanguageElements();
            SetLanguageText();
        }



        //Called by Calendar, for data control
        public void ToDataToTemp2(CalendarUC sender)
        {
            SaveAllDataToTemp();
        }



        /// <summary>
        /// Turns each bare file name into a full path, choosing the folder according to portable
        /// mode.
        /// </summary>
        private void setFileNames()
        {
            // In installed mode, settings files go under the user's application data folder in
            // programFolderName\Settings, while the sample document goes under the user's
            // documents folder.
            if (isPortableMode == false)
            {
                // Paths are joined with literal backslashes, so the result is a Windows-style
                // path, for example AppData\Roaming\<programFolderName>\Settings\Layout.dat for
                // the layout file.
                actFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName
                              + "\\Settings" + "\\"
                              + actFileName;
                sampleFileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName
                                 + "\\"
                                 + sampleFileName;
                layoutFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName
                                 + "\\Settings" + "\\"
                                 + layoutFileName;
                firstRunFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName
                               + "\\Settings" + "\\"
                               + firstRunFile;
                lastSearchConfigFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName
                               + "\\Settings" + "\\"
                               + lastSearchConfigFileName;
                winSizesFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName
                               + "\\Settings" + "\\"
                               + winSizesFileName;

                // The recent-documents list sits in the same Settings folder as the other
                // configuration files.
                recentDocumentsFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" +
                                          programFolderName
                                          + "\\Settings" + "\\"
                                          + recentDocumentsFileName;
            }
            else
            {
                // In portable mode, every settings file sits in a Settings folder beside the
                // executing assembly, taken from the assembly's location with the file name
                // removed.
                actFileName = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Settings" + "\\" + actFileName;
                // The sample document is placed directly in the program folder, not in Settings.
                sampleFileName = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\" + sampleFileName;
                layoutFileName = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Settings" + "\\" + layoutFileName;
                startSetupFileName = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Settings" + "\\" + startSetupFileName;
                firstRunFile = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Settings" + "\\" + firstRunFile;
                lastSearchConfigFileName = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Settings" + "\\" +
                                           lastSearchConfigFileName;
                winSizesFileName = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Settings" + "\\" + winSizesFileName;

                recentDocumentsFileName = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Settings" + "\\" +
                                          recentDocumentsFileName;
            }
        }

        #endregion
    }
}
