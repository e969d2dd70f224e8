/*
 * A dialog for quickly adding a calendar event. It fills its labels and lists from MainWindow's
 * language table, event list and category list. When MainWindow.AutocompleteInput is on, picking a
 * known subject prefills category, priority, place and note from the nearest earlier or later
 * event with that subject. The IsWeak flags mark fields the user has left at their default, so
 * prefilling overwrites only those, and fromCatModEvent and needNameListUpdateEvent keep the
 * category and subject handlers from re-triggering each other. Saving appends a new Event to
 * MainWindow.Events, subject to a count limit; closing stores the width and raises the calendar
 * and undo events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;



namespace obbevan
{
    /// <summary>
    /// Interaction logic for QEventC.xaml
    /// </summary>
    public partial class QEventC : Window
    {

        /// <summary>
        /// InitializeComponent must run first, since every handler below reads the named controls
        /// it creates.
        /// </summary>
        public QEventC()
        {
            InitializeComponent();
        }

        // Abort Savings and close Dialog
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing still runs Window_Closing, which raises the calendar and undo events if
            // their flags are set.
            base.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the primary mouse button is pressed, so this handler belongs
            // on a mouse press.
            DragMove();
        }

        /// <summary>
        /// Raised with this window as sender after a save attempt; Close_Click and Window_Closing
        /// raise it at most once between them because both clear needCalendarUpdate after invoking
        /// it.
        /// </summary>
        public delegate void CalendarUpdateHandlerEventQ(QEventC sender);

        public event CalendarUpdateHandlerEventQ CalendarUpdateFromQEventC;

        /// <summary>
        /// Raised from Window_Closing whenever MainWindow.IsTransChange is set, together with
        /// UndoUpdateFromQEventsS, so both subscribers get the same notification.
        /// </summary>
        public delegate void UndoUpdateHandlerQEvent(QEventC sender);

        public event UndoUpdateHandlerQEvent UndoUpdateFromQEventC;

        public delegate void UndoUpdateHandlerQEvents(QEventC sender);

        public event UndoUpdateHandlerQEvents UndoUpdateFromQEventsS;

        //Set WinName
        public string WinName = "QEventC";
        /// <summary>
        /// Set when a save with a valid subject is refused by the event-count limit, which makes
        /// btnSaveEvent_Click show the limit message.
        /// </summary>
        private bool needActivate;
        /// <summary>
        /// True only while cmbCategory1_SelectionChanged runs; replacing the subject items there
        /// can raise tboxSubject_SelectionChanged, which checks this flag to skip prefilling.
        /// </summary>
        private bool fromCatModEvent;
        private DateTime transEditWinDate;
        /// <summary>
        /// Scratch list of subjects, rebuilt before each copy into a SortedSet.
        /// </summary>
        private List<string> nameListEvent = new List<string>();
        /// <summary>
        /// Becomes true on a save attempt with a valid subject and is cleared once the calendar
        /// update event has been raised.
        /// </summary>
        private bool needCalendarUpdate;
        /// <summary>
        /// The index in this list equals the stored priority byte: 0 is the blank entry, 1 to 3 are
        /// the three levels.
        /// </summary>
        private List<string> PriorityList = new List<string>();

        /// <summary>
        /// Each IsWeak flag is true while its field is empty or at index 0, meaning prefilling may
        /// overwrite it; a user change that leaves a value sets it false so prefilling keeps the
        /// user's input.
        /// </summary>
        private bool IsWeakCatEvent = true;
        private bool IsWeakPriority = true;
        private bool IsWeakWhere = true;
        private bool IsWeakNoteEvent = true;


        /// <summary>
        /// Cleared during prefilling so that setting cmbCategory1 from a found event does not
        /// narrow the subject list to that category.
        /// </summary>
        private bool needNameListUpdateEvent = true;

        /// <summary>
        /// Initial date for the picker and the reference day for prefilling; no handler here
        /// updates it when the user changes dpDateTime.
        /// </summary>
        public DateTime TransEditWinDate
        {
            get { return transEditWinDate; }
            set
            {
                if (transEditWinDate != value)
                {
                    transEditWinDate = value;
                }
            }
        }

        /// <summary>
        /// Builds the four priority entries, using language table texts where present and English
        /// defaults otherwise.
        /// </summary>
        private void FillPriorityList()
        {
            string lowString = "Low";
            string mediumString = "Medium";
            string highString = "High";
            string s = "";
            if (MainWindow.Lang.TryGetValue("9919", out s))
            {
                lowString = s;
            }
            string s1 = "";
            if (MainWindow.Lang.TryGetValue("9920", out s1))
            {
                mediumString = s1;
            }
            string s2 = "";
            if (MainWindow.Lang.TryGetValue("9921", out s2))
            {
                highString = s2;
            }
            // Clearing first keeps exactly four entries if this runs again.
            PriorityList.Clear();
            PriorityList.Add("");
            PriorityList.Add(lowString);
            PriorityList.Add(mediumString);
            PriorityList.Add(highString);
        }


        /// <summary>
        /// Replaces the combo box items with PriorityList, so a combo index matches the stored
        /// priority value.
        /// </summary>
        private void loadDefPriority()
        {
            cboxPriority.Items.Clear();
            foreach (string s in PriorityList)
            {
                cboxPriority.Items.Add(s);
            }
        }

        // date and time in window load
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // FillPriorityList must run before loadDefPriority, which copies its result into the
            // combo box.
            FillPriorityList();
            SetLanguageText();
            loadDefPriority();
            dpDateTime.Value = TransEditWinDate;
            LoadEventCategoriesToComboBox();
            LoadNameListInitialEvent();

            tboxSubject.Focus();

            this.Activate();
        }
        /// <summary>
        /// Fills the subject autocomplete with every event subject, sorted and deduplicated by a
        /// SortedSet, for example Gym, Dentist, Gym becomes Dentist, Gym.
        /// </summary>
        private void LoadNameListInitialEvent()
        {
            string currentText = tboxSubject.Text;

            nameListEvent.Clear();
            foreach (Event tr in MainWindow.Events)
            {
                nameListEvent.Add(tr.Subject);
            }
            SortedSet<string> ssNameListEvent = new SortedSet<string>(nameListEvent);
            tboxSubject.ItemsSource = ssNameListEvent;

            // Adding the typed text keeps a new subject that matches no event selectable after the
            // items are replaced.
            if (currentText != "")
            {
                ssNameListEvent.Add(currentText);
            }
            tboxSubject.ItemsSource = ssNameListEvent;
            if (currentText != "")
            {
                tboxSubject.SelectedValue = currentText;
            }
        }

        /// <summary>
        /// Each label keeps its XAML text when the language table has no entry for its key; one key
        /// feeds both the save button text and the Save menu header.
        /// </summary>
        private void SetLanguageText()
        {
            string s = "";
            if (MainWindow.Lang.TryGetValue("2327", out s))
            {
                WinTitle.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("9916", out s))
            {
                tblockSubject.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("9922", out s))
            {
                tblockDateTime.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("9903", out s))
            {
                tblockCat1.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("9917", out s))
            {
                tblockPriority.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("9918", out s))
            {
                tblockSubcat1.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("9907", out s))
            {
                tblockNotes1.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("2323", out s))
            {
                tblockSaveEvenrBtn.Text = s;
            }
            if (MainWindow.Lang.TryGetValue("2323", out s))
            {
                mmSave.Header = s;
            }
            if (MainWindow.Lang.TryGetValue("1816", out s))
            {
                mmAnother.Header = s;
            }
            if (MainWindow.Lang.TryGetValue("0104", out s))
            {
                tblockBackToCalBtn.Text = s;
            }
        }
        /// <summary>
        /// Index 0 is a blank item meaning no category; the selection handlers treat index 0 as
        /// unset.
        /// </summary>
        private void LoadEventCategoriesToComboBox()
        {
            cmbCategory1.Items.Clear();
            cmbCategory1.Items.Add("");
            foreach (string s in MainWindow.EventCategories)
            {
                cmbCategory1.Items.Add(s);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag after invoking keeps Window_Closing, which base.Close triggers,
            // from raising the same event a second time.
            if (needCalendarUpdate)
                if (CalendarUpdateFromQEventC != null)
                {
                    CalendarUpdateFromQEventC.Invoke(this);
                    needCalendarUpdate = false;
                }
            base.Close();
        }

        /// <summary>
        /// When a category is chosen, narrows the subject list to subjects of events in that
        /// category, keeping any typed text; choosing the blank item restores the full list.
        /// </summary>
        private void cmbCategory1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps tboxSubject_SelectionChanged, raised by the ItemsSource and SelectedValue
            // changes below, from running prefilling.
            fromCatModEvent = true;

            // Index 0 or no selection counts as an unset category, so prefilling may still replace
            // it.
            if (cmbCategory1.SelectedIndex <= 0 || cmbCategory1.SelectedValue == null)
            {
                IsWeakCatEvent = true;
            }
            else
            {
                IsWeakCatEvent = false;
            }
            // Skipped while prefilling sets the category, because needNameListUpdateEvent is then
            // false.
            if (cmbCategory1.SelectedIndex != -1 && needNameListUpdateEvent && cmbCategory1.SelectedValue != null)
            {
                string currentText = tboxSubject.Text;
                nameListEvent.Clear();
                foreach (Event tr in MainWindow.Events)
                {
                    // Compares by string text, so any event whose Category prints the same as the
                    // selected item matches.
                    if (tr.Category.ToString() == cmbCategory1.SelectedValue.ToString())
                    {
                        nameListEvent.Add(tr.Subject);
                    }
                }
                SortedSet<string> ssNameListEvent = new SortedSet<string>(nameListEvent);
                if (currentText != "")
                {
                    ssNameListEvent.Add(currentText);
                }
                tboxSubject.ItemsSource = ssNameListEvent;
                if (currentText != "")
                {
                    tboxSubject.SelectedValue = currentText;
                }
            }

            // The blank item's SelectedValue is the empty string, so the loop above matched only
            // events with an empty category; the full list is loaded instead.
            if (cmbCategory1.SelectedIndex == 0)
            {
                LoadNameListInitialEvent();
            }

            // Reset so later subject selections prefill again.
            fromCatModEvent = false;
        }

        /// <summary>
        /// Same filtering as cmbCategory1_SelectionChanged, but it neither keeps the typed text nor
        /// sets fromCatModEvent.
        /// </summary>
        private void cmbCategory1_DataChanged()
        {
            if (cmbCategory1.SelectedIndex != -1 && needNameListUpdateEvent && cmbCategory1.SelectedValue != null)
            {
                nameListEvent.Clear();
                foreach (Event tr in MainWindow.Events)
                {
                    if (tr.Category.ToString() == cmbCategory1.SelectedValue.ToString())
                    {
                        nameListEvent.Add(tr.Subject);
                    }
                }
                SortedSet<string> ssNameListEvent = new SortedSet<string>(nameListEvent);
                tboxSubject.ItemsSource = ssNameListEvent;
            }

            if (cmbCategory1.SelectedIndex == 0)
            {
                LoadNameListInitialEvent();
            }
        }

        /// <summary>
        /// Prefills the other fields from an event with the selected subject, searching days back
        /// from TransEditWinDate first and then days forward.
        /// </summary>
        private void tboxSubject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!fromCatModEvent && MainWindow.AutocompleteInput)
            {
                bool eventFound = false;
                TimeSpan diffDD;
                // maxDD becomes the largest number of days any matching event lies before
                // TransEditWinDate; events on or after that date give zero or negative values and
                // leave it at 0.
                int maxDD = 0;
                ObservableCollection<Event> TempList = new ObservableCollection<Event>();
                TempList.Clear();
                bool foundSubj = false;
                // The items are walked only to confirm that the selected value is one of them; the
                // loop stops once an event has been used.
                foreach (string i in tboxSubject.Items)
                {
                    if (tboxSubject.SelectedValue == null)
                        break;
                    if (i == tboxSubject.SelectedValue.ToString())
                    {
                        foreach (Event tr in MainWindow.Events)
                        {
                            if (tr.Subject == i)
                            {
                                // Inserting at 0 reverses the order, so among events on the same
                                // day, the one latest in MainWindow.Events is tried first.
                                TempList.Insert(0, tr);
                                // Time of day is dropped so whole days are compared.
                                diffDD = TransEditWinDate - new DateTime(Convert.ToDateTime(tr.Date_Time).Year, Convert.ToDateTime(tr.Date_Time).Month, Convert.ToDateTime(tr.Date_Time).Day);
                                if (diffDD.Days > maxDD)
                                {
                                    maxDD = diffDD.Days;
                                }
                            }
                        }
                        // The backward search starts at cd = 0, the same day. For example, with
                        // TransEditWinDate on the 10th and matching events on the 7th and 12th,
                        // maxDD is 3 and the 7th is found at cd = 3, provided
                        // LookingBackDayForPrefilling exceeds 3.
                        for (int cd = 0; cd < MainWindow.LookingBackDayForPrefilling; cd++)
                        {
                            // No matching event lies further back than maxDD days, so the search
                            // stops there.
                            if (cd > maxDD)
                            {
                                break;
                            }
                            foreach (Event tr in TempList)
                            {
                                DateTime traDate = Convert.ToDateTime(tr.Date_Time);

                                if (new DateTime(traDate.Year, Convert.ToDateTime(tr.Date_Time).Month, Convert.ToDateTime(tr.Date_Time).Day)
                                        == TransEditWinDate.AddDays(-1 * cd))
                                {
                                    // Cleared while setting cmbCategory1 so its selection handler
                                    // does not filter the subject list; restored just below.
                                    needNameListUpdateEvent = false;
                                    foundSubj = true;

                                    if (IsWeakCatEvent)
                                    {
                                        cmbCategory1.SelectedValue = tr.Category;
                                        // Setting the value fires the field's change handler,
                                        // which marks it user-entered; setting the flag back to
                                        // true keeps a prefilled value replaceable by a later
                                        // prefill.
                                        IsWeakCatEvent = true;
                                    }
                                    if (IsWeakPriority)
                                    {
                                        // The stored priority is used directly as the combo index,
                                        // matching the order of PriorityList.
                                        cboxPriority.SelectedIndex = tr.Priority;
                                        IsWeakPriority = true;
                                    }
                                    if (IsWeakWhere)
                                    {
                                        cmbWhere.Text = tr.Where;
                                        IsWeakWhere = true;
                                    }
                                    if (IsWeakNoteEvent)
                                    {
                                        tboxNote1.Text = tr.Note;
                                        // The TextChanged handler clears this flag when a
                                        // non-empty note is written, so resetting it keeps the
                                        // prefilled note replaceable.
                                        IsWeakNoteEvent = true;
                                    }
                                    eventFound = true;
                                    needNameListUpdateEvent = true;
                                    break;
                                }
                            }

                            if (eventFound)
                            {
                                break;
                            }
                        }
                        // The forward search starts at cd = 1 because the same day was already
                        // checked. If only the 12th event existed, maxDD would stay 0, the
                        // backward loop would stop at cd = 1, and the 12th would be found here at
                        // cd = 2.
                        if (!eventFound)
                        {
                            for (int cd = 1; cd < MainWindow.LookingForwardDayForPrefilling; cd++)
                            {

                                foreach (Event tr in TempList)
                                {
                                    DateTime traDate = Convert.ToDateTime(tr.Date_Time);

                                    if (new DateTime(traDate.Year, Convert.ToDateTime(tr.Date_Time).Month, Convert.ToDateTime(tr.Date_Time).Day)
                                            == TransEditWinDate.AddDays(cd))
                                    {
                                        needNameListUpdateEvent = false;
                                        foundSubj = true;

                                        if (IsWeakCatEvent)
                                        {
                                            cmbCategory1.SelectedValue = tr.Category;
                                            IsWeakCatEvent = true;
                                        }
                                        if (IsWeakPriority)
                                        {
                                            cboxPriority.SelectedIndex = tr.Priority;
                                            IsWeakPriority = true;
                                        }
                                        if (IsWeakWhere)
                                        {
                                            cmbWhere.Text = tr.Where;
                                            IsWeakWhere = true;
                                        }
                                        if (IsWeakNoteEvent)
                                        {
                                            tboxNote1.Text = tr.Note;
                                            IsWeakNoteEvent = true;
                                        }
                                        eventFound = true;
                                        needNameListUpdateEvent = true;
                                        break;
                                    }
                                }
                                if (eventFound)
                                {
                                    break;
                                }
                            }
                        }
                        if (eventFound)
                        {
                            break;
                        }
                    }
                }
                // A typed subject with no nearby event resets the default-state fields to blank,
                // clearing values left by an earlier prefill.
                if (!foundSubj && tboxSubject.Text != "")
                {
                    if (IsWeakCatEvent)
                    {
                        cmbCategory1.SelectedIndex = 0;
                        IsWeakCatEvent = true;
                    }
                    if (IsWeakPriority)
                    {
                        cboxPriority.SelectedIndex = 0;
                        IsWeakPriority = true;
                    }
                    if (IsWeakWhere)
                    {
                        cmbWhere.Text = "";
                        IsWeakWhere = true;
                    }
                    if (IsWeakNoteEvent)
                    {
                        tboxNote1.Text = "";
                        IsWeakNoteEvent = true;
                    }
                }
                // An emptied subject restores the full, unfiltered subject list.
                if (tboxSubject.Text == "")
                {
                    LoadNameListInitialEvent();
                }
            }
        }

        /// <summary>
        /// Validates the subject, then adds a new Event unless the event-count limit applies;
        /// messages come from the language table, with English defaults.
        /// </summary>
        private void btnSaveEvent_Click(object sender, RoutedEventArgs e)
        {
            string ErrMsg1 = "Please fill the 'Subject' field.";
            string ErrMsg2 = "Maximum number of events in Trial version are 50. Please activate to remove all limitations.";
            string warningString = "Warning";
            string TitleWarString = "";
            string ErrMsg3 = "";
            string ErrMsg4 = "";

            MainWindow.Lang.TryGetValue("2329", out TitleWarString);
            if (MainWindow.Lang.TryGetValue("2324", out ErrMsg3))
            {
                ErrMsg1 = ErrMsg3;
            }
            if (MainWindow.Lang.TryGetValue("2325", out ErrMsg4))
            {
                ErrMsg2 = ErrMsg4;
            }
            if (MainWindow.Lang.TryGetValue("9800", out string s))
            {
                warningString = s;
            }
            //Check if all necessary fields have been filled out
            if (tboxSubject.Text != null && !string.IsNullOrWhiteSpace(tboxSubject.Text))
            {
                // Reset here and set again only if the count limit refuses the save.
                needActivate = false;

                string eventCategory = "";
                // 0 is the blank priority and stays so when nothing is selected.
                byte priority = 0;

                if (cmbCategory1.SelectedValue != null)
                {
                    eventCategory = cmbCategory1.SelectedValue.ToString();
                }

                if (cboxPriority.SelectedValue != null || cboxPriority.SelectedIndex != -1)
                {
                    // The combo index is the priority value, so the third entry, index 2, saves
                    // priority 2.
                    priority = Convert.ToByte(cboxPriority.SelectedIndex);
                }

                // Set before the limit check, so even a refused save raises the calendar update
                // when the window closes.
                needCalendarUpdate = true;

                // Adds only while the event count is below MainWindow.transactionsInTrial, or at
                // any count once MainWindow.activatedOK is true; with a limit of 50 and 50 events
                // stored, the save is refused unless activated.
                if ((MainWindow.Events.Count < MainWindow.transactionsInTrial) || MainWindow.activatedOK)
                { 
                    // Convert.ToDateTime turns a null picker value into DateTime.MinValue rather
                    // than throwing.
                    MainWindow.Events.Add(new Event(tboxSubject.Text, Convert.ToDateTime(dpDateTime.Value),
                        eventCategory, priority, tboxNote1.Text, cmbWhere.Text));

                    // Tells MainWindow there are unsaved changes; IsTransChange also makes
                    // Window_Closing raise the undo events.
                    MainWindow.NeedDocumentSave = true;
                    MainWindow.IsTransChange = true;

                    // Trigger Update from Transaction List Page
                    MainWindow.needUpdate = true;

                    // Close window
                    base.Close();
                }
                else
                {
                    needActivate = true;
                }
            }
            else
            {
                // Message Box: Data invalid
                MessageBox.Show(ErrMsg1, warningString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // Cleared on a failed save, undoing what mmAnother_Click set.
                MainWindow.SaveAndAnother = false;
            }
            if (needActivate)
            {
                MessageBox.Show(ErrMsg2, warningString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                MainWindow.SaveAndAnother = false;
            }
        }

        // Save window Sizes when Closing window
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Only a normal-state width is stored, so a maximized or minimized size is not
            // remembered; removing first replaces any earlier entry under the same key.
            if (WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Add(WinName + "W", ActualWidth);
            }

            if (needCalendarUpdate)
            {
                // Set for MainWindow whether or not anyone subscribes to the event below.
                MainWindow.needCalendarUpdateQTransByShortKey = true;

                if (CalendarUpdateFromQEventC != null)
                {
                    CalendarUpdateFromQEventC.Invoke(this);
                    needCalendarUpdate = false;
                }
            }

            // Undo subscribers are notified whenever the MainWindow-wide IsTransChange flag is
            // set, not only after a save from this window.
            if (MainWindow.IsTransChange)
            {
                if (UndoUpdateFromQEventC != null)
                {
                    UndoUpdateFromQEventC.Invoke(this);
                }
                if (UndoUpdateFromQEventsS != null)
                {
                    UndoUpdateFromQEventsS.Invoke(this);
                }
            }
        }

        // Used in detecting trans modification
        private void cboxPriority_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the blank priority, so only a real level protects the field from
            // prefilling; cboxPriority_SelectionChanged_1 applies the same rule.
            IsWeakPriority = false;
            if (cboxPriority.SelectedIndex == 0)
            {
                IsWeakPriority = true;
            }
            else
            {
                IsWeakPriority = false;
            }
        }

        /// <summary>
        /// Any non-empty note marks the note as user-entered, and clearing the note makes it
        /// replaceable again.
        /// </summary>
        private void tboxNote1_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsWeakNoteEvent = false;
            if (tboxNote1.Text == "")
            {
                IsWeakNoteEvent = true;
            }
            else
            {
                IsWeakNoteEvent = false;
            }
        }

        /// <summary>
        /// Opens the category editor as a modal child, then reloads the categories and reselects
        /// the previous choice by its text.
        /// </summary>
        private void btnEditCat1_Click(object sender, RoutedEventArgs e)
        {
            string currentText = "";
            if (cmbCategory1.SelectedIndex != -1)
            {
                // With the blank item selected, currentText becomes the empty string and nothing
                // is reselected afterwards.
                currentText = cmbCategory1.SelectedValue.ToString();
            }

            EditCatC editCatDialogWindow = new EditCatC();

            double s = 0;
            // Applies a stored width and height for the editor, keyed by its WinName plus W or H,
            // when present.
            if(MainWindow.winSizes.TryGetValue(editCatDialogWindow.WinName + "W", out s))
            {
                editCatDialogWindow.Width = s; 
            }
            if (MainWindow.winSizes.TryGetValue(editCatDialogWindow.WinName + "H", out s))
            {
                editCatDialogWindow.Height = s;
            }

            // These settings must be made before ShowDialog, which blocks until the editor closes.
            editCatDialogWindow.btnDelCat.IsEnabled = false;
            editCatDialogWindow.ExpOrIncTab = 2;
            editCatDialogWindow.tiExpense.IsEnabled = false;
            editCatDialogWindow.tiIncome.IsEnabled = false;
            editCatDialogWindow.btnDelCat.Visibility = Visibility.Collapsed;
            editCatDialogWindow.tiExpense.Visibility = Visibility.Collapsed;
            editCatDialogWindow.tiIncome.Visibility = Visibility.Collapsed;
            editCatDialogWindow.Owner = this;
            editCatDialogWindow.ShowDialog();

            // Runs after the modal editor closes, so categories added there appear in the list.
            LoadEventCategoriesToComboBox();
            if (currentText != "")
            {
                cmbCategory1.SelectedValue = currentText;
            }
        }

        /// <summary>
        /// Marks the place as user-entered when the combo text is non-empty.
        /// </summary>
        private void cmbWhere_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsWeakWhere = false;
            if (cmbWhere.Text == "")
            {
                IsWeakWhere = true;
            }
            else
            {
                IsWeakWhere = false;
            }
        }

        private void cboxPriority_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            IsWeakPriority = false;
            if (cboxPriority.SelectedIndex == 0)
            {
                IsWeakPriority = true;
            }
            else
            {
                IsWeakPriority = false;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey carries the key while Alt is held, so Alt+minus shrinks the window by a
            // factor of 1.1; for example, 550 by 440 becomes 500 by 400.
            if (e.SystemKey == Key.OemMinus)
            {
                Width = ActualWidth / 1.1;
                Height = ActualHeight / 1.1;
            }
        }

        private void mmAnother_Click(object sender, RoutedEventArgs e)
        {
            // Set before saving; btnSaveEvent_Click clears it again if validation or the count
            // limit stops the save.
            MainWindow.SaveAndAnother = true;
            btnSaveEvent_Click(this, null);
        }

        private void tboxSubject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter saves from the subject field; null event arguments are fine because
            // btnSaveEvent_Click does not read them.
            if (e.Key == Key.Enter)
            {
                btnSaveEvent_Click(this, null);
            }
        }

        private void cmbWhere_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the place field saves the same way.
            if (e.Key == Key.Enter)
            {
                btnSaveEvent_Click(this, null);
            }
        }

        private void tboxNote1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the note field saves, so the note cannot take a line break by Enter.
            if (e.Key == Key.Enter)
            {
                btnSaveEvent_Click(this, null);
            }
        }

        private void dpDateTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter saves only while the picker's drop-down is closed, so Enter inside the open
            // drop-down is left to the picker.
            if((!dpDateTime.IsOpen) && e.Key == Key.Enter)
            {
                btnSaveEvent_Click(this, null);
            }
        }
    }
}
