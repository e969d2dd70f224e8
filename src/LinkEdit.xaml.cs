/*
 * Lets the user view, open, add, edit and delete links in one of four static link collections on
 * MainWindow, chosen by the public flags set before the window is shown. On load it localizes the
 * captions, fills the list view from the chosen collection, builds the link box's suggestion
 * source and selects the first row; that selection loads the entry into the edit boxes through the
 * selection handler. Every handler uses the list view's SelectedIndex directly as a position in
 * the collection, so the list is rebuilt after each change to the collection. Saving writes the
 * entry back, re-sorts the collection by link text and rebuilds the list and the suggestions.
 * Closing stores the window size in MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for LinkEdit.xaml
    /// </summary>
    public partial class LinkEdit : Window
    {
        /// <summary>
        /// IsEvent, fromPayee and fromAccount pick the collection. With IsEvent false, fromPayee
        /// alone gives Links_localP, fromAccount alone gives Links_localA, and neither gives
        /// Links_local. Any other combination, such as IsEvent true or both flags set, goes to
        /// Links_localE. Window_Loaded reads them, so they must be set before the window is shown.
        /// </summary>
        public bool IsEvent = false;
        public bool fromPayee = false;
        public bool fromAccount = false;
        /// <summary>
        /// Only the Add handler reads fromRec, where it selects the 10-entry cap on Links_local.
        /// Every other handler treats it like the default case.
        /// </summary>
        public bool fromRec = false;
        /// <summary>
        /// Prefix for the size keys written on close, giving "LinkEditW" and "LinkEditH".
        /// </summary>
        public string WinName = "LinkEdit";
        /// <summary>
        /// Link texts of the chosen collection, refilled by LoadToAutoComp. Window_Loaded reads its
        /// count to decide whether there is a row to select.
        /// </summary>
        private List<string> LinkList = new List<string>();
        public LinkEdit()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguageText();
            // LoadToAutoComp must run before the count check below, because it is what fills
            // LinkList.
            LoadLinkstoList();
            LoadToAutoComp();

            if (LinkList.Count != 0)
            {
                // LinkList holds one string per collection entry, so a nonzero count means row 0
                // exists. Selecting it raises SelectionChanged, which copies the first entry into
                // the text boxes and leaves Save disabled.
                lstbAtt.SelectedIndex = 0;
            }
        }

        #region //SetLanguageText
        private void SetLanguageText()
        {
            // Each caption is replaced only when its key exists in MainWindow.Lang. A missing key
            // leaves the text or tooltip set in the markup.
            string lang_string = "";

            if (MainWindow.Lang.TryGetValue("2524", out lang_string))
                WinTitle.Text = lang_string;
            if (MainWindow.Lang.TryGetValue("0201", out lang_string))
                btnAdd.ToolTip = lang_string;
            if (MainWindow.Lang.TryGetValue("2527", out lang_string))
                btnOpen.ToolTip = lang_string;
            if (MainWindow.Lang.TryGetValue("0105", out lang_string))
                btnSave.ToolTip = lang_string;
            if (MainWindow.Lang.TryGetValue("0109", out lang_string))
                btnDel.ToolTip = lang_string;
            if (MainWindow.Lang.TryGetValue("0106", out lang_string))
                tblockOKBtn.Text = lang_string;
            if (MainWindow.Lang.TryGetValue("2520", out lang_string))
                tblockLink.Text = lang_string;
            if (MainWindow.Lang.TryGetValue("9900", out lang_string))
                tblockName.Text = lang_string;
        }
        #endregion

        #region //LoadToAutoComp
        private void LoadToAutoComp()
        {
            // Clearing first keeps repeated calls from Save from piling up old texts.
            LinkList.Clear();

            if (IsEvent == false && fromPayee == false && fromAccount == false)
            {
                foreach (var atEle in MainWindow.Links_local)
                    LinkList.Add(atEle.Link);
            }
            else if (IsEvent == false && fromPayee == true && fromAccount == false)
            {
                foreach (var atEle in MainWindow.Links_localP)
                    LinkList.Add(atEle.Link);
            }
            else if (IsEvent == false && fromPayee == false && fromAccount == true)
            {
                foreach (var atEle in MainWindow.Links_localA)
                    LinkList.Add(atEle.Link);
            }
            else
            {
                foreach (var atEle in MainWindow.Links_localE)
                    LinkList.Add(atEle.Link);
            }

            // The SortedSet drops duplicate link texts and orders the rest with the default string
            // comparer. For example, "b", "a", "b" gives "a", "b". The set is a separate copy of
            // the texts, so it has to be rebuilt after every change, as Save does.
            var source = new System.Collections.Generic.SortedSet<string>(LinkList);
            this.tboxLink.ItemsSource = source;
        }
        #endregion

        #region //LoadLinkstoList
        private void LoadLinkstoList()
        {
            //To avoid the Grid Width increment when updating the List (Due to column width becomes NaN)
            foreach (GridViewColumn gvc in ((GridView)lstbAtt.View).Columns)
            {
                // The "#" column gets a right-aligned cell template from the window resources.
                // FindResource throws if that key can't be found.
                if ((gvc.Header as string) == "#")
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                else
                {
                    // Setting an auto (NaN) width to its current actual width and then back to NaN
                    // makes the column measure its content afresh on the next layout, rather than
                    // keeping a width grown from earlier rows.
                    if (double.IsNaN(gvc.Width))
                        gvc.Width = gvc.ActualWidth;
                    gvc.Width = double.NaN;
                }
            }

            int i = 0;

            // If a row was selected, clearing the items drops the selection and raises
            // SelectionChanged with index -1, which disables Save. Callers that want a row
            // selected must set it again afterwards.
            lstbAtt.Items.Clear();

            if (IsEvent == false && fromPayee == false && fromAccount == false)
            {
                //Copy from global
                foreach (var atEle in MainWindow.Links_local)
                {
                    // Number is the 1-based display position; for example, the third entry shows
                    // 3.
                    i += 1;
                    this.lstbAtt.Items.Add(new { Number = i, Link = atEle.Link, Description = atEle.Description });
                }
            }
            else if (IsEvent == false && fromPayee == true && fromAccount == false)
            {
                //Copy from global
                foreach (var atEle in MainWindow.Links_localP)
                {
                    i += 1;
                    this.lstbAtt.Items.Add(new { Number = i, Link = atEle.Link, Description = atEle.Description });
                }
            }
            else if (IsEvent == false && fromPayee == false && fromAccount == true)
            {
                //Copy from global
                foreach (var atEle in MainWindow.Links_localA)
                {
                    i += 1;
                    this.lstbAtt.Items.Add(new { Number = i, Link = atEle.Link, Description = atEle.Description });
                }
            }
            else
            {
                //Copy from global
                foreach (var atEle in MainWindow.Links_localE)
                {
                    i += 1;
                    this.lstbAtt.Items.Add(new { Number = i, Link = atEle.Link, Description = atEle.Description });
                }
            }
        }
        #endregion

        #region //Window_Closing
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The size is stored only in the Normal state, so a maximized or minimized size is
            // never saved.
            if (this.WindowState == WindowState.Normal)
            {
                // Removing any earlier entries before adding means each key holds just the latest
                // size.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }
        #endregion

        #region //Window_PreviewKeyDown
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey carries the key only while Alt is held, so Alt+minus shrinks the window
            // and a plain minus does nothing here. Each press divides both sides by 1.1; for
            // example, 550 x 330 becomes 500 x 300.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
        #endregion

        #region //btnClose_Click
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region //btnOpen_Click
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Hands the selected entry's link text to Process.Start, which opens it with whatever
            // the system associates with it. Any failure, such as a bad path or an empty string,
            // is swallowed without a message.
            if (this.lstbAtt.SelectedIndex != -1)
            {
                if (IsEvent == false && fromPayee == false && fromAccount == false)
                {
                    // The count check keeps an index beyond the end of the collection from being
                    // used.
                    if (MainWindow.Links_local.Count > this.lstbAtt.SelectedIndex)
                        //Link
                        try
                        {
                            System.Diagnostics.Process.Start(MainWindow.Links_local[this.lstbAtt.SelectedIndex].Link);
                        }
                        catch
                        {

                        }
                }
                else if (IsEvent == false && fromPayee == true && fromAccount == false)
                {
                    if (MainWindow.Links_localP.Count > this.lstbAtt.SelectedIndex)
                        //Link
                        try
                        {
                            System.Diagnostics.Process.Start(MainWindow.Links_localP[this.lstbAtt.SelectedIndex].Link);
                        }
                        catch
                        {

                        }
                }
                else if (IsEvent == false && fromPayee == false && fromAccount == true)
                {
                    if (MainWindow.Links_localA.Count > this.lstbAtt.SelectedIndex)
                        //Link
                        try
                        {
                            System.Diagnostics.Process.Start(MainWindow.Links_localA[this.lstbAtt.SelectedIndex].Link);
                        }
                        catch
                        {

                        }
                }
                else
                    if (MainWindow.Links_localE.Count > this.lstbAtt.SelectedIndex)
                    //Link
                    try
                    {
                        System.Diagnostics.Process.Start(MainWindow.Links_localE[this.lstbAtt.SelectedIndex].Link);
                    }
                    catch
                    {

                    }
            }
        }
        #endregion

        #region //btnAdd_Click
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Add never inserts anything itself. Below the cap it clears the selection and the
            // edit boxes, so the next Save appends a new entry. The caps are 10 for Links_local
            // (the default and fromRec cases), 25 for the payee and account collections, and 10
            // for Links_localE.
            if (IsEvent == false && fromPayee == false && fromAccount == false && fromRec == false)
            {
                if (MainWindow.Links_local.Count < 10)
                {
                    // Setting -1 raises SelectionChanged, which disables Save and leaves the boxes
                    // alone because no row is selected. The boxes are then cleared here.
                    this.lstbAtt.SelectedIndex = -1;
                    this.tboxLink.Text = "";
                    this.tboxDescription.Text = "";
                    this.tboxLink.Focus();
                }
                else
                {
                    string WarningMess = "Warning";
                    string lang_tmp;

                    if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                        WarningMess = lang_tmp;

                    //Max 10 links
                    Microsoft.Windows.Controls.MessageBox.Show("The maximum number of the attached links are 10.", WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else if (IsEvent == false && fromPayee == true && fromAccount == false && fromRec == false)
            {
                if (MainWindow.Links_localP.Count < 25)
                {
                    this.lstbAtt.SelectedIndex = -1;
                    this.tboxLink.Text = "";
                    this.tboxDescription.Text = "";
                    this.tboxLink.Focus();
                }
                else
                {
                    string WarningMess = "Warning";
                    string lang_tmp;

                    if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                        WarningMess = lang_tmp;

                    //Max 25 links
                    Microsoft.Windows.Controls.MessageBox.Show("The maximum number of the attached links are 25.", WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else if (IsEvent == false && fromPayee == false && fromAccount == true && fromRec == false)
            {
                if (MainWindow.Links_localA.Count < 25)
                {
                    this.lstbAtt.SelectedIndex = -1;
                    this.tboxLink.Text = "";
                    this.tboxDescription.Text = "";
                    this.tboxLink.Focus();
                }
                else
                {
                    string WarningMess = "Warning";
                    string lang_tmp;

                    if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                        WarningMess = lang_tmp;

                    //Max 25 links
                    Microsoft.Windows.Controls.MessageBox.Show("The maximum number of the attached links are 25.", WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else if (IsEvent == false && fromPayee == false && fromAccount == false && fromRec == true)
            {
                if (MainWindow.Links_local.Count < 10)
                {
                    this.lstbAtt.SelectedIndex = -1;
                    this.tboxLink.Text = "";
                    this.tboxDescription.Text = "";
                    this.tboxLink.Focus();
                }
                else
                {
                    string WarningMess = "Warning";
                    string lang_tmp;

                    if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                        WarningMess = lang_tmp;

                    //Max 10 links
                    Microsoft.Windows.Controls.MessageBox.Show("The maximum number of the attached links are 10.", WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                if (MainWindow.Links_localE.Count < 10)
                {
                    this.lstbAtt.SelectedIndex = -1;
                    this.tboxLink.Text = "";
                    this.tboxDescription.Text = "";
                    this.tboxLink.Focus();
                }
                else
                {
                    string WarningMess = "Warning";
                    string lang_tmp;

                    if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                        WarningMess = lang_tmp;

                    //Max 10 links
                    Microsoft.Windows.Controls.MessageBox.Show("The maximum number of the attached links are 10.", WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

            // This runs after every branch and overrides the disable from SelectionChanged. So
            // Save is enabled even when the cap message was shown; in that case the selection is
            // unchanged and a Save replaces the selected entry.
            btnSave.IsEnabled = true;
        }
        #endregion

        #region //btnSave_Click
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With a row selected, Save replaces that entry; with none, it appends one. The
            // empty-link check applies only to the append path.
            if (IsEvent == false && fromPayee == false && fromAccount == false)
            {
                if (this.lstbAtt.SelectedIndex != -1)
                {
                    if (MainWindow.Links_local.Count > this.lstbAtt.SelectedIndex)
                    {
                        // Removing and then inserting at the same index replaces the entry in
                        // place before sorting. The new Links always gets 0 as its first argument
                        // and an empty string as its last.
                        MainWindow.Links_local.RemoveAt(this.lstbAtt.SelectedIndex);
                        MainWindow.Links_local.Insert(this.lstbAtt.SelectedIndex, new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        // The index has to be captured before LoadLinkstoList, because clearing
                        // the items resets the selection to -1.
                        int lsSelectedIndex = this.lstbAtt.SelectedIndex;
                        SortingLinks();
                        LoadLinkstoList();
                        // Sorting can move the edited entry, so this reselects a position, not the
                        // entry. For example, editing index 0 of [a, c, d] to "z" gives [c, d, z],
                        // and index 0 now selects "c", whose text SelectionChanged loads into the
                        // boxes.
                        this.lstbAtt.SelectedIndex = lsSelectedIndex;
                    }
                }
                else
                {
                    // Only an exactly empty string is rejected; a link made of spaces is accepted.
                    if (this.tboxLink.Text != "")
                    {
                        MainWindow.Links_local.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        SortingLinks();
                        LoadLinkstoList();
                        // This selects the last row of the sorted list, which is the new entry
                        // only when it sorts last. For example, adding "a" to [b, c] gives [a, b,
                        // c] and selects "c".
                        this.lstbAtt.SelectedIndex = MainWindow.Links_local.Count() - 1;
                    }
                    else
                    {
                        // English fallbacks are used when the language table has no entry for
                        // these keys.
                        string RequiredMess = "Please fill the 'Link' field.";
                        string WarningMess = "Warning";
                        string lang_tmp;
                        if (MainWindow.Lang.TryGetValue("0529", out lang_tmp))   //Please fill the 'Link' field.
                            RequiredMess = lang_tmp;
                        if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                            WarningMess = lang_tmp;
                        Microsoft.Windows.Controls.MessageBox.Show(RequiredMess, WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            else if (IsEvent == false && fromPayee == true && fromAccount == false)
            {
                // Same replace-or-append logic as above, on the payee collection.
                if (this.lstbAtt.SelectedIndex != -1)
                {
                    if (MainWindow.Links_localP.Count > this.lstbAtt.SelectedIndex)
                    {
                        MainWindow.Links_localP.RemoveAt(this.lstbAtt.SelectedIndex);
                        MainWindow.Links_localP.Insert(this.lstbAtt.SelectedIndex, new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        int lsSelectedIndex = this.lstbAtt.SelectedIndex;
                        SortingLinks();
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = lsSelectedIndex;
                    }
                }
                else
                {
                    if (this.tboxLink.Text != "")
                    {
                        MainWindow.Links_localP.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        SortingLinks();
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = MainWindow.Links_localP.Count() - 1;
                    }
                    else
                    {
                        string RequiredMess = "Please fill the 'Link' field.";
                        string WarningMess = "Warning";
                        string lang_tmp;
                        if (MainWindow.Lang.TryGetValue("0529", out lang_tmp))   //Please fill the 'Link' field.
                            RequiredMess = lang_tmp;
                        if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                            WarningMess = lang_tmp;
                        Microsoft.Windows.Controls.MessageBox.Show(RequiredMess, WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            else if (IsEvent == false && fromPayee == false && fromAccount == true)
            {
                // Same replace-or-append logic, on the account collection.
                if (this.lstbAtt.SelectedIndex != -1)
                {
                    if (MainWindow.Links_localA.Count > this.lstbAtt.SelectedIndex)
                    {
                        MainWindow.Links_localA.RemoveAt(this.lstbAtt.SelectedIndex);
                        MainWindow.Links_localA.Insert(this.lstbAtt.SelectedIndex, new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        int lsSelectedIndex = this.lstbAtt.SelectedIndex;
                        SortingLinks();
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = lsSelectedIndex;
                    }
                }
                else
                {
                    if (this.tboxLink.Text != "")
                    {
                        MainWindow.Links_localA.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        SortingLinks();
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = MainWindow.Links_localA.Count() - 1;
                    }
                    else
                    {
                        string RequiredMess = "Please fill the 'Link' field.";
                        string WarningMess = "Warning";
                        string lang_tmp;
                        if (MainWindow.Lang.TryGetValue("0529", out lang_tmp))   //Please fill the 'Link' field.
                            RequiredMess = lang_tmp;
                        if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                            WarningMess = lang_tmp;
                        Microsoft.Windows.Controls.MessageBox.Show(RequiredMess, WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            else
            {
                // Same replace-or-append logic, on Links_localE, which also covers any flag
                // combination not matched above.
                if (this.lstbAtt.SelectedIndex != -1)
                {
                    if (MainWindow.Links_localE.Count > this.lstbAtt.SelectedIndex)
                    {
                        MainWindow.Links_localE.RemoveAt(this.lstbAtt.SelectedIndex);
                        MainWindow.Links_localE.Insert(this.lstbAtt.SelectedIndex, new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        int lsSelectedIndex = this.lstbAtt.SelectedIndex;
                        SortingLinks();
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = lsSelectedIndex;
                    }
                }
                else
                {
                    if (this.tboxLink.Text != "")
                    {
                        MainWindow.Links_localE.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                        LoadToAutoComp();
                        SortingLinks();
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = MainWindow.Links_localE.Count() - 1;
                    }
                    else
                    {
                        string RequiredMess = "Please fill the 'Link' field.";
                        string WarningMess = "Warning";
                        string lang_tmp;
                        if (MainWindow.Lang.TryGetValue("0529", out lang_tmp))   //Please fill the 'Link' field.
                            RequiredMess = lang_tmp;
                        if (MainWindow.Lang.TryGetValue("9800", out lang_tmp))  //Warning
                            WarningMess = lang_tmp;
                        Microsoft.Windows.Controls.MessageBox.Show(RequiredMess, WarningMess, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }
        #endregion

        #region //btnDel_Click
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Removes the selected entry, rebuilds the rows and then selects the last row.
            // Deleting the only entry gives Count - 1 = -1, so nothing is selected and the edit
            // boxes keep the removed entry's text.
            if (this.lstbAtt.SelectedIndex != -1)
            {
                if (IsEvent == false && fromPayee == false && fromAccount == false)
                {
                    if (MainWindow.Links_local.Count > this.lstbAtt.SelectedIndex)
                    {
                        MainWindow.Links_local.RemoveAt(this.lstbAtt.SelectedIndex);
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = MainWindow.Links_local.Count - 1;
                    }
                }
                else if (IsEvent == false && fromPayee == true && fromAccount == false)
                {
                    if (MainWindow.Links_localP.Count > this.lstbAtt.SelectedIndex)
                    {
                        MainWindow.Links_localP.RemoveAt(this.lstbAtt.SelectedIndex);
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = MainWindow.Links_localP.Count - 1;
                    }
                }
                else if (IsEvent == false && fromPayee == false && fromAccount == true)
                {
                    if (MainWindow.Links_localA.Count > this.lstbAtt.SelectedIndex)
                    {
                        MainWindow.Links_localA.RemoveAt(this.lstbAtt.SelectedIndex);
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = MainWindow.Links_localA.Count - 1;
                    }
                }
                else
                {
                    if (MainWindow.Links_localE.Count > this.lstbAtt.SelectedIndex)
                    {
                        MainWindow.Links_localE.RemoveAt(this.lstbAtt.SelectedIndex);
                        LoadLinkstoList();
                        this.lstbAtt.SelectedIndex = MainWindow.Links_localE.Count - 1;
                    }
                }
            }
        }
        #endregion

        #region //lstbAtt_KeyUp
        private void lstbAtt_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete acts only when the list has rows. The handlers are called with null arguments
            // because they never read them.
            if (e.Key == Key.Delete)
                if (lstbAtt.Items.Count > 0)
                    btnDel_Click(this, null);
            if (e.Key == Key.Insert)
                btnAdd_Click(this, null);
        }
        #endregion

        #region //lstbAtt_MouseDoubleClick
        private void lstbAtt_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses Open, so it gets the same selection and bounds checks.
            btnOpen_Click(this, null);
        }
        #endregion

        #region //cmOpenLink_Click
        private void cmOpenLink_Click(object sender, RoutedEventArgs e)
        {
            // The context-menu item also reuses Open.
            btnOpen_Click(this, null);
        }
        #endregion

        #region //Window_Keyup
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // The window-level Insert lets a new entry be started while focus is in the text
            // boxes, not only in the list.
            if (e.Key == Key.Insert)
                btnAdd_Click(this, null);
        }
        #endregion

        #region //lstbAtt_SelectionChanged
        /// <summary>
        /// Copies the selected entry into the edit boxes. When nothing is selected (index -1), the
        /// boxes keep whatever text they had.
        /// </summary>
        private void lstbAtt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lstbAtt.SelectedIndex != -1)
            {
                if (IsEvent == false && fromPayee == false && fromAccount == false)
                {
                    // The count check keeps an index that is beyond the collection from being
                    // read.
                    if (MainWindow.Links_local.Count > this.lstbAtt.SelectedIndex)
                    {
                        this.tboxLink.Text = MainWindow.Links_local[this.lstbAtt.SelectedIndex].Link;
                        this.tboxDescription.Text = MainWindow.Links_local[this.lstbAtt.SelectedIndex].Description;
                    }
                }
                else if (IsEvent == false && fromPayee == true && fromAccount == false)
                {
                    if (MainWindow.Links_localP.Count > this.lstbAtt.SelectedIndex)
                    {
                        this.tboxLink.Text = MainWindow.Links_localP[this.lstbAtt.SelectedIndex].Link;
                        this.tboxDescription.Text = MainWindow.Links_localP[this.lstbAtt.SelectedIndex].Description;
                    }
                }
                else if (IsEvent == false && fromPayee == false && fromAccount == true)
                {
                    if (MainWindow.Links_localA.Count > this.lstbAtt.SelectedIndex)
                    {
                        this.tboxLink.Text = MainWindow.Links_localA[this.lstbAtt.SelectedIndex].Link;
                        this.tboxDescription.Text = MainWindow.Links_localA[this.lstbAtt.SelectedIndex].Description;
                    }
                }
                else
                {
                    if (MainWindow.Links_localE.Count > this.lstbAtt.SelectedIndex)
                    {
                        this.tboxLink.Text = MainWindow.Links_localE[this.lstbAtt.SelectedIndex].Link;
                        this.tboxDescription.Text = MainWindow.Links_localE[this.lstbAtt.SelectedIndex].Description;
                    }
                }
            }


            // Save is disabled on every selection change. Setting Text from code doesn't raise
            // PreviewKeyDown, so Save stays disabled until the user types in a box or presses Add.
            btnSave.IsEnabled = false;
        }
        #endregion

        #region //tboxLink_PreviewKeyDown
        private void tboxLink_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key, including arrows, enables Save. The preview event runs before the box
            // handles the key, and Return saves straight away.
            btnSave.IsEnabled = true;
            if (e.Key == Key.Return)
                btnSave_Click(this, null);
        }
        #endregion

        #region //tboxDesc_PreviewKeyDown
        private void tboxDescription_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same as the link box: typing enables Save, and Return in the description also saves.
            btnSave.IsEnabled = true;
            if (e.Key == Key.Return)
                btnSave_Click(this, null);
        }
        #endregion

        #region //SortingLinks
        /// <summary>
        /// Reorders the chosen collection in place by link text, so the list and the suggestions,
        /// both rebuilt afterwards, show the entries sorted.
        /// </summary>
        private void SortingLinks()
        {
            // The copy is needed because OrderBy is lazy. Enumerating it directly over the global
            // collection after Clear would yield nothing; the copy keeps the items alive.
            var LocalLinks = new ObservableCollection<Links>();

            LocalLinks.Clear();

            if (IsEvent == false && fromPayee == false && fromAccount == false)
            {
                foreach (var atEle in MainWindow.Links_local)
                {
                    LocalLinks.Add(atEle);
                }

                // OrderBy is stable, so entries with equal link text keep their relative order. It
                // uses the default, culture-aware string comparer.
                var LinksSort = LocalLinks.OrderBy(x => x.Link);

                // Clearing and refilling keeps the same collection object, so every other
                // reference to it sees the new order.
                MainWindow.Links_local.Clear();
                foreach (var atEle in LinksSort)
                {
                    MainWindow.Links_local.Add(atEle);
                }
            }
            else if (IsEvent == false && fromPayee == true && fromAccount == false)
            {
                foreach (var atEle in MainWindow.Links_localP)
                {
                    LocalLinks.Add(atEle);
                }

                var LinksSort = LocalLinks.OrderBy(x => x.Link);

                MainWindow.Links_localP.Clear();
                foreach (var atEle in LinksSort)
                {
                    MainWindow.Links_localP.Add(atEle);
                }
            }
            else if (IsEvent == false && fromPayee == false && fromAccount == true)
            {
                foreach (var atEle in MainWindow.Links_localA)
                {
                    LocalLinks.Add(atEle);
                }

                var LinksSort = LocalLinks.OrderBy(x => x.Link);

                MainWindow.Links_localA.Clear();
                foreach (var atEle in LinksSort)
                {
                    MainWindow.Links_localA.Add(atEle);
                }
            }
            else
            {
                foreach (var atEle in MainWindow.Links_localE)
                {
                    LocalLinks.Add(atEle);
                }

                var LinksSort = LocalLinks.OrderBy(x => x.Link);

                MainWindow.Links_localE.Clear();
                foreach (var atEle in LinksSort)
                {
                    MainWindow.Links_localE.Add(atEle);
                }
            }
        }
        #endregion
    }
}
