/*
 * Code-behind for a WPF dialog that writes the transactions in `MainWindow.Transactions` to a file
 * as delimited text (CSV or TXT) or as QIF, with optional account and category sections in QIF. On
 * load it fills its labels from `MainWindow.Lang` and sets up the encoding list and both
 * calendars. The browse button picks the path and filter, and that choice decides which export
 * branch runs and which options are enabled. The chosen `FilterIndex` is kept in the shared
 * `saveFileDlg` and read again at export time. On closing, the window stores its width in
 * `MainWindow.winSizes`.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace obbevan {
    public partial class ExportWindowC : Window {
        /// <summary>
        /// Key prefix for this window in `MainWindow.winSizes`; the closing handler appends "W" to
        /// it for the stored width.
        /// </summary>
        public string WinName = "ExportWindowC";
        /// <summary>
        /// Kept as a field rather than a local so that `btnExport_Click` can read the `FilterIndex`
        /// chosen during the last browse.
        /// </summary>
        private SaveFileDialog saveFileDlg = new SaveFileDialog();
        public ExportWindowC() {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e) {
            DragMove();
        }

        /// <summary>
        /// Each label keeps its XAML text unless `MainWindow.Lang` holds a string for its key. The
        /// same key fills both the title and the export button.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            string tmp;
            if (MainWindow.Lang.TryGetValue("0267", out tmp)) {
                tblockWinTitle.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1901", out tmp)) {
                tblockFile.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1902", out tmp)) {
                tblockExportTo.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1903", out tmp)) {
                tblockExportSetup.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1708", out tmp)) {
                tblockEncoding.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1710", out tmp)) {
                tblockDelimiter.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1905", out tmp)) {
                cboxSaveAcc.Content = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1906", out tmp)) {
                cboxSaveCat.Content = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1907", out tmp)) {
                tblockBegin.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1908", out tmp)) {
                tblockEnd.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("0267", out tmp)) {
                tblockExportBtn.Text = tmp;
            }
            if(MainWindow.Lang.TryGetValue("0104",  out tmp)) {
                tblockCancelBtn.Text = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1917", out tmp)) {
                cboxAll.Content = tmp;
            }
            // Both calendars start at today, so the default range covers only transactions dated
            // today.
            FillComboBoxEncoding();
            calBegin.SelectedDate = DateTime.Today;
            calEnd.SelectedDate = DateTime.Today;

            // A value of 1 starts the week on Monday and 0 on Sunday; any other value leaves the
            // calendars' own default.
            if (MainWindow.ReservedProgramIntParam2 == 1) {
                calBegin.FirstDayOfWeek = DayOfWeek.Monday;
                calEnd.FirstDayOfWeek = DayOfWeek.Monday;
            }
            if (MainWindow.ReservedProgramIntParam2 == 0) {
                calBegin.FirstDayOfWeek = DayOfWeek.Sunday;
                calEnd.FirstDayOfWeek = DayOfWeek.Sunday;
            }
        }

        /// <summary>
        /// Item order must match the `SelectedIndex` cases in `btnExport_Click`: index 0 is Default
        /// through index 5 UTF-32. Selecting "UTF-8" by value makes index 3 the default.
        /// </summary>
        private void FillComboBoxEncoding() {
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
        /// `FilterIndex` is 1-based: 1 is CSV, 2 is TXT and 3 is QIF. The separator box is enabled
        /// only for the delimited formats. The account and category options are enabled only for
        /// QIF. These toggles run after the dialog whether or not a file was chosen.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e) {
            saveFileDlg.DefaultExt = ".txt";
            saveFileDlg.Title = "Export";
            saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt"
                         + "|Quicken Interchange Format (.qif)|*.qif";
            if (saveFileDlg.ShowDialog() == true) {
                tboxExport.Text = saveFileDlg.FileName;
            }
            if (saveFileDlg.FilterIndex == 1 || saveFileDlg.FilterIndex == 2) {
                tboxSeparator.IsEnabled = true;
                cboxSaveAcc.IsEnabled = false;
                cboxSaveCat.IsEnabled = false;
            }
            if (saveFileDlg.FilterIndex == 3) {
                tboxSeparator.IsEnabled = false;
                cboxSaveAcc.IsEnabled = true;
                cboxSaveCat.IsEnabled = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Turns a value into one delimited field. A null value becomes an empty string. With
        /// separator "," the value `a,b` becomes `"a,b"`, and `say "hi", ok` becomes `"say ""hi"",
        /// ok"`. A value with quotes but no separator or line break, such as `say "hi"`, is
        /// returned unchanged.
        /// </summary>
        internal static string CsvField(object value, string separator) {
            string s = value == null ? "" : value.ToString();
            if (s.Contains(separator) || s.Contains("\n") || s.Contains("\r")) {
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            }
            return s;
        }

        /// <summary>
        /// Opens an export file for writing, overwriting it. A file that cannot be opened is
        /// reported under the given caption and null is returned.
        /// </summary>
        internal static StreamWriter OpenExportFile(string path, Encoding encoding, string caption) {
            // `append` is false, so an existing file at the path is replaced.
            try {
                return new StreamWriter(path, false, encoding);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
        }

        /// <summary>
        /// Loads the localized strings, falling back to the English literals. The export branch is
        /// chosen by the dialog's `FilterIndex`; an empty path only shows the warning.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e) {
            string tmpExpTrans = "Exported transaction(s):";
            string tmpExpFileAlert = "Please enter the file name.";
            string tmpWarningAlert = "Warning";
            string tmpInfoAlert = "Information";
            string tmp;
            if (MainWindow.Lang.TryGetValue("1909", out tmp)) {
                tmpExpTrans = tmp;
            }
            if (MainWindow.Lang.TryGetValue("1912", out tmp)) {
                tmpExpFileAlert = tmp;
            }
            if (MainWindow.Lang.TryGetValue("9800", out tmp)) {
                tmpWarningAlert = tmp;
            }
            if (MainWindow.Lang.TryGetValue("9801", out tmp)) {
                tmpInfoAlert = tmp;
            }

            if (tboxExport.Text != "") {
                // CSV, TXT File
                if (saveFileDlg.FilterIndex == 1 || saveFileDlg.FilterIndex == 2) {
                    int count = 0;
                    // An empty separator box falls back to a comma. Any other text, including
                    // several characters, is used as given.
                    string separator = ",";
                    if (tboxSeparator.Text != "") {
                        separator = tboxSeparator.Text;
                    }
                    Encoding enc = Encoding.Default;
                    switch (cboxEncoding.SelectedIndex) {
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
                    // Overwrites an existing file. The writer is only closed on
                    // the normal path; an exception while writing leaves the file open.
                    StreamWriter getFile = OpenExportFile(tboxExport.Text, enc, tmpWarningAlert);
                    if (getFile == null) return;
                    // A transaction is written when its date lies within the inclusive calendar
                    // range or when "all" is checked. The `|` evaluates both sides, and a
                    // comparison with an unselected (null) date is false. Transactions with `IE`
                    // equal to 2 are never exported.
                    foreach (Transact tran in MainWindow.Transactions) {
                        if ((tran.Date >= calBegin.SelectedDate && tran.Date <= calEnd.SelectedDate) | cboxAll.IsChecked == true) {
                            if (tran.IE != 2) {
                                count += 1;
                                int sign = 0;
                                // `IE` 0 keeps the price positive; any other exported value
                                // negates it. For example, a price of 12.5 with `IE` 1 is written
                                // as -12.5.
                                sign = tran.IE == 0 ? +1 : -1;
                                // A field containing the separator or a line break is enclosed
                                // in quotes, with inner quotes doubled.
                                getFile.WriteLine(CsvField(tran.Name, separator) + separator + CsvField(tran.Category, separator) + separator
                                               + CsvField(tran.SubCategory, separator) + separator + CsvField(tran.Date.ToShortDateString(), separator)
                                               + separator + CsvField(tran.Price * sign, separator) + separator + CsvField(tran.Account, separator) + separator + CsvField(tran.Note, separator));
                            }
                        }
                    }
                    getFile.Close();
                    // The count shown is the number of transaction lines written.
                    MessageBox.Show(tmpExpTrans + " " + count.ToString(), tmpInfoAlert, MessageBoxButton.OK, MessageBoxImage.Information);
                    Close();
                }

                // QIF
                if (saveFileDlg.FilterIndex == 3) {
                    int count = 0;
                    // Ensures each section header is written once, before that section's first
                    // record and only if the section has at least one record. It is reset before
                    // the account and category sections.
                    bool onceFlag = false;
                    string tempCat = "";
                    Encoding enc = Encoding.Default;
                    switch (cboxEncoding.SelectedIndex) {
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
                    StreamWriter getFile = OpenExportFile(tboxExport.Text, enc, tmpWarningAlert);
                    if (getFile == null) return;
                    // Uses the same date and `IE` filter as the delimited export. Each record is a
                    // D date line, a T amount, an optional L category, a P name and an optional M
                    // memo, closed by `^`.
                    foreach (Transact tran in MainWindow.Transactions) {
                        if ((tran.Date >= calBegin.SelectedDate && tran.Date <= calEnd.SelectedDate) | cboxAll.IsChecked == true) {
                            if (tran.IE != 2) {
                                if (onceFlag == false) {
                                    getFile.WriteLine("!Type:Cash");
                                    onceFlag = true;
                                }
                                count += 1;
                                tempCat = "";
                                getFile.WriteLine("D" + tran.Date.ToShortDateString());
                                if (tran.IE == 0) {
                                    // `IE` 0 writes a positive amount and 1 a negative one. Any
                                    // other exported value writes no T line.
                                    getFile.WriteLine("T" + tran.Price);
                                }
                                if (tran.IE == 1) {
                                    getFile.WriteLine("T-" + tran.Price);
                                }
                                // Builds the L value as category and subcategory joined by a
                                // colon. "Food" and "Lunch" give `LFood:Lunch`, "Food" alone gives
                                // `LFood`, and an empty category with subcategory "Lunch" gives
                                // `L:Lunch`. When both are empty, no L line is written.
                                if (tran.Category != "") {
                                    tempCat = tran.Category;
                                }
                                if (tran.SubCategory != "") {
                                    tempCat = tempCat + ":" + tran.SubCategory;
                                }
                                if (tempCat != "") {
                                    getFile.WriteLine("L" + tempCat);
                                }
                                getFile.WriteLine("P" + tran.Name);
                                if (tran.Note != "") {
                                    getFile.WriteLine("M" + tran.Note);
                                }
                                getFile.WriteLine("^");
                            }
                        }
                    }

                    // account
                    onceFlag = false;
                    // Writes every account, not only those used by the exported transactions. Each
                    // account record holds its name (N), an optional note (D), its `IDate` (/) and
                    // its `IBalance` ($).
                    if (cboxSaveAcc.IsChecked == true) {
                        foreach (Account acc in MainWindow.Accounts) {
                            if (onceFlag == false) {
                                getFile.WriteLine("!Account");
                                onceFlag = true;
                            }
                            getFile.WriteLine("N" + acc.Name);
                            if (acc.Note != "") {
                                getFile.WriteLine("D" + acc.Note);
                            }
                            getFile.WriteLine("/" + acc.IDate.ToShortDateString());
                            getFile.WriteLine("$" + acc.IBalance);
                            getFile.WriteLine("^");
                        }
                    }

                    // category
                    onceFlag = false;
                    if (cboxSaveCat.IsChecked == true) {
                        // A category with `Parent` 0 is written under its own name. Any other
                        // category is written as "parent:name", where the parent is looked up by
                        // `Number` across all categories. If several match, the last one wins; if
                        // none match, the line becomes `N:name`.
                        foreach (TransCat tc in MainWindow.TransCategories) {
                            if (onceFlag == false) {
                                getFile.WriteLine("!Type:Cat");
                                onceFlag = true;
                            }
                            string tmpRootName = "";
                            if (tc.Parent != 0) {
                                foreach (TransCat ttc in MainWindow.TransCategories) {
                                    if (tc.Parent == ttc.Number) {
                                        tmpRootName = ttc.Name;
                                    }
                                }
                            }
                            if (tc.Parent == 0) {
                                getFile.WriteLine("N" + tc.Name);
                            } else {
                                getFile.WriteLine("N" + tmpRootName + ":" + tc.Name);
                            }
                            // `CategoryType` 0 marks the category as income (I) and 1 as expense
                            // (E). Other values write neither line.
                            if (tc.CategoryType == 0) {
                                getFile.WriteLine("I");
                            }
                            if (tc.CategoryType == 1) {
                                getFile.WriteLine("E");
                            }
                            getFile.WriteLine("^");
                        }
                    }
                    getFile.Close();
                    // The count covers transactions only; accounts and categories written to the
                    // file are not included.
                    MessageBox.Show(tmpExpTrans + " " + count.ToString(), tmpInfoAlert, MessageBoxButton.OK, MessageBoxImage.Information);
                    Close();
                }
            } else {
                MessageBox.Show(tmpExpFileAlert, tmpWarningAlert, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void calBegin_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            // A WPF `Calendar` keeps mouse capture after a date is clicked. Releasing it lets the
            // next click on another control reach that control directly.
            if (Mouse.Captured is Calendar || Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem) {
                Mouse.Capture(null);
            }
        }

        private void calEnd_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            if (Mouse.Captured is Calendar || Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem) {
                Mouse.Capture(null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            // Only a normal-state width is saved, so a maximized or minimized size is not stored.
            // The old entry is removed first so the `Add` does not meet an existing key.
            if (WindowState == WindowState.Normal) {
                MainWindow.winSizes.Remove(WinName+"W");
                MainWindow.winSizes.Add(WinName+"W", ActualWidth);
            }
        }

        /// <summary>
        /// With "all" checked the date range is ignored by both export branches, so the calendars
        /// are disabled to match.
        /// </summary>
        private void cboxAll_Checked(object sender, RoutedEventArgs e) {
            calBegin.IsEnabled = false;
            calEnd.IsEnabled = false;
        }

        private void cboxAll_Unchecked(object sender, RoutedEventArgs e) {
            calBegin.IsEnabled = true;
            calEnd.IsEnabled = true;
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // `SystemKey` is set when Alt is held, so Alt+minus shrinks the window to 1/1.1 of its
            // current size. For example, a width of 550 becomes 500.
            if (e.SystemKey == Key.OemMinus) {
                Width = ActualWidth / 1.1;
                Height = ActualHeight / 1.1;
            }
        }
    }
}
