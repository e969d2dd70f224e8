/*
 * Writes the rows of one calculator's result table to a delimited text file that the user picks.
 * CalcType, set before Export is clicked, chooses which static result list is read and which
 * localized column headers are written. The delimiter and encoding come from the window's
 * controls. The delimiter is kept in a field because StringToCurrency reads it to choose the
 * number format for every amount. Labels are looked up in MainWindow.Lang, keeping the English
 * literal when a key is absent, and the window size is stored in MainWindow.winSizes on close.
 */
using System.Windows;
using System.Windows.Input;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.ComponentModel;
using System.Globalization;

namespace obbevan
{
    public partial class ExportCalcWinC : Window
    {
        /// <summary>
        /// Prefix for the keys under which this window's width and height are saved in
        /// MainWindow.winSizes.
        /// </summary>
        public string WinName = "ExportCalcWinC";
        /// <summary>
        /// Chooses the branch in btnExport_Click: 0 savings, 1 future value, 2 loan, 3 mortgage, 4
        /// retirement. Any other value opens and writes no file. It stays 0 unless the opener sets
        /// it before Export is clicked.
        /// </summary>
        public byte CalcType;
        // The delimiter of the current export; StringToCurrency keeps it out of the amounts.
        string separator = ",";
        /// <summary>
        /// One dialog object is reused on every Browse click, so the FileName from the previous
        /// pick is still set on it when it reopens.
        /// </summary>
        SaveFileDialog saveFileDlg = new SaveFileDialog();

