/*
 * Keeps the program's settings files on disk in BinaryWriter/BinaryReader format: the layout and
 * option values, the last search settings, named window sizes, the recent-documents menu and two
 * activation integer lists. Each save and load pair must write and read fields in exactly the same
 * order and with the same types, since the files carry no field names. Saves run inside catch-all
 * blocks, so a failed write is dropped without notice. The recent-documents menu items double as
 * the list's storage, and their click handler switches the open document, restoring the previous
 * one if the new one cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Resources;
using System.Security.Cryptography;
using System.Windows.Threading;
using System.Windows.Xps;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Windows.Controls.DataVisualization;
using System.Windows.Media.Effects;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Writes the layout file in one fixed sequence: version, month offsets, option flags and
        /// numbers, window sizes, then the packed option strings and the general int and decimal
        /// slots. File.Create truncates any old file first, and every exception is swallowed, so a
        /// failure partway leaves a shortened file.
        /// </summary>
        private void SaveLay()
        {
            // Holds the month offset actually written, which is either the real offset or a fixed
            // marker.
            int redosaveSelectedMonthDiff = 0;
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(layoutFileName)))
                {
                    writer.Write(ProgramVersionNumber);
                    // Counts whole months between the selected month (BaseDateforLayout moved by
                    // todaySelectedMonthDiff) and today's month. For example, a selected January a
                    // year after today's December gives (1)*12 + 1 - 12 = 1, so the real offset is
                    // kept; only a result of 0 selects the marker.
                    if ((BaseDateforLayout.AddMonths(todaySelectedMonthDiff).Year - DateTime.Today.Year) * 12 + BaseDateforLayout.AddMonths(todaySelectedMonthDiff).Month - DateTime.Today.Month == 0)
                    {
                        // A fixed marker stands in for the offset whenever the selected month is
                        // today's month.
                        redosaveSelectedMonthDiff = -1000000;
                    }
                    else
                    {
                        redosaveSelectedMonthDiff = todaySelectedMonthDiff;
                    }
                    writer.Write(redosaveSelectedMonthDiff);
                    writer.Write(todaySelectedMonthDiffStatB);
                    writer.Write(todaySelectedMonthDiffStatE);
                    writer.Write(todaySelectedMonthDiffRepB);
                    writer.Write(todaySelectedMonthDiffRepE);
                    writer.Write(LoadDataOnStartup);
                    writer.Write(MaxUndoLevel);
                    writer.Write(BackupDays);
                    writer.Write(CalendarBalance);
                    writer.Write(AutoSaveOnExit);
                    writer.Write(SaveWinSizeOnExit);
                    writer.Write(ShowCurrencyCode);
                    writer.Write(ShowSubcategoriesinStatView);
                    writer.Write(ShowEmptycategoriesinStatView);
                    writer.Write(ToolbarVisibility);
                    writer.Write(OptionsPanelVisibility);
                    // The comparison with true already excludes null, so an unset toggle is stored
                    // as false, the same as unchecked.
                    if (tbtnColumns.IsChecked == true && tbtnColumns.IsChecked != null)
                    {
                        ReportChartType = true;
                    }
                    else
                    {
                        ReportChartType = false;
                    }
                    writer.Write(ReportChartType);
                    writer.Write(ReservedProgramIntParam1);
                    writer.Write(ReservedProgramIntParam2);
                    writer.Write(ReservedProgramIntParam3);
                    writer.Write(RemindDays);
                    writer.Write(ReportReportBySaved);
                    // Only the language file's name goes through RemovePath before writing, not
                    // the other strings.
                    writer.Write(RemovePath(LanguageFile));
                    writer.Write(ReservedProgramStringParam2);
                    writer.Write(ReservedProgramStringParam3);
                    writer.Write(CalcMem);
                    // The number of values written must match in both branches, so the next field
                    // after the sizes is always read from the same position.
                    if (SaveWinSizeOnExit == true)
                    {
                        // These 31 writes define the order of the window sizes in the file; adding
                        // or moving one means changing the zero count below and the reading code
                        // together.
                        writer.Write(TransEditWinWidth);
                        writer.Write(TransEditWinHeight);
                        writer.Write(BaseTransforRecWinWidth);
                        writer.Write(SearchWinWidth);
                        writer.Write(SearchWinHeight);
                        writer.Write(AccountWinWidth);
                        writer.Write(AccountWinHeight);
                        writer.Write(AddPreCatWinWidth);
                        writer.Write(AddPreCatWinHeight);
                        writer.Write(CatWinWidth);
                        writer.Write(CatWinHeight);
                        writer.Write(TransferByCatWinWidth);
                        writer.Write(TransferByCatWinHeight);
                        writer.Write(TransferByAccWinWidth);
                        writer.Write(TransferByAccWinHeight);
                        writer.Write(ImportWinWidth);
                        writer.Write(ImportWinHeight);
                        writer.Write(RecWinWidth);
                        writer.Write(RecWinHeight);
                        writer.Write(MLimWinWidth);
                        writer.Write(MLimWinHeight);
                        writer.Write(StatInfoWinWidth);
                        writer.Write(StatInfoWinHeight);
                        writer.Write(SavingsCalcWinWidth);
                        writer.Write(SavingsCalcWinHeight);
                        writer.Write(FutureValueCalcWinWidth);
                        writer.Write(FutureValueCalcWinHeight);
                        writer.Write(ImportWinQIFWidth);
                        writer.Write(ImportWinQIFHeight);
                        writer.Write(ImportedQIFTransWinWidth);
                        writer.Write(ImportedQIFTransWinHeight);
                    }
                    else
                    {
                        // The reader always expects the 31 window sizes, so zeros (no saved size) stand in.
                        for (int i = 0; i < 31; i++)
                        {
                            writer.Write(0.0);
                        }
                    }
                    {
                        // Packs four flags into one string in a fixed order, one
                        // ConvertBoolToString0or1 result each, so the position in the string
                        // identifies the flag.
                        DocumentString01 = ConvertBoolToString0or1(ShowTransactionsInCalendar) + ConvertBoolToString0or1(ShowEventsInCalendar) + ConvertBoolToString0or1(RemindDialog) + ConvertBoolToString0or1(AutocompleteInput);
                        writer.Write(DocumentString01);
                        DocumentString02 = ConvertBoolToString0or1(AskPWfromSystemTray) + ConvertBoolToString0or1(MintoSystemTray) + ConvertBoolToString0or1(StartSystemTray);
                        writer.Write(DocumentString02);
                        // ClosingSystemTray is written as a literal "0" or "1" rather than through
                        // ConvertBoolToString0or1.
                        if (ClosingSystemTray == false)
                        {
                            DocumentString03 = "0";
                        }
                        else
                        {
                            DocumentString03 = "1";
                        }
                        writer.Write(DocumentString03);
                        // Joins a flag, the two separator strings, another flag and
                        // DisplayedCalendarItems with no delimiter, so splitting this string again
                        // depends on knowing each part's length.
                        DocumentString04 = ConvertBoolToString0or1(UseSystemSep) + DecimalSep + ThousandSep + ConvertBoolToString0or1(UseSystemDate) + DisplayedCalendarItems;
                        writer.Write(DocumentString04);
                        DocumentString05 = ConvertBoolToString0or1(ShowSubcategoriesinStatView) + ConvertBoolToString0or1(ShowEmptycategoriesinStatView) + ConvertBoolToString0or1(ShowTransferCatinStatView) + ConvertBoolToString0or1(ShowTransactionsinStatView);
                        writer.Write(DocumentString05);
                        DocumentString06 = RemovedAll;
                        writer.Write(DocumentString06);
                        DocumentString07 = RemovedPrice;
                        writer.Write(DocumentString07);
                        // AutocompleteInput is written here a second time; it is also the last
                        // character of DocumentString01.
                        DocumentString08 = ConvertBoolToString0or1(AutocompleteInput);
                        writer.Write(DocumentString08);
                        // DocumentString09, DocumentString10 and the int and decimal slots below
                        // are written with whatever values they hold; none of them is assigned in
                        // this method.
                        writer.Write(DocumentString09);
                        writer.Write(DocumentString10);
                        writer.Write(DocumentInt01);
                        writer.Write(DocumentInt02);
                        writer.Write(DocumentInt03);
                        writer.Write(DocumentInt04);
                        writer.Write(DocumentInt05);
                        writer.Write(DocumentInt06);
                        writer.Write(DocumentInt07);
                        writer.Write(DocumentInt08);
                        writer.Write(DocumentInt09);
                        writer.Write(DocumentInt10);
                        writer.Write(DocumentDecimal01);
                        writer.Write(DocumentDecimal02);
                        writer.Write(DocumentDecimal03);
                        writer.Write(DocumentDecimal04);
                        writer.Write(DocumentDecimal05);
                        writer.Write(DocumentDecimal06);
                        writer.Write(DocumentDecimal07);
                        writer.Write(DocumentDecimal08);
                        writer.Write(DocumentDecimal09);
                        writer.Write(DocumentDecimal10);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Restores the single saved search setting in two passes: first it reads only the version
        /// string, then it reopens the file and reads the full record if that version is "2.0".
        /// </summary>
        private void LoadLastConfigs()
        {
            // When the file is missing, SavedLastSearchConfigFileVersionNumber keeps its earlier
            // value, and the second pass still runs if that value is already "2.0".
            if (File.Exists(lastSearchConfigFileName))
            {
                using (BinaryReader reader = new BinaryReader(File.Open(lastSearchConfigFileName, FileMode.Open)))
                {
                    try
                    {
                        SavedLastSearchConfigFileVersionNumber = reader.ReadString();
                    }
                    catch(EndOfStreamException)
                    {

                    }
                }
            }

            // Only the "2.0" layout is read; any other version leaves lastSearchConfig as it was.
            if (SavedLastSearchConfigFileVersionNumber == "2.0")
            {
                using (BinaryReader reader = new BinaryReader(File.Open(lastSearchConfigFileName, FileMode.Open)))
                {
                    try
                    {
                        SavedLastSearchConfigFileVersionNumber = reader.ReadString();
                        // The list is emptied before reading, so a file that ends early leaves
                        // lastSearchConfig empty rather than holding a half-built entry.
                        lastSearchConfig.Clear();
                        // C# evaluates arguments left to right, so the reads follow the
                        // constructor's parameter order, which must match the write order in
                        // SaveLastConfigs; each date comes from three Int32 values for year, month
                        // and day. Only EndOfStreamException is caught, so an invalid stored date
                        // or a failed File.Open reaches the caller.
                        lastSearchConfig.Add(new SearchConfig(reader.ReadBoolean(), reader.ReadByte(), new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32()), new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32()), reader.ReadBoolean(), reader.ReadString(), reader.ReadBoolean(), reader.ReadString(), reader.ReadBoolean(), reader.ReadByte(), reader.ReadDecimal(), reader.ReadBoolean(), reader.ReadByte(), reader.ReadBoolean(), reader.ReadInt32(), reader.ReadBoolean(), reader.ReadByte(), reader.ReadBoolean()));
                    }
                    catch(EndOfStreamException)
                    {

                    }
                }
            }

        }

        /// <summary>
        /// Writes lastSearchConfig[0] in the "2.0" layout that LoadLastConfigs reads. Each Write
        /// must use the same type as its matching Read (for example DateType against ReadByte,
        /// Amount against ReadDecimal), or every later field shifts.
        /// </summary>
        private void SaveLastConfigs()
        {
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(lastSearchConfigFileName)))
                {
                    // The version goes first, so if lastSearchConfig is empty the indexer throws
                    // only after it is written. The file then holds just "2.0", and the next load
                    // clears the list and hits end of stream, leaving it empty.
                    writer.Write("2.0");
                    writer.Write(lastSearchConfig[0].IsDate);
                    writer.Write(lastSearchConfig[0].DateType);
                    writer.Write(lastSearchConfig[0].BDate.Year);
                    writer.Write(lastSearchConfig[0].BDate.Month);
                    writer.Write(lastSearchConfig[0].BDate.Day);
                    writer.Write(lastSearchConfig[0].EDate.Year);
                    writer.Write(lastSearchConfig[0].EDate.Month);
                    writer.Write(lastSearchConfig[0].EDate.Day);
                    writer.Write(lastSearchConfig[0].IsName);
                    writer.Write(lastSearchConfig[0].Name);
                    writer.Write(lastSearchConfig[0].IsNote);
                    writer.Write(lastSearchConfig[0].Note);
                    writer.Write(lastSearchConfig[0].IsAmount);
                    writer.Write(lastSearchConfig[0].Rel);
                    writer.Write(lastSearchConfig[0].Amount);
                    writer.Write(lastSearchConfig[0].IsType);
                    writer.Write(lastSearchConfig[0].Type);
                    writer.Write(lastSearchConfig[0].IsCategory);
                    writer.Write(lastSearchConfig[0].Category);
                    writer.Write(lastSearchConfig[0].IsAccount);
                    writer.Write(lastSearchConfig[0].Account);
                    // IsRemind is converted with Convert.ToBoolean so that one byte is written,
                    // matching the final ReadBoolean in LoadLastConfigs.
                    writer.Write(Convert.ToBoolean(lastSearchConfig[0].IsRemind));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Rebuilds winSizes from key and double pairs until the key "9999" appears, then removes
        /// that end marker so it never appears as a real entry.
        /// </summary>
        private void LoadWinSizes()
        {
            double d = 0;
            // The collection is cleared before the existence check, so a missing file leaves no
            // sizes at all.
            winSizes.Clear();
            if (!File.Exists(winSizesFileName))
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(File.Open(winSizesFileName, FileMode.Open)))
            {
                try
                {
                    do
                    {
                        // If the file ends before the marker, the EndOfStreamException stops the
                        // loop and the pairs read so far stay in winSizes.
                        winSizes.Add(reader.ReadString(), reader.ReadDouble());
                    } while (!winSizes.TryGetValue("9999", out d));
                    winSizes.Remove("9999");
                }
                catch (EndOfStreamException)
                {

                }

            }
        }

        /// <summary>
        /// Writes every winSizes pair and then the "9999" end marker that LoadWinSizes waits for.
        /// </summary>
        private void SaveWinSizes()
        {
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(winSizesFileName)))
                {
                    // With SaveWinSizeOnExit off, only the marker is written, so the next
                    // LoadWinSizes yields an empty collection.
                    if (SaveWinSizeOnExit == true)
                    {
                        foreach (var kV in winSizes)
                        {
                            writer.Write(kV.Key);
                            writer.Write(kV.Value);
                        }
                    }
                    writer.Write("9999");
                    writer.Write(9999.0);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Rebuilds the recent-documents submenu from the strings in the file, stopping at the
        /// "---" terminator or an empty string.
        /// </summary>
        private void LoadRecentDocumentList()
        {
            if (File.Exists(recentDocumentsFileName))
            {
                try
                {
                    using (BinaryReader reader = new BinaryReader(File.Open(recentDocumentsFileName, FileMode.Open)))
                    {
                        string documentName = "";
                        mmRecent.Items.Clear();
                        while (true)
                        {
                            documentName = reader.ReadString();
                            if (documentName == "---" || documentName == "" || documentName == null)
                            {
                                break;
                            }
                            MenuItem mi = new MenuItem();
                            // Items are named by position: mmRecent0, mmRecent1 and so on, in file
                            // order.
                            mi.Name = "mmRecent" + mmRecent.Items.Count.ToString();
                            mi.Header = documentName;
                            mi.Click += new RoutedEventHandler(MenuItemClickHandler);
                            mmRecent.Items.Add(mi);
                        }
                        // Both menus are enabled even when the file held no names. If the file
                        // ends without a terminator, the exception skips these two lines, so the
                        // names loaded so far stay but the menus keep their earlier enabled state.
                        mmRecent.IsEnabled = true;
                        mmRecentEmpty.IsEnabled = true;
                    }
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// Writes each recent menu header in menu order, then the "---" terminator. A header that
        /// is itself "---" or empty would end the next load early.
        /// </summary>
        private void SaveRecentDocumentList()
        {
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(recentDocumentsFileName)))
                {
                    foreach (MenuItem item in mmRecent.Items)
                    {
                        writer.Write(item.Header.ToString());
                    }
                    writer.Write("---");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Moves DocName to the top of the recent menu and drops entries past
        /// maxRecentDocumentNumber. It reverses the menu, removes the first match, appends DocName
        /// and reverses again; for example, a menu of A, B, C with B opened gives C, B, A, then C,
        /// A, then C, A, B, and finally B, A, C.
        /// </summary>
        private void AddDocToRecentList(string DocName)
        {
            List<string> recentDocs = new List<string>();
            foreach (MenuItem item in mmRecent.Items)
            {
                recentDocs.Add(item.Header.ToString());
            }
            MenuItem mi;
            List<string> redoList = new List<string>();
            redoList.Clear();
            for (int i = recentDocs.Count; i > 0; i--) //MenuItems are stored from the last being the most recently used
            {
                redoList.Add(recentDocs[i - 1]);
            }

            int itercount = 0;
            bool found = false;
            foreach (string redoname in redoList)
            {
                // Only the first matching name is removed; the append below means DocName is never
                // listed twice through this method.
                if (redoname == DocName)
                {
                    found = true;
                    break;
                }
                itercount++;
            }
            if (found)
            {
                redoList.RemoveAt(itercount);
            }
            redoList.Add(DocName);

            List<string> revredoList = new List<string>();
            revredoList.Clear();
            for (int i = redoList.Count; i > 0; i--)
            {
                revredoList.Add(redoList[i - 1]);
            }

            mmRecent.Items.Clear();
            foreach (string recentDocName in revredoList)
            {
                // Entries are added in order until the limit is reached, so the least recent names
                // at the end are the ones dropped; a limit of 0 leaves the menu empty.
                if (mmRecent.Items.Count == maxRecentDocumentNumber) //stop the iteration if there are enough MenuItems
                {
                    break;
                }
                mi = new MenuItem();
                mi.Name = "mmRecent" + mmRecent.Items.Count.ToString();
                mi.Header = recentDocName;
                mi.Click += new RoutedEventHandler(MenuItemClickHandler);
                mmRecent.Items.Add(mi);
                mmRecent.IsEnabled = true;
                mmRecentEmpty.IsEnabled = true;
            }
        }

        //MenuItemClickHandler - invoked on clicking any of the recently used document menu items. Reloads the new document or shows and error loading
        private void MenuItemClickHandler(object sender, RoutedEventArgs e)
        {
            // The clicked item's header is the full document path used for both the existence
            // check and the load.
            MenuItem mi = (MenuItem)sender;

            // Unsaved changes trigger a Yes/No/Cancel prompt; Yes saves to the current file first,
            // No switches without saving, and Cancel skips the switch entirely.
            if (needUpdate)
            {
                string mSt01 = "Do you want to save the current document?";
                string mSt02 = "Confirmation";
                string mSt03 = "";
                string mSt04 = "";
                // Prompt texts come from the Lang table when it has the keys, otherwise the
                // English defaults above are kept.
                if (Lang.TryGetValue("0501", out mSt03))
                {
                    mSt01 = mSt03;
                }
                if (Lang.TryGetValue("9802", out mSt04))
                {
                    mSt02 = mSt04;
                }

                MessageBoxResult result = MessageBox.Show(mSt01, mSt02, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                if (result == MessageBoxResult.Yes || result == MessageBoxResult.No)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        SaveTransactions(documentFileName);
                    }

                    // This branch and the one without unsaved changes below repeat the same switch
                    // steps, so a change to one needs the same change in the other.
                    if (File.Exists(mi.Header.ToString()))
                    {
                        // The current name is kept so it can be restored if the new document fails
                        // to load.
                        ReloadingDocumentName = documentFileName;
                        documentFileName = mi.Header.ToString();
                        Title = ((documentFileName != "") ? (programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle) : (programNameInWindowTitle + regTextInWindowTitle));
                        // Undo and redo history is cleared before loading, since it belongs to the
                        // previous document.
                        DelUndoRedo();
                        LoadTransactions();
                        // When CanLoadDocument comes back false, the old name and title are put
                        // back and the old document is reloaded with CanOpenWithoutPassword and
                        // saveload set only for that reload, then reset.
                        if (!CanLoadDocument)
                        {
                            CanOpenWithoutPassword = true;
                            documentFileName = ReloadingDocumentName;
                            Title = ((documentFileName != "") ? (programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle) : (programNameInWindowTitle + regTextInWindowTitle));
                            saveload = true;
                            LoadTransactions();
                            saveload = false;
                            CanOpenWithoutPassword = false;
                        }
                    }
                    else
                    {
                        string mSt0 = "Unable to access the";
                        string mSt1 = "file.";
                        string mSt2 = "Warning";
                        string mSt5 = "";
                        string mSt6 = "";
                        string mSt7 = "";
                        if (Lang.TryGetValue("1735", out mSt5))
                        {
                            mSt0 = mSt5;
                        }
                        if (Lang.TryGetValue("1737", out mSt6))
                        {
                            mSt1 = mSt6;
                        }
                        if (Lang.TryGetValue("9800", out mSt7))
                        {
                            mSt2 = mSt7;
                        }

                        // The missing-file warning places the path between the two localized
                        // phrases.
                        MessageBox.Show(mSt0 + " " + mi.Header.ToString() + " " + mSt1, mSt2, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }

            }
            else
            {
                if (File.Exists(mi.Header.ToString()))
                {
                    ReloadingDocumentName = documentFileName;
                    documentFileName = mi.Header.ToString();
                    Title = ((documentFileName != "") ? (programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle) : (programNameInWindowTitle + regTextInWindowTitle));
                    DelUndoRedo();
                    LoadTransactions();
                    if (!CanLoadDocument)
                    {
                        CanOpenWithoutPassword = true;
                        documentFileName = ReloadingDocumentName;
                        Title = ((documentFileName != "") ? (programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle) : (programNameInWindowTitle + regTextInWindowTitle));
                        saveload = true;
                        LoadTransactions();
                        saveload = false;
                        CanOpenWithoutPassword = false;
                    }
                }
                else
                {
                    string mSt0 = "Unable to access the";
                    string mSt1 = "file.";
                    string mSt2 = "Warning";
                    string mSt5 = "";
                    string mSt6 = "";
                    string mSt7 = "";
                    if (Lang.TryGetValue("1735", out mSt5))
                    {
                        mSt0 = mSt5;
                    }
                    if (Lang.TryGetValue("1737", out mSt6))
                    {
                        mSt1 = mSt6;
                    }
                    if (Lang.TryGetValue("9800", out mSt7))
                    {
                        mSt2 = mSt7;
                    }

                    MessageBox.Show(mSt0 + " " + mi.Header.ToString() + " " + mSt1, mSt2, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            // Runs after every outcome, including Cancel, so a visible statistics or report panel
            // is regenerated for whatever document is now open.
            if (pfStatistics.Visibility == Visibility.Visible) { btnGenerate_Click_1(this, null); }
            if (pfReports.Visibility == Visibility.Visible) { btnGenerateRep_Click_1(this, null); }
        }

        /// <summary>
        /// Clears only the in-memory menu; the file changes when SaveRecentDocumentList next writes
        /// the now empty list with its terminator.
        /// </summary>
        private void mmRecentEmpty_Click(object sender, RoutedEventArgs e)
        {
            mmRecent.Items.Clear();
            mmRecent.IsEnabled = false;
            mmRecentEmpty.IsEnabled = false;
        }

        private void mmRecent1_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Writes the act list and then the aname list, each as an Int32 count followed by its
        /// values. When either list is empty nothing is written, and any existing file stays
        /// unchanged.
        /// </summary>
        void SaveAct()
        {
            if (act.Count == 0 || aname.Count == 0)
            {
                return;
            }

            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(actFileName)))
                {
                    writer.Write(Convert.ToInt32(act.Count));
                    foreach (int i in act)
                    {
                        writer.Write(Convert.ToInt32(i));
                    }
                    writer.Write(Convert.ToInt32(aname.Count));
                    foreach (int i in aname)
                    {
                        writer.Write(Convert.ToInt32(i));
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Empties both lists and truncates the file to zero length; LoadAct then hits end of
        /// stream on the first count and leaves both lists empty.
        /// </summary>
        void DelAct()
        {
            act.Clear();
            aname.Clear();
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(actFileName)))
                {
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Marks the program unregistered: the title text is set for later title rebuilds and
        /// appended to the current title, activation is re-enabled in the menu, and the stored
        /// lists and file are cleared. Each call appends the text to Title again.
        /// </summary>
        void Deact()
        {
            regTextInWindowTitle = " - Unregistered";
            Title += regTextInWindowTitle;
            mmActivation.IsEnabled = true;
            activatedOK = false;
            DelAct();
        }

        /// <summary>
        /// Rebuilds anamec from scratch with the numeric code of each character of anamecString, in
        /// string order.
        /// </summary>
        void SetRName()
        {
            anamec.Clear();
            int i;
            foreach (char c in anamecString)
            {
                i = (int)c;
                anamec.Add(i);
            }
        }

        /// <summary>
        /// Reads the two Int32 lists in the format SaveAct writes. Both lists are cleared first, so
        /// a missing file leaves them empty.
        /// </summary>
        void LoadAct()
        {
            act.Clear();
            aname.Clear();

            if (!File.Exists(actFileName))
            {
                return;
            }

            int actCount;
            int anameCount;

            // The reader is disposed in the finally block instead of a using statement, so the
            // file is released after every outcome, including a swallowed exception.
            BinaryReader reader = new BinaryReader(File.Open(actFileName, FileMode.Open));
            try
            {
                actCount = reader.ReadInt32();
                // A count of zero or less reads nothing; a count larger than the data reaches end
                // of stream, and the values read until then are kept.
                for (int j = 0; j < actCount; j++)
                {
                    act.Add(reader.ReadInt32());
                }
                anameCount = reader.ReadInt32();
                for (int j = 0; j < anameCount; j++)
                {
                    aname.Add(reader.ReadInt32());
                }
            }
            catch(EndOfStreamException)
            {

            }
            catch
            {
            }
            finally
            {
                if (reader != null) ((IDisposable)reader).Dispose();
            }
        }
    }
}
