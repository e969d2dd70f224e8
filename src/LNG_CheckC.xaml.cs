/*
 * Checks a language file for format errors and lists them in a list box. On load it fills the
 * combo box with the names of the .txt files in a Languages folder, taken from the per-user
 * application data folder or, in portable mode, from the executable's folder. It disables Check
 * when no files are found. Check reads the selected file, drops blank and comment lines,
 * normalises whitespace and tests each line against the id "text" form. Valid pairs are collected
 * in LangTemp and errors are counted for a closing summary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for LNG_CheckC.xaml
    /// </summary>
    public partial class LNG_CheckC : Window
    {
        public string WinName = "LNG_CheckC";
        /// <summary>
        /// Holds id and text for every line that passed all tests. It is static, so every instance
        /// shares it and it keeps its contents after the window closes. Each check clears it first.
        /// </summary>
        public static Dictionary<string, string> LangTemp = new Dictionary<string, string>();
        /// <summary>
        /// Full path of the file last checked, rebuilt at the start of each check.
        /// </summary>
        public string LanguageFile;

        public LNG_CheckC()
        {
            InitializeComponent();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadLanguageList();
            // With no language files the Check button stays disabled, which keeps
            // LoadLanguageElements from reading SelectedValue when nothing is selected.
            if (cboxLanguages.Items.Count == 0)
            {
                btnCheck.IsEnabled = false;
            }
            else
            {
                btnCheck.IsEnabled = true;
                // Selecting the first file gives Check a value to read.
                cboxLanguages.SelectedIndex = 0;
            }
        }

        private void LoadLanguageList()
        {
            cboxLanguages.Items.Clear();
            // Any failure here, such as a missing Languages folder, is swallowed and leaves the
            // combo box empty, which Window_Loaded turns into a disabled Check button.
            try
            {
                string langFolder = "";
                if (!MainWindow.isPortableMode)
                {
                    langFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + MainWindow.programFolderName + "\\Languages\\";
                }
                else
                {
                    // RemoveFileName strips the executable's name and leaves its folder without a
                    // trailing backslash, hence the leading backslash here.
                    langFolder = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Languages\\";
                }
                string[] langFiles = Directory.GetFiles(langFolder, "*.txt");
                cboxLanguages.Items.Clear();
                foreach (string lang in langFiles)
                {
                    // Only the bare name is listed, so "...\Languages\English.txt" shows as
                    // "English". LoadLanguageElements rebuilds the full path from this name.
                    cboxLanguages.Items.Add(RemoveExtension(RemovePath(lang)));
                }
            }
            catch
            { }
        }
        
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The size is stored only in the normal state, under WinName plus W or H. The old keys
            // are removed first so that Add can store the new value.
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }
        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            LoadLanguageElements();
        }

        /// <summary>
        /// Validates the file named by the selected entry in two passes. The first reads and
        /// normalises lines into myLangList, and the second tests each line, filling LangTemp and
        /// lboxList.
        /// </summary>
        private void LoadLanguageElements()
        {
            lboxList.Items.Clear();
            LangTemp.Clear();
            int errCount = 0;
            if (!MainWindow.isPortableMode)
            {
                LanguageFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + MainWindow.programFolderName + "\\Languages\\" + cboxLanguages.SelectedValue.ToString() + ".txt";
            }
            else
            {
                LanguageFile = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Languages\\" + cboxLanguages.SelectedValue.ToString() + ".txt";
            }

            // Load the selected language elements into a list for checking
            var myLangList = new List<string>();
            myLangList.Clear();
            string temp = "";
            char[] whitespace = new char[] { ' ', '\t' };
            
            // If the file is missing, the warning is shown but the checks below still run over an
            // empty list. The summary then reports no errors and 0 correct lines.
            if (!System.IO.File.Exists(LanguageFile))
            {
                System.Windows.MessageBox.Show("Unable to access the language file.", "Warning", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
            else
            {
                try
                {
                    // The file is opened read-only with FileShare.ReadWrite so it can be read
                    // while another program has it open for writing.
                    using (StreamReader sr = new StreamReader(System.IO.File.Open(LanguageFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite), Encoding.UTF8))
                    {
                        while (true)
                        {
                            temp = sr.ReadLine();
                            if (temp == null)                   // end of stream
                            {
                                break;
                            }
                            if (temp != "")                     // line is not empty
                            {
                                if (temp.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "") != "")     // if it's not empty line
                                {
                                    if (temp.Length > 0)
                                    {
                                        // The comment test looks at the raw first character before
                                        // any trimming, so only a ';' in the very first column
                                        // marks a comment.
                                        if (temp[0] == ';')     // line is comment
                                        {
                                            continue;
                                        }
                                    }
                                    // Every run of whitespace, tabs included, becomes one space,
                                    // and outer spaces and tabs are trimmed. For example, 9916, a
                                    // tab, then "Subject" becomes 9916 "Subject". Runs inside the
                                    // quoted text are collapsed too.
                                    myLangList.Add(Regex.Replace(temp, @"\s+", " ").Trim(whitespace));      // normalise the string
                                }
                            }
                        }
                    }
                }
                catch (System.IO.EndOfStreamException)
                { }
                catch
                {
                    // Lines read before a failure stay in myLangList and are still checked below.
                    System.Windows.MessageBox.Show("Unable to access the language file.", "Warning", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
            }

            // check the list for necessary elements
            int separatorLoc = -1;
            int firstQuote = -1;
            int lastQuote = -1;
            int lineCounter = 0;
            string tempString;
            foreach (string line in myLangList)
            {
                lineCounter++;
                separatorLoc = line.IndexOf(' ');
                firstQuote = line.IndexOf('"');
                lastQuote = line.LastIndexOf('"');

                // The tests run in this order and a line reports only the first one it fails, so
                // errCount counts faulty lines, not faults. The space must sit at index 4 or 5,
                // which means a 4- or 5-character id.
                if (separatorLoc == -1)                     // missing space after id number
                {
                    lboxList.Items.Add("Missing space after id number. Line: " + line);
                    errCount++;
                }
                else if (separatorLoc != 4 && separatorLoc != 5)    // corrupted id number
                {
                    lboxList.Items.Add("Wrong id number format. Line: " + line);
                    errCount++;
                }
                else if (firstQuote == -1)                          // missing double quote
                {
                    lboxList.Items.Add("Missing quote. Line: " + line);
                    errCount++;
                }
                else if (firstQuote != 5 && firstQuote != 6)        // first quote not in the right place
                {
                    lboxList.Items.Add("The first quote is not the right place. Line: " + line);
                    errCount++;
                }
                else if (firstQuote == lastQuote)                   // missing last double quote
                {
                    lboxList.Items.Add("Missing quote. Line: " + line);
                    errCount++;
                }
                else if (line.Split('"').Length - 1 > 2)    // more than 2 double quote
                {
                    lboxList.Items.Add("There are more than two quote. Line: " + line);
                    errCount++;
                }
                else if (lastQuote != (line.Length - 1))            // second quote is not at the end of line 
                {
                    lboxList.Items.Add("Second quote is not at the end of line. Line: " + line);
                    errCount++;
                }
                else
                {
                    // For 9916 "Subject", separatorLoc is 4, firstQuote 5 and lastQuote 13.
                    // Removing the first 6 characters leaves Subject followed by the quote, the
                    // quote now sits at 7, and cutting there gives the text Subject. The id is the
                    // part before separatorLoc, 9916.
                    tempString = line.Remove(0, firstQuote + 1);    // remove the id and the first double quote
                    lastQuote = tempString.LastIndexOf('"');

                    if (tempString.Remove(lastQuote, tempString.Length - lastQuote) == "")  // empty text [""]
                    {
                        lboxList.Items.Add("Empty translation text. Line: " + line);
                        errCount++;
                    }
                    else
                    {
                        try
                        {
                            // Adding an id that is already present throws ArgumentException, which
                            // is how duplicates are caught. The first occurrence keeps its text.
                            LangTemp.Add(line.Remove(separatorLoc, line.Length - separatorLoc), tempString.Remove(lastQuote, tempString.Length - lastQuote)); //tempId // tempWord
                        }
                        catch (ArgumentException)
                        {
                            lboxList.Items.Add("Duplicated id: " + line.Remove(separatorLoc, line.Length - separatorLoc) + " Line: " + line);
                            errCount++;
                        }
                    }
                }
            }
            // A blank entry separates the per-line messages from the summary.
            lboxList.Items.Add("");
            if (errCount == 0)
            {
                lboxList.Items.Add("No errors in language file.");
            }
            else if (errCount == 1)
            {
                lboxList.Items.Add("There is 1 error in language file.");
            }
            else if (errCount > 1)
            {
                lboxList.Items.Add("There are " + errCount.ToString() + " errors in language file.");
            }
            // Duplicates were rejected, so this counts distinct ids that passed.
            lboxList.Items.Add("Number of correct lines with id number: " + (LangTemp.Count).ToString());
        }

        /// <summary>
        /// Returns the part after the last backslash, or the whole string when there is none.
        /// </summary>
        private string RemovePath(string FileName)
        {
            string tempFile = "";

            int n = FileName.LastIndexOf("\\");
            if (n != -1)
            {
                tempFile = FileName.Remove(n, FileName.Length - n);
                tempFile = FileName.Remove(0, n + 1);
            }
            else
            {
                tempFile = FileName;
            }

            return tempFile;
        }

        /// <summary>
        /// Returns the part before the last backslash and is used to get the executable's folder. A
        /// string with no backslash yields an empty string.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string tempFile = "";

            int n = FileName.LastIndexOf("\\");
            if (n != -1)
            {
                tempFile = FileName.Remove(n, FileName.Length - n);
            }

            return tempFile;
        }

        /// <summary>
        /// Cuts at the last dot, so "my.lang.txt" gives "my.lang". A name without a dot is returned
        /// unchanged.
        /// </summary>
        private string RemoveExtension(string FileName)
        {
            string tempFile = "";

            int n = FileName.LastIndexOf(".");
            if (n != -1)
            {
                tempFile = FileName.Remove(n, FileName.Length - n);
            }
            else
            {
                tempFile = FileName;
            }

            return tempFile;
        }
        
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey is set while Alt is held, so Alt+minus shrinks the window by a factor of
            // 1.1, for example 660 wide becomes 600.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
