/*
 * Holds the program's shared state and its record types. The MainWindow part declares only public
 * static fields, so every window reads and writes the same collections, preference values, window
 * sizes and change flags, and nothing here controls the order of access. Each data class below is
 * a plain holder: its constructor copies each argument into an auto-property, and the longer
 * overloads first chain to the shorter constructor and then add attachment and link lists. AllData
 * bundles the main collections with a change type for the undo, redo and temp lists, and the
 * generic row classes carry chart, report and calculator lines whose column types the caller
 * chooses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
//2.6 R2 
namespace obbevan
{
    #region | Main Window Class |

    public partial class MainWindow
    {

        //GLOBAL VARIABLES
        //for about window
        public static string ProgramVersionNumber = "2.0.0";
        /// <summary>
        /// Kept as text beside the numeric version string, so it can hold a suffix that a dotted
        /// number can't.
        /// </summary>
        public static string ProgramVersionCode = "2.6 R2";

        /// <summary>
        /// These addresses are static but not readonly, so any code can reassign them at run time,
        /// and every later reader sees the new value.
        /// </summary>
        public static string programLink = "http://www.budgetplanner.example";
        public static string programPurchaseLink = "http://www.budgetplanner.example/purchase.html";
        public static string programSupportLink = "http://www.budgetplanner.example/contacts.html";
        public static string programTT = "http://www.budgetplanner.example/tipsandtricks.html";
        public static string programTranslation = "http://www.budgetplanner.example/translation.html";
        public static string programDownload = "http://www.budgetplanner.example/download.html";
        public static string programReleaseNotes = "http://www.budgetplanner.example/history.html";
        /// <summary>
        /// A bare file name with no folder part; a path is only formed where a caller combines it
        /// with a directory.
        /// </summary>
        public static string actFileName = "Activation.dat";

        //false=installer  true=portable
        public static bool isPortableMode = false;

        //false=regular true=pro
        public static bool isProVersion = true;

        /// <summary>
        /// Folder name kept apart from the display strings, so it can stay the same even if other
        /// program text changes.
        /// </summary>
        public static string programFolderName = "YourMoneyGuard";

        /// <summary>
        /// Starts at 1 and is static, so one value is shared by every window for the whole process.
        /// </summary>
        public static int run = 1;

        //for mtran window
        public static ObservableCollection<Transact> Transactions = new ObservableCollection<Transact> { };
        //for mtran window
        public static ObservableCollection<TransactT> TransactionsT = new ObservableCollection<TransactT> { };

        //for windows - transactions / accounts / limits
        public static ObservableCollection<TransCat> TransCategories = new ObservableCollection<TransCat> { };

        //for mrec window
        public static ObservableCollection<Recurrence> Recurrences = new ObservableCollection<Recurrence> { };

        //for currencies window
        public static ObservableCollection<Currency> Currencies = new ObservableCollection<Currency> { };

        //for exchange rates window
        public static ObservableCollection<ExchangeRate> ERates = new ObservableCollection<ExchangeRate> { };

        //for accounts window
        public static ObservableCollection<Account> Accounts = new ObservableCollection<Account> { };

        //for limit window
        public static ObservableCollection<Limit> Limits = new ObservableCollection<Limit> { };

        //for mevents window
        public static ObservableCollection<Event> Events = new ObservableCollection<Event> { };

        //for mevents window
        public static ObservableCollection<string> EventCategories = new ObservableCollection<string> { };

        //to support Undo and Redo operation
        public static ObservableCollection<decimal> MonthlyRunBals = new ObservableCollection<decimal> { };

        /// <summary>
        /// Payee list with its own change flag on the next line; the flag follows the same pattern
        /// as the Is...Change flags further down.
        /// </summary>
        public static ObservableCollection<Payee> Payees = new ObservableCollection<Payee> { };
        /// <summary>
        /// Starts false, like the other change flags, so a freshly started program has nothing
        /// marked as edited.
        /// </summary>
        public static bool IsPayChange = false;

        // Working copies of the attachment and link lists edited by Attachments and LinkEdit/LinkNew
        // (transaction, account, event and payee lists).
        public static ObservableCollection<AttachedFile> Attachments_local = new ObservableCollection<AttachedFile> { };
        /// <summary>
        /// Each list is a separate collection instance, so editing one working copy never changes
        /// the others.
        /// </summary>
        public static ObservableCollection<AttachedFile> Attachments_localA = new ObservableCollection<AttachedFile> { };
        public static ObservableCollection<AttachedFile> Attachments_localE = new ObservableCollection<AttachedFile> { };
        public static ObservableCollection<AttachedFile> Attachments_localP = new ObservableCollection<AttachedFile> { };
        /// <summary>
        /// The link lists pair with the four attachment lists above and use the same suffix letters
        /// for the same owners.
        /// </summary>
        public static ObservableCollection<Links> Links_local = new ObservableCollection<Links> { };
        public static ObservableCollection<Links> Links_localA = new ObservableCollection<Links> { };
        public static ObservableCollection<Links> Links_localE = new ObservableCollection<Links> { };
        public static ObservableCollection<Links> Links_localP = new ObservableCollection<Links> { };

        // Field separator and newline token of DocIO's record lines.
        public static string Sep = "|~|";
        /// <summary>
        /// The token is several characters long, like Sep, so ordinary single-character text is
        /// unlikely to collide with it. Text joined with one value of Sep or this token can only be
        /// split back with the same value.
        /// </summary>
        public static string NewLineReplacementText = "<~NL~>";
        /// <summary>
        /// AllData only stores the collection references it is given. A stored entry stays
        /// independent of the live lists only if the caller passes fresh collections; passing the
        /// live ones would make later edits show up in the undo entry too.
        /// </summary>
        public static List<AllData> AllDataForUndo = new List<AllData> { };
        /// <summary>
        /// Kept as a separate list from the undo list, so entries can move between the two without
        /// being rebuilt.
        /// </summary>
        public static List<AllData> AllDataForRedo = new List<AllData> { };
        /// <summary>
        /// A third list of the same type, giving a place to hold an AllData entry apart from both
        /// the undo and redo lists.
        /// </summary>
        public static List<AllData> AllDataTemp = new List<AllData> { };

        //to support search operation
        public static ObservableCollection<SearchConfig> lastSearchConfig = new ObservableCollection<SearchConfig> { };

        //dictionary for language
        public static Dictionary<string, string> Lang = new Dictionary<string, string> { };

        /// <summary>
        /// Keyed by string, with double values because WPF window widths and heights are doubles.
        /// Adding a key that already exists through Add throws, while assignment through the
        /// indexer overwrites it.
        /// </summary>
        public static Dictionary<string, double> winSizes = new Dictionary<string, double> { };

        //other variables
        public static bool NeedDocumentSave = false;

        /// <summary>
        /// Five separate counters, so changing the value for one view never moves another. All
        /// start at 0.
        /// </summary>
        public static int todaySelectedMonthDiff = 0;
        public static int todaySelectedMonthDiffStatB = 0;
        public static int todaySelectedMonthDiffStatE = 0;
        public static int todaySelectedMonthDiffRepB = 0;
        public static int todaySelectedMonthDiffRepE = 0;

        /// <summary>
        /// Static flag shared by all windows, so a window that sets it must clear it again or the
        /// next reader still sees true.
        /// </summary>
        public static bool SaveAndAnother = false;

        /// <summary>
        /// Three integer lists and a string, all static and shared process-wide.
        /// </summary>
        public static List<int> act = new List<int> { };
        public static List<int> aname = new List<int> { };
        public static List<int> anamec = new List<int> { };
        public static string anamecString = "YourMoneyGuard";
        /// <summary>
        /// A fixed count of 50, stored as int.
        /// </summary>
        public static int transactionsInTrial = 50;

        /// <summary>
        /// -3 is below -1, the lowest value a WPF SelectedIndex can take, so this start value can
        /// never equal a real selection.
        /// </summary>
        public static int cboxTypeSelectedTypeS = -3;

        //shortkeySupport
        public static bool needCalendarUpdateQTransByShortKey = false;

        //settings
        public static bool UseSystemSep = true;
        /// <summary>
        /// Default pair of a point for decimals and a comma for thousands.
        /// </summary>
        public static string DecimalSep = ".";
        public static string ThousandSep = ",";
        public static bool UseSystemDate = true;
        public static string RemovedAll = "";
        public static string RemovedPrice = "";
        /// <summary>
        /// A byte, so the stored value ranges from 0 to 255.
        /// </summary>
        public static byte DisplayedCalendarItems = 0;

        //unsaved changes
        public static bool IsAccChange = false;
        /// <summary>
        /// Each list has its own flag, so a save or prompt can tell which parts were edited; all
        /// start false.
        /// </summary>
        public static bool IsCatChange = false;
        public static bool IsRecChange = false;
        public static bool IsLimChange = false;
        public static bool IsCurrChange = false;
        public static bool IsTransChange = false;
        /// <summary>
        /// Text describing the change, of the same kind that AllData.ChangeType stores.
        /// </summary>
        public static string ChangeType = "";
        public static bool IsBalOnCalendarChange = false;
        /// <summary>
        /// These flags start false and are static, so whichever window sets one must also reset it.
        /// </summary>
        public static bool IsRedoClear = false;
        public static bool NeedCalUpdatePref = false;
        public static bool NeedStatUpdatePref = false;

        //start window
        public static bool IsStartWinClose = false;
        /// <summary>
        /// The start window's outcome is passed back through these separate flags rather than a
        /// return value, so more than one could be true at once if a caller sets them that way.
        /// </summary>
        public static bool IsStartWinNew = false;
        public static bool IsStartWinLoad = false;
        public static bool IsStartWinLoadLast = false;
        /// <summary>
        /// Starts false, so no document counts as loadable until some code sets it.
        /// </summary>
        public static bool CanLoadDocument = false;

        /// <summary>
        /// Separate from the ShowCurrencyCode preference further down.
        /// </summary>
        public static bool ChangeShowCurrencyCode = false;

        //password support
        public static bool IsPasswordOK = false;
        /// <summary>
        /// Starts false, like IsPasswordOK above it.
        /// </summary>
        public static bool CanOpenWithoutPassword = false;

        //constante values
        public static string ReloadingDocumentName = "";

        /// <summary>
        /// Counts in days: 1095 is 3 × 365 and the forward value 93 is 3 × 31. Both are ints, so
        /// adding them to a DateTime needs AddDays.
        /// </summary>
        public static int LookingBackDayForPrefilling = 1095;
        public static int LookingForwardDayForPrefilling = 93;

        /// <summary>
        /// Static hand-off flags between windows; a stale true value persists until some code
        /// resets it.
        /// </summary>
        public static bool ChildCloseFromToolbar = false;
        public static bool SaveTransactionsfromSaveBackups = false;

        /// <summary>
        /// Shared flag, false at start.
        /// </summary>
        public static bool minFromProgram = false;

        /// <summary>
        /// Empty until filled elsewhere, so indexing it before then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static List<string> dayNames = new List<string> { };


        //EXTERNAL CONFIG FILE AND LANGUAGE FILE
        //config file prefernce variables
        public static bool LoadDataOnStartup = true;
        /// <summary>
        /// Stored as a byte, so the preference can only range from 0 to 255; the default is 5.
        /// </summary>
        public static byte MaxUndoLevel = 5;
        /// <summary>
        /// Defaults to 7, stored as an int.
        /// </summary>
        public static int BackupDays = 7;
        public static bool CalendarBalance = true;
        public static bool AutoSaveOnExit = true;
        public static bool SaveWinSizeOnExit = true;
        public static bool ShowCurrencyCode = false;
        /// <summary>
        /// Defaults to 5, stored as an int.
        /// </summary>
        public static int maxRecentDocumentNumber = 5;

        /// <summary>
        /// Four statistics-view switches; the defaults show subcategories and transactions but hide
        /// empty and transfer categories.
        /// </summary>
        public static bool ShowSubcategoriesinStatView = true;
        public static bool ShowEmptycategoriesinStatView = false;
        public static bool ShowTransferCatinStatView = false;
        public static bool ShowTransactionsinStatView = true;

        /// <summary>
        /// Both panels start visible.
        /// </summary>
        public static bool ToolbarVisibility = true;
        public static bool OptionsPanelVisibility = true;

        /// <summary>
        /// A bool, so it can only choose between two chart types.
        /// </summary>
        public static bool ReportChartType = true;

        /// <summary>
        /// Three int slots, all starting at 0.
        /// </summary>
        public static int ReservedProgramIntParam1 = 0;
        public static int ReservedProgramIntParam2 = 0;
        public static int ReservedProgramIntParam3 = 0;

        /// <summary>
        /// An int day count defaulting to 6, paired with a flag that defaults to true.
        /// </summary>
        public static int RemindDays=6;
        public static bool RemindDialog=true;

        /// <summary>
        /// Starts at 0.
        /// </summary>
        public static int ReportReportBySaved = 0;
        /// <summary>
        /// Holds a file name with its extension, defaulting to English.txt.
        /// </summary>
        public static string LanguageFile = "English.txt";
        public static string ReservedProgramStringParam2 = "";
        public static string ReservedProgramStringParam3 = "";

        //Window size config
        public static double TransEditWinWidth = 0;
        public static double TransEditWinHeight = 0;
        /// <summary>
        /// Only a width is declared for this window, with no matching height field.
        /// </summary>
        public static double BaseTransforRecWinWidth = 0;

        /// <summary>
        /// Width and height pairs follow for each window.
        /// </summary>
        public static double AccountWinWidth = 0;
        public static double AccountWinHeight = 0;

        public static double AddPreCatWinWidth = 0;
        public static double AddPreCatWinHeight = 0;

        public static double CatWinWidth = 0;
        public static double CatWinHeight = 0;

        public static double TransferByCatWinWidth = 0;
        public static double TransferByCatWinHeight = 0;

        public static double TransferByAccWinWidth = 0;
        public static double TransferByAccWinHeight = 0;

        /// <summary>
        /// Kept separate from the QIF import sizes further down, so the two windows can be sized
        /// independently.
        /// </summary>
        public static double ImportWinWidth = 0;
        public static double ImportWinHeight = 0;

        public static double RecWinWidth = 0;
        public static double RecWinHeight = 0;

        public static double MLimWinWidth = 0;
        public static double MLimWinHeight = 0;

        public static double StatInfoWinWidth = 0;
        public static double StatInfoWinHeight = 0;

        public static double SavingsCalcWinWidth = 0;
        public static double SavingsCalcWinHeight = 0;

        public static double FutureValueCalcWinWidth = 0;
        public static double FutureValueCalcWinHeight = 0;

        /// <summary>
        /// The two QIF windows each have their own pair.
        /// </summary>
        public static double ImportWinQIFWidth = 0;
        public static double ImportWinQIFHeight = 0;

        public static double ImportedQIFTransWinWidth = 0;
        public static double ImportedQIFTransWinHeight = 0;

        /// <summary>
        /// Last pair in the group.
        /// </summary>
        public static double SearchWinWidth = 0;
        public static double SearchWinHeight = 0;

        /// <summary>
        /// Currency.Number is a byte (0–255), so -1 can never match a real currency number.
        /// </summary>
        public static int OptDefCurrency = -1;

        /// <summary>
        /// A string field, static like the rest.
        /// </summary>
        public static string docPW = "";

        //reserved params
        public static bool ReservedDocumentBoolParam1 = true;
        /// <summary>
        /// The first slot defaults to true and the other four to false.
        /// </summary>
        public static bool ReservedDocumentBoolParam2 = false;
        public static bool ReservedDocumentBoolParam3 = false;
        public static bool ReservedDocumentBoolParam4 = false;
        public static bool ReservedDocumentBoolParam5 = false;

        /// <summary>
        /// All five int slots start at 0.
        /// </summary>
        public static int ReservedDocumentIntParam1 = 0;
        public static int ReservedDocumentIntParam2 = 0;
        public static int ReservedDocumentIntParam3 = 0;
        public static int ReservedDocumentIntParam4 = 0;
        public static int ReservedDocumentIntParam5 = 0;

        /// <summary>
        /// A decimal, so stored amounts keep their exact base-10 digits without binary rounding.
        /// </summary>
        public static decimal CalcMem = 0;
       
    }

    #endregion

    #region | Transact Class |

    //Class for DataGrid (All variables are columns)
    public class Transact
    {
        //Constructor function for accessing columns in DataGrid
        public Transact(byte ie, string name, decimal price, DateTime date, string category,
                        string subcategory, string account, string note, int rtransno, bool remind, string payee, string spender,
                        string strforbool, string tag1, string tag2, string tag3)
        {
            // Every value is stored exactly as passed, with no trimming, range checks or null
            // checks. This overload leaves AttachedFiles and Links null, so readers must allow for
            // a missing list.
            IE = ie;
            Name = name;
            Price = price;
            Date = date;
            Category = category;
            SubCategory = subcategory;
            Account = account;
            Note = note;
            RTransNo = rtransno;
            Remind = remind;
            Payee = payee;
            Spender = spender;
            StrforBool = strforbool;
            Tag1 = tag1;
            Tag2 = tag2;
            Tag3 = tag3;
        }

        /// <summary>
        /// Chains to the 16-argument constructor first and only then sets the two lists. The
        /// collections are stored by reference, so two transactions built with the same collection
        /// share it, and an edit through one shows in the other.
        /// </summary>
        public Transact(byte ie, string name, decimal price, DateTime date, string category,
                        string subcategory, string account, string note, int rtransno, bool remind, string payee, string spender,
                        string strforbool, string tag1, string tag2, string tag3,
                        ObservableCollection<AttachedFile> attachedFiles, ObservableCollection<Links> links)
            : this(ie, name, price, date, category, subcategory, account, note, rtransno, remind, payee, spender, strforbool, tag1, tag2, tag3)
        {
            AttachedFiles = attachedFiles;
            Links = links;
        }

        /// <summary>
        /// Names the byte values 0 and 1; the byte property below is not typed as this enum, so any
        /// byte can be stored in it.
        /// </summary>
        public enum IETypes : byte { Income = 0, Expense = 1 }

        public ObservableCollection<AttachedFile> AttachedFiles { get; set; }

        public ObservableCollection<Links> Links { get; set; }

        /// <summary>
        /// Plain byte; nothing here limits it to the two enum values.
        /// </summary>
        public byte IE { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// A decimal, so amounts such as 0.10 add up exactly.
        /// </summary>
        public decimal Price { get; set; }

        public DateTime Date { get; set; }

        public string Category { get; set; }

        public string SubCategory { get; set; }

        public string Account { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// Stored as given; nothing here checks it against any Recurrence.No.
        /// </summary>
        public int RTransNo { get; set; }

        public bool Remind { get; set; }

        public string Payee { get; set; }

        public string Spender { get; set; }

        /// <summary>
        /// Stored as given, with no parsing here.
        /// </summary>
        public string StrforBool { get; set; }

        public string Tag1 { get; set; }

        /// <summary>
        /// The three tag slots are independent strings, each of which may be null.
        /// </summary>
        public string Tag2 { get; set; }

        public string Tag3 { get; set; }

    }

    /// <summary>
    /// Holds a transfer with source and target account names in place of category fields, and has
    /// no attachment or link lists.
    /// </summary>
    public class TransactT //Class for transaction between accounts
    {
        //Constructor function for accessing columns in DataGrid
        public TransactT(byte ie, string name, decimal price, DateTime date, string accountfrom, string accountto, string note, int rtransno)
        {
            // Copies each argument unchanged; nothing checks that the source and target accounts
            // differ.
            IE = ie;
            Name = name;
            Price = price;
            Date = date;
            AccountFrom = accountfrom;
            AccountTo = accountto;
            Note = note;
            RTransNo = rtransno;
        }

        public byte IE { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Decimal, like Transact.Price, so both kinds of record use the same exact arithmetic.
        /// </summary>
        public decimal Price { get; set; }

        public DateTime Date { get; set; }

        public string AccountFrom { get; set; }

        public string AccountTo { get; set; }

        public string Note { get; set; }

        public int RTransNo { get; set; }
    }

    #endregion

    #region | Recurrence Class |

    /// <summary>
    /// Holds a start date, an end date, occurrence counts, pattern bytes, seven bool flags and
    /// day/month bytes, together with the Transact that each occurrence is based on.
    /// </summary>
    public class Recurrence
    {
        /// <summary>
        /// Takes 18 arguments and stores each one unchanged. No check ties Occurrences to
        /// AllOccurrences or SDate to EDate.
        /// </summary>
        public Recurrence(int no, DateTime sdate, DateTime edate, int alloccurrences, int occurrences, byte rpattern,
                          byte tpattern, bool h, bool k, bool szer, bool c, bool p, bool szom, bool v, byte no2, byte day,
                          byte month, Transact btrans)
        {
            No = no;
            SDate = sdate;
            EDate = edate;
            AllOccurrences = alloccurrences;
            Occurrences = occurrences;
            RPattern = rpattern;
            TPattern = tpattern;
            // Seven independent bool flags, stored exactly as passed.
            H = h;
            K = k;
            Szer = szer;
            C = c;
            P = p;
            Szom = szom;
            V = v;
            No2 = no2;
            Day = day;
            Month = month;
            // Stores the reference, not a copy, so editing the Transact passed in also changes
            // this recurrence's base transaction.
            BTrans = btrans;

        }

        public int No { get; set; }

        public DateTime SDate { get; set; }

        public DateTime EDate { get; set; }

        public int AllOccurrences { get; set; }

        /// <summary>
        /// Separate from AllOccurrences; nothing here keeps it at or below that count.
        /// </summary>
        public int Occurrences { get; set; }

        public byte RPattern { get; set; }

        public byte TPattern { get; set; }

        public bool H { get; set; }

        public bool K { get; set; }

        public bool Szer { get; set; }

        public bool C { get; set; }

        public bool P { get; set; }

        public bool Szom { get; set; }

        public bool V { get; set; }

        public byte No2 { get; set; }

        /// <summary>
        /// A byte, so the field holds 0–255; it does not stop out-of-calendar values.
        /// </summary>
        public byte Day { get; set; }

        public byte Month { get; set; }

        /// <summary>
        /// Null is allowed by the type; readers must check before using its fields.
        /// </summary>
        public Transact BTrans { get; set; }

    }

    #endregion

    #region | TransCat Class |

    /// <summary>
    /// Each category has a number, a parent number and a name.
    /// </summary>
    public class TransCat //Class for Categories
    {
        /// <summary>
        /// Parent is a plain int; nothing here checks that it matches another category's Number.
        /// </summary>
        public TransCat(byte categorytype, int number, int parent, string name)
        {
            CategoryType = categorytype;
            Number = number;
            Parent = parent;
            Name = name;
        }

        /// <summary>
        /// Uses the same values as Transact.IETypes and Rec.ExpOrInc (Income = 0, Expense = 1), so
        /// a cast between these enums keeps its meaning.
        /// </summary>
        public enum CategoryTypes : byte { Income = 0, Expense = 1 }

        public byte CategoryType { get; set; }

        public int Number { get; set; }

        public int Parent { get; set; }

        public string Name { get; set; }

    }

    #endregion

    #region | Statlist Classes |

    /// <summary>
    /// One row of the statistics category list, carrying both display text and the category number.
    /// </summary>
    public class Statlist1 //for statistics category listbox
    {
        public Statlist1(byte type, string name, string category, string subcategory, string description, byte ie, decimal limit, int catnumber)
        {
            // Stored as given, including the Limit amount, which may be zero.
            Type = type;
            Name = name;
            Category = category;
            Subcategory = subcategory;
            Description = description;
            IE = ie;
            Limit = limit;
            CatNumber = catnumber;
        }

        public byte Type { get; set; }

        public string Name { get; set; }

        public string Category { get; set; }

        public string Subcategory { get; set; }

        public string Description { get; set; }

        public byte IE { get; set; }

        public decimal Limit { get; set; }

        public int CatNumber { get; set; }

    }

    /// <summary>
    /// Holds a list of sums together with one separate total.
    /// </summary>
    public class Statlist2 //for statistics category listbox
    {

        /// <summary>
        /// Ssum is passed in, not computed, so nothing keeps it equal to the total of Sum. The list
        /// is stored by reference.
        /// </summary>
        public Statlist2(List<decimal> sum, decimal ssum)
        {
            Sum = sum;
            Ssum = ssum;

        }

        public List<decimal> Sum { get; set; }

        public decimal Ssum { get; set; }

    }

    /// <summary>
    /// Links a transaction name to category and subcategory names, plus the category number.
    /// </summary>
    public class StatlistSubcatDesc //for statistics subcategory box
    {

        public StatlistSubcatDesc(string transname, string catname, string subcatname, int catnumber)
        {
            Transname = transname;
            Catname = catname;
            Subcatname = subcatname;
            CatNumber = catnumber;

        }

        public string Transname { get; set; }

        public string Catname { get; set; }

        public string Subcatname { get; set; }

        public int CatNumber { get; set; }

    }

    #endregion

    #region | Currency Class |

    /// <summary>
    /// Number is a byte, so at most 256 distinct currency numbers exist, from 0 to 255.
    /// </summary>
    public class Currency
    {
        /// <summary>
        /// Active is a byte rather than a bool, so it can hold values other than 0 and 1.
        /// </summary>
        public Currency(byte number, string name, string code, byte dec, byte alignment, byte active)
        {
            Number = number;
            Name = name;
            Code = code;
            Dec = dec;
            Alignment = alignment;
            Active = active;
        }

        public byte Number { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// Stored as a byte, so a negative decimal-place count can't be expressed.
        /// </summary>
        public byte Dec { get; set; }

        public byte Alignment { get; set; }

        public byte Active { get; set; }
    }

    /// <summary>
    /// Identifies the currency pair by two strings and stores one decimal rate; nothing here
    /// records which way the rate applies or checks that the two currencies differ.
    /// </summary>
    public class ExchangeRate //Class for Exchange Rates
    {
        public ExchangeRate(string currency1, string currency2, decimal exchange_rate)
        {
            Currency1 = currency1;
            Currency2 = currency2;
            Exchange_Rate = exchange_rate;
        }

        public string Currency1 { get; set; }

        public string Currency2 { get; set; }


        public decimal Exchange_Rate { get; set; }

    }

    #endregion

    #region | Account Class |

    /// <summary>
    /// An account with a byte number, a name, a currency name, a note, a start balance and a start
    /// date.
    /// </summary>
    public class Account //Class for Accounts
    {
        /// <summary>
        /// This overload leaves MinBalance at 0 and StrforBool, AttachedFiles and Links at null.
        /// </summary>
        public Account(byte number, string name, string currency, string note, decimal ibalance, DateTime idate)
        {
            Number = number;
            Name = name;
            Currency = currency;
            Note = note;
            IBalance = ibalance;
            IDate = idate;
        }

        /// <summary>
        /// Chains to the six-argument constructor, then sets the extra fields. The two collections
        /// are stored by reference, as in Transact.
        /// </summary>
        public Account(byte number, string name, string currency, string note, decimal ibalance, decimal minbalance, DateTime idate,
                       string strforbool, ObservableCollection<AttachedFile> attachedFiles, ObservableCollection<Links> links)
            : this(number, name, currency, note, ibalance, idate)
        {
            MinBalance = minbalance;
            StrforBool = strforbool;
            AttachedFiles = attachedFiles;
            Links = links;
        }

        /// <summary>
        /// Decimal default 0 when the short constructor is used.
        /// </summary>
        public decimal MinBalance { get; set; }

        public string StrforBool { get; set; }

        public ObservableCollection<AttachedFile> AttachedFiles { get; set; }

        public ObservableCollection<Links> Links { get; set; }

        public byte Number { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Holds the currency as a string, while Limit.Currency below is a byte.
        /// </summary>
        public string Currency { get; set; }

        public string Note { get; set; }

        public decimal IBalance { get; set; }

        public DateTime IDate { get; set; }
    }

    #endregion

    #region | Limit Class |

    /// <summary>
    /// Stores a decimal amount tied to a category number and a byte currency number.
    /// </summary>
    public class Limit //Class for Limits
    {
        /// <summary>
        /// Nothing here checks that catnumber or currency match an existing category or currency.
        /// </summary>
        public Limit(int catnumber, decimal lim, byte currency)
        {
            CatNumber = catnumber;
            Lim = lim;
            Currency = currency;
        }

        public int CatNumber { get; set; }

        public decimal Lim { get; set; }

        /// <summary>
        /// Byte, the same type as Currency.Number.
        /// </summary>
        public byte Currency { get; set; }

    }

    #endregion

    #region | Undo-Redo Class |

    /// <summary>
    /// Bundles eight collections and a change type for the undo, redo and temp lists.
    /// </summary>
    public class AllData
    {
        /// <summary>
        /// Each argument is stored as the same reference it was passed; the constructor makes no
        /// copies. Whether an entry is a true snapshot therefore depends on what the caller hands
        /// in.
        /// </summary>
        public AllData(string changetype, ObservableCollection<Transact> transactions, ObservableCollection<TransCat> transcategories, 
                       ObservableCollection<Recurrence> recurrences, ObservableCollection<Currency> currencies, 
                       ObservableCollection<Account> accounts, ObservableCollection<Limit> limits, 
                       ObservableCollection<Event> events, ObservableCollection<string> eventcats)
        {

            // Text of the same kind that MainWindow.ChangeType holds.
            ChangeType = changetype;
            Transactions = transactions;
            TransCategories = transcategories;
            Recurrences = recurrences;
            Currencies = currencies;
            Accounts = accounts;
            Limits = limits;
            Events = events;
            EventCats = eventcats;

        }

        public string ChangeType { get; set; }

        public ObservableCollection<Transact> Transactions { get; set; }

        public ObservableCollection<TransCat> TransCategories { get; set; }

        public ObservableCollection<Recurrence> Recurrences { get; set; }

        public ObservableCollection<Currency> Currencies { get; set; }

        public ObservableCollection<Account> Accounts { get; set; }

        public ObservableCollection<Limit> Limits { get; set; }

        public ObservableCollection<Event> Events { get; set; }

        public ObservableCollection<string> EventCats { get; set; }

    }

    #endregion

    #region | Search Class |

    /// <summary>
    /// Each filter pairs an Is... flag with its value, so a search can hold a value while the flag
    /// leaves it switched off.
    /// </summary>
    public class SearchConfig
    {

        /// <summary>
        /// Takes 18 arguments in flag/value order and copies each one unchanged.
        /// </summary>
        public SearchConfig(bool isDate, byte dateType, DateTime bDate, DateTime eDate,
                            bool isName, string name, bool isNote, string note, bool isAmount, byte rel,
                            decimal amount, bool isType, byte type, bool isCategory, int category,
                            bool isAccount, byte account, bool isRemind)
        {
            IsDate = isDate;
            DateType = dateType;
            BDate = bDate;
            EDate = eDate;
            IsName = isName;
            Name = name;
            IsNote = isNote;
            Note = note;
            IsAmount = isAmount;
            // A byte that selects how Amount is compared.
            Rel = rel;
            Amount = amount;
            IsType = isType;
            Type = type;
            IsCategory = isCategory;
            Category = category;
            IsAccount = isAccount;
            Account = account;
            IsRemind = isRemind;
        }

        public bool IsDate { get; set; }

        public byte DateType { get; set; }

        public DateTime BDate { get; set; }

        public DateTime EDate { get; set; }

        public bool IsName { get; set; }

        public string Name { get; set; }

        public bool IsNote { get; set; }

        public string Note { get; set; }

        public bool IsAmount { get; set; }

        public byte Rel { get; set; }

        public decimal Amount { get; set; }

        public bool IsType { get; set; }

        public byte Type { get; set; }

        public bool IsCategory { get; set; }

        /// <summary>
        /// An int, like TransCat.Number.
        /// </summary>
        public int Category { get; set; }

        public bool IsAccount { get; set; }

        /// <summary>
        /// A byte, like Account.Number.
        /// </summary>
        public byte Account { get; set; }

        public bool IsRemind { get; set; }

    }

    #endregion

    #region | Event Class |

    /// <summary>
    /// Holds a subject, a combined date and time, a category, a priority, a note and a location.
    /// </summary>
    public class Event //Class for Events
    {
        /// <summary>
        /// This overload leaves AttachedFiles and Links null.
        /// </summary>
        public Event(string subject, DateTime date_time, string category, byte priority, string note, string where)
        {
            Subject = subject;
            Date_Time = date_time;
            Category = category;
            Priority = priority;
            Note = note;
            Where = where;

        }

        /// <summary>
        /// Chains to the six-argument constructor and stores both collections by reference.
        /// </summary>
        public Event(string subject, DateTime date_time, string category, byte priority, string note, string where,
                     ObservableCollection<AttachedFile> attachedFiles, ObservableCollection<Links> links)
            : this(subject, date_time, category, priority, note, where)
        {
            AttachedFiles = attachedFiles;
            Links = links;
        }

        public ObservableCollection<AttachedFile> AttachedFiles { get; set; }

        public ObservableCollection<Links> Links { get; set; }

        public string Subject { get; set; }

        public DateTime Date_Time { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// A byte priority; nothing here limits its range.
        /// </summary>
        public byte Priority { get; set; }

        public string Note { get; set; }

        public string Where { get; set; }
    }

    #endregion

    #region | Chart, report and calculator rows |

    /// <summary>
    /// One chart series, made of a row name and its list of values.
    /// </summary>
    public class AllDataToChart
    {
        /// <summary>
        /// The value list is stored by reference, so later changes to it show up in the chart row.
        /// </summary>
        public AllDataToChart(string rowName, ObservableCollection<decimal> rowData)
        {
            RowName = rowName;
            RowData = rowData;
        }

        public string RowName { get; set; }

        public ObservableCollection<decimal> RowData { get; set; }
    }

    /// <summary>
    /// Holds a numbered interval with its begin and end dates; nothing checks that Begin comes
    /// before End.
    /// </summary>
    public class BalanceReportInt
    {
        public BalanceReportInt(int number, DateTime begin, DateTime end)
        {
            Number = number;
            Begin = begin;
            End = end;
        }

        public int Number { get; set; }

        public DateTime Begin { get; set; }

        public DateTime End { get; set; }
    }

    /// <summary>
    /// Holds a category name with one decimal sum.
    /// </summary>
    public class CategorySum
    {
        public CategorySum(string category, decimal sum)
        {
            Category = category;
            Sum = sum;
        }

        public string Category { get; set; }

        public decimal Sum { get; set; }
    }

    /// <summary>
    /// One year's principal, interest and balance, all as decimals.
    /// </summary>
    public class YearData
    {
        /// <summary>
        /// Balance is passed in, not derived, so nothing checks it against Principal plus Interest.
        /// </summary>
        public YearData(int year, decimal principal, decimal interest, decimal balance)
        {
            Year = year;
            Principal = principal;
            Interest = interest;
            Balance = balance;
        }

        public int Year { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public decimal Balance { get; set; }
    }

    /// <summary>
    /// Generic so the caller picks each column's type, for example strings already formatted for
    /// display; the type parameters are unconstrained.
    /// </summary>
    public class AccountRow<T1, T2, T3, T4, T5>
    {
        public AccountRow(T1 name, T2 currency, T3 note, T4 ibalance, T5 idate)
        {
            Name = name; Currency = currency; Note = note; IBalance = ibalance; IDate = idate;
        }

        public T1 Name { get; set; }
        public T2 Currency { get; set; }
        public T3 Note { get; set; }
        public T4 IBalance { get; set; }
        public T5 IDate { get; set; }
    }

    /// <summary>
    /// Holds a period and a future value, with both types chosen by the caller.
    /// </summary>
    public class FutureValueRow<T1, T2>
    {
        public FutureValueRow(T1 period, T2 futureValue)
        {
            Period = period; FutureValue = futureValue;
        }

        public T1 Period { get; set; }
        public T2 FutureValue { get; set; }
    }

    /// <summary>
    /// Holds five caller-typed columns; RIR is stored as given.
    /// </summary>
    public class RetirementRow<T1, T2, T3, T4, T5>
    {
        public RetirementRow(T1 age, T2 additions, T3 interest, T4 rir, T5 balance)
        {
            Age = age; Additions = additions; Interest = interest; RIR = rir; Balance = balance;
        }

        public T1 Age { get; set; }
        public T2 Additions { get; set; }
        public T3 Interest { get; set; }
        public T4 RIR { get; set; }
        public T5 Balance { get; set; }
    }

    /// <summary>
    /// Has ten caller-typed columns; the seventh is named Income.
    /// </summary>
    public class Statistics2Line<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>
    {
        public Statistics2Line(T1 no, T2 date, T3 typeofTrans, T4 name, T5 category, T6 subcategory, T7 income, T8 account, T9 remind, T10 note)
        {
            No = no; Date = date; TypeofTrans = typeofTrans; Name = name; Category = category; Subcategory = subcategory;
            Income = income; Account = account; Remind = remind; Note = note;
        }

        public T1 No { get; set; }
        public T2 Date { get; set; }
        public T3 TypeofTrans { get; set; }
        public T4 Name { get; set; }
        public T5 Category { get; set; }
        public T6 Subcategory { get; set; }
        public T7 Income { get; set; }
        public T8 Account { get; set; }
        public T9 Remind { get; set; }
        public T10 Note { get; set; }
    }

    /// <summary>
    /// Matches Statistics2Line column for column, except that the seventh property is named
    /// Expense.
    /// </summary>
    public class Statistics2ExpenseLine<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>
    {
        public Statistics2ExpenseLine(T1 no, T2 date, T3 typeofTrans, T4 name, T5 category, T6 subcategory, T7 expense, T8 account, T9 remind, T10 note)
        {
            No = no; Date = date; TypeofTrans = typeofTrans; Name = name; Category = category; Subcategory = subcategory;
            Expense = expense; Account = account; Remind = remind; Note = note;
        }

        public T1 No { get; set; }
        public T2 Date { get; set; }
        public T3 TypeofTrans { get; set; }
        public T4 Name { get; set; }
        public T5 Category { get; set; }
        public T6 Subcategory { get; set; }
        public T7 Expense { get; set; }
        public T8 Account { get; set; }
        public T9 Remind { get; set; }
        public T10 Note { get; set; }
    }

    #endregion
}

namespace obbevan.WorkPieces
{
    /// <summary>
    /// Static holder, in a separate namespace, for an enum only.
    /// </summary>
    public static class Rec
    {
        /// <summary>
        /// Lists Income before Expense as 0 and 1, the same values as the other two income/expense
        /// enums.
        /// </summary>
        public enum ExpOrInc : byte { Income = 0, Expense = 1 }
    }
}
