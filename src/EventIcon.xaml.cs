/*
 * Code-behind of a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace obbevan
{
    public partial class EventIcon : UserControl
    {
        public EventIcon() { InitializeComponent(); }
    }
}
