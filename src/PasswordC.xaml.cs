using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Asks for the password of the document named in tboxDoc. The caller sets
    /// MainWindow.IsPasswordOK to true before it opens the window; only OK with the right password
    /// leaves it true, so a wrong password or any other way of closing (Alt+F4 too) sets it false.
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
            MainWindow.IsPasswordOK = false;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsPasswordOK = pboxPassword.Password == MainWindow.docPW;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsPasswordOK = false;
            this.Close();
        }
    }
}
