/*
 * WPF user control whose constructor just loads the visual tree declared in XAML.
 */
namespace obbevan {
    
    
    /// <summary>
    /// RemindBellIcon
    /// </summary>
    public partial class RemindBellIcon : System.Windows.Controls.UserControl {
        
        public RemindBellIcon() {
            InitializeComponent();
        }
    }
}
