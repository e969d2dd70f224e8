/*
 * Shows a window with a column chart of expense totals per top-level expense category for one
 * month, taken from MainWindow's shared categories and transactions. The month is
 * MainWindow.GeneratedCalendarMonth shifted by MonthCorrection, and it can be cut to month-to-date
 * and filtered by account. Every navigation, account or month-to-date change rebuilds the window
 * title and then calls createChart. createChart fills catSum in CreateData, and DataToChart turns
 * catSum into a sorted column series. The chart can also be saved as an image file, copied to the
 * clipboard or printed, and the window size is stored in MainWindow.winSizes on closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

using Microsoft.Win32;


namespace obbevan
{
  public partial class MonthlyExpenseC : Window
  {
    /// <summary>
    /// Prefix of the keys for this window's stored size; "W" and "H" are appended for width and
    /// height.
    /// </summary>
    public string WinName = "MonthlyExpenseC";
    
    /// <summary>
    /// Formats for the title dates and month names, taken from the current culture.
    /// </summary>
    System.Globalization.DateTimeFormatInfo cultInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;
    
    public DateTime Month;
    /// <summary>
    /// Offset in months from MainWindow.GeneratedCalendarMonth to the month shown; the previous,
    /// current and next buttons change it.
    /// </summary>
    int MonthCorrection = 0;
    public string documentFileName;
    public string WindowFunctionTitle = "";
    /// <summary>
    /// Filter key used by CreateData; the value "All account" means no account filter, and any
    /// other value must equal a transaction's Account.
    /// </summary>
    public string account = "All account";
    /// <summary>
    /// Display text of the selected account, used in the title and to restore the combo box
    /// selection.
    /// </summary>
    public string accountName = "All account";    

    /// <summary>
    /// Day offset from the month start to the month-to-date end, set by GenerateDays.
    /// </summary>
    int addDays = 0;
    int monthDays = 0;

    /// <summary>
    /// Per-category totals that CreateData writes and DataToChart reads; they are rebuilt on every
    /// createChart.
    /// </summary>
    List<CategorySum> catSum = new List<CategorySum>();
    ObservableCollection<AllDataToChart> AllDataToChart1 = new ObservableCollection<AllDataToChart>();
    
    /// <summary>
    /// Vertical gradient brushes, filled in SetLinearGradientBrushes; DataToChart paints the
    /// columns with RadRed.
    /// </summary>
    LinearGradientBrush RadBlue = new LinearGradientBrush();
    LinearGradientBrush RadRed = new LinearGradientBrush();
    LinearGradientBrush RadGreen = new LinearGradientBrush();
    

    
    
    public MonthlyExpenseC()
    {
      InitializeComponent();      
      // Fills the brushes before Window_Loaded builds the first chart.
      SetLinearGradientBrushes();
    }
    
    
    
    /// <summary>
    /// Sets monthDays to the length of the shown month and addDays to the smaller of that length
    /// and today's day, minus one. Example: the shown month is February with 28 days and today is
    /// the 31st, so addDays is 27; if today is the 10th, addDays is 9.
    /// </summary>
    public void GenerateDays()
    {
      // The first of the month, plus one month, minus one day gives the month's last day, whose
      // Day is the month length.
      monthDays = new DateTime(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Year, MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Month, 1).AddMonths(1).AddDays(-1).Day;
      if (monthDays < DateTime.Today.Day)
      {
        addDays = monthDays - 1;
      }
      else
      {
        addDays = DateTime.Today.Day - 1;
      }
    }

    
    
    /// <summary>
    /// Each brush runs from a lighter colour at the top (offset 0) to a darker one at the bottom
    /// (offset 1), because StartPoint and EndPoint lie on the vertical centre line.
    /// </summary>
    public void SetLinearGradientBrushes()
    {
      RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 79, 114, 255), 0.0));
      RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 9, 73), 1));

      RadBlue.EndPoint = new Point(0.5, 1);
      RadBlue.StartPoint = new Point(0.5, 0);
      
      
      RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 247, 56, 56), 0.0));
      RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 88, 0, 0), 1));

      RadRed.EndPoint = new Point(0.5, 1);
      RadRed.StartPoint = new Point(0.5, 0);
      
      
      RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 210, 38), 0.0));
      RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 73, 8), 1));

      RadGreen.EndPoint = new Point(0.5, 1);
      RadGreen.StartPoint = new Point(0.5, 0);
    }



    #region Window bar button

    private void WindowCloseButton_Click(object sender, RoutedEventArgs e) { Close(); }
    private void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e) { DragMove(); }

    #endregion



    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
    
    
    
    
    /// <summary>
    /// Outside the pro version, the chart menu items and the month-to-date option are hidden.
    /// </summary>
    private void VersionSetup()
    {
      if (!MainWindow.isProVersion)
      {
        CM.Visibility = Visibility.Collapsed;
        CM2.Visibility = Visibility.Collapsed;
        cboxMTB.Visibility = Visibility.Collapsed;
        // Unchecking makes CreateData always use the full month while the option is hidden.
        cboxMTB.IsChecked = false;
      }
    }
    
    
    
    /// <summary>
    /// Fills the account combo box with the localized all-accounts entry at index 0, followed by
    /// each account name. cboxAccounts_SelectionChanged relies on this index.
    /// </summary>
    private void LoadAccounts()
    {
      string allAccounts = "All account";
      
      string a = "";
      if (MainWindow.Lang.TryGetValue("2412", out a)) { allAccounts = a; }
      
      cboxAcc.Items.Clear();
      cboxAcc.Items.Add(allAccounts);
      foreach (Account acc in MainWindow.Accounts)
      {
        cboxAcc.Items.Add(acc.Name);
      }

      // Restores the earlier choice by matching accountName against the item texts; an exception
      // here is ignored.
      try { cboxAcc.SelectedItem = accountName; } catch {}
    }
    
    
    
    /// <summary>
    /// Language text and the combo box are set first, and GenerateDays runs before createChart so
    /// that a month-to-date end uses the current addDays.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      VersionSetup();
      LoadAccounts();
      SetLanguageText();
            
      GenerateDays();

      createChart();

      tblockMTD.Text = "What is MTD?";
      string value;
      if (MainWindow.Lang.TryGetValue("2432", out value)) { tblockMTD.Text = value; }
    }
    
    
    
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // The size is stored only in the normal state, so a maximized or minimized size is never
      // stored.
      if (this.WindowState == WindowState.Normal)
      {
        // The old entries are removed first so the Add calls never meet a key that is already
        // present.
        MainWindow.winSizes.Remove(WinName + "W");
        MainWindow.winSizes.Remove(WinName + "H");

        MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
        MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
      }
    }
    
    
    
    private void createChart()
    {
      CreateData();
      DataToChart();
    }
    
    
    
    /// <summary>
    /// Sums the expense transactions in the date range for each top-level expense category, plus a
    /// separate entry for uncategorized expenses.
    /// </summary>
    private void CreateData()
    {
      // Kalendar Endate = Kalendar start + 1 month - 1 day
      DateTime startDate = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection);
      DateTime endDate;
      // The month's last day. Example: a start of 1 March gives 31 March.
      endDate = (MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddMonths(1).AddDays(-1));
      
      if (cboxMTB.IsChecked == true)
      {
        // Month-to-date cuts the end back to the start plus addDays. Example: 31 March becomes 1
        // April, then 1 March, then 10 March when addDays is 9.
        endDate = (endDate.AddDays(1).AddMonths(-1).AddDays(addDays));
      }
      
      
      catSum.Clear();
      foreach (TransCat cat in MainWindow.TransCategories)
      {
        // && binds tighter than ||, so transfer categories are skipped only for all accounts; with
        // one account selected, every category is kept.
        if (!IsTransferCategory(cat.Name, cat.CategoryType) && account == "All account" || account != "All account")
        {
          // Only top-level expense categories get a column. A transaction counts only when its
          // Category equals the parent's own name, so subcategory transactions are not rolled up
          // here.
          if (cat.Parent == 0 && cat.CategoryType == 1/* expense*/)
          {
            decimal sum = 0;
            foreach (Transact t in MainWindow.Transactions)
            {
              if ((t.Date >= startDate && t.Date <= endDate) && t.IE == cat.CategoryType)
              {
                if (t.Account == account || account == "All account")
                {
                  if (t.Category == cat.Name)
                  {
                    sum = sum + t.Price;                    
                  }
                }
              }
            }
            // Categories with a zero sum are still added, so they appear as empty columns; a
            // transfer category gets the " (Transfer)" suffix.
            catSum.Add(new CategorySum(AddTransferToList(cat.Name, cat.CategoryType), sum));
          }
        }
      }
      
      // No category
      
      decimal a = 0;
      foreach (Transact t in MainWindow.Transactions)
      {
        if (!IsTransferCategory(t.Category, t.IE) && account == "All account" || account != "All account")
        {
          // Expense transactions with an empty category name are summed into one extra entry.
          if (t.Category == "" && t.IE == 1 && (t.Date >= startDate && t.Date <= endDate))
          {
            if (t.Account == account || account == "All account")
            {
              a = a + t.Price;
            }
          }
        }
      }
      // The uncategorized entry is added only when its total is not zero.
      if (a != 0)
      {
        catSum.Add(new CategorySum("No category", a));
      }
    }
    
    
    
    /// <summary>
    /// Builds the column series from catSum, sorted largest first. It also sets the localized
    /// title, the currency label and format, the red column brush, and the axis limits and label
    /// style.
    /// </summary>
    private void DataToChart()
    {     
      string expenseCategory = "Expense categories";
      string empty = "empty";
      
      string a = "";
      string b = "";
      if (MainWindow.Lang.TryGetValue("0464", out a)) {expenseCategory = a;}
      if (MainWindow.Lang.TryGetValue("0466", out b)) {empty = b;}

      // Despite its name, this flag becomes true once any category sum is non-zero, meaning there
      // is data to show.
      bool empty1 = false;
      decimal max = 0;

      
      // The fixed maximum of 25 set for an empty chart is cleared here, so it does not carry over
      // to a month that has data.
      LAxisChartColumns.Maximum = null;     // clear limit maximum of charts, if < 25 (method below)
      
      LAxisChartColumns.Title = MainWindow.Currencies[0].Code;
      
      LinearGradientBrush temp_brush = new LinearGradientBrush();
      
      Chart0.Title = expenseCategory;
      temp_brush = RadRed;
      

      // Sort list
      List<KeyValuePair<string, decimal>> list = new List<KeyValuePair<string, decimal>>();       
      list.Clear();
      for (int i = 0; i < catSum.Count; i++)
      {
        list.Add(new KeyValuePair<string, decimal>(catSum[i].Category, catSum[i].Sum));

        if (!empty1 && catSum[i].Sum != 0)
        {
          empty1 = true;
        }
        
        if (catSum[i].Sum > max)
        {
          max = catSum[i].Sum;
        }
      }

      Chart0.Series.Clear();
      
      // The list is sorted ascending, then copied backwards into list2, so the columns run from
      // the largest to the smallest total.
      list.Sort((firstPair, nextPair) => { return firstPair.Value.CompareTo(nextPair.Value); });

      
      List<KeyValuePair<string, decimal>> list2 = new List<KeyValuePair<string, decimal>>();
      for (int i = list.Count; i > 0; i--)
      {
        list2.Add(list[i - 1]);
      }
      
      #region SetPointStyle
      Style pointStyle = new Style(typeof(ColumnDataPoint));
      Setter setter = new Setter();

      // The value label keeps the first currency's decimal count, from 0 to 4; any other count
      // adds no format setter.
      switch (MainWindow.Currencies[0].Dec)
      {
       case 0:
          pointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0} " + MainWindow.Currencies[0].Code));
          break;
        case 1:
          pointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0} " + MainWindow.Currencies[0].Code));
          break;
        case 2:
          pointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.00} " + MainWindow.Currencies[0].Code));
          break;
        case 3:
          pointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.000} " + MainWindow.Currencies[0].Code));
          break;
        case 4:
          pointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0000} " + MainWindow.Currencies[0].Code));
          break;
      }


      setter.Property = ColumnDataPoint.BackgroundProperty;
      
      setter.Value = temp_brush;
      pointStyle.Setters.Add(setter);
      #endregion
      
      // With no non-zero sum, the axis is fixed at 25 and the title gets the localized "empty"
      // suffix.
      if (!empty1)
      {
        LAxisChartColumns.Maximum = 25;
        if (!empty1)
        {
          Chart0.Title += " (" + empty + ")";
        }
      }
      #region Create charts
      ColumnSeries columnSeries = new ColumnSeries();
      columnSeries.DependentValuePath = "Value";
      columnSeries.IndependentValuePath = "Key";
      columnSeries.ItemsSource = list2;
      
      Chart0.Series.Add(columnSeries);
      #endregion


      // Totals above zero and below 25 use the low-value axis label style; zero or 25 and above
      // use the high-value style.
      if (max < 25 && max != 0)
      {
        LAxisChartColumns.AxisLabelStyle = (Style)FindResource("LowValueAxesStyle");
      }
      else
      {
        LAxisChartColumns.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");
      }
      
      ( (ColumnSeries)Chart0.Series[0] ).DataPointStyle = pointStyle;
    }
    
    
    
    private void SetLanguageText()
    {
      string value;
      
      if (MainWindow.Lang.TryGetValue("0451", out value)) { CM.Header = value; }                       // Save chart as image file...
      if (MainWindow.Lang.TryGetValue("0477", out value)) { CM2.Header = value; }                       // Copy chart as image file...

      if (MainWindow.Lang.TryGetValue("0454", out value)) { btnPrev.ToolTip = value; }                 // Previous month
      // The button text is built from the shown month in the culture's long month format; the
      // looked-up value only decides whether it is set.
      if (MainWindow.Lang.TryGetValue("0455", out value)) { tblockBtnCurr.Text = "Show " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo); }      // Text on Display current month button
      if (MainWindow.Lang.TryGetValue("0456", out value)) { btnNext.ToolTip = value; }                 // Next month
      
      if (MainWindow.Lang.TryGetValue("0102", out value)) { tblockOKBtn.Text = value; }
      if (MainWindow.Lang.TryGetValue("2423", out value)) { cboxMTB.Content = value; }

      if (MainWindow.Lang.TryGetValue("9905", out value)) { tblockAcc.Text = value + ":"; }
    }
    
    
    
    /// <summary>
    /// Saves Chart0 as an image in the format picked in the dialog's filter.
    /// </summary>
    private void ContextMenuSave(object sender, RoutedEventArgs e)
    {
      string chartAsImageFile = "Save Chart as image file...";

      string value;
      if (MainWindow.Lang.TryGetValue("0451", out value)) { chartAsImageFile = value; }

      SaveFileDialog saveFileDialog1 = new SaveFileDialog();
      
      saveFileDialog1.Title = chartAsImageFile;
      saveFileDialog1.DefaultExt = "PNG";
      saveFileDialog1.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
      
      if (saveFileDialog1.ShowDialog() == true)
      {
        // The bitmap is 96 dpi, so its pixel size equals the chart's size in device-independent
        // units.
        RenderTargetBitmap rtb = new RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96d, 96d, PixelFormats.Default);
        rtb.Render(MonthlyRunBalChartC.AtOrigin(Chart0));
        // FileMode.Create overwrites an existing file of the same name.
        using (System.IO.FileStream strem = new System.IO.FileStream(saveFileDialog1.FileName, System.IO.FileMode.Create))
        {
          BitmapEncoder encoder;
          
          // FilterIndex is 1-based and follows the order of the Filter string; index 1 and any
          // other value fall through to PNG.
          if (saveFileDialog1.FilterIndex == 2)
          {
            encoder = new BmpBitmapEncoder();
          }
          else if (saveFileDialog1.FilterIndex == 3)
          {
            encoder = new JpegBitmapEncoder();
          }
          else if (saveFileDialog1.FilterIndex == 4)
          {
            encoder = new GifBitmapEncoder();
          }
          else if (saveFileDialog1.FilterIndex == 5)
          {
            encoder = new TiffBitmapEncoder();
          }
          else
          {
            encoder = new PngBitmapEncoder();
          }
          
          encoder.Frames.Add(BitmapFrame.Create(rtb));
          encoder.Save(strem);
        }
      }
    }
    
    
    
    /// <summary>
    /// Copies Chart0 to the clipboard as a bitmap. The chart is painted through a VisualBrush into
    /// a rectangle at the origin, so its position inside the window does not shift the image.
    /// </summary>
    private void ContextMenuSave2(object sender, RoutedEventArgs e)
    {
      double actualWidth = Chart0.ActualWidth;
      double actualHeight = Chart0.ActualHeight;
      
      RenderTargetBitmap renderTargetBitmap =
      new RenderTargetBitmap((int)Math.Round(actualWidth), (int)Math.Round(actualHeight), 96d, 96d, PixelFormats.Default);
      
      DrawingVisual drawingVisual = new DrawingVisual();
      using (DrawingContext drawingContext = drawingVisual.RenderOpen())
      {
        VisualBrush visualBrush = new VisualBrush(Chart0);
        drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(), new Size( actualWidth, actualHeight)));
      }
      
      renderTargetBitmap.Render(drawingVisual);
      Clipboard.SetImage(renderTargetBitmap);
    }
    
    
    
    /// <summary>
    /// Returns the text before the last backslash, or an empty string when there is none. Example:
    /// "C:\a\b.png" gives "C:\a".
    /// </summary>
    private string RemoveFileName(string FileName)
    {
      string path = "";
      int pos = FileName.LastIndexOf('\\');
      if (pos != -1)
      {
        path = FileName.Remove(pos, FileName.Length - pos);
      }
      return path;
    }
    
    
    
    private void btnPrev_Click(object sender, RoutedEventArgs e)
    {
      string account = "Account";
      string value;
      if (MainWindow.Lang.TryGetValue("9905", out value)) { account = value; }

      // addDays is recomputed for the new month before the title and chart use it.
      MonthCorrection--;
      GenerateDays();
      
      if (cboxMTB.IsChecked == true) 
      {
        // The month-to-date title shows the range from the month start to the start plus addDays;
        // otherwise it shows the month name and year.
        WinTitle.Text = WindowFunctionTitle + ": " +
        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) +
        " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) +
        "   " + account + ": " + accountName;
      }
      else
      {
        WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account + ": " + accountName;
      }
      
      createChart();
    }
    
    
    
    private void btnCurr_Click(object sender, RoutedEventArgs e)
    {
      string account = "Account";
      string value;
      if (MainWindow.Lang.TryGetValue("9905", out value)) { account = value; }
      
      // Returns to MainWindow.GeneratedCalendarMonth itself.
      MonthCorrection = 0;
      GenerateDays();
      
      if (cboxMTB.IsChecked == true) 
      {
        WinTitle.Text = WindowFunctionTitle + ": " +
        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) +
        " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) +
        "   " + account + ": " + accountName;
      }
      else
      {
        WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account + ": " + accountName;
      }      
      createChart();
    }
    
    
    
    private void btnNext_Click(object sender, RoutedEventArgs e)
    {
      string account = "Account";
      string value;
      if (MainWindow.Lang.TryGetValue("9905", out value)) { account = value; }
      
      MonthCorrection++;
      GenerateDays();
      
      if (cboxMTB.IsChecked == true) 
      {
        WinTitle.Text = WindowFunctionTitle + ": " +
        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) +
        " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) +
        "   " + account + ": " + accountName;
      }
      else
      {
        WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account + ": " + accountName;
      }      
      
      createChart();
    }
    
    /// <summary>
    /// Checked and Unchecked run the same code and branch on IsChecked. They reuse the addDays from
    /// the last GenerateDays call.
    /// </summary>
    private void cboxMTB_Checked(object sender, RoutedEventArgs e)
    {
      string account = "Account";
      string value;
      if (MainWindow.Lang.TryGetValue("9905", out value)) { account = value; }

      if (cboxMTB.IsChecked == true) 
      {
        WinTitle.Text = WindowFunctionTitle + ": " +
        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) +
        " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) +
        "   " + account + ": " + accountName;
      }
      else
      {
        WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account + ": " + accountName;
      }      
      
      createChart();
    }

    
    private void cboxMTB_Unchecked(object sender, RoutedEventArgs e)
    {
      string account = "Account";
      string value;
      if (MainWindow.Lang.TryGetValue("9905", out value)) { account = value; }

      if (cboxMTB.IsChecked == true) 
      {
        WinTitle.Text = WindowFunctionTitle + ": " +
        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) +
        " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) +
        "   " + account + ": " + accountName;
      }
      else
      {
        WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account + ": " + accountName;
      }      
      
      createChart();
    }
    
    
    
    private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // Marking the event handled stops the context menu from opening outside the pro version.
      if (!MainWindow.isProVersion)
      {
        e.Handled = true;
      }
    }
    
    
    
    private void btnPrint_Click(object sender, RoutedEventArgs e)
    {
      PrintDialog pd = new System.Windows.Controls.PrintDialog();
      if (pd.ShowDialog() == true)
      {
        pd.PrintVisual(Chart0, "");
      }
    }
    
    
    
    /// <summary>
    /// Returns originalName with " (Transfer)" appended when a category of the same name and type
    /// has a Number above 10000; otherwise it returns the name unchanged.
    /// </summary>
    public string AddTransferToList(string originalName, byte categoryType)
    {
      string returnName = "";
      returnName = originalName;
      
      foreach (TransCat tCat in MainWindow.TransCategories)
      {
        if (tCat.Name == originalName && tCat.CategoryType == categoryType && tCat.Number > 10000) returnName = originalName + " (Transfer)";
      }
      return returnName;
    }
    
    
    
    /// <summary>
    /// True when a category of the given name and type has a Number above 10000; the search stops
    /// at the first match.
    /// </summary>
    public bool IsTransferCategory(string category, byte catType)
    {
      bool transferCat = false;
      foreach (TransCat transCat in MainWindow.TransCategories)
      {
        if ( transCat.Name == category && transCat.Number > 10000 && transCat.CategoryType == catType)
        {
          transferCat = true;
          break;
        }
      }
      return transferCat;
    }
    

    
    private void hlLinkIconSet1_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      try
      {
        // Opens the month-to-date explanation in the system's default handler; any failure is
        // ignored.
        System.Diagnostics.Process.Start("http://en.wikipedia.org/wiki/Month-to-date");
      }
      catch { }
    }



    private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      // SystemKey holds the key when Alt is held, so Alt+minus shrinks the window by a factor of
      // 1.1. Example: 880 by 660 becomes 800 by 600.
      if (e.SystemKey == System.Windows.Input.Key.OemMinus)
      {
        Width = ActualWidth / 1.1;
        Height = ActualHeight / 1.1;
      }
    }

    
    private void cboxAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      accountName = cboxAcc.SelectedItem.ToString();
      // Index 0 is the localized all-accounts entry, so it maps to the fixed key "All account"
      // that CreateData compares against. accountName keeps the shown text.
      if (cboxAcc.SelectedIndex == 0)
      {
        account = "All account";
      }
      else
      {
        account = cboxAcc.SelectedItem.ToString();
      }

      string account1 = "Account";
      string value;
      if (MainWindow.Lang.TryGetValue("9905", out value)) { account1 = value; }

      if (cboxMTB.IsChecked == true) 
      {
        WinTitle.Text = WindowFunctionTitle + ": " +
        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) +
        " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) +
        "   " + account1 + ": " + accountName;
      }
      else
      {
        WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account1 + ": " + accountName;
      }      
      
      createChart();
    }
  }
}
