/*
 * Shows, for one month at a time, how spending in each expense category and subcategory compares
 * with its monthly limit, both as a list view and as a two-series column chart. Window_Loaded
 * builds the localized columns, works out the month-to-date day count and calls createTable.
 * createTable reads the categories, limits and transactions held on MainWindow, fills the list
 * with one row per limited category plus a total row, and binds the chart to the same figures. The
 * month shown is MainWindow.GeneratedCalendarMonth shifted by MonthCorrection; the
 * Previous/Current/Next buttons and the month-to-date checkbox change that range, retitle the
 * window and rebuild both views. The chart can be saved as an image file, copied to the clipboard
 * or printed, and the free version hides the month-to-date option and the chart controls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Diagnostics;

namespace obbevan
{
	//Class for displaying the Monthly Limits Table and Chart window
	public partial class MonthlyLimitsTableC : Window
	{
		/// <summary>
		/// Static, so one list is shared by every instance of this window; CreateIntervals empties
		/// it and adds a single interval with id 0 each time it runs.
		/// </summary>
		public static List<BalanceReportInt> BalanceRepInt = new List<BalanceReportInt>();

		/// <summary>
		/// Prefix for the "W" and "H" keys under which Window_Closing stores this window's size in
		/// MainWindow.winSizes.
		/// </summary>
		public string WinName = "MonthlyLimitsTableC";
		public DateTime Month;
		DateTimeFormatInfo cultInfo = DateTimeFormatInfo.CurrentInfo;
		public string WindowFunctionTitle = "";

		/// <summary>
		/// Month offset from MainWindow.GeneratedCalendarMonth: 0 is that month, -1 the month
		/// before. Only the navigation buttons change it.
		/// </summary>
		private int MonthCorrection;
		/// <summary>
		/// Days to add to the shown month's first day to reach the month-to-date end day, so that
		/// day is addDays + 1. GenerateDays sets it.
		/// </summary>
		private int addDays;
		/// <summary>
		/// Number of days in the shown month, which is also its last day.
		/// </summary>
		private int monthDays;

		/// <summary>
		/// Only negative values have an effect: they lower the chart axis minimum in createTable.
		/// </summary>
		private decimal minBal;

		ObservableCollection<AllDataToChart> AllDataToChart1 = new ObservableCollection<AllDataToChart>();

		public MonthlyLimitsTableC()
		{
			this.InitializeComponent();
		}

		// Method to determine the last day of the currently shown month
		public void GenerateDays()
		{
			// Builds day 1 of the shown month, adds a month and steps back one day to get its last
			// day. For example, February 2024 gives 29.
			monthDays = new DateTime(MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Year, MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).Month, 1).AddMonths(1).AddDays(-1).Day;
			// Keeps month-to-date inside the shown month. If today is the 31st and the shown month
			// is February 2024, addDays is 28, so the range ends on the 29th. If today is the
			// 10th, addDays is 9 and the range ends on the 10th.
			if (monthDays < DateTime.Today.Day)
			{
				addDays = monthDays - 1;
			}
			else
			{
				addDays = DateTime.Today.Day - 1;
			}
		}

		// WindowCloseButton_Click event 
		private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		// Method for moving the window
		private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		// If Free version is used, hide certain controls
		private void VersionSetup()
		{
			// IsChecked is cleared as well as the box being hidden, so the free version never uses
			// the month-to-date range.
			if (!MainWindow.isProVersion)
			{
				cboxMTB.Visibility = System.Windows.Visibility.Hidden;
				cboxMTB.IsChecked = false;
				tblockMTD.Visibility = System.Windows.Visibility.Hidden;
				tiChart.Visibility = System.Windows.Visibility.Hidden;
				CM.Visibility = System.Windows.Visibility.Hidden;
				CM2.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		// Windows Loaded event
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Steps must run in this order. Version setup fixes the checkbox state, and
			// SetLanguageText creates the GridView that createTable casts and fills.
			tiChart.IsSelected = true;

			VersionSetup();

			SetLanguageText();

			// addDays has to be known before CreateIntervals and createTable compute the
			// month-to-date end date.
			GenerateDays();

			CreateIntervals();

			createTable();

			// The English default stays in place when the language table has no entry for the key.
			tblockMTD.Text = "What is MTD?";
			string lang_text = "";
			if (MainWindow.Lang.TryGetValue("2432", out lang_text))
			{
				tblockMTD.Text = lang_text; //"MTD" is the acronym for "Month To Date"
			}
		}

		// Refresh the time interval for the report
		private void CreateIntervals()
		{
			// Rebuilds the single shared interval from the current MonthCorrection and checkbox
			// state.
			BalanceRepInt.Clear();
			// Both tests together pass only when IsChecked is exactly true; an indeterminate
			// (null) state takes the full-month branch.
			if (cboxMTB.IsChecked == true && cboxMTB.IsChecked != null)
			{
				// For a day-1 start date, adding k+1 months and then subtracting one month lands
				// on the shown month's first day. Adding addDays then gives the month-to-date end.
				BalanceRepInt.Add(new BalanceReportInt(0, MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection), MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1).AddMonths(-1).AddDays(addDays)));
			}
			else
			{
				// Full-month end: the day before the next month's start.
				BalanceRepInt.Add(new BalanceReportInt(0, MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection), MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1).AddDays(-1)));
			}
		}

		// Method for applying language text
		private void SetLanguageText()
		{
			string lang_text = "";
			// Each lookup overwrites a header only when the key exists; otherwise the existing
			// text stays.
			if (MainWindow.Lang.TryGetValue("0451", out lang_text))
			{
				CM.Header = lang_text;
			}

			if (MainWindow.Lang.TryGetValue("0477", out lang_text))
			{
				CM2.Header = lang_text;
			}

			string Category_text = "Category";
			string Subcategory_text = "Subcategory";
			string Mlimit_text = "Monthly limit";
			string Mspending_text = "Monthly spending";
			string RO_text = "Remaining/Overspending";
			string Rate_text = "Rate";

			string lang_text2 = "";
			string lang_text3 = "";
			string lang_text4 = "";
			string lang_text5 = "";
			string lang_text6 = "";
			string lang_text7 = "";
			if (MainWindow.Lang.TryGetValue("9903", out lang_text2))
			{
				Category_text = lang_text2;
			}
			if (MainWindow.Lang.TryGetValue("9904", out lang_text3))
			{
				Subcategory_text = lang_text3;
			}
			if (MainWindow.Lang.TryGetValue("0448", out lang_text4))
			{
				Mlimit_text = lang_text4;
			}
			if (MainWindow.Lang.TryGetValue("0457", out lang_text5))
			{
				Mspending_text = lang_text5;
			}
			if (MainWindow.Lang.TryGetValue("0458", out lang_text6))
			{
				RO_text = lang_text6;
			}
			if (MainWindow.Lang.TryGetValue("0459", out lang_text7))
			{
				Rate_text = lang_text7;
			}

			// Rebuilt on every call. The first two columns bind straight to properties; the other
			// four are matched by header text in createTable, which then gives them right-aligned
			// cell templates.
			GridView gv = new GridView();
			gv.AllowsColumnReorder = true;
			gv.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Category"), Header = Category_text, Width = double.NaN });
			gv.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), DisplayMemberBinding = new Binding("Subcategory"), Header = Subcategory_text, Width = double.NaN });
			// No DisplayMemberBinding here: if it were set, WPF would ignore the CellTemplate that
			// createTable assigns later.
			gv.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = Mlimit_text, Width = double.NaN });
			gv.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = Mspending_text, Width = double.NaN });
			gv.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = RO_text, Width = double.NaN });
			gv.Columns.Add(new GridViewColumn() { HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"), Header = Rate_text, Width = double.NaN });
			lviewMLimits.View = gv;

			string parts;
			if (MainWindow.Lang.TryGetValue("0454", out parts))
			{
				btnPrev.ToolTip = parts;
			}
			if (MainWindow.Lang.TryGetValue("0455", out parts))
			{
				// Set only when key 0455 exists, but the text is built from "Show" plus the shown
				// month in the current culture, for example "Show March 2024".
				tblockBtnCurr.Text = "Show " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
			}
			if (MainWindow.Lang.TryGetValue("0456", out parts))
			{
				btnNext.ToolTip = parts;
			}
			if (MainWindow.Lang.TryGetValue("0102", out parts))
			{
				tblockOKBtn.Text = parts;
			}
			if (MainWindow.Lang.TryGetValue("2423", out parts))
			{
				cboxMTB.Content = parts; //Month-to-date - Balance
			}
			if (MainWindow.Lang.TryGetValue("2111", out parts))
			{
				tiTable.Header = parts; //Tabela
			}
			if (MainWindow.Lang.TryGetValue("2112", out parts))
			{
				tiChart.Header = parts;
			}
		}

		// create limit table
		private void createTable()
		{
			// Keeps the numeric limit and spending of every row added to the list, so the chart
			// can be built from the same figures afterwards.
			List<CollectionMLimit> tempMLimits = new List<CollectionMLimit>();

			decimal tempmlimit = 0;
			decimal tempmspending = 0;

			decimal totmlimit = 0;
			decimal totmspending = 0;

			// These bounds are the shown month's first and last days only when
			// GeneratedCalendarMonth falls on a day 1.
			DateTime firstDate = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection);
			DateTime lastDate = MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection + 1).AddDays(-1);

			if (cboxMTB.IsChecked == true && cboxMTB.IsChecked != null)
			{
				// lastDate is the shown month's last day here; one day on is the next month's
				// first day, one month back the shown month's first day, and addDays then yields
				// day addDays+1 of the shown month.
				lastDate = lastDate.AddDays(1).AddMonths(-1).AddDays(addDays);
			}

			NumberFormatInfo nfi3;
			// A fresh NumberFormatInfo does not follow the current culture. With two percent
			// digits, a rate of 0.75 formats as 75.00 with a percent sign.
			nfi3 = new NumberFormatInfo();
			nfi3.PercentDecimalDigits = 2;
			// Clears the previous month's rows so that repeated calls do not pile up.
			lviewMLimits.Items.Clear();

			// These must use the same language keys as SetLanguageText, because columns are found
			// by comparing header text.
			string Mlimit_text = "Monthly limit";
			string Mspending_text = "Monthly spending";
			string RO_text = "Remaining/Overspending";
			string Rate_text = "Rate";
			string lang_text2 = "";
			string lang_text3 = "";
			string lang_text4 = "";
			string lang_text5 = "";
			if (MainWindow.Lang.TryGetValue("0448", out lang_text2))
			{
				Mlimit_text = lang_text2;
			}
			if (MainWindow.Lang.TryGetValue("0457", out lang_text3))
			{
				Mspending_text = lang_text3;
			}
			if (MainWindow.Lang.TryGetValue("0458", out lang_text4))
			{
				RO_text = lang_text4;
			}
			if (MainWindow.Lang.TryGetValue("0459", out lang_text5))
			{
				Rate_text = lang_text5;
			}

			// This cast needs the GridView that SetLanguageText assigned, so createTable must not
			// run before it.
			GridView gridView = (GridView)lviewMLimits.View;
			foreach (GridViewColumn gridViewColumn in gridView.Columns)
			{
				if (gridViewColumn.Header == Mlimit_text)
				{
					gridViewColumn.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_ML");
				}
				else if (gridViewColumn.Header == Mspending_text)
				{
					gridViewColumn.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_MS");
				}
				else if (gridViewColumn.Header == RO_text)
				{
					gridViewColumn.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_RO");
				}
				else if (gridViewColumn.Header == Rate_text)
				{
					gridViewColumn.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_R");
				}
				else
				{
					// Setting an auto column to its actual width and then back to NaN makes WPF
					// size it again for the new rows.
					if (Double.IsNaN(gridViewColumn.Width))
					{
						gridViewColumn.Width = gridViewColumn.ActualWidth;
					}
					gridViewColumn.Width = Double.NaN;
				}
			}

			// Only top-level categories of type 1 start a group; their children are handled inside
			// the group.
			foreach (TransCat parent in MainWindow.TransCategories)
			{
				if (parent.CategoryType == 1 && parent.Parent == 0)
				{
					// The first Limit whose CatNumber matches is used. If none matches, tempmlimit
					// stays 0 and the category gets no row.
					foreach (Limit lim in MainWindow.Limits)
					{
						if (lim.CatNumber == parent.Number)
						{
							tempmlimit = lim.Lim;
							break;
						}
					}
					// A zero limit skips the parent row, which also avoids dividing by zero in
					// Rate, but the parent's subcategories are still examined below.
					if (tempmlimit != 0)
					{
						foreach (Transact trans in MainWindow.Transactions)
						{
							// Matches on category name only, so the parent's sum includes
							// transactions in any of its subcategories. Both date bounds are
							// inclusive.
							if (trans.Category == parent.Name && trans.Date >= firstDate && trans.Date <= lastDate)
							{
								tempmspending += trans.Price;
							}
						}

						// Anonymous row with no Subcategory property, so that column shows nothing
						// for it. The Mlimit, Mspending, RO and Rate properties are the ones the
						// cell templates display.
						lviewMLimits.Items.Add(new
						{
							Category = AddTransferToList(parent.Name, parent.CategoryType),
							Mlimit = StringToCurrency(tempmlimit),
							Mspending = StringToCurrency(tempmspending),
							RO = StringToCurrency(tempmlimit - tempmspending),
							Rate = (tempmspending / tempmlimit).ToString("P", nfi3)
						});

						tempMLimits.Add(new CollectionMLimit(AddTransferToList(parent.Name, parent.CategoryType), "", tempmlimit, tempmspending));

						totmlimit += tempmlimit;
						totmspending += tempmspending;

						// Both values are reset after each row so the next category starts from
						// zero rather than keeping this one's limit or sum.
						tempmlimit = 0;
						tempmspending = 0;
					}

					// Children are found only by Parent number; their own CategoryType is not
					// checked.
					foreach (TransCat child in MainWindow.TransCategories)
					{
						if (child.Parent == parent.Number)
						{
							foreach (Limit lim in MainWindow.Limits)
							{
								if (lim.CatNumber == child.Number)
								{
									tempmlimit = lim.Lim;
									break;
								}
							}
							if (tempmlimit != 0)
							{
								foreach (Transact trans in MainWindow.Transactions)
								{
									// A subcategory's spending needs both the parent name and the
									// child name to match.
									if (trans.Category == parent.Name && trans.SubCategory == child.Name && trans.Date >= firstDate && trans.Date <= lastDate)
									{
										tempmspending += trans.Price;
									}
								}

								lviewMLimits.Items.Add(new
								{
									Category = parent.Name,
									Subcategory = child.Name,
									Mlimit = StringToCurrency(tempmlimit),
									Mspending = StringToCurrency(tempmspending),
									RO = StringToCurrency(tempmlimit - tempmspending),
									Rate = (tempmspending / tempmlimit).ToString("P", nfi3)
								});

								tempMLimits.Add(new CollectionMLimit(parent.Name, child.Name, tempmlimit, tempmspending));

								totmlimit += tempmlimit;
								totmspending += tempmspending;

								tempmlimit = 0;
								tempmspending = 0;
							}
						}
					}
				}
			}

			// Rows were added only for nonzero limits, so totmlimit is the sum of the shown
			// limits. If the list is still empty, a single message row is added in place of a
			// total.
			if (lviewMLimits.Items.Count != 0)
			{
				lviewMLimits.Items.Add(new
				{
					Category = "Total",
					Subcategory = "",
					Mlimit = StringToCurrency(totmlimit),
					Mspending = StringToCurrency(totmspending),
					RO = StringToCurrency(totmlimit - totmspending),
					Rate = (totmspending / totmlimit).ToString("P", nfi3)
				});
			}
			else
			{
				string lang_text_nl = "No limit defined.";
				string lang_text27 = "";
				if (MainWindow.Lang.TryGetValue("0447", out lang_text27))
				{
					lang_text_nl = lang_text27; //No Limit Defined
				}
				lviewMLimits.Items.Add(new
				{
					Category = lang_text_nl
				});
			}

			// add chart data
			Chart0.Series.Clear();
			// Tracks the largest limit or spending shown, which later picks the axis label style.
			decimal maxValue = 0;
			// Null brings back automatic scaling after an earlier empty month forced a maximum of
			// 25.
			LAxis0.Maximum = null;
			LAxis0.Title = MainWindow.Currencies[0].Code;

			// Leaves 5% room below a negative minimum: -200 gives an axis minimum of -210.
			if (minBal < 0)
			{
				LAxis0.Minimum = Convert.ToDouble(minBal * (decimal)1.05);
			}
			else
			{
				LAxis0.Minimum = 0;
			}

			Chart0.LegendStyle = (Style)FindResource("LegendOn");
			Chart0.Title = null;

			LinearGradientBrush lgb1 = new LinearGradientBrush();
			LinearGradientBrush lgb2 = new LinearGradientBrush();
			lgb1.GradientStops.Add(new GradientStop(Color.FromArgb(255, 79, 114, 255), (double)0));
			lgb1.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 9, 73), (double)1));
			lgb1.EndPoint = new System.Windows.Point(0.5, 1);
			lgb1.StartPoint = new System.Windows.Point(0.5, 0);
			lgb2.GradientStops.Add(new GradientStop(Color.FromArgb(255, 247, 56, 56), (double)0));
			lgb2.GradientStops.Add(new GradientStop(Color.FromArgb(255, 88, 0, 0), (double)1));
			lgb2.EndPoint = new System.Windows.Point(0.5, 1);
			lgb2.StartPoint = new System.Windows.Point(0.5, 0);
			// Index 0 (red) is used for the limit series and index 1 (blue) for the spending
			// series. Both gradients run from top to bottom.
			List<LinearGradientBrush> lgb1lgb2UserUP = new List<LinearGradientBrush>();
			lgb1lgb2UserUP.Clear();
			lgb1lgb2UserUP.Add(lgb2);
			lgb1lgb2UserUP.Add(lgb1);

			List<KeyValuePair<string, decimal>> ChartValues1 = new List<KeyValuePair<string, decimal>>();
			List<KeyValuePair<string, decimal>> ChartValues2 = new List<KeyValuePair<string, decimal>>();
			ChartValues1.Clear();
			ChartValues2.Clear();

			// Chart labels join the category and subcategory as "Category: Sub". A category row
			// without a subcategory uses the category name alone.
			foreach (CollectionMLimit category in tempMLimits)
			{
				string combName = "";

				if (category.SubCategory == "")
				{
					combName = category.Category;
				}
				else
				{
					combName = category.Category + ": " + category.SubCategory;
				}

				ChartValues1.Add(new KeyValuePair<string, decimal>(combName, category.Limit));
				ChartValues2.Add(new KeyValuePair<string, decimal>(combName, category.Spending));
				if (category.Limit > maxValue)
				{
					maxValue = category.Limit;
				}
				if (category.Spending > maxValue)
				{
					maxValue = category.Spending;
				}
			}

			// Gives 100 pixels per category, so 6 limited categories make the chart at least 600
			// wide and let the columns stay readable.
			Chart0.MinWidth = tempMLimits.Count * 100;

			var ds1 = new Style(typeof(ColumnDataPoint));
			var ds2 = new Style(typeof(ColumnDataPoint));

			ds1.Setters.Add(new Setter(BackgroundProperty, lgb1lgb2UserUP[0]));
			ds2.Setters.Add(new Setter(BackgroundProperty, lgb1lgb2UserUP[1]));

			// The tooltip format follows the primary currency's decimal count. Any value outside
			// 0–4 adds no format setter.
			switch (MainWindow.Currencies[0].Dec)
			{
				case 0:
					ds1.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Limit: {0:#,##0} " + MainWindow.Currencies[0].Code));
					break;
				case 1:
					ds1.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Limit: {0:#,##0.0} " + MainWindow.Currencies[0].Code));
					break;
				case 2:
					ds1.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Limit: {0:#,##0.00} " + MainWindow.Currencies[0].Code));
					break;
				case 3:
					ds1.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Limit: {0:#,##0.000} " + MainWindow.Currencies[0].Code));
					break;
				case 4:
					ds1.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Limit: {0:#,##0.0000} " + MainWindow.Currencies[0].Code));
					break;
			}

			switch (MainWindow.Currencies[0].Dec)
			{
				case 0:
					ds2.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Spending: {0:#,##0} " + MainWindow.Currencies[0].Code));
					break;
				case 1:
					ds2.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Spending: {0:#,##0.0} " + MainWindow.Currencies[0].Code));
					break;
				case 2:
					ds2.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Spending: {0:#,##0.00} " + MainWindow.Currencies[0].Code));
					break;
				case 3:
					ds2.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Spending: {0:#,##0.000} " + MainWindow.Currencies[0].Code));
					break;
				case 4:
					ds2.Setters.Add(new Setter(ColumnDataPoint.DependentValueStringFormatProperty, "Spending: {0:#,##0.0000} " + MainWindow.Currencies[0].Code));
					break;
			}

			// Each series binds Key as the category axis and Value as the column height from its
			// list of key/value pairs.
			ColumnSeries myUPSerieData = new ColumnSeries();
			ColumnSeries myDOWNSerieData = new ColumnSeries();

			string lang_titleS1 = "Limits";
			string lang_titleS2 = "Spendings";
			string lang_text510 = "";
			string lang_text511 = "";
			if (MainWindow.Lang.TryGetValue("1608", out lang_text510))
			{
				lang_titleS1 = lang_text510;
			}
			if (MainWindow.Lang.TryGetValue("1609", out lang_text511))
			{
				lang_titleS2 = lang_text511;
			}

			myUPSerieData.Title = lang_titleS1;
			myDOWNSerieData.Title = lang_titleS2;

			myUPSerieData.DependentValuePath = "Value";
			myDOWNSerieData.DependentValuePath = "Value";
			myUPSerieData.IndependentValuePath = "Key";
			myDOWNSerieData.IndependentValuePath = "Key";
			myUPSerieData.ItemsSource = ChartValues1;
			myDOWNSerieData.ItemsSource = ChartValues2;
			myUPSerieData.DataPointStyle = ds1;
			myDOWNSerieData.DataPointStyle = ds2;

			Chart0.Series.Add(myUPSerieData);
			Chart0.Series.Add(myDOWNSerieData);
			// With nothing to plot, a fixed maximum of 25 and a title keep the empty chart
			// readable.
			if (tempMLimits.Count == 0)
			{
				LAxis0.Maximum = 25;
				Chart0.Title = "No limit defined";
			}

			// Values below 25 (but not zero) get the low-value axis label style; zero, which
			// covers an empty chart, gets the high-value style.
			if ((maxValue < 25) && (maxValue != 0))
			{
				LAxis0.AxisLabelStyle = (Style)FindResource("LowValueAxesStyle");
			}
			else
			{
				LAxis0.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");
			}
		}

		// btnClose_Click event
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		// btnPrev_Click event
		private void btnPrev_Click(object sender, RoutedEventArgs e)
		{
			MonthCorrection--;
			GenerateDays();
			if (cboxMTB.IsChecked == true && cboxMTB.IsChecked != null)
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo);
			}
			else
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
			}
			createTable();
		}

		// btnCurr_Click event
		private void btnCurr_Click(object sender, RoutedEventArgs e)
		{
			MonthCorrection = 0;
			GenerateDays();
			if (cboxMTB.IsChecked == true && cboxMTB.IsChecked != null)
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo);
			}
			else
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
			}
			createTable();
		}

		// btnNext_Click event
		private void btnNext_Click(object sender, RoutedEventArgs e)
		{
			MonthCorrection++;
			GenerateDays();
			if (cboxMTB.IsChecked == true && cboxMTB.IsChecked != null)
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo);
			}
			else
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
			}
			createTable();
		}

		// Window_Closing event
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only a normal-state size is stored, so a maximized or minimized size is never saved.
			if (WindowState == System.Windows.WindowState.Normal)
			{
				// Removing the keys first means the Add calls never meet a key that already
				// exists.
				MainWindow.winSizes.Remove(WinName + "W");
				MainWindow.winSizes.Remove(WinName + "H");
				MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
				MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
			}
		}

		// method to create string with the corresponding number of decimals and the primary currency code (if chosen)
		private string StringToCurrency(decimal sum)
		{
			// Separators follow the current culture. With 2 decimals and the code shown, 1234.5
			// becomes "1,234.50" followed by a space and the code. Without the code, the trailing
			// space remains. A decimal count outside 0–4 returns an empty string.
			string retStr = "";
			string cCode = "";
			if (MainWindow.ShowCurrencyCode)
			{
				cCode = MainWindow.Currencies[0].Code;
			}
			switch (MainWindow.Currencies[0].Dec)
			{
				case 0:
					retStr = sum.ToString("#,##0") + " " + cCode;
					break;
				case 1:
					retStr = sum.ToString("#,##0.0") + " " + cCode;
					break;
				case 2:
					retStr = sum.ToString("#,##0.00") + " " + cCode;
					break;
				case 3:
					retStr = sum.ToString("#,##0.000") + " " + cCode;
					break;
				case 4:
					retStr = sum.ToString("#,##0.0000") + " " + cCode;
					break;
			}
			return retStr;
		}

		// cboxMTB Checked event
		private void cboxMTB_Checked(object sender, RoutedEventArgs e)
		{
			// The Checked and Unchecked handlers are identical and branch on the box's current
			// state. The title then shows either a date range from day 1 to day addDays + 1, or
			// the month name.
			if (cboxMTB.IsChecked == true && cboxMTB.IsChecked != null)
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo);
			}
			else
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
			}
			createTable();
		}

		// cboxMTB Unchecked event
		private void cboxMTB_Unchecked(object sender, RoutedEventArgs e)
		{
			if (cboxMTB.IsChecked == true && cboxMTB.IsChecked != null)
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("d", cultInfo) + " - " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).AddDays(addDays).ToString("d", cultInfo);
			}
			else
			{
				WinTitle.Text = WindowFunctionTitle + ": " + MainWindow.GeneratedCalendarMonth.AddMonths(MonthCorrection).ToString("MMMM yyyy", cultInfo);
			}
			createTable();
		}

		// Disable the ContextMenu for the Free version
		private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Marking the event handled stops the chart's context menu from opening.
			if (!MainWindow.isProVersion)
			{
				e.Handled = true;
			}
		}

		// ContextMenuSave event
		private void ContextMenuSave(object sender, RoutedEventArgs e)
		{
			string lang_text = "Save Chart as image...";
			string lang_text51 = "";
			if (MainWindow.Lang.TryGetValue("0451", out lang_text51))
			{
				lang_text = lang_text51;
			}

			// The dialog title reuses key 0451, the same key as the CM menu header.
			Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
			dlg.Title = lang_text;
			dlg.DefaultExt = "PNG";
			dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
			if (dlg.ShowDialog() == true)
			{
				// Renders the chart at its current on-screen size and 96 dpi. FileMode.Create
				// overwrites an existing file.
				RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)Chart0.ActualWidth, (int)Chart0.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Default);
				renderTargetBitmap.Render(Chart0);
				using (FileStream outStream = new FileStream(dlg.FileName, FileMode.Create))
				{
					BitmapEncoder encoder;
					// FilterIndex counts from 1 in the order of the Filter string. Index 1, or any
					// unexpected value, falls back to PNG.
					if (dlg.FilterIndex == 2)
					{
						encoder = new BmpBitmapEncoder();
					}
					else if (dlg.FilterIndex == 3)
					{
						encoder = new JpegBitmapEncoder();
					}
					else if (dlg.FilterIndex == 4)
					{
						encoder = new GifBitmapEncoder();
					}
					else if (dlg.FilterIndex == 5)
					{
						encoder = new TiffBitmapEncoder();
					}
					else
					{
						encoder = new PngBitmapEncoder();
					}
					encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
					encoder.Save(outStream);
				}
			}
		}

		// ContextMenuSave2 event
		private void ContextMenuSave2(object sender, RoutedEventArgs e)
		{
			var w = Chart0.ActualWidth;
			var h = Chart0.ActualHeight;
			// Sizes are rounded so the bitmap matches the chart's fractional layout size as
			// closely as whole pixels allow.
			var rtb = new RenderTargetBitmap((int)Math.Round(w), (int)Math.Round(h), 96, 96, System.Windows.Media.PixelFormats.Default);
			var dv = new DrawingVisual();
			using (var ctx = dv.RenderOpen())
			{
				// Drawing through a VisualBrush into a new visual places the chart at the origin,
				// so its offset inside the window does not shift or clip the copied image.
				var vb = new VisualBrush(Chart0);
				ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new System.Windows.Size(w, h)));
			}
			rtb.Render(dv);
			Clipboard.SetImage(rtb);
		}

		// btnPrint_Click event
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			PrintDialog pd = new PrintDialog();
			if (pd.ShowDialog() == true)
			{
				// Sends the chart visual as laid out on screen to the chosen printer, with an
				// empty job description.
				pd.PrintVisual(Chart0, "");
			}
		}

		// method that add " (Transfer)" after the category name if it is the name of a Transfer category
		public string AddTransferToList(string originalName, byte categoryType)
		{
			string finalName = "";
			finalName = originalName;
			// Any category with the same name and type and a Number above 10000 makes the name
			// gain the suffix. For example, "Savings" with number 10002 becomes "Savings
			// (Transfer)".
			foreach (TransCat cat in MainWindow.TransCategories)
			{
				if (cat.Name == originalName && cat.CategoryType == categoryType && cat.Number > 10000)
				{
					finalName = originalName + " (Transfer)";
				}
			}
			return finalName;
		}

		// hlLinkIconSet1_RequestNavigate event
		private void hlLinkIconSet1_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				// Opens a web page explaining month-to-date with the system's default handler; any
				// exception is swallowed so the window stays open.
				Process.Start("http://en.wikipedia.org/wiki/Month-to-date");
			}
			catch { }
		}

		// Window_PreviewKeyDown event
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// SystemKey carries the key when Alt is held, so Alt+minus shrinks the window by a
			// factor of 1.1, for example from 880 to 800 pixels wide.
			if (e.SystemKey == Key.OemMinus)
			{
				this.Width = this.ActualWidth / 1.1;
				this.Height = this.ActualHeight / 1.1;
			}
		}
	}
}
