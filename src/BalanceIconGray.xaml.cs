/*
 * WPF user control that shows content declared in its XAML markup.
 */
using System.Windows.Controls;

namespace obbevan
{
    public partial class BalanceIconGray : UserControl
    {
        public BalanceIconGray()
        {
            // Loads the XAML content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
