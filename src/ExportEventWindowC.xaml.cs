/*
 * Dialog that writes events from MainWindow.Events into a delimited text file. On load it
 * translates labels from MainWindow.Lang, fills the encoding list and sets both date controls to
 * today, taking the week start from MainWindow.ReservedProgramIntParam2. Browse puts the chosen
 * path into tboxExport. Export then reads the FilterIndex of that same dialog, opens the file
 * through ExportWindowC.OpenExportFile and writes one line per matching event. It reports the
 * count and closes. Closing stores the window width in MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace obbevan
{
    /// <summary>
    /// Interakční logika pro ExportEventWindowC.xaml
    /// </summary>
    public partial class ExportEventWindowC : Window
    {
        /// <summary>
        /// Prefix of the key in MainWindow.winSizes; Window_Closing stores the width under WinName
        /// + "W".
        /// </summary>
        public string WinName = "ExportEventWindowC";

        /// <summary>
        /// Kept as a field so btnExport_Click can read the FilterIndex chosen in btnBrowse_Click; a
        /// typed path with no browsing leaves FilterIndex at its default of 1.
        /// </summary>
        private SaveFileDialog saveFileDlg = new SaveFileDialog();

        public ExportEventWindowC()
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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // A label whose key is missing from MainWindow.Lang keeps its text from the XAML.
            string text1 = "";

            //Translation
            if (MainWindow.Lang.TryGetValue("0269", out text1))
            { tblockWinTitle.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1901", out text1))
            { tblockFile.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1902", out text1))
            { tblockExportTo.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1708", out text1))
            { tblockEncoding.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1903", out text1))
            { tblockExportSetup.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1710", out text1))
            { tblockDelimiter.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1907", out text1))
            { tblockBegin.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1908", out text1))
            { tblockEnd.Text = text1; }
            if (MainWindow.Lang.TryGetValue("0267", out text1))
            { tblockExportBtn.Text = text1; }
            if (MainWindow.Lang.TryGetValue("0104", out text1))
            { tblockCancelBtn.Text = text1; }
            if (MainWindow.Lang.TryGetValue("1917", out text1))
            { cboxAll.Content = text1; }

            FillComboBoxEncoding();

            calBegin.SelectedDate = DateTime.Today;

            calEnd.SelectedDate = DateTime.Today;

            // Values other than 1 or 0 leave both controls with their default first day of the
            // week.
            if (MainWindow.ReservedProgramIntParam2 == 1)
            {
                //First day of week is monday
                calBegin.FirstDayOfWeek = DayOfWeek.Monday;
                calEnd.FirstDayOfWeek = DayOfWeek.Monday;
            }

            if (MainWindow.ReservedProgramIntParam2 == 0)
            {
                //First day of week is sunday
                calBegin.FirstDayOfWeek = DayOfWeek.Sunday;
                calEnd.FirstDayOfWeek = DayOfWeek.Sunday;
            }

        }

        private void FillComboBoxEncoding()
        {
            // The item order must match the switch on SelectedIndex in btnExport_Click: index 0 is
            // Default and index 5 is UTF-32, so inserting or reordering items shifts that mapping.
            cboxEncoding.Items.Clear();

            cboxEncoding.Items.Add("Default");
            cboxEncoding.Items.Add("ASCII");
            cboxEncoding.Items.Add("UTF-7");
            cboxEncoding.Items.Add("UTF-8");
            cboxEncoding.Items.Add("Unicode");
            cboxEncoding.Items.Add("UTF-32");

            // The items are plain strings, so this selects index 3.
            cboxEncoding.SelectedValue = "UTF-8";
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            saveFileDlg.DefaultExt = ".txt";
            saveFileDlg.Title = "Export";
            saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt";
            if (saveFileDlg.ShowDialog() == true)
            {
                // Only the text box is filled; export uses tboxExport.Text, so a path edited
                // afterwards is used instead of FileName.
                tboxExport.Text = saveFileDlg.FileName;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // English defaults, replaced by the translation when its key exists.
            string eeTitleT = "Exported event(s):";
            string eeMessExportA = "Please enter the file name."; //Please enter the file name.
            string titleA = "Warning";
            string titleI = "Information";

            string text1 = "";
            string text2 = "";
            string text3 = "";
            string text4 = "";

            if (MainWindow.Lang.TryGetValue("1910", out text1))
            { eeTitleT = text1; }
            if (MainWindow.Lang.TryGetValue("1912", out text2))
            { eeMessExportA = text2; }
            if (MainWindow.Lang.TryGetValue("9800", out text3))
            { titleA = text3; }
            if (MainWindow.Lang.TryGetValue("9801", out text4))
            { titleI = text4; }

            //Export events
            if (tboxExport.Text != "")
            {
                // A path with a FilterIndex other than 1 or 2 returns without writing or showing a
                // message.
                if (saveFileDlg.FilterIndex == 1 || saveFileDlg.FilterIndex == 2)
                {
                    // Counts the written lines for the final message.
                    int pocet = 0; //pocet exportovanych udalosti
                    string oddelovac = ",";
                    // An empty separator falls back to a comma; a separator may be longer than one
                    // character.
                    if (tboxSeparator.Text != "") { oddelovac = tboxSeparator.Text; }

                    System.Text.Encoding enc = System.Text.Encoding.Default;
                    // A SelectedIndex of -1 matches no case and keeps Encoding.Default.
                    switch (cboxEncoding.SelectedIndex)
                    {
                        case 0: enc = System.Text.Encoding.Default;
                            break;
                        case 1: enc = System.Text.Encoding.ASCII;
                            break;
                        case 2: enc = System.Text.Encoding.UTF7;
                            break;
                        case 3: enc = System.Text.Encoding.UTF8;
                            break;
                        case 4: enc = System.Text.Encoding.Unicode;
                            break;
                        case 5: enc = System.Text.Encoding.UTF32;
                            break;
                    }
                    // An existing file is overwritten instead of appended to.
                    StreamWriter outputFile = ExportWindowC.OpenExportFile(tboxExport.Text, enc, titleA);
                    // The dialog stays open, so the user can try another path.
                    if (outputFile == null) return;
                    foreach (Event uds in MainWindow.Events)
                    {
                        // Lower DateTime? comparisons are false when a picker has no date, so an
                        // empty range exports nothing unless All is checked. The End day is
                        // included up to its last moment.
                        if ((uds.Date_Time >= calBegin.SelectedDate && uds.Date_Time < calEnd.SelectedDate?.AddDays(1)) || cboxAll.IsChecked == true)
                        {
                            pocet += 1;
                            // Field order is subject, category, date and time, priority, where,
                            // note. Only the four text fields go through CsvField; the date uses
                            // the current culture's short date plus long time. With separator ";"
                            // a line reads Subject;Category;date time;Priority;Where;Note.
                            outputFile.WriteLine(ExportWindowC.CsvField(uds.Subject, oddelovac) + oddelovac + ExportWindowC.CsvField(uds.Category, oddelovac) + oddelovac + uds.Date_Time.ToShortDateString() + " " + uds.Date_Time.ToLongTimeString() + oddelovac + uds.Priority + oddelovac + ExportWindowC.CsvField(uds.Where, oddelovac) + oddelovac + ExportWindowC.CsvField(uds.Note, oddelovac));
                        }
                    }
                    // Closing flushes the buffered text to disk before the count is shown.
                    outputFile.Close();
                    MessageBoxResult _Result = MessageBox.Show(eeTitleT + " " + pocet.ToString(), titleI, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.Close();
                    return;
                }
            }
            else
            {
                MessageBoxResult _Result = MessageBox.Show(eeMessExportA, titleA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void calBegin_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture held by the calendar lets the next click elsewhere reach its
            // target instead of being swallowed.
            if (Mouse.Captured is System.Windows.Controls.Calendar || Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                Mouse.Capture(null);
            }
        }

        private void calEnd_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same capture release as calBegin_PreviewMouseUp, for the end date.
            if (Mouse.Captured is System.Windows.Controls.Calendar || Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                Mouse.Capture(null);
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {

            //Save window width
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                // Stored only in the Normal state, so a maximized size is never saved. The old
                // entry is removed first so that Add does not meet an existing key.
                MainWindow.winSizes.Remove(this.WinName + "W");
                MainWindow.winSizes.Add(this.WinName + "W", this.ActualWidth);
            }
        }

        private void cboxAll_Checked(object sender, RoutedEventArgs e)
        {
            // With All checked btnExport_Click ignores the dates, so the date controls are
            // disabled.
            calBegin.IsEnabled = false;
            calEnd.IsEnabled = false;
        }

        private void cboxAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Re-enables the range; the dates chosen before are still selected.
            calBegin.IsEnabled = true;
            calEnd.IsEnabled = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey carries the key while Alt is held, so this reacts to Alt plus minus.
            // Dividing by 1.1 turns a width of 800 into about 727.
            if (e.SystemKey == Key.OemMinus) //reduce window size by 10%
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
