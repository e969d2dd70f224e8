/*
 * Menu and toolbar handlers here forward to existing button handlers, passing this as the sender
 * and null event args. The setup dialogs clear a shared flag, show themselves modally and, if the
 * flag is set afterwards, reveal and run the matching generate handler. The three sorting helpers
 * reorder shared observable collections in place: they copy the items, order the copy and refill
 * the original.
 */
using System;
using System.Drawing.Printing;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using obbevan;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Windows.Controls.DataVisualization.Charting;
using DateRange = System.Windows.Controls.DataVisualization.Charting.DateRange;
using Microsoft.Win32;
using System.Printing;

namespace obbevan
{
    public partial class MainWindow : System.Windows.Window
    {
        private void mmvMIncExpBal_Click(object sender, RoutedEventArgs e)
        {
            // Each forwarded handler receives null event args, so it must not read them.
            btnBal_Click(this, null);
        }

        private void mmvMRunBal_Click(object sender, RoutedEventArgs e)
        {
            viewbox_MouseLeftButtonUp(this, null);
        }

        private void mmvMLimits_Click(object sender, RoutedEventArgs e)
        {
            btnLim_Click(this, null);
        }

        private void mmvMStatistic_Click(object sender, RoutedEventArgs e)
        {
            btnStat_Click(this, null);
        }


        private void mmUpdates_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from opening programDownload is swallowed, so a failure gives the
                // user no feedback.
                System.Diagnostics.Process.Start(programDownload);
            }
            catch
            {
            }
        }
        private String ConvertBoolToString0or1(bool convertedBool)
        {
            // true gives "1" and false gives "0".
            String value = (convertedBool == true) ? "1" : "0";

            return value;
        }

        private void btnCalendarSetup_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before the modal dialog, so only a change recorded while it is
            // open triggers regeneration.
            NeedCalUpdatePref = false;
            CalendarPreferencesC w = new CalendarPreferencesC();
            w.Owner = this;
            w.ShowDialog();
            if (NeedCalUpdatePref)
            {
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                // The button is enabled and shown before its handler runs, which leaves it usable
                // after regeneration.
                btnGenerateCal_Click(this, null);
            }
        }

        private void btnStatisticSetup_Click(object sender, RoutedEventArgs e)
        {
            NeedStatUpdatePref = false;
            var w = new StatisticPreferencesC();
            w.Owner = this;
            w.ShowDialog();
            // Same pattern as the calendar setup, using NeedStatUpdatePref and btnGenerate.
            if (NeedStatUpdatePref)
            {
                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerate_Click_1(this, null);
            }
        }

        private void SortingCategories()
        {
            // sortiranje imena kategorija
            ObservableCollection<TransCat> tempSort = new ObservableCollection<TransCat>();
            tempSort.Clear();
            foreach (TransCat item in TransCategories)
            { tempSort.Add(item); }
           // The query is deferred and runs only in the loop after Clear, so it has to read from
           // the copy; over TransCategories itself it would yield nothing.
           var sortResults =  from iCategory in tempSort
                               orderby iCategory.Name
                               select iCategory;
           // Clearing and refilling keeps the same collection instance, so bound controls show the
           // new order. OrderBy is stable, so items with equal names keep their previous relative
           // order.
           TransCategories.Clear();
            foreach (TransCat item in sortResults)
            { TransCategories.Add(item); }

        }

        private void SortingEventCategories()
        {
            // sortiranje imena kategorija
            ObservableCollection<string> tempSort = new ObservableCollection<string>();
            tempSort.Clear();
            foreach (string item in EventCategories)
            { tempSort.Add(item); }
            // Event categories are plain strings, so each value is its own sort key.
            var sortResults = from iCategory in tempSort
                              orderby iCategory
                              select iCategory;
            EventCategories.Clear();
            foreach (string item in sortResults)
            { EventCategories.Add(item); }

        }

        private void SortingAccounts()
        {
            ObservableCollection<Account> tempSort = new ObservableCollection<Account>();
            tempSort.Clear();
            foreach (Account item in Accounts)
            { tempSort.Add(item); }
            // Accounts are ordered by Name using the same copy, clear and refill steps.
            var sortResults = from iCategory in tempSort
                              orderby iCategory.Name
                              select iCategory;
            Accounts.Clear();
            foreach (Account item in sortResults)
            { Accounts.Add(item); }

        }

        private void cboxReportBy_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a mouse-up on the combo box sets this flag.
            needNotifyDailyInterval = true;
        }

        private void tbSearch_Click(object sender, RoutedEventArgs e)
        {
            mmSearch_Click(this, null);
        }
    }
}