        public ExportCalcWinC()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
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
        /// Only fills the path box, and cancelling the dialog leaves the old text as it was. A path
        /// typed straight into tboxExport is accepted just the same, since btnExport_Click reads
        /// only that box.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // With the dialog's default extension adding, a name typed without an extension gets
            // ".csv" appended.
            saveFileDlg.DefaultExt = ".csv";
            saveFileDlg.Title = "Export";
            saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt";
            bool? userClickedOK = saveFileDlg.ShowDialog();
            if (userClickedOK == true)
            {
                tboxExport.Text = saveFileDlg.FileName;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // English fallbacks, each replaced by the MainWindow.Lang entry when its key exists.
            // The out variables are used only when the lookup succeeds.
            string locExportTo = "Export was done to: ";
            string locFileNotSelected = "Please enter the file name.";
            string locWarning = "Warning";
            string locInformation = "Information";
            string str8 = "";
            string str9 = "";
            string str0 = "";
            string strA = "";
            if (MainWindow.Lang.TryGetValue("1916", out str8))
            {
                locExportTo = str8;
            }
            if (MainWindow.Lang.TryGetValue("1912", out str9))
            {
                locFileNotSelected = str9;
            }
            if (MainWindow.Lang.TryGetValue("9800", out str0))
            {
                locWarning = str0;
            }
            if (MainWindow.Lang.TryGetValue("9801", out strA))
            {
                locInformation = strA;
            }
            // Only an exactly empty path is rejected here. Any other text goes to
            // ExportWindowC.OpenExportFile.
            if (tboxExport.Text != "")
            {
                // Reset on every export so a delimiter from an earlier click can't linger in the
                // field. An empty delimiter box falls back to a comma.
                separator = ",";
                if(tboxSeparator.Text != "")
                {
                    separator = tboxSeparator.Text;
                }
                // The index must follow the order in FillComboBoxEncoding: 0 Default, 1 ASCII, 2
                // UTF-7, 3 UTF-8, 4 Unicode, 5 UTF-32. With no selection (index -1), the
                // Encoding.Default set here is kept.
                Encoding encoding = Encoding.Default;
                if (cboxEncoding.SelectedIndex == 0)
                {
                    encoding = Encoding.Default;
                }
                else if (cboxEncoding.SelectedIndex == 1)
                {
                    encoding = Encoding.ASCII;
                }
                else if (cboxEncoding.SelectedIndex == 2)
                {
                    encoding = Encoding.UTF7;
                }
                else if (cboxEncoding.SelectedIndex == 3)
                {
                    encoding = Encoding.UTF8;
                }
                else if (cboxEncoding.SelectedIndex == 4)
                {
                    encoding = Encoding.Unicode;
                }
                else if (cboxEncoding.SelectedIndex == 5)
                {
                    encoding = Encoding.UTF32;
                }
                // Each branch takes the same steps: localize its header names, open the writer,
                // write one header row, then write one row per item of that calculator's static
                // list, with every amount formatted by StringToCurrency.
                if (CalcType == 0)
                {
                    string locYear = "Year";
                    string locAdditions = "Additions";
                    string locInterest = "Interest";
                    string locBalance = "Balance";
                    string str = "";
                    string str2 = "";
                    string str3 = "";
                    string str4 = "";
                    if (MainWindow.Lang.TryGetValue("2113", out str))
                    {
                        locYear = str;
                    }
                    if (MainWindow.Lang.TryGetValue("2114", out str2))
                    {
                        locAdditions = str2;
                    }
                    if (MainWindow.Lang.TryGetValue("2115", out str3))
                    {
                        locInterest = str3;
                    }
                    if (MainWindow.Lang.TryGetValue("2116", out str4))
                    {
                        locBalance = str4;
                    }
                    // The target file is overwritten, not appended to. A file that cannot be opened
                    // is reported and nothing is written.
                    StreamWriter writer = ExportWindowC.OpenExportFile(tboxExport.Text, encoding, locWarning);
                    // Returning here skips the success message and leaves the window open, so
                    // another path can be tried.
                    if (writer == null) return;
                    try
                    {
                        // With separator ";" and a culture using ".", a savings item gives rows
                        // such as "2;1200.00;36.50;2436.50" under the header
                        // "Year;Additions;Interest;Balance".
                        writer.WriteLine(locYear + separator +
                            locAdditions + separator + locInterest + separator + locBalance);
                        // Reads the savings calculator's static list as it stands at the moment of
                        // export. An empty list leaves a file holding only the header row.
                        foreach (SavingsData item in SavingsCalcC.Savings)
                        {
                            writer.WriteLine(item.Year + separator +
                            StringToCurrency(item.Additions) + separator + StringToCurrency(item.Interest) + separator + StringToCurrency(item.Balance));
                        }
                    }
                    catch
                    {
                        // An exception while writing keeps the rows already written and ends the
                        // file with this marker line.
                        writer.WriteLine("Unsuccessful export.");
                    }
                    // Closing flushes the buffered text to the file. It runs after both the normal
                    // path and the catch.
                    writer.Close();
                }
                if (CalcType == 1)
                {
                    string locPeriod = "Time period";
                    string locFutureValue = "Future value";
                    string str5 = "";
                    string str6 = "";
                    if (MainWindow.Lang.TryGetValue("2120", out str5))
                    {
                        locPeriod = str5;
                    }
                    if (MainWindow.Lang.TryGetValue("2121", out str6))
                    {
                        locFutureValue = str6;
                    }
                    StreamWriter writer = ExportWindowC.OpenExportFile(tboxExport.Text, encoding, locWarning);
                    if (writer == null) return;
                    try
                    {
                        writer.WriteLine(locPeriod + separator + locFutureValue);
                        // Each item becomes two fields: the period as it stands and one formatted
                        // amount.
                        foreach (FutureValueData item in FutureValueC.FutureValues)
                        {
                            // Period is written unformatted. Only the future value gets the fixed
                            // two decimals.
                            writer.WriteLine(item.Period + separator + StringToCurrency(item.FutureValue));
                        }
                    }
                    catch
                    {
                        writer.WriteLine("Unsuccessful export.");
                    }
                    writer.Close();
                }
                if (CalcType == 2)
                {
                    string locYear = "Year";
                    string locMonth = "Month";
                    string locPrincipal = "Principal";
                    string locInterest = "Interest";
                    string locBalance = "Balance";
                    string str1 = "";
                    string str2 = "";
                    string str3 = "";
                    string str4 = "";
                    string str5 = "";
                    // Year and Interest reuse the same Lang keys as the savings branch. Month and
                    // Principal have their own keys.
                    if (MainWindow.Lang.TryGetValue("2113", out str1))
                    {
                        locYear = str1;
                    }
                    if (MainWindow.Lang.TryGetValue("2129", out str2))
                    {
                        locMonth = str2;
                    }
                    if (MainWindow.Lang.TryGetValue("2128", out str3))
                    {
                        locPrincipal = str3;
                    }
                    if (MainWindow.Lang.TryGetValue("2115", out str4))
                    {
                        locInterest = str4;
                    }
                    if (MainWindow.Lang.TryGetValue("2116", out str5))
                    {
                        locBalance = str5;
                    }
                    StreamWriter writer = ExportWindowC.OpenExportFile(tboxExport.Text, encoding, locWarning);
                    if (writer == null) return;
                    try
                    {
                        // Five columns. Year and Month come before the three amounts, matching the
                        // order of the data row below.
                        writer.WriteLine(locYear + separator + locMonth + separator +
                            locPrincipal + separator + locInterest + separator + locBalance);
                        foreach (LoanData item in LoanCalcC.Loans)
                        {
                            // Year and Month are written as they stand. Principal, Interest and
                            // Balance each pass through StringToCurrency.
                            writer.WriteLine(item.Year + separator + item.Month + separator +
                            StringToCurrency(item.Principal) + separator + StringToCurrency(item.Interest) + separator + StringToCurrency(item.Balance));
                        }
                    }
                    catch
                    {
                        writer.WriteLine("Unsuccessful export.");
                    }
                    writer.Close();
                }
                if (CalcType == 3)
                {
                    string locYear = "Year";
                    string locMonth = "Month";
                    string locPrincipal = "Principal";
                    string locInterest = "Interest";
                    string locTIP = "Tax, Insurance, PMI";
                    string locBalance = "Balance";
                    string str1 = "";
                    string str2 = "";
                    string str3 = "";
                    string str4 = "";
                    string str5 = "";
                    string str6 = "";
                    if (MainWindow.Lang.TryGetValue("2113", out str1))
                    {
                        locYear = str1;
                    }
                    if (MainWindow.Lang.TryGetValue("0403", out str2))
                    {
                        locMonth = str2;
                    }
                    if (MainWindow.Lang.TryGetValue("2128", out str3))
                    {
                        locPrincipal = str3;
                    }
                    if (MainWindow.Lang.TryGetValue("2115", out str4))
                    {
                        locInterest = str4;
                    }
                    // The combined tax, insurance and PMI heading is one localized string, so it
                    // fills a single column.
                    if (MainWindow.Lang.TryGetValue("2139", out str5))
                    {
                        locTIP = str5;
                    }
                    if (MainWindow.Lang.TryGetValue("2116", out str6))
                    {
                        locBalance = str6;
                    }
                    StreamWriter writer = ExportWindowC.OpenExportFile(tboxExport.Text, encoding, locWarning);
                    if (writer == null) return;
                    try
                    {
                        // Six columns. The combined tax, insurance and PMI column sits between
                        // Interest and Balance, matching the data row.
                        writer.WriteLine(locYear + separator + locMonth + separator +
                            locPrincipal + separator + locInterest + separator + locTIP + separator + locBalance);
                        foreach (MortgageData item in MortgageCalcC.Loans)
                        {
                            // The mortgage rows come from MortgageCalcC.Loans, a separate list
                            // from the LoanCalcC.Loans used for CalcType 2.
                            writer.WriteLine(item.Year + separator + item.Month + separator +
                            StringToCurrency(item.Principal) + separator + StringToCurrency(item.Interest) + separator + StringToCurrency(item.TIP) + separator
                                + StringToCurrency(item.Balance));
                        }
                    }
                    catch
                    {
                        writer.WriteLine("Unsuccessful export.");
                    }
                    writer.Close();
                }
                if (CalcType == 4)
                {
                    string locAge = "Age";
                    string locAdditions = "Additions";
                    string locInterest = "Interest";
                    string locRetirementIncome = "Retirement income";
                    string locBalance = "Balance";
                    string str1 = "";
                    string str2 = "";
                    string str3 = "";
                    string str4 = "";
                    string str5 = "";
                    if (MainWindow.Lang.TryGetValue("2150", out str1))
                    {
                        locAge = str1;
                    }
                    if (MainWindow.Lang.TryGetValue("2114", out str2))
                    {
                        locAdditions = str2;
                    }
                    if (MainWindow.Lang.TryGetValue("2115", out str3))
                    {
                        locInterest = str3;
                    }
                    if (MainWindow.Lang.TryGetValue("2151", out str4))
                    {
                        locRetirementIncome = str4;
                    }
                    if (MainWindow.Lang.TryGetValue("2116", out str5))
                    {
                        locBalance = str5;
                    }
                    StreamWriter writer = ExportWindowC.OpenExportFile(tboxExport.Text, encoding, locWarning);
                    if (writer == null) return;
                    try
                    {
                        // Age replaces Year as the first column in this branch.
                        writer.WriteLine(locAge + separator +
                            locAdditions + separator + locInterest + separator + locRetirementIncome + separator + locBalance);
                        foreach (RetirementData item in RetirementCalcC.Retirements)
                        {
                            // The RIR value fills the fourth column, under the retirement income
                            // header.
                            writer.WriteLine(item.Age + separator +
                            StringToCurrency(item.Additions) + separator + StringToCurrency(item.Interest) + separator + StringToCurrency(item.RIR) + separator + StringToCurrency(item.Balance));
                        }
                    }
                    catch
                    {
                        writer.WriteLine("Unsuccessful export.");
                    }
                    writer.Close();
                }
                // Reached after whichever branch ran. The full path is echoed back, and the window
                // closes.
                MessageBox.Show(locExportTo + tboxExport.Text, locInformation, MessageBoxButton.OK, MessageBoxImage.Information);
                this.Close();
                return;
            }
            // Reached only when the path box is empty. The window stays open for a path to be
            // entered.
            MessageBox.Show(locFileNotSelected, locWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Runs on any close, including the Close calls after a finished export and from the cancel
        /// and title-bar buttons.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The size is stored only in the Normal state, so a maximized or minimized size is
            // never remembered.
            if (WindowState == WindowState.Normal)
            {
                // Removing first lets Add replace the entry instead of adding the same key a
                // second time. The keys are WinName plus "W" and "H", as the calculators read them.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        /// <summary>
        /// One variable is reused for all lookups. A label whose key is missing keeps the text it
        /// was given in the markup.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string str = "";
            if (MainWindow.Lang.TryGetValue("2158", out str))
            {
                tblockWinTitle.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1901", out str))
            {
                tblockFile.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1902", out str))
            {
                tblockExportTo.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1708", out str))
            {
                tblockEncoding.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1903", out str))
            {
                tblockExportSetup.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1710", out str))
            {
                tblockDelimiter.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("0267", out str))
            {
                tblockExportBtn.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("0104", out str))
            {
                tblockCancelBtn.Text = str;
            }
            // Filled at load, so the encoding list and its default selection exist before the user
            // can click Export.
            FillComboBoxEncoding();
        }

        private void FillComboBoxEncoding()
        {
            // Clearing first means a repeated Loaded event rebuilds the six entries instead of
            // adding them twice.
            cboxEncoding.Items.Clear();
            cboxEncoding.Items.Add("Default");
            cboxEncoding.Items.Add("ASCII");
            cboxEncoding.Items.Add("UTF-7");
            cboxEncoding.Items.Add("UTF-8");
            cboxEncoding.Items.Add("Unicode");
            cboxEncoding.Items.Add("UTF-32");
            // The items are plain strings, so matching the value "UTF-8" selects index 3, which
            // btnExport_Click maps to Encoding.UTF8.
            cboxEncoding.SelectedValue = "UTF-8";
        }

        /// <summary>
        /// Used for every amount column in every branch. It reads the separator field, so it
        /// depends on btnExport_Click having set that field first.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            // Two decimals and no group separator, so an amount stays one field: 1234567.891
            // becomes "1234567.89". Where the culture's decimal mark is part of the delimiter, the
            // invariant "." is written instead.
            NumberFormatInfo format = separator.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) ? NumberFormatInfo.InvariantInfo : NumberFormatInfo.CurrentInfo;
            // The format always gives exactly two decimals, so 5 becomes "5.00" and a negative
            // amount keeps its leading minus sign.
            string result = sum.ToString(@"0.00", format);
            return result;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports the pressed key in SystemKey, so this matches Alt
            // plus the minus key.
            if ((e.SystemKey == Key.OemMinus))
            {
                // Each press shrinks both sides by a factor of 1.1. For example, a 550 by 330
                // window becomes 500 by 300, and pressing again shrinks it further.
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
