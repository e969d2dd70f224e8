/*
 * Works out how a present value grows over a number of periods at a fixed percentage rate per
 * period, and shows each period's value as a table and as a line chart. Window_Loaded applies the
 * version settings, the localized text and the default inputs. After that, btnGenerate_Click (or
 * Return in any input) reads the inputs into R and Periods, CalculateData fills the static
 * FutureValues list, and LoadDataToList and LoadDataToChart draw from that list. Because
 * FutureValues is static, every instance of this window shares it. The chart can be saved to a
 * file or copied to the clipboard, and closing the window stores its size in MainWindow.winSizes.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace obbevan
{
    public partial class FutureValueC : Window
    {
        /// <summary>
        /// Used as the key prefix in MainWindow.winSizes, giving the keys "FutureValueCW" and
        /// "FutureValueCH".
        /// </summary>
        public string WinName = "FutureValueC";
        public string documentFileName = "";

        /// <summary>
        /// CalculateData clears and refills this list, so it holds periods 0 through Periods from
        /// the latest run only.
        /// </summary>
        public static List<FutureValueData> FutureValues = new List<FutureValueData>();

        /// <summary>
        /// Growth factor per period, worked out from the percentage rate: a rate of 5 gives 1.05.
        /// </summary>
        private decimal R;
        private int Periods;      // number of years

        public FutureValueC()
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
            this.Close();
        }

        /// <summary>
        /// In the non-Pro version, hides the export button and both chart context-menu items.
        /// </summary>
        private void VersionSetup()
        {
            if (MainWindow.isProVersion == false)
            {
                btnExport.Visibility = System.Windows.Visibility.Collapsed;
                CM.Visibility = System.Windows.Visibility.Collapsed;
                CM2.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// VersionSetup runs before the defaults are set. The export button is collapsed again here
        /// because only the Table tab's focus handler shows it, and the Chart tab opens first.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            VersionSetup();
            SetLanguageText();
            tboxPresentValue.Text = "0";
            lblPeriods.Value = 1;
            tboxRate.Text = "5";
            tiChart.IsSelected = true;
            btnExport.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Each key missing from MainWindow.Lang keeps its English default. The two column headers
        /// built here must match the strings LoadDataToList rebuilds from the same keys, because
        /// that method finds the columns by header.
        /// </summary>
        private void SetLanguageText()
        {
            string TimePer = "Time period";
            string FVal = "Future value";
            string msgStr = "";
            string msgStr2 = "";

            if (MainWindow.Lang.TryGetValue("2120", out msgStr))
            {
                TimePer = msgStr;
            }
            if (MainWindow.Lang.TryGetValue("2121", out msgStr2))
            {
                FVal = msgStr2;
            }

            GridView gridView = new GridView();
            gridView.AllowsColumnReorder = true;
            // A Width of NaN makes the column size itself to its content.
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = TimePer,
                Width = Double.NaN
            });
            gridView.Columns.Add(new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = FVal,
                Width = Double.NaN
            });
            lviewTable.View = gridView;

            if (MainWindow.Lang.TryGetValue("0283", out msgStr))
                {WinTitle.Text = msgStr;}
            if (MainWindow.Lang.TryGetValue("2103", out msgStr))
                {tblockCalcSet.Text = msgStr;}
            if (MainWindow.Lang.TryGetValue("2130", out msgStr))
                { tblockRefreshBtn.Text = msgStr; }
            if (MainWindow.Lang.TryGetValue("2117", out msgStr))
                { tblockPresVal.Text = msgStr; }
            if (MainWindow.Lang.TryGetValue("2118", out msgStr))
                { tblockNumberTimPer.Text = msgStr; }
            if (MainWindow.Lang.TryGetValue("2119", out msgStr))
                { tblockIntRat.Text = msgStr; }
            if (MainWindow.Lang.TryGetValue("2110", out msgStr))
                { tblockResults.Text = msgStr; }
            if (MainWindow.Lang.TryGetValue("0106", out msgStr))
                { tblockCloseBtn.Text = msgStr; }
            if (MainWindow.Lang.TryGetValue("2111", out msgStr))
                { tiTable.Header = msgStr; }
            if (MainWindow.Lang.TryGetValue("2112", out msgStr))
                { tiChart.Header = msgStr; }
            if (MainWindow.Lang.TryGetValue("0451", out msgStr))
                { CM.Header = msgStr; }
            if (MainWindow.Lang.TryGetValue("0477", out msgStr))
                { CM2.Header = msgStr; }
            if (MainWindow.Lang.TryGetValue("2417", out msgStr))
                { tblockExportBtn.Text = msgStr; }

        }

        /// <summary>
        /// Empty inputs are filled with the minimum or zero before anything is read. The four steps
        /// then run in order: variables, calculation, table, chart. The key handlers call this
        /// method with null event args, which works because neither argument is used.
        /// </summary>
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            if (lblPeriods.Value == null)
            {
                lblPeriods.Value = lblPeriods.Minimum;
            }
            if (tboxPresentValue.Value == null)
            {
                tboxPresentValue.Value = 0;
            }
            if (tboxRate.Value == null)
            {
                tboxRate.Value = 0;
            }

            LoadControlDataToVars();
            CalculateData();
            LoadDataToList();
            LoadDataToChart();
            // Export stays disabled until a first set of results exists.
            btnExport.IsEnabled = true;
            return;
        }

        private void LoadControlDataToVars()
        {
            // The rate is read from Text as a percentage, using the current culture. Text that is
            // not a number makes Convert.ToDecimal throw a FormatException.
            R = 1 + Convert.ToDecimal(tboxRate.Text) / 100;     // periodical discount factor (periodical increase factor)... e.g. 1.034
            Periods = Convert.ToInt32(lblPeriods.Value);
        }

        /// <summary>
        /// Each entry is the previous entry times R, so entry i equals PV·R^i. For example, PV 1000
        /// at rate 5 over 2 periods gives 1000, 1050 and 1102.50. If Periods is 0 or less, the list
        /// holds only the period-0 entry.
        /// </summary>
        private void CalculateData()
        {
            FutureValues.Clear();
            // first value...
            FutureValues.Add(new FutureValueData(0, Convert.ToDecimal(tboxPresentValue.Text)));
            // Starts at 1 because period 0 is the present value added just above.
            for (int i = 1; i <= Periods; i++)
            {
                FutureValues.Add(new FutureValueData(i, FutureValues[FutureValues.Count - 1].FutureValue * R));  // compound interest equation...
            }
        }

        /// <summary>
        /// Rebuilds the localized header strings so it can pick out the two columns from
        /// SetLanguageText, gives each a right-aligned cell template, then fills the rows from
        /// FutureValues.
        /// </summary>
        private void LoadDataToList()
        {
            string TimePer = "Time period";
            string FVal = "Future value";
            string msgStr = "";
            string msgStr2 = "";

            if (MainWindow.Lang.TryGetValue("2120", out msgStr))
            {
                TimePer = msgStr;
            }
            if (MainWindow.Lang.TryGetValue("2121", out msgStr2))
            {
                FVal = msgStr2;
            }

            // Clears the old rows so that regenerating replaces the results instead of adding to
            // them.
            lviewTable.Items.Clear();
            GridView gridview = (GridView)lviewTable.View;
            
            foreach (var it in gridview.Columns)
            {
                if (it.Header == TimePer)
                { it.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_FVCP"); }

                else if(it.Header == FVal)
                { it.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_FVCA"); }

                else
                {
                    // Setting an auto width to its current ActualWidth and then back to NaN makes
                    // WPF measure the column again for its new content.
                    if (Double.IsNaN(it.Width))
                    {
                        it.Width = it.ActualWidth;
                    }
                    it.Width = Double.NaN;
                }

            }

            foreach (FutureValueData nt in FutureValues)
            {
                // The value is shown as text with two decimals, so the table shows rounded figures
                // while the list keeps full decimal precision.
                lviewTable.Items.Add(new FutureValueRow<int, string>(nt.Period, StringToCurrency(nt.FutureValue)));
            }


        }

        /// <summary>
        /// Plots one point per period from FutureValues and records the largest value, which picks
        /// the axis label style.
        /// </summary>
        private void LoadDataToChart()
        {
            string calcres = "Future value";
            string msgStr = "";

            if (MainWindow.Lang.TryGetValue("2121", out msgStr))
            {
                calcres = msgStr;
            }

            // Gradient brush used as the background of each data-point marker in the style below.
            RadialGradientBrush scbackground2 = new RadialGradientBrush();
            scbackground2.GradientStops.Add(new GradientStop(Color.FromArgb(255, 157, 194, 179), 0.0));
            scbackground2.GradientStops.Add(new GradientStop(Color.FromArgb(255, 29, 117, 84), 1));
            scbackground2.GradientOrigin = new System.Windows.Point(-0.1, -0.1);
            scbackground2.Center = new Point(0.075, 0.015);
            scbackground2.RadiusX = 1.05;
            scbackground2.RadiusY = 0.9;
            Chart0.Title = calcres;
            LAxis0.Title = calcres;
            Chart0.Visibility = Visibility.Visible;

            // Removes the previous series so each run shows a single line.
            Chart0.Series.Clear();
            List<KeyValuePair<string, decimal>> data = new List<KeyValuePair<string, decimal>>();
            data.Clear();
            // Starts at 0, so if every value is zero or negative the low-value style is chosen.
            decimal maxChartVal = 0;

            foreach (var item in FutureValues)
            {
                data.Add(new KeyValuePair<string, decimal>(item.Period.ToString(), item.FutureValue));
                if (item.FutureValue > maxChartVal)
                {
                    maxChartVal = item.FutureValue;
                }
            }

            Style lineStyle = new Style(typeof(System.Windows.Controls.DataVisualization.Charting.LineDataPoint));
            lineStyle.Setters.Add(new Setter(System.Windows.Controls.DataVisualization.Charting.LineDataPoint.BackgroundProperty, scbackground2));
            // Point values are shown with group separators and no decimals, so 1050 appears as
            // "1,050".
            lineStyle.Setters.Add(new Setter(System.Windows.Controls.DataVisualization.Charting.DataPoint.DependentValueStringFormatProperty, "{0:#,##0}"));

            System.Windows.Controls.DataVisualization.Charting.LineSeries ls = new System.Windows.Controls.DataVisualization.Charting.LineSeries();
            ls.Title = "Future value";
            // Bind to the Key and Value properties of KeyValuePair: the period as text on the
            // independent axis and the amount on the dependent axis.
            ls.DependentValuePath = "Value";
            ls.IndependentValuePath = "Key";
            ls.ItemsSource = data;
            ls.DataPointStyle = lineStyle;
            Chart0.Series.Add(ls);

            // The threshold picks the label style by size. For the earlier example, the maximum is
            // 1102.50, which gives HighValueAxesStyle.
            if (maxChartVal < 25)
            {
                LAxis0.AxisLabelStyle = (Style)FindResource("LowValueAxesStyle");
            }
            else
            {
                LAxis0.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");
            }
        }

        /// <summary>
        /// Formats with group separators and exactly two decimals, with no currency symbol. Under
        /// an English culture, 1102.5 becomes "1,102.50".
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string fs = sum.ToString("#,##0.00");
            return fs;
        }

        // Window X button clicked - Window closing...
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The size is stored only in the Normal state, so maximized or minimized sizes are
            // never saved. The old entries are removed first so that Add never meets a key that
            // already exists.
            if (this.WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        /// <summary>
        /// The dialog title reuses the "0451" text that is also the CM menu header. The dialog's
        /// FilterIndex counts from 1 in the order of the filter list and is passed on to pick the
        /// encoder.
        /// </summary>
        private void ContextMenuSave_Chart0(object sender, RoutedEventArgs e)
        {
            // Configure save file dialog box
            string msg = "Save Chart as image file...";
            string msgStr4 = "";
            if (MainWindow.Lang.TryGetValue("0451", out msgStr4))
            {
                msg = msgStr4;
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = msg;
            dlg.DefaultExt = "PNG";
            dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
            // Show save file dialog box
            if (dlg.ShowDialog() == true)
            {
                this.voidGraphDrawSaveImage(dlg.FileName, dlg.FilterIndex);
            }
        }

        // Save Chart as image file for Windows...
        private void voidGraphDrawSaveImage(string filename, int filterindex)
        {
            // Render image...
            System.Windows.Media.Imaging.RenderTargetBitmap bmText = new System.Windows.Media.Imaging.RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96.0, 96.0, PixelFormats.Default);
            // Renders the chart at 96 DPI and at its current size; the fractional parts of the
            // width and height are cut off by the int casts.
            bmText.Render(Chart0);

            // Create a file stream for saving image
            using (System.IO.FileStream stream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
            {
                System.Windows.Media.Imaging.BitmapEncoder encoder;
                // Index 2 gives BMP, 3 JPEG, 4 GIF and 5 TIFF. Index 1, or any other value, falls
                // through to PNG.
                if (filterindex == 2)
                {
                    encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                }
                else if (filterindex == 3)
                {
                    encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                }
                else if (filterindex == 4)
                {
                    encoder = new System.Windows.Media.Imaging.GifBitmapEncoder();
                }
                else if (filterindex == 5)
                {
                    encoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
                }
                else//filterindex == 1
                {
                    encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                }

                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bmText));
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// Copies the chart to the clipboard as an image. The chart is painted through a
        /// VisualBrush into a DrawingVisual, so it lands at the bitmap's origin rather than at its
        /// position inside the window's layout.
        /// </summary>
        private void ContextMenuSave2(object sender, RoutedEventArgs e)
        {
            double width = Chart0.ActualWidth;
            double height = Chart0.ActualHeight;

            RenderTargetBitmap bmp = new RenderTargetBitmap((int)Math.Round(width), (int)Math.Round(height), 96d, 96d, PixelFormats.Default);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(Chart0);
                ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new System.Windows.Size(width, height)));
            }
            bmp.Render(dv);
            Clipboard.SetImage(bmp);
        }

        /// <summary>
        /// Returns the text before the last backslash: "C:\a\b.png" gives "C:\a". A name with no
        /// backslash gives an empty string.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string Directory = "";
            int i = FileName.LastIndexOf('\\');
            if (i != -1)
                Directory = FileName.Remove(i, FileName.Length - i);
            return Directory;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export window's stored size, if any, is applied before it is shown. The lookup
            // uses that window's own WinName as the key prefix.
            ExportCalcWinC win5 = new ExportCalcWinC();

            double sizeTestVal = 0.0;
            if (MainWindow.winSizes.TryGetValue(win5.WinName + "W", out sizeTestVal))
            {
                win5.Width = sizeTestVal;
            }

            if (MainWindow.winSizes.TryGetValue(win5.WinName + "H", out sizeTestVal))
            {
                win5.Height = sizeTestVal;
            }

            win5.CalcType = 1;

            // Setting Owner and using ShowDialog keeps this window blocked until the export window
            // closes.
            win5.Owner = this;
            win5.ShowDialog();
            return;
        }

        /// <summary>
        /// In the non-Pro version, marking the event as handled stops the chart's context menu from
        /// opening.
        /// </summary>
        private void Chart0_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            //If this version is not Pro cancel the event...
            if (MainWindow.isProVersion == false)
            {
                e.Handled = true;
                return;
            }
        }

        private void tiChart_GotFocus(object sender, RoutedEventArgs e)
        {
            // The export button is visible only while the Table tab has focus.
            btnExport.Visibility = Visibility.Collapsed;
        }

        private void tiTable_GotFocus(object sender, RoutedEventArgs e)
        {
            btnExport.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Return regenerates the results. Escape closes the window only while the control's popup
        /// is closed, so an Escape pressed inside the open popup is left to the control. An
        /// arithmetic key opens the popup and fills it with the current value.
        /// </summary>
        private void tboxPresentValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnGenerate_Click(this, null);
            }
            if (tboxPresentValue.IsOpen == false)
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    this.Close();
                }
            }

            if (tboxPresentValue.IsOpen == false)
            {
                if (e.Key == System.Windows.Input.Key.Multiply
                     || e.Key == System.Windows.Input.Key.Divide
                     || e.Key == System.Windows.Input.Key.Add
                     || e.Key == System.Windows.Input.Key.Subtract
                     )
                {
                    tboxPresentValue.IsOpen = true;
                    tboxPresentValue.DisplayText = tboxPresentValue.Value.ToString();
                }
            }
        }

        /// <summary>
        /// The periods field handles only Return; its other keys keep their default behaviour.
        /// </summary>
        private void lblPeriods_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnGenerate_Click(this, null);
            }
        }

        /// <summary>
        /// Uses the same key handling as the present-value field: Return, Escape while the popup is
        /// closed, and the arithmetic keys.
        /// </summary>
        private void tboxRate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnGenerate_Click(this, null);
            }
            if (tboxRate.IsOpen == false)
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    this.Close();
                }
            }

            if (tboxRate.IsOpen == false)
            {
                if (e.Key == System.Windows.Input.Key.Multiply
                     || e.Key == System.Windows.Input.Key.Divide
                     || e.Key == System.Windows.Input.Key.Add
                     || e.Key == System.Windows.Input.Key.Subtract
                     )
                {
                    tboxRate.IsOpen = true;
                    tboxRate.DisplayText = tboxRate.Value.ToString();
                }
            }

        }

        /// <summary>
        /// Alt held with minus arrives as SystemKey and shrinks the window by a factor of 1.1: a
        /// width of 1100 becomes 1000.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == System.Windows.Input.Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }

    /// <summary>
    /// One result row: the period number and the value at the end of that period. Period 0 holds
    /// the present value.
    /// </summary>
    public class FutureValueData
    {
        public FutureValueData(int period, decimal futurevalue)
        {
            Period = period;
            FutureValue = futurevalue;
        }

        public int Period { get; set; }
        public decimal FutureValue { get; set; }
    }
}
