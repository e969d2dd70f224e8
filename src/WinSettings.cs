/*
 * Keeps the main window's position, size and state, a document file path and five month-offset
 * counters. It reads them from the application's Properties.Settings when constructed and writes
 * them back in Save. The constructor loads the stored values first. SizeToFit then caps width and
 * height at the virtual screen size, and only after that does MoveIntoView shift the window,
 * because that step works with the capped size. Callers read and change the values through the
 * properties, and nothing is persisted until Save is called.
 */
using System.Windows;

namespace obbevan {
    public class WinSettings {
        #region Fields (11) 

        /// <summary>
        /// Window geometry as loaded from settings; the constructor's two adjustments change these
        /// fields in place before any caller reads them.
        /// </summary>
        private double _winTop;
        private double _winLeft;
        private double _winHeight;
        private double _winWidth;
        private WindowState _winState;
        private string _programDocFile;
        private int _todaySelectedMonthDiff;
        private int _todaySelectedMonthDiffStatB;
        private int _todaySelectedMonthDiffStatE;
        private int _todaySelectedMonthDiffRepB;
        private int _todaySelectedMonthDiffRepE;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Load must come first because both adjustments work on the loaded fields. The adjusted
        /// values reach settings only when Save is called later.
        /// </summary>
        public WinSettings() {
            Load();

            SizeToFit();
            MoveIntoView();
        }

        #endregion Constructors 

        #region Properties (11) 

        public double WinTop {
            get {
                return _winTop;
            }
            set {
                _winTop = value;
            }
        }

        public double WinLeft {
            get {
                return _winLeft;
            }
            set {
                _winLeft = value;
            }
        }

        public double WinHeight {
            get {
                return _winHeight;
            }
            set {
                _winHeight = value;
            }
        }

        public double WinWidth {
            get {
                return _winWidth;
            }
            set {
                _winWidth = value;
            }
        }

        public WindowState WinState {
            get {
                return _winState;
            }
            set {
                _winState = value;
            }
        }

        public string ProgramDocFile {
            get {
                return _programDocFile;
            }
            set {
                _programDocFile = value;
            }
        }

        public int TodaySelectedMonthDiff {
            get {
                return _todaySelectedMonthDiff;
            }
            set {
                _todaySelectedMonthDiff = value;
            }
        }

        public int TodaySelectedMonthDiffStatB {
            get {
                return _todaySelectedMonthDiffStatB;
            }
            set {
                _todaySelectedMonthDiffStatB = value;
            }
        }

        public int TodaySelectedMonthDiffStatE {
            get {
                return _todaySelectedMonthDiffStatE;
            }
            set {
                _todaySelectedMonthDiffStatE = value;
            }
        }

        public int TodaySelectedMonthDiffRepB {
            get {
                return _todaySelectedMonthDiffRepB;
            }
            set {
                _todaySelectedMonthDiffRepB = value;
            }
        }

        public int TodaySelectedMonthDiffRepE {
            get {
                return _todaySelectedMonthDiffRepE;
            }
            set {
                _todaySelectedMonthDiffRepE = value;
            }
        }

        #endregion Properties

        #region Methods (4) 

        /// <summary>
        /// Caps each dimension on its own at the virtual screen span, which covers all monitors
        /// together. A stored height of 1500 on a 1080-high virtual screen becomes 1080, and values
        /// already inside the limit are left untouched.
        /// </summary>
        public void SizeToFit() {
            if (_winHeight > SystemParameters.VirtualScreenHeight)
                _winHeight = SystemParameters.VirtualScreenHeight;

            if (_winWidth > SystemParameters.VirtualScreenWidth)
                _winWidth = SystemParameters.VirtualScreenWidth;
        }

        /// <summary>
        /// A window moves only when its centre lies past the bottom or right edge. With a virtual
        /// screen height of 1080, top 900 and height 400, the centre at 1100 is past 1080, so top
        /// becomes 680. Top 800 (centre 1000) stays, even though the window overhangs the edge.
        /// </summary>
        public void MoveIntoView() {
            if ((_winTop + (_winHeight / 2)) > SystemParameters.VirtualScreenHeight)
                _winTop = SystemParameters.VirtualScreenHeight - _winHeight;

            if ((_winLeft + (_winWidth / 2)) > SystemParameters.VirtualScreenWidth)
                _winLeft = SystemParameters.VirtualScreenWidth - _winWidth;

            // The negative checks run last, so a position stored off the top or left edge ends at
            // 0.
            if (_winTop < 0)
                _winTop = 0;

            if (_winLeft < 0)
                _winLeft = 0;
        }

        /// <summary>
        /// Copies each value from the settings default instance without checks; range limits are
        /// applied afterwards by the constructor.
        /// </summary>
        private void Load() {
            _winTop = Properties.Settings.Default.WinTop;
            _winLeft = Properties.Settings.Default.WinLeft;
            _winHeight = Properties.Settings.Default.WinHeight;
            _winWidth = Properties.Settings.Default.WinWidth;
            _winState = Properties.Settings.Default.WinState;
            _programDocFile = Properties.Settings.Default.ProgramDocFile;
            _todaySelectedMonthDiff = Properties.Settings.Default.TodaySelectedMonthDiff;
            _todaySelectedMonthDiffStatB = Properties.Settings.Default.TodaySelectedMonthDiffStatB;
            _todaySelectedMonthDiffStatE = Properties.Settings.Default.TodaySelectedMonthDiffStatE;
            _todaySelectedMonthDiffRepB = Properties.Settings.Default.TodaySelectedMonthDiffRepB;
            _todaySelectedMonthDiffRepE = Properties.Settings.Default.TodaySelectedMonthDiffRepE;
        }

        
        /// <summary>
        /// The non-window values are always stored. Geometry and state are skipped while the window
        /// is minimized, so a minimized state and its position never replace the last stored ones.
        /// Settings.Default.Save() then persists everything at once.
        /// </summary>
        public void Save() {
            Properties.Settings.Default.ProgramDocFile = _programDocFile;
            Properties.Settings.Default.TodaySelectedMonthDiff = _todaySelectedMonthDiff;
            Properties.Settings.Default.TodaySelectedMonthDiffStatB = _todaySelectedMonthDiffStatB;
            Properties.Settings.Default.TodaySelectedMonthDiffStatE = _todaySelectedMonthDiffStatE;
            Properties.Settings.Default.TodaySelectedMonthDiffRepB = _todaySelectedMonthDiffRepB;
            Properties.Settings.Default.TodaySelectedMonthDiffRepE = _todaySelectedMonthDiffRepE;
            if (_winState != WindowState.Minimized) {
                Properties.Settings.Default.WinTop = _winTop;
                Properties.Settings.Default.WinLeft = _winLeft;
                Properties.Settings.Default.WinHeight = _winHeight;
                Properties.Settings.Default.WinWidth = _winWidth;
                Properties.Settings.Default.WinState = _winState;
            }
            Properties.Settings.Default.Save();
        }

        #endregion Methods 
    }
}
