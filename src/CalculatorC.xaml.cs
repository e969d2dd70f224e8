/*
 * Hosts a calculator in a window with its own title bar, which can be dragged to move the window
 * and has a close button. On load, the title is localized through MainWindow.Lang, and on close,
 * the calculator's memory is saved into MainWindow's static CalcMem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Windows.Controls;

using System.Windows.Resources;
using System.Windows.Markup;

using System.ComponentModel;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for CalculatorC.xaml
    /// </summary>
    public partial class CalculatorC : Window
    {
        public CalculatorC()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This runs on every close, including through the close button, so the calculator's
            // memory outlives this window instance.
            MainWindow.CalcMem = calccontrol.Memory;
            
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the primary mouse button is pressed, so it belongs on a
            // mouse-down event.
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string l = "";
			// If the key is missing, the title keeps its text from the XAML.
			if (MainWindow.Lang.TryGetValue("2100", out l))
				{
                this.tblockWinTitle.Text = l;
                }
            
        }
        
    }
}
