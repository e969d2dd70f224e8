/*
 * Loaded copies MainWindow's static settings and the first currency into the controls, and lists
 * the language files. OK copies them back, while Cancel and the close button write no setting.
 * Settings the main window must act on are compared with their old values, so their flags are
 * raised only on a real change. A new language file is announced through an event before the
 * dialog closes. Every way of closing stores the window size in winSizes under WinName.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// The program options and the document's currency. OK stores them in MainWindow's settings
    /// and sets the change flags the main window reads after the dialog (IsCurrChange,
    /// ChangeShowCurrencyCode, IsBalOnCalendarChange, IsRedoClear); a new language file is
    /// loaded through LanguageFileLoadFromOptWin while the dialog is still open.
    /// </summary>
    public partial class OptionsWindowC : Window
    {
        /// <summary>
        /// Prefix of this window's size keys in winSizes, giving OptionsWindowCW and
        /// OptionsWindowCH.
        /// </summary>
        public string WinName = "OptionsWindowC";

        /// <summary>
        /// Raised by OK after LanguageFile is set, so the handler can load the new file while the
        /// dialog is still open.
        /// </summary>
        public delegate void LanguageFileLoadHandler(OptionsWindowC sender);
        public event LanguageFileLoadHandler LanguageFileLoadFromOptWin;

        /// <summary>
        /// The folder the language list was read from. OK builds the new full path from it.
        /// </summary>
        private string langFolder = "";

        public OptionsWindowC()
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
            string temp = "";
            // Texts missing from the language table keep their XAML values.
            if (MainWindow.Lang.TryGetValue("0102", out temp)) tblockOKBtn.Text = temp;
            if (MainWindow.Lang.TryGetValue("0104", out temp)) tblockCancelBtn.Text = temp;
            if (MainWindow.Lang.TryGetValue("0443", out temp)) rdbRunBal.Content = temp;
            if (MainWindow.Lang.TryGetValue("2306", out temp)) rdbDailyBal.Content = temp;

            cboxLoadDataOnStartup.IsChecked = MainWindow.LoadDataOnStartup;
            cboxAutoSaveOnExit.IsChecked = MainWindow.AutoSaveOnExit;
            cboxSaveWinSizeOnExit.IsChecked = MainWindow.SaveWinSizeOnExit;
            cboxAutocompleteInput.IsChecked = MainWindow.AutocompleteInput;
            // The up-down values can be empty. OK then falls back to the stored value.
            iudMaxUndoLevel.Value = MainWindow.MaxUndoLevel;
            iudBackupDays.Value = MainWindow.BackupDays;

            // Language files are listed as LNG_CheckC lists them: the *.txt names of the
            // Languages folder, without extension.
            if (!MainWindow.isPortableMode)
            {
                // The installed program reads the Languages folder under the user's application
                // data. The portable program reads the one beside the executable.
                langFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + MainWindow.programFolderName + "\\Languages\\";
            }
            else
            {
                langFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Languages\\";
            }
            // A missing or unreadable folder leaves the list empty. Then nothing can be selected,
            // and OK keeps the language.
            try
            {
                foreach (string lang in Directory.GetFiles(langFolder, "*.txt"))
                {
                    cboxLanguages.Items.Add(Path.GetFileNameWithoutExtension(lang));
                }
            }
            catch
            { }
            // Entries are shown without the path or extension, so a LanguageFile ending in
            // German.txt selects the entry German.
            cboxLanguages.SelectedItem = Path.GetFileNameWithoutExtension(MainWindow.LanguageFile);

            // Only the document's first currency is used by the program.
            for (int i = 0; i <= 4; i++)
            {
                cboxDecimals.Items.Add(i.ToString());
            }
            if (MainWindow.Currencies.Count != 0)
            {
                tboxCurrencyName.Text = MainWindow.Currencies[0].Name;
                tboxCurrencyCode.Text = MainWindow.Currencies[0].Code;
                // A stored Dec above 4 has no entry, so nothing is selected, and OK then leaves
                // the currency unchanged.
                cboxDecimals.SelectedIndex = MainWindow.Currencies[0].Dec <= 4 ? MainWindow.Currencies[0].Dec : -1;
            }
            else
            {
                // With no currency there is nothing to edit, and OK skips the currency too.
                gridCurrency.IsEnabled = false;
            }
            cboxShowCurrencyCode.IsChecked = MainWindow.ShowCurrencyCode;

            // CalendarBalance true selects the running-balance option. False selects the daily
            // balance.
            rdbRunBal.IsChecked = MainWindow.CalendarBalance;
            rdbDailyBal.IsChecked = !(MainWindow.CalendarBalance);
            cboxRemindDialog.IsChecked = MainWindow.RemindDialog;
            iudRemindDays.Value = MainWindow.RemindDays;

            cboxMintoSystemTray.IsChecked = MainWindow.MintoSystemTray;
            cboxStartSystemTray.IsChecked = MainWindow.StartSystemTray;
            cboxClosingSystemTray.IsChecked = MainWindow.ClosingSystemTray;
            cboxAskPWfromSystemTray.IsChecked = MainWindow.AskPWfromSystemTray;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.LoadDataOnStartup = cboxLoadDataOnStartup.IsChecked == true;
            MainWindow.AutoSaveOnExit = cboxAutoSaveOnExit.IsChecked == true;
            MainWindow.SaveWinSizeOnExit = cboxSaveWinSizeOnExit.IsChecked == true;
            MainWindow.AutocompleteInput = cboxAutocompleteInput.IsChecked == true;
            // An empty box keeps the old value instead of writing null.
            MainWindow.BackupDays = iudBackupDays.Value ?? MainWindow.BackupDays;

            // A new undo depth drops the redo steps.
            byte maxUndoLevel = Convert.ToByte(iudMaxUndoLevel.Value ?? MainWindow.MaxUndoLevel);
            // Example: going from 20 to 10 sets the new depth, clears the redo steps and sets
            // IsRedoClear. Leaving the value at 20 keeps the redo steps.
            if (maxUndoLevel != MainWindow.MaxUndoLevel)
            {
                MainWindow.MaxUndoLevel = maxUndoLevel;
                MainWindow.AllDataForRedo.Clear();
                MainWindow.IsRedoClear = true;
            }

            if (MainWindow.Currencies.Count != 0 && cboxDecimals.SelectedIndex != -1)
            {
                Currency cur = MainWindow.Currencies[0];
                // Only the name, code and decimals are compared. Number, Alignment and Active are
                // carried over unchanged.
                if (cur.Name != tboxCurrencyName.Text || cur.Code != tboxCurrencyCode.Text || cur.Dec != cboxDecimals.SelectedIndex)
                {
                    // A new object, so the copy taken for undo keeps the old currency.
                    MainWindow.Currencies[0] = new Currency(cur.Number, tboxCurrencyName.Text, tboxCurrencyCode.Text, Convert.ToByte(cboxDecimals.SelectedIndex), cur.Alignment, cur.Active);
                    MainWindow.OptDefCurrency = cur.Number;
                    MainWindow.IsCurrChange = true;
                    MainWindow.NeedDocumentSave = true;
                }
            }
            // ChangeShowCurrencyCode is raised only when the box differs from the stored setting.
            if (MainWindow.ShowCurrencyCode != (cboxShowCurrencyCode.IsChecked == true))
            {
                MainWindow.ShowCurrencyCode = cboxShowCurrencyCode.IsChecked == true;
                MainWindow.ChangeShowCurrencyCode = true;
            }

            int remindDays = iudRemindDays.Value ?? MainWindow.RemindDays;
            // A change of the balance mode, of RemindDays or of both raises IsBalOnCalendarChange
            // once.
            if (MainWindow.CalendarBalance != (rdbRunBal.IsChecked == true) || MainWindow.RemindDays != remindDays)
            {
                MainWindow.CalendarBalance = rdbRunBal.IsChecked == true;
                MainWindow.RemindDays = remindDays;
                MainWindow.IsBalOnCalendarChange = true;
            }
            // The reminder dialog setting and the tray options are stored without a change flag.
            MainWindow.RemindDialog = cboxRemindDialog.IsChecked == true;

            MainWindow.MintoSystemTray = cboxMintoSystemTray.IsChecked == true;
            MainWindow.StartSystemTray = cboxStartSystemTray.IsChecked == true;
            MainWindow.ClosingSystemTray = cboxClosingSystemTray.IsChecked == true;
            MainWindow.AskPWfromSystemTray = cboxAskPWfromSystemTray.IsChecked == true;

            // LanguageFile holds the full path while the program runs (the settings file keeps
            // only the name).
            if (cboxLanguages.SelectedItem != null && cboxLanguages.SelectedItem.ToString() != Path.GetFileNameWithoutExtension(MainWindow.LanguageFile))
            {
                MainWindow.LanguageFile = langFolder + cboxLanguages.SelectedItem.ToString() + ".txt";
                if (LanguageFileLoadFromOptWin != null)
                {
                    LanguageFileLoadFromOptWin(this);
                }
            }

            // Closing runs Window_Closing, which stores the size.
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs after OK, Cancel and the close button alike. Only a Normal window's size is
            // stored, so a maximized or minimized size never replaces the last normal one.
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                // The old entries are removed first, so Add never meets a key that is already
                // there.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }
    }
}
