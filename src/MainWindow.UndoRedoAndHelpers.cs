/*
 * Formats amounts, opens helper dialogs and help targets, marks generated views as stale, and
 * keeps a snapshot-based undo/redo history for the whole document. Before an edit,
 * SaveAllDataToTemp copies every document collection into AllDataTemp. After the edit, the caller
 * sets ChangeType and calls SaveAllDataToUndo, which pushes that pre-edit snapshot onto
 * AllDataForUndo and empties AllDataForRedo. Undo and redo each push the current state onto the
 * opposite stack, replace the eight document collections with fresh copies of the top entry, pop
 * that entry, and refresh combo boxes and the calendar; index 0 is the top of both stacks. The
 * remaining helpers trim paths and extensions, shift password characters, and open search and
 * monthly chart windows sized from winSizes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Resources;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Number to string conversion with exschange currency:
        //Every number merged with currency in 1 string
        private string CurrencyToString(Decimal sum)
        {
            // Only the first entry in Currencies controls formatting. With no currencies the
            // amount is rounded to a whole number with group separators, so 1234.56 gives "1,235"
            // under a culture that groups with commas.
            if (Currencies.Count != 0)
            {
                // This is the result used when Dec is outside 0 to 4. It uses the whole-number
                // format and always appends the code, whatever ShowCurrencyCode says.
                string currVal = sum.ToString("#,##0") + " " + Currencies[0].Code;
                string currCode = "";

                // The code is attached only when ShowCurrencyCode is set. Otherwise currCode stays
                // empty and the result ends with a space after the number.
                if (ShowCurrencyCode) currCode = Currencies[0].Code; ;
                // Dec chooses how many fractional digits are shown. For example, sum 1234.5 with
                // Dec 2, ShowCurrencyCode true and code EUR gives "1,234.50 EUR"; the separators
                // depend on the current culture.
                switch (Currencies[0].Dec)
                {
                    case 0: currVal = sum.ToString("#,##0") + " " + currCode; break;
                    case 1: currVal = sum.ToString("#,##0.0") + " " + currCode; break;
                    case 2: currVal = sum.ToString("#,##0.00") + " " + currCode; break;
                    case 3: currVal = sum.ToString("#,##0.000") + " " + currCode; break;
                    case 4: currVal = sum.ToString("#,##0.0000") + " " + currCode; break;
                    default:
                        break;
                }

                return currVal;
            }
            else
            {
                return sum.ToString("#,##0");
            }

        }

        //Calculator

        private void mmCalc_Click(object sender, RoutedEventArgs e)
        {

            // Opens the calculator as a modal child of this window. A nonzero CalcMem is loaded
            // into the calculator's memory; zero leaves the calculator's own starting memory
            // untouched.
            CalculatorC calc = new CalculatorC();

            if (CalcMem != 0)
                calc.calccontrol.Memory = CalcMem;

            calc.calccontrol.Focus();
            calc.Owner = this;
            calc.ShowDialog();
        }

        //Help

        private void mmHelp_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start hands the relative file name to the shell. Any exception, such as a
            // missing file or no associated viewer, is swallowed, so a failed click has no visible
            // effect.
            try
            {
                System.Diagnostics.Process.Start("Help.chm");
            }
            catch
            {
                //Nothing to do
            }
        }

        /// <summary>
        /// Opens programLink through the shell; failures are ignored, as for the help file.
        /// </summary>
        private void mmHomepage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(programLink);
            }
            catch
            {
                //Nothing to do
            }
        }
        /// <summary>
        /// Same pattern with programSupportLink.
        /// </summary>
        private void mmSupport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(programSupportLink);
            }
            catch
            {
                //Nothing to do
            }
        }
        /// <summary>
        /// Same pattern with programTT.
        /// </summary>
        private void mmTT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(programTT);
            }
            catch
            {
                //Nothing to do
            }
        }
        /// <summary>
        /// Shows the about dialog modally, with this window as its owner.
        /// </summary>
        private void mmAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutC abt = new AboutC();
            abt.Owner = this;
            abt.ShowDialog();
        }

        /// <summary>
        /// Changing the calendar year regenerates nothing here. It only enables and shows
        /// btnGenerateCal so the user can rebuild the calendar.
        /// </summary>
        private void lblYear_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Both year inputs that feed btnGenerate have the same effect: the button is shown so
        /// stale output can be rebuilt on demand.
        /// </summary>
        private void lblYear1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }
        private void lblYear2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The two report year inputs show btnGenerateRep in the same way.
        /// </summary>
        private void lblYear3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
        }
        private void lblYear4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unlike the year inputs, changing the report type regenerates at once. It calls the
        /// report handler directly with null event arguments, so that handler must not rely on its
        /// RoutedEventArgs.
        /// </summary>
        private void cboxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnGenerateRep_Click_1(this, null);
        }

        /// <summary>
        /// Toggling either category checkbox marks the btnGenerate output as out of date by showing
        /// the button.
        /// </summary>
        private void cboxSubcategory_Click(object sender, RoutedEventArgs e)
        {
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void cboxEmptycategory_Click(object sender, RoutedEventArgs e)
        {
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        //Save all document data to undo
        private void SaveAllDataToUndo()
        {

            // Turns the pre-edit snapshot in AllDataTemp[0] into a new undo entry.
            // SaveAllDataToTemp must have run before the edit; without it, index 0 would be
            // missing or would hold an older state. Each collection is copied into a new instance,
            // so the undo entry owns its own lists.
            ObservableCollection<Transact> transactions1 = new ObservableCollection<Transact>();
            ObservableCollection<TransCat> transCategories1 = new ObservableCollection<TransCat>();
            ObservableCollection<Recurrence> recurrences1 = new ObservableCollection<Recurrence>();
            ObservableCollection<Currency> currencies1 = new ObservableCollection<Currency>();
            ObservableCollection<Account> accounts1 = new ObservableCollection<Account>();
            ObservableCollection<Limit> fundLimits1 = new ObservableCollection<Limit>();
            ObservableCollection<Event> events1 = new ObservableCollection<Event>();
            ObservableCollection<String> evCats1 = new ObservableCollection<String>();


            transactions1.Clear();
            transCategories1.Clear();
            recurrences1.Clear();
            currencies1.Clear();
            accounts1.Clear();
            fundLimits1.Clear();
            events1.Clear();
            evCats1.Clear();


            foreach (Transact tr in AllDataTemp[0].Transactions)
            {
                transactions1.Add(tr);
            }

            foreach (TransCat tr in AllDataTemp[0].TransCategories)
            {
                transCategories1.Add(tr);
            }

            foreach (Recurrence rc in AllDataTemp[0].Recurrences)
            {
                recurrences1.Add(rc);
            }

            foreach (Currency cr in AllDataTemp[0].Currencies)
            {
                currencies1.Add(cr);
            }

            foreach (Account ac in AllDataTemp[0].Accounts)
            {
                accounts1.Add(ac);
            }

            foreach (Limit fl in AllDataTemp[0].Limits)
            {
                fundLimits1.Add(fl);
            }

            foreach (Event ev in AllDataTemp[0].Events)
            {
                events1.Add(ev);
            }

            foreach (String ev in AllDataTemp[0].EventCats)
            {
                evCats1.Add(ev);
            }




            // The entry is labelled with the current ChangeType and inserted at index 0, the top
            // of the undo stack.
            AllDataForUndo.Insert(0, new AllData(ChangeType, transactions1, transCategories1, recurrences1, currencies1, accounts1, fundLimits1, events1, evCats1));

            string lngString = "";
            // The menu text is the localized word under key 0221 followed by the change label, or
            // "Undo " plus the label when the key is absent, for example "Undo Edit transactions".
            if (Lang.TryGetValue("0221", out lngString))
            {
                mmUndo.Header = lngString + " " + ChangeType;
            }
            else
            {
                mmUndo.Header = "Undo " + ChangeType;
            }

            mmUndo.IsEnabled = true;

            // Keeps the history at MaxUndoLevel by dropping the oldest entry, which sits at the
            // end of the list. Each call adds exactly one entry and removes at most one.
            if (AllDataForUndo.Count > MaxUndoLevel) AllDataForUndo.RemoveAt(AllDataForUndo.Count - 1);
            // A new edit invalidates any redo history, so the redo stack is emptied and its menu
            // item is reset to a plain caption and disabled.
            AllDataForRedo.Clear();

            if (Lang.TryGetValue("0222", out lngString))
            {
                mmRedo.Header = lngString;
            }
            else
            {
                mmRedo.Header = "Redo";
            }

            mmRedo.IsEnabled = false;
        }



        //Reset undo/redo stacks
        private void DelUndoRedo()
        {
            // Empties both histories and returns both menu items to plain captions with no change
            // label, both disabled.
            AllDataForUndo.Clear();
            string lngString = "";
            if (Lang.TryGetValue("0221", out lngString))
            {
                mmUndo.Header = lngString;
            }
            else
            {
                mmUndo.Header = "Undo";
            }

            mmUndo.IsEnabled = false;

            AllDataForRedo.Clear();

            if (Lang.TryGetValue("0222", out lngString))
            {
                mmRedo.Header = lngString;
            }
            else
            {
                mmRedo.Header = "Redo";
            }

            mmRedo.IsEnabled = false;
        }


        //Save all data to temp. Call to this funktion before any changes to document data
        private void SaveAllDataToTemp()
        {
            // Captures the current document state before an edit. AllDataTemp is cleared first, so
            // after this call it holds exactly one snapshot, at index 0, which SaveAllDataToUndo
            // reads. The label is empty here; the real ChangeType is attached when the undo entry
            // is made.
            AllDataTemp.Clear();

            ObservableCollection<Transact> transactions1 = new ObservableCollection<Transact>();
            ObservableCollection<TransCat> transCategories1 = new ObservableCollection<TransCat>();
            ObservableCollection<Recurrence> recurrences1 = new ObservableCollection<Recurrence>();
            ObservableCollection<Currency> currencies1 = new ObservableCollection<Currency>();
            ObservableCollection<Account> accounts1 = new ObservableCollection<Account>();
            ObservableCollection<Limit> fundLimits1 = new ObservableCollection<Limit>();
            ObservableCollection<Event> events1 = new ObservableCollection<Event>();
            ObservableCollection<String> evCats1 = new ObservableCollection<String>();

            transactions1.Clear();
            transCategories1.Clear();
            recurrences1.Clear();
            currencies1.Clear();
            accounts1.Clear();
            fundLimits1.Clear();
            events1.Clear();
            evCats1.Clear();


            // Copies every document collection into a new instance, so later additions to or
            // removals from the live collections leave the snapshot's lists unchanged.
            foreach (Transact tr in Transactions)
            {
                transactions1.Add(tr);
            }

            foreach (TransCat tr in TransCategories)
            {
                transCategories1.Add(tr);
            }

            foreach (Recurrence rc in Recurrences)
            {
                recurrences1.Add(rc);
            }

            foreach (Currency cr in Currencies)
            {
                currencies1.Add(cr);
            }

            foreach (Account ac in Accounts)
            {
                accounts1.Add(ac);
            }

            foreach (Limit fl in Limits)
            {
                fundLimits1.Add(fl);
            }

            foreach (Event ev in Events)
            {
                events1.Add(ev);
            }

            foreach (String ev in EventCategories)
            {
                evCats1.Add(ev);
            }

            AllDataTemp.Add(new AllData("", transactions1, transCategories1, recurrences1, currencies1, accounts1, fundLimits1, events1, evCats1));
        }



        //Method for undo event click. Remove to redo and load from undo
        private void mmUndo_Click(object sender, RoutedEventArgs e)
        {
            // Needs at least one entry in AllDataForUndo; the menu item is disabled whenever that
            // stack becomes empty. First the current state is pushed onto the redo stack under the
            // label of the change being undone, so redo can reapply that same change.
            ObservableCollection<Transact> transactions1 = new ObservableCollection<Transact>();
            ObservableCollection<TransCat> transCategories1 = new ObservableCollection<TransCat>();
            ObservableCollection<Recurrence> recurrences1 = new ObservableCollection<Recurrence>();
            ObservableCollection<Currency> currencies1 = new ObservableCollection<Currency>();
            ObservableCollection<Account> accounts1 = new ObservableCollection<Account>();
            ObservableCollection<Limit> fundLimits1 = new ObservableCollection<Limit>();
            ObservableCollection<Event> events1 = new ObservableCollection<Event>();
            ObservableCollection<String> evCats1 = new ObservableCollection<String>();


            // The label is read before the entry is removed, because the redo entry must carry the
            // name of the change being reversed.
            string changeType1 = AllDataForUndo[0].ChangeType; ;

            transactions1.Clear();
            transCategories1.Clear();
            recurrences1.Clear();
            currencies1.Clear();
            accounts1.Clear();
            fundLimits1.Clear();
            events1.Clear();
            evCats1.Clear();


            foreach (Transact tr in Transactions)
            {
                transactions1.Add(tr);
            }

            foreach (TransCat tr in TransCategories)
            {
                transCategories1.Add(tr);
            }

            foreach (Recurrence rc in Recurrences)
            {
                recurrences1.Add(rc);
            }

            foreach (Currency cr in Currencies)
            {
                currencies1.Add(cr);
            }

            foreach (Account ac in Accounts)
            {
                accounts1.Add(ac);
            }

            foreach (Limit fl in Limits)
            {
                fundLimits1.Add(fl);
            }

            foreach (Event ev in Events)
            {
                events1.Add(ev);
            }

            foreach (String ev in EventCategories)
            {
                evCats1.Add(ev);
            }



            // Index 0 of AllDataForRedo is the top of the redo stack.
            AllDataForRedo.Insert(0, new AllData(changeType1, transactions1, transCategories1, recurrences1, currencies1, accounts1, fundLimits1, events1, evCats1));
            mmRedo.Header = changeType1;


            // Restore data from undo
            ObservableCollection<Transact> transactions = new ObservableCollection<Transact>();
            // Builds fresh collections from the top undo entry instead of reusing the entry's own
            // lists. Edits made after the undo therefore do not change the stored snapshot.
            ObservableCollection<TransCat> transCategories = new ObservableCollection<TransCat>();
            ObservableCollection<Recurrence> recurrences = new ObservableCollection<Recurrence>();
            ObservableCollection<Currency> currencies = new ObservableCollection<Currency>();
            ObservableCollection<Account> accounts = new ObservableCollection<Account>();
            ObservableCollection<Limit> fundLimits = new ObservableCollection<Limit>();
            ObservableCollection<Event> events = new ObservableCollection<Event>();
            ObservableCollection<String> evCats = new ObservableCollection<String>();

            transactions.Clear();
            transCategories.Clear();
            recurrences.Clear();
            currencies.Clear();
            accounts.Clear();
            fundLimits.Clear();
            events.Clear();
            evCats.Clear();


            foreach (Transact tr in AllDataForUndo[0].Transactions)
            {
                transactions.Add(tr);
            }

            foreach (TransCat tr in AllDataForUndo[0].TransCategories)
            {
                transCategories.Add(tr);
            }

            foreach (Recurrence rc in AllDataForUndo[0].Recurrences)
            {
                recurrences.Add(rc);
            }

            foreach (Currency cr in AllDataForUndo[0].Currencies)
            {
                currencies.Add(cr);
            }

            foreach (Account ac in AllDataForUndo[0].Accounts)
            {
                accounts.Add(ac);
            }

            foreach (Limit fl in AllDataForUndo[0].Limits)
            {
                fundLimits.Add(fl);
            }

            foreach (Event ev in AllDataForUndo[0].Events)
            {
                events.Add(ev);
            }

            foreach (String ev in AllDataForUndo[0].EventCats)
            {
                evCats.Add(ev);
            }


            // Assigning new instances replaces each document collection as a whole instead of
            // editing it in place. The refresh calls at the end of the method rebuild the
            // dependent controls.
            Transactions = transactions;
            TransCategories = transCategories;
            Recurrences = recurrences;
            Currencies = currencies;
            Accounts = accounts;
            Limits = fundLimits;
            Events = events;
            EventCategories = evCats;

            // Pops the restored entry. When the stack becomes empty, the undo item is disabled and
            // its caption is left as it is. Otherwise the caption names the next change that undo
            // would reverse.
            AllDataForUndo.RemoveAt(0);
            string lngString = "";

            if (AllDataForUndo.Count < 1)
                mmUndo.IsEnabled = false;
            else
                if (Lang.TryGetValue("0221", out lngString))
                {
                    mmUndo.Header = lngString + " " + AllDataForUndo[0].ChangeType;
                }
                else
                {
                    mmUndo.Header = "Undo " + AllDataForUndo[0].ChangeType;
                }

            // The redo stack now holds at least the entry just pushed, so redo is enabled and its
            // caption names that change.
            mmRedo.IsEnabled = true;

            if (Lang.TryGetValue("0222", out lngString))
            {
                mmRedo.Header = lngString + " " + AllDataForRedo[0].ChangeType;
            }
            else
            {
                mmRedo.Header = "Redo " + AllDataForRedo[0].ChangeType;
            }





            // Refreshes the account list, then reloads the report type list for whichever report
            // view is active while keeping the user's selection. If the previous value no longer
            // exists, the first item is selected.
            LoadAccToCbox();
            // Expects cboxType to have a selection, because SelectedValue is converted with
            // ToString.
            String cboxTypeSelectedValueTemp = cboxType.SelectedValue.ToString();
            if (tbtnTotal.IsChecked == true) LoadToComboBoxReportTotal();
            if (tbtnTrends.IsChecked == true) LoadToComboBoxReportTrends();

            cboxType.SelectedValue = cboxTypeSelectedValueTemp;
            if (cboxType.SelectedIndex == -1) cboxType.SelectedIndex = 0;
            
            // The calendar is regenerated at once. The other two views only have their generate
            // buttons shown, so they refresh on demand.
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
            btnGenerateCal_Click(this, null);
            
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
        }


        //Same as undo, but other logic with other stacks
        private void mmRedo_Click(object sender, RoutedEventArgs e)
        {
            // Mirror image of undo. It needs a redo entry, pushes the current state onto the undo
            // stack under that entry's label, restores the redo snapshot into fresh collections,
            // pops it, and refreshes the same views.
            ObservableCollection<Transact> transactions1 = new ObservableCollection<Transact>();
            ObservableCollection<TransCat> transCategories1 = new ObservableCollection<TransCat>();
            ObservableCollection<Recurrence> recurrences1 = new ObservableCollection<Recurrence>();
            ObservableCollection<Currency> currencies1 = new ObservableCollection<Currency>();
            ObservableCollection<Account> accounts1 = new ObservableCollection<Account>();
            ObservableCollection<Limit> fundLimits1 = new ObservableCollection<Limit>();
            ObservableCollection<Event> events1 = new ObservableCollection<Event>();
            ObservableCollection<String> evCats1 = new ObservableCollection<String>();

            // Read before removal so the undo entry names the change being reapplied.
            string changeType1 = AllDataForRedo[0].ChangeType; ;

            transactions1.Clear();
            transCategories1.Clear();
            recurrences1.Clear();
            currencies1.Clear();
            accounts1.Clear();
            fundLimits1.Clear();
            events1.Clear();
            evCats1.Clear();


            foreach (Transact tr in Transactions)
            {
                transactions1.Add(tr);
            }

            foreach (TransCat tr in TransCategories)
            {
                transCategories1.Add(tr);
            }

            foreach (Recurrence rc in Recurrences)
            {
                recurrences1.Add(rc);
            }

            foreach (Currency cr in Currencies)
            {
                currencies1.Add(cr);
            }

            foreach (Account ac in Accounts)
            {
                accounts1.Add(ac);
            }

            foreach (Limit fl in Limits)
            {
                fundLimits1.Add(fl);
            }

            foreach (Event ev in Events)
            {
                events1.Add(ev);
            }

            foreach (String ev in EventCategories)
            {
                evCats1.Add(ev);
            }

            // Inserting at index 0 puts the current state on top of the undo stack, so a following
            // undo reverses this redo.
            AllDataForUndo.Insert(0, new AllData(changeType1, transactions1, transCategories1, recurrences1, currencies1, accounts1, fundLimits1, events1, evCats1));
            mmUndo.Header = changeType1;



            ObservableCollection<Transact> transactions = new ObservableCollection<Transact>();
            ObservableCollection<TransCat> transCategories = new ObservableCollection<TransCat>();
            ObservableCollection<Recurrence> recurrences = new ObservableCollection<Recurrence>();
            ObservableCollection<Currency> currencies = new ObservableCollection<Currency>();
            ObservableCollection<Account> accounts = new ObservableCollection<Account>();
            ObservableCollection<Limit> fundLimits = new ObservableCollection<Limit>();
            ObservableCollection<Event> events = new ObservableCollection<Event>();
            ObservableCollection<String> evCats = new ObservableCollection<String>();

            transactions.Clear();
            transCategories.Clear();
            recurrences.Clear();
            currencies.Clear();
            accounts.Clear();
            fundLimits.Clear();
            events.Clear();
            evCats.Clear();


            foreach (Transact tr in AllDataForRedo[0].Transactions)
            {
                transactions.Add(tr);
            }

            foreach (TransCat tr in AllDataForRedo[0].TransCategories)
            {
                transCategories.Add(tr);
            }

            foreach (Recurrence rc in AllDataForRedo[0].Recurrences)
            {
                recurrences.Add(rc);
            }

            foreach (Currency cr in AllDataForRedo[0].Currencies)
            {
                currencies.Add(cr);
            }

            foreach (Account ac in AllDataForRedo[0].Accounts)
            {
                accounts.Add(ac);
            }

            foreach (Limit fl in AllDataForRedo[0].Limits)
            {
                fundLimits.Add(fl);
            }

            foreach (Event ev in AllDataForRedo[0].Events)
            {
                events.Add(ev);
            }

            foreach (String ev in AllDataForRedo[0].EventCats)
            {
                evCats.Add(ev);
            }

            Transactions = transactions;
            TransCategories = transCategories;
            Recurrences = recurrences;
            Currencies = currencies;
            Accounts = accounts;
            Limits = fundLimits;
            Events = events;
            EventCategories = evCats;

            // Pops the applied entry. With none left the redo item is disabled; otherwise its
            // caption names the next change that redo would reapply.
            AllDataForRedo.RemoveAt(0);
            string lngString = "";

            if (AllDataForRedo.Count < 1)
                mmRedo.IsEnabled = false;
            else
                if (Lang.TryGetValue("0222", out lngString))
                {
                    mmRedo.Header = lngString + " " + AllDataForRedo[0].ChangeType;
                }
                else
                {
                    mmRedo.Header = "Redo " + AllDataForRedo[0].ChangeType;
                }




            // Undo is enabled, with the entry just pushed on top.
            mmUndo.IsEnabled = true;

            if (Lang.TryGetValue("0221", out lngString))
            {
                mmUndo.Header = lngString + " " + AllDataForUndo[0].ChangeType;
            }
            else
            {
                mmUndo.Header = "Undo " + AllDataForUndo[0].ChangeType;
            }

            // Same refresh sequence as undo, keeping the report type selection when it still
            // exists.
            LoadAccToCbox();
            String cboxTypeSelectedValueTemp = cboxType.SelectedValue.ToString();
            if (tbtnTotal.IsChecked == true) LoadToComboBoxReportTotal();
            if (tbtnTrends.IsChecked == true) LoadToComboBoxReportTrends();

            cboxType.SelectedValue = cboxTypeSelectedValueTemp;
            if (cboxType.SelectedIndex == -1) cboxType.SelectedIndex = 0;
            
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;
            btnGenerateCal_Click(this, null);
           
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
        }

        //Remove path from string
        private string RemovePath(string FileName)
        {
            // Returns only the part after the last backslash, so "C:\docs\budget.pf" gives
            // "budget.pf". A string with no backslash is returned unchanged, and one ending in a
            // backslash gives an empty string.
            string o = "";

            int a = FileName.LastIndexOf('\\');
            if (a != -1) //if -1 then path not set
            {
                o = FileName.Remove(a, FileName.Length - a); //Remove filename                       
                o = FileName.Remove(0, a + 1); //Output file name               
            }
            else o = FileName;
            return o;
        }

        //Remove name from string
        private string RemoveFileName(string FileName)
        {
            // Returns the directory part before the last backslash, without the backslash, so
            // "C:\docs\budget.pf" gives "C:\docs". With no backslash the result is an empty
            // string, not the input.
            string o = "";

            int a = FileName.LastIndexOf('\\');
            if (a != -1) //if -1 then path not set
            {
                o = FileName.Remove(a, FileName.Length - a); //Remove filename                       
            }

            return o;
        }



        /// <summary>
        /// Removes everything from the last dot onward, so "budget.backup.pf" gives
        /// "budget.backup". The search covers the whole string, so when the only dot is in a folder
        /// name, as in "C:\my.docs\file", the result is "C:\my". A string with no dot is returned
        /// unchanged.
        /// </summary>
        private string RemoveExtension(string FileName)
        {
            string o = "";

            int a = FileName.LastIndexOf('.');
            if (a != -1) //if -1 then extension not set
            {
                o = FileName.Remove(a, FileName.Length - a); //Remove extension                       
            }
            else o = FileName;
            return o;
        }


        /// <summary>
        /// Adds 12 to every character code when docPW is non-empty or codePW is true; otherwise pw
        /// is returned unchanged. For example, "abc" becomes "mno". DePW reverses this only when
        /// the same condition holds on both calls. Convert.ToChar throws OverflowException if a
        /// shifted code goes past 0xFFFF.
        /// </summary>
        private string EnPW(string pw, bool codePW)
        {
            string ps = "";
            int a = 0;

            if (docPW != "" || codePW == true) a = 12;

            foreach (char l in pw)
            {
                ps = ps + Convert.ToChar(l + a);
            }

            return ps;
        }

        /// <summary>
        /// Subtracts 12 from each character code under the same condition as EnPW, so "mno" gives
        /// "abc". A character with a code below 12 makes Convert.ToChar throw OverflowException.
        /// </summary>
        private string DePW(string pw, bool codePW)
        {
            string ps = "";
            int a = 0;

            if (docPW != "" || codePW == true) a = 12;

            foreach (char l in pw)
            {
                ps = ps + Convert.ToChar(l - a);
            }

            return ps;
        }

        //Clear memory and close window
        private void PFWindow_Closed(object sender, EventArgs e)
        {
            // Shutdown the windows app so it releases
            // all memory and frees up all the dlls
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Pressing Return in the search box opens the search window; other keys are left alone.
        /// The body matches btnSearch_Click.
        /// </summary>
        private void tboxSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The flag is cleared and the pre-edit snapshot is taken before the dialog opens.
                // An undo entry is recorded only when IsTransChange is true after the dialog
                // closes, and that entry restores the state from before the dialog.
                IsTransChange = false;
                SaveAllDataToTemp();
                Search win = new Search();
                double d = 0;

                // Restores the saved size from winSizes under WinName plus W or H. A missing key
                // leaves the window's default size.
                if (winSizes.TryGetValue(win.WinName + "W", out d))
                    win.Width = d;
                if (winSizes.TryGetValue(win.WinName + "H", out d))
                    win.Height = d;


                win.searchString = tboxSearch.Text;
                win.Owner = this;
                win.ShowDialog();


                // After a change the calendar is rebuilt at once, and the other two views are
                // marked stale by showing their generate buttons.
                if (IsTransChange)
                {
                    ChangeType = "Edit transactions";
                    SaveAllDataToUndo();
                    
                    btnGenerateCal.IsEnabled = true;
                    btnGenerateCal.Visibility = Visibility.Visible;
                    btnGenerateCal_Click(this, null);
                    
                    btnGenerate.IsEnabled = true;
                    btnGenerate.Visibility = Visibility.Visible;
                    
                    btnGenerateRep.IsEnabled = true;
                    btnGenerateRep.Visibility = Visibility.Visible;
                }

            }
        }

        /// <summary>
        /// Opens the search dialog with the box text, using the same snapshot and undo sequence as
        /// the Return key handler.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            IsTransChange = false;
            SaveAllDataToTemp();
            Search win = new Search();
            double d = 0;

            if (winSizes.TryGetValue(win.WinName + "W", out d))
                win.Width = d;
            if (winSizes.TryGetValue(win.WinName + "H", out d))
                win.Height = d;

            win.searchString = tboxSearch.Text;
            win.Owner = this;
            win.ShowDialog();


            if (IsTransChange)
            {
                ChangeType = "Edit transactions";
                SaveAllDataToUndo();
                
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null);
                
                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }
        }

        //Search textbox text
        private void tboxSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            // Every time the box gets focus it is cleared, whether it held a prompt or an earlier
            // search term, and the text turns black.
            tboxSearch.Foreground = Brushes.Black;
            tboxSearch.Text = "";
        }

        private void tboxSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus only turns the text grey. The box is not refilled, so an entered term
            // stays visible in grey.
            tboxSearch.Foreground = Brushes.Gray;
        }


        /// <summary>
        /// Opens the running balance chart for the month and account of the generated calendar. The
        /// shown account name defaults to the localized text under key 2412 and is replaced only
        /// when pfCalendar.account differs from the literal "All account".
        /// </summary>
        private void viewbox_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string accName = "All account";
            string lngString = "";

            if (Lang.TryGetValue("2412", out lngString))
            {
                accName = lngString;
            }

            // The comparison uses a fixed literal, so the all-accounts case depends on
            // pfCalendar.account holding exactly that text, whatever the interface language.
            if (pfCalendar.account != "All account") accName = pfCalendar.account;


            MonthlyRunBalChartC win = new MonthlyRunBalChartC();

            // The empty if body only fetches the label for key 9905 into lngString2 for use in the
            // title.
            string lngString2 = ""; if (Lang.TryGetValue("9905", out lngString2)) { }

            string lngString3 = "";
            // If key 0443 is missing, WinTitle keeps its existing text and only the month and
            // account are appended to it.
            if (Lang.TryGetValue("0443", out lngString3))
            {
                win.WinTitle.Text = lngString3;
            }
            win.WindowFunctionTitle = lngString3;
            // The title is built as: function name, colon, full month name and four-digit year
            // formatted with cultInfo, three spaces, the 9905 label, colon, account name.
            win.WinTitle.Text = win.WinTitle.Text + ": " + GeneratedCalendarMonth.ToString("MMMM yyyy", cultInfo) + "   " + lngString2 + ": " + accName;


            // GeneratedCalendarAccount, not pfCalendar.account, is passed as the account; accName
            // is used only as display text.
            win.account = GeneratedCalendarAccount;
            win.accountName = accName;
            win.documentFileName = documentFileName;

            double d = 0;

            if (winSizes.TryGetValue(win.WinName + "W", out d))
                win.Width = d;
            if (winSizes.TryGetValue(win.WinName + "H", out d))
                win.Height = d;


            win.Owner = this;
            win.ShowDialog();
        }


        /// <summary>
        /// Opens the monthly limits table, titled with the text under key 1600 and the generated
        /// calendar month. Unlike the balance and expense windows, it receives no account or file
        /// name.
        /// </summary>
        private void btnLim_Click(object sender, RoutedEventArgs e)
        {
            MonthlyLimitsTableC win = new MonthlyLimitsTableC();

            string lngString = "";
            if (Lang.TryGetValue("1600", out lngString))
            {
                win.WinTitle.Text = lngString;
            }

            win.WindowFunctionTitle = lngString;
            win.WinTitle.Text = win.WinTitle.Text + ": " + GeneratedCalendarMonth.ToString("MMMM yyyy", cultInfo);

            double d = 0;

            if (winSizes.TryGetValue(win.WinName + "W", out d))
                win.Width = d;
            if (winSizes.TryGetValue(win.WinName + "H", out d))
                win.Height = d;


            win.Owner = this;
            win.ShowDialog();
        }


        /// <summary>
        /// Builds the monthly balance window the same way as the running balance chart, under title
        /// key 0461.
        /// </summary>
        private void btnBal_Click(object sender, RoutedEventArgs e)
        {

            string accName = "All account";
            string lngString = "";
            if (Lang.TryGetValue("2412", out lngString))
            {
                accName = lngString;
            }

            if (pfCalendar.account != "All account") accName = pfCalendar.account;

            MonthlyBalanceC win = new MonthlyBalanceC();

            string lngString2 = ""; if (Lang.TryGetValue("9905", out lngString2)) { }

            string lngString3 = "";
            if (Lang.TryGetValue("0461", out lngString3))
            {
                win.WinTitle.Text = lngString3;
            }

            win.WindowFunctionTitle = lngString3;
            win.WinTitle.Text = win.WinTitle.Text + ": " + GeneratedCalendarMonth.ToString("MMMM yyyy", cultInfo) + "   " + lngString2 + ": " + accName;


            // Passes the account, its display name and documentFileName to the window before it is
            // shown.
            win.account = GeneratedCalendarAccount;
            win.accountName = accName;
            win.documentFileName = documentFileName;

            double d = 0;

            if (winSizes.TryGetValue(win.WinName + "W", out d))
                win.Width = d;
            if (winSizes.TryGetValue(win.WinName + "H", out d))
                win.Height = d;


            win.Owner = this;
            win.ShowDialog();


        }


        /// <summary>
        /// Builds the monthly expense window the same way, under title key 0463.
        /// </summary>
        private void btnExp_Click(object sender, RoutedEventArgs e)
        {

            string accName = "All account";
            string lngString = "";
            if (Lang.TryGetValue("2412", out lngString))
            {
                accName = lngString;
            }

            if (pfCalendar.account != "All account") accName = pfCalendar.account;

            MonthlyExpenseC win = new MonthlyExpenseC();

            string lngString2 = ""; if (Lang.TryGetValue("9905", out lngString2)) { }

            string lngString3 = "";
            if (Lang.TryGetValue("0463", out lngString3))
            {
                win.WinTitle.Text = lngString3;
            }

            win.WindowFunctionTitle = lngString3;
            win.WinTitle.Text = win.WinTitle.Text + ": " + GeneratedCalendarMonth.ToString("MMMM yyyy", cultInfo) + "   " + lngString2 + ": " + accName;


            win.account = GeneratedCalendarAccount;
            win.accountName = accName;
            win.documentFileName = documentFileName;

            double d = 0;

            if (winSizes.TryGetValue(win.WinName + "W", out d))
                win.Width = d;
            if (winSizes.TryGetValue(win.WinName + "H", out d))
                win.Height = d;


            win.Owner = this;
            win.ShowDialog();
        }
    }
}
