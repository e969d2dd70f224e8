/*
 * Imports rows of a delimited text file as transactions: Browse reads every line into memory, and
 * Import walks the chosen row range, splits each line at the delimiter text and maps up to 15
 * fields through one combo box per column. Text is cleaned with the removal sets from MainWindow,
 * dates are tried against a long ordered list of exact patterns, and the sign of the parsed price
 * picks cost or income. Accepted rows go to the static TempTransactions list and are reviewed in
 * ImportedTransC, whose button decides whether this window closes. Missing categories and accounts
 * can be created along the way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Text.RegularExpressions;
using static obbevan.ImportWindowQIFC;

namespace obbevan
{
    public partial class ImportWindowC : Window
    {
        /// <summary>
        /// Key prefix for MainWindow.winSizes: Window_Closing stores the width under this value
        /// plus "W" and the height under this value plus "H", and ImportedTransC is sized the same
        /// way through its own WinName.
        /// </summary>
        public string WinName = "ImportWindowC";
        /// <summary>
        /// The rows read from the file, reviewed in ImportedTransC before they are loaded.
        /// </summary>
        public static List<Transact> TempTransactions = new List<Transact>();
        /// <summary>
        /// The button that closed ImportedTransC: "Load", "Back" or "Cancel".
        /// </summary>
        public static string ImportedTransButton = "";
        /// <summary>
        /// Culture used for the date patterns and for price parsing. btnImport_Click replaces it
        /// from the culture box on every import and falls back to the current culture only when no
        /// item is selected, so the start-up value is never read by the row loop.
        /// </summary>
        private CultureInfo selectedCulture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Kept in the same order as the culture box's items, because the import turns the box's
        /// SelectedIndex straight into an index here to get the culture code; the two must be
        /// filled from the same list in the same order.
        /// </summary>
        private List<CultInfo> CultInfosOrderedByName2 = new List<CultInfo>();
        /// <summary>
        /// All lines of the last file read by Browse. Import works from this copy, so edits to the
        /// file after browsing are not seen until Browse is used again; while it is empty the row
        /// loop adds nothing and the result is the "0 imported" message.
        /// </summary>
        private string[] importLines = new string[0];
        /// <summary>
        /// Read from the text box at each use, so the delimiter can be any text, several characters
        /// included. ValidateImportedRowBE refuses an empty one: IndexOf of an empty string finds
        /// it at position 0, and the split loop would then remove nothing and never end.
        /// </summary>
        private string separator => tboxSeparator.Text;
        // 1-based first and last row to import, both included.
        private int tboxImportedRowBI = 1, tboxImportedRowEI = int.MaxValue;
        /// <summary>
        /// DateFormats.txt inside the program's folder under the user's application data. The
        /// settings window gets this path to write to, and the import reads up to ten lines from it
        /// as date patterns when the system date option is off.
        /// </summary>
        private string DateFormatFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MainWindow.programFolderName, "DateFormats.txt");
        // The items of every column box; the import compares SelectedValue with these very objects.
        private object valueL1ComboOut = "Name", valueL2ComboOut = "Category", valueL3ComboOut = "Subcategory", valueL4ComboOut = "Date",
            valueL5ComboOut = "Price", valueL6ComboOut = "Multiplier", valueL7ComboOut = "Account", valueL8ComboOut = "Note 1",
            valueL9ComboOut = "Note 2", valueL10ComboOut = "Note 3", valueL11ComboOut = "Note 4", valueL12ComboOut = "Note 5",
            valueL13ComboOut = "Note 6", valueL14ComboOut = "Note 7", valueL15ComboOut = "Note 8";
        /// <summary>
        /// Output of ConvertablePrice rather than a return value; the import reads it right after
        /// each successful call, before the next call can overwrite it, so it holds no meaning
        /// between rows.
        /// </summary>
        private decimal priceD;
        // 1 = no Name column, 10 = no Price column, 11 = neither.
        private int errorCode;
        /// <summary>
        /// One dialog instance kept for the window's lifetime; the filter is assigned again on
        /// every Browse click before the dialog is shown.
        /// </summary>
        private OpenFileDialog openFileDlg = new OpenFileDialog();

        public ImportWindowC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The 15 column boxes in file-column order: element 0 maps the first field of a line,
        /// element 14 the fifteenth. Window_Loaded and Importable go through this array, while the
        /// row loop names each box itself, so box N here must be the box that reads field N there.
        /// </summary>
        private ComboBox[] ColumnBoxes()
        {
            return new[] { cboxN1, cboxN2, cboxN3, cboxN4, cboxN5, cboxN6, cboxN7, cboxN8, cboxN9, cboxN10, cboxN11, cboxN12, cboxN13, cboxN14, cboxN15 };
        }

        /// <summary>
        /// Fills the culture box from CultInfo.OrderedByName and gives every column box the same 16
        /// items, the empty one first, so that all boxes hold the very objects the import later
        /// compares against.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Stored in a field because the import maps the chosen index back into this list to
            // get the culture code.
            CultInfosOrderedByName2 = CultInfo.OrderedByName();
            foreach (CultInfo cultInfo in CultInfosOrderedByName2)
                cboxCultInfoImport.Items.Add(cultInfo.Name);
            // The items are English names, so selecting by CurrentCulture.EnglishName picks the
            // user's own culture; when no item has that name the index stays -1 and the first
            // entry of the sorted list is taken instead, so a culture is always selected.
            cboxCultInfoImport.SelectedValue = CultureInfo.CurrentCulture.EnglishName;
            if (cboxCultInfoImport.SelectedIndex == -1)
                cboxCultInfoImport.SelectedIndex = 0;

            // The empty item leaves a column out of the import.
            foreach (ComboBox column in ColumnBoxes())
                foreach (object item in new[] { "", valueL1ComboOut, valueL2ComboOut, valueL3ComboOut, valueL4ComboOut, valueL5ComboOut, valueL6ComboOut, valueL7ComboOut,
                    valueL8ComboOut, valueL9ComboOut, valueL10ComboOut, valueL11ComboOut, valueL12ComboOut, valueL13ComboOut, valueL14ComboOut, valueL15ComboOut })
                    column.Items.Add(item);
        }

        /// <summary>
        /// Lets the user pick a file and reads all of its lines at once with Encoding.Default. The
        /// path box is written only after a successful read, so after a failure both the box and
        /// importLines keep the previous file.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            openFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt|All files (*.*)|*.*";
            if (openFileDlg.ShowDialog() == true)
            {
                try
                {
                    importLines = File.ReadAllLines(openFileDlg.FileName, Encoding.Default);
                    // Set after the read so the box names the file whose lines are loaded; the
                    // import only tests this box for an empty name and never opens the file again.
                    tboxImport.Text = openFileDlg.FileName;
                }
                catch (Exception ex)
                {
                    // Shows only the exception text; nothing is retried, and importLines keeps the
                    // lines of the last successful read.
                    MessageBox.Show(ex.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Opens the numeric and date format settings as a modal child of this window and hands it
        /// the date format file path. The folder is created first so the settings window can write
        /// DateFormats.txt there; CreateDirectory does nothing when the folder already exists.
        /// </summary>
        private void btnNumericFormat_Click(object sender, RoutedEventArgs e)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DateFormatFileName));
            NumericFormatSettingsC numericFormatWin = new NumericFormatSettingsC();
            numericFormatWin.DateFormatFileName = DateFormatFileName;
            numericFormatWin.Owner = this;
            numericFormatWin.ShowDialog();
        }

        /// <summary>
        /// True when some column is mapped to Name and some to Price; otherwise errorCode tells
        /// which is missing.
        /// </summary>
        private bool Importable()
        {
            // Scans every column box; several boxes may map to Name or to Price, and one of each
            // is enough to pass.
            bool hasName = false, hasPrice = false;
            foreach (ComboBox column in ColumnBoxes())
            {
                // Reference comparison on object: it matches only the item objects added in
                // Window_Loaded, which the box hands back as SelectedValue. An empty selection,
                // the empty item or null never matches.
                if (column.SelectedValue == valueL1ComboOut) hasName = true;
                if (column.SelectedValue == valueL5ComboOut) hasPrice = true;
            }
            // Example: Name chosen but no Price gives 0 + 10 = 10, Price but no Name gives 1 + 0 =
            // 1, neither gives 11, and only both mapped give 0, the single value for which this
            // returns true.
            errorCode = (hasName ? 0 : 1) + (hasPrice ? 0 : 10);
            return errorCode == 0;
        }

        /// <summary>
        /// Reads the first and last row (an empty last means to the end) into
        /// tboxImportedRowBI/EI; warns and returns false when they or the delimiter are not valid.
        /// </summary>
        private bool ValidateImportedRowBE()
        {
            // Defaults used when a box is left empty: first row 1 and last row int.MaxValue, which
            // means up to the end of the file.
            int first = 1, last = int.MaxValue;
            // Checked before the row boxes, since the split loop needs a non-empty delimiter to
            // make progress and an import with a valid range but no delimiter must not start.
            if (separator == "")
            {
                MessageBox.Show("Please enter the delimiter.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // A box is parsed only when it holds more than spaces; int.TryParse accepts
            // surrounding white space and a sign. Example: first "3" and last "" give rows 3 to
            // the end; first "5" with last "2", or first "0", give the warning, because rows are
            // 1-based and the range may not be reversed. A failed parse short-circuits before the
            // range tests.
            if ((tboxRowBI.Text.Trim() != "" && !int.TryParse(tboxRowBI.Text, out first)) || (tboxRowEI.Text.Trim() != "" && !int.TryParse(tboxRowEI.Text, out last)) || first < 1 || last < first)
            {
                MessageBox.Show("Please enter a valid first and last row.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // Written only on success, so after a refused entry the fields keep the range of the
            // last accepted import; that old range is never used, because the import stops when
            // this returns false.
            tboxImportedRowBI = first;
            tboxImportedRowEI = last;
            return true;
        }

        /// <summary>
        /// Parses a price with the chosen culture, or with the separators of the "Date and currency
        /// format" settings; the value is left in priceD.
        /// </summary>
        private bool ConvertablePrice(string text)
        {
            // Delegates to ParsePrice with the culture chosen for this import. The parsed value
            // goes to the priceD field instead of being returned, so each caller must read priceD
            // before it calls again.
            return ParsePrice(selectedCulture, text, out priceD);
        }

        /// <summary>
        /// Escapes the characters that are special inside a regex character class (\ ] [ ^ -),
        /// so each character of a removal set stands for itself in "[" + set + "]".
        /// </summary>
        internal static string CharClassText(string chars)
        {
            // Example: "a-z]" becomes "a\-z\]", so the class "[a\-z\]]" removes exactly the four
            // characters a, -, z and ] instead of the range a to z. Characters outside the five
            // listed, § included, pass through unchanged.
            return Regex.Replace(chars, @"[\\\]\[\^-]", @"\$0");
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without importing; Window_Closing still records the window size.
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stores the size only in the normal state, so a maximized or minimized window never
            // leaves its size as the next default.
            if (WindowState == WindowState.Normal)
            {
                // Removed first so the two Add calls below never meet keys left by an earlier
                // close of this window.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", ActualHeight);
            }
        }

        /// <summary>
        /// Runs the whole import: prepares the removal sets, loads the message texts, picks the
        /// culture, validates, converts rows, reports counts, shows the review window, then
        /// restores the removal sets and sorts categories and accounts. MainWindow.RemovedAll and
        /// RemovedPrice are changed at the start and set back near the end of this method, on the
        /// warning paths as well.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Fix before Import
            string removedAll = MainWindow.RemovedAll, removedPrice = MainWindow.RemovedPrice;
            // An empty set would build the pattern "[]", which .NET regex rejects as an
            // unterminated set, so a set holding only § is used; rows then lose only that
            // character when nothing was configured.
            if (MainWindow.RemovedAll == "") { MainWindow.RemovedAll = "§"; }
            // Same placeholder rule for the price-only removal set. Both sets are escaped for the
            // regex character class and restored after the import, including on the warning paths.
            if (MainWindow.RemovedPrice == "") { MainWindow.RemovedPrice = "§"; }
            // Escaped after the empty test so that every character typed in the settings is
            // removed literally and none of them can form a range or close the class; see
            // CharClassText.
            MainWindow.RemovedAll = CharClassText(MainWindow.RemovedAll);
            MainWindow.RemovedPrice = CharClassText(MainWindow.RemovedPrice);

            // Default English texts; each is replaced below when MainWindow.Lang has its key, so a
            // language table missing some keys still yields readable messages.
            string TextSwapedTrans = "transaction(s) was skipped due to missing description or price."; //, 1724
            string TextUnabletoconvert = "Unable to convert";                                           //, 1725
            string TextBecauseofamiss  = "transaction's date due to the unknown date format. Please set the 'Date and currency format'."; //, 1726
            string TextNOTransact = "Number of imported transactions:";                                // , 1727
            string Nolfilename = "Please enter the imported file name."; //, 1728
            string TNameColum = "Import is not possible. Please identify the Name column.";//, 1729
            string TPriceColum = "Import is not possible. Please identify the Price column."; //, 1730
            string txtInformation = "Information";//, 9801
            string txtWarning = "Warning"; //, 9800
            string TNamPrColum = "Import is not possible. Please identify the Name and Price column."; //, 1731
            string WrongPrice = "transaction(s) was skipped due to wrong price format."; //, 1741
            // TryGetValue leaves the default text in place when the key is missing, and the out
            // variable is only used when the lookup succeeds.
            if (MainWindow.Lang.TryGetValue("1724", out string value24)) TextSwapedTrans = value24;
            if (MainWindow.Lang.TryGetValue("1725", out string value25)) TextUnabletoconvert = value25;
            if (MainWindow.Lang.TryGetValue("1726", out string value26)) TextBecauseofamiss = value26;
            if (MainWindow.Lang.TryGetValue("1727", out string value27)) TextNOTransact = value27;
            if (MainWindow.Lang.TryGetValue("1728", out string value28)) Nolfilename = value28;
            if (MainWindow.Lang.TryGetValue("1729", out string value29)) TNameColum = value29;
            if (MainWindow.Lang.TryGetValue("1730", out string value30)) TPriceColum = value30;
            if (MainWindow.Lang.TryGetValue("9801", out string value0)) txtInformation = value0;
            if (MainWindow.Lang.TryGetValue("9800", out string value1)) txtWarning = value1;
            if (MainWindow.Lang.TryGetValue("1731", out string value31)) TNamPrColum = value31;
            if (MainWindow.Lang.TryGetValue("1741", out string value41)) WrongPrice = value41;

            //Use default culture info
            if (cboxCultInfoImport.SelectedIndex != -1)
            {
                // The box index maps into CultInfosOrderedByName2, which holds the same cultures
                // in the same order. Passing false for useUserOverride makes the culture use its
                // built-in separators and names instead of any user overrides in the system
                // settings.
                selectedCulture = new CultureInfo(CultInfosOrderedByName2[cboxCultInfoImport.SelectedIndex].Code, false);
            }
            else
            {
                // Reached only when nothing is selected; Window_Loaded normally prevents that by
                // falling back to index 0.
                selectedCulture = CultureInfo.CurrentCulture;
            }
            // Evaluated left to right with short-circuit: Importable runs first and sets
            // errorCode, ValidateImportedRowBE runs and warns only when the columns are fine, and
            // the file name is tested last. So with no Name column and no file name only the
            // file-name warning appears, and after a row-range warning with a file name present
            // errorCode is 0 and the final branch shows nothing more.
            if ((Importable() == true) && (ValidateImportedRowBE() == true) && (tboxImport.Text != ""))
            {
                int swappedTransactionCount = 0; // No description or price
                int addedTransacCount = 0;       // Imported transactions
                int lineIndex = 0;
                // Counts failing date cells, not rows: a row with two Date columns that both fail
                // adds 2. Such a row is still imported, with today's date.
                int wrongDateFormat = 0;
                int wrongPriceFormat = 0;        // Skipped, not valid number
                foreach (var tempLine in importLines)
                {
                    lineIndex++;
                    if (lineIndex >= tboxImportedRowBI)
                    {
                        // Stops at the first line past the last row; with the default int.MaxValue
                        // this test never succeeds and the loop runs to the end of importLines.
                        if (lineIndex > tboxImportedRowEI)   // if not '-1' , line ending is given
                        {
                            break;
                        }
                        // Splits the line at every occurrence of the delimiter text, left to
                        // right, with no quote handling. Example with ";": "Milk;Food;;12,5" gives
                        // "Milk", "Food", "" and "12,5"; a trailing ";" adds an empty last field,
                        // and a line without ";" gives one field holding the whole line, so
                        // columnContents always has at least one entry.
                        var columns = tempLine;
                        var columnContents = new List<string>();
                        columnContents.Clear();
                        while (true)
                        {                            
                            int pos1 = columns.IndexOf(separator);
                            if (pos1 == -1)
                            {
                                columnContents.Add(columns);
                                break;
                            }
                            else
                            {
                                columnContents.Add(columns.Substring(0, pos1));
                                // Cuts the field and its delimiter off the front of the rest;
                                // every pass removes at least the delimiter's length, which is
                                // what makes the loop end.
                                columns = columns.Remove(0, pos1 + separator.Length) ;
                            }
                        }

                        // Per-row defaults: a field whose column is missing from the row or not
                        // mapped keeps these values.
                        string newName = "";      // Name of transaction
                        string newCategory = "";
                        string newSubCategory = "";
                        // Kept as the date when no Date column exists, the row is too short to
                        // reach it, or parsing fails.
                        DateTime newDate = DateTime.Today;
                        // Marker for "no price": if no Price column yields a value, the row is
                        // counted as skipped further down. Importable already ensured that some
                        // box maps to Price, so this mostly catches rows shorter than the Price
                        // column's position.
                        decimal newPrice = 0.000001m;
                        // A multiplier of 1 leaves the price unchanged; the stored price is always
                        // newPrice * newMultiplier.
                        decimal newMultiplier = 1m;
                        string newcbEx1 = "";
                        string newcbEx2 = "";
                        string newcbEx3 = "";
                        string newcbEx4 = "";
                        string newcbEx5 = "";
                        string newcbEx6 = "";
                        string newcbEx7 = "";
                        string newcbEx8 = "";
                        string newNote = "";

                        byte newTransType = 0;      // 0 - outcome (cost) 1 - income
                        string newAccount = "";

                        // 278 slots; the day-first list takes 282. Both branches fill every slot.
                        // DateTime.TryParseExact tries the formats in order, and the first match
                        // wins.
                        string[] formats = new string[278] ;
                        // Picks the month-first pattern list by the English name shown in the
                        // culture box, for exactly these four names; any other culture, other
                        // English variants included, gets the day-first list. The selected culture
                        // still supplies the month names for the MMM and MMMM patterns in both
                        // lists.
                        if ((cboxCultInfoImport.SelectedValue.ToString() == "English (United States)") || (cboxCultInfoImport.SelectedValue.ToString() == "Hungarian") || (cboxCultInfoImport.SelectedValue.ToString() == "Hungarian (Hungary)") || (cboxCultInfoImport.SelectedValue.ToString() == "Chinese"))
                        {
                            // With DateTimeStyles.None no surrounding white space is allowed,
                            // which is why variants with a leading space follow the plain ones: "
                            // M.d.yyyy" accepts " 3.15.2024". A single M or d reads one or two
                            // digits, so "3.15.2024" and "03.15.2024" both match this first
                            // pattern as 15 March 2024.
                            formats[0] = "M.d.yyyy";
                            formats[1] = " M.d.yyyy";
                            formats[2] = "M. d.yyyy";
                            formats[3] = " M. d.yyyy";
                            // MM and dd require exactly two digits, so these forms match only text
                            // that the one-letter forms above would also have accepted; their
                            // place after them does not change any result.
                            formats[4] = "M.dd.yyyy";
                            formats[5] = " M.dd.yyyy";
                            formats[6] = "MM.d.yyyy";
                            formats[7] = "MM. d.yyyy";
                            formats[8] = "MM.dd.yyyy";
                            formats[9] = "MMM.d.yyyy";
                            // MMM and MMMM take the abbreviated and full month names of
                            // selectedCulture, so under English (United States) "Mar.15.2024"
                            // matches this pattern and "March.15.2024" the full-name form below.
                            formats[10] = "MMM. d.yyyy";
                            formats[11] = "MMM.dd.yyyy";
                            formats[12] = "MMMM.d.yyyy";
                            formats[13] = "MMMM. d.yyyy";
                            formats[14] = "MMMM.dd.yyyy";
                            // Year-first forms follow the month-first ones; "2024.3.15" fails
                            // every pattern above, since yyyy needs four digits and M at most two,
                            // and matches here.
                            formats[15] = "yyyy.M.d";
                            formats[16] = "yyyy. M.d";
                            formats[17] = "yyyy.M. d";
                            formats[18] = "yyyy. M. d";
                            formats[19] = "yyyy.M.dd";
                            formats[20] = "yyyy. M.dd";
                            formats[21] = "yyyy.MM.d";
                            formats[22] = "yyyy.MM. d";
                            formats[23] = "yyyy.MM.dd";
                            formats[24] = "yyyy.MMM.d";
                            formats[25] = "yyyy.MMM. d";
                            formats[26] = "yyyy.MMM.dd";
                            formats[27] = "yyyy.MMMM.d";
                            formats[28] = "yyyy.MMMM. d";
                            formats[29] = "yyyy.MMMM.dd";
                            // The same set with dashes; only the month-first forms get
                            // leading-space variants, while the year-first dash forms below have
                            // none.
                            formats[30] = "M-d-yyyy";
                            formats[31] = " M-d-yyyy";
                            formats[32] = "M- d-yyyy";
                            formats[33] = " M- d-yyyy";
                            formats[34] = "M-dd-yyyy";
                            formats[35] = " M-dd-yyyy";
                            formats[36] = "MM-d-yyyy";
                            formats[37] = "MM- d-yyyy";
                            formats[38] = "MM-dd-yyyy";
                            formats[39] = "MMM-d-yyyy";
                            formats[40] = "MMM- d-yyyy";
                            formats[41] = "MMM-dd-yyyy";
                            formats[42] = "MMMM-d-yyyy";
                            formats[43] = "MMMM- d-yyyy";
                            formats[44] = "MMMM-dd-yyyy";
                            formats[45] = "yyyy-M-d";
                            formats[46] = "yyyy-M-dd";
                            formats[47] = "yyyy-MM-d";
                            formats[48] = "yyyy-MM-dd";
                            formats[49] = "yyyy-MMM-d";
                            formats[50] = "yyyy-MMM-dd";
                            formats[51] = "yyyy-MMMM-d";
                            formats[52] = "yyyy-MMMM-dd";
                            // Space-separated forms, including doubled spaces such as "3  5 2024",
                            // which a single-space pattern rejects because each literal space must
                            // match exactly.
                            formats[53] = "M d yyyy";
                            formats[54] = " M d yyyy";
                            formats[55] = "M  d yyyy";
                            formats[56] = " M  d yyyy";
                            formats[57] = "M dd yyyy";
                            formats[58] = " M dd yyyy";
                            formats[59] = "MM d yyyy";
                            formats[60] = "MM  d yyyy";
                            formats[61] = "MM dd yyyy";
                            formats[62] = "MMM d yyyy";
                            formats[63] = "MMM  d yyyy";
                            formats[64] = "MMM dd yyyy";
                            formats[65] = "MMMM d yyyy";
                            formats[66] = "MMMM  d yyyy";
                            formats[67] = "MMMM dd yyyy";
                            formats[68] = "yyyy M d";
                            formats[69] = "yyyy  M d";
                            formats[70] = "yyyy M  d";
                            formats[71] = "yyyy  M  d";
                            formats[72] = "yyyy M dd";
                            formats[73] = "yyyy MM d";
                            formats[74] = "yyyy MM  d";
                            formats[75] = "yyyy MM dd";
                            formats[76] = "yyyy MMM d";
                            formats[77] = "yyyy MMM  d";
                            formats[78] = "yyyy MMM dd";
                            formats[79] = "yyyy MMMM d";
                            formats[80] = "yyyy MMMM  d";
                            formats[81] = "yyyy MMMM dd";
                            // Slash forms; "3/15/2024" fails the dot, dash and space groups and
                            // matches the first pattern here.
                            formats[82] = "M/d/yyyy";
                            formats[83] = " M/d/yyyy";
                            formats[84] = "M/ d/yyyy";
                            formats[85] = " M/ d/yyyy";
                            formats[86] = "M/dd/yyyy";
                            formats[87] = "MM/d/yyyy";
                            formats[88] = "MM/ d/yyyy";
                            formats[89] = "MM/dd/yyyy";
                            formats[90] = "MMM/d/yyyy";
                            formats[91] = "MMM/ d/yyyy";
                            formats[92] = "MMM/dd/yyyy";
                            formats[93] = "MMMM/d/yyyy";
                            formats[94] = "MMMM/ d/yyyy";
                            formats[95] = "MMMM/dd/yyyy";
                            formats[96] = "yyyy/M/d";
                            formats[97] = "yyyy/ M/d";
                            formats[98] = "yyyy/M/ d";
                            formats[99] = "yyyy/ M/ d";
                            formats[100] = "yyyy/M/dd";
                            formats[101] = "yyyy/MM/d";
                            formats[102] = "yyyy/MM/ d";
                            formats[103] = "yyyy/MM/dd";
                            formats[104] = "yyyy/MMM/d";
                            formats[105] = "yyyy/MMM/ d";
                            formats[106] = "yyyy/MMM/dd";
                            formats[107] = "yyyy/MMMM/d";
                            formats[108] = "yyyy/MMMM/ d";
                            formats[109] = "yyyy/MMMM/dd";
                            // Forms with a trailing dot, as in "3.15.2024."; an exact match
                            // requires that dot, and the plain forms above reject it as extra
                            // text, so both sets are needed.
                            formats[110] = "M.d.yyyy.";
                            formats[111] = " M.d.yyyy.";
                            formats[112] = "M. d.yyyy.";
                            formats[113] = " M. d.yyyy.";
                            formats[114] = "M.dd.yyyy.";
                            formats[115] = "MM.d.yyyy.";
                            formats[116] = "MM. d.yyyy.";
                            formats[117] = "MM.dd.yyyy.";
                            formats[118] = "MMM.d.yyyy.";
                            formats[119] = "MMM. d.yyyy.";
                            formats[120] = "MMM.dd.yyyy.";
                            formats[121] = "MMMM.d.yyyy.";
                            formats[122] = "MMMM. d.yyyy.";
                            formats[123] = "MMMM.dd.yyyy.";
                            formats[124] = "yyyy.M.d.";
                            formats[125] = "yyyy. M.d.";
                            formats[126] = "yyyy.M. d.";
                            formats[127] = "yyyy. M. d.";
                            formats[128] = "yyyy.M.dd.";
                            formats[129] = "yyyy. M.dd.";
                            formats[130] = "yyyy.MM.d.";
                            formats[131] = "yyyy.MM. d.";
                            formats[132] = "yyyy.MM.dd.";
                            formats[133] = "yyyy.MMM.d.";
                            formats[134] = "yyyy.MMM. d.";
                            formats[135] = "yyyy.MMM.dd.";
                            formats[136] = "yyyy.MMMM.d.";
                            formats[137] = "yyyy.MMMM. d.";
                            formats[138] = "yyyy.MMMM.dd.";
                            // From here the two-digit-year copies of the groups above follow in
                            // the same order; a yy year is placed in a century by the calendar of
                            // selectedCulture, and yy requires exactly two digits.
                            formats[139] = "M.d.yy";
                            formats[140] = " M.d.yy";
                            formats[141] = "M. d.yy";
                            formats[142] = " M. d.yy";
                            formats[143] = "M.dd.yy";
                            formats[144] = " M.dd.yy";
                            formats[145] = "MM.d.yy";
                            formats[146] = "MM. d.yy";
                            formats[147] = "MM.dd.yy";
                            formats[148] = "MMM.d.yy";
                            formats[149] = "MMM. d.yy";
                            formats[150] = "MMM.dd.yy";
                            formats[151] = "MMMM.d.yy";
                            formats[152] = "MMMM. d.yy";
                            formats[153] = "MMMM.dd.yy";
                            formats[154] = "yy.M.d";
                            formats[155] = "yy. M.d";
                            formats[156] = "yy.M. d";
                            formats[157] = "yy. M. d";
                            formats[158] = "yy.M.dd";
                            formats[159] = "yy. M.dd";
                            formats[160] = "yy.MM.d";
                            formats[161] = "yy.MM. d";
                            formats[162] = "yy.MM.dd";
                            formats[163] = "yy.MMM.d";
                            formats[164] = "yy.MMM. d";
                            formats[165] = "yy.MMM.dd";
                            formats[166] = "yy.MMMM.d";
                            formats[167] = "yy.MMMM. d";
                            formats[168] = "yy.MMMM.dd";
                            formats[169] = "M-d-yy";
                            formats[170] = " M-d-yy";
                            formats[171] = "M- d-yy";
                            formats[172] = " M- d-yy";
                            formats[173] = "M-dd-yy";
                            formats[174] = " M-dd-yy";
                            formats[175] = "MM-d-yy";
                            formats[176] = "MM- d-yy";
                            formats[177] = "MM-dd-yy";
                            formats[178] = "MMM-d-yy";
                            formats[179] = "MMM- d-yy";
                            formats[180] = "MMM-dd-yy";
                            formats[181] = "MMMM-d-yy";
                            formats[182] = "MMMM- d-yy";
                            formats[183] = "MMMM-dd-yy";
                            // Order decides ambiguous text: "12-3-24" already matched "M-d-yy"
                            // above as 3 December 2024, so it never reaches this pattern, which
                            // would read it as 24 March 2012. "24-3-15" fails above, because 24 is
                            // no month, and is read here as 15 March 2024.
                            formats[184] = "yy-M-d";
                            formats[185] = "yy-M-dd";
                            formats[186] = "yy-MM-d";
                            formats[187] = "yy-MM-dd";
                            formats[188] = "yy-MMM-d";
                            formats[189] = "yy-MMM-dd";
                            formats[190] = "yy-MMMM-d";
                            formats[191] = "yy-MMMM-dd";
                            formats[192] = "M d yy";
                            formats[193] = " M d yy";
                            formats[194] = "M  d yy";
                            formats[195] = " M  d yy";
                            formats[196] = "M dd yy";
                            formats[197] = " M dd yy";
                            formats[198] = "MM d yy";
                            formats[199] = "MM  d yy";
                            formats[200] = "MM dd yy";
                            formats[201] = "MMM d yy";
                            formats[202] = "MMM  d yy";
                            formats[203] = "MMM dd yy";
                            formats[204] = "MMMM d yy";
                            formats[205] = "MMMM  d yy";
                            formats[206] = "MMMM dd yy";
                            formats[207] = "yy M d";
                            formats[208] = "yy  M d";
                            formats[209] = "yy M  d";
                            formats[210] = "yy  M  d";
                            formats[211] = "yy M dd";
                            formats[212] = "yy MM d";
                            formats[213] = "yy MM  d";
                            formats[214] = "yy MM dd";
                            formats[215] = "yy MMM d";
                            formats[216] = "yy MMM  d";
                            formats[217] = "yy MMM dd";
                            formats[218] = "yy MMMM d";
                            formats[219] = "yy MMMM  d";
                            formats[220] = "yy MMMM dd";
                            // Two-digit slash forms; "3/15/24" is read here as 15 March of the
                            // year the culture's calendar assigns to 24.
                            formats[221] = "M/d/yy";
                            formats[222] = " M/d/yy";
                            formats[223] = "M/ d/yy";
                            formats[224] = " M/ d/yy";
                            formats[225] = "M/dd/yy";
                            formats[226] = "MM/d/yy";
                            formats[227] = "MM/ d/yy";
                            formats[228] = "MM/dd/yy";
                            formats[229] = "MMM/d/yy";
                            formats[230] = "MMM/ d/yy";
                            formats[231] = "MMM/dd/yy";
                            formats[232] = "MMMM/d/yy";
                            formats[233] = "MMMM/ d/yy";
                            formats[234] = "MMMM/dd/yy";
                            formats[235] = "yy/M/d";
                            formats[236] = "yy/ M/d";
                            formats[237] = "yy/M/ d";
                            formats[238] = "yy/ M/ d";
                            formats[239] = "yy/M/dd";
                            formats[240] = "yy/MM/d";
                            formats[241] = "yy/MM/ d";
                            formats[242] = "yy/MM/dd";
                            formats[243] = "yy/MMM/d";
                            formats[244] = "yy/MMM/ d";
                            formats[245] = "yy/MMM/dd";
                            formats[246] = "yy/MMMM/d";
                            formats[247] = "yy/MMMM/ d";
                            formats[248] = "yy/MMMM/dd";
                            formats[249] = "M.d.yy.";
                            formats[250] = " M.d.yy.";
                            formats[251] = "M. d.yy.";
                            formats[252] = " M. d.yy.";
                            formats[253] = "M.dd.yy.";
                            formats[254] = "MM.d.yy.";
                            formats[255] = "MM. d.yy.";
                            formats[256] = "MM.dd.yy.";
                            formats[257] = "MMM.d.yy.";
                            formats[258] = "MMM. d.yy.";
                            formats[259] = "MMM.dd.yy.";
                            formats[260] = "MMMM.d.yy.";
                            formats[261] = "MMMM. d.yy.";
                            formats[262] = "MMMM.dd.yy.";
                            // Last group of the month-first list: year-first two-digit forms with
                            // a trailing dot, ending at the final slot, 277.
                            formats[263] = "yy.M.d.";
                            formats[264] = "yy. M.d.";
                            formats[265] = "yy.M. d.";
                            formats[266] = "yy. M. d.";
                            formats[267] = "yy.M.dd.";
                            formats[268] = "yy. M.dd.";
                            formats[269] = "yy.MM.d.";
                            formats[270] = "yy.MM. d.";
                            formats[271] = "yy.MM.dd.";
                            formats[272] = "yy.MMM.d.";
                            formats[273] = "yy.MMM. d.";
                            formats[274] = "yy.MMM.dd.";
                            formats[275] = "yy.MMMM.d.";
                            formats[276] = "yy.MMMM. d.";
                            formats[277] = "yy.MMMM.dd.";

                        }// end hu
                        else // dd/MM/yyyy
                        {
                            // Day-first list for every culture not named above; this new, larger
                            // array takes the place of the 278-slot one allocated before the
                            // branch.
                            formats = new string[282];
                            // Example: "15.3.2024" matches this first pattern as 15 March 2024,
                            // and "05.03.2024" matches it too, since a single d or M also reads
                            // two digits. "3.15.2024" fails the built-in day-first list, because
                            // no pattern here reads the first number as a month.
                            formats[0] = "d.M.yyyy";
                            formats[1] = " d.M.yyyy";
                            formats[2] = "d. M.yyyy";
                            formats[3] = " d. M.yyyy";
                            formats[4] = "dd.M.yyyy";
                            formats[5] = "dd. M.yyyy";
                            formats[6] = "d.MM.yyyy";
                            formats[7] = " d.MM.yyyy";
                            formats[8] = "dd.MM.yyyy";
                            formats[9] = "d.MMM.yyyy";
                            formats[10] = " d.MMM.yyyy";
                            formats[11] = "dd.MMM.yyyy";
                            formats[12] = "d.MMMM.yyyy";
                            formats[13] = " d.MMMM.yyyy";
                            formats[14] = "dd.MMMM.yyyy";
                            // Space forms with the day first; "15 March 2024" matches "d MMMM
                            // yyyy" below only when the selected culture's full name for that
                            // month is "March".
                            formats[15] = "d M yyyy";
                            formats[16] = " d M yyyy";
                            formats[17] = "d  M yyyy";
                            formats[18] = " d  M yyyy";
                            formats[19] = "dd M yyyy";
                            formats[20] = "dd  M yyyy";
                            formats[21] = "d MM yyyy";
                            formats[22] = " d MM yyyy";
                            formats[23] = "dd MM yyyy";
                            formats[24] = "d MMM yyyy";
                            formats[25] = " d MMM yyyy";
                            formats[26] = "dd MMM yyyy";
                            formats[27] = "d MMMM yyyy";
                            formats[28] = " d MMMM yyyy";
                            formats[29] = "dd MMMM yyyy";
                            // Slash forms; "15/03/2024" fails the dot and space groups and matches
                            // here.
                            formats[30] = "d/M/yyyy";
                            formats[31] = " d/M/yyyy";
                            formats[32] = "d/ M/yyyy";
                            formats[33] = " d/ M/yyyy";
                            formats[34] = "dd/M/yyyy";
                            formats[35] = " d/MM/yyyy";
                            formats[36] = "d/MM/yyyy";
                            formats[37] = " d/MM/yyyy";
                            formats[38] = "dd/MM/yyyy";
                            formats[39] = "d/MMM/yyyy";
                            formats[40] = " d/MMM/yyyy";
                            formats[41] = "dd/MMM/yyyy";
                            formats[42] = "d/MMMM/yyyy";
                            formats[43] = " d/MMMM/yyyy";
                            formats[44] = "dd/MMMM/yyyy";
                            // Trailing-dot forms, as in "15.3.2024."; the plain dot forms reject
                            // the final dot, so these are tried separately.
                            formats[45] = "d.M.yyyy.";
                            formats[46] = " d.M.yyyy.";
                            formats[47] = "d. M.yyyy.";
                            formats[48] = " d. M.yyyy.";
                            formats[49] = "dd.M.yyyy.";
                            formats[50] = "dd. M.yyyy.";
                            formats[51] = "d.MM.yyyy.";
                            formats[52] = " d.MM.yyyy.";
                            formats[53] = "dd.MM.yyyy.";
                            formats[54] = "d.MMM.yyyy.";
                            formats[55] = " d.MMM.yyyy.";
                            formats[56] = "dd.MMM.yyyy.";
                            formats[57] = "d.MMMM.yyyy.";
                            formats[58] = " d.MMMM.yyyy.";
                            formats[59] = "dd.MMMM.yyyy.";
                            // The rest of the list: the dash patterns, the year-first patterns of the month-first list and
                            // all of these again with two-digit years.
                            new[] { "d-M-yyyy", " d-M-yyyy", "d- M-yyyy", " d- M-yyyy", "dd-M-yyyy", "dd- M-yyyy", "d-MM-yyyy", " d-MM-yyyy", "dd-MM-yyyy", "d-MMM-yyyy", " d-MMM-yyyy", "dd-MMM-yyyy", "d-MMMM-yyyy", " d-MMMM-yyyy", "dd-MMMM-yyyy" }.CopyTo(formats, 60);
                            // Copied to slots 75 to 140: 15 dot, 8 dash, 14 space, 14 slash and 15
                            // trailing-dot year-first patterns, 66 in all, so the four-digit half
                            // of the list ends exactly at slot 140.
                            new[] { "yyyy.M.d", "yyyy. M.d", "yyyy.M. d", "yyyy. M. d", "yyyy.M.dd", "yyyy. M.dd", "yyyy.MM.d", "yyyy.MM. d", "yyyy.MM.dd", "yyyy.MMM.d", "yyyy.MMM. d", "yyyy.MMM.dd", "yyyy.MMMM.d", "yyyy.MMMM. d", "yyyy.MMMM.dd", "yyyy-M-d", "yyyy-M-dd", "yyyy-MM-d", "yyyy-MM-dd", "yyyy-MMM-d", "yyyy-MMM-dd", "yyyy-MMMM-d", "yyyy-MMMM-dd", "yyyy M d", "yyyy  M d", "yyyy M  d", "yyyy  M  d", "yyyy M dd", "yyyy MM d", "yyyy MM  d", "yyyy MM dd", "yyyy MMM d", "yyyy MMM  d", "yyyy MMM dd", "yyyy MMMM d", "yyyy MMMM  d", "yyyy MMMM dd", "yyyy/M/d", "yyyy/ M/d", "yyyy/M/ d", "yyyy/ M/ d", "yyyy/M/dd", "yyyy/MM/d", "yyyy/MM/ d", "yyyy/MM/dd", "yyyy/MMM/d", "yyyy/MMM/ d", "yyyy/MMM/dd", "yyyy/MMMM/d", "yyyy/MMMM/ d", "yyyy/MMMM/dd", "yyyy.M.d.", "yyyy. M.d.", "yyyy.M. d.", "yyyy. M. d.", "yyyy.M.dd.", "yyyy. M.dd.", "yyyy.MM.d.", "yyyy.MM. d.", "yyyy.MM.dd.", "yyyy.MMM.d.", "yyyy.MMM. d.", "yyyy.MMM.dd.", "yyyy.MMMM.d.", "yyyy.MMMM. d.", "yyyy.MMMM.dd." }.CopyTo(formats, 75);
                            // Fills slots 141 to 281 with two-digit-year copies of slots 0 to 140
                            // in the same order. Example: slot 141 becomes "d.M.yy" from
                            // "d.M.yyyy", and slot 281 becomes "yy.MMMM.dd." from "yyyy.MMMM.dd.";
                            // every source slot contains yyyy, so each copy differs from its
                            // source.
                            for (int i = 0; i < 141; i++)
                                formats[141 + i] = formats[i].Replace("yyyy", "yy");

                        }

                        // When the system date option is off, a date format file can replace the
                        // first ten patterns, one per line and read as UTF-8. An empty line keeps
                        // the built-in pattern at that index.
                        if ((MainWindow.UseSystemDate == false) && (System.IO.File.Exists(DateFormatFileName)))
                        {
                            // This block sits inside the row loop, so the file is opened and read
                            // again for every imported row and the built-in lists are rebuilt
                            // first each time. The file's lines replace slots from 0 upward in
                            // whichever list was chosen; only the first ten slots can be changed,
                            // and the remaining slots still apply after them.
                            using (var reader = new StreamReader(File.Open(DateFormatFileName, FileMode.Open), Encoding.UTF8))
                            {
                                try
                                {
                                    // ReadLine returns null past the end of the file, and null is
                                    // treated like an empty line, so a file with three lines
                                    // changes at most slots 0 to 2.
                                    for (int index = 0; index < 10; index++)
                                    {
                                        string tempData = reader.ReadLine();
                                        if (!string.IsNullOrEmpty(tempData))
                                        {
                                            formats[index] = tempData;
                                        }
                                    }
                                }
                                catch (EndOfStreamException) { }

                                catch { }
                            }// end of using
                        }




                        if (columnContents.Count > 0)
                        {
                            // Column 1 goes first and later columns follow in order, so when two
                            // boxes map to the same text field the higher column's value wins.
                            // Every text field is cleaned with the RemovedAll class and only Price
                            // uses RemovedPrice. Example: with the double quote in RemovedAll, a
                            // field holding Milk in quotes becomes Milk.
                            if (cboxN1.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    // Tries the cleaned text against every pattern in list order
                                    // and keeps the first match; on failure the cell counts once
                                    // in wrongDateFormat and the row keeps today's date, so it is
                                    // still imported. The catch treats any exception from the call
                                    // the same way as a failed parse.
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else
                                    { 
                                        wrongDateFormat++;
                                        newDate = DateTime.Today;
                                    }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN1.SelectedValue == valueL5ComboOut)
                            {
                                // Price text is cleaned with RemovedPrice only, so characters such
                                // as a currency sign or a thousands mark can be stripped from
                                // prices without touching names. Example: if ParsePrice yields
                                // 12.50 the row is a cost of 12.50; if it yields -12.50 it becomes
                                // an income of 12.50.
                                if (ConvertablePrice(Regex.Replace(columnContents[0], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    // Only a strictly positive value is a cost. Zero falls into
                                    // the income branch as 0, which differs from the no-price
                                    // marker, so such a row is imported as an income of 0.
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }
                                    
                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    // An unparsable price ends the row at once: later columns are
                                    // not read, the row counts only in wrongPriceFormat and not
                                    // among the skipped rows, and date failures already counted
                                    // for this row stay counted.
                                    continue;
                                }
                                 
                            }
                            if (cboxN1.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    // Convert.ToDecimal(string) parses with the current culture,
                                    // not with selectedCulture, so its decimal separator follows
                                    // the current culture. Any failure, an empty cell included,
                                    // sets the multiplier to 1. Example: "2" doubles a price of
                                    // 12.50 to a stored 25.00.
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            // Note columns 1 to 8 fill separate variables here and are joined into
                            // one note only after all fifteen columns have been read.
                            if (cboxN1.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN1.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            // Account is tested after the note fields; the order of the tests
                            // within one column does not matter, since each writes only its own
                            // variable.
                            if (cboxN1.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[0], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }

                        }
                        // *** 2. *******************************************************
                        if (columnContents.Count > 1)
                        {
                            // Column 2, read only when the row split into at least two fields; it
                            // follows the same rules as column 1, and any field it sets replaces
                            // what column 1 set for that field.
                            if (cboxN2.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    // Example with the day-first list: "2024-03-15" fails the
                                    // day-first dash forms, since d reads "20" and then finds a
                                    // digit where the dash should be, and matches "yyyy-M-d" in
                                    // the year-first part.
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN2.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[1], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN2.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN2.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN2.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[1], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 3. ********************************************************
                        if (columnContents.Count > 2)
                        {
                            // Column 3; a row like "Bread;Food" splits into only two fields, so
                            // this and every later column keep the defaults for that row even when
                            // their boxes are mapped.
                            if (cboxN3.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    // Example with the month-first list under English (United
                                    // States): "Mar 15 2024" fails the dot and dash groups and the
                                    // numeric space forms, and matches "MMM d yyyy".
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN3.SelectedValue == valueL5ComboOut)
                            {
                                // Example: with the dollar sign in RemovedPrice, "$12.50" is
                                // cleaned to "12.50" before ParsePrice sees it, while a Name
                                // column containing "$" keeps it unless RemovedAll also holds it.
                                if (ConvertablePrice(Regex.Replace(columnContents[2], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN3.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN3.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN3.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[2], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 4. ******************************************************
                        if (columnContents.Count > 3)
                        {
                            // Column 4; if this box maps to Price and the row has fewer than four
                            // fields, the row ends with the no-price marker and is counted among
                            // the skipped rows.
                            if (cboxN4.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    // A date with a time part, such as "15.03.2024 10:30", matches
                                    // no pattern and falls back to today, because exact parsing
                                    // needs the whole text to fit one pattern.
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN4.SelectedValue == valueL5ComboOut)
                            {
                                // When a row has two Price columns and this one fails, the row is
                                // skipped even though an earlier Price column parsed.
                                if (ConvertablePrice(Regex.Replace(columnContents[3], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN4.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    // A negative multiplier keeps the type taken from the price: a
                                    // cost of 12.50 with multiplier "-1" is stored as -12.50 and
                                    // still marked as cost.
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN4.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN4.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[3], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 5. *******************************
                        if (columnContents.Count > 4)
                        {
                            // Column 5; the box used here, cboxN5, is also the fifth element of
                            // ColumnBoxes, so Importable checks the same mapping that this block
                            // applies.
                            if (cboxN5.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    // A trailing space, as in "15.3.2024 ", matches no pattern
                                    // because DateTimeStyles.None allows none; putting a space in
                                    // RemovedAll would remove it, but also the spaces the
                                    // space-separated patterns need.
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN5.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[4], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN5.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN5.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN5.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[4], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 6. *******************************
                        if (columnContents.Count > 5)
                        {
                            // Column 6 reads columnContents[5]; an empty field here still
                            // overwrites an earlier value of the mapped text field, so an empty
                            // Name here empties a name set by an earlier column and the row is
                            // skipped.
                            if (cboxN6.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN6.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[5], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN6.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN6.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN6.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[5], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 7. *************************
                        if (columnContents.Count > 6)
                        {
                            // Column 7; when this and an earlier column both map to Date, a
                            // successful parse here replaces the date, and a failure here resets
                            // it to today even after an earlier success.
                            if (cboxN7.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    // Month names come from selectedCulture, so text with English
                                    // month names matches the MMM and MMMM patterns only when the
                                    // selected culture uses those same names.
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN7.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[6], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN7.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN7.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN7.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[6], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 8. *******************************
                        if (columnContents.Count > 7)
                        {
                            // Column 8; with Price mapped here and in an earlier column, the parse
                            // here decides both the price and whether the row is cost or income.
                            if (cboxN8.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN8.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[7], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN8.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN8.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN8.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[7], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 9. *******************************
                        if (columnContents.Count > 8)
                        {
                            // Column 9; a Multiplier mapping that fails here resets the multiplier
                            // to 1, even when an earlier column set another value.
                            if (cboxN9.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN9.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[8], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN9.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN9.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN9.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[8], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 10. *******************************
                        if (columnContents.Count > 9)
                        {
                            // Column 10; the fifteen blocks differ only in the box and the field
                            // index, so a change to the column rules has to be made in every block
                            // alike to keep the columns consistent.
                            if (cboxN10.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN10.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[9], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN10.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN10.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN10.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[9], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 11. *******************************
                        if (columnContents.Count > 10)
                        {
                            // Column 11; a line needs at least ten delimiters, and so eleven
                            // fields, for this block to run.
                            if (cboxN11.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN11.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[10], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN11.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN11.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN11.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[10], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 12. *******************************
                        if (columnContents.Count > 11)
                        {
                            // Column 12 reads columnContents[11], the text after the eleventh
                            // delimiter and before the twelfth or the end of the line.
                            if (cboxN12.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN12.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[11], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN12.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN12.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN12.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[11], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 13. *******************************
                        if (columnContents.Count > 12)
                        {
                            // Column 13; the note fields it may fill are joined in Note 1 to Note
                            // 8 order, not in column order, so mapping Note 1 to a late column
                            // still puts it first.
                            if (cboxN13.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN13.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[12], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN13.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN13.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN13.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[12], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 14. *******************************
                        if (columnContents.Count > 13)
                        {
                            // Column 14; an Account mapping here feeds both the account lookup for
                            // automatic accounts and the duplicate test below.
                            if (cboxN14.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN14.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[13], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN14.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN14.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN14.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[13], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *** 15. *******************************
                        if (columnContents.Count > 14)
                        {
                            // Column 15, the last box; fields after the fifteenth in a line are
                            // split off but never read.
                            if (cboxN15.SelectedValue == valueL1ComboOut)
                            {
                                newName = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL2ComboOut)
                            {
                                newCategory = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL3ComboOut)
                            {
                                newSubCategory = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL4ComboOut)
                            {
                                try
                                {
                                    if (DateTime.TryParseExact(Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty), formats, selectedCulture, DateTimeStyles.None, out newDate)) { } else { wrongDateFormat++; newDate = DateTime.Today; }
                                }
                                catch
                                {
                                    wrongDateFormat++;
                                    newDate = DateTime.Today;
                                }
                            }
                            if (cboxN15.SelectedValue == valueL5ComboOut)
                            {
                                if (ConvertablePrice(Regex.Replace(columnContents[14], "[" + MainWindow.RemovedPrice + "]", String.Empty)))
                                {
                                    if (priceD > 0)
                                    {
                                        newPrice = priceD;
                                        newTransType = 0; // Cost 
                                    }
                                    else
                                    {
                                        newPrice = -priceD;  // remove '-' sign
                                        newTransType = 1;   // Income
                                    }

                                }
                                else
                                {
                                    wrongPriceFormat++;
                                    continue;
                                }
                            }
                            if (cboxN15.SelectedValue == valueL6ComboOut)
                            {
                                try
                                {
                                    newMultiplier = Convert.ToDecimal(Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty));
                                }
                                catch
                                {
                                    newMultiplier = 1;
                                }
                            }

                            if (cboxN15.SelectedValue == valueL8ComboOut)
                            {
                                newcbEx1 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL9ComboOut)
                            {
                                newcbEx2 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL10ComboOut)
                            {
                                newcbEx3 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL11ComboOut)
                            {
                                newcbEx4 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL12ComboOut)
                            {
                                newcbEx5 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL13ComboOut)
                            {
                                newcbEx6 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL14ComboOut)
                            {
                                newcbEx7 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL15ComboOut)
                            {
                                newcbEx8 = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                            if (cboxN15.SelectedValue == valueL7ComboOut)
                            {
                                newAccount = Regex.Replace(columnContents[14], "[" + MainWindow.RemovedAll + "]", String.Empty);
                            }
                        }
                        // *******************************
                        newNote = "";
                        // Builds the note from the eight note fields in order, putting ", " only
                        // between non-empty parts. Example: Note 1 "A", Note 2 empty and Note 3
                        // "C" give "A, C"; when all are empty the note stays empty.
                        if (newcbEx1.Length != 0) { newNote += newcbEx1; }
                        if (newcbEx2.Length != 0)
                        {
                            if (newNote.Length != 0) { newNote = newNote + ", " + newcbEx2; }
                            else { newNote = newcbEx2; }
                        }
                        if (newcbEx3.Length != 0)
                        {
                            if (newNote.Length != 0) { newNote = newNote + ", " + newcbEx3; }
                            else { newNote = newcbEx3; }
                        }
                        if (newcbEx4.Length != 0)
                        {
                            if (newNote.Length != 0) { newNote = newNote + ", " + newcbEx4; }
                            else { newNote = newcbEx4; }
                        }
                        if (newcbEx5.Length != 0)
                        {
                            if (newNote.Length != 0) { newNote = newNote + ", " + newcbEx5; }
                            else { newNote = newcbEx5; }
                        }
                        if (newcbEx6.Length != 0)
                        {
                            if (newNote.Length != 0) { newNote = newNote + ", " + newcbEx6; }
                            else { newNote = newcbEx6; }
                        }
                        if (newcbEx7.Length != 0)
                        {
                            if (newNote.Length != 0) { newNote = newNote + ", " + newcbEx7; }
                            else { newNote = newcbEx7; }
                        }
                        if (newcbEx8.Length != 0)
                        {
                            if (newNote.Length != 0) { newNote = newNote + ", " + newcbEx8; }
                            else { newNote = newcbEx8; }
                        }
                        // A row whose name is empty after cleaning, or that still holds the
                        // no-price marker, is counted and dropped; a name made only of removed
                        // characters therefore also skips the row.
                        if (newName == "")
                        {
                            swappedTransactionCount++;
                        } else if (newPrice == 0.000001m)
                        {
                            swappedTransactionCount++;
                        }
                        else
                        {

                            // New Category and SubCategory
                             
                            if (cboxAutoCat.IsChecked == true)
                            {
                                // Searches the category list once: top-level entries (Parent 0)
                                // are matched against the category name, child entries against the
                                // subcategory name and then against their parent. Types must match
                                // too, so a cost category and an income category with the same
                                // name are separate. newCatNumb ends as the number of the matching
                                // top-level category, or of the one created below.
                                bool newCatGo = true;
                                bool newSubCatGo = true;
                                int newCatNumb = 0;
                                for (int i = 0; i < MainWindow.TransCategories.Count; i++)
                                {
                                    // Without a category name nothing is created, because both
                                    // creation tests below also require one; the break only ends
                                    // the search early.
                                    if ( newCategory == "")
                                    {
                                        break;
                                    }
                                    if (MainWindow.TransCategories[i].Parent == 0)
                                    {
                                        if ((MainWindow.TransCategories[i].Name == newCategory) && (MainWindow.TransCategories[i].CategoryType == newTransType))
                                        {
                                            newCatGo = false;
                                            // No break here, so if the list holds the same name
                                            // and type twice at the top level, the last match's
                                            // number is used.
                                            newCatNumb = MainWindow.TransCategories[i].Number;
                                        }
                                    }
                                    else
                                    {
                                        if ((MainWindow.TransCategories[i].Name == newSubCategory) && (MainWindow.TransCategories[i].CategoryType == newTransType))
                                        {
                                            // A child counts only when its own parent entry
                                            // carries the category name and the type, so a
                                            // subcategory of the same name under another category
                                            // does not stop a new one from being created.
                                            for (int j = 0; j < MainWindow.TransCategories.Count; j++)
                                            {
                                                if ((MainWindow.TransCategories[i].Parent == MainWindow.TransCategories[j].Number) && (MainWindow.TransCategories[j].Name == newCategory) && (MainWindow.TransCategories[j].CategoryType == newTransType))
                                                {
                                                    newSubCatGo = false;
                                                    break;
                                                }
                                            }
                                            
                                        }
                                    }
                                    
                                }
                                if ((newCatGo == true) && (newCategory != ""))
                                {
                                    // The new category is added before the subcategory asks for
                                    // its number, and the category's number becomes the
                                    // subcategory's parent.
                                    newCatNumb = NextFreeTransCatNumber();
                                    MainWindow.TransCategories.Add(new TransCat(newTransType, newCatNumb, 0, newCategory));
                                    MainWindow.NeedDocumentSave = true;
                                }
                                // A subcategory is created only together with a category name;
                                // when the category already existed, newCatNumb holds its number
                                // from the search above.
                                if ( (newSubCatGo == true) && (newSubCategory != "")  && (newCategory != ""))
                                {
                                    MainWindow.TransCategories.Add(new TransCat(newTransType, NextFreeTransCatNumber(), newCatNumb, newSubCategory));
                                    MainWindow.NeedDocumentSave = true;
                                }
                            }

                            // New Account
                            if (cboxAutoAcc.IsChecked == true)
                            {
                                // Account names are compared exactly and without regard to cost or
                                // income, unlike categories.
                                bool newAccGo = true;
                                for (int i = 0; i < MainWindow.Accounts.Count; i++)
                                {
                                    if (MainWindow.Accounts[i].Name == newAccount)
                                    {
                                        newAccGo = false;
                                        break;
                                    }
                                }
                                // An account is added only when none has this name, the name is
                                // not empty and the next free number is below 256, so
                                // Convert.ToByte below cannot overflow. Past that limit the row is
                                // still imported with its account name, but no account is created.
                                if ((newAccGo == true) && (newAccount != "") && (NextFreeAccountNumber() < 256))
                                {
                                    MainWindow.Accounts.Add(new Account(Convert.ToByte(NextFreeAccountNumber()), newAccount, "", "Generated by importing", 0, DateTime.Today));
                                    MainWindow.NeedDocumentSave = true;
                                }
                            }
                            // Remove duplicated record by cboxDelDupl.IsChecked  == true)
                            bool duplicatedRecord = false;
                            // Compares with every row TempTransactions holds at this moment, which
                            // this method does not clear first. The price compared is the stored
                            // product of price and multiplier. Example: with the box checked, two
                            // identical lines in one file become one entry.
                            if (cboxDelDupl.IsChecked == true)
                            {
                                foreach (var tempTr in TempTransactions)
                                {
                                    // All eight values must be equal, the type included, so the
                                    // same name and amount once as cost and once as income are
                                    // kept as two rows.
                                    if ((newTransType == tempTr.IE) && (newName == tempTr.Name) && (newPrice * newMultiplier == tempTr.Price) && (newDate == tempTr.Date) && (newCategory == tempTr.Category) && (newSubCategory == tempTr.SubCategory) && (newAccount == tempTr.Account) && (newNote == tempTr.Note))
                                    {
                                        duplicatedRecord = true;
                                        break;
                                    }
                                }

                            }
                            // A duplicate is dropped without being counted anywhere, so
                            // addedTransacCount covers only rows actually added.
                            if (duplicatedRecord == false)
                            {
                                // The amount stored is the product: 12.50 with multiplier 2 is
                                // stored as 25.00, and the type comes from the price's sign.
                                TempTransactions.Add(new Transact(newTransType, newName, newPrice * newMultiplier, newDate, newCategory, newSubCategory, newAccount, newNote, 0, false, "", "", "", "", "", ""));
                                addedTransacCount++;
                            }
                            
                        }
                    }
                }
                // Warnings appear one after another in this order: skipped rows, failed dates,
                // failed prices; each is shown only when its count is above 0.
                if (swappedTransactionCount > 0)
                {
                    MessageBox.Show(swappedTransactionCount.ToString() + " " + TextSwapedTrans, txtWarning, MessageBoxButton.OK, MessageBoxImage.Warning); //Warning
                }

                if (wrongDateFormat > 0)
                {
                    MessageBox.Show(TextUnabletoconvert + " " + wrongDateFormat.ToString() + " " + TextBecauseofamiss, txtWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation); // Setting warning
                }

                if (wrongPriceFormat > 0)
                {
                    MessageBox.Show(wrongPriceFormat.ToString() + " " + WrongPrice, txtWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation); // Setting warning
                }


                
                // The review window opens only when at least one row was added in this run;
                // otherwise a message reports the count.
                if (addedTransacCount > 0) { 
                    // ****************** Imported transactions list *****************************
                        ImportedTransC importedTransWin = new ImportedTransC();
                        // The start value is overwritten by TryGetValue; the window's own default
                        // size stays whenever a key is missing.
                        double ImpoWinSizeValue = 0;
                        // Uses the same "W" and "H" key scheme that Window_Closing uses for this
                        // window.
                        if (MainWindow.winSizes.TryGetValue(importedTransWin.WinName + "W", out ImpoWinSizeValue)) importedTransWin.Width = ImpoWinSizeValue;
                        if (MainWindow.winSizes.TryGetValue(importedTransWin.WinName + "H", out ImpoWinSizeValue)) importedTransWin.Height = ImpoWinSizeValue;
                        importedTransWin.Owner = this;
                        importedTransWin.ShowDialog();
                        // The review window leaves its button in the static ImportedTransButton.
                        // Load and Cancel reset it and close this window too; Back keeps this
                        // window open with its settings and leaves "Back" stored.
                        if ((ImportedTransButton == "Load") || (ImportedTransButton == "Cancel"))
                        {
                            ImportedTransButton = "";
                        Close();
                        }
                }
                else { // message element
                    // Here addedTransacCount is always 0, so this message reports that nothing was
                    // imported.
                    MessageBox.Show(TextNOTransact + " " + addedTransacCount.ToString(), txtInformation, MessageBoxButton.OK, MessageBoxImage.Information); // Informational
                    
                    
                }
                 // *************************************************************************
            } else if (tboxImport.Text == "")
            {
                // Reached when the test chain failed and no file name is set; this message takes
                // precedence over the column warnings below.
                MessageBox.Show(Nolfilename, txtWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation); // Setting warning
            }
            else
            {
                // errorCode chooses the text; after a refused delimiter or row range it is 0, and
                // none of the three messages shows.
                if (errorCode == 1) { MessageBox.Show(TNameColum, txtWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation); } // Setting warning
                if (errorCode == 10) { MessageBox.Show(TPriceColum, txtWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation); } // Setting warning
                if (errorCode == 11) { MessageBox.Show(TNamPrColum, txtWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation); } // Setting warning
            }
            // Restore the removed character settings after import
            MainWindow.RemovedAll = removedAll;
            // Undoes the placeholder and escaping set at the start, so the saved settings stay as typed.
            MainWindow.RemovedPrice = removedPrice;

            // Runs on every path through this method, warning paths included, after the removal
            // sets are restored, so categories and accounts created during the import are put in
            // order.
            SortingCategories();
            SortingAccounts();



        }
    }

    /// <summary>
    /// A culture of the import windows' culture list: Name as the list shows it (its English
    /// name), Code as CultureInfo takes it.
    /// </summary>
    public class CultInfo
    {
        public string Name { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Lists every culture .NET reports, neutral and specific, as English name plus culture
        /// code, sorted by ordinal comparison of the English names, which is the order the culture
        /// box shows. Ordinal order compares character codes, so upper-case letters sort before
        /// lower-case ones.
        /// </summary>
        public static List<CultInfo> OrderedByName()
        {
            List<CultInfo> cultInfos = new List<CultInfo>();
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
                cultInfos.Add(new CultInfo { Name = culture.EnglishName, Code = culture.Name });
            cultInfos.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
            return cultInfos;
        }
    }
}
