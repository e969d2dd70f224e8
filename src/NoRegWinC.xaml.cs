using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// The reminder shown at an unregistered start. It changes no licence value itself: a key
    /// typed through "Enter key" goes to ActivationWindowC, which asks the main window to close.
    /// </summary>
    public partial class NoRegWinC : Window
    {
        public NoRegWinC()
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
            if (MainWindow.Lang.TryGetValue("2210", out temp)) tblockBuyBtn.Text = temp;
        }

        private void btnActivation_Click(object sender, RoutedEventArgs e)
        {
            ActivationWindowC activationWindow = new ActivationWindowC();
            activationWindow.Owner = this;
            activationWindow.ShowDialog();
            if (MainWindow.ChildCloseFromToolbar)
            {
                this.Close();
            }
        }

        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(MainWindow.programPurchaseLink);
            }
            catch
            {

            }
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
