/*
 * Code-behind for a user control whose visual content comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace obbevan {
  public partial class ExpenseIconGray : UserControl {
    public ExpenseIconGray() {
      this.InitializeComponent();
    }
  }
}
