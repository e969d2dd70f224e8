namespace obbevan
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for IncomeIcon.xaml
    /// </summary>
    public partial class IncomeIcon : UserControl
    {
        /// <summary>
        /// Has no logic of its own beyond loading its markup.
        /// </summary>
        public IncomeIcon()
        {
            this.InitializeComponent();
        }
    }
}
