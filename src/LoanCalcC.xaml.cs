/*
 * Builds a fixed-rate loan repayment schedule in a WPF window and shows it as a month-by-month
 * table and a chart of yearly balances. Generating copies the amount, rate, term and first year
 * from the input controls into fields. It then fills the shared Loans list with one row per
 * payment and Balances with one summary per year, and draws both views from them; each step reads
 * what the one before it wrote, so the order is fixed. Labels come from MainWindow.Lang with
 * English fallbacks, and window sizes are kept in MainWindow.winSizes. In the free version the
 * export button and the chart's menu items are hidden.
 */
namespace obbevan
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;


    // Display a DataReport about a DataSource (Mortgage or Loan Calculator )
    using System.Windows.Media.Imaging;  // For RenderTargetBitmap and bitmap encoders.   
    using System.IO;                     // For FileStream.   
    using System.ComponentModel;         // For (e As ComponentModel.CancelEventArgs).   
    using Microsoft.Win32;               // For SaveFileDialog.   

    // https://www.microsoft.com/en-us/download/details.aspx?id=9227

    using System.Windows.Controls.DataVisualization;   // Chart(AreaChart not contained in WPFToolKit.dll)
    using System.Windows.Controls.DataVisualization.Charting;

  
    /// <summary>
    /// One row of the schedule: a single monthly payment split into principal and interest, plus
    /// the balance left after that payment.
    /// </summary>
    public class LoanData
    {
        public LoanData(int year, int month, decimal principal, decimal interest, decimal balance)
        {
            Year = year;
            Month = month;
            Principal = principal;
            Interest = interest;
            Balance = balance;
        }

        public int Year { get; set; }
        public int Month { get; set; }
        public decimal Principal { get; set; }
        public decimal Interest { get; set; }
        public decimal Balance { get; set; }
    }

    // Loan data storage.  
    public partial class LoanCalcC : Window
    {
        /// <summary>
        /// Static, so every open LoanCalcC window shares one list; CalculateData clears and refills
        /// it, and LoadDataToList reads it through the class name.
        /// </summary>
        public static List<LoanData> Loans = new List<LoanData>();

        /// <summary>
        /// Prefix for the keys under which Window_Closing stores this window's size in
        /// MainWindow.winSizes, as "LoanCalcC" plus "W" or "H".
        /// </summary>
        public string WinName = "LoanCalcC";

        // Variable for calculation.
        private decimal Ra;
        /// <summary>
        /// Ra and Rm are growth factors: one plus the annual rate and one plus the monthly rate. Rm
        /// minus one is the monthly interest rate used throughout CalculateData, while Ra is only
        /// used to detect a zero rate.
        /// </summary>
        private decimal Rm;
        /// <summary>
        /// Inputs copied from the controls by LoadControlDataToVars; CalculateData reads only these
        /// fields, never the controls.
        /// </summary>
        private int FPYear;
        private int FPMonth;
        private decimal LAmount;
        private int LTerm;

        // Data storage.
        private List<YearData> Balances = new List<YearData>();

        // Holder for documentFileName  
        public string documentFileName = "";

        public LoanCalcC()
        {
            InitializeComponent();
        }

        // TITLEBAR: Close the window.
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        // TITLEBAR: MOVE WINDOW
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        // Button to close the window
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // Window sets up for PRO or Free version.
        private void VersionSetup()
        {
            // Free version: hides export and both chart menu items; Chart0_ContextMenuOpening also
            // cancels the menu as a second guard.
            if (MainWindow.isProVersion == false)
            {
                // Free version of the YMG can not use the export button  
                btnExport.Visibility = System.Windows.Visibility.Collapsed;
                // If Free Version of YMG Set ContextMenu?.Visibility = System.Windows.Visibility.Collapsed of the 
                // Chart0, to stop the save method being used.   
                CM.Visibility = System.Windows.Visibility.Collapsed;
                CM2.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        // Window control for resize and layout of fields [or content items].
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Window sets up for PRO or Free version.
            VersionSetup();

            // Translations.
            SetLanguageText();

            // Defaults on load are the current year, 15 years, 50,000 and 7%; nothing is
            // calculated until Generate or Enter.
            lblFYear.Value = DateTime.Today.Year;
            lblYears.Value = 15;
            tboxAmount.Text = "50000";
            tboxIRate.Text = "7";

            // The Chart tab starts selected, so the export button starts hidden to match, since
            // only tiTable_GotFocus shows it.
            tiChart.IsSelected = true;
            btnExport.Visibility = System.Windows.Visibility.Collapsed;

        }

        // http://www.wpftoolkit.com/UpDownBase.html

        private void SetLanguageText()
        {
            /* Languages */

            /* DataGrid column names. */
            string s1 = "Year"; string s2 = "Month"; string s3 = "Principal"; string s4 = "Interest"; string s5 = "Balance";

            // Each key is looked up in MainWindow.Lang, and a missing key keeps the English
            // default; LoadDataToList repeats these lookups to find the columns again by header.
            if (MainWindow.Lang.TryGetValue("2113", out string r)) { s1 = r; } // Year
            if (MainWindow.Lang.TryGetValue("0403", out string r1)) { s2 = r1; } // Month
            if (MainWindow.Lang.TryGetValue("2128", out string r2)) { s3 = r2; } // Principal
            if (MainWindow.Lang.TryGetValue("2115", out string r3)) { s4 = r3; } // Interest
            if (MainWindow.Lang.TryGetValue("2116", out string r4)) { s5 = r4; } // Balance


            // Five auto-width columns (Width NaN) built in code; their cell templates are assigned
            // later in LoadDataToList by matching these header strings.
            GridView myGridView = new GridView();
            myGridView.AllowsColumnReorder = true;

            myGridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = s1, Width = double.NaN
            });

            myGridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = s2,
                Width = double.NaN
            });

            myGridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = s3,
                Width = double.NaN
            });

            myGridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = s4,
                Width = double.NaN
            });

            myGridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = s5,
                Width = double.NaN
            });

            lviewTable.View = myGridView;



            /* Labels and Buttons. */
            if (MainWindow.Lang.TryGetValue("0284", out string r5)) { tblockWinTitle.Text = r5; } // Window Titlebar 
            /* Tool Menus */
            if (MainWindow.Lang.TryGetValue("2103", out string r6)) { tblockCalcSet.Text = r6; }   // "Calculator Settings"
            if (MainWindow.Lang.TryGetValue("2130", out string r7)) { tblockRefreshBtn.Text = r7; } // Regenerate 

            if (MainWindow.Lang.TryGetValue("2123", out string r8)) { tblockLoanAmount.Text = r8; }  // "Loan Amount:"
            if (MainWindow.Lang.TryGetValue("2124", out string r9)) { tblockLoanTerm.Text = r9; } // "Loan Term; (Years)"
            if (MainWindow.Lang.TryGetValue("2125", out string r10)) { tblockIntRate.Text = r10; }   // "Interest Rate (%)"
            if (MainWindow.Lang.TryGetValue("2126", out string r11)) { tblockFPYear.Text = r11; } // "First Payment Year"
            if (MainWindow.Lang.TryGetValue("2127", out string r12)) { tblockMPaymentT.Text = r12; } // "Monthly Payment:"

            if (MainWindow.Lang.TryGetValue("2110", out string r13)) { tblockResults.Text = r13; }  //  "Loan Results"

            if (MainWindow.Lang.TryGetValue("0106", out string r14)) { tblockCloseBtn.Text = r14; } // "Close"


            /* Data and Chart are tabs. */
            if (MainWindow.Lang.TryGetValue("2111", out string r15)) { tiTable.Header = r15; } // "Data"
            if (MainWindow.Lang.TryGetValue("2112", out string r16)) { tiChart.Header = r16; }  // "Chart"

            /* Contextmenu bound to Chart */
            if (MainWindow.Lang.TryGetValue("0451", out string r17)) { CM.Header = r17; }  // Save Chart
            if (MainWindow.Lang.TryGetValue("0477", out string r18)) { CM2.Header = r18; }  // Copy Chart

            // Key 2110 also fills tblockResults above, so both text blocks show the same string.
            if (MainWindow.Lang.TryGetValue("2110", out string r19)) { tblockRes.Text = r19; } // Loan Results.
            if (MainWindow.Lang.TryGetValue("2417", out string r20)) { tblockExportBtn.Text = r20; } // Export button text 


        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            // Empty inputs are replaced before anything is parsed: term and first year with the
            // control's minimum, amount and rate with zero.
            if (lblYears.Value == null)
            {
                lblYears.Value = lblYears.Minimum;
            }
            if (lblFYear.Value == null)
            {
                lblFYear.Value = lblFYear.Minimum;
            }

            if (tboxAmount.Value == null)
            {
                tboxAmount.Value = 0;
            }
            if (tboxIRate.Value == null)
            {
                tboxIRate.Value = 0;
            }

            LoadControlDataToVars();
            CalculateData();
            LoadDataToList();
            LoadDataToChart();
            // Export becomes usable only once a schedule has been generated.
            btnExport.IsEnabled = true;
        }

        private void LoadControlDataToVars()
        {
            // Parsed from Text with the current culture, not from Value. Example: a rate of 7
            // gives Ra = 1.07 and Rm = 1 + 7/1200 ≈ 1.0058333.
            Ra = 1 + Convert.ToDecimal(tboxIRate.Text) / 100;
            Rm = 1 + Convert.ToDecimal(tboxIRate.Text) / 100 / 12;
            FPYear = Convert.ToInt32(lblFYear.Value);
            LAmount = Convert.ToDecimal(tboxAmount.Text);
            LTerm = Convert.ToInt32(lblYears.Value);
        }

        /// <summary>
        /// Rebuilds Loans, one row per payment, and Balances, one entry per year, from the fields.
        /// A term of zero makes the payment's divisor zero, and decimal division then throws
        /// DivideByZeroException.
        /// </summary>
        private void CalculateData()
        {
            Loans.Clear();
            Balances.Clear();

            int PaymentCount = LTerm * 12;
            decimal MPayment;
          
            // Ra is 1 only when the rate is zero, where the annuity formula would divide zero by
            // zero; the plain split is used instead, e.g. 50,000 over 180 payments gives about
            // 277.78 a month.
            if (Ra != 1)
            {
                // Annuity payment L·Rm^n / ((Rm^n − 1)/(Rm − 1)), which equals
                // L·r·(1+r)^n/((1+r)^n − 1) with r = Rm − 1; the power is taken in double.
                // Example: 50,000 at 7% for 15 years, n = 180, Rm^180 ≈ 2.8489, so the payment is
                // ≈ 291.67 × 2.8489 / 1.8489 ≈ 449.41.
                MPayment = LAmount * Convert.ToDecimal(Math.Pow(Convert.ToDouble(Rm), PaymentCount)) / ((Convert.ToDecimal(Math.Pow(Convert.ToDouble(Rm), PaymentCount)) - 1) / (Rm - 1));
            }
            else
            {
                MPayment = LAmount / PaymentCount;
            }
            tblockMPayment.Text = StringToCurrency(MPayment);


            // Month 1 works from the full amount: interest 50,000 × 0.0058333 ≈ 291.67, principal
            // 449.41 − 291.67 = 157.74, balance 49,842.26.
            Loans.Add(new LoanData(FPYear, 1, MPayment - LAmount * (Rm - 1), LAmount * (Rm - 1), LAmount - (MPayment - LAmount * (Rm - 1))));
            // Rows 2 to n−1 each take the previous row's balance; the last payment is added after
            // the loop so its balance can be set to zero.
            for (int i = 2; i < PaymentCount; i++)
            {
                // Payment i falls in year FPYear + (i−1)/12 (integer division) and month
                // (i−1)%12+1; i = 12 is month 12 of the first year and i = 13 is month 1 of the
                // next.
                Loans.Add(new LoanData(FPYear + (i - 1 - (i - 1) % 12) / 12, (i - 1) % 12 + 1, MPayment - Loans[(Loans.Count - 1)].Balance * (Rm - 1), Loans[(Loans.Count - 1)].Balance * (Rm - 1), Loans[(Loans.Count - 1)].Balance - (MPayment - Loans[(Loans.Count - 1)].Balance * (Rm - 1))));
                // After every twelfth payment the last 12 rows are exactly one year, summed into
                // Balances with the year-end balance. The final year never reaches this branch,
                // because n−1 is not a multiple of 12, so it is summed after the loop.
                if (i % 12 == 0)
                {
                    decimal SumPrincipal = 0;
                    decimal SumInterest = 0;
                    for (int j = 0; j < 12; j++)
                    {
                        SumPrincipal += Loans[(Loans.Count - (j + 1))].Principal;
                        SumInterest += Loans[(Loans.Count - (j + 1))].Interest;
                    }
                    Balances.Add((new YearData(Loans[(Loans.Count - 1)].Year, SumPrincipal, SumInterest, Loans[(Loans.Count - 1)].Balance)));
                }
            }


            // Final payment, month 12 of year FPYear + LTerm − 1: its balance is set to 0 instead
            // of derived, so any remainder from the double-precision power is not shown; its
            // principal still comes from payment minus interest.
            Loans.Add(new LoanData(FPYear + LTerm - 1, 12, MPayment - Loans[(Loans.Count - 1)].Balance * (Rm - 1), Loans[(Loans.Count - 1)].Balance * (Rm - 1), 0));
            decimal LastSumPrincipal = 0;
            decimal LastSumInterest = 0;
            // Sums the last 12 rows, the final year, for its Balances entry; with a one-year term
            // these are all 12 rows.
            for (int i = 0; i < 12; i++)
            {
                LastSumPrincipal += Loans[(Loans.Count - (i + 1))].Principal;
                LastSumInterest += Loans[(Loans.Count - (i + 1))].Interest;
            }
            Balances.Add((new YearData(Loans[(Loans.Count - 1)].Year, LastSumPrincipal, LastSumInterest, Loans[(Loans.Count - 1)].Balance)));
           
        }

        /// <summary>
        /// Fills lviewTable from Loans, one row per payment, after giving each column the cell
        /// template that matches its header.
        /// </summary>
        private void LoadDataToList()
        {

            /* DataGrid column names. */
            string s1 = "Year"; string s2 = "Month"; string s3 = "Principal"; string s4 = "Interest"; string s5 = "Balance";

            if (MainWindow.Lang.TryGetValue("2113", out string r)) { s1 = r; } // Year
            if (MainWindow.Lang.TryGetValue("0403", out string r1)) { s2 = r1; } // Month
            if (MainWindow.Lang.TryGetValue("2128", out string r2)) { s3 = r2; } // Principal
            if (MainWindow.Lang.TryGetValue("2115", out string r3)) { s4 = r3; } // Interest
            if (MainWindow.Lang.TryGetValue("2116", out string r4)) { s5 = r4; } // Balance


            lviewTable.Items.Clear();

            GridView gView = (GridView)lviewTable.View;

            foreach (GridViewColumn gridViewColumn in gView.Columns)
            {

                // Header is typed object, so == compares references, not text; a column matches
                // only when its header is the same string instance that SetLanguageText assigned.
                if (gridViewColumn.Header == s1)
                {
                    gridViewColumn.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_SavCY");
                    
                }
                else if (gridViewColumn.Header == s2)
                {
                    gridViewColumn.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_LoanCM");
                }
                else if (gridViewColumn.Header == s3)
                {
                    gridViewColumn.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_LoanCP");

                }
                else if (gridViewColumn.Header == s4)
                {
                    gridViewColumn.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_SavCI");
                }
                else if (gridViewColumn.Header == s5)
                {
                    gridViewColumn.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_SavCB");
                }
                else
                {
                    // A column with no matching header is refitted to its content by giving it a
                    // fixed width and then setting it back to NaN (auto).
                    if (double.IsNaN(gridViewColumn.Width))
                    {
                        gridViewColumn.Width = gridViewColumn.ActualWidth;
                    }
                    gridViewColumn.Width = Double.NaN;
                }

            }

            foreach (var item in LoanCalcC.Loans)
            {
                // Rows are anonymous objects with properties F1 to F5; principal, interest and
                // balance go in as already formatted strings.
                lviewTable.Items.Add(new { F1 = item.Year, F2 = item.Month, F3 = StringToCurrency(item.Principal), F4 = StringToCurrency(item.Interest), F5 = StringToCurrency(item.Balance) });
            }

        }

        /// <summary>
        /// Replaces Chart0's series with one line of year-end balances taken from Balances, one
        /// point per year, labelled by the year.
        /// </summary>
        private void LoadDataToChart()
        {

            // Automatic series gradient color generator

            string s1 = "Balance";   // Save/Loan Balance plus variable argument cases.

            if (MainWindow.Lang.TryGetValue("2116", out string r)) { s1 = r; }             /* column name */

            // Green radial gradient used as the background of every data point through pointStyle.
            RadialGradientBrush radialBrush = new RadialGradientBrush();

            // Add the stoplist
            radialBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 157, 194, 179), 0));
            radialBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 029, 117, 84), 1));

            radialBrush.GradientOrigin = new Point(-0.1, -0.1);
            radialBrush.Center = new Point(0.075, 0.015);
            radialBrush.RadiusX = 1.05;
            radialBrush.RadiusY = 0.9;


            Chart0.Title = s1;  // used as a graph title.
            LAxis0.Title = s1;

            Chart0.Visibility = Visibility.Visible;
            Chart0.Series.Clear();
            List<KeyValuePair<string, decimal>> SL = new List<KeyValuePair<string, decimal>>();
            SL.Clear();

            // The highest year-end balance decides the axis label style below.
            decimal maxRVal = 0;
            foreach (YearData yearData in Balances)
            {
                SL.Add(new KeyValuePair<string, decimal>(yearData.Year.ToString(), yearData.Balance));

                if (yearData.Balance > maxRVal)
                {
                    maxRVal = yearData.Balance;
                }
            }

            Style pointStyle = new Style(typeof(LineDataPoint));

            // Range selector colors for Line area and points. 
            pointStyle.Setters.Add(new Setter(BackgroundProperty, radialBrush));
            // Point values use thousands grouping without decimals, e.g. 49842.26 shows as 49,842
            // under en-US.
            pointStyle.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0}"));

               LineSeries LSeries = new LineSeries();
                // The series title is the literal "Balance", unlike the chart and axis titles,
                // which use the localized text.
                LSeries.Title = "Balance";
                LSeries.DependentValuePath = "Value";
                LSeries.IndependentValuePath = "Key";
                LSeries.ItemsSource = SL;
                LSeries.DataPointStyle = pointStyle;
                Chart0.Series.Add(LSeries);

                // Below 25 the axis uses LowValueAxesStyle, otherwise HighValueAxesStyle; a loan
                // whose first year-end balance is in the thousands gets the high style.
                if (maxRVal < 25)
                {
                    this.LAxis0.AxisLabelStyle = (Style)this.FindResource("LowValueAxesStyle");
                }
                else
                {
                    this.LAxis0.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
                }
        }

        /// <summary>
        /// Group separators and two decimals in the current culture, e.g. 49842.259 becomes
        /// "49,842.26" under en-US.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string Output = sum.ToString("#,##0.00");
            return Output;
        }

        // ONCLOSING: Remember the window size after the closing
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Size is recorded only in the Normal state, so a maximized or minimized size is not
            // kept; the old keys are removed first so Add does not meet an existing key.
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");

                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        // Saving chart as Image 
        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms752188
        // https://support.microsoft.com/en-us/kb/996956/main.mspx#2reader
        // https://support.microsoft.com/en-us/kb/996956/main.mspx#5reader


        private void ContextMenuSave_Chart0(object sender, RoutedEventArgs e)
        {

            string cs3 = "Save Chart as image file...";        // Saving a chart (Context Menu) 

            if (MainWindow.Lang.TryGetValue("0451", out string r)) { cs3 = r; }  // Save Chart


            // SaveFileDialog - #2
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = cs3;
            dialog.DefaultExt = "PNG";
            dialog.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            // Nothing is rendered or written when the dialog is cancelled.
            if (dialog.ShowDialog() == true)
            {

                // Renders Chart0 at its current on-screen size and 96 dpi.
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Default);
                bmp.Render(Chart0);

                // FileMode.Create overwrites an existing file of that name.
                using (var fs = new FileStream(dialog.FileName, FileMode.Create))
                {
                    BitmapEncoder encoder;

                    // The encoder follows the chosen filter (FilterIndex is 1-based), not the
                    // typed extension, so a name ending in .jpg saved under the PNG filter holds
                    // PNG data.
                    if (dialog.FilterIndex == 2) // "BMP"
                    {
                        encoder = new BmpBitmapEncoder();
                    }
                    else if (dialog.FilterIndex == 3) // "JPEG"
                    {
                        encoder = new JpegBitmapEncoder();
                    }
                    else if (dialog.FilterIndex == 4) // "GIF"
                    {
                        encoder = new GifBitmapEncoder();
                    }
                    else if (dialog.FilterIndex == 5) // "TIFF"
                    {
                        encoder = new TiffBitmapEncoder();
                    }
                    else
                    {
                        encoder = new PngBitmapEncoder();  // PNG is default
                    }

                    encoder.Frames.Add(BitmapFrame.Create(bmp));
                    encoder.Save(fs);
                }
            }
        }

        /// <summary>
        /// Copies Chart0 to the clipboard as a bitmap. The chart is painted through a VisualBrush
        /// into a DrawingVisual at (0,0), so the image starts at the chart's own top-left corner.
        /// Rendering the element directly would include its offset inside its parent.
        /// </summary>
        private void ContextMenuSave2(object sender, RoutedEventArgs e)
        {
            double actualWidth = Chart0.ActualWidth;
            double actualHeight = Chart0.ActualHeight;

            // Sizes are rounded to whole pixels because RenderTargetBitmap takes integer
            // dimensions.
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)Math.Round(actualWidth),
                                                                           (int)Math.Round(actualHeight),
                                                                           96,    // dpi x
                                                                           96,    // dpi y
                                                                           System.Windows.Media.PixelFormats.Default);

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                VisualBrush brush = new VisualBrush(Chart0);

                drawingContext.DrawRectangle(brush, null, new Rect(new System.Windows.Point(), new System.Windows.Size(actualWidth, actualHeight)));
            }

            renderTargetBitmap.Render(drawingVisual);
            System.Windows.Clipboard.SetImage(renderTargetBitmap);
        }

        /// <summary>
        /// Returns the part of a path before its last backslash, e.g. C:\Data\chart.png gives
        /// C:\Data; a name with no backslash gives an empty string, not the input.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string Output = "";
            int pos = FileName.LastIndexOf('\\');
            if (pos != -1)
            {
                Output = FileName.Remove(pos, FileName.Length - pos);
            }
            return Output;
        }

        // BUTTON EXPORT - Opens a separate Window as a modal dialog.
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportCalcWinC ExportWin = new ExportCalcWinC();

            // Bind default 
            if (MainWindow.winSizes.TryGetValue(ExportWin.WinName + "W", out double Numvalue))
            {
                ExportWin.Width = Numvalue;
            }
            if (MainWindow.winSizes.TryGetValue(ExportWin.WinName + "H", out Numvalue))
            {
                ExportWin.Height = Numvalue;
            }

            ExportWin.CalcType = 2;
            
            // Owner keeps the modal dialog over this window; ShowDialog blocks until the dialog
            // closes.
            ExportWin.Owner = this;
            ExportWin.ShowDialog();
         }

        // if char0ContentMenu.Visibility is set .Collapsed (Free version isProVersion == false) this code does not matter.
        // CH-001 to control context menu for Chart0 
        private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

            // Marking the event handled stops the chart's context menu from opening in the free
            // version.
            if (MainWindow.isProVersion == false)
            {
                e.Handled = true;
            }
        }

        // Chart - control for the export button.
        private void tiChart_GotFocus(object sender, RoutedEventArgs e)
        {
            // The export button is hidden while the Chart tab has focus and shown again by
            // tiTable_GotFocus.
            btnExport.Visibility = System.Windows.Visibility.Collapsed;
        }

        // Data - control for the export button.
        private void tiTable_GotFocus(object sender, RoutedEventArgs e)
        {
            btnExport.Visibility = System.Windows.Visibility.Visible;
        }
 
        // Trigger calculation
        private void tboxAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter regenerates; the handler is called with null event args, which it does not
            // read.
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }

            // Escape closes the window only while the control's drop-down is closed, leaving
            // Escape inside an open drop-down to the control.
            if (this.tboxAmount.IsOpen == false && e.Key == Key.Escape)
            {
                Close();
            }

            // A numeric keypad operator key opens the control's drop-down and copies the current
            // Value into its display text.
            if (this.tboxAmount.IsOpen == false && (e.Key == Key.Multiply ||
                e.Key == Key.Divide || e.Key == Key.Add || e.Key == Key.Subtract))
            {
                tboxAmount.IsOpen = true;
                tboxAmount.DisplayText = tboxAmount.Value.ToString();
            }

        }

        // Trigger calculation
        private void lblYears_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the term field regenerates, like the other inputs.
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }
        }

        // Trigger calculation
        private void tboxIRate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }

            // Same Escape and keypad-operator handling as the amount box.
            if (this.tboxIRate.IsOpen == false && e.Key == Key.Escape)
            {
                Close();
            }

            if (this.tboxIRate.IsOpen == false && (e.Key == Key.Multiply ||
                e.Key == Key.Divide || e.Key == Key.Add || e.Key == Key.Subtract))
            {
                tboxIRate.IsOpen = true;
                tboxIRate.DisplayText = tboxIRate.Value.ToString();
            }

        }

        // Trigger calculation
        private void lblFYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }
        }

        // Reduce the size of the GUI Window.
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey holds the key while Alt is down, so Alt+minus shrinks both sides by a
            // factor of 1.1, e.g. 800 wide becomes about 727.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = (this.ActualWidth) / 1.1;
                this.Height = (this.ActualHeight) / 1.1;
            }

        }
 


    }
}
