/*
 * Shows, edits and opens the files attached to one record, kept in one of four shared collections
 * on MainWindow. The public flags are set before the window loads and pick which collection every
 * handler works on. Each add or replace is followed by a re-sort by full path, and every change is
 * followed by a rebuild of the list box rows. The rows are plain objects, not bound to the
 * collection, so row i is taken to be element i of that collection; this holds only because the
 * rows are rebuilt after each change. Texts come from MainWindow.Lang with English fallbacks, and
 * the window size is written to MainWindow.winSizes on close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using System.Reflection;


using Microsoft.Win32;
using Microsoft.Windows.Controls;
using MessageBox = Microsoft.Windows.Controls.MessageBox;

namespace obbevan
{
    /// <summary>
    /// attachments.xaml の相互作用ロジック
    /// </summary>
    public partial class Attachments
    {
        // Data Members
        public string WinName = "Attachments";

        /// <summary>
        /// These flags pick the collection. IsEvent, or fromPayee and fromAccount both set, selects
        /// Attachments_localE. Only fromPayee selects Attachments_localP, only fromAccount selects
        /// Attachments_localA, and none of the three selects Attachments_local. Window_Loaded reads
        /// them through LoadAttachmentstoList, so they must be set before the window is shown.
        /// </summary>
        public bool IsEvent = false;
        public bool fromPayee = false;
        public bool fromAccount = false;
        /// <summary>
        /// Only btnAdd_Click reads this flag. When it is the only flag set, the add goes to
        /// Attachments_local with the cap of 10, and all other handlers ignore it, so they use
        /// Attachments_local as well. If it is set together with another flag, btnAdd_Click reaches
        /// its last branch and uses Attachments_localE.
        /// </summary>
        public bool fromRec = false;

        public Attachments()
        {
            // Creates lstbAtt, the buttons and the other named controls from the XAML; every
            // handler below relies on them existing.
            InitializeComponent();
        }

        // Methods
        // Window Close Button Click Action
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing the window raises Window_Closing, which is where the size gets stored.
            this.Close();
        }

        // Allow Moving Window With Drag
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left mouse button is down, so this handler has to stay on
            // a left-button-down event.
            this.DragMove();
        }

        // Closing Window
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // if in normal state, Save Windows size of width and height for each window
            if (this.WindowState == WindowState.Normal)
            {
                // Keys are built from WinName, giving "AttachmentsW" and "AttachmentsH". Both keys
                // are removed before Add so that a value stored by an earlier close of this window
                // is replaced rather than added again. Sizes are stored only in the normal state,
                // so closing while maximized keeps the last normal size.
                MainWindow.winSizes.Remove(this.WinName + "W");
                MainWindow.winSizes.Remove(this.WinName + "H");
                // ActualWidth and ActualHeight are the rendered size in device-independent units,
                // not the requested Width and Height.
                MainWindow.winSizes.Add(this.WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(this.WinName + "H", this.ActualHeight);
            }
        }

        // Window Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // SetLanguageText must run first because it assigns the GridView whose columns
            // LoadAttachmentstoList casts, walks and restyles.
            this.SetLanguageText();
            this.LoadAttachmentstoList();
            // Selecting row 0 lets Edit, Delete and Open act at once. With no rows, SelectedIndex
            // stays -1 and those handlers do nothing.
            if (lstbAtt.Items.Count != 0)
            {
                lstbAtt.SelectedIndex = 0;
            }
        }

        // Language
        private void SetLanguageText()
        {
            // These English defaults are kept whenever MainWindow.Lang has no entry for the key,
            // because each assignment below only happens on a successful lookup.
            string setStrFile = "File";
            string setStrPath = "Path";
            string l0200 = "";
            string l2504 = "";
            if (MainWindow.Lang.TryGetValue("0200", out l0200))
            {
                setStrFile = l0200;
            }
            if (MainWindow.Lang.TryGetValue("2504", out l2504))
            {
                setStrPath = l2504;
            }

            // The view and its columns are created anew each time the window loads, so a column
            // order the user dragged into place is not kept between openings.
            GridView sgGridView = new GridView();
            sgGridView.AllowsColumnReorder = true;
            // The "#" column has no DisplayMemberBinding, so its cells come only from the template
            // that LoadAttachmentstoList assigns. That method finds the column by comparing Header
            // with this same literal. A width of NaN means the column auto-sizes to its content.
            sgGridView.Columns.Add(new GridViewColumn() { Header = "#", Width = Double.NaN, HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left") });
            // The binding paths "File" and "Path" must match the property names of the anonymous
            // rows built in LoadAttachmentstoList. A mismatch leaves the cells empty without
            // raising an error.
            sgGridView.Columns.Add(new GridViewColumn() { Header = setStrFile, Width = Double.NaN, DisplayMemberBinding = new System.Windows.Data.Binding("File"), HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left") });
            sgGridView.Columns.Add(new GridViewColumn() { Header = setStrPath, Width = Double.NaN, DisplayMemberBinding = new System.Windows.Data.Binding("Path"), HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left") });
            lstbAtt.View = sgGridView;


            // A control whose key is missing keeps the title, tooltip or header text it was given
            // in XAML.
            string l2500 = "";
            if (MainWindow.Lang.TryGetValue("2500", out l2500))
            {
                WinTitle.Text = l2500;
            }
            string l2501 = "";
            if (MainWindow.Lang.TryGetValue("2501", out l2501))
            {
                btnAdd.ToolTip = l2501;
            }
            string l9912 = "";
            if (MainWindow.Lang.TryGetValue("9912", out l9912))
            {
                btnEdit.ToolTip = l9912;
            }
            string l0109 = "";
            if (MainWindow.Lang.TryGetValue("0109", out l0109))
            {
                btnDel.ToolTip = l0109;
            }
            string l0202 = "";
            if (MainWindow.Lang.TryGetValue("0202", out l0202))
            {
                btnOpen.ToolTip = l0202;
            }
            string l2505 = "";
            if (MainWindow.Lang.TryGetValue("2505", out l2505))
            {
                cmOpenFolder.Header = l2505;
            }
            string l0106 = "";
            if (MainWindow.Lang.TryGetValue("0106", out l0106))
            {
                tblockOKBtn.Text = l0106;
            }
        }

        // Load Attachments to List
        private void LoadAttachmentstoList()
        {

            // RightAlignTemplate_DelAccNo

            foreach (GridViewColumn gvc in ((GridView)lstbAtt.View).Columns)
            {
                // Header is typed object, so == compares references here. It matches only because
                // the header was set from the same "#" string literal, and C# interns literals. A
                // header built from a different string with equal text would not match.
                if (gvc.Header == "#")
                {
                    // FindResource throws if the key cannot be found in the resources, so this key
                    // must stay in step with the resource dictionary.
                    gvc.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
                }
                else
                {
                    // Setting a fixed width and then NaN again makes an auto-sized column measure
                    // itself afresh. On the next layout it then fits the rows added below instead
                    // of keeping the width of earlier content.
                    if (Double.IsNaN(gvc.Width))
                    {
                        gvc.Width = gvc.ActualWidth;
                    }
                    gvc.Width = double.NaN;
                }
            }

            // Row numbers are 1-based: element index 0 shows as 1, index 1 as 2, and so on.
            int num = 0;
            // Clearing Items also drops the selection. The rows added below are anonymous objects
            // copied from the collection, so the list box changes only when this method runs
            // again.
            lstbAtt.Items.Clear();

            // fromRec is not part of this test, so with only fromRec set the rows come from
            // Attachments_local.
            if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false)
            {
                foreach (AttachedFile attf in MainWindow.Attachments_local)
                {
                    num += 1;
                    // For example, a stored "C:\Docs\bill.pdf" gives File "bill.pdf" and Path
                    // "C:\Docs". GetDirectoryName returns null for a root path such as "C:\",
                    // which shows as an empty cell.
                    lstbAtt.Items.Add(new
                    {
                        Number = num,
                        File = System.IO.Path.GetFileName(attf.File),
                        Path = (System.IO.Path.GetDirectoryName(attf.File))
                    });
                }
            }
            else if (this.IsEvent == false && this.fromPayee == true && this.fromAccount == false)
            {
                // Rows are built in collection order, which keeps the index mapping the other
                // handlers depend on.
                foreach (AttachedFile attf in MainWindow.Attachments_localP)
                {
                    num += 1;
                    lstbAtt.Items.Add(new
                    {
                        Number = num,
                        File = System.IO.Path.GetFileName(attf.File),
                        Path = (System.IO.Path.GetDirectoryName(attf.File))
                    });
                }
            }
            else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == true)
            {
                foreach (AttachedFile attf in MainWindow.Attachments_localA)
                {
                    num += 1;
                    lstbAtt.Items.Add(new
                    {
                        Number = num,
                        File = System.IO.Path.GetFileName(attf.File),
                        Path = (System.IO.Path.GetDirectoryName(attf.File))
                    });
                }
            }
            else
            {
                // This branch is reached when IsEvent is set, or when fromPayee and fromAccount
                // are both set.
                foreach (AttachedFile attf in MainWindow.Attachments_localE)
                {
                    num += 1;
                    lstbAtt.Items.Add(new
                    {
                        Number = num,
                        File = System.IO.Path.GetFileName(attf.File),
                        Path = (System.IO.Path.GetDirectoryName(attf.File))
                    });
                }
            }
        }


        /// <summary>
        /// SystemKey carries the key only while Alt is held, so Alt+minus shrinks the window by a
        /// factor of 1.1 on each press. For example, 660 by 440 becomes 600 by 400. The event is
        /// not marked handled, so the key still reaches the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }

        /// <summary>
        /// Adds one picked file to the chosen collection after checking its cap, then re-sorts and
        /// rebuilds the rows. The key handlers also call it with a null event argument, which it
        /// never reads.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Of all the handlers, only this one tests fromRec. Every branch tests all four flags,
            // so any combination not matched exactly falls to the last branch.
            if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false && this.fromRec == false)
            {
                // The cap is checked before the dialog opens. A list with 9 entries can take one
                // more and reach 10; at 10 the warning shows and no dialog appears.
                if (MainWindow.Attachments_local.Count < 10)
                {
                    OpenFileDialog choofdlg = new Microsoft.Win32.OpenFileDialog();
                    // ShowDialog returns true only when the user picks a file and confirms.
                    // Cancelling returns false and leaves everything unchanged.
                    bool? result = choofdlg.ShowDialog();

                    if (result == true)
                    {
                        // Only the chosen path is stored; the other constructor arguments are 0
                        // and two empty strings. There is no duplicate check, so the same path can
                        // be added more than once.
                        MainWindow.Attachments_local.Add(new AttachedFile(0, choofdlg.FileName, "", ""));
                        // The sort must come before the reload so the rows are built in the new
                        // order and row i still maps to element i. The reload also clears the
                        // selection.
                        SortingAttachments();
                        LoadAttachmentstoList();
                    }
                }
                else
                {
                    // Only the title is localized, from key 9800 with "Warning" as the default.
                    // The message text itself stays in English.
                    string l9800 = "Warning";
                    string l0256 = "";
                    if (MainWindow.Lang.TryGetValue("9800", out l0256))
                    {
                        l9800 = l0256;
                    }
                    MessageBox.Show("The maximum number of the attachment files are 10.", l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
            }
            else if (this.IsEvent == false && this.fromPayee == true && this.fromAccount == false && this.fromRec == false)
            {
                // Payee and account lists allow up to 25 files; the plain, fromRec and event lists
                // allow 10.
                if (MainWindow.Attachments_localP.Count < 25)
                {
                    OpenFileDialog choofdlg = new Microsoft.Win32.OpenFileDialog();
                    bool? result = choofdlg.ShowDialog();

                    if (result == true)
                    {
                        MainWindow.Attachments_localP.Add(new AttachedFile(0, choofdlg.FileName, "", ""));
                        SortingAttachments();
                        LoadAttachmentstoList();
                    }
                }
                else
                {
                    string l9800 = "Warning";
                    string l0256 = "";
                    if (MainWindow.Lang.TryGetValue("9800", out l0256))
                    {
                        l9800 = l0256;
                    }
                    MessageBox.Show("The maximum number of the attachment files are 25.", l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
            }
            else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == true && this.fromRec == false)
            {
                if (MainWindow.Attachments_localA.Count < 25)
                {
                    OpenFileDialog choofdlg = new Microsoft.Win32.OpenFileDialog();
                    bool? result = choofdlg.ShowDialog();

                    if (result == true)
                    {
                        MainWindow.Attachments_localA.Add(new AttachedFile(0, choofdlg.FileName, "", ""));
                        SortingAttachments();
                        LoadAttachmentstoList();
                    }
                }
                else
                {
                    string l9800 = "Warning";
                    string l0256 = "";
                    if (MainWindow.Lang.TryGetValue("9800", out l0256))
                    {
                        l9800 = l0256;
                    }
                    MessageBox.Show("The maximum number of the attachment files are 25.", l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
            }
            else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false && this.fromRec == true)
            {
                // With only fromRec set, the add uses the same collection and cap as the plain
                // case above.
                if (MainWindow.Attachments_local.Count < 10)
                {
                    OpenFileDialog choofdlg = new Microsoft.Win32.OpenFileDialog();
                    bool? result = choofdlg.ShowDialog();

                    if (result == true)
                    {
                        MainWindow.Attachments_local.Add(new AttachedFile(0, choofdlg.FileName, "", ""));
                        SortingAttachments();
                        LoadAttachmentstoList();
                    }
                }
                else
                {
                    string l9800 = "Warning";
                    string l0256 = "";
                    if (MainWindow.Lang.TryGetValue("9800", out l0256))
                    {
                        l9800 = l0256;
                    }
                    MessageBox.Show("The maximum number of the attachment files are 10.", l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
            }
            else
            {
                // This branch covers IsEvent and any mix of flags not matched above. The list is
                // capped at 10.
                if (MainWindow.Attachments_localE.Count < 10)
                {
                    OpenFileDialog choofdlg = new Microsoft.Win32.OpenFileDialog();
                    bool? result = choofdlg.ShowDialog();

                    if (result == true)
                    {
                        MainWindow.Attachments_localE.Add(new AttachedFile(0, choofdlg.FileName, "", ""));
                        SortingAttachments();
                        LoadAttachmentstoList();
                    }
                }
                else
                {
                    string l9800 = "Warning";
                    string l0256 = "";
                    if (MainWindow.Lang.TryGetValue("9800", out l0256))
                    {
                        l9800 = l0256;
                    }
                    MessageBox.Show("The maximum number of the attachment files are 10.", l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Replaces the selected entry with a newly picked file. The dialog opens before the
        /// collection is touched, so cancelling leaves the entry as it was.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (lstbAtt.SelectedIndex != -1)
            {
                OpenFileDialog choofdlg = new Microsoft.Win32.OpenFileDialog();
                bool? result = choofdlg.ShowDialog();

                if (result == true)
                {
                    if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false)
                    {
                        // The Count check keeps RemoveAt and Insert from being given a row index
                        // past the end of the collection.
                        if (MainWindow.Attachments_local.Count > lstbAtt.SelectedIndex)
                        {
                            // SelectedIndex is read again after RemoveAt and has not moved,
                            // because the rows are not bound to the collection. The new file
                            // therefore goes into the same slot. For example, replacing row 2 of 3
                            // removes element 1 and inserts the new file at index 1; the sort may
                            // then move it.
                            MainWindow.Attachments_local.RemoveAt(lstbAtt.SelectedIndex);
                            MainWindow.Attachments_local.Insert(lstbAtt.SelectedIndex, new AttachedFile(0, choofdlg.FileName, "", ""));
                            // After the sort the replacement can end up at another index. The
                            // reload then clears the selection, so no row is selected after an
                            // edit.
                            SortingAttachments();
                            LoadAttachmentstoList();
                        }
                    }
                    else if (this.IsEvent == false && this.fromPayee == true && this.fromAccount == false)
                    {
                        if (MainWindow.Attachments_localP.Count > lstbAtt.SelectedIndex)
                        {
                            MainWindow.Attachments_localP.RemoveAt(lstbAtt.SelectedIndex);
                            MainWindow.Attachments_localP.Insert(lstbAtt.SelectedIndex, new AttachedFile(0, choofdlg.FileName, "", ""));
                            SortingAttachments();
                            LoadAttachmentstoList();
                        }
                    }
                    else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == true)
                    {
                        if (MainWindow.Attachments_localA.Count > lstbAtt.SelectedIndex)
                        {
                            MainWindow.Attachments_localA.RemoveAt(lstbAtt.SelectedIndex);
                            MainWindow.Attachments_localA.Insert(lstbAtt.SelectedIndex, new AttachedFile(0, choofdlg.FileName, "", ""));
                            SortingAttachments();
                            LoadAttachmentstoList();
                        }
                    }
                    else
                    {
                        // This branch covers the event list and any mix of flags not matched
                        // above.
                        if (MainWindow.Attachments_localE.Count > lstbAtt.SelectedIndex)
                        {
                            MainWindow.Attachments_localE.RemoveAt(lstbAtt.SelectedIndex);
                            MainWindow.Attachments_localE.Insert(lstbAtt.SelectedIndex, new AttachedFile(0, choofdlg.FileName, "", ""));
                            SortingAttachments();
                            LoadAttachmentstoList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected entry and then selects the last row. No re-sort is needed because
        /// removing an element keeps the order of the rest.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (lstbAtt.SelectedIndex != -1)
            {
                if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false)
                {
                    if (MainWindow.Attachments_local.Count > lstbAtt.SelectedIndex)
                    {
                        // The order matters: the reload must follow RemoveAt so rows and elements
                        // line up again, and the selection is set after the reload because
                        // clearing the rows drops it.
                        MainWindow.Attachments_local.RemoveAt(lstbAtt.SelectedIndex);
                        LoadAttachmentstoList();
                        // The selection goes to the last row, not to a neighbour of the removed
                        // row. When the list becomes empty, Count - 1 is -1, which means no
                        // selection.
                        lstbAtt.SelectedIndex = (MainWindow.Attachments_local.Count - 1);
                    }
                }
                else if (this.IsEvent == false && this.fromPayee == true && this.fromAccount == false)
                {
                    if (MainWindow.Attachments_localP.Count > lstbAtt.SelectedIndex)
                    {
                        MainWindow.Attachments_localP.RemoveAt(lstbAtt.SelectedIndex);
                        LoadAttachmentstoList();
                        lstbAtt.SelectedIndex = (MainWindow.Attachments_localP.Count - 1);
                    }
                }
                else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == true)
                {
                    if (MainWindow.Attachments_localA.Count > lstbAtt.SelectedIndex)
                    {
                        MainWindow.Attachments_localA.RemoveAt(lstbAtt.SelectedIndex);
                        LoadAttachmentstoList();
                        lstbAtt.SelectedIndex = (MainWindow.Attachments_localA.Count - 1);
                    }
                }
                else
                {
                    if (MainWindow.Attachments_localE.Count > lstbAtt.SelectedIndex)
                    {
                        MainWindow.Attachments_localE.RemoveAt(lstbAtt.SelectedIndex);
                        LoadAttachmentstoList();
                        lstbAtt.SelectedIndex = (MainWindow.Attachments_localE.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the selected file with the program the shell associates with it. Double-click and
        /// the context menu also call it with null arguments, which it never reads.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (lstbAtt.SelectedIndex != -1)
            {
                if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false)
                {
                    if (MainWindow.Attachments_local.Count > lstbAtt.SelectedIndex)
                    {
                        // When the stored path exists, it is opened directly and the portable
                        // fallback is not tried.
                        if (File.Exists(MainWindow.Attachments_local[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                // If starting the process throws, the exception is caught here and
                                // no message is shown.
                                System.Diagnostics.Process.Start(MainWindow.Attachments_local[lstbAtt.SelectedIndex].File);
                            }
                            catch { }
                        }
                        else
                        {
                            // These texts are looked up only when the file is missing. With the
                            // defaults, the warning reads "Unable to access to the
                            // D:\Docs\bill.pdf file." under the title "Warning".
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "file.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1737 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1737", out l1737))
                            {
                                msg1737 = l1737;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            // isPortableMode decides whether a second attempt with a rewritten
                            // path is made before the warning.
                            if (MainWindow.isPortableMode)
                            {
                                // In portable mode the stored path may point at a drive letter
                                // that has changed since the file was attached. The first
                                // character of the stored path is swapped for the drive letter of
                                // the running executable, and the rest of the path is kept. For
                                // example, a stored "D:\Docs\bill.pdf" with the program at
                                // "E:\pf\obbevan.exe" becomes "E:\Docs\bill.pdf". This only works for
                                // paths that start with a drive letter.
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_local[lstbAtt.SelectedIndex].File.Substring(1);
                                // The rewritten path is checked again. If it also fails, the
                                // warning shows the stored path, not the rewritten one.
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(NewPath);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    MessageBox.Show(msg1735 + " " + MainWindow.Attachments_local[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + MainWindow.Attachments_local[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                }
                else if (this.IsEvent == false && this.fromPayee == true && this.fromAccount == false)
                {
                    if (MainWindow.Attachments_localP.Count > lstbAtt.SelectedIndex)
                    {
                        if (File.Exists(MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File);
                            }
                            catch { }
                        }
                        else
                        {
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "file.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1737 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1737", out l1737))
                            {
                                msg1737 = l1737;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            if (MainWindow.isPortableMode)
                            {
                                // Same drive-letter rewrite as in the first branch, applied to the
                                // path stored in the payee list.
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File.Substring(1);
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(NewPath);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    MessageBox.Show(msg1735 + " " + MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                }
                else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == true)
                {
                    if (MainWindow.Attachments_localA.Count > lstbAtt.SelectedIndex)
                    {
                        if (File.Exists(MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File);
                            }
                            catch { }
                        }
                        else
                        {
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "file.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1737 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1737", out l1737))
                            {
                                msg1737 = l1737;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            if (MainWindow.isPortableMode)
                            {
                                // Same drive-letter rewrite, applied to the path stored in the
                                // account list.
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File.Substring(1);
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(NewPath);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    MessageBox.Show(msg1735 + " " + MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // This branch covers the event list and any mix of flags not matched above.
                    if (MainWindow.Attachments_localE.Count > lstbAtt.SelectedIndex)
                    {
                        if (File.Exists(MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File);
                            }
                            catch { }
                        }
                        else
                        {
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "file.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1737 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1737", out l1737))
                            {
                                msg1737 = l1737;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            if (MainWindow.isPortableMode)
                            {
                                // Same drive-letter rewrite, applied to the path stored in the
                                // event list.
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File.Substring(1);
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(NewPath);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    MessageBox.Show(msg1735 + " " + MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Double-click reuses the Open handler, so it acts on whichever row is selected. A
        /// double-click on empty space while a row is still selected opens that row.
        /// </summary>
        private void lstbAtt_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnOpen_Click(this, null);
        }

        /// <summary>
        /// The context-menu Open follows the same path as the Open button.
        /// </summary>
        private void cmOpenFile_Click(object sender, RoutedEventArgs e)
        {
            btnOpen_Click(this, null);
        }

        /// <summary>
        /// Opens the folder that holds the selected file by passing its directory to Process.Start,
        /// which the shell shows in a file browser window. The existence test is on the file
        /// itself, so a folder whose file was removed is treated as missing.
        /// </summary>
        private void cmOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            if (lstbAtt.SelectedIndex != -1)
            {
                if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false)
                {
                    if (MainWindow.Attachments_local.Count > lstbAtt.SelectedIndex)
                    {
                        if (File.Exists(MainWindow.Attachments_local[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(MainWindow.Attachments_local[lstbAtt.SelectedIndex].File));
                            }
                            catch { }
                        }
                        else
                        {
                            // The trailing word is read from key 1742 into msg1737, with "folder."
                            // as the default. The warning names the directory, for example "Unable
                            // to access to the D:\Docs folder.".
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "folder.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1742 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1742", out l1742))
                            {
                                msg1737 = l1742;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            if (MainWindow.isPortableMode)
                            {
                                // The drive-letter rewrite works as in btnOpen_Click. The
                                // rewritten file must exist before its folder is opened.
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_local[lstbAtt.SelectedIndex].File.Substring(1);
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(NewPath));
                                    }
                                    catch { }
                                }
                                else
                                {
                                    // The warning shows the stored directory, not the rewritten
                                    // one.
                                    MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_local[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_local[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                }
                else if (this.IsEvent == false && this.fromPayee == true && this.fromAccount == false)
                {
                    if (MainWindow.Attachments_localP.Count > lstbAtt.SelectedIndex)
                    {
                        if (File.Exists(MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File));
                            }
                            catch { }
                        }
                        else
                        {
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "folder.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1742 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1742", out l1742))
                            {
                                msg1737 = l1742;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            if (MainWindow.isPortableMode)
                            {
                                // Same rewrite for the payee list; only the folder part of the
                                // rewritten path is opened.
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File.Substring(1);
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(NewPath));
                                    }
                                    catch { }
                                }
                                else
                                {
                                    MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_localP[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                }
                else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == true)
                {
                    if (MainWindow.Attachments_localA.Count > lstbAtt.SelectedIndex)
                    {
                        if (File.Exists(MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File));
                            }
                            catch { }
                        }
                        else
                        {
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "folder.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1742 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1742", out l1742))
                            {
                                msg1737 = l1742;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            if (MainWindow.isPortableMode)
                            {
                                // Same rewrite for the account list; only the folder part of the
                                // rewritten path is opened.
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File.Substring(1);
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(NewPath));
                                    }
                                    catch { }
                                }
                                else
                                {
                                    MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_localA[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // This branch covers the event list and any mix of flags not matched above.
                    if (MainWindow.Attachments_localE.Count > lstbAtt.SelectedIndex)
                    {
                        if (File.Exists(MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File));
                            }
                            catch { }
                        }
                        else
                        {
                            string msg1735 = "Unable to access to the";
                            string msg1737 = "folder.";
                            string l9800 = "Warning";
                            string l1735 = "";
                            string l1742 = "";
                            string l0256 = "";
                            if (MainWindow.Lang.TryGetValue("1735", out l1735))
                            {
                                msg1735 = l1735;
                            }
                            if (MainWindow.Lang.TryGetValue("1742", out l1742))
                            {
                                msg1737 = l1742;
                            }
                            if (MainWindow.Lang.TryGetValue("9800", out l0256))
                            {
                                l9800 = l0256;
                            }

                            if (MainWindow.isPortableMode)
                            {
                                string NewPath = System.Reflection.Assembly.GetExecutingAssembly().Location[0].ToString() + MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File.Substring(1);
                                if (File.Exists(NewPath))
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(NewPath));
                                    }
                                    catch { }
                                }
                                else
                                {
                                    MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(msg1735 + " " + System.IO.Path.GetDirectoryName(MainWindow.Attachments_localE[lstbAtt.SelectedIndex].File) + " " + msg1737, l9800, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works the same as the title-bar close button; Window_Closing still runs and stores the
        /// size.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// KeyUp is a bubbling routed event, so it reaches this list box handler first and
        /// Window_KeyUp afterwards.
        /// </summary>
        private void lstbAtt_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete acts only when there are rows, and btnDel_Click still does nothing unless a
            // row is selected.
            if (e.Key == Key.Delete && lstbAtt.Items.Count > 0)
            {
                btnDel_Click(this, null);
            }
            if (e.Key == Key.Insert)
            {
                btnAdd_Click(this, null);
                // Marking the event handled stops it from bubbling to Window_KeyUp. Without this,
                // one Insert press would open a second file dialog.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Catches Insert pressed while focus is outside the list box, so Insert adds a file from
        /// anywhere in the window.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Insert)
            {
                btnAdd_Click(this, null);
            }
        }

        /// <summary>
        /// Reorders the chosen collection in place by full path. It uses the same three-flag test
        /// as LoadAttachmentstoList, so it also ignores fromRec.
        /// </summary>
        private void SortingAttachments()
        {
            // The elements are first copied into a separate collection because the orderby query
            // is lazy. It only runs in the loop below, after the shared collection has been
            // cleared; querying the shared collection directly would then yield nothing.
            ObservableCollection<AttachedFile> SortCollection = new ObservableCollection<AttachedFile>();
            SortCollection.Clear();
            if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == false)
            {
                foreach (AttachedFile attf in MainWindow.Attachments_local)
                {
                    SortCollection.Add(attf);
                }
                // The order uses the whole path string with the default, culture-aware string
                // comparer, so the directory counts before the file name. For example,
                // "C:\b\z.pdf" comes before "C:\c\a.pdf", and both come before "D:\a\a.pdf".
                // OrderBy is stable, so equal paths keep their relative order.
                var sortattf = from x in SortCollection orderby x.File select x;
                // Clearing and re-adding keeps the same collection object on MainWindow rather
                // than assigning a new one.
                MainWindow.Attachments_local.Clear();
                foreach (AttachedFile attf in sortattf)
                {
                    MainWindow.Attachments_local.Add(attf);
                }
            }
            else if (this.IsEvent == false && this.fromPayee == true && this.fromAccount == false)
            {
                foreach (AttachedFile attf in MainWindow.Attachments_localP)
                {
                    SortCollection.Add(attf);
                }
                var sortattf = from x in SortCollection orderby x.File select x;
                MainWindow.Attachments_localP.Clear();
                foreach (AttachedFile attf in sortattf)
                {
                    MainWindow.Attachments_localP.Add(attf);
                }
            }
            else if (this.IsEvent == false && this.fromPayee == false && this.fromAccount == true)
            {
                foreach (AttachedFile attf in MainWindow.Attachments_localA)
                {
                    SortCollection.Add(attf);
                }
                var sortattf = from x in SortCollection orderby x.File select x;
                MainWindow.Attachments_localA.Clear();
                foreach (AttachedFile attf in sortattf)
                {
                    MainWindow.Attachments_localA.Add(attf);
                }
            }
            else
            {
                // This branch covers the event list and any mix of flags not matched above.
                foreach (AttachedFile attf in MainWindow.Attachments_localE)
                {
                    SortCollection.Add(attf);
                }
                var sortattf = from x in SortCollection orderby x.File select x;
                MainWindow.Attachments_localE.Clear();
                foreach (AttachedFile attf in sortattf)
                {
                    MainWindow.Attachments_localE.Add(attf);
                }
            }
        }
    }
}
