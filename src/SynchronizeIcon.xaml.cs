/*
 * Code-behind for a sync icon that only loads its XAML.
 */
using System.Windows.Controls;

namespace obbevan
{
    public partial class SynchronizeIcon : UserControl
    {
        public SynchronizeIcon() { InitializeComponent(); }
    }
}
