/*
 * Lets the user pick a QIF file, a culture and which transaction field each of fifteen column
 * boxes stands for, and checks those choices. Browse reads the whole file and passes its lines to
 * QIFReader.Read, which yields the QIF records held in importedQIFTrans. Importable checks the
 * column mapping, ValidateImportedRowBE checks the record range, and ParsePrice turns amount text
 * into a decimal. All column boxes share one item order, and their SelectionChanged handlers use
 * matching indices to keep a field from staying in two boxes. Static helpers sort MainWindow's
 * shared category and account collections in place and find the lowest unused number, and closing
 * stores the window size in MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Path = System.IO.Path;
using Application = System.Windows.Application;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using System.Windows.Markup;
using System.Windows.Threading;
using Microsoft.Win32;

namespace obbevan
{
    public partial class ImportWindowQIFC : Window
    {
        /// <summary>
        /// Prefix for the two keys Window_Closing writes to MainWindow.winSizes,
        /// "ImportWindowQIFCW" and "ImportWindowQIFCH".
        /// </summary>
        public string WinName = "ImportWindowQIFC";
        /// <summary>
        /// The rows read from the file, reviewed in ImportedQIFTransC before they are loaded.
        /// </summary>
        public static List<Transact> TempTransactions = new List<Transact>();
        /// <summary>
        /// The button that closed ImportedQIFTransC: "Load", "Back" or "Cancel".
        /// </summary>
        public static string ImportedTransButton = "";
        /// <summary>
        /// The culture ConvertablePrice passes to ParsePrice; it starts as the thread's current
        /// culture at the moment the window object is created.
        /// </summary>
        private System.Globalization.CultureInfo selectedCulture = System.Globalization.CultureInfo.CurrentCulture;
        /// <summary>
        /// Filled in Window_Loaded from CultInfo.OrderedByName, and the Name of each entry becomes
        /// an item of cboxCultInfoImport in the same order.
        /// </summary>
        private List<CultInfo> CultInfosOrderedByName2 = new List<CultInfo>();
        /// <summary>
        /// Records from the last file that parsed; it is replaced only when QIFReader.Read returns,
        /// so a file that fails leaves the earlier records in place.
        /// </summary>
        private List<QIFTrans> importedQIFTrans = new List<QIFTrans>();
        // 1-based first and last record to import, both included.
        private int tboxImportedRowBI = 1, tboxImportedRowEI = int.MaxValue;
        /// <summary>
        /// Lies in the user's roaming application-data folder, inside the program's folder;
        /// btnNumericFormat_Click creates that folder and hands this path to the settings window.
        /// </summary>
        private string DateFormatFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MainWindow.programFolderName, "DateFormats.txt");
        // The items of every column box; the import compares SelectedValue with these very objects.
        private object valueL1ComboOut = "Name", valueL2ComboOut = "Category", valueL3ComboOut = "Subcategory", valueL4ComboOut = "Date",
            valueL5ComboOut = "Price", valueL6ComboOut = "Account", valueL7ComboOut = "Note", valueL8ComboOut = "Address 1",
            valueL9ComboOut = "Address 2", valueL10ComboOut = "Address 3", valueL11ComboOut = "Address 4", valueL12ComboOut = "Address 5",
            valueL13ComboOut = "Address 6", valueL14ComboOut = "Tag";
        /// <summary>
        /// Output of ConvertablePrice; after a failed parse it holds 0, because ParsePrice sets its
        /// out value to 0 first and TryParse also writes 0 on failure.
        /// </summary>
        private decimal priceD;
        // 1 = no Name column, 10 = no Price column, 11 = neither.
        private int errorCode;
        /// <summary>
        /// One dialog instance serves every Browse click, and its FileName is read right after
        /// ShowDialog returns true.
        /// </summary>
        private OpenFileDialog openFileDlg = new OpenFileDialog();

        public ImportWindowQIFC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new array on each call, always in the order cboxN1 to cboxN15, so Window_Loaded
        /// and Importable walk the same fifteen boxes.
        /// </summary>
        private ComboBox[] ColumnBoxes()
        {
            return new[] { cboxN1, cboxN2, cboxN3, cboxN4, cboxN5, cboxN6, cboxN7, cboxN8, cboxN9, cboxN10, cboxN11, cboxN12, cboxN13, cboxN14, cboxN15 };
        }

        /// <summary>
        /// Every column box gets the same 15 items in the same order, the empty string at index 0
        /// and valueLn at index n, so an equal SelectedIndex in two boxes means the same field; the
        /// SelectionChanged handlers depend on that order. Because the boxes are filled only here,
        /// a mapping check made before Loaded would find no selection.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CultInfosOrderedByName2 = CultInfo.OrderedByName();
            foreach (CultInfo cultInfo in CultInfosOrderedByName2)
                cboxCultInfoImport.Items.Add(cultInfo.Name);
            // Selection is tried by the current culture's EnglishName; when no item equals that
            // string, SelectedIndex stays -1 and the next line falls back to the first entry, so a
            // culture is shown even then.
            cboxCultInfoImport.SelectedValue = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
            if (cboxCultInfoImport.SelectedIndex == -1)
                cboxCultInfoImport.SelectedIndex = 0;

            // The empty item leaves a field out of the import.
            foreach (ComboBox column in ColumnBoxes())
                foreach (object item in new[] { "", valueL1ComboOut, valueL2ComboOut, valueL3ComboOut, valueL4ComboOut, valueL5ComboOut, valueL6ComboOut, valueL7ComboOut,
                    valueL8ComboOut, valueL9ComboOut, valueL10ComboOut, valueL11ComboOut, valueL12ComboOut, valueL13ComboOut, valueL14ComboOut })
                    column.Items.Add(item);
            // The fields of a QIF record: D date, T amount, category and subcategory of L, P payee, M memo.
            cboxN1.SelectedItem = valueL4ComboOut;
            // The defaults put Date in cboxN1, Price in cboxN2, Category in cboxN3, Subcategory in
            // cboxN4, Name in cboxN6 and Note in cboxN7; cboxN5 and cboxN8 to cboxN15 stay at -1,
            // which Importable treats like the empty item.
            cboxN2.SelectedItem = valueL5ComboOut;
            cboxN3.SelectedItem = valueL2ComboOut;
            cboxN4.SelectedItem = valueL3ComboOut;
            // With Price in cboxN2 and Name here, the defaults already pass Importable with
            // errorCode 0.
            cboxN6.SelectedItem = valueL1ComboOut;
            cboxN7.SelectedItem = valueL7ComboOut;
        }

        /// <summary>
        /// importedQIFTrans and the path box change only after reading and parsing both succeed.
        /// Any exception from either step is shown as a warning and leaves both as they were, so
        /// the shown path still belongs to the records held.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // The QIF filter comes first, so the dialog opens on .qif files unless the user
            // switches to All files.
            openFileDlg.Filter = "Quicken Interchange Format (.qif)|*.qif|All files (*.*)|*.*";
            if (openFileDlg.ShowDialog() == true)
            {
                try
                {
                    // ReadAllLines loads the whole file before parsing starts, so a read error
                    // comes up before QIFReader sees any line.
                    importedQIFTrans = QIFReader.Read(File.ReadAllLines(openFileDlg.FileName, System.Text.Encoding.Default));
                    tboxImport.Text = openFileDlg.FileName;
                }
                catch (Exception ex)
                {
                    // The exception's own message is shown and the window stays open, so another
                    // file can be tried.
                    MessageBox.Show(ex.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// CreateDirectory runs first so the settings window has a folder for DateFormats.txt; it
        /// does nothing when the folder already exists. The settings window is modal and owned by
        /// this window, so this window waits until it closes. ParsePrice reads MainWindow's
        /// separator settings on every call, so it uses whatever they hold at that time.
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
            bool hasName = false, hasPrice = false;
            foreach (ComboBox column in ColumnBoxes())
            {
                // == between two object operands compares references, so this matches only when
                // SelectedValue is the very valueL1ComboOut instance added to the box; a box at -1
                // gives null and matches nothing.
                if (column.SelectedValue == valueL1ComboOut) hasName = true;
                if (column.SelectedValue == valueL5ComboOut) hasPrice = true;
            }
            // The ones digit stands for Name and the tens digit for Price. Example: cboxN6 cleared
            // while cboxN2 keeps Price gives hasName false and hasPrice true, so 1 + 0 = 1;
            // clearing both gives 1 + 10 = 11.
            errorCode = (hasName ? 0 : 1) + (hasPrice ? 0 : 10);
            return errorCode == 0;
        }

        /// <summary>
        /// Reads the first and last record (an empty last means to the end) into
        /// tboxImportedRowBI/EI; warns and returns false when they are not valid.
        /// </summary>
        private bool ValidateImportedRowBE()
        {
            // These defaults are kept when a box is blank or holds only spaces, and they mean from
            // record 1 to the end.
            int first = 1, last = int.MaxValue;
            // Trimmed-empty text skips TryParse and keeps its default; int.TryParse accepts
            // surrounding spaces and a sign, so "-2" parses and is then refused by first < 1.
            // Examples: "" and "" give 1 to int.MaxValue, "3" and "7" give 3 to 7, "8" and "5"
            // fail on last < first, and "x" fails to parse.
            if ((tboxRowBI.Text.Trim() != "" && !int.TryParse(tboxRowBI.Text, out first)) || (tboxRowEI.Text.Trim() != "" && !int.TryParse(tboxRowEI.Text, out last)) || first < 1 || last < first)
            {
                MessageBox.Show("Please enter a valid first and last record.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // The fields change only on success, so a refused entry keeps the range from the last
            // valid check.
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
            // Uses selectedCulture, and priceD gets the parsed value, or 0 when parsing fails.
            return ParsePrice(selectedCulture, text, out priceD);
        }

        /// <summary>
        /// The price rule of both imports: the culture's number format, with the separators of the
        /// "Date and currency format" settings when the system separators are off.
        /// </summary>
        internal static bool ParsePrice(System.Globalization.CultureInfo culture, string text, out decimal price)
        {
            // Assigned before the try so the out value is 0 on the exception path as well.
            price = 0;
            try
            {
                // Clone gives a writable copy, so overriding the separators neither throws on a
                // read-only culture's format nor changes the culture object that other code holds.
                System.Globalization.NumberFormatInfo numberFormat = (System.Globalization.NumberFormatInfo)culture.NumberFormat.Clone();
                if (!MainWindow.UseSystemSep)
                {
                    // Only the number separators are replaced, and NumberStyles.Number reads only
                    // these. Example: with DecimalSep "," and ThousandSep ".", the text "1.234,56"
                    // parses to 1234.56.
                    numberFormat.NumberDecimalSeparator = MainWindow.DecimalSep;
                    numberFormat.NumberGroupSeparator = MainWindow.ThousandSep;
                }
                // NumberStyles.Number allows leading and trailing spaces, a leading or trailing
                // sign, group separators and one decimal separator, but no currency symbol and no
                // parentheses, so an amount written in either of those ways returns false.
                return decimal.TryParse(text, System.Globalization.NumberStyles.Number, numberFormat, out price);
            }
            catch
            {
                // Any exception from the format setup, such as a separator setter refusing null,
                // becomes a plain false.
                return false;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Window_Closing, so the size is stored on Cancel too.
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Sizes are saved only in the Normal state, so closing while maximized or minimized
            // leaves the last normal size stored.
            if (WindowState == WindowState.Normal)
            {
                // Each key is removed before it is added again, so a value stored by an earlier
                // close does not clash with the Add below.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", ActualHeight);
            }
        }

        #region Sort
        /// <summary>
        /// Reorders MainWindow.TransCategories by Name in place: the items are copied out, sorted,
        /// and added back to the same collection object, so anything holding that collection keeps
        /// it. The copy is needed because OrderBy is lazy; sorting the shared collection directly
        /// would enumerate it only after Clear had emptied it. OrderBy is stable and uses the
        /// default string comparer, so equal names keep their earlier order.
        /// </summary>
        internal static void SortingCategories()
        {
            var tmpList = new ObservableCollection<TransCat>();
            tmpList.Clear();
            foreach (var cat in MainWindow.TransCategories)
            {
                tmpList.Add(cat);
            }

            var sortedList = tmpList.OrderBy(x => x.Name);
            // From here until the last Add, the shared collection is only partly filled.
            MainWindow.TransCategories.Clear();
            foreach (var cat in sortedList)
            {
                MainWindow.TransCategories.Add(cat);
            }
        }

        /// <summary>
        /// Same copy, sort, clear and refill as SortingCategories, applied to MainWindow.Accounts;
        /// accounts with equal names keep their earlier relative order.
        /// </summary>
        internal static void SortingAccounts()
        {
            var tmpList = new ObservableCollection<Account>();
            tmpList.Clear();
            foreach (Account account in MainWindow.Accounts)
            {
                tmpList.Add(account);
            }

            var sortedList = tmpList.OrderBy(x => x.Name);
            MainWindow.Accounts.Clear();
            foreach (var account in sortedList)
            {
                MainWindow.Accounts.Add(account);
            }
        }
        #endregion

        /// <summary>
        /// Returns the smallest number from 1 to 9999 that no category's Number converts to, or -1
        /// when all of them are taken. Each candidate is checked against the whole collection, so
        /// the work grows with the lowest free number times the number of categories. Example:
        /// numbers 1, 2 and 4 give 3, and an empty collection gives 1.
        /// </summary>
        public static int NextFreeTransCatNumber()
        {
            int newNumber = -1;
            bool identical = true;
                        
            for (int i = 1; i < 10000; i++)
            {
                identical = true;
                foreach (var item in MainWindow.TransCategories)
                {
                    // A Number that Convert.ToInt32 cannot convert makes the method throw instead
                    // of returning.
                    if (Convert.ToInt32(item.Number) == i)
                    {
                        identical = false;
                        break;
                    }
                }
                if (identical == true)
                {
                    newNumber = i;
                    break;
                }
            }

            return newNumber;
        }

        /// <summary>
        /// Same search over MainWindow.Accounts, but it starts at 0. An empty account list gives 0,
        /// accounts 0 and 1 give 2, and the result is -1 when every number from 0 to 9999 is in
        /// use.
        /// </summary>
        public static int NextFreeAccountNumber()
        {
            int newNumber = -1;
            bool identical = true;

            for (int i = 0; i < 10000; i++)
            {
                identical = true;
                foreach (var item in MainWindow.Accounts)
                {
                    if (Convert.ToInt32(item.Number) == i)
                    {
                        identical = false;
                        break;
                    }
                }
                if (identical == true)
                {
                    newNumber = i;
                    break;
                }
            }

            return newNumber;
        }


        /// <summary>
        /// When cboxN1 picks an item, every other column box showing the same index is reset to -1,
        /// so that field no longer sits in a second column. Equal indices mean the same field
        /// because Window_Loaded gives every box the same item order.
        /// </summary>
        private void cboxN1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // Index 0 is the empty item, so picking it here also clears any other box showing the
            // empty item; a box at -1 and one on the empty item both leave their field out. A box
            // reset to -1 by another handler takes nothing away from the rest.
            if (cboxN1.SelectedIndex != -1)
            {
                if (cboxN2.SelectedIndex == cboxN1.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN1.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN1.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN1.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN1.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN1.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN1.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN1.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN1.SelectedIndex) cboxN10.SelectedIndex = -1;
                
                if (cboxN11.SelectedIndex == cboxN1.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN1.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN1.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN1.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN1.SelectedIndex) cboxN15.SelectedIndex = -1;
            }            
        }

        /// <summary>
        /// Example: cboxN2 holds Price at index 5; picking Price again here clears any other box
        /// that was switched to Price, so the amount stays in this column.
        /// </summary>
        private void cboxN2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN2.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN2.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN2.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN2.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN2.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN2.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN2.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN2.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN2.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN2.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN2.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN2.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN2.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN2.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN2.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Category and Subcategory are separate items at indices 2 and 3, so they can sit in two
        /// columns together; only the same item in two boxes clears one of them.
        /// </summary>
        private void cboxN3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN3.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN3.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN3.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN3.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN3.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN3.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN3.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN3.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN3.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN3.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN3.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN3.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN3.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN3.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN3.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN4; choosing Date here, which cboxN1 holds by default, resets cboxN1
        /// to -1, so the Date field then comes from this column.
        /// </summary>
        private void cboxN4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN4.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN4.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN4.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN4.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN4.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN4.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN4.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN4.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN4.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN4.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN4.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN4.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN4.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN4.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN4.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// cboxN5 starts at -1 after Window_Loaded, so the guard keeps this handler idle until the
        /// user picks something in it.
        /// </summary>
        private void cboxN5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN5.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN5.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN5.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN5.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN5.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN5.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN5.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN5.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN5.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN5.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN5.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN5.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN5.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN5.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN5.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Choosing another field here, such as Note, resets cboxN7, and Name then sits in no
        /// column, so Importable reports errorCode 1 until Name is chosen again.
        /// </summary>
        private void cboxN6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN6.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN6.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN6.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN6.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN6.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN6.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN6.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN6.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN6.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN6.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN6.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN6.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN6.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN6.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN6.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN7, which holds Note by default; the boxes keep no other record of
        /// which field was taken, so a reset box must be set again by hand.
        /// </summary>
        private void cboxN7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN7.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN7.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN7.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN7.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN7.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN7.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN7.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN7.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN7.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN7.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN7.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN7.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN7.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN7.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN7.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Example: with Price in cboxN2, picking Price here resets cboxN2 to -1, and Importable
        /// still passes because Price now sits in this column.
        /// </summary>
        private void cboxN8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN8.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN8.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN8.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN8.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN8.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN8.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN8.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN8.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN8.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN8.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN8.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN8.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN8.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN8.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN8.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN9; clearing happens only in the direction of the box that changed,
        /// and boxes that were not touched keep their items.
        /// </summary>
        private void cboxN9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN9.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN9.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN9.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN9.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN9.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN9.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN9.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN9.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN9.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN9.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN9.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN9.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN9.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN9.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN9.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN10; one of the six Address items picked here leaves the other five
        /// free for other columns.
        /// </summary>
        private void cboxN10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN10.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN10.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN10.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN10.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN10.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN10.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN10.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN10.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN10.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN10.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN11.SelectedIndex == cboxN10.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN10.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN10.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN10.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN10.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN11; because the comparison uses indices, the check stays correct even
        /// though the items are shared objects.
        /// </summary>
        private void cboxN11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN11.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN11.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN11.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN11.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN11.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN11.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN11.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN11.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN11.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN11.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN11.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN12.SelectedIndex == cboxN11.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN11.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN11.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN11.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN12, comparing its index with each other box's index one by one and
        /// clearing only exact matches.
        /// </summary>
        private void cboxN12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN12.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN12.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN12.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN12.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN12.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN12.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN12.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN12.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN12.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN12.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN12.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN12.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN12.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN12.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN12.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN13; an index of 14 means Tag, the last item, and resets any other box
        /// on Tag.
        /// </summary>
        private void cboxN13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN13.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN13.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN13.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN13.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN13.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN13.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN13.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN13.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN13.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN13.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN13.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN13.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN13.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN14.SelectedIndex == cboxN13.SelectedIndex) cboxN14.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN13.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same rule for cboxN14, the last box with such a handler; it also clears cboxN15 when
        /// that box shows the same item.
        /// </summary>
        private void cboxN14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboxN14.SelectedIndex != -1)
            {
                if (cboxN1.SelectedIndex == cboxN14.SelectedIndex) cboxN1.SelectedIndex = -1;
                if (cboxN2.SelectedIndex == cboxN14.SelectedIndex) cboxN2.SelectedIndex = -1;
                if (cboxN3.SelectedIndex == cboxN14.SelectedIndex) cboxN3.SelectedIndex = -1;
                if (cboxN4.SelectedIndex == cboxN14.SelectedIndex) cboxN4.SelectedIndex = -1;
                if (cboxN5.SelectedIndex == cboxN14.SelectedIndex) cboxN5.SelectedIndex = -1;
                if (cboxN6.SelectedIndex == cboxN14.SelectedIndex) cboxN6.SelectedIndex = -1;
                if (cboxN7.SelectedIndex == cboxN14.SelectedIndex) cboxN7.SelectedIndex = -1;
                if (cboxN8.SelectedIndex == cboxN14.SelectedIndex) cboxN8.SelectedIndex = -1;
                if (cboxN9.SelectedIndex == cboxN14.SelectedIndex) cboxN9.SelectedIndex = -1;
                if (cboxN10.SelectedIndex == cboxN14.SelectedIndex) cboxN10.SelectedIndex = -1;

                if (cboxN11.SelectedIndex == cboxN14.SelectedIndex) cboxN11.SelectedIndex = -1;
                if (cboxN12.SelectedIndex == cboxN14.SelectedIndex) cboxN12.SelectedIndex = -1;
                if (cboxN13.SelectedIndex == cboxN14.SelectedIndex) cboxN13.SelectedIndex = -1;
                if (cboxN15.SelectedIndex == cboxN14.SelectedIndex) cboxN15.SelectedIndex = -1;
            }
        }
    }
}
