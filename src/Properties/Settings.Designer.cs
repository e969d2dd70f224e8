namespace obbevan.Properties {
    /// <summary>
    /// Provides the application settings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Gets the synchronized default instance
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        #region Properties

        /// <summary>
        /// Retrieves the window coordinate setting which holds the last known position of the main window, setting the last
        /// saved value from the application settings -- if no value was found, it returns the default (80,80)
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("80")]
        public double WinTop {
            get {
                return ((double)(this["WinTop"]));
            }
            set {
                this["WinTop"] = value;
            }
        }

        /// <summary>
        /// Retrieves the window coordinate setting which holds the last known position of the main window, setting the last
        /// saved value from the application settings -- if no value was found, it returns the default (80,80)
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("80")]
        public double WinLeft {
            get {
                return ((double)(this["WinLeft"]));
            }
            set {
                this["WinLeft"] = value;
            }
        }

        /// <summary>
        /// Retrieves the window size setting which holds the last known height of the main window, setting the last
        /// saved value from the application settings -- if no value was found, it returns the default (600)
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double WinHeight {
            get {
                return ((double)(this["WinHeight"]));
            }
            set {
                this["WinHeight"] = value;
            }
        }

        /// <summary>
        /// Retrieves the window size setting which holds the last known width of the main window, setting the last
        /// saved value from the application settings -- if no value was found, it returns the default (800)
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800")]
        public double WinWidth {
            get {
                return ((double)(this["WinWidth"]));
            }
            set {
                this["WinWidth"] = value;
            }
        }

        /// <summary>
        /// Gets the last known window state of the main window (maximized, minimized, etc.) 
        /// setting the application settings to the value -- if it doesn't exist, it returns the value of Normal 
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.WindowState WinState {
            get {
                return ((global::System.Windows.WindowState)(this["WinState"]));
            }
            set {
                this["WinState"] = value;
            }
        }
        /// <summary>
        /// Gets or sets the program document file
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProgramDocFile {
            get {
                return ((string)(this["ProgramDocFile"]));
            }
            set {
                this["ProgramDocFile"] = value;
            }
        }

        /// <summary>
        /// Describes the selected month difference in the calendar
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TodaySelectedMonthDiff {
            get {
                return ((int)(this["TodaySelectedMonthDiff"]));
            }
            set {
                this["TodaySelectedMonthDiff"] = value;
            }
        }

        /// <summary>
        /// Describes the selected month difference in the calendar
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TodaySelectedMonthDiffStatB {
            get {
                return ((int)(this["TodaySelectedMonthDiffStatB"]));
            }
            set {
                this["TodaySelectedMonthDiffStatB"] = value;
            }
        }

        /// <summary>
        /// Describes the selected month difference in the calendar
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TodaySelectedMonthDiffStatE {
            get {
                return ((int)(this["TodaySelectedMonthDiffStatE"]));
            }
            set {
                this["TodaySelectedMonthDiffStatE"] = value;
            }
        }

        /// <summary>
        /// Describes the selected month difference in the calendar
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TodaySelectedMonthDiffRepB {
            get {
                return ((int)(this["TodaySelectedMonthDiffRepB"]));
            }
            set {
                this["TodaySelectedMonthDiffRepB"] = value;
            }
        }

        /// <summary>
        /// Describes the selected month difference in the calendar
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TodaySelectedMonthDiffRepE {
            get {
                return ((int)(this["TodaySelectedMonthDiffRepE"]));
            }
            set {
                this["TodaySelectedMonthDiffRepE"] = value;
            }
        }
        #endregion
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
