/*
 * A dialog that adds a link and its description to one of four shared lists held on MainWindow,
 * picked by the IsEvent, fromPayee and fromAccount flags. On load it fills its captions from
 * MainWindow.Lang and gives the link box a sorted set of the chosen list's existing links for
 * completion. Saving adds a new Links entry to that same list and closes the window. Closing in
 * normal state stores the window's size in MainWindow.winSizes under keys built from WinName. The
 * flags must be set before the window loads, since both loading and saving read them.
 */
using System.Collections.Generic;
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan
{
    public partial class LinkNew : Window
    {
        /// <summary>
        /// These flags pick the target list. With none set, the general list is used. Only
        /// fromPayee picks the payee list and only fromAccount the account list. Any other mix,
        /// such as IsEvent set or both fromPayee and fromAccount set, falls through to the event
        /// list.
        /// </summary>
        public bool IsEvent = false;
        public bool fromPayee = false;
        public bool fromAccount = false;

        List<string> LinkList = new List<string>();
        /// <summary>
        /// Prefix for the size keys, giving "LinkNewW" and "LinkNewH".
        /// </summary>
        public string WinName = "LinkNew";

        public LinkNew()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguageText();
            LoadToAutoComp();
            tboxLink.Focus();
        }

        void SetLanguageText()
        {
            string Value = "";

            if (MainWindow.Lang.TryGetValue("2521", out Value)) { WinTitle.Text = Value; }
            if (MainWindow.Lang.TryGetValue("2520", out Value)) { tblockLink.Text = Value; }
            if (MainWindow.Lang.TryGetValue("9900", out Value)) { tblockName.Text = Value; }
            if (MainWindow.Lang.TryGetValue("0105", out Value)) { tblockSaveBtn.Text = Value; }
            if (MainWindow.Lang.TryGetValue("0104", out Value)) { tblockOKBtn.Text = Value; }
        }

        void LoadToAutoComp()
        {
            // Cleared so that a repeated call does not add the links twice.
            LinkList.Clear();

            if (IsEvent == false && fromPayee == false &&  fromAccount == false)
            {
                foreach (Links entries in MainWindow.Links_local)
                {
                    LinkList.Add(entries.Link);
                }
            }
            else if (IsEvent == false && fromPayee == true && fromAccount == false)
            {
                foreach (Links entries in MainWindow.Links_localP)
                {
                    LinkList.Add(entries.Link);
                }
            }
            else if (IsEvent == false && fromPayee == false && fromAccount == true)
            {
                foreach (Links entries in MainWindow.Links_localA)
                {
                    LinkList.Add(entries.Link);
                }
            }
            else
            {
                foreach (Links entries in MainWindow.Links_localE)
                {
                    LinkList.Add(entries.Link);
                }
            }

            // The SortedSet drops repeated links and orders the rest, so two entries with the same
            // link appear once in the suggestions.
            var orderedSet = new SortedSet<string>(LinkList);
            tboxLink.ItemsSource = orderedSet;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                // Removing first means the following Add never meets a key saved by an earlier
                // close. A maximized or minimized window leaves the previously stored size
                // untouched.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");

                MainWindow.winSizes.Add(WinName + "W", ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", ActualHeight);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt plus minus arrives as a system key. Each press divides both sides by 1.1, so a
            // width of 550 becomes 500.
            if (e.SystemKey == Key.OemMinus)
            {
                Width = ActualWidth / 1.1;
                Height = ActualHeight / 1.1;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

            // Only an empty link is refused. The description may be blank.
            if (this.tboxLink.Text != "")
            {
                // This uses the same flag tests as LoadToAutoComp, so the new entry goes into the
                // list the suggestions came from.
                if (IsEvent == false && fromPayee == false && fromAccount == false)
                {
                    MainWindow.Links_local.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                }
                else if (IsEvent == false && fromPayee == true && fromAccount == false)
                {
                    MainWindow.Links_localP.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                }
                else if (IsEvent == false && fromPayee == false && fromAccount == true)
                {
                    MainWindow.Links_localA.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                }
                else
                {
                    MainWindow.Links_localE.Add(new Links(0, this.tboxLink.Text, this.tboxDescription.Text, ""));
                }
                Close();
            }
            else
            {
                // These English texts are kept when the language table lacks the key.
                string message = "Please fill the 'Link' field.";
                string caption = "Warning";
                string Value = "";
                string Value1 = "";

                if (MainWindow.Lang.TryGetValue("0529", out Value)) { message = Value; }
                if (MainWindow.Lang.TryGetValue("9800", out Value1)) { caption = Value1; }

                Microsoft.Windows.Controls.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
