/*
 * Dialog that lets the user view and change four statistics-view display flags held as static
 * members of MainWindow. When the window loads, labels are translated through MainWindow.Lang and
 * each checkbox is set from its flag. OK copies the checkbox states back and raises
 * MainWindow.NeedStatUpdatePref if any of them differs. Cancel and the close button leave the
 * flags untouched.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Resources;

namespace obbevan {
  /// <summary>
  /// Interaktionslogik für StatisticPreferencesC.xaml
  /// </summary>

  public partial class StatisticPreferencesC : Window {
    
    public StatisticPreferencesC() {

      this.InitializeComponent();

      
    }

    /// <summary>
    /// Same effect as Cancel: no flag is written back to MainWindow.
    /// </summary>
    private void WindowCloseButton_Click(object sender, RoutedEventArgs e) {
      Close();
    }

    private void OnDragMoveWindow(object sender, MouseButtonEventArgs e) {
      this.DragMove();
    }

    private void btnOk_Click(object sender, RoutedEventArgs e) {

      // IsChecked is a nullable bool, so an indeterminate checkbox (null) compares unequal to
      // either flag value and counts as a change.
      if ((MainWindow.ShowSubcategoriesinStatView != cboxShowSubcat.IsChecked) ||
        (MainWindow.ShowEmptycategoriesinStatView != cboxShowEmptyCat.IsChecked) ||
        (MainWindow.ShowTransferCatinStatView != cboxShowTransferCat.IsChecked) ||
        (MainWindow.ShowTransactionsinStatView != cboxShowTransactions.IsChecked)) {
        // The flag is only ever set to true here, so a refresh request still pending from earlier
        // survives an OK with no changes.
        MainWindow.NeedStatUpdatePref = true;
      }
      // Comparing with true turns an indeterminate (null) state into false before it is stored.
      MainWindow.ShowSubcategoriesinStatView = (cboxShowSubcat.IsChecked == true);
      MainWindow.ShowEmptycategoriesinStatView = (cboxShowEmptyCat.IsChecked == true);
      MainWindow.ShowTransferCatinStatView = (cboxShowTransferCat.IsChecked == true);
      MainWindow.ShowTransactionsinStatView = (cboxShowTransactions.IsChecked == true);
 
      Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e) { 
      Close();
    }

    private void docWin_Loaded(object sender, RoutedEventArgs e) {
      // Labels are translated first, then the checkbox states are copied from MainWindow, so
      // reopening the dialog shows the current settings.
      SetLanguageText();
      cboxShowSubcat.IsChecked = MainWindow.ShowSubcategoriesinStatView;
      cboxShowEmptyCat.IsChecked = MainWindow.ShowEmptycategoriesinStatView;
      cboxShowTransferCat.IsChecked = MainWindow.ShowTransferCatinStatView;
      cboxShowTransactions.IsChecked = MainWindow.ShowTransactionsinStatView;
    }

    /// <summary>
    /// If a key is missing, that control keeps its English XAML text.
    /// </summary>
    private void SetLanguageText() {
      string tempStr = "";
      if (MainWindow.Lang.TryGetValue("0412", out tempStr)) {
        cboxShowSubcat.Content = tempStr;
      }
      if (MainWindow.Lang.TryGetValue("0413", out tempStr)) {
        cboxShowEmptyCat.Content = tempStr;
      }
      if (MainWindow.Lang.TryGetValue("0414", out tempStr)) {
        cboxShowTransferCat.Content = tempStr;
      }

      if (MainWindow.Lang.TryGetValue("0480", out tempStr)) {
        tblockWinTitle.Text = tempStr;
      }

      if (MainWindow.Lang.TryGetValue("0412", out tempStr)) {
        cboxShowSubcat.Content = tempStr;
      }
      if (MainWindow.Lang.TryGetValue("0413", out tempStr)) {
        cboxShowEmptyCat.Content = tempStr;
      }
      if (MainWindow.Lang.TryGetValue("0414", out tempStr)) {
        cboxShowTransferCat.Content = tempStr;
      }
      // The transactions checkbox gets its label only in this second group of lookups.
      if (MainWindow.Lang.TryGetValue("0475", out tempStr)) {
        cboxShowTransactions.Content = tempStr;
      }

      if (MainWindow.Lang.TryGetValue("0102", out tempStr)) {
        tblockOKBtn.Text = tempStr;
      }
      if (MainWindow.Lang.TryGetValue("0104", out tempStr)) {
        tblockCancelBtn.Text = tempStr;
      }
    }

  }
}
