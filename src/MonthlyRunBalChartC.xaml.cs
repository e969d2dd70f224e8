/*
 * Shows a window with a line chart of an account's running balance for each day of one month, and
 * lets the user step through months, choose an account or all accounts, print the chart, save it
 * as an image or copy it to the clipboard. Account, transaction, category, currency and language
 * data come from static members of MainWindow. Every change of month or account goes through
 * createChart, which calls FillMonthlyRunBals, which calls CalculateBalance once per day.
 * MonthCorrection and the account fields are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Globalization;

using System.Windows.Controls.DataVisualization.Charting;


namespace obbevan
{
    public partial class MonthlyRunBalChartC : Window
    {
        public DateTime Month;
        /// <summary>
        /// Month offset from MainWindow.GeneratedCalendarMonth for the month on screen: the
        /// previous button lowers it, the next button raises it and the current-month button sets
        /// it back to 0.
        /// </summary>
        private int MonthCorrection;
        /// <summary>
        /// Current culture's date format, so month names in the title and button follow the user's
        /// locale.
        /// </summary>
        private DateTimeFormatInfo cultInfo = DateTimeFormatInfo.CurrentInfo;
        /// <summary>
        /// Prefix of the keys under which Window_Closing stores this window's width and height.
        /// </summary>
        public string WinName = "MonthlyRunBalChartC";
        public string WindowFunctionTitle = "";
        /// <summary>
        /// Filter used by CalculateBalance: either the fixed English sentinel "All account" or one
        /// account's name. It stays apart from the localized label shown in the combobox.
        /// </summary>
        public string account = "All account";
        /// <summary>
        /// Text shown in the title, which may be the localized all-accounts label. LoadAccounts
        /// uses it to preselect the combobox entry.
        /// </summary>
        public string accountName = "All account";
        public string documentFileName;

        // Chart dataseries
        public System.Collections.ObjectModel.ObservableCollection<Decimal> MonthlyRunBals = new System.Collections.ObjectModel.ObservableCollection<Decimal>();

        // Constructor
        public MonthlyRunBalChartC()
        {
            InitializeComponent();
        }

        // ==========================================================
        // Window standard functions
        //

        // WinCloseButton
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        // DragMove
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left mouse button is down.
            this.DragMove();
        }
        // close button
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // ==========================================================

        private void VersionSetup()
        {
            // The context menu items are hidden for the non-pro version, and
            // Chart0_ContextMenuOpening also stops the menu from opening.
            if (!MainWindow.isProVersion)
            {
                this.CM.Visibility = Visibility.Collapsed;
                this.CM2.Visibility = Visibility.Collapsed;
            }
        }

        // Fill combobox with accounts
        private void LoadAccounts()
        {
            // English fallback used when the language table has no entry for key 2412.
            string AllAccount = "All account";
            string outS = "";
            if (MainWindow.Lang.TryGetValue("2412", out outS))
                AllAccount = outS;

            // Index 0 is always the all-accounts entry, and cboxAcc_SelectionChanged depends on
            // that position rather than on its text, since the text is localized.
            cboxAcc.Items.Clear();
            cboxAcc.Items.Add(AllAccount);

            foreach (Account a in MainWindow.Accounts)
            {
                cboxAcc.Items.Add(a.Name);
            }
            try
            {
                // Selects the entry whose text equals accountName. The try keeps a failed
                // selection from stopping the window from loading.
                cboxAcc.SelectedItem = accountName;
            }
            catch { };
        }

        /// <summary>
        /// Order matters here: the version check and account list come first, then the texts, and
        /// only then is the chart built for the selected month and account.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // determine SW version
            VersionSetup();

            // clear and fill cbox with accounts
            LoadAccounts();

            // Set language text
            SetLanguageText();
            
            // create chart
            createChart();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Size is saved only in the normal state, so a maximized or minimized size is not kept
            // as the window's size.
            if (this.WindowState == WindowState.Normal)
            {
                // The old entries are removed first so that Add never meets a key that already
                // exists.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        // This function is used to set the text acording to selected language
        // for controls not present on the mainwindow
        private void SetLanguageText()
        {
            // context menu items
            string outS = "";

            if (MainWindow.Lang.TryGetValue("0451", out outS))
                CM.Header = outS;
            if (MainWindow.Lang.TryGetValue("0477", out outS))
                CM2.Header = outS;

            // navigation buttons
            if (MainWindow.Lang.TryGetValue("0454", out outS))
                btnPrev.ToolTip = outS;
            // When key 0455 exists, the current-month button reads "Show" plus the month name and
            // year at the present offset, which is the base month when the window loads.
            if (MainWindow.Lang.TryGetValue("0455", out outS))
                tblockBtnCurr.Text = "Show " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
            if (MainWindow.Lang.TryGetValue("0456", out outS))
                btnNext.ToolTip = outS;

            // Accounts button
            if (MainWindow.Lang.TryGetValue("0102", out outS))
                tblockOKBtn.Text = outS;

            // lblAcc
            if (MainWindow.Lang.TryGetValue("9905", out outS))
                tblockAcc.Text = outS + ":";
        }

        // Context menu click event to save image as a file
        private void ContextMenuSave(object sender, RoutedEventArgs e)
        {
            // window title
            string saveChartAsImage = "Save Chart as image file...";
            string outS = "";
            if (MainWindow.Lang.TryGetValue("0451", out outS))
                saveChartAsImage = outS;

            // image
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Title = saveChartAsImage;
            saveFileDialog.DefaultExt = "PNG";
            // FilterIndex is 1-based and follows the order of this filter: 1 PNG, 2 BMP, 3 JPEG, 4
            // GIF, 5 TIFF.
            saveFileDialog.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            if (saveFileDialog.ShowDialog() == true)
            {
                // The chart is rendered at 96 dpi, with its size cast to int so any fractional
                // pixel is dropped. AtOrigin keeps the image from being shifted by the chart's
                // place in the window.
                RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96d, 96d, PixelFormats.Default);
                renderTargetBitmap.Render(AtOrigin(Chart0));

                // FileMode.Create replaces any file already at the chosen path.
                using (FileStream outStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
                {
                    BitmapEncoder encoder;
                    // Any index not matched below, including 1 for PNG, falls through to the PNG
                    // encoder.
                    if (saveFileDialog.FilterIndex == 2) encoder = new BmpBitmapEncoder();
                    else if (saveFileDialog.FilterIndex == 3) encoder = new JpegBitmapEncoder();
                    else if (saveFileDialog.FilterIndex == 4) encoder = new GifBitmapEncoder();
                    else if (saveFileDialog.FilterIndex == 5) encoder = new TiffBitmapEncoder();
                    else encoder = new PngBitmapEncoder();

                    encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                    encoder.Save(outStream);
                }
            }
        }

        /// <summary>
        /// The chart painted through a VisualBrush at the origin of a new visual, so its offset
        /// within the window does not shift or crop an image rendered from it.
        /// </summary>
        internal static DrawingVisual AtOrigin(FrameworkElement chart)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // A VisualBrush draws the live chart, and the rectangle starts at (0,0) with the
                // chart's actual size, so the image holds the chart alone.
                dc.DrawRectangle(new VisualBrush(chart), null, new Rect(new Point(), new Size(chart.ActualWidth, chart.ActualHeight)));
            }
            return visual;
        }

        // Context menu click event to copy image to clipboard
        private void ContextMenuSave2(object sender, RoutedEventArgs e)
        {
            var dpi = 96; //always 96
            double width = Chart0.ActualWidth;
            double height = Chart0.ActualHeight;
            // This builds the same bitmap as ContextMenuSave, but it goes to the clipboard instead
            // of a file.
            var rtb = new RenderTargetBitmap(
                (int)Math.Round(width), (int)Math.Round(height), // Round so (int) does not just cut away the fraction.
                dpi, dpi, PixelFormats.Default);

            rtb.Render(AtOrigin(Chart0));

            Clipboard.SetImage(rtb);
        }

        /// <summary>
        /// Returns the text before the last backslash, so "dir\\file.png" gives "dir". A name with
        /// no backslash gives an empty string.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string result = "";

            int index = FileName.LastIndexOf('\\');
            if (index != -1)
                result = FileName.Remove(index, FileName.Length - index);

            return result;
        }

        // Calculate balance
        private decimal CalculateBalance(DateTime Date)
        {
            // The result is the balance at the start of Date, so transactions on Date itself are
            // left out. It starts from a reference date and balance and then moves forward or
            // backward by the transactions in between. For all accounts the reference date stays
            // at today.
            DateTime IDate = DateTime.Today;
            decimal IBalance = new Decimal(0);
            decimal Balance = new Decimal(0);

            // The else below pairs with this if, since the foreach is the if's only statement. If
            // no account matches the name, the reference stays at today with a balance of 0.
            if (account != "All account")
            foreach (Account a in MainWindow.Accounts)
            {
                if (a.Name == account)
                {
                    IDate = a.IDate;
                    IBalance = a.IBalance;
                    break;
                }
            }
            else
            {
                // For all accounts, each account's opening balance is carried to the start of
                // today, and the results are summed into IBalance. Transfer transactions are
                // skipped because they only move money between accounts.
                Decimal IBalanceAcc = new Decimal(0);
                foreach (Account a in MainWindow.Accounts)
                {
                    IBalanceAcc = a.IBalance;
                    foreach (Transact t in MainWindow.Transactions)
                    {
                        if (!IsTransferCategory(t.Category, t.IE))
                        {
                            // Transactions from the account's opening date up to yesterday are
                            // applied: IE 0 adds and IE 1 subtracts. For example, opening 100 and
                            // then an IE 0 of 50 gives 150.
                            if (t.Date >= a.IDate && t.Date < IDate && t.Account == a.Name)
                            {
                                if (t.IE == 0) IBalanceAcc = IBalanceAcc + t.Price;
                                if (t.IE == 1) IBalanceAcc = IBalanceAcc - t.Price;
                            }
                            // If the opening date lies after today, the transactions between today
                            // and that date are backed out with the signs reversed.
                            if (t.Date < a.IDate && t.Date >= IDate && t.Account == a.Name)
                            {
                                if (t.IE == 0) IBalanceAcc = IBalanceAcc - t.Price;
                                if (t.IE == 1) IBalanceAcc = IBalanceAcc + t.Price;
                            }
                        }
                    }
                    IBalance += IBalanceAcc;
                }
            }

            Balance = IBalance;
 
            foreach (Transact t in MainWindow.Transactions)
            {
                // Transfers are excluded only for all accounts. For one account, a transfer does
                // change its balance, so it is counted.
                if (((!IsTransferCategory(t.Category, t.IE) && account == "All account") || account != "All account"))
                {
                    // Moving forward, transactions from the reference date up to, but not
                    // including, Date are applied. With a reference of 100 on day 1, an IE 1 of 30
                    // on day 3 and Date day 5, the result is 70.
                    if (t.Date >= IDate && t.Date < Date)
                        if (account == t.Account || account == "All account")
                        {
                            if (t.IE == 0) Balance = Balance + t.Price;
                            if (t.IE == 1) Balance = Balance - t.Price;
                        }

                    // Moving backward when Date is earlier than the reference, transactions in
                    // [Date, reference) are undone with the signs reversed.
                    if (t.Date < IDate && t.Date >= Date)
                        if (account == t.Account || account == "All account")
                        {
                            if (t.IE == 0) Balance = Balance - t.Price;
                            if (t.IE == 1) Balance = Balance + t.Price;
                        }
                }
            }

            return Balance;
        }

        // Check if a category is a transfer category
        public bool IsTransferCategory(string category, byte catType)
        {
            bool result = false;

            foreach (TransCat t in MainWindow.TransCategories)
            {
                // A category counts as a transfer only if its name matches, its number is above
                // 10000 and its type equals the given IE value.
                if (t.Name == category && t.Number > 10000 && t.CategoryType == catType)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        // Fill MonthlyRunBals collection
        private void FillMonthlyRunBals()
        {
            int m;  // day

            DateTime monthBeginDate;
            DateTime monthEndDate;

            // This is the base month plus the offset plus one month. The day before it sets m. If
            // the base date is the first of a 30-day month, m is 30.
            monthBeginDate = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1);
            monthEndDate = monthBeginDate.AddDays(-1);

            m = monthEndDate.Day;

            MonthlyRunBals.Clear();

            // Point i uses the balance at the start of day i+1, which is the close of day i, so
            // the last point is the balance after the whole month.
            for (int i = 1; i <= m; i++)
            {
                MonthlyRunBals.Add(CalculateBalance(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(i)));
            }
        }

        // This is the function to create the chart with all the data
        private void createChart()
        {
            // list to fill and recist to resist unloading of it
            List<KeyValuePair<string, int>> valuesI = new List<KeyValuePair<string, int>>();

            // dummy variables
            int i = 1;
            // Min and max stay 0 if no balances were produced, and that case leads to the fixed
            // -25..25 axis.
            Decimal MonthlyRunBalsMax = new Decimal(0);
            Decimal MonthlyRunBalsMin = new Decimal(0);
            decimal s;

            // fill chart data
            FillMonthlyRunBals();
            foreach (Decimal a in MonthlyRunBals)
            {
                // find max value and adjust chart accordingly
                if (i == 1)
                {
                    MonthlyRunBalsMin = a;
                    MonthlyRunBalsMax = a;
                }
                if (a > MonthlyRunBalsMax) MonthlyRunBalsMax = a;
                if (a < MonthlyRunBalsMin) MonthlyRunBalsMin = a;

                // The key is the day number as text, which the series uses as its X value.
                // Convert.ToInt32 rounds the decimal balance to the nearest whole number, with
                // halves going to even, and throws if the balance is outside the int range.
                valuesI.Add(new KeyValuePair<string, int>((i++).ToString(), Convert.ToInt32(a)));
            }

            // line series 0 - monthly run amounts

            // defind data line
            LineSeries lineSerie0 = new LineSeries();
            // These bind to the Key and Value properties of each KeyValuePair in valuesI.
            lineSerie0.DependentValuePath = "Value";
            lineSerie0.IndependentValuePath = "Key";

            // bind dataline to data
            lineSerie0.ItemsSource = valuesI;

            // set the color of the points with a gradient color
            List<LinearGradientBrush> lstbrush = new List<LinearGradientBrush>();
            lstbrush.Clear();
            // Two-stop gradient used as the fill of every data point marker.
            LinearGradientBrush rainbow = new LinearGradientBrush();
            rainbow.GradientStops.Add(new GradientStop(Color.FromArgb(255, 249, 222, 70), 0));
            rainbow.GradientStops.Add(new GradientStop(Color.FromArgb(255, 244, 209, 9), 1));
            lstbrush.Add(rainbow);

            #region logicalchartelements
            Style markerStyleI = new Style(typeof(LineDataPoint));
            markerStyleI.Setters.Add(new Setter(LineDataPoint.BackgroundProperty, lstbrush[0]));

            // Point labels show the decimal places and code of the first currency. A Dec value
            // outside 0 to 4 adds no format setter.
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    markerStyleI.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0} " + MainWindow.Currencies[0].Code));
                    break;
                case 1:
                    markerStyleI.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0} " + MainWindow.Currencies[0].Code));
                    break;
                case 2:
                    markerStyleI.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.00} " + MainWindow.Currencies[0].Code));
                    break;
                case 3:
                    markerStyleI.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.000} " + MainWindow.Currencies[0].Code));
                    break;
                case 4:
                    markerStyleI.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0000} " + MainWindow.Currencies[0].Code));
                    break;
            }

            lineSerie0.DataPointStyle = markerStyleI;

            // store line in chart
            Chart0.Series.Clear();
            Chart0.Series.Add(lineSerie0);

            // adjust chart axis automatically
            s = new Decimal(1.05);
            // The five checks below between them cover every max/min pair. Limits are widened by
            // 5%, so a max of 1000 gives an axis top of 1050. When max is above 25 and min below
            // -25, the second and fifth checks both match and set the same limits.
            if (MonthlyRunBalsMax > 25 && MonthlyRunBalsMin >= 0)
            {
                LAxis0.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
                LAxis0.Maximum = Convert.ToDouble(MonthlyRunBalsMax * s);
                LAxis0.Minimum = 0;
            }
            if (MonthlyRunBalsMax > 25 && MonthlyRunBalsMin < 0)
            {
                LAxis0.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
                LAxis0.Maximum = Convert.ToDouble(MonthlyRunBalsMax * s);
                LAxis0.Minimum = Convert.ToDouble(MonthlyRunBalsMin * s);
            }
            // When every balance lies within ±25, a fixed -25..25 range with the low-value label
            // style replaces the scaled limits.
            if (MonthlyRunBalsMax <= 25 &&  MonthlyRunBalsMax >= -25 && MonthlyRunBalsMin <= 25 && MonthlyRunBalsMin >= -25)
            {
                LAxis0.AxisLabelStyle = (Style)this.FindResource("LowValueAxesStyle");
                LAxis0.Maximum = 25;
                LAxis0.Minimum = -25;
            }
            // If all balances are at or below zero and some are below -25, the axis is capped at 0
            // and only the minimum is scaled.
            if (MonthlyRunBalsMax <= 0 && MonthlyRunBalsMin < -25)
            {
                LAxis0.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
                LAxis0.Maximum = 0;
                LAxis0.Minimum = Convert.ToDouble(MonthlyRunBalsMin * s);
            }
            if (MonthlyRunBalsMax > 0 && MonthlyRunBalsMin < -25)
            {
                LAxis0.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
                LAxis0.Maximum = Convert.ToDouble(MonthlyRunBalsMax * s);
                LAxis0.Minimum = Convert.ToDouble(MonthlyRunBalsMin * s);
            }
            #endregion
        }

        // ==========================================================

        // navigation buttons

        // < (previous month) button
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string textAccount = "Account";
            string outS = "";
            if (MainWindow.Lang.TryGetValue("9905", out outS))
                textAccount = outS;

            this.MonthCorrection--;

            // Title format: function title, then the month name and year, three spaces, and the
            // localized account label with the chosen account name. The other navigation handlers
            // and the account selection build it the same way.
            WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + textAccount + ": " + this.accountName;

            createChart();
        }

        // curr month (reset) button
        private void btnCurr_Click(object sender, RoutedEventArgs e)
        {
            string textAccount = "Account";
            string outS = "";
            if (MainWindow.Lang.TryGetValue("9905", out outS))
                textAccount = outS;

            this.MonthCorrection = 0;

            WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + textAccount + ": " + this.accountName;

            createChart();
        }

        // > (next month) button
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string textAccount = "Account";
            string outS = "";
            if (MainWindow.Lang.TryGetValue("9905", out outS))
                textAccount = outS;

            this.MonthCorrection++;

            WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + textAccount + ": " + accountName;

            createChart();
        }

        // Disable context menu for non pro version
        private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the context menu from opening.
            if (!MainWindow.isProVersion) e.Handled = true;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                // The live chart visual is sent to the printer with an empty job description.
                printDialog.PrintVisual(Chart0, "");
            }
        }

        // Make chart smaller
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey holds the real key when Alt is down, so Alt with minus shrinks the window.
            // Each press divides the size by 1.1, so a width of 880 becomes 800.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        // Combobox filter ledger accounts
        private void cboxAcc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // accountName takes the shown text, which may be the localized all-accounts label.
            accountName = cboxAcc.SelectedItem.ToString();

            // Index 0 maps to the English sentinel used in CalculateBalance, whatever its
            // displayed text is.
            if (cboxAcc.SelectedIndex == 0)
                account = "All account";
            else
                account = cboxAcc.SelectedItem.ToString();

            string textAccount = "Account";
            string outS = "";
            if (MainWindow.Lang.TryGetValue("9905", out outS))
                textAccount = outS;

            WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + textAccount + ": " + accountName;

            // The chart is rebuilt for the newly chosen account at the same month offset.
            createChart();
        }
    }
}
