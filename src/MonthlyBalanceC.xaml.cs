/*
 * Draws a WPF column chart of income, expense and their difference for one month, or for the
 * month-to-date part of it, over all accounts or a single one. Loading the window, and each change
 * of month offset, account or month-to-date box, rebuilds the title and calls createChart.
 * createChart fills the shared BalanceRepInt ranges, sums MainWindow.Transactions into
 * AllDataToChart1 with minBal, then builds series on Chart0, in that order. GenerateDays must run
 * first whenever the month changes, since the range end and the title use addDays. The chart can
 * be printed, saved as an image or copied, and the window size is stored on closing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Controls.DataVisualization.Charting;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Globalization;
using System.Diagnostics;
using System.Windows.Interop;
using Microsoft.Win32;

namespace obbevan
{
    public partial class MonthlyBalanceC : Window
    {
        public DateTime Month;
        /// <summary>
        /// Offset in months from MainWindow.GeneratedCalendarMonth of the month being shown;
        /// btnPrev and btnNext step it by one and btnCurr sets it back to zero.
        /// </summary>
        private int MonthCorrection;
        /// <summary>
        /// Date ranges the chart covers, one column group per entry; being static, one list is
        /// shared by every instance of this window, and CreateIntervals clears and refills it on
        /// each redraw.
        /// </summary>
        public static List<BalanceReportInt> BalanceRepInt = new List<BalanceReportInt>();
        /// <summary>
        /// Prefix of the keys this window's size is stored under in MainWindow.winSizes, as WinName
        /// plus W or H.
        /// </summary>
        public string WinName = "MonthlyBalanceC";
        public string documentFileName; // Для сохранения диаграммы в файл
        /// <summary>
        /// Formatting rules of the culture current when the window is created, used for every short
        /// date and month name shown.
        /// </summary>
        private DateTimeFormatInfo cultInfo = DateTimeFormatInfo.CurrentInfo;
        /// <summary>
        /// Function name placed before the colon in every title the handlers build; it starts
        /// empty.
        /// </summary>
        public string WindowFunctionTitle = "";
        /// <summary>
        /// Lowest value in the balance row, or zero when none is negative; DataToChart sets the
        /// axis minimum from it.
        /// </summary>
        private decimal minBal;
        /// <summary>
        /// Days added to the month's first day to reach the month-to-date end: today's day number
        /// less one, capped at the month's length less one.
        /// </summary>
        private int addDays;
        /// <summary>
        /// Number of days in the shown month, set by GenerateDays.
        /// </summary>
        private int monthDays;
        /// <summary>
        /// Filter key read by CreateData: the literal "All account" means every account, and any
        /// other value must equal a transaction's Account to match.
        /// </summary>
        public string account = "All account";
        /// <summary>
        /// Text shown after the account label in the title; for the first combo box entry it holds
        /// the localized text, while account keeps the fixed key.
        /// </summary>
        public string accountName = "All account";

        /// <summary>
        /// Chart rows rebuilt by CreateData: income, expense and balance, in that order, which
        /// DataToChart pairs with the green, red and blue brushes.
        /// </summary>
        ObservableCollection<AllDataToChart> AllDataToChart1 = new ObservableCollection<AllDataToChart>();
        
        // Переменные для задания градиента
        LinearGradientBrush RadBlue = new LinearGradientBrush();
        LinearGradientBrush RadRed = new LinearGradientBrush();
        LinearGradientBrush RadGreen = new LinearGradientBrush();

        /// <summary>
        /// Brushes get their gradient stops once here; calling SetLinearGradientBrushes again would
        /// append more stops to the same brushes.
        /// </summary>
        public MonthlyBalanceC() 
        {            
            this.InitializeComponent();
            SetLinearGradientBrushes();
        }

        /// <summary>
        /// Sets monthDays and addDays for the month MonthCorrection selects; callers run it after
        /// changing MonthCorrection and before building the title or the intervals that read
        /// addDays.
        /// </summary>
        public void GenerateDays()
        {
            // Количество дней в текущем месяце
            monthDays = new DateTime(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Year, 
                                     MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Month, 
                                     1).AddMonths(1).AddDays(-1).Day;

            // The month's length comes from taking the first day of the shifted month, adding a
            // month and stepping back one day. Example: a 30-day month with today the 15th gives
            // addDays 14. A 28-day month with today the 31st caps addDays at 27, keeping the range
            // inside the month.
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
        /// Gives each brush a vertical gradient, from a light colour at offset 0 to a dark shade at
        /// offset 1; the points are relative to the filled column, so (0.5,0) to (0.5,1) runs top
        /// to bottom through its middle.
        /// </summary>
        public void SetLinearGradientBrushes()
        {
            RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 79, 114, 255), 0.0));
            RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 9, 73), 1.0));
            RadBlue.EndPoint = new Point(.5, 1);
            RadBlue.StartPoint = new Point(.5, 0);

            RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 247, 56, 56), 0.0));
            RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 88, 0, 0), 1.0));
            RadRed.EndPoint = new Point(.5, 1);
            RadRed.StartPoint = new Point(.5, 0);

            RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 210, 38), 0.0));
            RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 73, 8), 1.0));
            RadGreen.EndPoint = new Point(.5, 1);
            RadGreen.StartPoint = new Point(.5, 0);
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lets the user drag the window by pressing the mouse on the element wired to this
        /// handler; DragMove needs the left button to be down when it is called.
        /// </summary>
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// For a non-pro MainWindow, hides both context menu items and the month-to-date box and
        /// unchecks the box, so CreateIntervals and the titles take the full-month branch.
        /// </summary>
        private void VersionSetup()
        {
            if (MainWindow.isProVersion != true)
            {
                CM.Visibility = Visibility.Hidden;
                CM2.Visibility = Visibility.Hidden;
                cboxMTB.Visibility = Visibility.Hidden;
                cboxMTB.IsChecked = false;
            }
        }

        /// <summary>
        /// Refills the account combo box: entry 0 is the localized all-accounts text, followed by
        /// each Name in MainWindow.Accounts order; cboxAcc_SelectionChanged relies on index 0 being
        /// the all-accounts entry.
        /// </summary>
        private void LoadAccounts()
        {
            string AccountText = "All account";
            if (MainWindow.Lang.TryGetValue("2412", out string temp))
            {
                AccountText = temp;
            }

            cboxAcc.Items.Clear();
            cboxAcc.Items.Add(AccountText);

            foreach (var accountItem in MainWindow.Accounts)
            {
                cboxAcc.Items.Add(accountItem.Name);
            }

            // Restore previously selected item
            try
            {
                // Reselects by text, so only an entry equal to accountName can be chosen.
                cboxAcc.SelectedItem = accountName;
            }
            catch { }
        }

        /// <summary>
        /// Order matters here. VersionSetup runs first so a non-pro window builds its first chart
        /// with the month-to-date box unchecked. GenerateDays sets addDays before createChart reads
        /// it in CreateIntervals and DataToChart.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            VersionSetup();
            LoadAccounts();
            SetLanguageText();
            GenerateDays();
            createChart();

            tblockMTD.Text = "What is MTD?";
            if (MainWindow.Lang.TryGetValue("2432", out string temp))
            {
                tblockMTD.Text = temp;
            }
        }

        /// <summary>
        /// Records the size only while the window is in the normal state, so a maximized or
        /// minimized size is not kept; each key is removed before Add so an entry from an earlier
        /// close does not meet the new one.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }
        
        /// <summary>
        /// Redraw entry point for every handler; the three steps must run in this order, since each
        /// reads what the previous one filled (BalanceRepInt, then AllDataToChart1 and minBal).
        /// </summary>
        private void createChart()
        {
            // Create time intervals for chart
            CreateIntervals();

            // Create chart data
            CreateData();

            // Create chart
            DataToChart();
        }

        /// <summary>
        /// Fills BalanceRepInt with a single range for the shown month. With month-to-date checked,
        /// the end is the shifted month plus addDays; otherwise it is one day before the next
        /// month. Example, with the base on the 1st of a 31-day month and today the 10th:
        /// month-to-date covers days 1 to 10, otherwise 1 to 31. CreateData compares the end
        /// inclusively.
        /// </summary>
        private void CreateIntervals()
        {
            BalanceRepInt.Clear();
            if (cboxMTB.IsChecked is true)
            {
                BalanceRepInt.Add(new BalanceReportInt(
                    0,
                    MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection),
                    MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1).AddMonths(-1).AddDays(addDays)));
            }
            else
            {
                BalanceRepInt.Add(new BalanceReportInt(
                    0,
                    MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection),
                    MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1).AddDays(-1)));
            }
        }

        /// <summary>
        /// Sums transaction prices per range into three rows, counting IE 0 as income and IE 1 as
        /// expense. With the all-accounts key, transfer categories are skipped and every account
        /// counts. With one account chosen, transfers stay in but only that account's transactions
        /// count. Example: income 1000 and expense 1500 give a balance of -500 and a minBal of
        /// -500.
        /// </summary>
        private void CreateData()
        {
            string CATEGORY_INCOME = "Income";
            string CATEGORY_EXPENSE = "Expense";
            string CATEGORY_BALANCE = "Balance";

            // Row names come from the language table when the keys exist, else from the English
            // defaults above; they become the series titles in the legend.
            if (MainWindow.Lang.TryGetValue("9902", out string temp))
            {
                CATEGORY_INCOME = temp;
            }
            if (MainWindow.Lang.TryGetValue("9901", out temp))
            {
                CATEGORY_EXPENSE = temp;
            }
            if (MainWindow.Lang.TryGetValue("0433", out temp))
            {
                CATEGORY_BALANCE = temp;
            }

            // Reset before summing, because createChart runs on every change and this collection
            // is reused.
            AllDataToChart1.Clear();
            minBal = 0;

            decimal y;
            decimal This = 0;

            ObservableCollection<decimal> inc = new ObservableCollection<decimal>();
            foreach (var rb in BalanceRepInt)
            {
                This = 0;
                foreach (var transact in MainWindow.Transactions)
                {
                    // Decide whether we should use this transaction
                    if ((IsTransferCategory(transact.Category, transact.IE) == false && account == "All account") || account != "All account")
                    {
                        if (transact.Date >= rb.Begin && transact.Date <= rb.End && transact.IE == 0)
                        {
                            if(transact.Account == account || account == "All account")
                            {
                                This += transact.Price;
                            }
                        }
                    }
                }
                inc.Add(This);
            }
            // Keeps the income of the last range only; with the single range CreateIntervals
            // builds, that is the month's income.
            y = This;

            AllDataToChart1.Add(new AllDataToChart(CATEGORY_INCOME, inc));

            decimal exp = 0;

            ObservableCollection<decimal> exps = new ObservableCollection<decimal>();
            foreach (var rb in BalanceRepInt)
            {
                exp = 0;
                foreach (var transact in MainWindow.Transactions)
                {
                    // Decide whether we should use this transaction
                    if ((IsTransferCategory(transact.Category, transact.IE) == false && account == "All account") || account != "All account")
                    {
                        if (transact.Date >= rb.Begin && transact.Date <= rb.End && transact.IE == 1)
                        {
                            if (transact.Account == account || account == "All account")
                            {
                                exp += transact.Price;
                            }
                        }
                    }
                }
                exps.Add(exp);
            }            
            // The balance is that income less the last range's expense.
            y -= exp;

            AllDataToChart1.Add(new AllDataToChart(CATEGORY_EXPENSE, exps));

            ObservableCollection<decimal> ost = new ObservableCollection<decimal>();
            ost.Add(y);

            // minBal stays 0 unless the balance is negative, so the axis floor in DataToChart only
            // drops below zero for a loss.
            minBal = 0;
            foreach(var m in ost)
            {
                if (m < minBal)
                {
                    minBal = m;
                }
            }

            AllDataToChart1.Add(new AllDataToChart(CATEGORY_BALANCE, ost));
        }

        /// <summary>
        /// Turns each row of AllDataToChart1 into a ColumnSeries on Chart0 keyed by the range
        /// label, colours them in row order, sets the value format from the first currency's
        /// decimals, and sizes the axis. iValue tracks the largest positive value across all rows
        /// to pick the label style, and anyData records whether any value is non-zero.
        /// </summary>
        private void DataToChart()
        {
            string ChartTitle = "Income, expense, monthly balance";
            string NoData = "empty";

            if (MainWindow.Lang.TryGetValue("0461", out string temp))
            {
                ChartTitle = temp;
            }
            if (MainWindow.Lang.TryGetValue("0466", out temp))
            {
                NoData = temp;
            }            

            Chart0.Series.Clear();

            bool anyData = false;
            decimal iValue = 0;

            LAxis1.Maximum = null;
            // The axis title is the code of MainWindow.Currencies[0]; every amount is labelled in
            // that currency.
            LAxis1.Title = MainWindow.Currencies[0].Code;
            // A negative balance lowers the floor by a further 5% so the column does not touch the
            // edge: a minBal of -500 gives a minimum of -525.
            if (minBal < 0)
            {
                LAxis1.Minimum = Convert.ToDouble(minBal*(decimal)1.05);
            }
            else
            {
                LAxis1.Minimum = Convert.ToDouble(0);
            }

            List<LinearGradientBrush> RadList = new List<LinearGradientBrush>();
            RadList.Clear();

            Chart0.Title = ChartTitle;
            RadList.Add(RadGreen);
            RadList.Add(RadRed);
            RadList.Add(RadBlue);
            int RadListItem = 0;
            foreach (AllDataToChart Val in AllDataToChart1)
            {
                List<KeyValuePair<string, decimal>> Valy = new List<KeyValuePair<string, decimal>>();
                Valy.Clear();
                // One point per range; rows are indexed in step with BalanceRepInt, so each row
                // must hold at least as many values as there are ranges.
                for (int n = 0; n < BalanceRepInt.Count; n++)
                {
                    // Month-to-date labels read as the first day to the first day plus addDays in
                    // short date form; full months show the month name and year.
                    if (cboxMTB.IsChecked is true)
                    {
                        Valy.Add(new KeyValuePair<string, decimal>(
                             BalanceRepInt[n].Begin.ToString("d", cultInfo) + " - " + BalanceRepInt[n].Begin.AddDays(addDays).ToString("d", cultInfo),
                             Val.RowData[n]));
                    }
                    else
                    {
                        Valy.Add(new KeyValuePair<string, decimal>(
                             (string)BalanceRepInt[n].Begin.ToString("MMMM yyyy", cultInfo),
                             Val.RowData[n]));
                    }

                    if (anyData == false && Val.RowData[n] != 0)
                    {
                        anyData = true; // Detects displaying any chart data
                    }

                    // iValue starts at 0, so when every value is zero or negative it stays 0 and
                    // the high-value label style is picked.
                    if (Val.RowData[n] > iValue)
                    {
                        iValue = Val.RowData[n]; // Helps to detect decimal part view
                    }
                }

                // Each series gets its own point style: the next brush as background, and a value
                // format with Currencies[0].Dec decimals (0 to 4) and group separators, followed
                // by the currency code. Other Dec values add no format setter. Example: Dec 2 and
                // code USD show 1234.5 as 1,234.50 USD in an English culture.
                Style styleCol = new Style(typeof(ColumnDataPoint));
                styleCol.Setters.Add(new Setter(Control.BackgroundProperty, RadList[RadListItem++]));
                switch(MainWindow.Currencies[0].Dec)
                {
                    case 0:
                        {
                            styleCol.Setters.Add(new Setter(
                                DataPoint.DependentValueStringFormatProperty,
                                "{0:#,##0} " + MainWindow.Currencies[0].Code));
                            break;
                        }
                    case 1:
                        {
                            styleCol.Setters.Add(new Setter(
                                DataPoint.DependentValueStringFormatProperty,
                                "{0:#,##0.0} " + MainWindow.Currencies[0].Code));
                            break;
                        }
                    case 2:
                        {
                            styleCol.Setters.Add(new Setter(
                                DataPoint.DependentValueStringFormatProperty,
                                "{0:#,##0.00} " + MainWindow.Currencies[0].Code));
                            break;
                        }
                    case 3:
                        {
                            styleCol.Setters.Add(new Setter(
                                DataPoint.DependentValueStringFormatProperty,
                                "{0:#,##0.000} " + MainWindow.Currencies[0].Code));
                            break;
                        }
                    case 4:
                        {
                            styleCol.Setters.Add(new Setter(
                                DataPoint.DependentValueStringFormatProperty,
                                "{0:#,##0.0000} " + MainWindow.Currencies[0].Code));
                            break;
                        }
                }

                // Wraps the brush index back to 0 after the third series, so a fourth row would
                // reuse green.
                if(RadListItem > RadList.Count - 1)
                {
                    RadListItem = 0;
                }

                // Binds to the KeyValuePair properties: Key is the range label on the category
                // axis and Value is the amount.
                ColumnSeries cs = new ColumnSeries();
                cs.Title = (string)Val.RowName;
                cs.DependentValuePath = "Value";
                cs.IndependentValuePath = "Key";
                cs.ItemsSource = Valy;
                cs.DataPointStyle = styleCol;

                Chart0.Series.Add(cs);
            }

            // If no data for this month displays 'empty' otherwise maximum value
            if (anyData != true)
            {
                // With every value zero, the axis gets a fixed top of 25 so an empty chart still
                // shows a scale, and the title gains the localized no-data suffix. Otherwise
                // Maximum stays null, as set at the start, and the chart sizes it.
                LAxis1.Maximum = 25;
                if(anyData == false)
                {
                    Chart0.Title += " (" + NoData + ")";
                }
            }

            // Non-zero maxima under 25 use LowValueAxesStyle and everything else uses
            // HighValueAxesStyle; both are resource lookups, and FindResource throws if a key is
            // missing.
            if(iValue < 25 && iValue != 0)
            {
                LAxis1.AxisLabelStyle = (Style)FindResource("LowValueAxesStyle");
            }
            else
            {
                LAxis1.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");
            }
        }

        /// <summary>
        /// Replaces control texts with MainWindow.Lang entries where a key exists; a missing key
        /// leaves the text set in markup. For key 0455 only its presence matters: the button text
        /// is built from "Show " and the shown month name.
        /// </summary>
        private void SetLanguageText()
        {
            if (MainWindow.Lang.TryGetValue("0451", out string temp))
            {
                CM.Header = temp;
            }
            if (MainWindow.Lang.TryGetValue("0477", out temp))
            {
                CM2.Header = temp;
            }
            if (MainWindow.Lang.TryGetValue("0454", out temp))
            {
                btnPrev.ToolTip = temp;
            }
            if (MainWindow.Lang.TryGetValue("0455", out temp))
            {
                tblockBtnCurr.Text = "Show " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
            }
            if (MainWindow.Lang.TryGetValue("0456", out temp))
            {
                btnNext.ToolTip = temp;
            }
            if (MainWindow.Lang.TryGetValue("0102", out temp))
            {
                tblockOKBtn.Text = temp;
            }
            if (MainWindow.Lang.TryGetValue("2423", out temp))
            {
                cboxMTB.Content = temp;
            }
        }

        /// <summary>
        /// Контекстное меню 1
        /// </summary>
        private void ContextMenuSave(object sender, RoutedEventArgs e)
        {
            // Saves the chart as an image in the format picked in the dialog. FilterIndex is
            // 1-based in filter order: 2 is BMP, 3 JPEG, 4 GIF, 5 TIFF, and 1 or any other value
            // PNG. The bitmap is 96 DPI at the chart's actual size, truncated to whole pixels.
            string title = "Save Chart as image file...";
            if (MainWindow.Lang.TryGetValue("0451", out string temp))
            {
                title = temp;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog(); // Диалог выбора файла
            saveFileDialog.Title = title; // "Сохранить диаграмму в файл как изображение..."
            saveFileDialog.DefaultExt = "PNG";
            saveFileDialog.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            if (saveFileDialog.ShowDialog() == true)
            {
                // Сохраняет изображение в файл
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Default);
                bmp.Render(MonthlyRunBalChartC.AtOrigin(Chart0));

                // FileMode.Create overwrites an existing file of that name; the using block closes
                // the stream even if encoding throws.
                using (FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
                {
                    BitmapEncoder encoder;

                    if (saveFileDialog.FilterIndex == 2)
                    {
                        encoder = new BmpBitmapEncoder();
                    }
                    else if (saveFileDialog.FilterIndex == 3)
                    {
                        encoder = new JpegBitmapEncoder();
                    }
                    else if (saveFileDialog.FilterIndex == 4)
                    {
                        encoder = new GifBitmapEncoder();
                    }
                    else if (saveFileDialog.FilterIndex == 5)
                    {
                        encoder = new TiffBitmapEncoder();
                    }
                    else
                    {
                        encoder = new PngBitmapEncoder();
                    }

                    // A single frame gives a one-image file in the chosen format.
                    encoder.Frames.Add(BitmapFrame.Create(bmp));
                    encoder.Save(fileStream);
                }
            }
        }

        /// <summary>
        /// Контекстное меню 2
        /// </summary>
        private void ContextMenuSave2(object sender, RoutedEventArgs e)
        {
            // Copy to the clipboard

            var actualWidth = Chart0.ActualWidth;
            // Copies the chart to the clipboard as a bitmap. The chart is painted through a
            // VisualBrush into a fresh DrawingVisual at (0,0), so the image holds the chart alone,
            // without the offset it has inside the window. The bitmap size is the actual size
            // rounded to whole pixels.
            var actualHeight = Chart0.ActualHeight;
            var renderHeight = actualHeight;
            var renderWidth = actualWidth;

            var renderTarget = new RenderTargetBitmap(
                (int)Math.Round(renderWidth),
                (int)Math.Round(renderHeight),
                96d,
                96d,
                PixelFormats.Default);

            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                var visualBrush = new VisualBrush(Chart0);
                context.DrawRectangle(visualBrush, null, new Rect(new System.Windows.Point(), new System.Windows.Size(
                    actualWidth,
                    actualHeight)));
            }
            renderTarget.Render(visual);

            Clipboard.SetImage(renderTarget);
            return;
        }

        // Отделяет имя файла от пути к файлу
        private string RemoveFileName(string FileName)
        {
            // Returns the text before the last backslash, or an empty string when there is none.
            // Example: "charts\a.png" gives "charts", while "a.png" gives an empty string.
            string Path = string.Empty;

            int LastSlashInFileName = FileName.LastIndexOf('\\');
            if (LastSlashInFileName != -1)
            {
                Path = FileName.Remove(LastSlashInFileName, FileName.Length - LastSlashInFileName);
            }

            return Path;
        }

        /// <summary>
        /// Moves one month back. addDays is then recomputed for that month before the title is
        /// built, because the month-to-date end date in the title depends on it; createChart
        /// redraws last.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            // Текст заголовка окна
            string Account = "Account";
            if (MainWindow.Lang.TryGetValue("9905", out string temp))
            {
                Account = temp;
            }

            MonthCorrection--;
            GenerateDays();
            if (cboxMTB.IsChecked is true)
            {
                // The month-to-date title shows the first day to the first day plus addDays in
                // short date form, then the account; e.g. the 1st to the 10th when today is the
                // 10th.
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + Account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + Account + ": " + accountName;
            }
            
            createChart();
        }

        /// <summary>
        /// Returns to the base month by zeroing the offset, then takes the same steps as
        /// btnPrev_Click.
        /// </summary>
        private void btnCurr_Click(object sender, RoutedEventArgs e)
        {
            // Текст заголовка окна
            string Account = "Account";
            if (MainWindow.Lang.TryGetValue("9905", out string temp))
            {
                Account = temp;
            }

            MonthCorrection = 0;
            GenerateDays();
            if (cboxMTB.IsChecked is true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + Account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + Account + ": " + accountName;
            }

            createChart();
        }

        /// <summary>
        /// Moves one month forward; addDays is capped by the new month's length, so in a shorter
        /// month the range ends on its last day at most.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Текст заголовка окна
            string Account = "Account";
            if (MainWindow.Lang.TryGetValue("9905", out string temp))
            {
                Account = temp;
            }

            MonthCorrection++;
            GenerateDays();
            if (cboxMTB.IsChecked is true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + Account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + Account + ": " + accountName;
            }

            createChart();
        }

        /// <summary>
        /// Runs when the month-to-date box is ticked; only the title format and the interval end
        /// change, since addDays is already set for the shown month.
        /// </summary>
        private void cboxMTB_Checked(object sender, RoutedEventArgs e)
        {
            // Текст заголовка окна
            string Account = "Account";
            if (MainWindow.Lang.TryGetValue("9905", out string temp))
            {
                Account = temp;
            }

            if (cboxMTB.IsChecked is true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + Account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + Account + ": " + accountName;
            }

            createChart();
        }

        /// <summary>
        /// Same body as cboxMTB_Checked; once the box is cleared, the IsChecked test picks the
        /// full-month title.
        /// </summary>
        private void cboxMTB_Unchecked(object sender, RoutedEventArgs e)
        {
            // Текст заголовка окна
            string Account = "Account";
            if (MainWindow.Lang.TryGetValue("9905", out string temp))
            {
                Account = temp;
            }

            if (cboxMTB.IsChecked is true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + Account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + Account + ": " + accountName;
            }

            createChart();
        }

        /// <summary>
        /// Marking the event handled stops the chart's context menu from opening for a non-pro
        /// MainWindow.
        /// </summary>
        private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (MainWindow.isProVersion != true)
            {
                e.Handled = true;
            }
        }
                
        /// <summary>
        /// Prints Chart0 as it is laid out on screen, with an empty job description; cancelling the
        /// dialog prints nothing.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            if (pd.ShowDialog() == true)
            {
                pd.PrintVisual(Chart0, "");
            }
        }

        private void hlLinkIconSet1_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                // Asks Process.Start to open the month-to-date explanation page; any exception is
                // swallowed, so a failed launch leaves the window as it is.
                Process.Start("http://en.wikipedia.org/wiki/Month-to-date");
            }
            catch
            {
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey carries the key only when it is pressed with Alt, so each Alt and minus
            // press shrinks the window by a factor of 1.1; e.g. 660 by 440 becomes 600 by 400.
            if(e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// Index 0 maps to the fixed all-accounts key whatever text it displays, so filtering in
        /// CreateData does not depend on the language; any other entry is an account name matched
        /// against transaction Account values.
        /// </summary>
        private void cboxAcc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            accountName = cboxAcc.SelectedItem.ToString();
            if (cboxAcc.SelectedIndex == 0)
            {
                account = "All account";
            }
            else
            {
                account = cboxAcc.SelectedItem.ToString();
            }

            // Текст заголовка окна
            string Account = "Account";
            if (MainWindow.Lang.TryGetValue("9905", out string temp))
            {
                Account = temp;
            }

            if (cboxMTB.IsChecked is true)
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo) + "   " + Account + ": " + accountName;
            }
            else
            {
                WinTitle.Text = WindowFunctionTitle + ": " +
                        MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo) + "   " + Account + ": " + accountName;
            }

            createChart();
        }

        /// <summary>
        /// Returns true when any category with the given name and type has a Number above 10000,
        /// which CreateData treats as a transfer and leaves out of all-accounts totals. A name that
        /// is not found, or is found only with another type or a lower Number, returns false.
        /// </summary>
        public bool IsTransferCategory(string category, byte catType)
        {
            bool IsTransferCategory = false;
            foreach (var Value in MainWindow.TransCategories)
            {
                if (Value.Name == category)
                {
                    if(Value.Number > 10000 && Value.CategoryType == catType)
                    {
                        IsTransferCategory = true;
                        break;
                    }
                }
            }
            return IsTransferCategory;
        }
    }
}
