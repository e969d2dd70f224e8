/*
 * Shows a column chart of income totals per top-level category for one month, optionally only up
 * to today's day number (month-to-date), for all accounts or a single account. Every refresh goes
 * through createChart: CreateData reads MainWindow's categories and transactions into catSum, and
 * DataToChart turns catSum into a sorted, styled ColumnSeries. The fields MonthCorrection, addDays
 * and account carry state between the handlers and this pipeline. GenerateDays must run before
 * CreateData whenever the month changes, because the month-to-date end date depends on addDays.
 * The chart can also be saved as an image, copied to the clipboard or printed.
 */
namespace obbevan {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Navigation;
    using Microsoft.Win32;
    using System.IO;
    using System.Printing;
    using System.Windows.Controls.DataVisualization.Charting;
    using System.Globalization;

    /// <summary>
    /// Логика взаимодействия для MonthlyIncomeC.xaml
    /// </summary>
    public partial class MonthlyIncomeC : Window
    {
        /// <summary>
        /// Prefix for the width and height keys stored in MainWindow.winSizes when the window
        /// closes.
        /// </summary>
        public string WinName = "MonthlyIncomeC";
        public DateTime Month;
        /// <summary>
        /// Offset in months from MainWindow.GeneratedCalendarMonth; 0 is the generated month, and
        /// the previous and next buttons move it by one.
        /// </summary>
        private int MonthCorrection;
        public string documentFileName;
        /// <summary>
        /// Culture captured at construction and used for every month and date string in the title.
        /// </summary>
        private DateTimeFormatInfo cultInfo = DateTimeFormatInfo.CurrentInfo;

        public string WindowFunctionTitle = "";

        /// <summary>
        /// Filter value for CreateData: either the literal "All account" sentinel or an account
        /// name, as set by cboxAcc_SelectionChanged.
        /// </summary>
        public string account = "All account";
        /// <summary>
        /// Text shown in the window title, which is the combo box's selected item, including the
        /// localized all-accounts label.
        /// </summary>
        public string accountName = "All account";
        /// <summary>
        /// Filled by CreateData and read by DataToChart; it is cleared at the start of each
        /// CreateData call.
        /// </summary>
        List<CategorySum> catSum = new List<CategorySum>();

        ObservableCollection<AllDataToChart> AllDataToChart1 = new ObservableCollection<AllDataToChart>();

        /// <summary>
        /// Days to add to the first of the month to reach the month-to-date end, computed by
        /// GenerateDays.
        /// </summary>
        private int addDays;
        private int monthDays;

        /// <summary>
        /// Vertical gradients running from a light colour at the top to a dark one at the bottom;
        /// DataToChart paints the columns with RadGreen.
        /// </summary>
        LinearGradientBrush RadBlue = new LinearGradientBrush();
        LinearGradientBrush RadRed = new LinearGradientBrush();
        LinearGradientBrush RadGreen = new LinearGradientBrush();

        public MonthlyIncomeC()
        {
            InitializeComponent();
            // Brushes are built once here so that every later DataToChart call reuses the same
            // instances.
            SetLinearGradientBrushes();
        }

        /// <summary>
        /// Computes the shown month's length and the month-to-date offset, capping the offset at
        /// the month's last day. Example: for a 28-day month, when today is the 30th, addDays is 27
        /// (the 28th); when today is the 10th, addDays is 9.
        /// </summary>
        public void GenerateDays() 
        {
                // The first of the following month minus one day gives the last day, so Day is the
                // month length.
                monthDays = new DateTime(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Year, MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Month, 1).AddMonths(1).AddDays(-1).Day;
                if (monthDays < DateTime.Today.Day)
                {
                    this.addDays = monthDays - 1;
                }
                else
                {
                    this.addDays = DateTime.Today.Day - 1;
                }
        }

