/*
 * Code-behind for a transfer icon that only loads its XAML.
 */
using System.Windows.Controls;

namespace obbevan
{
    public partial class TransferIconDown : UserControl
    {
        public TransferIconDown() { InitializeComponent(); }
    }
}
