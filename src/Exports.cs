/*
 * Two WPF dialogs export the main window's accounts and payees to a delimited text file. On load,
 * each window replaces its label texts with entries from MainWindow.Lang and fills the encoding
 * list. Browse puts the chosen path into tboxExport. Export then opens the file through
 * ExportWindowC.OpenExportFile, writes one line per item with every text field passed through
 * ExportWindowC.CsvField, closes the writer and reports the item count. Closing stores the window
 * width in MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Microsoft.Windows.Controls;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    public partial class ExportAccountsC : Window
    {
        /// <summary>
        /// Prefix of the key under which the width is saved on close, giving "ExportAccountsCW".
        /// </summary>
        public string WinName = "ExportAccountsC"; 
        public ExportAccountsC()
        {
            InitializeComponent();
        }
        
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Each TryGetValue only overwrites a label when the key exists, so a missing translation
        /// leaves the text from the markup. The export button reuses key 0272, the same key as the
        /// window title.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            String CurrLang;
            if (MainWindow.Lang.TryGetValue("0272", out CurrLang)) { tblockWinTitle.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("0200", out CurrLang)) { tblockFile.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1902", out CurrLang)) { tblockExportTo.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1903", out CurrLang)) { tblockExportSetup.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1708", out CurrLang)) { tblockEncoding.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1710", out CurrLang)) { tblockDelimiter.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("0272", out CurrLang)) { tblockExportBtn.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("0104", out CurrLang)) { tblockCancelBtn.Text = CurrLang; }

            FillComboBoxEncoding();
        }
        /// <summary>
        /// The order of items matters: btnExport_Click maps SelectedIndex 0 to 5 to encodings in
        /// exactly this order, so inserting or reordering entries shifts which encoding is used.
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
            // The items are plain strings, so selecting by value picks index 3, which the export
            // switch maps to Encoding.UTF8.
            cboxEncoding.SelectedValue = "UTF-8";
        }

        /// <summary>
        /// Held as a field, so the same dialog object is reused for every Browse click while this
        /// window is open.
        /// </summary>
        SaveFileDialog saveFileDlg = new SaveFileDialog();

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Filter by Text files
            saveFileDlg.DefaultExt = ".txt";
            saveFileDlg.Title = "Export";
            // Two filter entries, CSV and plain text. DefaultExt is appended only when the typed
            // name has no extension.
            saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt";
            // Show save file dialog box
            Nullable<bool> result = saveFileDlg.ShowDialog();
            // Set file name
            if (result == true)
            {
                tboxExport.Text = saveFileDlg.FileName;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// English defaults are kept when a language key is missing, so the messages always have
        /// text.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            String CurrLang;
            String sMsg1 = "Exported account(s):";
            String sMsg2 = "Please enter the file name.";
            String sMsg3 = "Warning";
            String sMsg4 = "Information";
            if (MainWindow.Lang.TryGetValue("1913", out CurrLang)) { sMsg1 = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1912", out CurrLang)) { sMsg2 = CurrLang; }
            if (MainWindow.Lang.TryGetValue("9800", out CurrLang)) { sMsg3 = CurrLang; }
            if (MainWindow.Lang.TryGetValue("9801", out CurrLang)) { sMsg4 = CurrLang; }

            // Only an empty path is rejected here. Whether the path can actually be written is
            // left to OpenExportFile.
            if (tboxExport.Text != "")
            {
                String delimiter = ",";
                // An empty separator box falls back to a comma, and any non-empty text, including
                // several characters or a space, is used verbatim between fields.
                if (tboxSeparator.Text != "") { delimiter = tboxSeparator.Text; }

                System.Text.Encoding encd = Encoding.Default;
                // If nothing is selected, SelectedIndex is -1, no case matches, and the initial
                // Encoding.Default stays in effect.
                switch (cboxEncoding.SelectedIndex)
                {
                    case 0: encd = Encoding.Default; break;
                    case 1: encd = Encoding.ASCII; break;
                    case 2: encd = Encoding.UTF7; break;
                    case 3: encd = Encoding.UTF8; break;
                    case 4: encd = Encoding.Unicode; break;
                    case 5: encd = Encoding.UTF32; break;
                }

                // An existing file is overwritten instead of appended to.
                StreamWriter streamWriter = ExportWindowC.OpenExportFile(tboxExport.Text, encd, sMsg3);
                // A null writer ends the handler early, so no success message appears and the
                // window stays open.
                if (streamWriter == null) return;
                foreach (Account account in MainWindow.Accounts)
                {
                    // Field order is name, date, balance, note. The date is written via
                    // ToShortDateString in the current culture and is not passed through CsvField.
                    // CR-LF pairs are removed from the note and the result trimmed, so a
                    // multi-line note stays on one record line.
                    streamWriter.WriteLine(ExportWindowC.CsvField(account.Name, delimiter) + delimiter + account.IDate.ToShortDateString() + delimiter + ExportWindowC.CsvField(account.IBalance, delimiter) + delimiter + ExportWindowC.CsvField(account.Note.Replace("\r\n", "").Trim(), delimiter));
                }
                // Closing flushes buffered text to disk. The count message is shown only after
                // this.
                streamWriter.Close();

                // The count is taken from the collection, matching one written line per account,
                // e.g. "Exported account(s): 12".
                Microsoft.Windows.Controls.MessageBox.Show(sMsg1 + " " + MainWindow.Accounts.Count, sMsg4, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.Close();
            }
            else
            {
                Microsoft.Windows.Controls.MessageBox.Show(sMsg2, sMsg3, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Only a window in the Normal state saves its width, so a maximized or minimized size is
        /// never stored. Height is not saved.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                // Removing the key first means the Add that follows replaces any earlier width
                // instead of meeting an existing entry.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
            }
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey is set when the key arrives as a system key, as with Alt held, so this
            // reacts to Alt+minus and not to a plain minus.
            if (e.SystemKey == Key.OemMinus)
            {
                // Each press shrinks both sides by the factor 1.1, e.g. a 550 by 330 window
                // becomes 500 by 300.
                this.Width = (this.ActualWidth / 1.1);
                this.Height = (this.ActualHeight / 1.1);
            }
        }
    }

    public partial class ExportPayeesC : Window
    {
        /// <summary>
        /// Saved width key becomes "ExportPayeesCW".
        /// </summary>
        public string WinName = "ExportPayeesC"; 
        public ExportPayeesC()
        {
            InitializeComponent();
        }
        
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Same localisation as the accounts window, except the title key is 0273. The export
        /// button still uses key 0272.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            String CurrLang;
            if (MainWindow.Lang.TryGetValue("0273", out CurrLang)) { tblockWinTitle.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("0200", out CurrLang)) { tblockFile.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1902", out CurrLang)) { tblockExportTo.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1903", out CurrLang)) { tblockExportSetup.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1708", out CurrLang)) { tblockEncoding.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1710", out CurrLang)) { tblockDelimiter.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("0272", out CurrLang)) { tblockExportBtn.Text = CurrLang; }
            if (MainWindow.Lang.TryGetValue("0104", out CurrLang)) { tblockCancelBtn.Text = CurrLang; }

            FillComboBoxEncoding();
        }
        private void FillComboBoxEncoding()
        {
            cboxEncoding.Items.Clear();
            cboxEncoding.Items.Add("Default");
            cboxEncoding.Items.Add("ASCII");
            cboxEncoding.Items.Add("UTF-7");
            cboxEncoding.Items.Add("UTF-8");
            cboxEncoding.Items.Add("Unicode");
            cboxEncoding.Items.Add("UTF-32");
            // Index 3 again, matched to Encoding.UTF8 by the export switch.
            cboxEncoding.SelectedValue = "UTF-8";
        }

        SaveFileDialog saveFileDlg = new SaveFileDialog();

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Filter by Text files
            saveFileDlg.DefaultExt = ".txt";
            saveFileDlg.Title = "Export";
            saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt";
            // Show save file dialog box
            Nullable<bool> result = saveFileDlg.ShowDialog();
            // Set file name
            if (result == true)
            {
                tboxExport.Text = saveFileDlg.FileName;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The count message uses key 1914. The other messages share keys with the accounts export.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            String CurrLang;
            String sMsg1 = "Exported payee(s):";
            String sMsg2 = "Please enter the file name.";
            String sMsg3 = "Warning";
            String sMsg4 = "Information";
            if (MainWindow.Lang.TryGetValue("1914", out CurrLang)) { sMsg1 = CurrLang; }
            if (MainWindow.Lang.TryGetValue("1912", out CurrLang)) { sMsg2 = CurrLang; }
            if (MainWindow.Lang.TryGetValue("9800", out CurrLang)) { sMsg3 = CurrLang; }
            if (MainWindow.Lang.TryGetValue("9801", out CurrLang)) { sMsg4 = CurrLang; }

            if (tboxExport.Text != "")
            {
                String delimiter = ",";
                if (tboxSeparator.Text != "") { delimiter = tboxSeparator.Text; }

                System.Text.Encoding encd = Encoding.Default;
                switch (cboxEncoding.SelectedIndex)
                {
                    case 0: encd = Encoding.Default; break;
                    case 1: encd = Encoding.ASCII; break;
                    case 2: encd = Encoding.UTF7; break;
                    case 3: encd = Encoding.UTF8; break;
                    case 4: encd = Encoding.Unicode; break;
                    case 5: encd = Encoding.UTF32; break;
                }

                // Same open step as the accounts export. A null writer leaves the window open with
                // nothing written.
                StreamWriter streamWriter = ExportWindowC.OpenExportFile(tboxExport.Text, encd, sMsg3);
                if (streamWriter == null) return;
                foreach (Payee pay in MainWindow.Payees)
                {
                    // Six fields per payee: description, web, email, address, phone, note. Unlike
                    // the account date, every field here goes through CsvField, and only the note
                    // has its CR-LF pairs removed and is trimmed.
                    streamWriter.WriteLine(ExportWindowC.CsvField(pay.Description, delimiter) + delimiter + ExportWindowC.CsvField(pay.Web, delimiter) + delimiter + ExportWindowC.CsvField(pay.Email, delimiter) + delimiter + ExportWindowC.CsvField(pay.Address, delimiter) + delimiter + ExportWindowC.CsvField(pay.Phone, delimiter) + delimiter + ExportWindowC.CsvField(pay.Note.Replace("\r\n", "").Trim(), delimiter));
                }
                streamWriter.Close();

                // Reports MainWindow.Payees.Count, one per written line.
                Microsoft.Windows.Controls.MessageBox.Show(sMsg1 + " " + MainWindow.Payees.Count, sMsg4, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.Close();
            }
            else
            {
                Microsoft.Windows.Controls.MessageBox.Show(sMsg2, sMsg3, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // As in the accounts window, width is stored only from the Normal state.
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
            }
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Alt+minus shrinks this window by the same factor of 1.1.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = (this.ActualWidth / 1.1);
                this.Height = (this.ActualHeight / 1.1);
            }
        }
    }
}
