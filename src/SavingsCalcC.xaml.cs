/*
 * Projects how savings grow year by year from a start year, a number of years, an initial
 * investment, a monthly saving and an annual interest rate, and shows the result as a table and as
 * a line chart. The generate handler, which is also run when Return is pressed in any input, fills
 * empty inputs with defaults and reads the controls into the rate and year fields. It then
 * rebuilds the static Savings list, and only after that redraws the list view and the chart from
 * it. Header and label text comes from MainWindow.Lang with English fallbacks, and the table's
 * columns are later found again by those same header strings. Chart export is hidden outside the
 * pro version, and the window size is stored in MainWindow.winSizes on closing.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using System.Windows.Input;

using System.IO;
using System.Windows.Media.Imaging;

#endregion

namespace obbevan
{
    public partial class SavingsCalcC : Window
    {
        /// <summary>
        /// Being static, this list is shared by every instance of the window; each calculation
        /// clears and refills it, so it only ever holds the last run.
        /// </summary>
        static public List<SavingsData> Savings = new List<SavingsData>();
        /// <summary>
        /// Annual growth factor, rate / 100 + 1; a rate of 5 gives 1.05.
        /// </summary>
        private decimal Ra; 
        /// <summary>
        /// Monthly growth factor, rate / 100 / 12 + 1; a rate of 5 gives about 1.0041667.
        /// CalculateData uses it only to test for a zero rate.
        /// </summary>
        private decimal Rm;
        private int SYear;
        /// <summary>
        /// Last year of the projection, inclusive, so a run of N years produces N + 1 rows.
        /// </summary>
        private int EYear;
        /// <summary>
        /// Prefix for the width and height keys in MainWindow.winSizes; "W" or "H" is appended.
        /// </summary>
        public String WinName = "SavingsCalcC";
        public String documentFileName = "";

        public SavingsCalcC()
        {
            InitializeComponent();
        }
            
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void VersionSetup()
        {
            // Outside the pro version the export button and both chart context menu items are
            // hidden.
            if (!MainWindow.isProVersion)
            {
                btnExport.Visibility = Visibility.Hidden;
                CM.Visibility = Visibility.Hidden;
                CM2.Visibility = Visibility.Hidden;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // SetLanguageText must run first, because it creates the GridView that LoadDataToList
            // later casts and scans.
            VersionSetup();

            SetLanguageText();

            // Defaults are the current year, 10 years, no initial investment, no monthly saving
            // and a 5 percent rate.
            lblSYear.Value = DateTime.Today.Year;
            lblYears.Value = 10;
            tboxIInvestment.Text = "0";
            tboxMSavings.Text = "0";
            tboxIRate.Text = "5";
            this.tiChart.IsSelected = true;

            // The chart tab starts selected, so export stays hidden until the table tab gets
            // focus.
            btnExport.Visibility = Visibility.Hidden;
        }

        private void SetLanguageText()
        {
            // Set header text of the table
            String h1 = "Year";
            String h2 = "Additions";
            String h3 = "Interest";
            String h4 = "Balance";

            String tmpStr1 = "";
            String tmpStr2 = "";
            String tmpStr3 = "";
            String tmpStr4 = "";

            if (MainWindow.Lang.TryGetValue("2113", out tmpStr1))
                h1 = tmpStr1;
            if (MainWindow.Lang.TryGetValue("2114", out tmpStr2))
                h2 = tmpStr2;
            if (MainWindow.Lang.TryGetValue("2115", out tmpStr3))
                h3 = tmpStr3;
            if (MainWindow.Lang.TryGetValue("2116", out tmpStr4))
                h4 = tmpStr4;

            // Builds the four columns with auto width (NaN) and no cell template; LoadDataToList
            // attaches the templates once data exists.
            GridView gridView1 = new GridView();
            gridView1.AllowsColumnReorder = true;

            gridView1.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle =
                  (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = h1,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle =
                  (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = h2,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle =
                   (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = h3,
                Width = Double.NaN
            });
            gridView1.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle =
                  (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = h4,
                Width = Double.NaN
            });

            lviewTable.View = gridView1;

            // Set all other text controls
            String tmpStr = "";
            // Each lookup changes a control only when the key exists, so a missing translation
            // leaves the control's existing text in place.
            if (MainWindow.Lang.TryGetValue("0282", out tmpStr)) // Saving Calculator
                tblockWinTitle.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2103", out tmpStr)) // Calculator Settings
                tblockCalcSet.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2130", out tmpStr)) // Refresh
                tblockRefreshBtn.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2104", out tmpStr)) // Investment start year
                tblockStartYear.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2105", out tmpStr)) // Years of investment
                tblockYearsInv.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2106", out tmpStr)) // Initial investment
                tblockInitInv.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2107", out tmpStr)) // Monthly savings
                tblockMonthlySav.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2108", out tmpStr)) // Expected interest rate
                tblockExpIntRate.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2109", out tmpStr)) // Compounding annually
                tblockCompAnn.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2110", out tmpStr)) // Results
                tblockResults.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("0106", out tmpStr)) // Close
                tblockCloseBtn.Text = tmpStr;

            if (MainWindow.Lang.TryGetValue("2111", out tmpStr)) // Table
                tiTable.Header = tmpStr;

            if (MainWindow.Lang.TryGetValue("2112", out tmpStr)) // Chart
                tiChart.Header = tmpStr;

            if (MainWindow.Lang.TryGetValue("0451", out tmpStr)) // Save Chart as image file...
                CM.Header = tmpStr;

            if (MainWindow.Lang.TryGetValue("0477", out tmpStr)) // Copy Chart to the clipboard
                CM2.Header = tmpStr;

            if (MainWindow.Lang.TryGetValue("2417", out tmpStr)) // Export
                tblockExportBtn.Text = tmpStr;
        }

        // -------------------------------------------------------------------
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            // Check NULL conditions
            if (lblSYear.Value == null)
                lblSYear.Value = lblSYear.Minimum;
            // Empty inputs are replaced with the control minimum or zero, so the conversions that
            // follow have a value to work on.
            if (lblYears.Value == null)
                lblYears.Value = lblYears.Minimum;

            if (tboxIInvestment.Value == null)
                tboxIInvestment.Value = 0;

            if (tboxMSavings.Value == null)
                tboxMSavings.Value = 0;

            if (tboxIRate.Value == null)
                tboxIRate.Value = 0;

            // The order matters: the fields feed CalculateData, and both views read the Savings
            // list it builds.
            LoadControlDataToVars();
            CalculateData();
            LoadDataToList();
            LoadDataToChart();
            
            // Export becomes usable only after at least one calculation has filled Savings.
            btnExport.IsEnabled = true;
        }

        private void LoadControlDataToVars()
        {
            // Reads the rate from the text, so text that is not a number makes Convert.ToDecimal
            // throw a FormatException; "5" becomes 0.05 + 1 = 1.05.
            Ra = Convert.ToDecimal(tboxIRate.Text) / 100M + 1M;
            Rm = Convert.ToDecimal(tboxIRate.Text) / 100M / 12 + 1M;
            SYear = Convert.ToInt32(lblSYear.Value);
            // A start year Y with 10 years gives EYear = Y + 10.
            EYear = SYear + Convert.ToInt32(lblYears.Value);
        }

        private void CalculateData()
        {
            decimal interest = 0;

            Savings.Clear();
            // The first row adds the initial investment plus twelve monthly savings, and takes
            // interest on the initial investment only. With 1000 initial, 100 monthly and 5
            // percent this gives additions 2200, interest 50 and balance 1000 * 1.05 + 1200 =
            // 2250.
            Savings.Add(new SavingsData(SYear, Convert.ToDecimal(tboxIInvestment.Text) + Convert.ToDecimal(tboxMSavings.Text) * 12, Convert.ToDecimal(tboxIInvestment.Text) * (Ra - 1), Convert.ToDecimal(tboxIInvestment.Text) * Ra + Convert.ToDecimal(tboxMSavings.Text) * 12));

            // With zero years EYear equals SYear, so the loop is skipped and only the first row
            // exists.
            for (int i = SYear + 1; i <= EYear; i++)
            {
                // At a zero rate both factors equal 1 and interest is set to 0. Otherwise it is
                // the previous balance times the rate; continuing the example, 2250 * 0.05 =
                // 112.5.
                if (Rm != 1 && Ra != 1)
                    interest = Savings[Savings.Count - 1].Balance * (Ra - 1);
                else
                    interest = 0;

                // Middle years add twelve months of saving to the previous balance plus interest,
                // for example 2250 + 112.5 + 1200 = 3562.5. The final year adds only interest,
                // with no new savings.
                if (i != EYear)
                    Savings.Add(new SavingsData(i, Convert.ToDecimal(tboxMSavings.Text) * 12, interest, Convert.ToDecimal(tboxMSavings.Text) * 12 + interest + Savings[Savings.Count - 1].Balance));
                else
                    Savings.Add(new SavingsData(i, 0m, interest, interest + Savings[Savings.Count - 1].Balance));

            }
        }

        /// <summary>
        /// Looks the header texts up again so that each column can be matched to its right-aligned
        /// cell template by header.
        /// </summary>
        private void LoadDataToList()
        {
            // Set header text of the table
            String h1 = "Year";
            String h2 = "Additions";
            String h3 = "Interest";
            String h4 = "Balance";

            String tmpStr1 = "";
            String tmpStr2 = "";
            String tmpStr3 = "";
            String tmpStr4 = "";

            if (MainWindow.Lang.TryGetValue("2113", out tmpStr1))
                h1 = tmpStr1;
            if (MainWindow.Lang.TryGetValue("2114", out tmpStr2))
                h2 = tmpStr2;
            if (MainWindow.Lang.TryGetValue("2115", out tmpStr3))
                h3 = tmpStr3;
            if (MainWindow.Lang.TryGetValue("2116", out tmpStr4))
                h4 = tmpStr4;

            // Rows are added to Items directly, not through ItemsSource, so the old rows have to
            // be cleared before each refill.
            lviewTable.Items.Clear();

            GridView gv = (GridView)lviewTable.View;

            foreach (GridViewColumn gvc in gv.Columns)
            {
                if (gvc.Header == h1)
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_SavCY");
                else if (gvc.Header == h2)
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_SavCA");
                else if (gvc.Header == h3)
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_SavCI");
                else if (gvc.Header == h4)
                    gvc.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_SavCB");
                else
                {
                    // For a column whose header matches none of the four, setting the width to its
                    // actual width and back to NaN makes it auto-size again.
                    if (Double.IsNaN(gvc.Width))
                        gvc.Width = gvc.ActualWidth;
                    gvc.Width = Double.NaN;
                }
            }

            foreach (var item in Savings)
            {
                // Each row is an anonymous object: the year stays a number, while the money values
                // become formatted strings through StringToCurrency.
                this.lviewTable.Items.Add(new
                {
                    A = item.Year,
                    B = StringToCurrency(item.Additions),
                    C = StringToCurrency(item.Interest),
                    D = StringToCurrency(item.Balance)
                });
            }
        }

        private void LoadDataToChart()
        {
            String h4 = "Balance";

            String tmpStr4 = "";

            if (MainWindow.Lang.TryGetValue("2116", out tmpStr4))
                h4 = tmpStr4;

            // Radial gradient used as the fill of each data point on the chart.
            RadialGradientBrush radialGrBrush = new RadialGradientBrush();
            radialGrBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 157, 194, 179), 0));
            radialGrBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 29, 117, 84), 1));
            radialGrBrush.GradientOrigin = new Point(-0.1, -0.1);
            radialGrBrush.Center = new Point(0.075, 0.015);
            radialGrBrush.RadiusX = 1.05;
            radialGrBrush.RadiusY = 0.9;

            Chart0.Title = h4;
            LAxis0.Title = h4;

            Chart0.Visibility = System.Windows.Visibility.Visible;
            // Clearing the series first means that generating again replaces the line instead of
            // adding a second one.
            Chart0.Series.Clear();

            List<KeyValuePair<string, decimal>> dataTmp1 =
                new List<KeyValuePair<string, decimal>>();

            dataTmp1.Clear();
            // Tracks the largest balance, starting from zero, to choose the axis label style
            // further down.
            decimal maxVal = 0.00M;
            foreach (var item in Savings)
            {
                dataTmp1.Add(new KeyValuePair<string, decimal>(item.Year.ToString(), item.Balance));
                if (item.Balance > maxVal)
                    maxVal = item.Balance;
            }

            Style pointStyle = new Style(typeof(LineDataPoint));
            pointStyle.Setters.Add(new Setter(Control.BackgroundProperty, radialGrBrush));
            // Point values are shown with thousands separators and no decimals, so 3562.5 appears
            // as 3,562 or 3,563 depending on rounding.
            pointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0}"));

            LineSeries series = new LineSeries();
            // The legend title is fixed in English, unlike the chart and axis titles set above.
            series.Title = "Balance";
            series.DependentValuePath = "Value";
            series.IndependentValuePath = "Key";
            series.ItemsSource = dataTmp1;
            series.DataPointStyle = pointStyle;

            Chart0.Series.Add(series);

            // Balances that all stay below 25 use the low-value axis label style, and anything
            // larger uses the high-value style.
            if (maxVal < 25)
                LAxis0.AxisLabelStyle = (Style)this.FindResource("LowValueAxesStyle");
            else
                LAxis0.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
        }

        private String StringToCurrency(decimal sum)
        {
            // Uses the current culture's group and decimal separators; 3562.5 becomes "3,562.50"
            // in an English culture.
            String tmpStr = sum.ToString("#,##0.00");

            return tmpStr;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The size is stored only in the normal state, so a maximized or minimized size is
            // never saved. The Remove calls come first so that Add does not hit a key that already
            // exists.
            if (this.WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        private void ContextMenuSave_Chart0(Object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            dlg.Title = "Save Chart as image file...";
            dlg.DefaultExt = "PNG";
            dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            // The filter index starts at 1, and index 1 or any other value not matched below falls
            // through to PNG.
            if (dlg.ShowDialog() == true)
            {
                // Renders the chart at 96 DPI, with its actual size cut down to whole pixels.
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)Chart0.ActualWidth,
                                                                (int)Chart0.ActualHeight,
                                                                96d, 96d,
                                                                PixelFormats.Default);
                rtb.Render(Chart0);

                // FileMode.Create replaces a file that already exists under the chosen name.
                using (var fs = new FileStream(dlg.FileName, FileMode.Create))
                {
                    BitmapEncoder enc;
                    if (dlg.FilterIndex == 2)
                        enc = new BmpBitmapEncoder();
                    else if (dlg.FilterIndex == 3)
                        enc = new JpegBitmapEncoder();
                    else if (dlg.FilterIndex == 4)
                        enc = new GifBitmapEncoder();
                    else if (dlg.FilterIndex == 5)
                        enc = new TiffBitmapEncoder();
                    else
                        enc = new PngBitmapEncoder();

                    enc.Frames.Add(BitmapFrame.Create(rtb));
                    enc.Save(fs);
                }
            }
        }

        private void ContextMenuSave2(Object sender, RoutedEventArgs e)
        {
            var width = Chart0.ActualWidth;
            var height = Chart0.ActualHeight;

            var rtb = new RenderTargetBitmap(
                (int)Math.Round(width),
                (int)Math.Round(height),
                96d, 96d,
                PixelFormats.Default);

            // Drawing the chart through a VisualBrush into a new visual places it at the origin,
            // so its position inside the window does not shift or crop the copied image.
            var dv = new DrawingVisual();
            using (var dc = dv.RenderOpen())
            {
                var vb = new VisualBrush(Chart0);
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
            }
            rtb.Render(dv);

            Clipboard.SetImage(rtb);
        }

        /// <summary>
        /// Returns the part of the path before the last backslash, so "dir\chart.png" gives "dir";
        /// a name with no backslash gives an empty string.
        /// </summary>
        String RemoveFileName(String FileName)
        {
            String finalDir = "";
            int posn = FileName.LastIndexOf('\\');
            if (posn != -1)
                finalDir = FileName.Remove(posn, FileName.Length - posn);

            return finalDir;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportCalcWinC expWin = new ExportCalcWinC();    
            double winWidth = 0;
            double winHeight = 0;

            // Restores the export window's last saved size, found under that window's own WinName
            // keys.
            if (MainWindow.winSizes.TryGetValue(expWin.WinName + "W", out winWidth))
                expWin.Width = winWidth;
            if (MainWindow.winSizes.TryGetValue(expWin.WinName + "H", out winHeight))
                expWin.Height = winHeight;

            expWin.CalcType = 0;
            expWin.Owner = this;
            // The window opens modally with this window as owner, so the call returns only after
            // it is closed.
            expWin.ShowDialog();
        }

        private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the chart context menu from opening outside the pro
            // version.
            if (!MainWindow.isProVersion)
                e.Handled = true;
        }

        private void tiTable_GotFocus_1(object sender, RoutedEventArgs e)
        {
            // Export is offered only while the table tab has focus.
            btnExport.Visibility = Visibility.Visible;
        }

        private void tiChart_GotFocus_1(object sender, RoutedEventArgs e)
        {
            btnExport.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Return recalculates; the null arguments are fine because the generate handler does not
        /// use them.
        /// </summary>
        private void lblSYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Button click
            if (e.Key == Key.Return)
                btnGenerate_Click(this, null);
        }

        private void lblYears_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Button click
            if (e.Key == Key.Return)
                btnGenerate_Click(this, null);
        }

        private void tboxIInvestment_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Button click
            if (e.Key == Key.Return)
                btnGenerate_Click(this, null);

            //Close window
            if (tboxIInvestment.IsOpen == false && e.Key == Key.Escape)
                this.Close();

            //Open calculator
            if (tboxIInvestment.IsOpen == false)
            {
                // An arithmetic key on the numeric keypad opens the calculator popup, seeded with
                // the current value.
                if (e.Key == Key.Multiply ||
                    e.Key == Key.Divide ||
                    e.Key == Key.Add ||
                    e.Key == Key.Subtract)
                {
                    tboxIInvestment.IsOpen = true;
                    tboxIInvestment.DisplayText = tboxIInvestment.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Works the same way as the initial investment handler: Return recalculates, Escape
        /// closes, and operator keys open the calculator.
        /// </summary>
        private void tboxMSavings_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Button click
            if (e.Key == Key.Return)
                btnGenerate_Click(this, null);

            //Close window
            if (tboxMSavings.IsOpen == false && e.Key == Key.Escape)
                this.Close();

            //Open calculator
            if (tboxMSavings.IsOpen == false)
            {
                if (e.Key == Key.Multiply ||
                    e.Key == Key.Divide ||
                    e.Key == Key.Add ||
                    e.Key == Key.Subtract)
                {
                    tboxMSavings.IsOpen = true; 
                    tboxMSavings.DisplayText = tboxMSavings.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Same key handling as the other two numeric inputs.
        /// </summary>
        private void tboxIRate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Button click
            if (e.Key == Key.Return)
                btnGenerate_Click(this, null);

            //Close window
            if (tboxIRate.IsOpen == false && e.Key == Key.Escape)
                this.Close();

            //Open calculator
            if (tboxIRate.IsOpen == false)
            {
                if (e.Key == Key.Multiply ||
                    e.Key == Key.Divide ||
                    e.Key == Key.Add ||
                    e.Key == Key.Subtract)
                {
                    tboxIRate.IsOpen = true;
                    tboxIRate.DisplayText = tboxIRate.Value.ToString();
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey is set while Alt is held, so Alt+minus shrinks the window by a factor of
            // 1.1; a width of 1100 becomes 1000.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }

    /// <summary>
    /// One row per year of the projection. Balance is the amount at the end of that year, and the
    /// next year's interest is calculated from it.
    /// </summary>
    public class SavingsData
    {
        public SavingsData(int year, decimal additions, decimal interest, decimal balance)
        {
            this.Year = year;
            this.Additions = additions;
            this.Interest = interest;
            this.Balance = balance;
        }

        public int Year { get; set; }

        public decimal Additions { get; set; }

        public decimal Interest { get; set; }

        public decimal Balance { get; set; }
    }
}
