/*
 * Runs a retirement savings calculator in a WPF window. Defaults are set on load, and the Generate
 * button, or Enter in any input, checks the ages, the income and the replacement rate before
 * computing. LoadControlDataToVars copies the inputs into private fields. CalculateData turns them
 * into the yearly addition needed to fund a fixed retirement income, and into one row per year in
 * the shared static Retirements list. LoadDataToList and LoadDataToChart both read that list, so
 * they must run after CalculateData; they fill the results table and a two-line chart.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using Microsoft.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.IO;
using Binding = System.Windows.Data.Binding;
using Point = System.Windows.Point;
using Window = System.Windows.Window;
using MessageBox = System.Windows.MessageBox;
using Color = System.Windows.Media.Color;
using UserControl = System.Windows.Controls.UserControl;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for the retirement calculator window
    /// </summary>
    public partial class RetirementCalcC : Window
    {
        /// <summary>
        /// Static, so every instance of this window shares one list. CalculateData clears and
        /// refills it on each run, and the table and chart read it afterwards.
        /// </summary>
        public static List<RetirementData> Retirements = new List<RetirementData>();
        /// <summary>
        /// Yearly growth factors before and after retirement, each 1 plus the entered percentage
        /// over 100. An entry of 5 gives 1.05, and an entry of 0 gives exactly 1, which
        /// CalculateData handles as a separate case.
        /// </summary>
        private Decimal RaB, RaA;
        /// <summary>
        /// Current age, retirement age and number of retirement years, copied from the spin
        /// controls by LoadControlDataToVars.
        /// </summary>
        private Int32 ageC, ageR, RYears;
        /// <summary>
        /// Annual income, savings already held, and the replacement share as a fraction, so an
        /// entry of 75 becomes 0.75.
        /// </summary>
        private Decimal cIncome, cSavings, IncReplacement;

        /// <summary>
        /// Prefix of the keys under which Window_Closing stores this window's width and height in
        /// MainWindow.winSizes.
        /// </summary>
        public string WinName = "RetirementCalcC";
        public string documentFileName = "";


        public RetirementCalcC()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down, so this handler belongs on a
            // left-button press.
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //Used to check if ProVersion
        private void VersionSetup()
        {
            // In the free version the export button and both chart menu items are hidden.
            // Chart0_ContextMenuOpening also stops the menu itself from opening.
            if (!MainWindow.isProVersion)
            {
                btnExport.Visibility = Visibility.Collapsed;

                CM.Visibility = Visibility.Collapsed;
                CM2.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Load data on initializing
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before the defaults are set, so the version check and the localized labels are
            // in place when the window first shows.
            VersionSetup();
            SetLanguageText();

            //Set default values
            lblCAge.Value = 35;
            lblRAge.Value = 65;
            lblEAge.Value = 20;
            // Income starts at 0, so the first Generate shows the income warning until the user
            // enters an income.
            tboxIncome.Text = "0";
            tboxSavings.Text = "0";
            tboxReplacement.Text = "75";
            tboxBInv.Text = "5";
            tboxAInv.Text = "3";

            // The chart tab opens first, and the export button stays collapsed until the table tab
            // gets focus.
            tiChart.IsSelected = true;
            btnExport.Visibility = Visibility.Collapsed;
        }

        //Set text and table columns - language support
        private void SetLanguageText()
        {
            // English fallbacks for the five column headers, replaced by MainWindow.Lang entries
            // when their keys exist. LoadDataToList repeats the same keys and fallbacks, and the
            // two must stay in step.
            string tmof_Age = "Age";
            string tmof_Additions = "Additions";
            string tmof_Interest = "Interest";
            string tmof_Retirement = "Retirement income";
            string tmof_Balance = "Balance";

            string tmValue1 = "";
            string tmValue2 = "";
            string tmValue3 = "";
            string tmValue4 = "";
            string tmValue5 = "";

            if (MainWindow.Lang.TryGetValue("2150", out tmValue1)) { tmof_Age = tmValue1; }
            if (MainWindow.Lang.TryGetValue("2114", out tmValue2)) { tmof_Additions = tmValue2; }
            if (MainWindow.Lang.TryGetValue("2115", out tmValue3)) { tmof_Interest = tmValue3; }
            if (MainWindow.Lang.TryGetValue("2151", out tmValue4)) { tmof_Retirement = tmValue4; }
            if (MainWindow.Lang.TryGetValue("2116", out tmValue5)) { tmof_Balance = tmValue5; }

            // Width NaN makes each column size to its content. All five columns share the
            // left-aligned header style from the window's resources.
            GridView gridView = new GridView();
            gridView.AllowsColumnReorder = true;
            gridView.Columns.Add(new GridViewColumn { Header = tmof_Age, Width = Double.NaN, HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left") });
            gridView.Columns.Add(new GridViewColumn { Header = tmof_Additions, Width = Double.NaN, HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left") });
            gridView.Columns.Add(new GridViewColumn { Header = tmof_Interest, Width = Double.NaN, HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left") });
            gridView.Columns.Add(new GridViewColumn { Header = tmof_Retirement, Width = Double.NaN, HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left") });
            gridView.Columns.Add(new GridViewColumn { Header = tmof_Balance, Width = Double.NaN, HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left") });
            lviewTable.View = gridView;


            string tmValue = "";

            // Each label keeps its XAML text when its key is missing from MainWindow.Lang.
            if (MainWindow.Lang.TryGetValue("0286", out tmValue)) { tblockWinTitle.Text = tmValue; }

            if (MainWindow.Lang.TryGetValue("2103", out tmValue)) { tblockCalcSet.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2130", out tmValue)) { tblockRefreshBtn.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2140", out tmValue)) { tblockCAge.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2141", out tmValue)) { tblockRAge.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2142", out tmValue)) { tblockEAge.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2143", out tmValue)) { tblockIncome.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2144", out tmValue)) { tblockSavings.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2145", out tmValue)) { tblockReplacement.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2146", out tmValue)) { tblockBInv.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2147", out tmValue)) { tblockAInv.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2148", out tmValue)) { tblockSavingsRate.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2149", out tmValue)) { tblockSavingsAmount.Text = tmValue; }

            if (MainWindow.Lang.TryGetValue("2110", out tmValue)) { tblockResults.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("0106", out tmValue)) { tblockCloseBtn.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2111", out tmValue)) { tiTable.Header = tmValue; }
            if (MainWindow.Lang.TryGetValue("2112", out tmValue)) { tiChart.Header = tmValue; }
            if (MainWindow.Lang.TryGetValue("0451", out tmValue)) { CM.Header = tmValue; }
            if (MainWindow.Lang.TryGetValue("0477", out tmValue)) { CM2.Header = tmValue; }

            if (MainWindow.Lang.TryGetValue("2110", out tmValue)) { tblockRes.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2156", out tmValue)) { tblockAnnRetInc.Text = tmValue; }
            if (MainWindow.Lang.TryGetValue("2417", out tmValue)) { tblockExportBtn.Text = tmValue; }
        }



        /// <summary>
        /// Create calculations and load data to Result tab
        /// </summary>
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            #region Data integrity
            //Set NULL values to defaults if empty
            if (!(lblCAge.Value != null)) { lblCAge.Value = (int)lblCAge.Minimum; }
            if (!(lblRAge.Value != null)) { lblRAge.Value = (int)lblRAge.Minimum; }
            if (!(lblEAge.Value != null)) { lblEAge.Value = (int)lblEAge.Minimum; }

            // Empty money and rate inputs become 0, which the income and replacement checks below
            // then reject.
            if (!(tboxIncome.Value != null)) { tboxIncome.Value = 0; }
            if (!(tboxSavings.Value != null)) { tboxSavings.Value = 0; }
            if (!(tboxReplacement.Value != null)) { tboxReplacement.Value = 0; }
            if (!(tboxBInv.Value != null)) { tboxBInv.Value = 0; }
            if (!(tboxAInv.Value != null)) { tboxAInv.Value = 0; }
            #endregion

            #region warning messages - localization
            string value1 = "'Retirement age' must be greater than 'Current age'.";
            string value2 = "'Current annual income' must be greater than 0.";
            string value3 = "'Income replacement at retirement' must be greater than 0.";
            string value4 = "Warning";

            string tmValue1 = "";
            string tmValue2 = "";
            string tmValue3 = "";
            string tmValue4 = "";

            // The warning texts and the caption come from MainWindow.Lang when present; otherwise
            // the English defaults above are used.
            if (MainWindow.Lang.TryGetValue("2152", out tmValue1)) { value1 = tmValue1; }
            if (MainWindow.Lang.TryGetValue("2153", out tmValue2)) { value2 = tmValue2; }
            if (MainWindow.Lang.TryGetValue("2154", out tmValue3)) { value3 = tmValue3; }
            if (MainWindow.Lang.TryGetValue("9800", out tmValue4)) { value4 = tmValue4; }
            #endregion

            // Three checks run in order: retirement age above current age, a positive income, then
            // a positive replacement share. The first check that fails shows its warning and
            // nothing is recalculated, so the previous results stay on screen.
            if (Convert.ToInt32(lblCAge.Value) < Convert.ToInt32(lblRAge.Value))
            {
                if (Convert.ToDecimal(tboxIncome.Text) > 0)
                {
                    if (Convert.ToDecimal(tboxReplacement.Text) > 0)
                    {
                        // Order matters here. The fields must be loaded before CalculateData uses
                        // them, and Retirements must be filled before the table and chart read it.
                        LoadControlDataToVars();
                        CalculateData();
                        LoadDataToList();
                        LoadDataToChart();
                        // Export becomes available only after a successful calculation.
                        btnExport.IsEnabled = true;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(value3, value4, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(value2, value4, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(value1, value4, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        private void LoadControlDataToVars()
        {
            #region preparation
            RaB = (Convert.ToDecimal(tboxBInv.Text) / 100) + 1; //return before retirement
            RaA = (Convert.ToDecimal(tboxAInv.Text) / 100) + 1; //return after retirement
            #endregion

            // The age check in btnGenerate_Click has already ensured ageR is above ageC, so the
            // saving period ageR - ageC is at least one year.
            ageC = Convert.ToInt32(lblCAge.Value); //Age.current
            ageR = Convert.ToInt32(lblRAge.Value); //Age.retirment
            RYears = Convert.ToInt32(lblEAge.Value); //Years.retirement

            cIncome = Convert.ToDecimal(tboxIncome.Text); //I0
            cSavings = Convert.ToDecimal(tboxSavings.Text);
            IncReplacement = Convert.ToDecimal(tboxReplacement.Text) / 100;
        }

        /// <summary>
        /// Main calculation function
        /// </summary>
        private void CalculateData()
        {
            #region CALCULATIONS
            // Yearly income wanted in retirement. With income 50,000 and replacement 0.75 this is
            // 37,500.
            Decimal RetIncome = cIncome * IncReplacement;

            // HF is the balance needed at retirement to pay RetIncome for RYears years, each
            // payment discounted by the after-retirement factor: RetIncome times (ar + ar^2 + ...
            // + ar^RYears), in closed form. With RaA 1.03 and 20 years, ar is about 0.97087 and
            // the sum about 14.877, so 37,500 a year needs about 557,900. When RaA is 1 the closed
            // form would divide by zero, so the sum is RYears times the income.
            Decimal ar = 1 / RaA;
            // A retirement length of 0 gives HF 0 in both branches, and no retirement rows are
            // added below.
            Decimal HF = 0;
            if (ar != 1) { HF = (Convert.ToDecimal(Math.Pow((Convert.ToDouble(ar)), (Convert.ToDouble(RYears)))) - 1) / (ar - 1) * ar * RetIncome; }
            else { HF = RYears * RetIncome; }

            // AddReq is the equal yearly addition, made at the start of each of N = ageR - ageC
            // years, that together with the grown savings cSavings*RaB^N reaches HF. The
            // denominator RaB*(RaB^(N-1)-1)/(RaB-1)+1 equals 1 + RaB + ... + RaB^(N-1). From age
            // 35 to 65 at 1.05 it is about 66.44, so with no savings 557,900 needs about 8,397 a
            // year. With RaB 1 the denominator reduces to N, and if the savings alone exceed HF
            // the result is negative.
            Decimal AddReq = 0;
            if (RaB != 1) { AddReq = (HF - cSavings * (Convert.ToDecimal(Math.Pow((Convert.ToDouble(RaB)), (Convert.ToDouble(ageR - ageC)))))) / (RaB * ((Convert.ToDecimal(Math.Pow((Convert.ToDouble(RaB)), (Convert.ToDouble(ageR - ageC - 1)))) - 1) / (RaB - 1)) + 1); }
            else { AddReq = (HF - cSavings) / ((ageR - ageC - 1) + 1); }

            //Displaing result data
            NumberFormatInfo numberForm = new NumberFormatInfo();
            // A new NumberFormatInfo uses culture-independent settings, so 8,397 over 50,000
            // prints as "16.79 %" whatever the user's culture.
            if (cIncome != 0) { tblockSavingsRateV.Text = (AddReq / cIncome).ToString("P", numberForm); }
            // Amounts go through StringToCurrency and so follow the current culture's separators.
            tblockSavingsAmountV.Text = StringToCurrency(AddReq);
            tblockRetIncV.Text = StringToCurrency(RetIncome);

            #region Add data to list
            decimal Res = 0;
            // The list is rebuilt from scratch, so rows from a previous calculation never remain.
            Retirements.Clear();
            // The first row, at the current age, books the existing savings plus the first
            // addition. Its interest is the growth of the savings alone, and its balance adds that
            // interest, the savings and the addition. Every later row reads the previous row's
            // Balance, so this row must exist before the loops run.
            Retirements.Add(new RetirementData(ageC, cSavings + AddReq, cSavings * (RaB - 1), 0, (cSavings * (RaB - 1)) + cSavings + AddReq));
            // Saving years run from ageC + 1 to ageR - 1, which with the first row gives N rows.
            // Each adds AddReq plus interest on the previous balance at RaB; with RaB exactly 1
            // the interest is set to 0 directly.
            for (Int32 A = (ageC + 1); A < ageR; A++)
            {
                if (RaB != 1) { Res = Retirements[Retirements.Count - 1].Balance * (RaB - 1); }
                else { Res = 0; }
                Retirements.Add(new RetirementData(A, AddReq, Res, 0, (AddReq + Res + Retirements[Retirements.Count - 1].Balance)));
            }

            // Retirement rows cover RYears ages starting at ageR. Each has no addition, adds
            // interest on the previous balance at RaA, and withdraws RetIncome.
            for (Int32 A = (ageR); A < (ageR + RYears); A++)
            {
                if (RaA != 1) { Res = Retirements[Retirements.Count - 1].Balance * (RaA - 1); }
                else { Res = 0; }
                Retirements.Add(new RetirementData(A, 0, Res, RetIncome, (Res + Retirements[Retirements.Count - 1].Balance - RetIncome)));
            }
            #endregion
            #endregion
        }

        private void LoadDataToList()
        {
            // These headers must equal the ones SetLanguageText gave the columns, because the loop
            // below picks each column's cell template by comparing Header with them.
            string tmof_Age = "Age";
            string tmof_Additions = "Additions";
            string tmof_Interest = "Interest";
            string tmof_Retirement = "Retirement income";
            string tmof_Balance = "Balance";

            string tmValue1 = "";
            string tmValue2 = "";
            string tmValue3 = "";
            string tmValue4 = "";
            string tmValue5 = "";

            if (MainWindow.Lang.TryGetValue("2150", out tmValue1)) { tmof_Age = tmValue1; }
            if (MainWindow.Lang.TryGetValue("2114", out tmValue2)) { tmof_Additions = tmValue2; }
            if (MainWindow.Lang.TryGetValue("2115", out tmValue3)) { tmof_Interest = tmValue3; }
            if (MainWindow.Lang.TryGetValue("2151", out tmValue4)) { tmof_Retirement = tmValue4; }
            if (MainWindow.Lang.TryGetValue("2116", out tmValue5)) { tmof_Balance = tmValue5; }


            // Rows are added directly to Items, so earlier results are cleared first.
            lviewTable.Items.Clear();

            #region Column templates
            var gHeaders = (GridView)lviewTable.View;
            // Each column with a known header gets its right-aligned cell template from the window
            // resources. Any other column has its Width set to a fixed value and back to NaN,
            // which makes WPF measure it against its content again.
            foreach (var gHeader in gHeaders.Columns)
            {
                if (gHeader.Header == tmof_Age) { gHeader.CellTemplate = (System.Windows.DataTemplate)this.FindResource("RightAlignTemplate_RetA"); }
                else if (gHeader.Header == tmof_Additions) { gHeader.CellTemplate = (System.Windows.DataTemplate)this.FindResource("RightAlignTemplate_RetS"); }
                else if (gHeader.Header == tmof_Interest) { gHeader.CellTemplate = (System.Windows.DataTemplate)this.FindResource("RightAlignTemplate_RetI"); }
                else if (gHeader.Header == tmof_Retirement) { gHeader.CellTemplate = (System.Windows.DataTemplate)this.FindResource("RightAlignTemplate_RetRIR"); }
                else if (gHeader.Header == tmof_Balance) { gHeader.CellTemplate = (System.Windows.DataTemplate)this.FindResource("RightAlignTemplate_RetB"); }
                else { if (Double.IsNaN(gHeader.Width)) { gHeader.Width = gHeader.ActualWidth; } gHeader.Width = Double.NaN; }
            }
            #endregion
            // Each row holds the age as a number and the four amounts as strings already formatted
            // with two decimals; for example, 8397.3 shows as 8,397.30.
            foreach (RetirementData itm in Retirements)
            {
                lviewTable.Items.Add(new RetirementRow<int, string, string, string, string>(itm.Age, StringToCurrency(itm.Additions), StringToCurrency(itm.Interest), StringToCurrency(itm.RIR), StringToCurrency(itm.Balance)));
            }
        }

        private void LoadDataToChart()
        {
            string value1 = "Balance and Retirement income";
            string tmValue1 = "";
            if (MainWindow.Lang.TryGetValue("2155", out tmValue1)) { value1 = tmValue1; }


            //Chart colors
            var gradientBrush0 = new RadialGradientBrush();
            // Two radial gradients fill the data point markers, one per series; both share the
            // same geometry and differ only in colour.
            gradientBrush0.GradientStops.Add(new GradientStop(Color.FromArgb(255, 157, 194, 179), 0.0));
            gradientBrush0.GradientStops.Add(new GradientStop(Color.FromArgb(255, 29, 117, 84), 1.0));
            gradientBrush0.GradientOrigin = new Point(-0.1, -0.1);
            gradientBrush0.Center = new Point(0.075, 0.015);
            gradientBrush0.RadiusX = 1.05;
            gradientBrush0.RadiusY = 0.90;

            var gradientBrush1 = new RadialGradientBrush();
            gradientBrush1.GradientStops.Add(new GradientStop(Color.FromArgb(255, 225, 225, 100), 0.0));
            gradientBrush1.GradientStops.Add(new GradientStop(Color.FromArgb(255, 200, 200, 25), 1.0));
            gradientBrush1.GradientOrigin = new Point(-0.1, -0.1);
            gradientBrush1.Center = new Point(0.075, 0.015);
            gradientBrush1.RadiusX = 1.05;
            gradientBrush1.RadiusY = 0.90;

            // The same text titles both the chart and its vertical axis. Earlier series are
            // removed so that repeated runs do not stack lines.
            Chart0.Title = value1;
            LAxis0.Title = value1;
            Chart0.Visibility = Visibility.Visible;
            Chart0.Series.Clear();

            // Keys are the ages as strings and values the amounts, so the series bind through the
            // Key and Value paths set below. Retirement income is 0 for every saving year.
            var LBalance = new List<KeyValuePair<string, decimal>>();
            var LRIncome = new List<KeyValuePair<string, decimal>>();
            LBalance.Clear();
            LRIncome.Clear();

            // maxBalance starts at 0, so when no balance is positive it stays 0 and the low-value
            // axis style is chosen.
            decimal maxBalance = 0;
            foreach (RetirementData tRet in Retirements)
            {
                LBalance.Add(new KeyValuePair<string, decimal>(tRet.Age.ToString(), tRet.Balance));
                LRIncome.Add(new KeyValuePair<string, decimal>(tRet.Age.ToString(), tRet.RIR));

                if (tRet.Balance > maxBalance) { maxBalance = tRet.Balance; }
            }

            // The marker styles set each series' brush and show point values as whole numbers with
            // group separators.
            var chlinestyle = new System.Windows.Style(typeof(LineDataPoint));
            chlinestyle.Setters.Add(new Setter(LineDataPoint.BackgroundProperty, gradientBrush0));
            chlinestyle.Setters.Add(new Setter(LineDataPoint.DependentValueStringFormatProperty, "{0:#,##0}"));

            var chlinestyle1 = new System.Windows.Style(typeof(LineDataPoint));
            chlinestyle1.Setters.Add(new Setter(LineDataPoint.BackgroundProperty, gradientBrush1));
            chlinestyle1.Setters.Add(new Setter(LineDataPoint.DependentValueStringFormatProperty, "{0:#,##0}"));

            var ls0 = new LineSeries();
            // Series titles are fixed strings and do not go through MainWindow.Lang.
            ls0.Title = "Balance";
            ls0.DependentValuePath = "Value";
            ls0.IndependentValuePath = "Key";
            ls0.ItemsSource = LBalance;
            ls0.DataPointStyle = chlinestyle;

            var ls1 = new LineSeries();
            ls1.Title = "Retirement income";
            ls1.DependentValuePath = "Value";
            ls1.IndependentValuePath = "Key";
            ls1.ItemsSource = LRIncome;
            ls1.DataPointStyle = chlinestyle1;

            // Adding both series after Clear leaves exactly two lines on the chart.
            Chart0.Series.Add(ls0);
            Chart0.Series.Add(ls1);

            //Depends on "Balance" max - small or big values
            if (maxBalance < 25)
            {
                // A peak balance under 25 uses LowValueAxesStyle, and any larger peak uses
                // HighValueAxesStyle; both come from the window's resources.
                LAxis0.AxisLabelStyle = (System.Windows.Style)this.FindResource("LowValueAxesStyle");
            }
            else
            {
                LAxis0.AxisLabelStyle = (System.Windows.Style)this.FindResource("HighValueAxesStyle");
            }
        }

        /// <summary>
        /// Save window size before close window
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Size is stored only in the normal state, so a maximized or minimized size is never
            // saved. btnExport_Click reads the same W and H key pattern for its export window.
            if (this.WindowState == WindowState.Normal)
            {
                // Removing the keys first keeps the Add calls from meeting entries left by an
                // earlier close.
                MainWindow.winSizes.Remove(this.WinName + "W");
                MainWindow.winSizes.Remove(this.WinName + "H");
                MainWindow.winSizes.Add(this.WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(this.WinName + "H", this.ActualHeight);
            }
        }

        private string StringToCurrency(Decimal sum)
        {
            // Two decimals with the current culture's group separators, and negative values keep a
            // leading minus; for example, -1234.5 gives -1,234.50.
            string check = sum.ToString("#,##0.00");

            return check;
        }

        /// <summary>
        /// Chart Save as Image
        /// </summary>
        private void ContextMenuSave_Chart0(object sender, RoutedEventArgs e)
        {
            var saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Title = "Save Chart as image file...";
            saveFile.DefaultExt = "PNG";
            // FilterIndex below is 1-based and follows this list: 2 is BMP, 3 JPEG, 4 GIF, 5 TIFF,
            // and 1 or any other value PNG. The encoder depends on the chosen filter, not on the
            // extension typed in the name.
            saveFile.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            if (saveFile.ShowDialog() == true)
            {
                // The chart is captured directly at its current on-screen size and 96 DPI.
                var rtb = new RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96d, 96d, System.Windows.Media.PixelFormats.Default);
                rtb.Render(Chart0);

                // FileMode.Create replaces an existing file of the same name.
                using (var stream = new FileStream(saveFile.FileName, FileMode.Create))
                {
                    BitmapEncoder encoder;

                    if (saveFile.FilterIndex == 2) { encoder = new BmpBitmapEncoder(); }
                    else if (saveFile.FilterIndex == 3) { encoder = new JpegBitmapEncoder(); }
                    else if (saveFile.FilterIndex == 4) { encoder = new GifBitmapEncoder(); }
                    else if (saveFile.FilterIndex == 5) { encoder = new TiffBitmapEncoder(); }
                    else { encoder = new PngBitmapEncoder(); }

                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    encoder.Save(stream);
                }
            }
        }

        /// <summary>
        /// Chart Save to Clipboard
        /// </summary>
        private void ContextMenuSave2(object sender, RoutedEventArgs e)
        {
            double actualWidth = Chart0.ActualWidth;
            double actualHeight = Chart0.ActualHeight;

            // Width and height are rounded to whole pixels at 96 DPI.
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(
                (int)Math.Round(actualWidth),
                (int)Math.Round(actualHeight),
                96d,
                96d,
                System.Windows.Media.PixelFormats.Default);

            // The chart is painted through a VisualBrush into a rectangle at the origin of a
            // DrawingVisual. The image therefore starts at the chart's own top-left corner,
            // wherever the chart sits in the window.
            DrawingVisual dVisual = new DrawingVisual();

            using (DrawingContext dContext = dVisual.RenderOpen())
            {
                VisualBrush visualBrush = new VisualBrush(Chart0);
                dContext.DrawRectangle(visualBrush, null, new Rect(new Point(), new Size(actualWidth, actualHeight)));
            }

            renderBitmap.Render(dVisual);

            // The bitmap goes to the system clipboard as an image, replacing whatever the
            // clipboard held.
            Clipboard.SetImage(renderBitmap);
        }

        #region Export
        /// <summary>
        /// Returns the part of a path before its last backslash, so C:\Data\plan.txt gives C:\Data.
        /// A name without a backslash gives an empty string.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string retStr = "";
            int LastIndex = FileName.LastIndexOf('\\');
            if (LastIndex != -1)
            {
                retStr = FileName.Remove(LastIndex, (FileName.Length - LastIndex));
            }
            return retStr;
        }
        #endregion


        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export window restores its own saved size from MainWindow.winSizes when one
            // exists. It is owned by this window and shown modally, so this handler waits until it
            // closes.
            ExportCalcWinC exportWindow = new ExportCalcWinC();

            double tWinSize = 0;
            if (MainWindow.winSizes.TryGetValue(exportWindow.WinName + "W", out tWinSize)) { exportWindow.Width = tWinSize; }
            if (MainWindow.winSizes.TryGetValue(exportWindow.WinName + "H", out tWinSize)) { exportWindow.Height = tWinSize; }

            exportWindow.CalcType = 4;
            exportWindow.Owner = this;


            exportWindow.ShowDialog();
        }

        /// <summary>
        /// Marking the event handled keeps the chart's context menu from opening in the free
        /// version.
        /// </summary>
        private void Chart0_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            //If it's Free version - Cancel
            if (!MainWindow.isProVersion)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Chart GotFocus
        /// </summary>
        private void tiChart_GotFocus(object sender, RoutedEventArgs e)
        {
            // The export button is shown only while the table tab has focus.
            btnExport.Visibility = Visibility.Collapsed;
        }

        private void tiTable_GotFocus(object sender, RoutedEventArgs e)
        {
            btnExport.Visibility = Visibility.Visible;
        }





        /// <summary>
        ///  Run CALCULATION from lblCAge value changed
        /// </summary>
        private void lblCAge_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter recalculates with the current values. btnGenerate_Click never reads its
            // arguments, so passing null is harmless.
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }
        }

        /// <summary>
        /// Run CALCULATION from lblRAge value changed
        /// </summary>
        private void lblRAge_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }
        }

        private void lblEAge_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }
        }

        /// <summary>
        ///  Run CALCULATION from tboxIncome value changed
        /// </summary>
        private void tboxIncome_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }

            // Escape closes the window only while the control's IsOpen is false; when IsOpen is
            // true this handler leaves Escape alone.
            if (!tboxIncome.IsOpen && e.Key == Key.Escape) { this.Close(); }

            if (!tboxIncome.IsOpen)
            {
                // An arithmetic key on the numeric keypad sets IsOpen and seeds DisplayText with
                // the current Value. Enter above still runs the calculation whether or not IsOpen
                // is set.
                if ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract))
                {
                    tboxIncome.IsOpen = true;
                    tboxIncome.DisplayText = tboxIncome.Value.ToString();
                }
            }
        }

        /// <summary>
        ///  Run CALCULATION from tboxSavings value changed
        /// </summary>
        private void tboxSavings_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Same Enter, Escape and keypad handling as tboxIncome_PreviewKeyDown, applied to the
            // savings control.
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }

            if (!tboxSavings.IsOpen && e.Key == Key.Escape) { this.Close(); }

            if (!tboxSavings.IsOpen)
            {
                if ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract))
                {
                    tboxSavings.IsOpen = true;
                    tboxSavings.DisplayText = tboxSavings.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Same handling again, for the replacement percentage.
        /// </summary>
        private void tboxReplacement_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }

            if (!tboxReplacement.IsOpen && e.Key == Key.Escape) { this.Close(); }

            if (!tboxReplacement.IsOpen)
            {
                if ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract))
                {
                    tboxReplacement.IsOpen = true;
                    tboxReplacement.DisplayText = tboxReplacement.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Same handling again, for the return before retirement.
        /// </summary>
        private void tboxBInv_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnGenerate_Click(this, null);
            }

            if (!tboxBInv.IsOpen && e.Key == Key.Escape) { this.Close(); }

            if (!tboxBInv.IsOpen)
            {
                if ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract))
                {
                    tboxBInv.IsOpen = true;
                    tboxBInv.DisplayText = tboxBInv.Value.ToString();
                }
            }
        }
        /// <summary>
        /// Same handling again, for the return after retirement.
        /// </summary>
        private void tboxAInv_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter) { btnGenerate_Click(this, null); }

            if (!tboxAInv.IsOpen && e.Key == Key.Escape) { this.Close(); }

            if (!tboxAInv.IsOpen)
            {
                if ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract))
                {
                    tboxAInv.IsOpen = true;
                    tboxAInv.DisplayText = tboxAInv.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Shrink window on Alt + Minus
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey holds the pressed key while Alt is down, so this reacts to Alt+Minus. Each
            // press divides both sizes by 1.1, so 1100 wide becomes 1000.
            if (e.SystemKey == System.Windows.Input.Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
