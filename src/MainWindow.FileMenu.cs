/*
 * Handles the window's File menu: opening the sample, creating a new document, opening a document,
 * restoring a backup, saving, and saving under a new name. Each handler first looks up its
 * captions in the Lang dictionary and keeps built-in English text for any key that is missing.
 * When a named document has pending changes (needUpdate), New, Open and Restore ask whether to
 * save, and go on only on Yes or No. Every load runs DelUndoRedo and then LoadTransactions. Open
 * and Restore keep the previous name in ReloadingDocumentName and reload that file if
 * CanLoadDocument comes back false.
 */
using System;
using System.Windows.Controls;
using System.IO;
using System.Windows;

namespace obbevan
{
    public partial class MainWindow
    {
        /// <summary>
        /// Loads the sample file straight away without asking about unsaved changes, and warns
        /// instead when the file does not exist.
        /// </summary>
        private void mmOpenSample_Click(object sender, RoutedEventArgs e)
        {
            // Only existence is checked here; whether the content can be read is left to
            // LoadTransactions.
            if (File.Exists(sampleFileName))
            {
                documentFileName = sampleFileName;
                // The title is rebuilt the same way after every rename in this file. For a name
                // "C:\a.doc" it reads programNameInWindowTitle + " - C:\a.doc" +
                // regTextInWindowTitle, and an empty name drops the " - " part.
                Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                // Undo and redo history is cleared before the load, in the same order as every
                // other load path in this file.
                DelUndoRedo();
                LoadTransactions();
            }
            else
            {
                // These English defaults stay in use unless Lang holds an entry under the matching
                // key.
                string warningMessage = "Unable to access the";
                string fileText = "file.";
                string warningTitle = "Warning";
                string utasWM;
                string utasFT;
                string utasWT;
                if (Lang.TryGetValue("1735", out utasWM))
                    warningMessage = utasWM;
                if (Lang.TryGetValue("1737", out utasFT))
                    fileText = utasFT;
                if (Lang.TryGetValue("9800", out utasWT))
                    warningTitle = utasWT;
                // The text is built as message, space, sample path, space, file word, so the
                // translated pieces must read correctly around the path in that order.
                MessageBox.Show(warningMessage + " " + sampleFileName + " " + fileText, warningTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // These two run whether or not the load happened, so a visible statistics or reports
            // pane is regenerated from whatever data is now loaded. The click handlers are called
            // directly with null event arguments.
            if (pfStatistics.Visibility == Visibility.Visible)
                btnGenerate_Click_1(this, null);
            if (pfReports.Visibility == Visibility.Visible)
                btnGenerateRep_Click_1(this, null);
        }
        /// <summary>
        /// Picks a path for a new document through a save dialog, then clears the data and resets
        /// the calendar view and monthly totals. The three branches are: a named document with
        /// changes, a named document without changes, and no document at all.
        /// </summary>
        private void mmNew_Click(object sender, RoutedEventArgs e)
        {
            string pfNew = "New document";
            string pfMGDocuments = "MoneyGuard documents";
            string utasPN;
            string utasPM;
            if (Lang.TryGetValue("0600", out utasPN))
                pfNew = utasPN;
            if (Lang.TryGetValue("0601", out utasPM))
                pfMGDocuments = utasPM;
            if (documentFileName != "")
            {
                // needUpdate marks pending changes; when it is false the save question is skipped.
                if (needUpdate)
                {
                    // Save the current document before creating the new document?
                    string NYMessage = "Do you want to save the current document?";
                    string NYTitle = "Confirmation";
                    string utasNYM;
                    string utasNYT;
                    if (Lang.TryGetValue("0501", out utasNYM))
                        NYMessage = utasNYM;
                    if (Lang.TryGetValue("9802", out utasNYT))
                        NYTitle = utasNYT;
                    // YesNoCancel means Cancel, or closing the box, leaves the current document
                    // and its changes untouched.
                    MessageBoxResult valasz = MessageBox.Show(NYMessage, NYTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                    if ((valasz == MessageBoxResult.Yes) || (valasz == MessageBoxResult.No))
                    {
                        // Yes saves to the current name before the new path is chosen; No discards
                        // the changes. If the later dialog is cancelled, the save has already
                        // happened.
                        if (valasz == MessageBoxResult.Yes) SaveTransactions(documentFileName);
                        // The save dialog only picks a file name; nothing is written until a later
                        // save.
                        Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                        // Outside portable mode the dialog starts in the user's Documents folder
                        // under programFolderName; in portable mode it starts in the folder
                        // holding the running executable.
                        if (!isPortableMode)
                        {
                            dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                        }
                        else
                        {
                            dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        }
                        dlg.Title = pfNew;
                        dlg.DefaultExt = documentExtension;
                        // The filter follows the dialog's "label|pattern" form, giving one entry
                        // such as "label (.ext)|*.ext" built from documentExtension.
                        dlg.Filter = pfMGDocuments + " (." + documentExtension +
                                     ")|*." + documentExtension;
                        // ShowDialog returns a nullable bool, so comparing with true treats both
                        // false and null as a cancel.
                        if (dlg.ShowDialog() == true)
                        {
                            documentFileName = dlg.FileName;
                            Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                            // The document password is reset so the new document starts without
                            // one.
                            docPW = ""; // Init value
                            // The order is clear the data, drop undo and redo, then load the
                            // defaults, so the defaults are not mixed with the old document's
                            // data.
                            ClearDocumentData();
                            DelUndoRedo();
                            LoadDefaultData();
                            // The calendar view is shown and its grid and chart are rebuilt before
                            // the five summary blocks read pfCalendar's monthly figures.
                            tbCalendar_Click(this, null);
                            pfCalendar.CreateCalendarGrid();
                            CreateMonthlyRunBalChart();
                            tblockMonthlyIBalance.Text = CurrencyToString(pfCalendar.monthlyIBalance);
                            tblockMonthlyIncome.Text = CurrencyToString(pfCalendar.monthlyIncome);
                            tblockMonthlyExpense.Text = CurrencyToString(pfCalendar.monthlyExpense);
                            tblockMonthlyBalance.Text = CurrencyToString(pfCalendar.monthlyBalance);
                            tblockMonthlyEBalance.Text = CurrencyToString(pfCalendar.monthlyEBalance);
                        }
                    }
                }
                else
                {
                    // No unsaved changes, so this branch goes straight to the same dialog and
                    // reset sequence without asking.
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    if (!isPortableMode)
                    {
                        dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                    }
                    else
                    {
                        dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    }
                    dlg.Title = pfNew;
                    dlg.DefaultExt = documentExtension;
                    dlg.Filter = pfMGDocuments + " (." + documentExtension +
                                 ")|*." + documentExtension;
                    if (dlg.ShowDialog() == true)
                    {
                        documentFileName = dlg.FileName;
                        Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                        docPW = ""; // Init value
                        ClearDocumentData();
                        DelUndoRedo();
                        LoadDefaultData();
                        tbCalendar_Click(this, null);
                        pfCalendar.CreateCalendarGrid();
                        CreateMonthlyRunBalChart();
                        tblockMonthlyIBalance.Text = CurrencyToString(pfCalendar.monthlyIBalance);
                        tblockMonthlyIncome.Text = CurrencyToString(pfCalendar.monthlyIncome);
                        tblockMonthlyExpense.Text = CurrencyToString(pfCalendar.monthlyExpense);
                        tblockMonthlyBalance.Text = CurrencyToString(pfCalendar.monthlyBalance);
                        tblockMonthlyEBalance.Text = CurrencyToString(pfCalendar.monthlyEBalance);
                    }
                }
            }
            else
            {
                // With no document open there is nothing to save. This branch also calls IsLoadDoc
                // and sets NeedDocumentSave, which the other two branches do not.
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                if (!isPortableMode)
                {
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                }
                else
                {
                    dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
                dlg.Title = pfNew;
                dlg.DefaultExt = documentExtension;
                dlg.Filter = pfMGDocuments + " (." + documentExtension +
                             ")|*." + documentExtension;
                if (dlg.ShowDialog() == true)
                {
                    documentFileName = dlg.FileName;
                    Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                    docPW = ""; // Init value
                    ClearDocumentData();
                    DelUndoRedo();
                    LoadDefaultData();
                    // IsLoadDoc runs after the defaults are loaded and before the calendar is
                    // rebuilt.
                    IsLoadDoc();
                    tbCalendar_Click(this, null);
                    pfCalendar.CreateCalendarGrid();
                    CreateMonthlyRunBalChart();
                    tblockMonthlyIBalance.Text = CurrencyToString(pfCalendar.monthlyIBalance);
                    tblockMonthlyIncome.Text = CurrencyToString(pfCalendar.monthlyIncome);
                    tblockMonthlyExpense.Text = CurrencyToString(pfCalendar.monthlyExpense);
                    tblockMonthlyBalance.Text = CurrencyToString(pfCalendar.monthlyBalance);
                    tblockMonthlyEBalance.Text = CurrencyToString(pfCalendar.monthlyEBalance);
                    // Marks the new document as needing a save.
                    NeedDocumentSave = true;
                }
            }
            // These three run on every path, including when the question or the dialog was
            // cancelled, so controls, the trend combo box and the type selection are refreshed
            // each time.
            LoadDocDataToControls();
            LoadToComboBoxReportTrends();
            // Resets the type combo box to its first item.
            cboxType.SelectedIndex = 0;
        }
        /// <summary>
        /// Opens an existing document or an anonymous file through an open dialog, and rolls back
        /// to the previous document if the new one cannot be loaded.
        /// </summary>
        private void mmOpen_Click(object sender, RoutedEventArgs e)
        {
            string pfOpen = "Open document";
            string pfMGDocuments = "MoneyGuard documents";
            string pfAnonymousDoc = "Anonymous documents";
            string utasPO;
            string utasPM;
            string utasPA;
            if (Lang.TryGetValue("0606", out utasPO))
                pfOpen = utasPO;
            if (Lang.TryGetValue("0601", out utasPM))
                pfMGDocuments = utasPM;
            if (Lang.TryGetValue("0608", out utasPA))
                pfAnonymousDoc = utasPA;
            // Same three-way split as New: a named document with changes, a named document without
            // changes, or no document.
            if (documentFileName != "")
            {
                if (needUpdate)
                {
                    // Save the current document before open the new document?
                    string NYMessage = "Do you want to save the current document?";
                    string NYTitle = "Confirmation";
                    string utasNYM;
                    string utasNYT;
                    if (Lang.TryGetValue("0501", out utasNYM))
                        NYMessage = utasNYM;
                    if (Lang.TryGetValue("9802", out utasNYT))
                        NYTitle = utasNYT;
                    MessageBoxResult valasz = MessageBox.Show(NYMessage, NYTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                    // Only Yes or No continue; Cancel ends the handler apart from the pane refresh
                    // at the end.
                    if ((valasz == MessageBoxResult.Yes) || (valasz == MessageBoxResult.No))
                    {
                        if (valasz == MessageBoxResult.Yes) SaveTransactions(documentFileName);
                        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                        if (!isPortableMode)
                        {
                            dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                        }
                        else
                        {
                            dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        }
                        dlg.DefaultExt = documentExtension;
                        dlg.Title = pfOpen;
                        // Two filter entries: index 1 for documentExtension files and index 2 for
                        // anonymousExtension files. DefaultExt is the document extension.
                        dlg.Filter = pfMGDocuments + " (." + documentExtension +
                                ")|*." + documentExtension +
                                "|" + pfAnonymousDoc + " (." + anonymousExtension +
                                ")|*." + anonymousExtension;
                        if (dlg.ShowDialog() == true)
                        {
                            // The current name is saved before it is overwritten, so the rollback
                            // below can reopen it.
                            ReloadingDocumentName = documentFileName;
                            documentFileName = dlg.FileName;
                            Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                            DelUndoRedo();
                            // LoadTransactions reads documentFileName, so the name must be set
                            // before this call.
                            LoadTransactions();
                            // When the chosen file could not be loaded, the previous document is
                            // reloaded. CanOpenWithoutPassword and saveload are raised only around
                            // that reload and lowered again after it.
                            if (!CanLoadDocument)
                            {
                                // Lets the previous document reload without asking for its
                                // password again.
                                CanOpenWithoutPassword = true;
                                documentFileName = ReloadingDocumentName;
                                Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                                // saveload is true only for the length of the reload call.
                                saveload = true;
                                LoadTransactions();
                                saveload = false;
                                CanOpenWithoutPassword = false;
                            }
                        }
                    }
                }
                else
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    if (!isPortableMode)
                    {
                        dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                    }
                    else
                    {
                        dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    }
                    dlg.DefaultExt = documentExtension;
                    dlg.Title = pfOpen;
                    dlg.Filter = pfMGDocuments + " (." + documentExtension +
                                ")|*." + documentExtension +
                                "|" + pfAnonymousDoc + " (." + anonymousExtension +
                                ")|*." + anonymousExtension;
                    if (dlg.ShowDialog() == true)
                    {
                        // Same rollback sequence as the branch above, reached when there are no
                        // pending changes.
                        ReloadingDocumentName = documentFileName;
                        documentFileName = dlg.FileName;
                        Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                        DelUndoRedo();
                        LoadTransactions();
                        if (!CanLoadDocument)
                        {
                            CanOpenWithoutPassword = true;
                            documentFileName = ReloadingDocumentName;
                            Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                            saveload = true;
                            LoadTransactions();
                            saveload = false;
                            CanOpenWithoutPassword = false;
                        }
                    }
                }
            }
            else
            {
                // With no previous document there is nothing to roll back to, so
                // ReloadingDocumentName is not set and CanLoadDocument is not checked.
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                if (!isPortableMode)
                {
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                }
                else
                {
                    dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
                dlg.DefaultExt = documentExtension;
                dlg.Title = pfOpen;
                dlg.Filter = pfMGDocuments + " (." + documentExtension +
                            ")|*." + documentExtension +
                            "|" + pfAnonymousDoc + " (." + anonymousExtension +
                            ")|*." + anonymousExtension;
                if (dlg.ShowDialog() == true)
                {
                    documentFileName = dlg.FileName;
                    Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                    DelUndoRedo();
                    LoadTransactions();
                }
            }
            // As in the sample handler, visible statistics or reports are regenerated after any
            // outcome.
            if (pfStatistics.Visibility == Visibility.Visible)
                btnGenerate_Click_1(this, null);
            if (pfReports.Visibility == Visibility.Visible)
                btnGenerateRep_Click_1(this, null);
        }
        /// <summary>
        /// Loads a backup file and then renames the loaded data to a document path. It uses the
        /// same save question and rollback as Open, but the rollback paths return early.
        /// </summary>
        private void mmRestoreBackup_Click(object sender, RoutedEventArgs e)
        {
            string restoreBackup = "Restore backup";
            string restoreLastMGBackup = "Last loadable MoneyGuard documents";
            string restoreMGBackup = "MoneyGuard backup files";
            string utasRB;
            string utasRL;
            string utasRM;
            if (Lang.TryGetValue("0602", out utasRB))
                restoreBackup = utasRB;
            if (Lang.TryGetValue("0603", out utasRL))
                restoreLastMGBackup = utasRL;
            if (Lang.TryGetValue("0604", out utasRM))
                restoreMGBackup = utasRM;
            if (documentFileName != "")
            {
                if (needUpdate)
                {
                    // Save the current document before load backup?
                    string NYMessage = "Do you want to save the current document?";
                    string NYTitle = "Confirmation";
                    string utasNYM;
                    string utasNYT;
                    if (Lang.TryGetValue("0501", out utasNYM))
                        NYMessage = utasNYM;
                    if (Lang.TryGetValue("9802", out utasNYT))
                        NYTitle = utasNYT;
                    MessageBoxResult valasz = MessageBox.Show(NYMessage, NYTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                    if ((valasz == MessageBoxResult.Yes) || (valasz == MessageBoxResult.No))
                    {
                        if (valasz == MessageBoxResult.Cancel)
                            return;
                        if (valasz == MessageBoxResult.Yes) SaveTransactions(documentFileName);

                        // Load backup
                        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                        if (!isPortableMode)
                        {
                            dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                        }
                        else
                        {
                            dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        }
                        // Backups of the last loadable kind (lastLoadedBackupExtension) are the
                        // default and the first filter entry; regular backups (backupExtension)
                        // are the second.
                        dlg.DefaultExt = lastLoadedBackupExtension;
                        dlg.Title = restoreBackup;
                        dlg.Filter = restoreLastMGBackup + " (." + lastLoadedBackupExtension +
                                ")|*." + lastLoadedBackupExtension +
                                "|" + restoreMGBackup + " (." + backupExtension +
                                ")|*." + backupExtension;
                        if (dlg.ShowDialog() == true)
                        {
                            ReloadingDocumentName = documentFileName;
                            // The backup is loaded under its own path first, because
                            // LoadTransactions reads documentFileName.
                            documentFileName = dlg.FileName;
                            Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                            DelUndoRedo();
                            LoadTransactions();
                            // After the load, the name gets documentExtension in place of the
                            // backup's extension, so a later Save writes a document file beside
                            // the backup rather than over it.
                            documentFileName = RemoveExtension(dlg.FileName) + "." + documentExtension;
                            Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                            // If the backup could not be loaded, the previous document is reloaded
                            // as in Open. That undoes the rename made just above.
                            if (!CanLoadDocument)
                            {
                                CanOpenWithoutPassword = true;
                                documentFileName = ReloadingDocumentName;
                                Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                                saveload = true;
                                LoadTransactions();
                                saveload = false;
                                CanOpenWithoutPassword = false;
                                // Ends the handler right after the rollback.
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Load backup
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    if (!isPortableMode)
                    {
                        dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                    }
                    else
                    {
                        dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    }
                    dlg.DefaultExt = lastLoadedBackupExtension;
                    dlg.Title = restoreBackup;
                    dlg.Filter = restoreLastMGBackup + " (." + lastLoadedBackupExtension +
                            ")|*." + lastLoadedBackupExtension +
                            "|" + restoreMGBackup + " (." + backupExtension +
                            ")|*." + backupExtension;
                    if (dlg.ShowDialog() == true)
                    {
                        // Same restore and rollback sequence, reached when there are no pending
                        // changes.
                        ReloadingDocumentName = documentFileName;
                        documentFileName = dlg.FileName;
                        Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                        DelUndoRedo();
                        LoadTransactions();
                        documentFileName = RemoveExtension(dlg.FileName) + "." + documentExtension;
                        Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                        if (!CanLoadDocument)
                        {
                            CanOpenWithoutPassword = true;
                            documentFileName = ReloadingDocumentName;
                            Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                            saveload = true;
                            LoadTransactions();
                            saveload = false;
                            CanOpenWithoutPassword = false;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Load backup
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                if (!isPortableMode)
                {
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName;
                }
                else
                {
                    dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
                dlg.DefaultExt = lastLoadedBackupExtension;
                dlg.Title = restoreBackup;
                dlg.Filter = restoreLastMGBackup + " (." + lastLoadedBackupExtension +
                        ")|*." + lastLoadedBackupExtension +
                        "|" + restoreMGBackup + " (." + backupExtension +
                        ")|*." + backupExtension;
                if (dlg.ShowDialog() == true)
                {
                    // No previous document, so there is no rollback. The emptiness check below
                    // decides whether the rename to a document path happens.
                    documentFileName = dlg.FileName;
                    Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                    DelUndoRedo();
                    LoadTransactions();
                    // LoadTransactions clears the name when the file is missing or of a wrong version.
                    if (documentFileName != "")
                    {
                        documentFileName = RemoveExtension(dlg.FileName) + "." + documentExtension;
                        Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                    }
                }
            }
        }
        /// <summary>
        /// Saves to the current name, clears undo and redo, then reloads the same file with
        /// saveload raised only for the reload.
        /// </summary>
        private void mmSave_Click(object sender, RoutedEventArgs e)
        {
            SaveTransactions(documentFileName);
            DelUndoRedo();
            saveload = true;
            // The reload means the window shows what was actually written, not the data held
            // before the save.
            LoadTransactions();
            saveload = false;
        }
        /// <summary>
        /// Saves under a new path. The chosen filter decides between a normal document save and an
        /// anonymous export.
        /// </summary>
        private void mmSaveAs_Click(object sender, RoutedEventArgs e)
        {
            string saveAs = "Save as...";
            string pfMGDocuments = "MoneyGuard documents";
            string pfAnonymousDoc = "Anonymous documents";
            string utasSA;
            string utasPM;
            string utasPA;
            if (Lang.TryGetValue("0605", out utasSA))
                saveAs = utasSA;
            if (Lang.TryGetValue("0601", out utasPM))
                pfMGDocuments = utasPM;
            if (Lang.TryGetValue("0608", out utasPA))
                pfAnonymousDoc = utasPA;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // The dialog starts in the folder of the current document.
            dlg.InitialDirectory = RemoveFileName(documentFileName);
            dlg.Title = saveAs;
            dlg.DefaultExt = documentExtension;
            dlg.Filter = pfMGDocuments + " (." + documentExtension +
                         ")|*." + documentExtension +
                         "|" + pfAnonymousDoc + " (." + anonymousExtension +
                         ")|*." + anonymousExtension;
            if (dlg.ShowDialog() == true)
            {
                // FilterIndex counts from 1, so 1 is the document entry of the filter built above.
                if (dlg.FilterIndex == 1)
                {
                    // The document is renamed before the save, so later saves go to the new path.
                    // The reload afterwards follows the same sequence as mmSave_Click.
                    documentFileName = dlg.FileName;
                    Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                    SaveTransactions(documentFileName);
                    DelUndoRedo();
                    saveload = true;
                    LoadTransactions();
                    saveload = false;
                }
                // Index 2 is the anonymous entry. Here documentFileName and Title stay unchanged,
                // so the open document is still the original file.
                if (dlg.FilterIndex == 2)
                {
                    // AnonymousC is shown modally and owned by this window, so SaveTransactionsA
                    // runs only after it closes.
                    AnonymousC anonymousC = new AnonymousC();
                    string saveAsName = dlg.FileName;
                    anonymousC.Owner = this;
                    anonymousC.ShowDialog();
                    // The chosen path is kept in a local copy and passed straight to
                    // SaveTransactionsA, without changing the undo history or reloading.
                    SaveTransactionsA(saveAsName);
                }
            }
        }
    }
}
