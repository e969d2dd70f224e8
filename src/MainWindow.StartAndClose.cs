/*
 * Runs the main window's startup and shutdown for a personal finance application. VersionSetup
 * trims the interface for the free edition. Window_Loaded wires child-control events, restores
 * saved settings, builds the language file path and fills the Lang dictionary, then either loads a
 * document directly or loops on a modal startup dialog until a document is ready or the program
 * closes. Flags such as IsStartWinClose, IsStartWinLoop and IsPasswordOK carry the dialog's choice
 * back into that loop and on into Window_Closing, which offers to save the document and persists
 * layout, settings and backups. CreateMonthlyRunBalChart draws the running balance line chart with
 * a fitted Y axis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using System.Windows.Interop;
using System.Management;
using System.Net.Sockets;
using System.Linq.Expressions;
using System.Printing;


namespace obbevan
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Does nothing when isProVersion is true, so the pro edition keeps every control's
        /// designer visibility. For the free edition it marks activation as satisfied, sets
        /// separate title and AppData folder names, and collapses the monthly charts,
        /// import/export, reports, edit/undo and activation entries. Both the language file path in
        /// Window_Loaded and portableModeCheck build paths from programFolderName, so the value set
        /// here decides which folder they use.
        /// </summary>
        private void VersionSetup()                                  // Sets up how the freeware and the pro version is differentiated
        {
            if (isProVersion == false)
            {
                activatedOK = true;
                programNameInWindowTitle = "FreeMoneyGuard";// this setting will show up in the upper left corner of the program window
                programFolderName = "FreeMoneyGuard";// The name of the program in the AppData\Roaming folder, it is used to store temporary backup files, Languages folder,... int this folder, it is different from the Pro version because freeware its made to be able to run along side the pro version as well
                tbMonthlyCharts.Visibility = Visibility.Collapsed;

                mmvMExpense.Visibility = Visibility.Collapsed;
                mmvMIncome.Visibility = Visibility.Collapsed;
                mmvMIncExpBal.Visibility = Visibility.Collapsed;
                mmvMRunBal.Visibility = Visibility.Collapsed;

                mmImport.Visibility = Visibility.Collapsed;
                mmImportQIF.Visibility = Visibility.Collapsed;
                mmExport.Visibility = Visibility.Collapsed;
                mmExportEvent.Visibility = Visibility.Collapsed;
                sepToolsAfterExport.Visibility = Visibility.Collapsed;

                btnExportStat.Visibility = Visibility.Collapsed;
                borderChart.Visibility = Visibility.Collapsed;
                gridChart.Visibility = Visibility.Collapsed;// necessary to remove space when border hiden
                gridMonthlyCharts.Visibility = Visibility.Collapsed;

                // Fixed width for the setup panel in the free edition only; the pro edition keeps
                // its designer width.
                gridCalendarSetup.Width = 220;

                tbReports.Visibility = Visibility.Collapsed;
                mmReports.Visibility = Visibility.Collapsed;

                mmEdit.Visibility = Visibility.Collapsed;
                mmUndo.Visibility = Visibility.Collapsed;
                mmRedo.Visibility = Visibility.Collapsed;

                mmActivation.Visibility = Visibility.Collapsed;

                // The relative file name is checked against the current working directory; if the
                // png is absent the window keeps its default icon.
                if (File.Exists(@"FMG_Logo_32.png"))
                {
                    Uri uri = new Uri(@"FMG_Logo_32.png", UriKind.Relative);
                    ImageSource imgSource = new BitmapImage(uri);
                    PFWindow.Icon = imgSource;
                }
            }
        }

        /// <summary>
        /// The order of steps matters: child events are hooked first, the data grids stay hidden
        /// until a document is ready, saved settings are loaded before the language path is built,
        /// and the language dictionary is filled before any text is applied.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // These subscriptions let the statistics and calendar controls call back into this
            // window for temp saves, undo updates and monthly statistics refreshes.
            pfStatistics.SaveAllDataToTempFromStatLim2 +=
                    new Statistics2.SaveAllDataToTemp2(ToSaveAllDataToTempFromLim);

            pfStatistics.UndoUpdateFromStatLim2 +=
                    new Statistics2.UndoUpdateLimHandler2(ToUndoUpdateFromMLim);

            pfCalendar.UndoUpdateFromTransEditWin3 +=
                    new CalendarUC.UndoUpdateHandler3(ToUndoUpdate3);

            pfCalendar.DataToTempFromcalendarDayButton2 +=
                    new CalendarUC.DataTempHandler2(ToDataToTemp2);

            pfCalendar.MonthlyStatisticsUpdateFromCalendar +=
                    new CalendarUC.MonthlyStatisticsUpdateHandler(MonthlyStatisticsUpdate);


            // Hidden so nothing shows stale data while the startup dialog is up; both grids are
            // made visible again once a document has been handled.
            gridMainControlSetup.Visibility = Visibility.Collapsed;
            gridMainControlData.Visibility = Visibility.Collapsed;

            btnOptionsShowHide.Visibility = Visibility.Collapsed;


            SetRName();
            LoadAct();
            activatedOK0 = true;
            ActCheck();
            btnRegYMG.Visibility = Visibility.Collapsed;
            SepReg.Visibility = Visibility.Collapsed;

            LoadLay();
            NotifyIcon_MenuItem3.Checked = MintoSystemTray;

            LoadLastConfigs();

            LoadWinSizes();


            LoadRecentDocumentList();

            // Applies the saved visibility and keeps the menu check mark in step with it.
            if (ToolbarVisibility == false)
            {
                HideToolbar();
                mmToolbar.IsChecked = false;
            }

            if (OptionsPanelVisibility == false)
            {
                HideOptionsPanel();
                mmOptionsPanel.IsChecked = false;
            }


            // LanguageFile is treated here as a bare file name and prefixed with a folder, e.g.
            // "en.txt" becomes "<AppData>\<programFolderName>\Languages\en.txt" in installed mode.
            if (isPortableMode == false)
            {
                LanguageFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName + "\\Languages\\" + LanguageFile;
            }
            else
            {
                // In portable mode the Languages folder sits beside the running executable instead
                // of under AppData.
                LanguageFile = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Languages\\" + LanguageFile;
            }


            // A true value selects the column chart toggle; otherwise both line toggles are
            // checked.
            if (ReportChartType == true)
            {
                tbtnColumns.IsChecked = true;
            }
            else
            {
                tbtnLines2.IsChecked = true;
                tbtnLines.IsChecked = true;
            }


            // SetLanguageText reads from Lang, so the dictionary has to be filled first.
            LoadLanguageElements();
            SetLanguageText();

            needUpdate = false;
            IsReg();

            if (ChildCloseFromToolbar == true) // if  StartupLoadWindowC window was open (Project> new, load, option) and you close the main window with the X in the corner the program stays open but the window closes. this way it will close completely.
            {
                IsStartWinClose = true; // no document is loaded yet, so Window_Closing must not save over it
                this.Close();
                return; // the rest of the start needs an open main window
            }

            // Clears undo/redo history before any document is loaded.
            DelUndoRedo();

            if (LoadDataOnStartup == true)
            {
                LoadTransactions();
            }

            // The startup dialog is needed when auto-load is off, the document could not be
            // loaded, or it has a password that has not yet been verified. For example, with
            // auto-load on, a loadable document and an empty docPW, the dialog is skipped
            // entirely.
            if (LoadDataOnStartup == false || CanLoadDocument == false || (docPW != "" && IsPasswordOK == false))
            {
                // to access StartupLoadWindow, Main window, must be disabled (after last session main window is enabled)
                PFWindow.IsEnabled = false;
                // Each pass shows a new dialog instance, because a closed WPF window cannot be
                // shown again. IsStartWinLoop is cleared at the top, so the loop repeats only if
                // the dialog sets it again or a password is still unverified.
                do
                {
                    IsStartWinLoop = false;// This has priority over program close so the loop will continue at pw failure

                    StartupLoadWindowC sWindow = new StartupLoadWindowC();

                    // "Load last used" is disabled when startup loading was already attempted or
                    // the file no longer exists.
                    if (LoadDataOnStartup == true || !File.Exists(documentFileName))
                    {
                        sWindow.btnLoadLastUsed.IsEnabled = false;
                    }

                    // Setting the owner and using ShowDialog blocks this method until the dialog
                    // closes and its flags are set.
                    sWindow.Owner = this;
                    sWindow.ShowDialog();

                    // Close runs while IsStartWinClose is still true, so Window_Closing skips the
                    // document save and layout save; the flag is reset only afterwards.
                    if (IsStartWinClose == true)
                    {
                        this.Close();
                        IsStartWinClose = false;

                        break;//   break out of do while loop
                    }
                    // Each flag is cleared after its action so a later pass through the loop does
                    // not repeat it.
                    if (IsStartWinNew == true)
                    {
                        OnlyNew();
                        IsStartWinNew = false;
                    }
                    if (IsStartWinLoad == true)
                    {
                        OnlyLoad();
                        IsStartWinLoad = false;
                    }
                    if (IsStartWinLoadLast == true)
                    {
                        LoadTransactions();
                        IsStartWinLoadLast = false;
                    }

                } while (IsStartWinLoop == true || (docPW != "" && IsPasswordOK == false));
                // START UP load window continues until one of the bellow buttons are pressed, except pw prompts. After successful pw check the ISPasswordOK var. is true.

                PFWindow.IsEnabled = true;
            }

            gridMainControlSetup.Visibility = Visibility.Visible;
            gridMainControlData.Visibility = Visibility.Visible;

            borderTitleCal.Visibility = Visibility.Visible;
            borderTitleStat.Visibility = Visibility.Collapsed;
            borderTitleRep.Visibility = Visibility.Collapsed;

            // Only the second line toggle is shown in the main view.
            tbtnLines.Visibility = Visibility.Collapsed;
            tbtnLines2.Visibility = Visibility.Visible;

            LoadMonthToCBox();
            LoadSelectedMonthName();
            LoadCurrentMonthToCBox();
            LoadCurrentMonth1ToCBox();
            LoadCurrentMonth2ToCBox();
            LoadCurrentMonth3ToCBox();
            LoadCurrentMonth4ToCBox();
            LoadReportByCbox();
            LoadAccToCbox();
            LoadSavedAccountSettings();
            LoadSelectedMonthName();

            // Runs after the account combo box is filled, because the chart reads
            // cboxAcc.SelectedIndex.
            CreateMonthlyRunBalChart();
            tbtnTrends.IsChecked = true;

            pfCalendar.Focus();

            btnGenerateCal.IsEnabled = false;
            btnGenerateCal.Visibility = Visibility.Collapsed;

            if (activatedOK == true)
            {
                ni.Text = "YourMoneyGuard" + "\n" + "Personal Finance Software";
            }
            else
            {
                ni.Text = "YourMoneyGuard - Unregistered" + "\n" + "Personal Finance Software";
            }

            // minFromProgram is set before WindowState changes, so it is already true when the
            // minimize is processed.
            if (StartSystemTray == true)
            {

                minFromProgram = true;
                WindowState = WindowState.Minimized;

            }

            
        }


        /// <summary>
        /// The whole body is skipped when runOnly1Instance is true. When IsStartWinClose is true,
        /// no document or layout is saved and only SaveAct runs. A Cancel answer sets e.Cancel,
        /// which keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (runOnly1Instance == false)
            {
                ni.Visible = false;

                if (IsStartWinClose == false)
                {
                    // An empty documentFileName means no document is open, so there is nothing to
                    // save or ask about.
                    if (documentFileName != "" && IsStartWinClose == false)
                    {
                        // With auto-save the document is written without asking; the prompt
                        // appears only when auto-save is off and there are unsaved changes.
                        if (AutoSaveOnExit == true)
                        {
                            SaveTransactions(documentFileName);
                        }
                        if (AutoSaveOnExit == false && NeedDocumentSave == true)
                        {
                            string msg = "Do you want to save the current document?";
                            string msgTitle = "Confirmation";

                            string lmsg;
                            string lmsgTitle;

                            // Localized texts are looked up by id; the English strings stay as
                            // fallback when an id is missing from Lang.
                            if (Lang.TryGetValue("0501", out lmsg))
                            {
                                msg = lmsg;
                            }
                            if (Lang.TryGetValue("9802", out lmsgTitle))
                            {
                                msgTitle = lmsgTitle;
                            }

                            MessageBoxResult NeedSaveResult = MessageBox.Show(msg, msgTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);

                            // On Cancel while minimized, ni.Visible is set back to true, undoing
                            // the change made at the start of this method.
                            if (NeedSaveResult == MessageBoxResult.Cancel && WindowState==WindowState.Minimized)
                            {
                                ni.Visible = true;
                            }

                            if (NeedSaveResult == MessageBoxResult.Yes)
                            {
                                SaveTransactions(documentFileName);
                            }
                            if (NeedSaveResult == MessageBoxResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
                    }

                    // Layout, settings, window sizes and the recent list are saved even when the
                    // close was cancelled.
                    SaveActualProgramLayout();
                    SaveLay();

                    SaveLastConfigs();

                    SaveWinSizes();


                    SaveRecentDocumentList();


                    // Backups and undo/redo cleanup run only when the window is actually closing.
                    if (e.Cancel == false)
                    {
                        SaveBackups();

                        DelUndoRedo();
                    }

                }
                SaveAct();// IT WILL ALWAYS SAVE ACTIVATION


            }


            
        }


        /// <summary>
        /// Any location other than exactly "&lt;AppData&gt;\&lt;programFolderName&gt;" counts as
        /// portable. The comparison is an ordinary string comparison, so a difference in letter
        /// case or a trailing backslash also yields portable mode.
        /// </summary>
        private void portableModeCheck()                             // will set isPortable variable if the program is being ran from a USB stick
        {
            if (RemoveFileName(Assembly.GetExecutingAssembly().Location) != Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName)
            {
                isPortableMode = true;
            }
            else
            {
                isPortableMode = false;
            }
        }

        private void CreateMonthlyRunBalChart()
        {
            // The scan stops at the first transaction with an empty Account.
            bool IsMissingAcc = false;

            foreach (Transact tr in Transactions)
            {
                if (tr.Account == "")
                {
                    IsMissingAcc = true;
                    break;
                }
            }

            // This condition and the one below are complements, so exactly one branch runs. With
            // the first account entry selected and any account-less transaction, the chart is
            // replaced by lblNoAcc, but the series is still rebuilt below.
            if (!(IsMissingAcc && cboxAcc.SelectedIndex == 0))
            {

                Chart0.Visibility = Visibility.Visible;
                lblNoAcc.Visibility = Visibility.Collapsed;

                tblockMonthlyIBalance.Visibility = Visibility.Visible;
                tblockMonthlyEBalance.Visibility = Visibility.Visible;

                mmMRunBal.IsEnabled = true;// this is for main window edit menu, too
                mmvMRunBal.IsEnabled = true;

            }


            if (IsMissingAcc && cboxAcc.SelectedIndex == 0)
            {
                Chart0.Visibility = Visibility.Collapsed;
                lblNoAcc.Visibility = Visibility.Visible;

                tblockMonthlyIBalance.Visibility = Visibility.Collapsed;
                tblockMonthlyEBalance.Visibility = Visibility.Collapsed;

                mmMRunBal.IsEnabled = false;
                mmvMRunBal.IsEnabled = false;

            }

            List<KeyValuePair<String, Int32>> cppList1 = new List<KeyValuePair<String, Int32>>();// need to write a new instance every time otherwise only 1 bar will appear

            int j = 1;// month number x value starts from 1 for X labels

            decimal maxVal = 0;
            decimal minVal = 0;

            // The first value seeds both minVal and maxVal. With no values both stay 0, and the
            // fixed ±25 range below applies.
            foreach (Decimal i in MonthlyRunBals)
            {
                if (j == 1)
                {
                    minVal = i;
                    maxVal = i;
                }
                if (i > maxVal)
                {
                    maxVal = i;
                }
                if (i < minVal)
                {
                    minVal = i;
                }

                // Keys are "1", "2", ... in list order. Convert.ToInt32 rounds decimals to the
                // nearest integer with ties to even (12.5 gives 12, 13.5 gives 14) and throws
                // OverflowException outside the Int32 range.
                cppList1.Add(new KeyValuePair<String, Int32>((j++).ToString(), Convert.ToInt32(i)));
            }

            LAxisX.Visibility = Visibility.Hidden;// reports x axis name

            // The properties offered by the visual studio designer don't cover all the cases in this app so I leave some of this in pogramatically despite the associated speed downside
            LineSeries lineSeries2 = new LineSeries();
            lineSeries2.DependentValuePath = "Value";
            lineSeries2.IndependentValuePath = "Key";
            lineSeries2.ItemsSource = cppList1;

            Style dataPointStyle = new Style(typeof(LineDataPoint));
            // A null template removes each data point's visual so only the line is drawn.
            dataPointStyle.Setters.Add(new Setter(TemplateProperty, null)); // line chart templete

            lineSeries2.DataPointStyle = dataPointStyle;// hiding the points, lines only

            // Clearing first makes repeated calls replace the series rather than add another.
            Chart0.Series.Clear();
            Chart0.Series.Add(lineSeries2);

            decimal multiplierY = 1.05m;// If we dont do this the top and bottim can mix up with the legend and titles so it is moved a little to the center. about 5pct up/ down

            // adjust y axis to better fit the values
            if (maxVal > 25 && minVal >= 0)
            {
                LAxis0.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");// it makes the labels appear on the chart
                LAxis0.Maximum = Convert.ToDouble(maxVal * multiplierY);
                LAxis0.Minimum = Convert.ToDouble(0);
            }
            if (maxVal > 25 && minVal < 0)
            {
                LAxis0.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");// it makes the labels appear on the chart
                LAxis0.Maximum = Convert.ToDouble(maxVal * multiplierY);
                LAxis0.Minimum = Convert.ToDouble(minVal * multiplierY);
            }
            if ((maxVal <= 25 && maxVal >= -25) && (minVal <= 25 && minVal >= -25))
            {
                LAxis0.AxisLabelStyle = (Style)FindResource("LowValueAxesStyle");// it makes the labels appear on the chart
                LAxis0.Maximum = 25;
                LAxis0.Minimum = -25;
            }
            // An all-negative series keeps 0 as the top, e.g. min -200 gives an axis from -210 to
            // 0.
            if (maxVal <= 0 && minVal < -25)
            {
                LAxis0.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");// it makes the labels appear on the chart
                LAxis0.Maximum = 0;
                LAxis0.Minimum = Convert.ToDouble(minVal * multiplierY);
            }
            // Also catches a small positive maximum with a large negative minimum, e.g. max 10 and
            // min -100 gives 10.5 to -105. When max is above 25 this repeats the second case's
            // values.
            if (maxVal > 0 && minVal < -25)
            {
                LAxis0.AxisLabelStyle = (Style)FindResource("HighValueAxesStyle");// it makes the labels appear on the chart
                LAxis0.Maximum = Convert.ToDouble(maxVal * multiplierY);
                LAxis0.Minimum = Convert.ToDouble(minVal * multiplierY);
            }

        }



        // Language file 
        private void LoadLanguageElements()
        {
            // Lang is cleared first, so in the missing-file message below the lookups find nothing
            // and the English defaults are always shown.
            Lang.Clear();// otherwise changing the language multiple times will double de dictionary 

            List<String> LangSourceLines = new List<String> { };
            LangSourceLines.Clear();

            String line2 = "";

            char[] whitespace = new char[] { ' ', '\t' };

            if (!File.Exists(LanguageFile))
            {
                string msg = "Unable to access the language file. Please reinstall the program.";
                string msgTitle = "Warning";

                string lmsg;
                string lmsgTitle;

                if (Lang.TryGetValue("0502", out lmsg))
                {
                    msg = lmsg;
                }
                if (Lang.TryGetValue("9800", out lmsgTitle))
                {
                    msgTitle = lmsgTitle;
                }

                MessageBox.Show(msg, msgTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {

                try
                {
                    // FileShare.ReadWrite lets the file be read while another process has it open
                    // for writing.
                    using (System.IO.StreamReader reader = new StreamReader(File.Open(LanguageFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), System.Text.Encoding.UTF8))
                    {
                        try
                        {
                            while ((line2 = reader.ReadLine()) != null)
                            {
                                if (line2 == "") continue;
                                if (line2.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "") == "") continue;
                                if (line2.Length > 0)
                                {
                                    // Only the very first character is checked, so a line with
                                    // spaces before ';' is not treated as a comment.
                                    if (line2[0] == ';')
                                    {
                                        continue;// ';' at the start stands for commentary line
                                    }
                                    else
                                    {
                                        // removing tabs and double spaces and writing to list
                                        string line3 = line2;
                                        // Runs of whitespace collapse to a single space
                                        // everywhere, including inside the quoted text, so double
                                        // spaces in a translation become single spaces.
                                        line3 = Regex.Replace(line3, @"\s+", " ").Trim(whitespace);


                                        LangSourceLines.Add(line3);
                                    }
                                }
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                        }
                    }
                }
                catch
                {
                    // Any failure while reading lands here; lines read before the failure remain
                    // in LangSourceLines and are still imported below.
                    MessageBox.Show("Unable to access the language file. Please reinstall the program.", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }

            //importing to library
            int firstSpaceInd = -1;
            int firstQuoteInd = -1;
            int lastQuoteInd = -1;
            int nrOld = 0;

            foreach (string line in LangSourceLines)
            {
                nrOld++;

                firstSpaceInd = line.IndexOf(' ');
                firstQuoteInd = line.IndexOf('"');
                lastQuoteInd = line.LastIndexOf('"');

                // A usable line needs a space and two different double quotes. For `0501 "Save
                // now?"` the id is "0501" and the text is "Save now?".
                if (firstSpaceInd != -1 && firstQuoteInd != -1 && lastQuoteInd != -1 && firstQuoteInd != lastQuoteInd)
                {
                    // lang  text for dictionary
                    string fstQuoteTrimedLine = line.Remove(0, firstQuoteInd + 1);

                    // Recomputed because the indices shift after removing the part up to and
                    // including the first quote.
                    lastQuoteInd = fstQuoteTrimedLine.LastIndexOf('"');

                    try
                    {
                        // The id is everything before the first space, and the text is everything
                        // between the first and last quote.
                        Lang.Add(line.Remove(firstSpaceInd, line.Length - firstSpaceInd), fstQuoteTrimedLine.Remove(lastQuoteInd, fstQuoteTrimedLine.Length - lastQuoteInd));
                    }
                    catch (ArgumentException)
                    {
                        // On a duplicate id, Add throws. The first value for that id is kept, a
                        // warning is shown and the remaining lines are still imported.
                        string msg = "Error in language file (duplicated id " + line.Remove(firstSpaceInd, line.Length - firstSpaceInd) + ").";
                        string msgTitle = "Warning";

                        string lmsgTitle;

                        if (Lang.TryGetValue("9800", out lmsgTitle))
                        {
                            msgTitle = lmsgTitle;
                        }

                        MessageBox.Show(msg,msgTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }
        }
    }
}
