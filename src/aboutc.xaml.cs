/*
 * Shows an About dialog that fills its text blocks from the shared MainWindow.Lang translation
 * table and adds the version and program link. On load, VersionSetup trims the layout for the
 * non-pro build. If MainWindow.activatedOK is set and the file named by MainWindow.actFileName
 * exists, the registered-to line is decoded from that file. The link handlers open web addresses
 * and ignore any launch failure.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Documents.Serialization;
using System.IO;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Threading;
using System.Printing;
using System.Windows.Controls.Primitives;
using System.Media;

namespace obbevan
{
    public partial class AboutC : Window
    {
        public AboutC()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DragMove works only while the primary mouse button is down, so this handler must stay on
        /// a button-down event.
        /// </summary>
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// For the non-pro build, this renames the program, collapses both registration rows and
        /// sets a fixed height of 375 device-independent units.
        /// </summary>
        private void VersionSetup()
        {
            if (!MainWindow.isProVersion)
            {
                tblockProgramName.Text = "FreeMoneyGuard";
                tblockRegFor.Visibility = Visibility.Collapsed;
                tblockRegistered.Visibility = Visibility.Collapsed;
                this.Height = 375;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            YMG_Logo.Visibility = Visibility.Visible;
            VersionSetup();
            // The default is replaced by translation key 2255 if present, and later by the decoded
            // name when the file is read.
            string regTxt = "Unregistered";
            string temp = "";
            // Each TryGetValue assigns only when the key exists, so a missing translation keeps
            // the text set in XAML.
            if (MainWindow.Lang.TryGetValue("0102", out temp)) tblockOKBtn.Text = temp;
            if (MainWindow.Lang.TryGetValue("0001", out temp)) tblockTranslation.Text = temp;
            if (MainWindow.Lang.TryGetValue("2250", out temp)) WinTitle.Text = temp;
            if (MainWindow.Lang.TryGetValue("2251", out temp)) tblockVersionText.Text = temp;
            if (MainWindow.Lang.TryGetValue("2252", out temp)) tblockAllRights.Text = temp;
            if (MainWindow.Lang.TryGetValue("2253", out temp)) tblockIconSets.Text = temp;
            if (MainWindow.Lang.TryGetValue("2254", out temp)) tblockRegFor.Text = temp;
            if (MainWindow.Lang.TryGetValue("2255", out temp)) regTxt = temp;
            // This must run after key 2251 is applied, because it appends the version code to
            // whatever text is there.
            tblockVersionText.Text = tblockVersionText.Text + " " + MainWindow.ProgramVersionCode;
            tblockSWLink.Text = MainWindow.programLink;
            tblockLinkIconSet1.Text = "VisualPharm";
            tblockLinkIconSet2.Text = "Dezinerfolio";
            tblockLinkIconSet3.Text = "Famfamfam";

            if (MainWindow.activatedOK)
            {
                List<int> FileToRead1 = new List<int>();
                List<int> FileToRead2 = new List<int>();
                int FirstLength;
                int SecondLength;
                FileToRead1.Clear();
                FileToRead2.Clear();
                if (File.Exists(MainWindow.actFileName))
                {
                    using (BinaryReader reader = new BinaryReader(File.Open(MainWindow.actFileName, FileMode.Open)))
                    {
                        // The file holds two Int32 arrays, each preceded by its Int32 count. A
                        // truncated file stops reading here, and the lists keep what was read so
                        // far.
                        try
                        {
                            FirstLength = reader.ReadInt32();
                            for (int i = 0; i < FirstLength; i++)
                                FileToRead1.Add(reader.ReadInt32());
                            SecondLength = reader.ReadInt32();
                            for (int i = 0; i < SecondLength; i++)
                                FileToRead2.Add(reader.ReadInt32());
                        }
                        catch (EndOfStreamException)
                        {
                        }
                    }
                    // decode registered name
                    regTxt = "";
                    // Only the second array forms the name, one UTF-16 char per Int32. For
                    // example, 72, 105, 33 gives "Hi!". Values outside 0–65535 make Convert.ToChar
                    // throw, and that exception is not caught here.
                    foreach (var item in FileToRead2)
                    {
                        regTxt += Convert.ToChar(item);
                    }
                }
            }
            tblockRegistered.Text = regTxt;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void HandleLinkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from Process.Start is swallowed, so a failed launch leaves the
                // dialog open with no message.
                System.Diagnostics.Process.Start(MainWindow.programLink);
            }
            catch
            {

            }
        }

        private void HandleLinkClickIconSet1(object sender, RoutedEventArgs e)
        {
            try
            {
                // This uses the same swallow-on-failure pattern with a fixed address.
                System.Diagnostics.Process.Start("http://www.visualpharm.com/");
            }
            catch
            {

            }
        }

        private void HandleLinkClickIconSet2(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.dezinerfolio.com/");
            }
            catch
            {

            }
        }

        private void HandleLinkClickIconSet3(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.famfamfam.com/");
            }
            catch
            {

            }
        }
    }
}
