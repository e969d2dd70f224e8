/*
 * Code-behind for a user control whose content is defined entirely in XAML, and the constructor
 * only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for IncomeIconGray.xaml
    /// </summary>
    public partial class IncomeIconGray : UserControl
    {
        public IncomeIconGray()
        {
            InitializeComponent();
        }
    }
}
