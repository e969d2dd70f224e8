/*
 * Puts the current password in both boxes when the window loads. On OK it accepts a new password
 * only if the two boxes match, and only a real change writes MainWindow.docPW and raises the save
 * and update flags. Cancel and the close button leave everything as it was.
 */
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Shows the document named in docName and sets its password, MainWindow.docPW, which the
    /// document is saved with. Both password boxes start with the current password; emptying both
    /// removes it.
    /// </summary>
    public partial class PropertiesDocC : Window
    {
        /// <summary>
        /// Set by the opener before the window loads, because Window_Loaded copies it into tboxDoc
        /// once and later changes are not shown.
        /// </summary>
        public string docName = "";

        public PropertiesDocC()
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

            tboxDoc.Text = docName;
            pboxPassword.Password = MainWindow.docPW;
            pboxPasswordAgain.Password = MainWindow.docPW;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // On a mismatch the dialog stays open with both boxes as typed, so the user can
            // correct them.
            if (pboxPassword.Password != pboxPasswordAgain.Password)
            {
                string msgTitle = "Warning";
                string lmsgTitle;
                if (MainWindow.Lang.TryGetValue("9800", out lmsgTitle)) msgTitle = lmsgTitle;
                MessageBox.Show("The two passwords differ.", msgTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            // Confirming an unchanged password closes without setting NeedDocumentSave or
            // needUpdate, so the document is not marked as changed.
            if (pboxPassword.Password != MainWindow.docPW)
            {
                MainWindow.docPW = pboxPassword.Password;
                MainWindow.NeedDocumentSave = true;
                MainWindow.needUpdate = true;
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
