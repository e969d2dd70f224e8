namespace obbevan
{
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class BalanceIcon : System.Windows.Controls.UserControl {
        
        public BalanceIcon() {
            InitializeComponent();
        }
    }
}
