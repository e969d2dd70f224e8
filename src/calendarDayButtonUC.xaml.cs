/*
 * A calendar day cell that shows a day number on a label and a background brush looked up by
 * resource key, and opens editing dialogs for its date. A plain click opens the transaction edit
 * window, while a Ctrl or Alt click opens a quick-entry dialog for a transaction or an event,
 * repeated while the dialog leaves MainWindow.SaveAndAnother true. Before each dialog the cell
 * clears MainWindow.IsTransChange and raises DataToTempFromcalendarDayButton. Update and undo
 * notifications from the dialogs are raised again as this cell's own events, with the cell as
 * sender, so listeners learn which day changed. Dialog sizes come from MainWindow.winSizes, keyed
 * by window name plus "W" or "H".
 */
namespace obbevan
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    #endregion

    /// <summary>
    /// Interaction logic for calendarDayButtonUC.xaml
    /// </summary>
    public partial class calendarDayButtonUC : UserControl
    {
        /// <summary>
        /// Kept so the setter writes the label only when the text really changes.
        /// </summary>
        private string dayNumber;

        /// <summary>
        /// Holds the resource key, not the brush itself.
        /// </summary>
        private string backgroundBrush;

        private DateTime buttonDate;

        public string DayNumber
        {
            set
            {
                if (this.dayNumber != value)
                {
                    this.dayNumber = value;
                    this.dayNumberLabel.Content = this.dayNumber;
                }
            }
        }

        public string BackgroundBrush
        {
            set
            {
                if (this.backgroundBrush != value)
                {
                    this.backgroundBrush = value;
                    // FindResource throws if the key is not found in the resource lookup chain, so
                    // callers must pass an existing brush key.
                    this.calendarDayButtonUCBorder.Background = (Brush)FindResource(value);
                }
            }
        }

        /// <summary>
        /// Stays DateTime.MinValue until set. It is the date handed to every dialog, and it must be
        /// set before Loaded for the charts menu header to show it.
        /// </summary>
        public DateTime ButtonDate
        {
            get
            {
                return this.buttonDate;
            }
            set
            {
                if (this.buttonDate != value)
                {
                    this.buttonDate = value;
                }
            }
        }

        public calendarDayButtonUC()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each handler pair ignores the dialog passed in and raises the cell's event with the cell
        /// itself as sender, so a subscriber sees which day the edit belongs to.
        /// </summary>
        public delegate void CalendarUpdateHandler2(calendarDayButtonUC sender);

        public event CalendarUpdateHandler2 CalendarUpdateFromTransEditWin2;

        public delegate void UndoUpdateHandler2(calendarDayButtonUC sender);

        public event UndoUpdateHandler2 UndoUpdateFromTransEditWin2;

        public void ToCalendarUpdate(TransactionsEditWindow2C sender)
        {
            if (this.CalendarUpdateFromTransEditWin2 != null)
            {
                this.CalendarUpdateFromTransEditWin2(this);
            }
        }

        public void ToUndoUpdate(TransactionsEditWindow2C sender)
        {
            if (this.UndoUpdateFromTransEditWin2 != null)
            {
                this.UndoUpdateFromTransEditWin2(this);
            }
        }

        public delegate void CalendarUpdateHandler2Q(calendarDayButtonUC sender);

        public event CalendarUpdateHandler2Q CalendarUpdateFromQTransC2;

        public delegate void CalendarUpdateHandler2QEvent(calendarDayButtonUC sender);

        public event CalendarUpdateHandler2QEvent CalendarUpdateFromQEventC2;

        public delegate void UndoUpdateHandler2Q(calendarDayButtonUC sender);

        public event UndoUpdateHandler2Q UndoUpdateFromQTransC2;

        public delegate void UndoUpdateHandler2QEvent(calendarDayButtonUC sender);

        public event UndoUpdateHandler2QEvent UndoUpdateFromQEventC2;

        /// <summary>
        /// Same forwarding as ToCalendarUpdate, for the quick transaction dialog.
        /// </summary>
        public void ToCalendarUpdateQ(QTransC sender)
        {
            if (this.CalendarUpdateFromQTransC2 != null)
            {
                this.CalendarUpdateFromQTransC2(this);
            }
        }

        public void ToUndoUpdateQ(QTransC sender)
        {
            if (this.UndoUpdateFromQTransC2 != null)
            {
                this.UndoUpdateFromQTransC2(this);
            }
        }

        /// <summary>
        /// Same forwarding, for the quick event dialog.
        /// </summary>
        public void ToCalendarUpdateQEvent(QEventC sender)
        {
            if (this.CalendarUpdateFromQEventC2 != null)
            {
                this.CalendarUpdateFromQEventC2(this);
            }
        }

        public void ToUndoUpdateQEvent(QEventC sender)
        {
            if (this.UndoUpdateFromQEventC2 != null)
            {
                this.UndoUpdateFromQEventC2(this);
            }
        }

        public delegate void DataToTempHandler(calendarDayButtonUC sender);

        public event DataToTempHandler DataToTempFromcalendarDayButton;

        /// <summary>
        /// Ctrl is tested before Alt, so Ctrl+Alt+click opens the quick transaction dialog and not
        /// the event one.
        /// </summary>
        private void DayButton_Click(object sender, MouseEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // Passes null event args, which the target never reads. The return keeps the full
                // edit window from also opening.
                this.ContextMenuNew(this, null);
                return;
            }

            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                this.ContextMenuNewEvent(this, null);
                return;
            }

            // The change flag is cleared and subscribers are notified before any dialog exists, so
            // they act on the state as it was before this edit.
            MainWindow.IsTransChange = false;
            if (DataToTempFromcalendarDayButton != null)
            {
                DataToTempFromcalendarDayButton(this);
            }

            // A new window is built on each click, so its handlers attach only for this one
            // dialog.
            TransactionsEditWindow2C transEditWin2 = new TransactionsEditWindow2C();
            transEditWin2.CalendarUpdateFromTransEditWin += this.ToCalendarUpdate;
            transEditWin2.UndoUpdateFromTransEditWin += this.ToUndoUpdate;
            transEditWin2.TransEditWinDate = this.buttonDate;
            // Saved sizes apply only when present. Otherwise the window keeps its declared size.
            double winSize = 0d;
            if (MainWindow.winSizes.TryGetValue(transEditWin2.WinName + "W", out winSize))
            {
                transEditWin2.Width = winSize;
            }

            if (MainWindow.winSizes.TryGetValue(transEditWin2.WinName + "H", out winSize))
            {
                transEditWin2.Height = winSize;
            }

            // With the owning window set, ShowDialog blocks here until the dialog closes.
            transEditWin2.Owner = Window.GetWindow(this);
            transEditWin2.ShowDialog();
        }

        private void ContextMenuNew(object sender, RoutedEventArgs e)
        {
            // The loop body always runs once. SaveAndAnother is reset before each dialog, so the
            // loop repeats only if the dialog sets it to true before closing.
            do
            {
                MainWindow.IsTransChange = false;
                if (DataToTempFromcalendarDayButton != null)
                {
                    DataToTempFromcalendarDayButton(this);
                }

                MainWindow.SaveAndAnother = false;
                QTransC q1TransEditWin2 = new QTransC();
                q1TransEditWin2.CalendarUpdateFromQTransC += this.ToCalendarUpdateQ;
                q1TransEditWin2.UndoUpdateFromQTransC += this.ToUndoUpdateQ;
                q1TransEditWin2.TransEditWinDate = this.buttonDate;
                double winSize = 0d;
                // Only the saved width is restored for the quick dialogs, not the height.
                if (MainWindow.winSizes.TryGetValue(q1TransEditWin2.WinName + "W", out winSize))
                {
                    q1TransEditWin2.Width = winSize;
                }

                q1TransEditWin2.Owner = Window.GetWindow(this);
                q1TransEditWin2.ShowDialog();
            }
            while (MainWindow.SaveAndAnother == true);
        }

        private void ContextMenuNewEvent(object sender, RoutedEventArgs e)
        {
            // Same repeat-until-SaveAndAnother-is-false loop as ContextMenuNew, but it opens the
            // event dialog.
            do
            {
                MainWindow.IsTransChange = false;
                if (DataToTempFromcalendarDayButton != null)
                {
                    DataToTempFromcalendarDayButton(this);
                }

                MainWindow.SaveAndAnother = false;
                QEventC q2TransEditWin2 = new QEventC();
                q2TransEditWin2.CalendarUpdateFromQEventC += this.ToCalendarUpdateQEvent;
                q2TransEditWin2.UndoUpdateFromQEventC += this.ToUndoUpdateQEvent;
                q2TransEditWin2.TransEditWinDate = this.buttonDate;
                double winSize = 0d;
                if (MainWindow.winSizes.TryGetValue(q2TransEditWin2.WinName + "W", out winSize))
                {
                    q2TransEditWin2.Width = winSize;
                }

                q2TransEditWin2.Owner = Window.GetWindow(this);
                q2TransEditWin2.ShowDialog();
            }
            while (MainWindow.SaveAndAnother == true);
        }

        private void ContextMenuCharts(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Headers come from the MainWindow.Lang table by string id. When an id is missing,
            // that menu item keeps its declared header.
            string menuHeaderText = "";
            if (MainWindow.Lang.TryGetValue("2308", out menuHeaderText))
            {
                this.CM.Header = menuHeaderText;
            }

            if (MainWindow.Lang.TryGetValue("2327", out menuHeaderText))
            {
                this.CMEvent.Header = menuHeaderText;
            }

            if (MainWindow.Lang.TryGetValue("9925", out menuHeaderText))
            {
                // The date is read once at load, so a later change to ButtonDate does not reach
                // this header.
                this.CMCharts.Header = menuHeaderText + " - " + this.buttonDate.ToShortDateString();
            }

            // Collapsed every time, whether or not a header was found.
            this.CMCharts.Visibility = Visibility.Collapsed;

            // InputGestureText is only shown text and binds no keys.
            this.CM.InputGestureText = "Ctrl + Left Click or INS";
            this.CMEvent.InputGestureText = "Alt + Left Click or AltGr + V";
        }

        /// <summary>
        /// Runs the same quick transaction loop as ContextMenuNew, including the reset of
        /// SaveAndAnother before each dialog.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            do
            {
                MainWindow.IsTransChange = false;
                if (DataToTempFromcalendarDayButton != null)
                {
                    DataToTempFromcalendarDayButton(this);
                }

                MainWindow.SaveAndAnother = false;
                QTransC q1TransEditWin2 = new QTransC();
                q1TransEditWin2.CalendarUpdateFromQTransC += this.ToCalendarUpdateQ;
                q1TransEditWin2.UndoUpdateFromQTransC += this.ToUndoUpdateQ;
                q1TransEditWin2.TransEditWinDate = this.buttonDate;
                double winSize = 0d;
                if (MainWindow.winSizes.TryGetValue(q1TransEditWin2.WinName + "W", out winSize))
                {
                    q1TransEditWin2.Width = winSize;
                }

                q1TransEditWin2.Owner = Window.GetWindow(this);
                q1TransEditWin2.ShowDialog();
            }
            while (MainWindow.SaveAndAnother == true);
        }
    }
}
