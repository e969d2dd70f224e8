/*
 * Edits number-separator, system-date and removal settings that live in static fields on
 * MainWindow, and keeps up to ten date formats in a text file at DateFormatFileName. On load it
 * sets its captions from MainWindow.Lang, copies the static values into the controls and reads the
 * file's first lines into the ten date boxes. OK copies the control values back to MainWindow,
 * rewrites the file with the non-blank date boxes one per line, then closes. Cancel and the close
 * button close without writing anything. Checking either system checkbox disables the text boxes
 * that it overrides.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan {
    /// <summary>
    /// Interaction logic for NumericFormatSettingsC.xaml
    /// </summary>
    public partial class NumericFormatSettingsC : Window {
        /// <summary>
        /// Path of the date-format list. Assign it before the window loads, because docWin_Loaded
        /// reads the file and btnOk_Click replaces it.
        /// </summary>
        public string DateFormatFileName = "";

        public NumericFormatSettingsC() {
            InitializeComponent();
        }

        #region " common button"
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// WPF's DragMove only works while the left mouse button is down, so this handler belongs
        /// on a left-button press.
        /// </summary>
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        }

        /// <summary>
        /// The MainWindow statics are set before the file is touched, so they keep the new values
        /// even if writing the file fails below.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e) {
            // IsChecked is a nullable bool, and a null (indeterminate) state is stored as false.
            MainWindow.UseSystemSep = cboxSystemSeparators.IsChecked ?? false;
            MainWindow.DecimalSep = tboxDecimal.Text;
            MainWindow.ThousandSep = tboxThousand.Text;

            MainWindow.UseSystemDate = cboxSystemDate.IsChecked ?? false;

            MainWindow.RemovedAll = tboxRemovedAll.Text;
            MainWindow.RemovedPrice = tboxRemovedPrice.Text;
            
            try {
                // File.Create truncates any existing file, and blank boxes are skipped, so later
                // entries move up. For example, box 1 "yyyy-MM-dd", box 2 blank and box 3
                // "dd.MM.yyyy" give a two-line file, and the next load shows the second format in
                // box 2. Any exception from opening or writing is swallowed by the empty catch.
                using (StreamWriter outputFile = new StreamWriter(File.Create(DateFormatFileName.ToString()))) {
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat01.Text)) {
                        outputFile.WriteLine(tboxDateFormat01.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat02.Text)) {
                        outputFile.WriteLine(tboxDateFormat02.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat03.Text)) {
                        outputFile.WriteLine(tboxDateFormat03.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat04.Text)) {
                        outputFile.WriteLine(tboxDateFormat04.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat05.Text)) {
                        outputFile.WriteLine(tboxDateFormat05.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat06.Text)) {
                        outputFile.WriteLine(tboxDateFormat06.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat07.Text)) {
                        outputFile.WriteLine(tboxDateFormat07.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat08.Text)) {
                        outputFile.WriteLine(tboxDateFormat08.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat09.Text)) {
                        outputFile.WriteLine(tboxDateFormat09.Text.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(tboxDateFormat10.Text)) {
                        outputFile.WriteLine(tboxDateFormat10.Text.ToString());
                    }
                }
            } catch { }

            // Reached whether or not the file was written.
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        #endregion

        #region " function"
        /// <summary>
        /// Each caption is looked up by its key in MainWindow.Lang. When a key is missing, that
        /// control keeps the text set in XAML.
        /// </summary>
        private void SetLanguageText() {
            String tmpStr = "";

            if (MainWindow.Lang.TryGetValue("1780", out tmpStr)) {
                tblockWinTitle.Text = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("1781", out tmpStr)) {
                cboxSystemSeparators.Content = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("1782", out tmpStr)) {
                tblockDecimal.Text = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("1783", out tmpStr)) {
                tblockThousand.Text = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("1784", out tmpStr)) {
                cboxSystemDate.Content = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("1785", out tmpStr)) {
                tblockDateList.Text = tmpStr;
            }


            if (MainWindow.Lang.TryGetValue("0102", out tmpStr)) {
                tblockOKBtn.Text = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("0104", out tmpStr)) {
                tblockCancelBtn.Text = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("1786", out tmpStr)) {
                tblockRemovedAll.Text = tmpStr;
            }

            if (MainWindow.Lang.TryGetValue("1787", out tmpStr)) {
                tblockRemovedPrice.Text = tmpStr;
            }
        }


        /// <summary>
        /// Disabling only blocks editing. btnOk_Click still copies whatever text the boxes hold
        /// into MainWindow.
        /// </summary>
        private void cboxSystemSeparators_Checked(object sender, RoutedEventArgs e) {
            tboxDecimal.IsEnabled = false;
            tboxThousand.IsEnabled = false;
        }

        private void cboxSystemSeparators_Unchecked(object sender, RoutedEventArgs e) {
            tboxDecimal.IsEnabled = true;
            tboxThousand.IsEnabled = true;
        }

        /// <summary>
        /// The disabled boxes are still saved to the date-format file when OK is pressed.
        /// </summary>
        private void cboxSystemDate_Checked(object sender, RoutedEventArgs e) {
            tboxDateFormat01.IsEnabled = false;
            tboxDateFormat02.IsEnabled = false;
            tboxDateFormat03.IsEnabled = false;
            tboxDateFormat04.IsEnabled = false;
            tboxDateFormat05.IsEnabled = false;
            tboxDateFormat06.IsEnabled = false;
            tboxDateFormat07.IsEnabled = false;
            tboxDateFormat08.IsEnabled = false;
            tboxDateFormat09.IsEnabled = false;
            tboxDateFormat10.IsEnabled = false;
        }

        private void cboxSystemDate_Unchecked(object sender, RoutedEventArgs e) {
            tboxDateFormat01.IsEnabled = true;
            tboxDateFormat02.IsEnabled = true;
            tboxDateFormat03.IsEnabled = true;
            tboxDateFormat04.IsEnabled = true;
            tboxDateFormat05.IsEnabled = true;
            tboxDateFormat06.IsEnabled = true;
            tboxDateFormat07.IsEnabled = true;
            tboxDateFormat08.IsEnabled = true;
            tboxDateFormat09.IsEnabled = true;
            tboxDateFormat10.IsEnabled = true;
        }

        #endregion

        /// <summary>
        /// The controls start from the current MainWindow values, so pressing OK without edits
        /// writes the same values back. Setting the checkboxes raises their Checked or Unchecked
        /// events when the value changes, which lets the enabled state of the boxes follow the
        /// stored flags.
        /// </summary>
        private void docWin_Loaded(object sender, RoutedEventArgs e) {
            this.SetLanguageText();


            cboxSystemSeparators.IsChecked = MainWindow.UseSystemSep;
            tboxDecimal.Text = MainWindow.DecimalSep;
            tboxThousand.Text = MainWindow.ThousandSep;

            cboxSystemDate.IsChecked = MainWindow.UseSystemDate;

            tboxRemovedAll.Text = MainWindow.RemovedAll;
            tboxRemovedPrice.Text = MainWindow.RemovedPrice;

            // When the file does not exist, the date boxes keep their XAML contents.
            if (File.Exists((string)this.DateFormatFileName)) {
                // The file is read as UTF-8, the StreamWriter default it is written with.
                using (StreamReader inputFile = new StreamReader(File.Open(this.DateFormatFileName, FileMode.Open), Encoding.UTF8)) {
                    try {
                        // ReadLine returns null once the file runs out, so a three-line file fills
                        // boxes 1 to 3 and gives the rest null text. Lines after the tenth are
                        // never read. Any exception leaves the boxes filled so far unchanged and
                        // is swallowed.
                        tboxDateFormat01.Text = inputFile.ReadLine();
                        tboxDateFormat02.Text = inputFile.ReadLine();
                        tboxDateFormat03.Text = inputFile.ReadLine();
                        tboxDateFormat04.Text = inputFile.ReadLine();
                        tboxDateFormat05.Text = inputFile.ReadLine();
                        tboxDateFormat06.Text = inputFile.ReadLine();
                        tboxDateFormat07.Text = inputFile.ReadLine();
                        tboxDateFormat08.Text = inputFile.ReadLine();
                        tboxDateFormat09.Text = inputFile.ReadLine();
                        tboxDateFormat10.Text = inputFile.ReadLine();
                    } catch (EndOfStreamException) {
                    } catch {
                    }
                }
            }
        }


    }
}
