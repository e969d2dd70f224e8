/*
 * Edits the shared event category list in MainWindow.EventCategories and shows counts in the tab
 * headers. Window_Loaded applies localized texts from MainWindow.Lang, records the base tab names,
 * then LoadCat fills lstbCat and appends the category count to the events tab. Adding rejects
 * blank or duplicate names, then appends, sorts and reloads. Deleting opens a DelTransEventByCatC
 * dialog only when some event uses the category; the dialog's static results decide whether those
 * events are dropped or moved. On close, a normal-state window stores its size in
 * MainWindow.winSizes under WinName plus "W" or "H".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for EditCatC.xaml
    /// </summary>
    public partial class EditCatC : Window
    {
        /// <summary>
        /// Prefix for the size keys in MainWindow.winSizes, giving "EditCatCW" and "EditCatCH".
        /// </summary>
        public string WinName = "EditCatC";
        /// <summary>
        /// Read by SetTabItemIncome and SetTabItemExpense when a panel raises its event; this
        /// window never writes them.
        /// </summary>
        public static int IncomeTransNumber, ExpenseTransNumber;
        /// <summary>
        /// The three base names are taken in Window_Loaded after localization, so each header
        /// rebuild appends one count to the translated text and counts never pile up.
        /// </summary>
        public static string TabItemIncomeCatsBaseName = "";
        public static string TabItemExpenseCatsBaseName = "";
        public static string TabItemEventsBaseName = "";
        /// <summary>
        /// Must be set before the window loads; Window_Loaded copies it into tabMain.SelectedIndex.
        /// </summary>
        public int ExpOrIncTab = 1;
        /// <summary>
        /// Dialog result: empty means delete the events of the removed category, otherwise the name
        /// of the category they move to.
        /// </summary>
        public static string transferCategory = "";
        /// <summary>
        /// Dialog result: only 1 lets btnDelCat_Click change events and categories.
        /// </summary>
        public static byte deleteEvent = 0;

        /// <summary>
        /// True when at least one event uses the selected category, which sends the delete through
        /// the dialog.
        /// </summary>
        private bool isDelCatinTransList;
        private bool needCatUpdateOnTransEditWindow;

        public EditCatC()
        {
            InitializeComponent();

            // Each panel raises its own event when it lists its categories. The tab header then
            // shows their count, read from the static fields IncomeTransNumber and
            // ExpenseTransNumber, as the events tab shows its category count.
            EditCatControlIncome.TabItemUpdateIncomeFromCatControl += new EditCatControlC.TabItemUpdateIncomeHandler(SetTabItemIncome);
            EditCatControlExpense.TabItemUpdateExpenseFromCatControl += new EditCatControlC.TabItemUpdateExpenseHandler(SetTabItemExpense);
            EditCatControlExpense.CategoryType = 1;
            EditCatControlIncome.CategoryType = 0;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Picks the starting tab before the headers are localized and counted.
            tabMain.SelectedIndex = ExpOrIncTab;

            String localValue = "";
            // Each text is replaced only when its key exists in MainWindow.Lang, so a missing key
            // leaves the XAML text in place.
            if (MainWindow.Lang.TryGetValue("1000", out localValue)) { tblockCatSubcatTitle.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("9902", out localValue)) { tiIncome.Header = localValue; }
            if (MainWindow.Lang.TryGetValue("9901", out localValue)) { tiExpense.Header = localValue; }
            if (MainWindow.Lang.TryGetValue("9923", out localValue)) { tiEvent.Header = localValue; }
            if (MainWindow.Lang.TryGetValue("0262", out localValue)) { tblockCat.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("1004", out localValue)) { tblockAddCatBtn.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("1005", out localValue)) { tblockDelCatBtn.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("1020", out localValue)) { tblockNumberOfEventTitle.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("2321", out localValue)) { cmEventList.Header = localValue; }

            // Must run after the localization lines above, or the counts would be appended to
            // untranslated headers.
            TabItemIncomeCatsBaseName = tiIncome.Header.ToString();
            TabItemExpenseCatsBaseName = tiExpense.Header.ToString();
            TabItemEventsBaseName = tiEvent.Header.ToString();
            
            LoadCat();
        }

        public void SetTabItemIncome(EditCatControlC sender)
        {
            // A base name "X" with a count of 5 gives the header "X (5)".
            tiIncome.Header = TabItemIncomeCatsBaseName + " (" + IncomeTransNumber.ToString() + ")";
        }

        public void SetTabItemExpense(EditCatControlC sender)
        {
            tiExpense.Header = TabItemExpenseCatsBaseName + " (" + ExpenseTransNumber.ToString() + ")";
        }

        public void LoadCat()
        {
            // Clearing first keeps repeated calls from duplicating entries.
            lstbCat.Items.Clear();
            foreach (String aCat in MainWindow.EventCategories)
            {
                lstbCat.Items.Add(aCat);
            }

            //number of cats has changed on events tab
            tiEvent.Header = TabItemEventsBaseName + " (" + lstbCat.Items.Count.ToString() + ")";
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Maximized or minimized sizes are not stored, so the last normal size is kept.
            if (this.WindowState == WindowState.Normal)
            {
                // Both keys are removed first so the Add calls below do not hit keys left by an
                // earlier close.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        private void btnDelCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                // lstbCat is filled from EventCategories, so the selected text is found here and i
                // ends as its index; names are unique because adding refuses duplicates.
                int i = 0;
                foreach (String ev in MainWindow.EventCategories)
                {
                    if (ev == lstbCat.SelectedItem.ToString())
                    {
                        break;
                    }
                    i++;
                }

                isDelCatinTransList = false;
                foreach (Event ev in MainWindow.Events)
                {
                    //is category used by any event
                    if (ev.Category == lstbCat.SelectedItem.ToString())
                    {
                        isDelCatinTransList = true;
                        break;
                    }
                }

                if (isDelCatinTransList)
                {
                    DelTransEventByCatC eventcat = new DelTransEventByCatC();
                    double aDouble = 0;
                    // Restores the dialog's last stored size when one exists.
                    if (MainWindow.winSizes.TryGetValue(eventcat.WinName + "W", out aDouble)) { eventcat.Width = aDouble; }
                    if (MainWindow.winSizes.TryGetValue(eventcat.WinName + "H", out aDouble)) { eventcat.Height = aDouble; }
                    
                    // Reset before showing the dialog so a stale 1 from an earlier delete cannot
                    // take effect.
                    deleteEvent = 0;
                    eventcat.delEvent = lstbCat.SelectedItem.ToString();
                    eventcat.Owner = Window.GetWindow(this);
                    eventcat.ShowDialog();
                    // deleteEvent and transferCategory are static fields that the
                    // DelTransEventByCatC dialog sets before it closes. With any value other than
                    // 1, neither the events nor the category are changed, although the flags and
                    // reload below still run.
                    if (deleteEvent == 1)
                    {
                        // A new collection is built so MainWindow.Events is not changed while it
                        // is being enumerated.
                        ObservableCollection<Event> Events2 = new ObservableCollection<Event>();
                        Events2.Clear();
                        foreach (Event ev in MainWindow.Events)
                        {
                            if (transferCategory == "")
                            {
                                //delete all events in Events with the lstbCat.SelectedItem.ToString()
                                if (ev.Category != lstbCat.SelectedItem.ToString())
                                {
                                    Events2.Add(ev);
                                }
                            }
                            else
                            {
                                //move all events in Events with the lstbCat.SelectedItem.ToString() to transferCategory
                                if (ev.Category != lstbCat.SelectedItem.ToString())
                                {
                                    Events2.Add(ev);
                                }
                                else
                                {
                                    // Events of the removed category are rebuilt with the same
                                    // fields except the category, which becomes transferCategory.
                                    Events2.Add(new Event(ev.Subject, ev.Date_Time, transferCategory, ev.Priority, ev.Note, ev.Where));
                                }
                            }
                        }
                        // Clearing and refilling keeps the same MainWindow.Events object rather
                        // than replacing it.
                        MainWindow.Events.Clear();
                        foreach (Event ev in Events2)
                        {
                            MainWindow.Events.Add(ev);
                        }

                        //delete category in EventCategories
                        MainWindow.EventCategories.RemoveAt(i);
                    }
                }
                else
                {
                    // No event uses the category, so it is removed without asking.
                    MainWindow.EventCategories.RemoveAt(i);
                }

                txtbCat.Text = "";

                // These flags are set on every delete, including when the dialog returned without
                // deleting.
                MainWindow.NeedDocumentSave = true;
                MainWindow.needUpdate = true;
                MainWindow.IsCatChange = true;

                needCatUpdateOnTransEditWindow = true;

                // Reloads the list and refreshes the events tab count.
                LoadCat();
            }
        }

        private void btnAddCat_Click(object sender, RoutedEventArgs e)
        {
            string msg1 = "This category name is already exists.";
            string msg2 = "Warning";
            string msg3 = "You have to enter a category name.";

            string localValue = "";
            string localValue2 = "";
            string localValue3 = "";

            if (MainWindow.Lang.TryGetValue("1008", out localValue)) { msg1 = localValue; }
            if (MainWindow.Lang.TryGetValue("9800", out localValue2)) { msg2 = localValue2; }
            if (MainWindow.Lang.TryGetValue("1009", out localValue3)) { msg3 = localValue3; }
            
            // Empty or whitespace-only names go to the msg3 warning.
            if (!string.IsNullOrWhiteSpace(txtbCat.Text))
            {
                bool isCatExist = false;
                foreach (String ev in MainWindow.EventCategories)
                {
                    // The comparison is exact and case-sensitive, so "Work" and "work" can both be
                    // added.
                    if (ev == txtbCat.Text)
                    {
                        isCatExist = true;
                        break;
                    }
                }
                if (isCatExist == false)
                {
                    MainWindow.EventCategories.Add(txtbCat.Text);
                    // Keeps EventCategories in ascending order after each add.
                    SortingEventCategories();

                    MainWindow.NeedDocumentSave = true;
                    MainWindow.IsCatChange = true;
                    MainWindow.needUpdate = true;

                    LoadCat();
                    // Selecting the new name raises SelectionChanged, which fills txtbCat and the
                    // event count.
                    lstbCat.SelectedValue = txtbCat.Text;

                    needCatUpdateOnTransEditWindow = true;
                }
                else
                {
                    //Already exists
                    MessageBox.Show(msg1, msg2, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                MessageBox.Show(msg3, msg2, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void lstbCat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                txtbCat.Text = lstbCat.SelectedItem.ToString();
                // Shows how many events use the newly selected category.
                tblockNumberOfEvent.Text = EventInCategory().ToString();
            }
            else
            {
                tblockNumberOfEvent.Text = "";
            }
        }

        /// <summary>
        /// Requires a selected item; callers check SelectedItem first. Example: three events with
        /// Category equal to the selection give 3.
        /// </summary>
        public int EventInCategory()
        {
            int i = 0;
            foreach (Event ev in MainWindow.Events)
            {
                if (ev.Category == lstbCat.SelectedItem.ToString()) { i++; }
            }
            return i;
        }

        private void lstbCat_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                // btnDelCat_Click checks SelectedItem itself, so an empty selection does nothing.
                if (lstbCat.Items.Count > 0)
                {
                    btnDelCat_Click(this, null);
                }
            }
        }

        private void txtbCat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Adds the typed name, then empties the box, clearing the text that the selection
                // change put back.
                btnAddCat_Click(this, null);
                txtbCat.Text = "";
            }
        }

        //shrink this window
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey carries the key when Alt is held, so Alt+minus shrinks the window: 550
            // wide becomes 500.
            if (e.SystemKey == System.Windows.Input.Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        private void SortingEventCategories()
        {
            // A copy is needed because the LINQ query runs lazily; querying
            // MainWindow.EventCategories directly after Clear would yield nothing.
            ObservableCollection<string> EventCategories2 = new ObservableCollection<string>();

            EventCategories2.Clear();

            foreach (String category in MainWindow.EventCategories)
            {
                EventCategories2.Add(category);
            }

            // orderby uses the default string comparer, which follows the current culture.
            var results = from p in EventCategories2
                          orderby p ascending
                          select p;

            MainWindow.EventCategories.Clear();

            foreach (string sortedCategory in results)
            {
                MainWindow.EventCategories.Add(sortedCategory);
            }
        }

        private void EventsToListing()
        {
            // The shared static list is cleared and filled with the selected category's events
            // before the list window is created.
            RecEventList.ListEvents.Clear();

            foreach (Event ev in MainWindow.Events)
            {
                if (ev.Category == lstbCat.SelectedItem.ToString())
                {
                    RecEventList.ListEvents.Add(ev);
                }
            }
        }

        private void cmEventList_Click(object sender, RoutedEventArgs e)
        {
            // An index of -1 means nothing is selected, and EventsToListing needs a selection.
            if (lstbCat.SelectedIndex != -1)
            {
                EventsToListing();
                RecEventList rlist = new RecEventList();
                double aDouble = 0;
                if (MainWindow.winSizes.TryGetValue(rlist.WinName + "W", out aDouble)) { rlist.Width = aDouble; }
                if (MainWindow.winSizes.TryGetValue(rlist.WinName + "H", out aDouble)) { rlist.Height = aDouble; }
                rlist.ShowDialog();
            }
        }

        private void lstbCat_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a category opens the same event list as the context menu.
            cmEventList_Click(this, null);
        }
    }
}