        public void SetLinearGradientBrushes()
        {
            RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 79, 114, 255), 0.0));
            RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 9, 73), 1.0));
            RadBlue.EndPoint = new System.Windows.Point(0.5, 1);
            RadBlue.StartPoint = new System.Windows.Point(0.5, 0);

            RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 247, 56, 56), 0.0));
            RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 88, 0, 0), 1.0));
            RadRed.EndPoint = new System.Windows.Point(0.5, 1);
            RadRed.StartPoint = new System.Windows.Point(0.5, 0);

            RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 210, 38), 0.0));
            RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 73, 8), 1.0));
            RadGreen.EndPoint = new System.Windows.Point(0.5, 1);
            RadGreen.StartPoint = new System.Windows.Point(0.5, 0);
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e) { Close(); }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e) { DragMove(); }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

        /// <summary>
        /// In the non-pro version the month-to-date checkbox is hidden and unchecked, so CreateData
        /// always uses the whole month.
        /// </summary>
        private void VersionSetup()
        {
            if (!MainWindow.isProVersion)
            {
                CM.Visibility = Visibility.Collapsed;
                CM2.Visibility = Visibility.Collapsed;

                cboxMTB.Visibility = Visibility.Collapsed;
                cboxMTB.IsChecked = false;
            }
        }

        /// <summary>
        /// Index 0 is the localized all-accounts label and every other item is an account name;
        /// cboxAcc_SelectionChanged depends on this position to map index 0 to the "All account"
        /// sentinel.
        /// </summary>
        private void LoadAccounts()
        {
            string strAccount = "All account";
            string s;
            if (MainWindow.Lang.TryGetValue("2412", out s))
            {
                strAccount = s;
            }

            cboxAcc.Items.Clear();
            cboxAcc.Items.Add(strAccount);
            foreach (Account acc in MainWindow.Accounts)
            {
                cboxAcc.Items.Add(acc.Name);
            }
            // Assigning SelectedItem can raise cboxAcc_SelectionChanged, which rebuilds the chart;
            // any exception from that path is swallowed here.
            try
            {
                cboxAcc.SelectedItem = accountName;
            }
            catch
            { }
        }

        /// <summary>
        /// Order matters: VersionSetup fixes the checkbox state and GenerateDays sets addDays
        /// before createChart reads both.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
            VersionSetup();
            LoadAccounts();
            SetLanguageText();
            GenerateDays();
            createChart();
            tblockMTD.Text = "What is MTD?";
            string s;
            if (MainWindow.Lang.TryGetValue("2432", out s))
            {
                tblockMTD.Text = s;
            }
        }

        /// <summary>
        /// Size is stored only in the Normal state, so maximized or minimized sizes are never
        /// saved. The old keys are removed before the new values are added.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        void createChart()
        {
            CreateData();
            DataToChart();
        }

        /// <summary>
        /// The range runs from the shown month's date to one day before the same date a month
        /// later. When GeneratedCalendarMonth is a first of month, that is the whole month. With
        /// month-to-date checked, the end becomes that start plus addDays.
        /// </summary>
        void CreateData()
        {
            DateTime dtBegin = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection);
            DateTime dtEnd;
            DateTime matsik = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection);
            DateTime t = matsik.AddMonths(1);
            dtEnd = t.AddDays(-1);
            if (cboxMTB.IsChecked == true && (bool)cboxMTB.IsChecked)
            {
                // The day after the end, moved back one month, returns to the start date. Adding
                // addDays then gives the month-to-date end, for example the 1st plus 9 days is the
                // 10th.
                DateTime xx = dtEnd.AddDays(1);
                dtEnd = xx.AddMonths(-1).AddDays(addDays);
            }

            catSum.Clear();

            foreach (TransCat tc in MainWindow.TransCategories)
            {
                // With all accounts selected, transfer categories are skipped; with a single
                // account selected, every category is included.
                if ((IsTransferCategory(tc.Name, tc.CategoryType) == false && account == "All account") || account != "All account")
                {

                    // Only top-level categories (Parent 0) of type 0 get a column. A transaction
                    // counts only if its IE matches that type and its Category equals the
                    // category's name exactly.
                    if (tc.Parent == 0 && tc.CategoryType == 0)
                    {
                        decimal sum = 0;

                        foreach (Transact t1 in MainWindow.Transactions)
                        {
                            if (t1.Date >= dtBegin && t1.Date <= dtEnd)
                            {
                                if (t1.IE == tc.CategoryType)
                                {
                                    if (t1.Account == account || account == "All account")
                                        if (t1.Category == tc.Name)
                                            sum = sum + t1.Price;
                                }
                            }
                        }
                        // Categories with a zero sum still get an entry, and transfer categories
                        // are labelled with the " (Transfer)" suffix.
                        catSum.Add(new CategorySum(AddTransferToList(tc.Name, tc.CategoryType), sum));
                    }
                }
            }

            // Transactions with an empty category and IE 0 are summed separately under the same
            // date and account rules. They appear as "No category" only when the total is nonzero.
            decimal sumWithoutCategory = 0;
            foreach (Transact t2 in MainWindow.Transactions)
            {
                if ((IsTransferCategory(t2.Category, t2.IE) == false && account == "All account") || account != "All account")
                {
                    if (t2.Category == "" && t2.IE == 0)
                    {
                        if (t2.Date >= dtBegin && t2.Date <= dtEnd)
                        {
                            if (t2.Account == account || account == "All account")
                                sumWithoutCategory = sumWithoutCategory + t2.Price;
                        }
                    }
                }
            }
            if (sumWithoutCategory != 0)
            {
                catSum.Add(new CategorySum("No category", sumWithoutCategory));
            }
        }

        /// <summary>
        /// Builds the chart from catSum: it sorts the pairs by descending sum, formats values with
        /// the first currency's decimal count, and switches to an empty-state scale and title when
        /// no sum is nonzero.
        /// </summary>
        void DataToChart()
        {
            string Income = "Income categories";
            string Empty = "empty";
            string CommonTrans; 
            string Emp;           

            if (MainWindow.Lang.TryGetValue("0465", out CommonTrans))
            {
                Income = CommonTrans;
            }
            if (MainWindow.Lang.TryGetValue("0466", out Emp))
            {
                Empty = Emp;
            }
            
            bool empty = false;

            decimal maxValue = 0;

            // Resets the axis to automatic scaling, because an earlier empty render may have fixed
            // it at 25.
            LAxisChartColumns.Maximum = null;

            LAxisChartColumns.Title = MainWindow.Currencies[0].Code;

            LinearGradientBrush LGB = new LinearGradientBrush();

            Chart0.Title = Income;

            LGB = RadGreen;

            List<KeyValuePair<string, decimal>> CC = new List<KeyValuePair<string, decimal>>();
            List<KeyValuePair<string, decimal>> CCrev = new List<KeyValuePair<string, decimal>>();

            CC.Clear();
            // Clearing the series makes each call replace the previous chart instead of adding to
            // it.
            Chart0.Series.Clear();

            for (int i = 0; i < catSum.Count; i++)
            {
                CC.Add(new KeyValuePair<string, decimal>(catSum[i].Category, catSum[i].Sum));
                // The flag named empty turns true once any sum is nonzero. Left false, it means
                // there are no entries or every sum is zero.
                if (empty == false && catSum[i].Sum != 0)
                {
                    empty = true;
                }
                // maxValue starts at 0, so if every sum is negative it stays 0 and the high-value
                // axis style is chosen below.
                if (catSum[i].Sum > maxValue)
                {
                    maxValue = catSum[i].Sum;
                }
            }

            // Sorts ascending by sum; List.Sort is not stable, so equal sums may come out in
            // either order.
            CC.Sort(delegate(KeyValuePair<string, decimal> firstPair, KeyValuePair<string, decimal> nextPair)
            {
                return firstPair.Value.CompareTo(nextPair.Value);
            });

            // Walks the ascending list backwards to build a descending copy. Example: sums 5, 20,
            // 12 sort to 5, 12, 20, and CCrev becomes 20, 12, 5, so the largest column comes
            // first.
            for (int i = CC.Count; i > 0; i--)
            {
                CCrev.Add(CC[i - 1]);
            }

            Style ColumnDataPointStyle = new Style(typeof(ColumnDataPoint));
            Setter setter = new Setter();

            // Dec values 0 to 4 set the tooltip value format, for example Dec 2 shows 1234.5 as
            // 1,234.50 followed by the currency code, using the current culture's separators. Any
            // other Dec value adds no format setter.
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    ColumnDataPointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0} " + MainWindow.Currencies[0].Code));
                    break;
                case 1:
                    ColumnDataPointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0} " + MainWindow.Currencies[0].Code));
                    break;
                case 2:
                    ColumnDataPointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.00} " + MainWindow.Currencies[0].Code));
                    break;
                case 3:
                    ColumnDataPointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.000} " + MainWindow.Currencies[0].Code));
                    break;
                case 4:
                    ColumnDataPointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0000} " + MainWindow.Currencies[0].Code));
                    break;
            }

            // Every column's background is set to the green gradient.
            setter.Property = ContentControl.BackgroundProperty;
            setter.Value = LGB;

            ColumnDataPointStyle.Setters.Add(setter);

            // With nothing to show, the axis is fixed at 0–25 and the localized empty word is
            // added in parentheses to the title.
            if (empty == false)
            {
                LAxisChartColumns.Maximum = 25;
                if (empty == false)
                {
                    Chart0.Title += " (" + Empty + ")";
                }
            }

            ColumnSeries cs = new ColumnSeries();

            cs.DependentValuePath = "Value";
            cs.IndependentValuePath = "Key";
            cs.ItemsSource = CCrev;
            Chart0.Series.Add(cs);

            // The style choice depends on the largest sum: a nonzero maximum below 25 uses
            // LowValueAxesStyle, and everything else, including all-zero data, uses
            // HighValueAxesStyle. FindResource throws if the key is not found.
            if (maxValue < 25 && maxValue != 0)
            {
                LAxisChartColumns.AxisLabelStyle = (Style)this.FindResource("LowValueAxesStyle");
            }
            else
            {
                LAxisChartColumns.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
            }

            (Chart0.Series[0] as ColumnSeries).DataPointStyle = ColumnDataPointStyle;
        }

        /// <summary>
        /// Each label keeps its XAML text unless its language key exists in MainWindow.Lang.
        /// </summary>
        private void SetLanguageText()
        {
            string BookO;
            if (MainWindow.Lang.TryGetValue("0451", out BookO))
            {   
                CM.Header = BookO;
            }
            if (MainWindow.Lang.TryGetValue("0477", out BookO))
            {
                CM2.Header = BookO;
            }

            string Back;
            if (MainWindow.Lang.TryGetValue("0454", out Back))
            {
                btnPrev.ToolTip = Back;
            }
            if (MainWindow.Lang.TryGetValue("0455", out Back))
            {
                // The existence of key 0455 decides whether this label is set, but the text is
                // built from "Show" and the month name in cultInfo.
                tblockBtnCurr.Text = "Show " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
            }
            if (MainWindow.Lang.TryGetValue("0456", out Back))
            {
                btnNext.ToolTip = Back;
            }

            //Кнопка OK 
            if (MainWindow.Lang.TryGetValue("0102", out Back))
            {
                tblockOKBtn.Text = Back;
            }
            if (MainWindow.Lang.TryGetValue("2423", out Back))
            {
                cboxMTB.Content = Back;
            }
        }

        /// <summary>
        /// Renders the chart at 96 DPI, with its size truncated to whole pixels, and encodes it in
        /// the format chosen in the dialog.
        /// </summary>
        private void ContextMenuSave(object sender, RoutedEventArgs e)
        {
            string saveChartt = "Save Chart as image file...";
            string SaveChartN;

            if (MainWindow.Lang.TryGetValue("0451", out SaveChartN))
            {
                saveChartt = SaveChartN;
            }

            SaveFileDialog SFD = new SaveFileDialog();

            SFD.Title = saveChartt;
            SFD.DefaultExt = "PNG";
            SFD.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            if (SFD.ShowDialog() == true)
            {
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96, 96, PixelFormats.Default);
                rtb.Render(MonthlyRunBalChartC.AtOrigin(Chart0));
                FileStream fs = new FileStream(SFD.FileName, FileMode.Create);
                try
                {
                    BitmapEncoder encoder;
                    // FilterIndex is 1-based and follows the Filter order: 2 BMP, 3 JPEG, 4 GIF, 5
                    // TIFF. Index 1 and any other value fall back to PNG.
                    if (SFD.FilterIndex == 2)
                    {
                        encoder = new BmpBitmapEncoder();
                    }
                    else if (SFD.FilterIndex == 3)
                    {
                        encoder = new JpegBitmapEncoder();
                    }
                    else if (SFD.FilterIndex == 4)
                    {
                        encoder = new GifBitmapEncoder();
                    }
                    else if (SFD.FilterIndex == 5)
                    {
                        encoder = new TiffBitmapEncoder();
                    }
                    else
                    {
                        encoder = new PngBitmapEncoder();
                    }
                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    encoder.Save(fs);
                }
                finally
                {
                    // The stream is disposed even when encoding throws, so the file handle is
                    // released.
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies the chart to the clipboard. It paints the chart through a VisualBrush into a
        /// rectangle at the origin, so the chart's position inside the window does not offset or
        /// clip the image. The size is rounded rather than truncated.
        /// </summary>
        void ContextMenuSave2(object sender, RoutedEventArgs e)
        {
            double actualWidth = Chart0.ActualWidth;
            double actualHeight = Chart0.ActualHeight;

            RenderTargetBitmap rtb = new RenderTargetBitmap((int)Math.Round(actualWidth), (int)Math.Round(actualHeight), 96, 96, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(Chart0);
                dc.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new Size(actualWidth, actualHeight)));
            }

            rtb.Render(dv);

            Clipboard.SetImage(rtb);
        }


        /// <summary>
        /// Returns everything before the last backslash, for example "dir\file.png" gives "dir". It
        /// returns an empty string when there is no backslash.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string returnstring = "";
            int FirstPosition;
            FirstPosition = FileName.LastIndexOf('\\');
            if (FirstPosition != -1)
            {
                returnstring = FileName.Remove(FirstPosition, FileName.Length - FirstPosition);
            }
            return returnstring;
        }

        /// <summary>
        /// The local account string holds only the localized "Account" label for the title; the
        /// filter field of the same name is not touched.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string account = "Account";
            string acco;

            if (MainWindow.Lang.TryGetValue("9905", out acco))
            {
                account = acco;
            }

            MonthCorrection--;

            // GenerateDays is rerun because the new month's length can change the capped addDays
            // value.
            GenerateDays();

            if (cboxMTB.IsChecked == true && (bool)cboxMTB.IsChecked)
            {
                    // Month-to-date title: the start date and start plus addDays in short date
                    // form, for example day 1 to day 10.
                    WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + account + ": " + accountName;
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
            string acco;

            if (MainWindow.Lang.TryGetValue("9905", out acco))
            {
                account = acco;
            }

            // Returns to the generated month itself.
            MonthCorrection = 0;

            GenerateDays();

            if (cboxMTB.IsChecked == true && (bool)cboxMTB.IsChecked)
            {

                    WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + account + ": " + accountName;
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
            string acco;

            if (MainWindow.Lang.TryGetValue("9905", out acco))
            {
                account = acco;
            }

            MonthCorrection++;

            GenerateDays();

            if (cboxMTB.IsChecked == true && (bool)cboxMTB.IsChecked)
            {
                    WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account + ": " + accountName;
            }

            createChart();
        }

        /// <summary>
        /// Checked and Unchecked share this body and branch on the live IsChecked value. They reuse
        /// addDays from the last GenerateDays call.
        /// </summary>
        private void cboxMTB_Checked(object sender, RoutedEventArgs e)
        {
            string account = "Account";
            string acco;

            if (MainWindow.Lang.TryGetValue("9905", out acco))
            {
                account = acco;
            }

            if (cboxMTB.IsChecked == true && (bool)cboxMTB.IsChecked)
            {
                    WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + account + ": " + accountName;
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
            string acco;

            if (MainWindow.Lang.TryGetValue("9905", out acco))
            {
                account = acco;
            }

            if (cboxMTB.IsChecked == true && (bool)cboxMTB.IsChecked)
            {
                    WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account + ": " + accountName;
            }

            createChart();
        }

        private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the context menu from opening in the non-pro
            // version.
            if (MainWindow.isProVersion == false)
            {
                e.Handled = true;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            PrintDialog pd = new PrintDialog();

            if (pd.ShowDialog() == true)
            {
                // Sends the chart visual to the printer chosen in the dialog, with an empty job
                // description.
                pd.PrintVisual(Chart0 as Visual, "");
            }
        }

        /// <summary>
        /// Adds " (Transfer)" to the name when a category with the same name and type has Number
        /// above 10000. Otherwise the name is returned unchanged.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType)
        {
            string result = "";
            result = originalName;

            foreach (TransCat t1 in MainWindow.TransCategories)
            {
                if (t1.Name == originalName && t1.CategoryType == categoryType && t1.Number > 10000)
                {
                    result = originalName + " (Transfer)";
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same Number above 10000 test as AddTransferToList, but stops at the first match
        /// and returns true.
        /// </summary>
        public bool IsTransferCategory(string category, byte catType)
        {
            bool result = false;

            foreach (TransCat t1 in MainWindow.TransCategories)
            {
                if (t1.Name == category && t1.Number > 10000 && t1.CategoryType == catType)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private void hlLinkIconSet1_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Any failure to start the process is swallowed, so the hyperlink click never raises
            // an exception.
            try
            {
                System.Diagnostics.Process.Start("http://en.wikipedia.org/wiki/Month-to-date");
            }
            catch
            { }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey is set when Alt is held, so Alt+minus shrinks the window by a factor of
            // 1.1, for example 880 wide becomes 800.
            if (e.SystemKey == Key.OemMinus)
            {
                Width = this.ActualWidth / 1.1;
                Height = this.ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// Updates both the display name and the filter value, rebuilds the title, and redraws the
        /// chart.
        /// </summary>
        private void cboxAcc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            accountName = cboxAcc.SelectedItem.ToString();

            // Index 0 is the localized all-accounts entry added by LoadAccounts, and it maps to
            // the sentinel CreateData checks for.
            if (cboxAcc.SelectedIndex == 0)
            {
                account = "All account";
            }
            else
            {
                account = cboxAcc.SelectedItem.ToString();
            }

            string account1 = "Account";
            string acco;

            if (MainWindow.Lang.TryGetValue("9905", out acco))
            {
                account1 = acco;
            }

            if (cboxMTB.IsChecked == true && (bool)cboxMTB.IsChecked)
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + account1 + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + account1 + ": " + accountName;
            }

            // GenerateDays is not rerun here because changing the account does not change the
            // month.
            createChart();
        }
    }
}
