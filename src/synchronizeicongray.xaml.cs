/*
 * Code-behind for a WPF user control whose content comes from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace obbevan
{
    public partial class SynchronizeIconGray : UserControl
    {
        /// <summary>
        /// InitializeComponent loads that markup when the control is built.
        /// </summary>
        public SynchronizeIconGray() { InitializeComponent(); }
    }
}
