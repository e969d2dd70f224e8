/*
 * Exports the current search results to a file chosen by the user, either as delimited text or in
 * the Quicken Interchange Format (QIF). ExportType must be set before the window loads, because
 * Window_Loaded, btnBrowse_Click and btnExport_Click all branch on it to pick labels, file filters
 * and the Search collection to write. The shared saveFileDlg links browsing to exporting: the
 * filter the user picks there sets FilterIndex, which later decides between the delimited writer
 * and the QIF writer. Each successful export opens the file through ExportWindowC.OpenExportFile,
 * writes one row or record per item, closes the file, reports a count and closes the window. On
 * closing, the window's width is saved into MainWindow.winSizes. RetirementData is a separate
 * holder of five values per age.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using System.IO;

namespace obbevan
{
    /// <summary>
    /// Holds five values for one age; every value is set by the constructor and can be changed
    /// afterwards through the public setters.
    /// </summary>
    public class RetirementData
    {
        /// <summary>
        /// The asavings argument is stored in Additions and rir in RIR; no value is checked or
        /// derived.
        /// </summary>
        public RetirementData(int age, decimal asavings, decimal interest, decimal rir, decimal balance)
        {
            this.Age = age;
            this.Additions = asavings;
            this.Interest = interest;
            this.RIR = rir;
            this.Balance = balance;
        }

        public int Age { get; set; }
        public decimal Additions { get; set; }
        public decimal Interest { get; set; }
        public decimal RIR { get; set; }
        public decimal Balance { get; set; }
    }
    /// <summary>
    /// Interaction logic for ExportFoundedWindowC.xaml
    /// </summary>
    public partial class ExportFoundedWindowC : Window
    {        
        /// <summary>
        /// Used as the prefix of the key under which Window_Closing saves this window's width.
        /// </summary>
        public string WinName = "ExportFoundedWindowC";
        /// <summary>
        /// The code recognizes "Transactions", "TransactionsSelected" and "Events"; any other value
        /// leaves the default titles and filter and writes nothing when exporting.
        /// </summary>
        public string ExportType = "";
        /// <summary>
        /// Kept as a field so the FilterIndex chosen in btnBrowse_Click is still readable when
        /// btnExport_Click runs.
        /// </summary>
        private Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog();

        public ExportFoundedWindowC()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Replaces the default control texts with translations from MainWindow.Lang; when a key is
        /// missing, the text from the XAML stays, so every lookup is optional.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string mtext = "";

			if (ExportType == "Transactions" | ExportType == "TransactionsSelected")
            {
                if (MainWindow.Lang.TryGetValue("0267", out mtext))
                {
                    tblockWinTitle.Text = mtext;
                }
            }
            if (ExportType == "Events")
            {
                if (MainWindow.Lang.TryGetValue("0269", out mtext))
                {
                    tblockWinTitle.Text = mtext;
                }
            }
            if (MainWindow.Lang.TryGetValue("1901", out mtext))
            {
                tblockFile.Text = mtext;
            }
            if (MainWindow.Lang.TryGetValue("1902", out mtext))
            {
                tblockExportTo.Text = mtext;
            }            
            if (MainWindow.Lang.TryGetValue("1708", out mtext))
            {
                tblockEncoding.Text = mtext;
            }
            if (MainWindow.Lang.TryGetValue("1903", out mtext))
            {
                tblockExportSetup.Text = mtext;
            }
            if (MainWindow.Lang.TryGetValue("1710", out mtext))
            {
                tblockDelimiter.Text = mtext;
            }          
            // The export button reuses the same text as the window title for each export type.
            if (ExportType == "Transactions" || ExportType == "TransactionsSelected")
            {
                if (MainWindow.Lang.TryGetValue("0267", out mtext))
                {
                    tblockExportBtn.Text = mtext;
                }
            }
            if (ExportType == "Events")
            {
                if (MainWindow.Lang.TryGetValue("0269", out mtext))
                {
                    tblockExportBtn.Text = mtext;
                }
            }
            if (MainWindow.Lang.TryGetValue("0104", out mtext))
            {
                tblockCancelBtn.Text = mtext;
            }
            // The encoding list is built last, once the window exists, so the UTF-8 preselection
            // is in place before the user can export.
            FillComboBoxEncoding();
        }

        /// <summary>
        /// The order of these items must match the switch on SelectedIndex in btnExport_Click:
        /// index 0 is Default, 3 is UTF-8, 5 is UTF-32. Reordering one without the other writes
        /// files in the wrong encoding.
        /// </summary>
        private void FillComboBoxEncoding()
        {
            cboxEncoding.Items.Clear();

            cboxEncoding.Items.Add("Default");
            cboxEncoding.Items.Add("ASCII");
            cboxEncoding.Items.Add("UTF-7");
            cboxEncoding.Items.Add("UTF-8");
            cboxEncoding.Items.Add("Unicode");
            cboxEncoding.Items.Add("UTF-32");
            cboxEncoding.SelectedValue = "UTF-8";
        }

        /// <summary>
        /// Sets up and shows the save dialog, copies the chosen path into tboxExport and enables
        /// the separator box only for the delimited formats.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // The default extension is added only when the user types a name without an extension.
            saveFileDlg.DefaultExt = ".txt";
            saveFileDlg.Title = "Export";

            // Transactions get three filter entries, the last being QIF; events get only the two
            // delimited ones, so QIF is offered for transactions alone.
            if (ExportType == "Transactions" || ExportType == "TransactionsSelected")
            {
                saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt|Quicken Interchange Format (.qif)|*.qif";
            }
            if (ExportType == "Events")
            {
                saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt";
            }            

            Nullable<bool> result = saveFileDlg.ShowDialog();
            if (result == true)
            {
                tboxExport.Text = saveFileDlg.FileName;
            }

            // FilterIndex is 1-based: 1 is CSV and 2 is text, which both use the separator, while
            // 3 is QIF, which has no separator.
            if (saveFileDlg.FilterIndex == 1 || saveFileDlg.FilterIndex == 2)
            {
                tboxSeparator.IsEnabled = true;
            }
            if (saveFileDlg.FilterIndex == 3)
            {
                tboxSeparator.IsEnabled = false;
            }
        }

        /// <summary>
        /// Writes the export after loading localized message texts; the English literals below are
        /// used whenever a translation key is missing.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string text1 = "Exported transaction(s):";
            string text2 = "Please enter the file name.";
            string warning = "Warning";
            string info = "Information";
            string mtext = "";

            if (ExportType == "Transactions" || ExportType == "TransactionsSelected")
            {
                if (MainWindow.Lang.TryGetValue("1909", out mtext))
                {
                    text1 = mtext;
                }
            }
            if (ExportType == "Events")
            {
                if (MainWindow.Lang.TryGetValue("1910", out mtext))
                {
                    text1 = mtext;
                }
            }
            if (MainWindow.Lang.TryGetValue("1912", out mtext))
            {
                text2 = mtext;
            }
            if (MainWindow.Lang.TryGetValue("9800", out mtext))
            {
                warning = mtext;
            }
            if (MainWindow.Lang.TryGetValue("9801", out mtext))
            {
                info = mtext;
            }

            // An empty path shows a warning and leaves the window open so the user can still
            // browse or type a name.
            if (tboxExport.Text != "")
            {
                if (saveFileDlg.FilterIndex == 1 || saveFileDlg.FilterIndex == 2)
                {                    
                    // An empty separator box falls back to a comma; a separator longer than one
                    // character is written as typed.
                    string delimiter = ",";
                    if (tboxSeparator.Text != "")
                    {
                        delimiter = tboxSeparator.Text;
                    }

                    System.Text.Encoding enc = Encoding.Default;
                    // If nothing is selected, SelectedIndex is -1, no case matches and the system
                    // default encoding stays in use.
                    switch (cboxEncoding.SelectedIndex)
                    {
                        case 0:
                            enc = Encoding.Default;
                            break;
                        case 1:
                            enc = Encoding.ASCII;
                            break;
                        case 2:
                            enc = Encoding.UTF7;
                            break;
                        case 3:
                            enc = Encoding.UTF8;
                            break;
                        case 4:
                            enc = Encoding.Unicode;
                            break;
                        case 5:
                            enc = Encoding.UTF32;
                            break;
                    }

                    // An existing file at this path is overwritten, not appended to.
                    StreamWriter file = ExportWindowC.OpenExportFile(tboxExport.Text, enc, warning);
                    // When the file cannot be opened, the export stops here and the window stays
                    // open.
                    if (file == null) return;

                    // ExportType chooses the source: all search result transactions, only the
                    // transactions selected for export, or the search result events.
                    if (ExportType == "Transactions")
                    {
                        foreach (Transact T in Search.ResultTransactions)
                        {
                            // Items with IE equal to 2 are not written. For the rest, IE 0 keeps
                            // the price positive and any other value negates it, so a price of
                            // 12.50 with IE 1 is written as -12.50.
                            if (T.IE != 2)
                            {
                                int times = 0;
                                if (T.IE == 0)
                                {
                                    times = 1;
                                }
                                else
                                {
                                    times = -1;//paying
                                }
                                // A field that contains the delimiter or a line break is
                                // enclosed in quotes. The date and the price follow the current
                                // culture's formatting.
                                file.WriteLine(ExportWindowC.CsvField(T.Name, delimiter) + delimiter + ExportWindowC.CsvField(T.Category, delimiter) + delimiter + ExportWindowC.CsvField(T.SubCategory, delimiter) + delimiter + ExportWindowC.CsvField(T.Date.ToShortDateString(), delimiter) +
                                   delimiter + ExportWindowC.CsvField(T.Price * times, delimiter) + delimiter + ExportWindowC.CsvField(T.Account, delimiter) + delimiter + ExportWindowC.CsvField(T.Note, delimiter));
                            }
                        }
                    }
                    // Writes the same seven columns as the block above, but from the selected
                    // transactions only.
                    if (ExportType == "TransactionsSelected")
                    {
                        foreach (Transact T in Search.SelectedTransactionsforExport)
                        {
                            if (T.IE != 2)
                            {
                                int times = 0;
                                if (T.IE == 0)
                                {
                                    times = 1;
                                }
                                else
                                {
                                    times = -1;//paying
                                }
                                file.WriteLine(ExportWindowC.CsvField(T.Name, delimiter) + delimiter + ExportWindowC.CsvField(T.Category, delimiter) + delimiter + ExportWindowC.CsvField(T.SubCategory, delimiter) + delimiter + ExportWindowC.CsvField(T.Date.ToShortDateString(), delimiter) +
                                   delimiter + ExportWindowC.CsvField(T.Price * times, delimiter) + delimiter + ExportWindowC.CsvField(T.Account, delimiter) + delimiter + ExportWindowC.CsvField(T.Note, delimiter));
                            }
                        }
                    }
                    // The date, time and priority columns are joined without CsvField, so they are
                    // written as formatted without any quoting.
                    if (ExportType == "Events")
                    {
                        foreach (Event E in Search.ResultEvents)
                        {
                            file.WriteLine(ExportWindowC.CsvField(E.Subject, delimiter) + delimiter + ExportWindowC.CsvField(E.Category, delimiter) + delimiter + E.Date_Time.ToShortDateString() + " " + E.Date_Time.ToLongTimeString() + delimiter +
                                E.Priority + delimiter + ExportWindowC.CsvField(E.Where, delimiter) + delimiter + ExportWindowC.CsvField(E.Note, delimiter));
                        }
                    }
                    // Closing the writer flushes the buffered rows to disk before the count is
                    // reported.
                    file.Close();

                    // The count shown is the size of the source collection, which includes any
                    // items skipped because their IE was 2.
                    if (ExportType == "Transactions")
                    {
                        MessageBox.Show(text1 + " " + Search.ResultTransactions.Count.ToString(), info, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    if (ExportType == "TransactionsSelected")
                    {
                        MessageBox.Show(text1 + " " + Search.SelectedTransactionsforExport.Count.ToString(), info, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    if (ExportType == "Events")
                    {
                        MessageBox.Show(text1 + " " + Search.ResultEvents.Count.ToString(), info, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    this.Close();
                }

                else if (saveFileDlg.FilterIndex == 3)
                {
                    // whether the QIF header line was already written
                    bool LQIF = false;
                    // Builds the QIF category line; reset for each transaction so a previous
                    // category never carries over.
                    string LastTransType = "";

                    // set the encoding used to write the QIF file
                    System.Text.Encoding enc = Encoding.Default;
                    switch (cboxEncoding.SelectedIndex)
                    {
                        case 0:
                            enc = Encoding.Default;
                            break;
                        case 1:
                            enc = Encoding.ASCII;
                            break;
                        case 2:
                            enc = Encoding.UTF7;
                            break;
                        case 3:
                            enc = Encoding.UTF8;
                            break;
                        case 4:
                            enc = Encoding.Unicode;
                            break;
                        case 5:
                            enc = Encoding.UTF32;
                            break;
                    }

                    // A QIF file is plain lines, so the encoding chosen in the combo box applies
                    // here exactly as for the delimited formats.
                    StreamWriter file = ExportWindowC.OpenExportFile(tboxExport.Text, enc, warning);
                    if (file == null) return;
                    if (ExportType == "Transactions")
                    {
                        foreach (Transact T in Search.ResultTransactions)
                        {
                            if (T.IE != 2)
                            {
                                // The "!Type:Cash" header is written once, just before the first
                                // exported transaction, so an export in which nothing qualifies
                                // leaves the file empty.
                                if (LQIF == false)
                                {
                                    file.WriteLine("!Type:Cash");
                                    LQIF = true;
                                }
                                LastTransType = "";

                                // Each record is a group of lines tagged by their first letter;
                                // the date uses the current culture's short date format.
                                file.WriteLine("D" + T.Date.ToShortDateString());

                                // Only IE 0 and IE 1 produce an amount line, the second with a
                                // leading minus; any other value not equal to 2 gets a record
                                // without an amount.
                                if (T.IE == 0)
                                {
                                    file.WriteLine("T" + T.Price.ToString());
                                }
                                if (T.IE == 1)
                                {
                                    file.WriteLine("T-" + T.Price.ToString());
                                }
                                // Category "Food" with subcategory "Lunch" gives "LFood:Lunch"; an
                                // empty category with subcategory "Lunch" gives "L:Lunch"; both
                                // empty writes no category line.
                                if (T.Category != "")
                                {
                                    LastTransType = T.Category;
                                }
                                if (T.SubCategory != "")
                                {
                                    LastTransType = LastTransType + ":" + T.SubCategory;
                                }
                                if (LastTransType != "")
                                {
                                    file.WriteLine("L" + LastTransType);
                                }
                                // The payee line is always written, even when the name is empty,
                                // while the memo line is skipped for an empty note.
                                file.WriteLine("P" + T.Name);
                                if (T.Note != "")
                                {
                                    file.WriteLine("M" + T.Note);
                                }
                                // The caret ends the record; the next transaction starts a new one
                                // with its own date line.
                                file.WriteLine("^");
                            }
                        }
                    }

                    // Same record layout as above, taken from the transactions selected for
                    // export.
                    if (ExportType == "TransactionsSelected")
                    {
                        foreach (Transact T in Search.SelectedTransactionsforExport)
                        {
                            if (T.IE != 2)
                            {
                                if (LQIF == false)
                                {
                                    file.WriteLine("!Type:Cash");
                                    LQIF = true;
                                }
                                LastTransType = "";

                                file.WriteLine("D" + T.Date.ToShortDateString());

                                if (T.IE == 0)
                                {
                                    file.WriteLine("T" + T.Price.ToString());
                                }
                                if (T.IE == 1)
                                {
                                    file.WriteLine("T-" + T.Price.ToString());
                                }
                                if (T.Category != "")
                                {
                                    LastTransType = T.Category;
                                }
                                if (T.SubCategory != "")
                                {
                                    LastTransType = LastTransType + ":" + T.SubCategory;
                                }
                                if (LastTransType != "")
                                {
                                    file.WriteLine("L" + LastTransType);
                                }
                                file.WriteLine("P" + T.Name);
                                if (T.Note != "")
                                {
                                    file.WriteLine("M" + T.Note);
                                }
                                file.WriteLine("^");
                            }
                        }
                    }
                    // No message is shown for events here, because the QIF branch writes no
                    // events.
                    file.Close();
                    if (ExportType == "Transactions")
                    {
                        MessageBox.Show(text1 + " " + Search.ResultTransactions.Count.ToString(), info, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    if (ExportType == "TransactionsSelected")
                    {
                        MessageBox.Show(text1 + " " + Search.SelectedTransactionsforExport.Count.ToString(), info, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    this.Close();
                }
            }
            else
            {
                // message - enter the file name
                MessageBox.Show(text2, warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only the width is saved, and only when the window is in its normal state, so a maximized
        /// or minimized size is never recorded.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                // The old entry under this key is removed first so the width is stored under it
                // exactly once.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
            }
        }

        /// <summary>
        /// Shrinks the window by a factor of 1.1 in both directions; for example, a width of 550
        /// becomes 500.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey holds the key only when it arrives as a system key, such as while Alt is
            // held, so a plain minus press does not resize the window.
            if (e.SystemKey == Key.OemMinus)//the "-"
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
