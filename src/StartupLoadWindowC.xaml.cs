using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// The start window: each button sets one of MainWindow's start flags and closes; the main
    /// window acts on the flag. Closing it any other way (its X, Alt+F4) is Exit, because no
    /// document is loaded yet.
    /// </summary>
    public partial class StartupLoadWindowC : Window
    {
        public StartupLoadWindowC()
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
            if (MainWindow.Lang.TryGetValue("0600", out temp)) tblockNew.Text = temp;
            if (MainWindow.Lang.TryGetValue("0606", out temp)) tblockLoad.Text = temp;
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsStartWinNew = true;
            this.Close();
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsStartWinLoad = true;
            this.Close();
        }

        private void btnLoadLastUsed_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsStartWinLoadLast = true;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.IsStartWinClose = true;
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!MainWindow.IsStartWinNew && !MainWindow.IsStartWinLoad && !MainWindow.IsStartWinLoadLast)
            {
                MainWindow.IsStartWinClose = true;
            }
        }
    }
}
