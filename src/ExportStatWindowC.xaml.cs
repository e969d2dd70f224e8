using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace obbevan
{
  /// <summary>
  /// Interaction logic for ExportStatWindowC.xaml
  /// </summary>
  public partial class ExportStatWindowC : Window
  {
    public string WinName = "ExportStatWindowC";
    SaveFileDialog saveFileDlg = new SaveFileDialog();
    /// <summary>
    /// Gets the Selected Month value in a string
    /// </summary>
    public string SelectedMonth;
    // The delimiter of the current export; StringToDecimal keeps it out of the amounts.
    string delimiter = ",";

    public ExportStatWindowC()
    {
      InitializeComponent();
    }

    private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Loading data
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      string s = "";
      if (MainWindow.Lang.TryGetValue("2417", out s)) tblockWinTitle.Text = s;
      if (MainWindow.Lang.TryGetValue("1901", out s)) tblockFile.Text = s;
      if (MainWindow.Lang.TryGetValue("1902", out s)) tblockExportTo.Text = s;
      if (MainWindow.Lang.TryGetValue("1708", out s)) tblockEncoding.Text = s;
      if (MainWindow.Lang.TryGetValue("1903", out s)) tblockExportSetup.Text = s;
      if (MainWindow.Lang.TryGetValue("1710", out s)) tblockDelimiter.Text = s;
      if (MainWindow.Lang.TryGetValue("0267", out s)) tblockExportBtn.Text = s;
      if (MainWindow.Lang.TryGetValue("0104", out s)) tblockCancelBtn.Text = s;

      FillComboBoxEncoding();
    }

    private void FillComboBoxEncoding()
    {
      cboxEncoding.Items.Clear();
      cboxEncoding.Items.Add("Default");
      cboxEncoding.Items.Add("ASCII");
      cboxEncoding.Items.Add("UTF-7");
      cboxEncoding.Items.Add("UTF-8");
      cboxEncoding.Items.Add("Unicode");
      cboxEncoding.Items.Add("UTF-32");
      // Selecting by the item text works because the items are plain strings.
      cboxEncoding.SelectedValue = "UTF-8";
    }

    /// <summary>
    /// The function used to configure export filename and export extension
    /// </summary>
    private void btnBrowse_Click(object sender, RoutedEventArgs e)
    {
      saveFileDlg.DefaultExt = ".csv";
      saveFileDlg.Title = "Export";
      saveFileDlg.Filter = "CSV File (.csv)|*.csv|Text document (.txt)|*.txt";

      bool? result = saveFileDlg.ShowDialog();
      if (result == true && result != null)
      {
        tboxExport.Text = saveFileDlg.FileName;
      }

      // FilterIndex is 1-based; both offered filters enable the delimiter box, and a value of 3
      // can only occur if a third filter is added to the list.
      if (saveFileDlg.FilterIndex == 1 || saveFileDlg.FilterIndex == 2)
        tboxSeparator.IsEnabled = true;
      if (saveFileDlg.FilterIndex == 3)
        tboxSeparator.IsEnabled = false;
    }

    /// <summary>
    ///  The function used to apply number formatting on a decimal
    /// </summary>
    private string StringToDecimal(decimal sum)
    {
      // No group separator, so an amount stays one field; where the culture's decimal mark is part
      // of the delimiter, the invariant "." is written instead.
      System.Globalization.NumberFormatInfo format = delimiter.Contains(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) ? System.Globalization.NumberFormatInfo.InvariantInfo : System.Globalization.NumberFormatInfo.CurrentInfo;
      string st = sum.ToString("0", format);
      // Only Dec values 0 to 4 change the format; any other value keeps the whole-number format
      // set above. Example: 1234.5 with Dec 2 gives "1234.50".
      switch (MainWindow.Currencies[0].Dec)
      {
        case 0:
          {
            st = sum.ToString("0", format);
            break;
          }
        case 1:
          {
            st = sum.ToString("0.0", format);
            break;
          }
        case 2:
          {
            st = sum.ToString("0.00", format);
            break;
          }
        case 3:
          {
            st = sum.ToString("0.000", format);
            break;
          }
        case 4:
          {
            st = sum.ToString("0.0000", format);
            break;
          }
      }
      return st;
    }

    /// <summary>
    /// Button execute export function by the filter
    /// </summary>
    private void btnExport_Click(object sender, RoutedEventArgs e)
    {
      string texExportedTo = "Export was done to: ";
      string texPRfilename = "Please enter the file name.";
      string textWarning = "Warning";
      string textInformation = "Information";
      string st3 = "";
      string st4 = "";
      string st5 = "";
      string st6 = "";

      if (MainWindow.Lang.TryGetValue("1916", out st3)) // => "Export was done to:"
        texExportedTo = st3;
      if (MainWindow.Lang.TryGetValue("1912", out st4)) // => "Please enter the file name."
        texPRfilename = st4;
      if (MainWindow.Lang.TryGetValue("9800", out st5)) // => "Warning"
        textWarning = st5;
      if (MainWindow.Lang.TryGetValue("9801", out st6)) // => "Information"
        textInformation = st6;

      if (tboxExport.Text != "")
      {
        delimiter = ",";
        // An empty delimiter box falls back to a comma; any longer text is used as the delimiter
        // unchanged.
        if (tboxSeparator.Text != "")
          delimiter = tboxSeparator.Text;

        System.Text.Encoding encoding = System.Text.Encoding.Default;
        // The cases follow the order in which FillComboBoxEncoding adds the items, so both lists
        // have to change together.
        switch (cboxEncoding.SelectedIndex)
        {
          case 0: { encoding = System.Text.Encoding.Default; break; }
          case 1: { encoding = System.Text.Encoding.ASCII; break; }
          case 2: { encoding = System.Text.Encoding.UTF7; break; }
          case 3: { encoding = System.Text.Encoding.UTF8; break; }
          case 4: { encoding = System.Text.Encoding.Unicode; break; }
          case 5: { encoding = System.Text.Encoding.UTF32; break; }
          default: break;
        }
        System.Globalization.DateTimeFormatInfo info = System.Globalization.DateTimeFormatInfo.CurrentInfo;

        string texTotals = "Totals";
        string texMonthlyLimit = "Monthly limit";
        string st = "";
        string st2 = "";
        if (MainWindow.Lang.TryGetValue("0444", out st)) //Totals
          texTotals = st;
        if (MainWindow.Lang.TryGetValue("0448", out st2)) //Monthly limit
          texMonthlyLimit = st2;

        //Beginning
        StreamWriter outputFile = ExportWindowC.OpenExportFile(@tboxExport.Text, encoding, textWarning);
        if (outputFile == null) return;
        outputFile.WriteLine(SelectedMonth);
        // The first two cells are left empty because every data row starts with the type label and
        // the name.
        outputFile.Write(delimiter + delimiter + texMonthlyLimit + delimiter);
        //months headers
        for (int i = 0; i < Statistics2.Intervals.Count; i++)
        {
          // The last interval gets no month header, matching the expense loop that also stops one
          // short of the end of Sum.
          if (i != Statistics2.Intervals.Count - 1)
          {
            outputFile.Write(Statistics2.Intervals[i].Begin.ToString("MMMM yyyy", info) + delimiter);
          }
        }
        outputFile.WriteLine(texTotals + delimiter);

        //Contents
        try
        {
          // If writing fails partway, a message line is appended and the partial file is still
          // kept and reported as exported.
          for (int i = 0; i < Statistics2.Adatlista1.Count; i++)
          {
            //Category, subcategory, etc...
            string cat = "Category"; string subc = "Subcategory"; string st0 = ""; string st1 = "";
            if (MainWindow.Lang.TryGetValue("9903", out st0)) cat = st0;
            if (MainWindow.Lang.TryGetValue("9904", out st1)) subc = st1;
            if (Statistics2.Adatlista1[i].Type == 3) outputFile.Write(cat + delimiter);
            if (Statistics2.Adatlista1[i].Type == 4) outputFile.Write(subc + delimiter);
            // Rows of any other Type still get an empty first cell so that names, limits and
            // amounts stay aligned under the headers.
            if (Statistics2.Adatlista1[i].Type != 3 && Statistics2.Adatlista1[i].Type != 4) outputFile.Write(delimiter);

            //Names
            outputFile.Write(Statistics2.Adatlista1[i].Name + delimiter);

            //Limits
            if (Statistics2.Adatlista1[i].Limit != -1 && Statistics2.Adatlista1[i].Limit != -2) outputFile.Write(StringToDecimal(Statistics2.Adatlista1[i].Limit) + delimiter);
            else outputFile.Write(delimiter);

            //Expenses
            for (int j = 0; j < Statistics2.Adatlista2[i].Sum.Count - 1; j++)
            {
              outputFile.Write(StringToDecimal(Statistics2.Adatlista2[i].Sum[j]) + delimiter);
            }
            // The last entry of Sum is never written as a month column; the row total is Ssum less
            // that entry, the months' total as in the table (0 for the running balance), so the row
            // has as many amount cells as there are month headers plus one total.
            outputFile.WriteLine(StringToDecimal(Statistics2.Adatlista1[i].Type == 7 ? 0 : Statistics2.Adatlista2[i].Ssum - Statistics2.Adatlista2[i].Sum[Statistics2.Adatlista2[i].Sum.Count - 1]));
          }
        }
        catch
        {
          outputFile.WriteLine("Unsuccessful export.");
        }
        outputFile.Close();

        //MessageBox
        MessageBox.Show(texExportedTo + tboxExport.Text, textInformation, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        Close();
      }
      else
      {
        MessageBox.Show(texPRfilename, textWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
    }

    private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
    {
      // DragMove moves the borderless window, since WindowStyle None removes the normal title bar.
      DragMove();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // The width is only stored while the window is not maximized or minimized, so restoring the
      // window later gets a usable size.
      if (WindowState == WindowState.Normal)
      {
        // The old entry is removed first because Dictionary.Add throws on a duplicate key.
        if (MainWindow.winSizes.ContainsKey(WinName + "W"))
          MainWindow.winSizes.Remove(WinName + "W");
        MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
      }
    }

    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // SystemKey is only set when Alt is held, so this reacts to Alt plus minus.
      if (e.SystemKey == Key.OemMinus)
      {
        // Each press of the minus key shrinks the window by about 9%; for example a width of 460
        // becomes about 418.
        this.Width = this.ActualWidth / 1.1;
        this.Height = this.ActualHeight / 1.1;
      }
    }
  }
}
