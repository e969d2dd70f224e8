using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Takes the registered name and the key the user types and stores their character codes in
    /// MainWindow.aname and MainWindow.act, which SaveAct writes and ActCheck checks at the next
    /// start. OK asks the main window to close (ChildCloseFromToolbar) so that start comes next.
    /// </summary>
    public partial class ActivationWindowC : Window
    {
        public ActivationWindowC()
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
            if (MainWindow.Lang.TryGetValue("0102", out temp)) tblockOKBtn.Text = temp;
            if (MainWindow.Lang.TryGetValue("0104", out temp)) tblockCancelBtn.Text = temp;
            tboxName.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is stored unless both a name and a key were typed.
            if (tboxName.Text.Trim() != "" && tboxKey.Text.Trim() != "")
            {
                MainWindow.aname.Clear();
                foreach (char c in tboxName.Text.Trim())
                {
                    MainWindow.aname.Add((int)c);
                }
                MainWindow.act.Clear();
                foreach (char c in tboxKey.Text.Trim())
                {
                    MainWindow.act.Add((int)c);
                }
                MainWindow.ChildCloseFromToolbar = true;
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
