/*
 * Implements a small WPF window for entering one transaction quickly, working on the shared static
 * data in MainWindow (Transactions, TransCategories, Accounts, Lang, winSizes and several flags).
 * When the window loads, it fills the category and account combo boxes and a sorted list of
 * earlier transaction names filtered by the expense/income radio buttons. Picking or typing a name
 * can prefill the other fields from a same-named transaction dated near TransEditWinDate. Only
 * fields whose IsWeak* flag is still set are overwritten, so values the user entered by hand are
 * kept. Saving validates the input, appends one transaction (two for a transfer) to
 * MainWindow.Transactions, raises the dirty flags and closes; closing raises the calendar and undo
 * events for subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.DataVisualization;

namespace obbevan
{
    /// <summary>
    /// Interakční logika pro QTransC.xaml
    /// </summary>
    /// 
    public partial class QTransC : Window
    {
        /// <summary>
        /// Raised once a save has happened, either from Close_Click or from Window_Closing;
        /// Close_Click clears needCalendarUpdate after raising it so the closing handler does not
        /// raise it a second time.
        /// </summary>
        public delegate void CalendarUpdateHandlerQ(QTransC sender);
        public event CalendarUpdateHandlerQ CalendarUpdateFromQTransC;

        /// <summary>
        /// Raised from Window_Closing together with UndoUpdateFromQTransS whenever
        /// MainWindow.IsTransChange is set, each receiving this window as sender.
        /// </summary>
        public delegate void UndoUpdateHandlerQ(QTransC sender);
        public event UndoUpdateHandlerQ UndoUpdateFromQTransC;

        public delegate void UndoUpdateHandlerQTrans(QTransC sender);
        public event UndoUpdateHandlerQTrans UndoUpdateFromQTransS;

        /// <summary>
        /// Set by the save handler when the transaction limit blocks the add, so the limit warning
        /// is shown after the validation branches finish.
        /// </summary>
        private bool needActivate;
        /// <summary>
        /// True only while cmbCategory_SelectionChanged runs; tboxName_SelectionChanged checks it
        /// so rebuilding the name list from the category handler does not start a prefill.
        /// </summary>
        private bool fromCatMod;
        /// <summary>
        /// Reference date for the window: it initialises the date picker on load and anchors the
        /// prefill search, which compares candidate dates with this value rather than with the date
        /// later picked in dpDate.
        /// </summary>
        private DateTime transEditWinDate;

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
        /// Set by the save handler once the input validates; it decides whether closing the window
        /// raises CalendarUpdateFromQTransC.
        /// </summary>
        private bool needCalendarUpdate;

        /// <summary>
        /// Prefix for the keys in MainWindow.winSizes; the width is stored under WinName + "W".
        /// </summary>
        public string WinName = "QTransC";

        public QTransC()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Scratch list that each name filter clears and refills before copying it into a SortedSet
        /// for tboxName.
        /// </summary>
        private List<string> nameList = new List<string>();

        /// <summary>
        /// The IsWeak* flags mean the field is empty or was filled by prefill, so a prefill may
        /// overwrite it; the change handler of each field sets its flag to false once the user
        /// gives it a value.
        /// </summary>
        private bool IsWeakCat=true;
        private bool IsWeakSubCat=true;
        private bool IsWeakAccount=true;
        private bool IsWeakPrice=true;
        private bool IsWeakNote=true;
        /// <summary>
        /// Cleared while a prefill writes the category and subcategory, so their selection handlers
        /// do not narrow the name list in the middle of the prefill.
        /// </summary>
        private bool needNameListUpdate = true;

        /// <summary>
        /// The language texts and the date are set first. The category and account lists come next,
        /// and then the name list is built under whichever radio button is checked at load time.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           
         
            SetLanguageText();
            dpDate.SelectedDate = transEditWinDate;
            dpDate.DisplayDate = transEditWinDate;

            LoadTransCategoriesToComboBox();
            LoadAccountsToCombobox();
            LoadNameListInitial();

            tboxName.Focus();

            this.Activate();

            // A value of 1 makes the week start on Monday and 0 makes it start on Sunday; any
            // other value leaves the DatePicker default.
            if (MainWindow.ReservedProgramIntParam2 == 1)
            {
                dpDate.FirstDayOfWeek = DayOfWeek.Monday;
            };

            if (MainWindow.ReservedProgramIntParam2 == 0)
            {
                dpDate.FirstDayOfWeek = DayOfWeek.Sunday;
            };
        }

        /// <summary>
        /// Lists every transaction name of the current type: income keeps IE 0, expense keeps IE 1,
        /// and with neither radio checked all names pass. The SortedSet removes duplicates and
        /// sorts, so names Rent, Food, Rent with "Gym" typed give Food, Gym, Rent.
        /// </summary>
        private void LoadNameListInitial()
        {
            string actName;
            actName = tboxName.Text;

            nameList.Clear();

            foreach (var transc in MainWindow.Transactions)
            {
                if (rdbIncome.IsChecked == true && transc.IE != 0) continue;
                if (rdbExpense.IsChecked == true && transc.IE != 1) continue;


                nameList.Add(transc.Name);
            }

            var orderedNameList = new SortedSet<string>(nameList);

            tboxName.ItemsSource = orderedNameList;

            // The typed text is added to the set even when no transaction has that name, so that
            // setting SelectedValue below can find it and the text is kept.
            if (actName != "")
            {
                orderedNameList.Add(actName);
            }


            tboxName.ItemsSource = orderedNameList;

            if (actName != "")
            {
                tboxName.SelectedValue = actName;
            }
        }


        /// <summary>
        /// Each caption is replaced only when its key exists in MainWindow.Lang; a missing key
        /// leaves the text defined in XAML. Key "1804" feeds both the save button and the save menu
        /// item.
        /// </summary>
        private void SetLanguageText()
        {
            string translateText = "";
            if (MainWindow.Lang.TryGetValue("1203", out translateText)) { WinTitle.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9901", out translateText)) { rdbExpense.Content = translateText; }
            if (MainWindow.Lang.TryGetValue("9902", out translateText)) { rdbIncome.Content = translateText; }
            if (MainWindow.Lang.TryGetValue("9903", out translateText)) { tblockCat.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9904", out translateText)) { tblockSubcat.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9900", out translateText)) { tblockName.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9910", out translateText)) { tblockDate.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9905", out translateText)) { tblockAcc.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9906", out translateText)) { tblockPrice.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9907", out translateText)) { tblockNotes.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("1804", out translateText)) { tblockSaveTransBtn.Text = translateText; }

            if (MainWindow.Lang.TryGetValue("1804", out translateText)) { mmSave.Header = translateText; };
            if (MainWindow.Lang.TryGetValue("1816", out translateText)) { mmAnother.Header = translateText; }
            
            if (MainWindow.Lang.TryGetValue("0104", out translateText)) { tblockBactToCalBtn.Text = translateText; }
            if (MainWindow.Lang.TryGetValue("9914", out translateText)) { cBoxRemind.Content = translateText; }
            // The transfer check box caption gets a trailing space after the translated text.
            if (MainWindow.Lang.TryGetValue("2330", out translateText)) { cboxTransfer.Content = translateText + " "; }

        }


        // Metoda pro zobrazení kategorií v comboBoxu.  
        private void LoadTransCategoriesToComboBox()
        {
            cmbCategory.Items.Clear();

            cmbCategory.Items.Add("");

            foreach (var transcat in MainWindow.TransCategories)
            {
                if (transcat.Parent != 0) continue;
                if (rdbExpense.IsChecked == true && transcat.CategoryType != 1) continue;
                if (rdbIncome.IsChecked == true && transcat.CategoryType != 0) continue;
                if (transcat.Number <= 10000)
                {
                    cmbCategory.Items.Add(transcat.Name);
                }
                else
                {
                    cmbCategory.Items.Add(transcat.Name + " (Transfer)");
                }
            }

        }

        // Metoda pro zobrazení podkategorií v comboBoxu.  
        private void LoadTransSubCategoriesToComboBox(string Category)
        {
            cmbSubcategory.Items.Clear();

            cmbSubcategory.Items.Add("");

            foreach (var transcat in MainWindow.TransCategories)
            {
                if (cmbCategory.SelectedItem == null) continue;
                // A parent matches on either name, so a caller can pass a raw category name, as
                // the prefill does, while the display text still has its suffix.
                if (transcat.Name != RemoveTransfer(cmbCategory.SelectedItem.ToString()) && transcat.Name != Category) continue;

                foreach (var transcat2 in MainWindow.TransCategories)
                {

                    if (transcat2.Parent != transcat.Number) continue;

                    if (rdbExpense.IsChecked == true && transcat2.CategoryType != 1) continue;
                    if (rdbIncome.IsChecked == true && transcat2.CategoryType != 0) continue;

                    cmbSubcategory.Items.Add(transcat2.Name);
                }

            }
        }

        // Metoda pro zobrazení účtů v comboBoxu.   
        private void LoadAccountsToCombobox()
        {
            cboxAccounts.Items.Clear();

            cboxAccounts.Items.Add("");

            foreach (var account in MainWindow.Accounts)
            {
                cboxAccounts.Items.Add(account.Name);
            }
        }

        /// <summary>
        /// Raises the calendar event here and clears the flag, so the closing handler that
        /// base.Close triggers does not raise it again.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (needCalendarUpdate && CalendarUpdateFromQTransC != null)
            {
                CalendarUpdateFromQTransC(this);
                needCalendarUpdate = false;
            }

            base.Close();
        }

        /// <summary>
        /// Narrows the name list to transactions whose Category equals the selected name without
        /// its transfer suffix. The empty entry (index 0) restores the full list, and the transfer
        /// controls are shown or hidden at the end.
        /// </summary>
        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            fromCatMod = true;
            if (cmbCategory.SelectedIndex > 0 && cmbCategory.SelectedValue != null)
            {
                IsWeakCat = false;
            }
            else
            {
                IsWeakCat = true;
            }

            IsWeakCat = false;

            // The subcategory list is rebuilt for every selection, including the empty entry, so a
            // subcategory from the previous category never stays selected.
            if (cmbCategory.SelectedIndex != -1)
            {
                LoadTransSubCategoriesToComboBox("");
                if (needNameListUpdate && cmbCategory.SelectedValue != null)
                {
                    string actName;
                    actName = tboxName.Text;

                    nameList.Clear();

                    foreach (var transc in MainWindow.Transactions)
                    {
                        // Transactions store the category without the " (Transfer)" suffix, so the
                        // combo text has to be stripped before it is compared.
                        if (transc.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                        {
                            if (rdbIncome.IsChecked == true && transc.IE != 0) continue;
                            if (rdbExpense.IsChecked == true && transc.IE != 1) continue;

                            nameList.Add(transc.Name);
                        }
                    }


                    var orderedNameList = new SortedSet<string>(nameList);

                    if (actName != "")
                    {
                        orderedNameList.Add(actName);
                    }

                    tboxName.ItemsSource = orderedNameList;

                    if (actName != "")
                    {
                        tboxName.SelectedValue = actName;
                    }
                }
            }
            if (cmbCategory.SelectedIndex == 0)
            {
                LoadNameListInitial();
            }

            fromCatMod = false;

            // The transfer check box and the destination account box appear only when the selected
            // category is a transfer category and a transfer category with the same name exists
            // for the opposite type.
            if (IsTransferCategorySelected() && HaveOppositeTransferCategory())
            {
                cboxTransfer.Visibility = Visibility.Visible;
                cboxAccountsTo.Visibility = Visibility.Visible;
            }
            else
            {
                cboxTransfer.Visibility = Visibility.Collapsed;
                cboxAccountsTo.Visibility = Visibility.Collapsed;
            }

            return;
        }

        /// <summary>
        /// Selecting a real subcategory marks it as user-set; the empty first entry (index 0) marks
        /// it weak again. The name list is narrowed to transactions matching both the category and
        /// this subcategory.
        /// </summary>
        private void cmbSubcategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsWeakSubCat = false;
            if (cmbSubcategory.SelectedIndex > 0 && cmbSubcategory.SelectedValue != null)
            {
                IsWeakSubCat = false;
            }
            else
            {
                IsWeakSubCat = true;
            }

            if (cmbSubcategory.SelectedIndex != -1)
            {
                if (needNameListUpdate && cmbSubcategory.SelectedValue != null && cmbCategory.SelectedValue != null)
                {
                    string actName;
                    actName = tboxName.Text;

                    nameList.Clear();

                    foreach (var transc in MainWindow.Transactions)
                    {
                        if (transc.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                        {
                            if (rdbIncome.IsChecked == true && transc.IE != 0) continue;
                            if (rdbExpense.IsChecked == true && transc.IE != 1) continue;

                            // Choosing the empty first entry gives SelectedValue "", which narrows
                            // the list to transactions whose subcategory is empty.
                            if (transc.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                            {
                                nameList.Add(transc.Name);
                            }
                        }
                    }


                    var orderedNameList = new SortedSet<string>(nameList);

                    if (actName != "")
                    {
                        orderedNameList.Add(actName);
                    }

                    tboxName.ItemsSource = orderedNameList;

                    if (actName != "")
                    {
                        tboxName.SelectedValue = actName;
                    }
                }
            }

        }

        /// <summary>
        /// Builds the same narrowed name list as the two selection handlers. It filters by category
        /// alone when no subcategory is selected, does not keep the typed name, and falls back to
        /// the full list when the empty category is chosen.
        /// </summary>
        private void cmbCategory_DataChanged()
        {

            if (cmbCategory.SelectedIndex != -1)
            {
                if (needNameListUpdate && cmbCategory.SelectedValue != null)
                {
                    nameList.Clear();

                    foreach (var transc in MainWindow.Transactions)
                    {
                        if (transc.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                        {
                            if (rdbIncome.IsChecked == true && transc.IE != 0) continue;
                            if (rdbExpense.IsChecked == true && transc.IE != 1) continue;

                            if (cmbSubcategory.SelectedValue != null)
                            {
                                if (transc.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                                {
                                    nameList.Add(transc.Name);
                                }
                            }
                            else
                            {
                                nameList.Add(transc.Name);
                            }

                        }
                    }

                    var orderedNameList = new SortedSet<string>(nameList);

                    tboxName.ItemsSource = orderedNameList;

                }
            }
            if (cmbCategory.SelectedIndex == 0)
            { 
                LoadNameListInitial(); 
            }
        }


        /// <summary>
        /// The null check covers the Checked event firing before cmbCategory exists. After
        /// switching to expense, the categories are reloaded for the new type, the subcategories
        /// are emptied and the name list is rebuilt with the typed text kept.
        /// </summary>
        private void rdbExpense_Checked(object sender, RoutedEventArgs e)
        {
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();

                string actName;
                actName = tboxName.Text;

                nameList.Clear();

                foreach (var transc in MainWindow.Transactions)
                {
                    if (rdbIncome.IsChecked == true && transc.IE != 0) continue;
                    if (rdbExpense.IsChecked == true && transc.IE != 1) continue;

                    nameList.Add(transc.Name);
                }


                var orderedNameList = new SortedSet<string>(nameList);

                tboxName.ItemsSource = orderedNameList;

                if (actName != "")
                {
                    orderedNameList.Add(actName);
                }

                tboxName.ItemsSource = orderedNameList;

                if (actName != "")
                {
                    tboxName.SelectedValue = actName;
                }
            }

            // Category and subcategory are marked weak again because the reload above removed the
            // user's choice, so the next prefill may set them.
            IsWeakCat = true;
            IsWeakSubCat = true;
        }

        /// <summary>
        /// Mirror of rdbExpense_Checked for income: categories of type 0 and names of transactions
        /// with IE 0.
        /// </summary>
        private void rdbIncome_Checked(object sender, RoutedEventArgs e)
        {
            if (cmbCategory != null)
            {
                LoadTransCategoriesToComboBox();
                cmbSubcategory.SelectedItem = null;
                cmbSubcategory.Items.Clear();

                string actName;
                actName = tboxName.Text;

                nameList.Clear();

                foreach (var transc in MainWindow.Transactions)
                {
                    if (rdbIncome.IsChecked == true && transc.IE != 0) continue;
                    if (rdbExpense.IsChecked == true && transc.IE != 1) continue;

                    nameList.Add(transc.Name);
                }


                var orderedNameList = new SortedSet<string>(nameList);

                tboxName.ItemsSource = orderedNameList;

                if (actName != "")
                {
                    orderedNameList.Add(actName);
                }

                tboxName.ItemsSource = orderedNameList;

                if (actName != "")
                {
                    tboxName.SelectedValue = actName;
                }
            }

            IsWeakCat = true;
            IsWeakSubCat = true;
        }


        /// <summary>
        /// When the selected name changes, this looks for a transaction with that name to copy
        /// values from; it does nothing while fromCatMod is set or when
        /// MainWindow.AutocompleteInput is off.
        /// </summary>
        private void tboxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!fromCatMod && MainWindow.AutocompleteInput)
            {
                bool flag = false;
                TimeSpan tss = new TimeSpan();
                int maxDaysDiff = 0;

                ObservableCollection<Transact> transf = new ObservableCollection<Transact>();

                transf.Clear();

                bool needOpenRuleSet = false;

                // Only the item equal to the selected value is processed; the outer loop ends at
                // the first prefill or when there is no selection.
                foreach (string namestring in tboxName.Items)
                {
                    if (tboxName.SelectedValue == null) break;

                    if (namestring == tboxName.SelectedValue.ToString())
                    {
                        foreach (var transc in MainWindow.Transactions)
                        {
                            if (transc.Name == namestring)
                            {
                                if (rdbIncome.IsChecked == true && transc.IE != 0) continue;
                                if (rdbExpense.IsChecked == true && transc.IE != 1) continue;

                                // Insert(0) reverses the order of MainWindow.Transactions, so when
                                // two candidates share a date the one stored later is used.
                                transf.Insert(0, transc);

                                // maxDaysDiff is the largest positive gap in whole days from the
                                // window date back to a candidate; candidates after the window
                                // date give negative Days and leave it at 0.
                                tss = transEditWinDate - transc.Date;

                                if (tss.Days > maxDaysDiff)
                                {
                                    maxDaysDiff = tss.Days;
                                }
                            }
                        }

                        // The backward search steps one day at a time from the window date, up to
                        // LookingBackDayForPrefilling - 1 days, and stops past the oldest
                        // candidate. With the window date on the 10th and candidates on the 7th
                        // and 12th, maxDaysDiff is 3 and the match is found at diff 3, so the 12th
                        // is never reached. Matching needs exact DateTime equality, time of day
                        // included.
                        for (int diff = 0; diff < MainWindow.LookingBackDayForPrefilling; diff++)
                        {
                            if (diff > maxDaysDiff) break;

                            foreach (var transc in transf)
                            {
                                if (transc.Date == transEditWinDate.AddDays(-1 * diff))
                                {
                                    needNameListUpdate = false;
                                    needOpenRuleSet = true;

                                    if (IsWeakPrice)
                                    {
                                        tboxPrice.Value = transc.Price;
                                        // The flag is set back to true after the write, so a value
                                        // filled in here stays replaceable even if the field's
                                        // change handler has just marked it as user-set.
                                        IsWeakPrice = true;
                                    }

                                    if (IsWeakCat)
                                    {
                                        // AddTransfer restores the " (Transfer)" suffix so
                                        // SelectedValue matches the display text. The
                                        // subcategories are loaded from the raw name before the
                                        // subcategory is assigned.
                                        cmbCategory.SelectedValue = AddTransfer(transc.Category);
                                        LoadTransSubCategoriesToComboBox(transc.Category);
                                        IsWeakCat = true;
                                        IsWeakSubCat = true;
                                    }

                                    if (IsWeakSubCat)
                                    {
                                        cmbSubcategory.SelectedValue = transc.SubCategory;
                                        IsWeakSubCat = true;
                                    }

                                    if (IsWeakAccount)
                                    {
                                        cboxAccounts.SelectedValue = transc.Account;
                                        IsWeakAccount = true;
                                    }

                                    if (IsWeakNote)
                                    {
                                        tboxNote.Text = transc.Note;
                                        IsWeakNote = true;
                                    }
                                    flag = true;
                                    needNameListUpdate = true;
                                    break;
                                }
                            }

                            if (flag)
                            {
                                break;
                            }
                        }

                        // The forward search runs only when nothing was found backward. It checks
                        // one to LookingForwardDayForPrefilling - 1 days after the window date;
                        // with only the 12th as candidate for the 10th, it matches at diff 2.
                        if (!flag)
                        {
                            for (int diff = 1; diff < MainWindow.LookingForwardDayForPrefilling; diff++)
                            {
                                foreach (var transc in transf)
                                {
                                    if (transc.Date == transEditWinDate.AddDays(diff))
                                    {
                                        needNameListUpdate = false;
                                        needOpenRuleSet = true;

                                        if (IsWeakPrice)
                                        {
                                            tboxPrice.Value = transc.Price;
                                            IsWeakPrice = true;
                                        }

                                        if (IsWeakCat)
                                        {
                                            cmbCategory.SelectedValue = AddTransfer(transc.Category);
                                            LoadTransSubCategoriesToComboBox(transc.Category);
                                            IsWeakCat = true;
                                            IsWeakSubCat = true;
                                        }

                                        if (IsWeakSubCat)
                                        {
                                            cmbSubcategory.SelectedValue = transc.SubCategory;
                                            IsWeakSubCat = true;
                                        }

                                        if (IsWeakAccount)
                                        {
                                            cboxAccounts.SelectedValue = transc.Account;
                                            IsWeakAccount = true;
                                        }

                                        if (IsWeakNote)
                                        {
                                            tboxNote.Text = transc.Note;
                                            IsWeakNote = true;
                                        }
                                        flag = true;
                                        needNameListUpdate = true;
                                        break;
                                    }
                                }

                                if (flag)
                                {
                                    break;
                                }
                            }
                        }


                        if (flag)
                        {
                            break;
                        }

                    }
                }
                // When a name is typed that has no nearby transaction, every field still weak is
                // reset to its empty state: index 0, a null price and an empty note.
                if (!needOpenRuleSet && tboxName.Text != "")
                {
                    needNameListUpdate = false;
                    if (IsWeakCat)
                    {
                        cmbCategory.SelectedIndex = 0;
                        IsWeakCat = true;
                    }

                    if (IsWeakSubCat)
                    {
                        cmbSubcategory.SelectedIndex = 0;
                        IsWeakSubCat = true;
                    }

                    if (IsWeakAccount)
                    {
                        cboxAccounts.SelectedIndex = 0;
                        IsWeakAccount = true;
                    }

                    if (IsWeakPrice)
                    {
                        tboxPrice.Value = null;
                        IsWeakPrice = true;
                    }

                    if (IsWeakNote)
                    {
                        tboxNote.Text = "";
                        IsWeakNote = true;
                    }

                    needNameListUpdate = true;

                }

                // An emptied name box brings back the unfiltered name list for the current type.
                if (tboxName.Text == "")
                {
                    LoadNameListInitial();
                }
            }
        }

        /// <summary>
        /// The messages default to English and are replaced by translations from MainWindow.Lang
        /// when present. Every failure path shows a warning and sets MainWindow.SaveAndAnother to
        /// false.
        /// </summary>
        private void btnSaveTransaction_Click(object sender, RoutedEventArgs e)
        {

            string incorrectNumberInPriceField = "Incorrect number in 'Price/Amount' field";
            string fillingErrorStr = "Please fill the 'Name' and 'Price/Amount' fields.";
            string transLimit = "Maximum number of transactions in Trial version are 50. Please activate to remove all limitations. Click Registration in Main menu to registration.";
            string warning2 = "Warning";

            string translateText = "";
            string translateText2 = "";
            string translateText3 = "";
            string translateText4 = "";

            

            if (MainWindow.Lang.TryGetValue("2313", out translateText)) { incorrectNumberInPriceField = translateText; }
            if (MainWindow.Lang.TryGetValue("2314", out translateText2)) { fillingErrorStr = translateText2; }
            if (MainWindow.Lang.TryGetValue("1815", out translateText3)) { transLimit = translateText3; }
            if (MainWindow.Lang.TryGetValue("9800", out translateText4)) { warning2 = translateText4; }


            // Name and price must both contain non-whitespace text before any parsing; otherwise
            // the fill-in warning is shown.
            if (!string.IsNullOrWhiteSpace(tboxName.Text) && !string.IsNullOrWhiteSpace(tboxPrice.Text))
            {
                needActivate = false;


                decimal priceValue;

                // decimal.TryParse uses the current culture, so the accepted decimal separator
                // follows the system settings.
                if (decimal.TryParse(tboxPrice.Text, out priceValue))
                {
                    string transCatTag = "";
                    string transSubCatTag = "";
                    string accountTag = "";
                    string transCatTag2 = "";

                    byte transEIE = 0;
                    byte transEIE2 = 0;

                    bool alarmActivated = false;

                    if (cmbCategory.SelectedValue != null)
                    {
                        transCatTag = RemoveTransfer(cmbCategory.SelectedValue.ToString());
                    }
                    if (cmbSubcategory.SelectedValue != null)
                    {
                        transSubCatTag = cmbSubcategory.SelectedValue.ToString();
                    }

                    if (cboxAccounts.SelectedValue != null)
                    {
                        accountTag = cboxAccounts.SelectedValue.ToString();
                    }
                    if (cboxAccountsTo.SelectedValue != null)
                    {
                        transCatTag2 = cboxAccountsTo.SelectedValue.ToString();
                    }


                    // An expense is stored with IE 1 and an income with IE 0. The second
                    // transaction of a transfer gets the opposite value.
                    if (rdbExpense.IsChecked == true)
                    {
                        transEIE = 1;
                        transEIE2 = 0;
                    }
                    if (rdbIncome.IsChecked == true)
                    {
                        transEIE = 0;
                        transEIE2 = 1;
                    }
                    if (cBoxRemind.IsChecked == true)
                    {
                        alarmActivated = true;
                    }

                    needCalendarUpdate = true;

                    // The add is allowed while the transaction count is below
                    // MainWindow.transactionsInTrial or when MainWindow.activatedOK is set;
                    // otherwise needActivate triggers the limit warning below.
                    if (MainWindow.Transactions.Count < MainWindow.transactionsInTrial || MainWindow.activatedOK)
                    {
                        // Convert.ToDateTime turns an empty date picker (null) into
                        // DateTime.MinValue. The category is stored without its transfer suffix.
                        MainWindow.Transactions.Add(new Transact(transEIE, tboxName.Text, priceValue, Convert.ToDateTime(dpDate.SelectedDate), transCatTag, transSubCatTag, accountTag, tboxNote.Text, 0, alarmActivated, "", "", "", "", "", ""));

                        // A transfer adds a mirrored transaction with the same name, price, date
                        // and category, but the opposite IE and the destination account from
                        // cboxAccountsTo.
                        if (cboxTransfer.IsChecked == true)
                        {
                            MainWindow.Transactions.Add(new Transact(transEIE2, tboxName.Text, priceValue, Convert.ToDateTime(dpDate.SelectedDate), transCatTag, transSubCatTag, transCatTag2, tboxNote.Text, 0, Convert.ToBoolean(cBoxRemind.IsChecked), "", "", "", "", "", ""));
                        }

                        // These MainWindow flags report the new data; the window closes only on
                        // this successful path.
                        MainWindow.NeedDocumentSave = true;
                        MainWindow.IsTransChange = true;
                        MainWindow.needUpdate = true;

                        base.Close();
                    }
                    else
                    {
                        needActivate = true;
                    }
                }
                else
                {
                    MessageBox.Show(incorrectNumberInPriceField, warning2, MessageBoxButton.OK, MessageBoxImage.Warning);
                    MainWindow.SaveAndAnother = false;
                    return;
                }
            }
            else
            {
                MessageBox.Show(fillingErrorStr, warning2, MessageBoxButton.OK, MessageBoxImage.Warning);
                MainWindow.SaveAndAnother = false;
                return;
            }

            if (needActivate)
            {
                MessageBox.Show(transLimit, warning2, MessageBoxButton.OK, MessageBoxImage.Warning);

                MainWindow.SaveAndAnother = false;

            }
        }

        /// <summary>
        /// Stores the width only in the Normal window state. Remove comes before Add because
        /// Dictionary.Add throws when the key already exists.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
            }

            // needCalendarUpdate is still true here only when Close_Click has not already raised
            // the event. The short-key flag is set whenever a save happened.
            if (needCalendarUpdate)
            {
                MainWindow.needCalendarUpdateQTransByShortKey = true;

                if (CalendarUpdateFromQTransC != null)
                {
                    CalendarUpdateFromQTransC(this);
                    needCalendarUpdate = false;
                }
            }

            // The two undo events depend on the shared MainWindow.IsTransChange flag, not on
            // anything local to this window.
            if (MainWindow.IsTransChange)
            {
                if (UndoUpdateFromQTransC != null)
                {
                    UndoUpdateFromQTransC(this);
                }
                if (UndoUpdateFromQTransS != null)
                {
                    UndoUpdateFromQTransS(this);
                }
            }


        }

        /// <summary>
        /// Choosing the empty entry (index 0) marks the account weak. With transfer checked, the
        /// destination list is rebuilt to exclude the new source account and the previous
        /// destination is reselected by name.
        /// </summary>
        private void cboxAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsWeakAccount = false;
            if (cboxAccounts.SelectedIndex == 0)
            {
                IsWeakAccount = true;
            }
            else
            {
                IsWeakAccount = false;
            }

            if (cboxTransfer.IsChecked == true)
            {
                String temp = "";
                if(cboxAccountsTo.SelectedValue != null)
                {
                    temp = cboxAccountsTo.SelectedItem.ToString();
                }
                LoadAccounts2ToCombobox();
                // If the previous destination is now the source account, it is no longer in the
                // list and the box ends up with no selection.
                cboxAccountsTo.SelectedValue = temp;
            }

            
        }

        /// <summary>
        /// The price counts as user-set as soon as it has any non-null value; clearing it makes it
        /// weak again.
        /// </summary>
        private void tboxPrice_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IsWeakPrice = false;
            if (tboxPrice.Value == null)
            {
                IsWeakPrice = true;
            }
            else
            {
                IsWeakPrice = false;
            }
        }

        /// <summary>
        /// The note is weak only while it is the empty string.
        /// </summary>
        private void tboxNote_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsWeakNote = false;
            if(tboxNote.Text =="")
            {
                IsWeakNote = true;
            }
            else
            {
                IsWeakNote = false;
            }
        }

        /// <summary>
        /// Escape closes the window only while tboxPrice.IsOpen is false; while it is open, the key
        /// is left to the control.
        /// </summary>
        private void tboxPrice_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!tboxPrice.IsOpen && e.Key == System.Windows.Input.Key.Escape)
            {
                base.Close();
            }
        }

        /// <summary>
        /// Returns the name with " (Transfer)" appended when a category of the current type with
        /// that name has Number above 10000, and unchanged otherwise. For example, Savings numbered
        /// 10002 becomes "Savings (Transfer)".
        /// </summary>
        public string AddTransfer(string originalName)
        {
            string newName = "";

            newName = originalName;
            foreach (var c in MainWindow.TransCategories)
            {
                if (c.Name != originalName) continue;

                if (rdbExpense.IsChecked == true && c.CategoryType != 1) continue;
                if (rdbIncome.IsChecked == true && c.CategoryType != 0) continue;

                if (c.Number > 10000)
                {
                   newName = originalName + " (Transfer)";
                }
            }

            return newName;
        }

        /// <summary>
        /// Strips the last 11 characters, the length of " (Transfer)", only when the shortened name
        /// matches a transfer category (Number above 10000) of the current type. "Savings
        /// (Transfer)" (18 characters) gives Savings, and names of 11 characters or fewer come back
        /// unchanged. The removed text itself is not compared.
        /// </summary>
        public string RemoveTransfer(string originalName)
        {
            string newName = "";

            newName = originalName;

            foreach (var c in MainWindow.TransCategories)
            {
                if (originalName.Length <= 11) continue;
                if (c.Name != originalName.Substring(0, originalName.Length-11)) continue;

                if (rdbExpense.IsChecked == true && c.CategoryType != 1) continue;
                if (rdbIncome.IsChecked == true && c.CategoryType != 0) continue;

                if (c.Number > 10000)
                {
                    newName = originalName.Substring(0, originalName.Length - 11); ;
                }
            }

            return newName;
        }


        /// <summary>
        /// Cuts the last 11 characters from the selected text and returns true when any category
        /// with that name has Number above 10000, whatever its type. It stops at the first such
        /// category.
        /// </summary>
        public bool IsTransferCategorySelected()
        {
            bool flag=false;
            if (cmbCategory.SelectedItem != null)
            {
                foreach (var c in MainWindow.TransCategories)
                {
                    if (cmbCategory.SelectedItem.ToString().Length <= 11) continue;
                    if (c.Name != cmbCategory.SelectedItem.ToString().Substring(0, cmbCategory.SelectedItem.ToString().Length - 11)) continue;

                    if (c.Number <= 10000) continue;

                    flag = true;

                    break;
                    

                }
            }

            return flag;
        }

        /// <summary>
        /// Looks for a transfer category with the same stripped name but the opposite type: type 0
        /// when expense is checked, type 1 when income is. With neither radio checked, any type
        /// counts.
        /// </summary>
        public bool HaveOppositeTransferCategory()
        {
            bool flag = false;

            if (cmbCategory.SelectedItem != null)
            {
                foreach (var c in MainWindow.TransCategories)
                {
 
                    if (c.Name != RemoveTransfer(cmbCategory.SelectedItem.ToString())) continue;
                    if (rdbExpense.IsChecked == true && c.CategoryType != 0) continue;
                    if (rdbIncome.IsChecked == true && c.CategoryType != 1) continue;

                    if (c.Number > 10000)
                    {
                        flag = true;
                    }

                }
            }



            return flag;
        }

       

        /// <summary>
        /// Fills the destination list with an empty first entry and every account except the
        /// selected source. With no source selected, only the empty entry is added.
        /// </summary>
        private void LoadAccounts2ToCombobox()
        {
            cboxAccountsTo.Items.Clear();

            cboxAccountsTo.Items.Add("");

            foreach (var account in MainWindow.Accounts)
            {

                if (cboxAccounts.SelectedValue != null && cboxAccounts.SelectedValue.ToString() != account.Name)
                {
                    cboxAccountsTo.Items.Add(account.Name);
                }
            }
        }

        /// <summary>
        /// Visibility of these controls is set by the category handler; the check box only enables
        /// the destination box and fills it.
        /// </summary>
        private void cboxTransfer_Checked(object sender, RoutedEventArgs e)
        {
            cboxAccountsTo.IsEnabled = true;

            LoadAccounts2ToCombobox();
        }

        private void cboxTransfer_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxAccountsTo.IsEnabled = false;
        }

        /// <summary>
        /// Remembers the current category and subcategory texts, opens the category editor as a
        /// modal dialog with deleting and the tiEvent tab disabled and hidden, then reloads the
        /// categories and reselects them by text.
        /// </summary>
        private void btnEditCat_Click(object sender, RoutedEventArgs e)
        {
            string tempCat = "";
            string tempSubCat = "";

            if (cmbCategory.SelectedIndex != -1)
            {
                tempCat = cmbCategory.SelectedValue.ToString();
            }
            if (cmbSubcategory.SelectedIndex != -1)
            {
                tempSubCat = cmbSubcategory.SelectedValue.ToString();
            }

            EditCatC editc = new EditCatC();

            double size = 0;
            // A saved size is applied only for the keys that exist; otherwise the editor keeps its
            // own size.
            if (MainWindow.winSizes.TryGetValue(editc.WinName + "W", out size))
            {
                editc.Width = size;
            }
            if (MainWindow.winSizes.TryGetValue(editc.WinName + "H", out size))
            {
                editc.Height = size;
            }

            editc.EditCatControlIncome.btnDelCat.IsEnabled = false;
            editc.EditCatControlIncome.txtDelSubCat.IsEnabled = false;
            editc.EditCatControlExpense.btnDelCat.IsEnabled = false;
            editc.EditCatControlExpense.txtDelSubCat.IsEnabled = false;

            // The editor opens on tab 1 for expense and 0 otherwise.
            editc.ExpOrIncTab = rdbExpense.IsChecked == true ? 1 : 0;


            editc.tiEvent.IsEnabled = false;
            editc.EditCatControlIncome.btnDelCat.Visibility = Visibility.Hidden;
            editc.EditCatControlIncome.txtDelSubCat.Visibility = Visibility.Hidden;
            editc.EditCatControlExpense.btnDelCat.Visibility = Visibility.Hidden;
            editc.EditCatControlExpense.txtDelSubCat.Visibility = Visibility.Hidden;
            editc.tiEvent.Visibility = Visibility.Hidden;


            editc.Owner = this;
            editc.ShowDialog();

            LoadTransCategoriesToComboBox();

            // Reselection is by display text, suffix included. If the category was renamed or
            // removed, SelectedIndex stays -1 and the subcategory is not restored.
            if (tempCat != "")
            {
                cmbCategory.SelectedValue = tempCat;
                if (cmbCategory.SelectedIndex != -1)
                {
                    if (tempSubCat != "")
                    {
                        LoadTransSubCategoriesToComboBox(tempCat);
                        cmbSubcategory.SelectedValue = tempSubCat;
                    }
                }
            }

        }

        /// <summary>
        /// Opens the account editor as a modal dialog with account deletion disabled and hidden,
        /// then reloads the account list and reselects the previous account by name.
        /// </summary>
        private void btnEditAcc_Click(object sender, RoutedEventArgs e)
        {
            string tempAcc = "";
            
            if (cboxAccounts.SelectedIndex != -1)
            {
                tempAcc = cboxAccounts.SelectedValue.ToString();
            }


            AccountsWinC accw = new AccountsWinC();

            double size = 0;
            if (MainWindow.winSizes.TryGetValue(accw.WinName + "W", out size))
            {
                accw.Width = size;
            }
            if (MainWindow.winSizes.TryGetValue(accw.WinName + "H", out size))
            {
                accw.Height = size;
            }

            accw.btnDelAcc.IsEnabled = false;
            accw.btnDelAcc.Visibility = Visibility.Hidden;

            accw.Owner = this;
            accw.ShowDialog();

            LoadAccountsToCombobox();


            if (tempAcc != "")
            {
                cboxAccounts.SelectedValue = tempAcc;
               
            }
        }

        /// <summary>
        /// SystemKey is set for keys pressed with Alt. Alt+minus shrinks the window by a factor of
        /// 1.1, so 550 by 440 becomes 500 by 400.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.SystemKey == System.Windows.Input.Key.OemMinus)
            {
                    this.Width = this.ActualWidth / 1.1;
                    this.Height = this.ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// The flag is set before the shared save handler runs; that handler sets it back to false
        /// on any validation or limit failure.
        /// </summary>
        private void mmAnother_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.SaveAndAnother = true;
            btnSaveTransaction_Click(this, null);
            
        }

        /// <summary>
        /// Enter in the name box saves at once, with the same validation as the save button.
        /// </summary>
        private void tboxName_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                btnSaveTransaction_Click(this, null);

                return;
            }
        }

        private void tboxNote_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                btnSaveTransaction_Click(this, null);

                return;
            }
        }

        /// <summary>
        /// Enter saves only while tboxPrice is not open. The keys *, /, + and - open it, and its
        /// DisplayText starts from the current Value.
        /// </summary>
        private void tboxPrice_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!tboxPrice.IsOpen && e.Key == System.Windows.Input.Key.Enter)
            {
                btnSaveTransaction_Click(this, null);
            }

            if (!tboxPrice.IsOpen)
            {
                
                if (e.Key == System.Windows.Input.Key.Multiply || e.Key == System.Windows.Input.Key.Divide || e.Key == System.Windows.Input.Key.Add || e.Key == System.Windows.Input.Key.Subtract)
                {
                    tboxPrice.IsOpen = true;
                    tboxPrice.DisplayText = tboxPrice.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Second entry point to the category editor; it shares every step of btnEditCat_Click.
        /// </summary>
        private void btnEditCat2_Click(object sender, RoutedEventArgs e)
        {
            btnEditCat_Click(this, null);
        }
    }
}
