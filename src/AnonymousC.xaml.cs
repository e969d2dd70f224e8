/*
 * Keeps the eleven anonymization flags on MainWindow in step with the check boxes of this dialog,
 * one box per flag of the same name. Window_Loaded copies each flag into its box, and OK copies
 * each box back. Cancel and the close button return without writing, so the flags keep the values
 * they had when the dialog opened. The flags are static, so their values carry over to the next
 * time the dialog opens during the same run.
 */
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Chooses what the anonymous copy (Save As) replaces: each box is one of MainWindow's
    /// cbox... flags read by SaveTransactionsA, true meaning the field is replaced. OK stores the
    /// boxes; Cancel keeps the flags as they were.
    /// </summary>
    public partial class AnonymousC : Window
    {
        public AnonymousC()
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
            // Texts missing from the language table keep the values set in the XAML.
            string temp = "";
            if (MainWindow.Lang.TryGetValue("0102", out temp)) tblockOKBtn.Text = temp;
            if (MainWindow.Lang.TryGetValue("0104", out temp)) tblockCancelBtn.Text = temp;

            // Each box gets its flag as a definite true or false, so the boxes open checked or
            // unchecked and never undecided.
            cboxAccountDescription.IsChecked = MainWindow.cboxAccountDescription;
            cboxAccountInitialBalance.IsChecked = MainWindow.cboxAccountInitialBalance;
            cboxAccountNotes.IsChecked = MainWindow.cboxAccountNotes;
            cboxCategoriesName.IsChecked = MainWindow.cboxCategoriesName;
            cboxLimitAmount.IsChecked = MainWindow.cboxLimitAmount;
            cboxTransDescription.IsChecked = MainWindow.cboxTransDescription;
            cboxTransAmount.IsChecked = MainWindow.cboxTransAmount;
            cboxTransNotes.IsChecked = MainWindow.cboxTransNotes;
            cboxEventSubject.IsChecked = MainWindow.cboxEventSubject;
            cboxEventWhere.IsChecked = MainWindow.cboxEventWhere;
            cboxEventNotes.IsChecked = MainWindow.cboxEventNotes;
        }

        /// <summary>
        /// Writes every flag, changed or not. A field is replaced in the anonymous copy only when
        /// its flag is true.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Comparing with true turns an undecided box (IsChecked null) into false, so that
            // field is kept in the copy.
            MainWindow.cboxAccountDescription = cboxAccountDescription.IsChecked == true;
            MainWindow.cboxAccountInitialBalance = cboxAccountInitialBalance.IsChecked == true;
            MainWindow.cboxAccountNotes = cboxAccountNotes.IsChecked == true;
            MainWindow.cboxCategoriesName = cboxCategoriesName.IsChecked == true;
            MainWindow.cboxLimitAmount = cboxLimitAmount.IsChecked == true;
            MainWindow.cboxTransDescription = cboxTransDescription.IsChecked == true;
            MainWindow.cboxTransAmount = cboxTransAmount.IsChecked == true;
            MainWindow.cboxTransNotes = cboxTransNotes.IsChecked == true;
            MainWindow.cboxEventSubject = cboxEventSubject.IsChecked == true;
            MainWindow.cboxEventWhere = cboxEventWhere.IsChecked == true;
            MainWindow.cboxEventNotes = cboxEventNotes.IsChecked == true;
            this.Close();
        }

        /// <summary>
        /// Returns without writing any flag.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
