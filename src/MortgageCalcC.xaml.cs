/*
 * Builds a month-by-month mortgage schedule in a WPF window and shows it both as a table and as a
 * chart of the balance at the end of each year. btnGenerate_Click, which Enter in any input also
 * triggers, first fills empty inputs and reads them into decimal fields through
 * LoadControlDataToVars. CalculateData then fills the static Loans list and the yearly
 * BalancesChart list, and LoadDataToList and LoadDataToChart display those two lists. These steps
 * must run in that order, because each one reads what the step before it wrote. Interface text
 * comes from the MainWindow.Lang dictionary with English fallbacks, window sizes are kept in
 * MainWindow.winSizes, and MainWindow.isProVersion decides whether export and the chart menu are
 * offered.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace obbevan
{
    public partial class MortgageCalcC : Window
    {
        /// <summary>
        /// Список с данными графика выплат по кредиту.
        /// </summary>
        public static List<MortgageData> Loans = new List<MortgageData>();
        /// <summary>
        /// Список с данными графика остатка задолженности по годам.
        /// </summary>
        private List<YearMData> BalancesChart = new List<YearMData>();
        /// <summary>
        /// Имя окна.
        /// </summary>
        public string WinName = "MortgageCalcC";
        /// <summary>
        /// Имя файла для сохранения.
        /// </summary>
        public string documentFileName = "";

        /// <summary>
        /// Equity threshold in percent. While the owner's share of the price is below 20/100 = 0.2,
        /// the PMI charge is added to the monthly extras. That share is the down payment at first,
        /// then the price minus the remaining balance.
        /// </summary>
        private decimal PMI_Off_Rate = 20;
        /// <summary>
        /// Ra and Rm hold 1 plus the rate, not the bare rate. For a 5% input Ra is 1.05 and Rm is 1
        /// + 0.05/12 ≈ 1.0041667, so CalculateData uses Rm - 1 as the monthly interest rate and
        /// compares Ra with 1 to detect a zero rate.
        /// </summary>
        private decimal Ra, // Процентная ставка годовая (в долях).
                        Rm, // Процентная ставка месячная (в долях).
                        Price, // Цена дома.
                        DPayment, // Первоначальный взнос.
                        LAmount; // Сумма займа.

        /// <summary>
        /// PTax and PIns are yearly amounts. PMI is a percent of the loan, which CalculateData
        /// turns into a yearly charge, and all three are spread over 12 months there.
        /// </summary>
        private decimal PTax, // Ежегодный налог на владение недвижимостью.
                        PIns, // Ежегодное страхование домашнего имущества.
                        PMI; // Страхование ипотеки.

        /// <summary>
        /// MTerm counts years and is multiplied by 12 to get the number of monthly rows.
        /// </summary>
        private int MTerm; // Срок ипотеки.
        /// <summary>
        /// FPayment is the calendar year given to the first row; later rows add whole years to it.
        /// </summary>
        private int FPayment; // Дата первой выплаты.

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MortgageCalcC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Обработка события закрытия окна с
        /// помощью кнопки с 'X' в правом верхнем углу.
        /// </summary>
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // Обработка события для перемещения окна с помощью ЛКМ.
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left mouse button is held, so it only works when
            // called from a mouse-down handler such as this one.
            this.DragMove();
        }

        // Обработка события для закрытия этого окна с помощью кнопки 'Close'.
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// In non-pro builds, hides the export button and both chart context menu items;
        /// Chart0_ContextMenuOpening additionally stops the menu from opening in that case.
        /// </summary>
        private void VersionSetup()
        {
            if (!MainWindow.isProVersion)
            {
                btnExport.Visibility = Visibility.Collapsed;
                CM.Visibility = Visibility.Collapsed;
                CM2.Visibility = Visibility.Collapsed;
            }
        }

        // Загрузка контейнеров и задание параметров по умолчанию.
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // VersionSetup and SetLanguageText run before the defaults below are written, so the
            // default texts are what the inputs show when the window opens.
            VersionSetup();

            // Задание текста интерфейса окна.
            SetLanguageText();

            // Defaults are a 300000 price, a 30000 down payment (10%, below the 20% threshold), 20
            // years and 5%, with the first payment in the current year.
            tboxPrice.Text = "300000";
            tboxDPayment.Text = "30000";
            lblMTerm.Value = 20;
            tboxIRate.Text = "5";
            tboxPTax.Text = "4500";
            tboxPIns.Text = "500";
            tboxPMI.Text = "0";
            lblFPayment.Value = DateTime.Today.Year;

            tiChart.IsSelected = true;

            // Collapsed regardless of version; tiTable_GotFocus shows the button again once the
            // table tab takes focus.
            btnExport.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds the table's six columns and sets every caption from MainWindow.Lang, keeping the
        /// English default whenever a key is missing.
        /// </summary>
        private void SetLanguageText()
        {
            // These header texts must use the same keys and defaults as in LoadDataToList, which
            // finds the columns again by comparing their Header with strings built the same way.
            string colHeader1 = "Year"; string colHeader2 = "Month"; string colHeader3 = "Principal"; string colHeader4 = "Interest"; string colHeader5 = "Tax, Insurance, PMI"; string colHeader6 = "Balance";
            string str0 = "";
            string str1 = ""; string str2 = ""; string str3 = ""; string str4 = ""; string str5 = "";
            if (MainWindow.Lang.TryGetValue("2113", out str0))
            { colHeader1 = str0; }
            if (MainWindow.Lang.TryGetValue("0403", out str1))
            { colHeader2 = str1; }
            if (MainWindow.Lang.TryGetValue("2128", out str2))
            { colHeader3 = str2; }
            if (MainWindow.Lang.TryGetValue("2115", out str3))
            { colHeader4 = str3; }
            if (MainWindow.Lang.TryGetValue("2139", out str4))
            { colHeader5 = str4; }
            if (MainWindow.Lang.TryGetValue("2116", out str5))
            { colHeader6 = str5; }
            
            // Установка заголовка таблицы. Ширина колонок устанавливается доступной до ручного изменения пользователем ширины.
            System.Windows.Controls.GridView gridView = new System.Windows.Controls.GridView();
            // Width NaN makes each column size to its content until the user drags it. No cell
            // templates are set here; LoadDataToList assigns them.
            gridView.AllowsColumnReorder = true;
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = colHeader1, Width = double.NaN });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = colHeader2, Width = double.NaN });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = colHeader3, Width = double.NaN });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = colHeader4, Width = double.NaN });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = colHeader5, Width = double.NaN });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = colHeader6, Width = double.NaN });
            lviewTable.View = gridView;

            // str is reused for each lookup; a failed TryGetValue leaves the control's current
            // text unchanged.
            string str = "";
            if (MainWindow.Lang.TryGetValue("0285", out str))
            { tblockWinTitle.Text = str; }
            if (MainWindow.Lang.TryGetValue("2103", out str))
            { this.tblockCalcSet.Text = str; }
            if (MainWindow.Lang.TryGetValue("2130", out str))
            { this.tblockRefreshBtn.Text = str; }
            if (MainWindow.Lang.TryGetValue("2125", out str))
            { this.tblockIRate.Text = str; }
            if (MainWindow.Lang.TryGetValue("2132", out str))
            { this.tblockPrice.Text = str; }
            if (MainWindow.Lang.TryGetValue("2133", out str))
            { this.tblockDPayment.Text = str; }
            if (MainWindow.Lang.TryGetValue("2134", out str))
            { this.tblockMTerm.Text = str; }
            if (MainWindow.Lang.TryGetValue("2125", out str))
            { this.tboxIRate.Text = str; }
            if (MainWindow.Lang.TryGetValue("2135", out str))
            { this.tblockPTax.Text = str; }
            if (MainWindow.Lang.TryGetValue("2136", out str))
            { this.tblockPIns.Text = str; }
            if (MainWindow.Lang.TryGetValue("2137", out str))
            { this.tblockPMI.Text = str; }
            if (MainWindow.Lang.TryGetValue("2126", out str))
            { this.tblockFPayment.Text = str; }
            if (MainWindow.Lang.TryGetValue("2127", out str))
            { this.tblockMPayText.Text = str; }

            if (MainWindow.Lang.TryGetValue("2110", out str))
            { this.tblockResults.Text = str; }
            if (MainWindow.Lang.TryGetValue("0106", out str))
            { this.tblockCloseBtn.Text = str; }
            if (MainWindow.Lang.TryGetValue("2111", out str))
            { tiTable.Header = str; }
            if (MainWindow.Lang.TryGetValue("2112", out str))
            { tiChart.Header = str; }
            if (MainWindow.Lang.TryGetValue("0451", out str))
            { CM.Header = str; }
            if (MainWindow.Lang.TryGetValue("0477", out str))
            { CM2.Header = str; }

            // The extras caption gets a "+ " prefix; CalculateData makes it visible only when the
            // monthly extras are above zero.
            if (MainWindow.Lang.TryGetValue("2139", out str))
            { tblockPlus.Text = "+ " + str; }

            if (MainWindow.Lang.TryGetValue("2110", out str))
            { tblockRes.Text = str; }
            if (MainWindow.Lang.TryGetValue("2417", out str))
            { this.tblockExportBtn.Text = str; }

            // Hidden until a calculation produces a positive TIP.
            tblockPlus.Visibility = Visibility.Collapsed;
        }

        // Обработка события для расчета выплат по кредиту с заданными параметрами кредитования.
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            // Проверка на "пустоту" контейнеров и исправление в случае обнаружения таковой.
            if (!lblMTerm.Value.HasValue)
            { lblMTerm.Value = lblMTerm.Minimum; }
            // Empty inputs are filled before anything is read. The term and first-payment year
            // fall back to their control minimum and the money and rate fields to 0, so
            // LoadControlDataToVars converts a number rather than an empty text.
            if (!lblFPayment.Value.HasValue)
            { lblFPayment.Value = lblFPayment.Minimum; }
            if (!tboxDPayment.Value.HasValue)
            { tboxDPayment.Value = 0; }
            if (!tboxIRate.Value.HasValue)
            { tboxIRate.Value = 0; }
            if (!tboxPTax.Value.HasValue)
            { tboxPTax.Value = 0; }
            if (!tboxPIns.Value.HasValue)
            { tboxPIns.Value = 0; }
            if (!tboxPMI.Value.HasValue)
            { tboxPMI.Value = 0; }

            // Если цена дома не указана выводим соответствующее сообщение.
            if (!tboxPrice.Value.HasValue || tboxPrice.Value == 0)
            {
                // A missing or zero price stops the calculation with a localized warning, since
                // the price is a divisor in the PMI checks of CalculateData.
                string str = "Incorrect number in 'Price of home' field."; string hdrStr = "Warning";

                string sstr = ""; string shdrStr = "";
                if (MainWindow.Lang.TryGetValue("2157", out sstr))
                { str = sstr; }
                if (MainWindow.Lang.TryGetValue("9800", out shdrStr))
                { hdrStr = shdrStr; }

                MessageBox.Show(str, hdrStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                // Returning here leaves the previous schedule, table and chart as they were.
                // Otherwise the steps run in order (read inputs, compute lists, fill the table,
                // then the chart) and export is then enabled.
                return;
            }

            // Загрузка введённых значений в переменные.
            LoadControlDataToVars();
            // Отображение данных по кредиту.
            CalculateData();
            // Загрузка данных в таблицу.
            LoadDataToList();
            // Загрузка данных на график.
            LoadDataToChart();

            // Включаем кнопку "Экспорт" после построения данных.
            btnExport.IsEnabled = true;
        }

        // Перенос введённых данных в переменные.
        private void LoadControlDataToVars()
        {
            // Text is parsed with Convert.ToDecimal under the current culture; an input of 5 gives
            // Ra = 1.05 and Rm ≈ 1.0041667.
            Ra = Convert.ToDecimal(tboxIRate.Text) / 100 + 1;
            Rm = Convert.ToDecimal(tboxIRate.Text) / 100 / 12 + 1;
            Price = Convert.ToDecimal(tboxPrice.Text);
            DPayment = Convert.ToDecimal(tboxDPayment.Text);
            MTerm = Convert.ToInt32(lblMTerm.Value);
            PTax = Convert.ToDecimal(tboxPTax.Text);
            PIns = Convert.ToDecimal(tboxPIns.Text);
            PMI = Convert.ToDecimal(tboxPMI.Text);
            FPayment = Convert.ToInt32(lblFPayment.Value);

            // The loan is the price minus the down payment; with the defaults, 300000 - 30000 =
            // 270000.
            LAmount = Price - DPayment;
        }

        // Расчёт данных: запись в списки и переменные ключевых значений по кредиту.
        private void CalculateData()
        {
            // Both lists are rebuilt from scratch on each call. Because Loans is static, this also
            // replaces rows left by any other instance of this window.
            Loans.Clear(); BalancesChart.Clear();

            // Mt is also the number of rows produced: one for month 1, Mt - 2 in the loop and one
            // final row, so 20 years give 240.
            int Mt = MTerm * 12; // Всего месяцев в кредитном периоде.

            tblockPlus.Visibility = Visibility.Collapsed;

            decimal Mp; // Цена ипотеки в месяц.
            // Ra equals 1 only for a 0% rate, where the annuity formula would divide by zero, so
            // the loan is then split evenly over the months.
            if (Ra != 1)
            {
                // Annuity payment L * Rm^n * (Rm - 1) / (Rm^n - 1), with the power computed in
                // double and converted back. With 270000, 5% and 240 months, Rm^240 ≈ 2.71264, so
                // Mp ≈ 1125.00 * 2.71264 / 1.71264 ≈ 1781.89.
                Mp = LAmount * Convert.ToDecimal(Math.Pow(Convert.ToDouble(Rm), Mt)) / ((Convert.ToDecimal(Math.Pow(Convert.ToDouble(Rm), Mt)) - 1) / (Rm - 1));
            }
            else
            {
                // В этом случае ставка равна 0%. Производим простой расчёт.
                Mp = LAmount / Mt;
            }

            // Дополнительные платежи - налог на землю, мусор, домашняя страховка, PMI - страхование ипотеки если сумма первого взноса меньше 20% от указанной суммы.
            decimal TIP; // Tax-Insurance-PMI
            // VarPMI is a yearly charge. It is zero once equity reaches the threshold; otherwise
            // it is the original loan (Price - DPayment) times the PMI percent, so it does not
            // shrink as the balance falls.
            decimal VarPMI;

            // For month 1, equity is the down payment share: 30000 / 300000 = 0.1, which is below
            // 0.2, so PMI applies.
            if (DPayment / Price >= Convert.ToDecimal(PMI_Off_Rate / 100))
            {
                VarPMI = 0;
            }
            else
            {
                VarPMI = (Price - DPayment) * (PMI / 100);
            }

            // Monthly extras; with the defaults, (4500 + 500 + 0) / 12 ≈ 416.67. They are stored
            // in every row but are not part of Mp or of the balance.
            TIP = (PTax + PIns + VarPMI) / 12;

            if (TIP > 0)
            {
                tblockPlus.Visibility = Visibility.Visible;
            }

            // Only the principal-and-interest payment is shown here; the extras are signalled
            // through tblockPlus.
            tblockMPay.Text = StringToCurrency(Mp); // Отображение вычисленной месячной выплаты.

            // Month 1 row: interest is the whole loan times the monthly rate, and principal is the
            // rest of Mp. With the numbers above, interest is 1125.00, principal ≈ 656.89 and the
            // balance ≈ 269343.11.
            Loans.Add(new MortgageData(FPayment, 1, Mp - LAmount * (Rm - 1), LAmount * (Rm - 1), TIP, LAmount - (Mp - LAmount * (Rm - 1)))); // Сохранение в списке месячной выплаты первого года.
                                                                                                                                                          // Сохраняем данные в список структур.
            for (int i = 2; i < Mt; i++)
            {
                // From month 2 on, equity is the price minus the previous row's balance. With the
                // defaults, PMI stops once that balance is at or below 240000, which is 80% of
                // 300000.
                if ((Price - Loans[Loans.Count - 1].Balance) / Price >= Convert.ToDecimal(PMI_Off_Rate / 100))
                {
                    VarPMI = 0;
                }
                else
                {
                    VarPMI = (Price - DPayment) * (PMI / 100);
                }

                TIP = (PTax + PIns + VarPMI) / 12;
                // The arguments are evaluated before Add, so Loans[Loans.Count - 1] is still the
                // previous month, and its balance drives this month's interest. The year is
                // FPayment plus (i - 1) / 12 in whole years and the month is (i - 1) % 12 + 1: i =
                // 12 gives month 12 of the first year, and i = 13 gives month 1 of the next.
                Loans.Add(new MortgageData((FPayment + (i - 1 - (i - 1) % 12) / 12),
                                           (((i - 1) % 12) + 1), Mp - Loans[Loans.Count - 1].Balance * (Rm - 1),
                                            Loans[Loans.Count - 1].Balance * (Rm - 1), TIP,
                                            Loans[Loans.Count - 1].Balance - (Mp - Loans[Loans.Count - 1].Balance * (Rm - 1))));

                // Each time a twelfth month is added (i = 12, 24, ..., Mt - 12), the twelve most
                // recent rows, which are that year's months, are summed into one yearly record.
                // The last year is summed after the loop, because i never reaches Mt.
                if (i % 12 == 0)
                {
                    // Суммируем показатели переплат за год.
                    decimal Pr = 0, Int = 0, TIPY = 0;
                    for (int k = 0; k < 12; k++)
                    {
                        Pr += Loans[Loans.Count - k - 1].Principal;
                        Int += Loans[Loans.Count - k - 1].Interest;
                        TIPY += Loans[Loans.Count - k - 1].TIP;
                    }
                    // Сохраняем в список остаток задолженности для данного года.
                    BalancesChart.Add(new YearMData(Loans[Loans.Count - 1].Year, Pr, Int, TIPY,
                                                    Loans[Loans.Count - 1].Balance));
                }
            }
            // Последняя запись месячной выплаты.

            if ((Price - Loans[Loans.Count - 1].Balance) / Price >= Convert.ToDecimal(PMI_Off_Rate / 100))
            {
                VarPMI = 0;
            }
            else
            {
                VarPMI = (Price - DPayment) * (PMI / 100);
            }

            TIP = (PTax + PIns + VarPMI) / 12;
            // The last payment is labelled month 12 of year FPayment + MTerm - 1, and its balance
            // is written as 0 rather than computed, so the schedule ends at zero even if the
            // computed balance would leave a small remainder.
            Loans.Add(new MortgageData((FPayment + MTerm - 1), 12, Mp - Loans[Loans.Count - 1].Balance * (Rm - 1),
                                        Loans[Loans.Count - 1].Balance * (Rm - 1), TIP, 0));
            // Суммируем показатели переплат за год.
            decimal Pr2 = 0, Int2 = 0, TIPY2 = 0;
            // This sum needs twelve rows in Loans, which a term of at least one year provides.
            // BalancesChart then holds one record per year of the term.
            for (int k = 0; k < 12; k++)
            {
                Pr2 += Loans[Loans.Count - k - 1].Principal;
                Int2 += Loans[Loans.Count - k - 1].Interest;
                TIPY2 += Loans[Loans.Count - k - 1].TIP;
            }
            // Сохраняем в список остаток задолженности для данного года.
            BalancesChart.Add(new YearMData(Loans[Loans.Count - 1].Year, Pr2, Int2, TIPY2, Loans[Loans.Count - 1].Balance));
        }

        // Загрузка данных в таблицу.
        private void LoadDataToList()
        {
            // Header strings are rebuilt from the same keys as in SetLanguageText so they can be
            // matched against the existing columns.
            string colHeader1 = "Year";
            string colHeader2 = "Month";
            string colHeader3 = "Principal";
            string colHeader4 = "Interest";
            string colHeader5 = "Tax, Insurance, PMI";
            string colHeader6 = "Balance";
            string str0 = "";
            string str1 = ""; string str2 = ""; string str3 = ""; string str4 = ""; string str5 = "";
            if (MainWindow.Lang.TryGetValue("2113", out str0))
            { colHeader1 = str0; }
            if (MainWindow.Lang.TryGetValue("0403", out str1))
            { colHeader2 = str1; }
            if (MainWindow.Lang.TryGetValue("2128", out str2))
            { colHeader3 = str2; }
            if (MainWindow.Lang.TryGetValue("2115", out str3))
            { colHeader4 = str3; }
            if (MainWindow.Lang.TryGetValue("2139", out str4))
            { colHeader5 = str4; }
            if (MainWindow.Lang.TryGetValue("2116", out str5))
            { colHeader6 = str5; }
            
            // Old rows are removed so that repeated calculations do not append to the table.
            lviewTable.Items.Clear();

            // Привязка ширины колонок таблицы к её содержимому.
            System.Windows.Controls.GridView gridView = (System.Windows.Controls.GridView)lviewTable.View;
            foreach (GridViewColumn column in gridView.Columns)
            {
                // Header is typed object, so == here compares references. It matches as long as
                // MainWindow.Lang returns the same string instances as when the columns were
                // built; the English defaults are interned literals and match too.
                if (column.Header == colHeader1)
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_SavCY");
                else if (column.Header == colHeader2)
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_LoanCM");
                else if (column.Header == colHeader3)
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_LoanCP");
                else if (column.Header == colHeader4)
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_SavCI");
                else if (column.Header == colHeader5)
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_MGC_TIP");
                else if (column.Header == colHeader6)
                    column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_SavCB");
                else
                {
                    // For a column that matches none of the headers, setting Width to its actual
                    // width and then back to NaN makes the auto-sized column measure its content
                    // again.
                    if (Double.IsNaN(column.Width))
                        column.Width = column.ActualWidth;
                    column.Width = Double.NaN;
                }
            }

            // Начинаем построчный вывод в таблицу.
            foreach (MortgageData Month in Loans)
            {
                // Each row is an anonymous object whose properties a to f hold the year, the month
                // and the four amounts, already formatted as text by StringToCurrency.
                this.lviewTable.Items.Add(new
                {
                    a = Month.Year,
                    b = Month.Month,
                    c = StringToCurrency(Month.Principal),
                    d = StringToCurrency(Month.Interest),
                    e = StringToCurrency(Month.TIP),
                    f = StringToCurrency(Month.Balance)
                });
            }
        }

        // Загрузка данных на график.
        private void LoadDataToChart()
        {
            // Only the chart and axis titles are localized; the series title is set to a fixed
            // text below.
            string title = "Balance"; string str = "";
            if (MainWindow.Lang.TryGetValue("2116", out str))
            { title = str; }

            // This radial gradient becomes the background of every data point on the balance line.
            System.Windows.Media.RadialGradientBrush RBrush = new System.Windows.Media.RadialGradientBrush();
            RBrush.GradientStops.Add(new System.Windows.Media.GradientStop(Color.FromArgb(0xFF, 0x9D, 0xC2, 0xB3), 0.0));
            RBrush.GradientStops.Add(new System.Windows.Media.GradientStop(Color.FromArgb(0xFF, 0x1D, 0x75, 0x54), 1.0));

            RBrush.GradientOrigin = new Point(-0.1, -0.1);
            RBrush.Center = new Point(0.075, 0.015);
            RBrush.RadiusX = 1.05; RBrush.RadiusY = 0.9;

            // Строим график.
            Chart0.Title = title; LAxis0.Title = title;
            Chart0.Visibility = Visibility.Visible;
            // Clearing Series keeps repeated calculations from stacking one line on another.
            Chart0.Series.Clear();

            // One point per year, with the year as the key and that year's closing balance as the
            // value; the last point is 0.
            List<KeyValuePair<string, decimal>> plv = new List<KeyValuePair<string, decimal>>();
            plv.Clear(); decimal maxAnnual = 0;

            // Пополняем данными список.
            foreach (YearMData year in BalancesChart)
            {
                plv.Add(new KeyValuePair<string, decimal>(year.Year.ToString(), year.Balance));
                // maxAnnual ends as the largest yearly balance and selects the axis label style
                // below.
                if (year.Balance > maxAnnual) { maxAnnual = year.Balance; }
            }

            // Задаем стиль графика.
            Style style2 = new Style(typeof(System.Windows.Controls.DataVisualization.Charting.LineDataPoint));
            style2.Setters.Add(new Setter(BackgroundProperty, RBrush));
            // Point values are shown as whole numbers with group separators; for example,
            // 269343.11 reads as 269,343 in a culture that groups with commas.
            style2.Setters.Add(new Setter(System.Windows.Controls.DataVisualization.Charting.DataPoint.DependentValueStringFormatProperty, "{0:#,##0}"));

            // Создаём линейный график.
            System.Windows.Controls.DataVisualization.Charting.LineSeries lns2 = new System.Windows.Controls.DataVisualization.Charting.LineSeries();
            lns2.Title = "Balance";
            lns2.DependentValuePath = "Value"; lns2.IndependentValuePath = "Key";
            lns2.ItemsSource = plv; lns2.DataPointStyle = style2;
            // After the series is added, LAxis0 gets LowValueAxesStyle when maxAnnual is below 25
            // and HighValueAxesStyle otherwise.
            Chart0.Series.Add(lns2);

            // Стиль отображения меток горизонтальной оси графика.
            if (maxAnnual < 25)
                LAxis0.AxisLabelStyle = (Style)FindResource("LowValueAxesStyle");
            else
                LAxis0.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");
        }

        // Возвращает стоку.
        private string StringToCurrency(decimal sum)
        {
            // Formats with group separators and two decimals under the current culture; for
            // example, 1781.886 gives 1,781.89 in en-US.
            return sum.ToString("#,##0.00");
        }

        // Обработка события закрытия окна.
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Сохраняем размер окна, если оно не в полноэкранном режиме.
            if (this.WindowState == WindowState.Normal)
            {
                // The size is saved only in the normal state, so a maximized size is not
                // remembered. The old keys are removed first so that Add never meets a key already
                // present. Keys are WinName plus W or H, the same pattern btnExport_Click reads
                // for the export window.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        // Обработка контекстного меню (1) для графика.
        private void ContextMenuSave_Chart0(object sender, RoutedEventArgs e)
        {
            string title = "Save Chart as image file..."; string str = "";
            if (MainWindow.Lang.TryGetValue("0451", out str))
            { title = str; }

            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Title = title;
            sfd.DefaultExt = "PNG";
            // The filter order fixes FilterIndex: 1 is PNG, 2 BMP, 3 JPEG, 4 GIF and 5 TIFF. The
            // encoder below is chosen by this index, not by the extension the user types.
            sfd.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            // Show save file dialog box
            if (sfd.ShowDialog() == true)
            {
                // Сохраняем выбранную область экрана в файл, что преобразования.
                System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Default);
                // The chart is rendered at 96 DPI into a bitmap of its current on-screen size,
                // truncated to whole pixels.
                bmp.Render(Chart0);

                // FileMode.Create overwrites an existing file of that name, and the using block
                // closes the stream after Save.
                using (System.IO.FileStream file = new System.IO.FileStream(sfd.FileName, System.IO.FileMode.Create))
                {
                    System.Windows.Media.Imaging.BitmapEncoder encoder;
                    // Any index other than 2 to 5 falls back to PNG.
                    if (sfd.FilterIndex == 2)
                    { encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder(); }
                    else if (sfd.FilterIndex == 3)
                    { encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder(); }
                    else if (sfd.FilterIndex == 4)
                    { encoder = new System.Windows.Media.Imaging.GifBitmapEncoder(); }
                    else if (sfd.FilterIndex == 5)
                    { encoder = new System.Windows.Media.Imaging.TiffBitmapEncoder(); }
                    else
                    { encoder = new System.Windows.Media.Imaging.PngBitmapEncoder(); }

                    encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bmp));
                    encoder.Save(file);
                }
            }
        }

        // Обработка контекстного меню (2) для графика.
        private void ContextMenuSave2(object sender, RoutedEventArgs e)
        {
            // Copies the chart to the clipboard as an image instead of writing a file.
            double actualHeight = Chart0.ActualHeight; double actualWidth = Chart0.ActualWidth;
            // Render to image
            var rtb = new RenderTargetBitmap((int)Math.Round(actualWidth), (int)Math.Round(actualHeight), 96, 96, System.Windows.Media.PixelFormats.Default);
            var dv = new DrawingVisual();
            using (var dc = dv.RenderOpen())
            {
                // Painting the chart through a VisualBrush into a rectangle that starts at the
                // origin places it at the bitmap's top-left corner, whatever its position in the
                // window.
                var vb = new VisualBrush(Chart0);
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(actualWidth, actualHeight)));
            }
            rtb.Render(dv);
            // Put it into the clipboard
            Clipboard.SetImage(rtb);
        }

        /// <summary>
        /// Обработка события для кнопки, вызывающей окно экспорта данных.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export window gets any size saved under its own WinName before it is shown; it
            // is modal and owned by this window.
            ExportCalcWinC ECwin = new ExportCalcWinC();
            double d = 0;
            if (MainWindow.winSizes.TryGetValue(ECwin.WinName + "W", out d)) { ECwin.Width = d; }
            if (MainWindow.winSizes.TryGetValue(ECwin.WinName + "H", out d)) { ECwin.Height = d; }
            ECwin.CalcType = 3;
            ECwin.Owner = this; ECwin.ShowDialog();
        }

        /// <summary>
        /// Marking the event as handled stops the chart's context menu from opening in non-pro
        /// builds.
        /// </summary>
        private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Cancel a context menu
            if (!MainWindow.isProVersion) { e.Handled = true; }
        }

        /// <summary>
        /// Returns the part of a path before its last backslash, so C:\Data\plan.txt gives C:\Data;
        /// a name with no backslash gives an empty string.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string result = "";
            int index = FileName.LastIndexOf('\\');
            if (index != -1)
            {
                result = (FileName.Remove(index, FileName.Length - index));
            }
            return result;
        }
        #region Expence
        // Проверка отображения кнопки Export.
        private void tiChart_GotFocus(object sender, RoutedEventArgs e)
        {
            btnExport.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The export button is visible only after the table tab takes focus, and tiChart_GotFocus
        /// hides it again when the chart tab does.
        /// </summary>
        private void tiTable_GotFocus(object sender, RoutedEventArgs e)
        {
            btnExport.Visibility = Visibility.Visible;
        }
        // View - обработчики "кнопок быстрого запуска" для контейнеров.
        private void tboxPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts act only while the field's IsOpen popup is closed, so keys meant for the
            // popup are left to it. Enter runs the calculation, and passing null is fine because
            // btnGenerate_Click reads neither argument; Escape closes the window.
            if (!tboxPrice.IsOpen && e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
            if (!tboxPrice.IsOpen && e.Key == Key.Escape)
            { Close(); }
            // A keypad arithmetic key opens the popup, seeded with the field's current value.
            if (!tboxPrice.IsOpen && ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract)))
            { tboxPrice.IsOpen = true; tboxPrice.DisplayText = tboxPrice.Value.ToString(); }
        }

        /// <summary>
        /// Same shortcuts as for the price field.
        /// </summary>
        private void tboxDPayment_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!tboxDPayment.IsOpen && e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
            if (!tboxDPayment.IsOpen && e.Key == Key.Escape)
            { Close(); }
            if (!tboxDPayment.IsOpen && ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract)))
            { tboxDPayment.IsOpen = true; tboxDPayment.DisplayText = tboxDPayment.Value.ToString(); }
        }

        /// <summary>
        /// The term field reacts only to Enter, which runs the calculation.
        /// </summary>
        private void lblMTerm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
        }

        /// <summary>
        /// Same shortcuts as for the price field, applied to the rate; the same pattern repeats for
        /// tax, insurance and PMI below.
        /// </summary>
        private void tboxIRate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!tboxIRate.IsOpen && e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
            if (!tboxIRate.IsOpen && e.Key == Key.Escape)
            { Close(); }
            if (!tboxIRate.IsOpen && ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract)))
            { tboxIRate.IsOpen = true; tboxIRate.DisplayText = tboxIRate.Value.ToString(); }
        }

        private void tboxPTax_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!tboxPTax.IsOpen && e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
            if (!tboxPTax.IsOpen && e.Key == Key.Escape)
            { Close(); }
            if (!tboxPTax.IsOpen && ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract)))
            { tboxPTax.IsOpen = true; tboxPTax.DisplayText = tboxPTax.Value.ToString(); }
        }

        private void tboxPIns_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!tboxPIns.IsOpen && e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
            if (!tboxPIns.IsOpen && e.Key == Key.Escape)
            { Close(); }
            if (!tboxPIns.IsOpen && ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract)))
            { tboxPIns.IsOpen = true; tboxPIns.DisplayText = tboxPIns.Value.ToString(); }
        }

        private void tboxPMI_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!tboxPMI.IsOpen && e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
            if (!tboxPMI.IsOpen && e.Key == Key.Escape)
            { Close(); }
            if (!tboxPMI.IsOpen && ((e.Key == Key.Multiply) || (e.Key == Key.Divide) || (e.Key == Key.Add) || (e.Key == Key.Subtract)))
            { tboxPMI.IsOpen = true; tboxPMI.DisplayText = tboxPMI.Value.ToString(); }
        }

        /// <summary>
        /// The first-payment year field reacts only to Enter.
        /// </summary>
        private void lblFPayment_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            { btnGenerate_Click(this, null); }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Уменьшение размера окна (Alt+'-').
            if ((e.SystemKey == Key.OemMinus))
            {
                // Alt+minus arrives as a system key; each press shrinks the window by a factor of
                // 1.1, so 1100 × 880 becomes 1000 × 800.
                this.Width = this.ActualWidth / 1.1; this.Height = this.ActualHeight / 1.1;
            }
        }
        #endregion Expead
    }
}
