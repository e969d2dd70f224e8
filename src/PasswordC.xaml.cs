using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Asks for the password of the document named in tboxDoc. The caller sets
    /// MainWindow.IsPasswordOK to true before it opens the window; a wrong password or closing
    /// without OK sets it to false.
    /// </summary>
    public partial class PasswordC : Window
    {
        public PasswordC()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsPasswordOK = false;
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
            pboxPassword.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (pboxPassword.Password != MainWindow.docPW)
            {
                MainWindow.IsPasswordOK = false;
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsPasswordOK = false;
            this.Close();
        }
    }
}
