/*
 * WPF code-behind for a user control; its constructor only loads the paired XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace obbevan
{
    public partial class RemindIcon : UserControl
    {
        public RemindIcon()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
