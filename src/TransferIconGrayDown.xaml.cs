/*
 * WPF code-behind for a user control whose content is defined entirely in XAML, loaded when the
 * constructor runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace obbevan
{
    public partial class TransferIconGrayDown : UserControl
    {
        public TransferIconGrayDown()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
