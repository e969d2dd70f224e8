/*
 * Provides a calendar preferences dialog. On load it fills its labels from MainWindow.Lang, lists
 * two weekday names, and copies static settings held on MainWindow into the controls. OK writes
 * the control states back to those same static fields, raises MainWindow.NeedCalUpdatePref and
 * closes. Cancel and the close button just close, so shared state changes only through
 * btnOk_Click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Logique d'interaction pour CalendarPreferencesC.xaml
    /// </summary>
    public partial class CalendarPreferencesC : Window
    {
        public CalendarPreferencesC()
        {
            InitializeComponent();
        }

        // -- Window control buttons -- >>
        // CloseWindowButton
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        // DragMove
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left mouse button is down, so this handler has to be
            // attached to a left-button-down event.
            this.DragMove();
        }

        // -- Is loaded --
        private void docWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Language settings
            SetLanguageText();

            // First day on Calendar
            cboxFirstDayMenu.Items.Clear();
            // 30 March 2014 fell on a Sunday and 31 March 2014 on a Monday, so "dddd" gives index
            // 0 the current culture's name for Sunday and index 1 its name for Monday.
            cboxFirstDayMenu.Items.Add((new DateTime(2014, 3, 30)).ToString("dddd"));
            cboxFirstDayMenu.Items.Add((new DateTime(2014, 3, 31)).ToString("dddd"));
            // The stored value is used directly as the list position, so 0 selects Sunday and 1
            // selects Monday.
            cboxFirstDayMenu.SelectedIndex = MainWindow.ReservedProgramIntParam2;

            // Display
            cboxShowTrans.IsChecked = MainWindow.ShowTransactionsInCalendar;
            cboxShowEvents.IsChecked = MainWindow.ShowEventsInCalendar;
            // Both radio buttons come from the same flag, so exactly one of them starts checked.
            rdbRunBal.IsChecked = MainWindow.CalendarBalance;
            rdbDailyBal.IsChecked = !(MainWindow.CalendarBalance);
            // Only 0 and 1 are handled. Any other value leaves both radio buttons as the markup
            // defines them.
            switch (MainWindow.DisplayedCalendarItems)
            {
                case 0:
                    rdbTrans.IsChecked = true;
                    break;
                case 1:
                    rdbCat.IsChecked = true;
                    break;
            }
        }

        // ----- btnOK / btnCancel  ------
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // This is set on every OK click, even if no setting changed.
            MainWindow.NeedCalUpdatePref = true;

            // Moday is the first day
            MainWindow.ReservedProgramIntParam2 = cboxFirstDayMenu.SelectedIndex;

            // Show items in calendar?
            MainWindow.ShowTransactionsInCalendar = ((cboxShowTrans.IsChecked == true) ? true : false);
            MainWindow.ShowEventsInCalendar = ((cboxShowEvents.IsChecked == true) ? true : false);

            // Balance style
            MainWindow.CalendarBalance = ((rdbRunBal.IsChecked == true) ? true : false);

            // Displayed items
            if (rdbTrans.IsChecked == true)
            {
                MainWindow.DisplayedCalendarItems = 0;
            }
            if (rdbCat.IsChecked == true)
            {
                MainWindow.DisplayedCalendarItems = 1;
            }

            this.Close();
        }
        /// <summary>
        /// Closing here discards any edits, because the controls are copied to MainWindow only in
        /// btnOk_Click.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SetLanguageText()
        {
            string tempStr = "";

            // Each text is replaced only when its key exists in MainWindow.Lang. A missing key
            // leaves the control with its markup text.
            if (MainWindow.Lang.TryGetValue("0475", out tempStr))
            {
                cboxShowTrans.Content = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0476", out tempStr))
            {
                cboxShowEvents.Content = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("2020", out tempStr))
            {
                tblockFirstDay.Text = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0479", out tempStr))
            {
                tblockWinTitle.Text = tempStr; // "Preferences"
            }
            if (MainWindow.Lang.TryGetValue("0475", out tempStr))
            {
                cboxShowTrans.Content = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0476", out tempStr))
            {
                cboxShowEvents.Content = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0481", out tempStr))
            {
                tblockShowBalance.Text = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0443", out tempStr))
            {
                rdbRunBal.Content = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("2306", out tempStr))
            {
                rdbDailyBal.Content = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0482", out tempStr))
            {
                tblockShowTransCatSubcat.Text = tempStr + "  [F12]";
            }
            if (MainWindow.Lang.TryGetValue("0434", out tempStr))
            {
                rdbTrans.Content = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0483", out tempStr))
            {
                rdbCat.Content = tempStr;
            }
            // btnOK / btnCancel
            if (MainWindow.Lang.TryGetValue("0102", out tempStr))
            {
                tblockOKBtn.Text = tempStr;
            }
            if (MainWindow.Lang.TryGetValue("0104", out tempStr))
            {
                tblockCancelBtn.Text = tempStr;
            }
        }
    }
}
