/*
 * A dialog that collects a date and three on/off options and hands them to one of two callers
 * through those callers' static fields. The caller sets the public fields before showing it, and
 * duplicateSpecWinType picks the target: 0 and 2 write to TransactionsEditWindow2C, 1 and 3 to
 * Search. Types 2 and 3 hide the Flags element and return only the date. Loading resets the
 * caller's duplicateSpecOK to false, so only the OK path leaves it true. Each option is a pair of
 * images, C and G, and a visible C image means on.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace obbevan
{
    public partial class DuplicateSpecC : Window
    {
        /// <summary>
        /// Initial option states, read only in docWin_Loaded; true shows the C image.
        /// </summary>
        public bool duplicateRemindSelect = false;
        public bool duplicateVoidSelect = false;
        public bool duplicateShowSelect = false;

        /// <summary>
        /// 0 and 1 give the full dialog for TransactionsEditWindow2C and Search; 2 and 3 give the
        /// date-only dialog for the same two. Any other value writes nothing back.
        /// </summary>
        public byte duplicateSpecWinType = 0;
        
        public DuplicateSpecC()
        {
            InitializeComponent();
        }
   
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DragMove works only while the left mouse button is held down, so this handler belongs on
        /// a button-press event.
        /// </summary>
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// A failed lookup leaves the text from the markup in place. Key 2333 feeds both the title,
        /// with an ellipsis appended, and the OK button.
        /// </summary>
        private void SetLanguageText()
        {
            string strTemp = "";

            if (MainWindow.Lang.TryGetValue("2333", out strTemp))
                tblockWinTitle.Text = strTemp + "...";

            if (MainWindow.Lang.TryGetValue("2333", out strTemp))
                tblockOKBtn.Text = strTemp;

            if (MainWindow.Lang.TryGetValue("0104", out strTemp))
                tblockCancelBtn.Text = strTemp;
            
            if (MainWindow.Lang.TryGetValue("2337", out strTemp))
                imgReminderC.ToolTip = strTemp;

            if (MainWindow.Lang.TryGetValue("2338", out strTemp))
                imgReminderG.ToolTip = strTemp;

            if (MainWindow.Lang.TryGetValue("2340", out strTemp))
                imgVoidC.ToolTip = strTemp;

            if (MainWindow.Lang.TryGetValue("2341", out strTemp))
                imgVoidG.ToolTip = strTemp;

            if (MainWindow.Lang.TryGetValue("2342", out strTemp))
                imgShowC.ToolTip = strTemp;

            if (MainWindow.Lang.TryGetValue("2343", out strTemp))
                imgShowG.ToolTip = strTemp;
        }

        /// <summary>
        /// Only a true flag changes the images; a false flag keeps whatever visibility the markup
        /// gives.
        /// </summary>
        private void docWin_Loaded(object sender, RoutedEventArgs e)
        {
            Date.DisplayDate = System.DateTime.Today;
            Date.SelectedDate = System.DateTime.Today;

            if (duplicateRemindSelect == true)
            {
                imgReminderC.Visibility = System.Windows.Visibility.Visible;
                imgReminderG.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (duplicateVoidSelect == true)
            {
                imgVoidC.Visibility = System.Windows.Visibility.Visible;
                imgVoidG.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (duplicateShowSelect == true)
            {
                imgShowC.Visibility = System.Windows.Visibility.Visible;
                imgShowG.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Resetting the caller's duplicateSpecOK here means closing by Cancel, the close
            // button or any other way reports no confirmation. Types 0 and 1 use a height of 325
            // units; types 2 and 3 use 305 with Flags collapsed.
            if (duplicateSpecWinType == 0)
            {
                this.Height = 369 - 44;
                TransactionsEditWindow2C.duplicateSpecOK = false;
            }

            if (duplicateSpecWinType == 1)
            {
                this.Height = 369 - 44;
                Search.duplicateSpecOK = false;
            }

            if (duplicateSpecWinType == 2)
            {
                this.Height = 349 - 44;
                Flags.Visibility = System.Windows.Visibility.Collapsed;
                TransactionsEditWindow2C.duplicateSpecOK = false;
            }

            if (duplicateSpecWinType == 3)
            {
                this.Height = 349 - 44;
                Flags.Visibility = System.Windows.Visibility.Collapsed;
                Search.duplicateSpecOK = false;
            }

            SetLanguageText();
        }

        /// <summary>
        /// Both images of a pair run the same code, so clicking whichever one is visible flips the
        /// pair. For types 0 and 1 the caller's change flag is set on any click, even one a second
        /// click undoes.
        /// </summary>
        private void imgReminderC_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (duplicateSpecWinType == 0)
                TransactionsEditWindow2C.duplicateRemindChange = true;

            if (duplicateSpecWinType == 1)
                Search.duplicateRemindChange = true;
            
            if (imgReminderC.Visibility == System.Windows.Visibility.Visible)
            {
                imgReminderC.Visibility = System.Windows.Visibility.Collapsed;
                imgReminderG.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgReminderC.Visibility = System.Windows.Visibility.Visible;
                imgReminderG.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Must stay identical to imgReminderC_MouseLeftButtonUp for the pair to toggle
        /// consistently.
        /// </summary>
        private void imgReminderG_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (duplicateSpecWinType == 0)
                TransactionsEditWindow2C.duplicateRemindChange = true;

            if (duplicateSpecWinType == 1)
                Search.duplicateRemindChange = true;
            
            if (imgReminderC.Visibility == System.Windows.Visibility.Visible)
            {
                imgReminderC.Visibility = System.Windows.Visibility.Collapsed;
                imgReminderG.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgReminderC.Visibility = System.Windows.Visibility.Visible;
                imgReminderG.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The void pair follows the same toggle scheme and sets duplicateVoidChange on the caller.
        /// </summary>
        private void imgVoidC_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (duplicateSpecWinType == 0)
                TransactionsEditWindow2C.duplicateVoidChange = true;

            if (duplicateSpecWinType == 1)
                Search.duplicateVoidChange = true;
            
            if (imgVoidC.Visibility == System.Windows.Visibility.Visible)
            {
                imgVoidC.Visibility = System.Windows.Visibility.Collapsed;
                imgVoidG.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgVoidC.Visibility = System.Windows.Visibility.Visible;
                imgVoidG.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void imgVoidG_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (duplicateSpecWinType == 0)
                TransactionsEditWindow2C.duplicateVoidChange = true;

            if (duplicateSpecWinType == 1)
                Search.duplicateVoidChange = true;
            
            if (imgVoidC.Visibility == System.Windows.Visibility.Visible)
            {
                imgVoidC.Visibility = System.Windows.Visibility.Collapsed;
                imgVoidG.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgVoidC.Visibility = System.Windows.Visibility.Visible;
                imgVoidG.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The show pair follows the same toggle scheme and sets duplicateShowChange on the caller.
        /// </summary>
        private void imgShowC_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (duplicateSpecWinType == 0)
                TransactionsEditWindow2C.duplicateShowChange = true;

            if (duplicateSpecWinType == 1)
                Search.duplicateShowChange = true;
            
            if (imgShowC.Visibility == System.Windows.Visibility.Visible)
            {
                imgShowC.Visibility = System.Windows.Visibility.Collapsed;
                imgShowG.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgShowC.Visibility = System.Windows.Visibility.Visible;
                imgShowG.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void imgShowG_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(duplicateSpecWinType == 0)
                TransactionsEditWindow2C.duplicateShowChange = true;

            if (duplicateSpecWinType == 1)
                Search.duplicateShowChange = true;

            if (imgShowC.Visibility == System.Windows.Visibility.Visible)
            {
                imgShowC.Visibility = System.Windows.Visibility.Collapsed;
                imgShowG.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgShowC.Visibility = System.Windows.Visibility.Visible;
                imgShowG.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Writes results only for the caller picked by duplicateSpecWinType, then closes.
        /// Convert.ToDateTime turns a null SelectedDate into DateTime.MinValue, so with no date
        /// selected the caller receives that value. Option results come from which C image is
        /// visible, not from the initial fields.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (duplicateSpecWinType == 0)
            {
                TransactionsEditWindow2C.duplicateSpecOK = true;
                TransactionsEditWindow2C.duplicateSpecDate = Convert.ToDateTime(Date.SelectedDate);

                if (imgReminderC.Visibility == System.Windows.Visibility.Visible)
                    TransactionsEditWindow2C.duplicateRemind = true;
                else
                    TransactionsEditWindow2C.duplicateRemind = false;

                if (imgVoidC.Visibility == System.Windows.Visibility.Visible)
                    TransactionsEditWindow2C.duplicateVoid = true;
                else
                    TransactionsEditWindow2C.duplicateVoid = false;

                if (imgShowC.Visibility == System.Windows.Visibility.Visible)
                    TransactionsEditWindow2C.duplicateShow = true;
                else
                    TransactionsEditWindow2C.duplicateShow = false;
            }

            if (duplicateSpecWinType == 1)
            {
                Search.duplicateSpecOK = true;
                Search.duplicateSpecDate = Convert.ToDateTime(Date.SelectedDate);

                if (imgReminderC.Visibility == System.Windows.Visibility.Visible)
                    Search.duplicateRemind =  true;
                else
                    Search.duplicateRemind = false;

                if (imgVoidC.Visibility == System.Windows.Visibility.Visible)
                    Search.duplicateVoid = true;
                else
                    Search.duplicateVoid = false;

                if (imgShowC.Visibility == System.Windows.Visibility.Visible)
                    Search.duplicateShow = true;
                else
                    Search.duplicateShow = false;
            }

            // The date-only types leave the caller's duplicateRemind, duplicateVoid and
            // duplicateShow untouched.
            if (duplicateSpecWinType == 2)
            {
                TransactionsEditWindow2C.duplicateSpecOK = true;
                TransactionsEditWindow2C.duplicateSpecDate = Convert.ToDateTime(Date.SelectedDate);
            }

            if (duplicateSpecWinType == 3)
            {
                Search.duplicateSpecOK = true;
                Search.duplicateSpecDate = Convert.ToDateTime(Date.SelectedDate);
            }

            this.Close();
        }

        /// <summary>
        /// Leaves duplicateSpecOK at the false value set during loading.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// After a date is picked the calendar part can keep mouse capture; releasing it lets the
        /// next click reach the rest of the window directly.
        /// </summary>
        private void Date_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Mouse.Captured is Calendar || Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                Mouse.Capture(null);
            }
        }
    }
}
