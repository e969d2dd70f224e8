// Small stand-in for the Extended WPF Toolkit's class Calculator, written for this project because
// no registry serves that toolkit. A working four-function calculator with a memory register,
// its buttons and display built in code; CalculatorUpDown also hosts one in its drop-down.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// Unlike the toolkit's Calculator, which is drawn from a XAML template and exposes public
    /// Value, DisplayText and Precision properties, this stub builds its buttons and display in
    /// code and makes only Memory public.
    /// </summary>
    public class Calculator : Control
    {
        public static readonly DependencyProperty MemoryProperty = DependencyProperty.Register(
            nameof(Memory), typeof(decimal), typeof(Calculator),
            new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public decimal Memory
        {
            get => (decimal)GetValue(MemoryProperty);
            set => SetValue(MemoryProperty, value);
        }

        private readonly Grid root = new Grid();
        private readonly TextBlock screen = new TextBlock { FontSize = 18, TextAlignment = TextAlignment.Right, Margin = new Thickness(4) };
        private string display = "0";
        private decimal accumulator;
        private char pending;      // '\0', '+', '-', '*' or '/'
        private bool fresh = true; // the next digit starts a new number
        private bool hasOperand;   // the display holds an operand entered since the last operator
        private bool error;

        // Raised by "=" (button or Enter) with the result; CalculatorUpDown takes it as its value.
        internal event Action<decimal> Calculated;

        public Calculator()
        {
            for (int i = 0; i < 5; i++)
                root.ColumnDefinitions.Add(new ColumnDefinition());
            for (int i = 0; i < 6; i++)
                root.RowDefinitions.Add(new RowDefinition());
            root.SetResourceReference(Panel.BackgroundProperty, SystemColors.ControlBrushKey);

            var screenBorder = new Border { Background = Brushes.White, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Margin = new Thickness(2), Child = screen };
            Grid.SetColumnSpan(screenBorder, 5);
            root.Children.Add(screenBorder);

            AddButton("MC", 1, 0, () => Memory = 0);
            AddButton("MR", 1, 1, MemoryRecall);
            AddButton("MS", 1, 2, () => { if (!error) Memory = Current; });
            AddButton("M+", 1, 3, () => { if (!error) Memory += Current; });
            AddButton("M\u2212", 1, 4, () => { if (!error) Memory -= Current; });
            for (int d = 1; d <= 9; d++)
            {
                char digit = (char)('0' + d);
                AddButton(digit.ToString(), 4 - (d - 1) / 3, (d - 1) % 3, () => Digit(digit));
            }
            AddButton("0", 5, 0, () => Digit('0'), colSpan: 2);
            AddButton(Separator, 5, 2, Point);
            AddButton("\u00F7", 2, 3, () => Operator('/'));
            AddButton("\u00D7", 3, 3, () => Operator('*'));
            AddButton("\u2212", 4, 3, () => Operator('-'));
            AddButton("+", 5, 3, () => Operator('+'));
            AddButton("\u2190", 2, 4, Backspace);
            AddButton("C", 3, 4, Clear);
            AddButton("=", 4, 4, EqualsKey, rowSpan: 2);

            AddVisualChild(root);
            AddLogicalChild(root);
            Refresh();
        }

        internal string Display => display;

        // Puts a value into the display as a fresh operand, forgetting any pending operation.
        internal void SetDisplay(string text)
        {
            Clear();
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal value))
                Show(value);
            Refresh();
        }

        // Typed characters: digits, decimal point, + - * / and =. Returns whether any was used.
        internal bool Input(string text)
        {
            bool used = false;
            foreach (char c in text ?? "")
            {
                if (c >= '0' && c <= '9') Run(() => Digit(c));
                else if (c == '.' || c == ',' || Separator.IndexOf(c) >= 0) Run(Point);
                else if ("+-*/".IndexOf(c) >= 0) Run(() => Operator(c));
                else if (c == '=') Run(EqualsKey);
                else continue;
                used = true;
            }
            return used;
        }

        internal bool HandleKey(Key key)
        {
            switch (key)
            {
                case Key.Enter: Run(EqualsKey); return true;
                case Key.Back: Run(Backspace); return true;
                case Key.Delete: Run(Clear); return true;
                default: return false;
            }
        }

        private static string Separator => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        private decimal Current => error ? 0m : decimal.Parse(display, NumberStyles.Number, CultureInfo.CurrentCulture);

        private void Digit(char digit)
        {
            if (error) Clear();
            if (fresh) { display = "0"; fresh = false; }
            hasOperand = true;
            if (display == "0") display = digit.ToString();
            else if (display.Count(char.IsDigit) < 28) display += digit;
        }

        private void Point()
        {
            if (error) Clear();
            if (fresh) { display = "0"; fresh = false; }
            hasOperand = true;
            if (!display.Contains(Separator)) display += Separator;
        }

        private void Backspace()
        {
            if (error || fresh) return;
            display = display.Substring(0, display.Length - 1);
            if (display.Length == 0 || display == "-") display = "0";
        }

        private void Operator(char op)
        {
            if (error) return;
            if (pending != '\0' && hasOperand)
            {
                accumulator = Apply(accumulator, pending, Current);
                Show(accumulator);
            }
            else if (pending == '\0')
            {
                accumulator = Current;
            }
            pending = op;
            fresh = true;
            hasOperand = false;
        }

        private void EqualsKey()
        {
            if (error) return;
            if (pending != '\0')
            {
                Show(Apply(accumulator, pending, hasOperand ? Current : accumulator));
                pending = '\0';
            }
            fresh = true;
            hasOperand = false;
            Calculated?.Invoke(Current);
        }

        private void Clear()
        {
            display = "0";
            accumulator = 0m;
            pending = '\0';
            fresh = true;
            hasOperand = false;
            error = false;
        }

        private void MemoryRecall()
        {
            if (error) Clear();
            Show(Memory);
            fresh = true;
            hasOperand = true;
        }

        private static decimal Apply(decimal left, char op, decimal right)
        {
            switch (op)
            {
                case '+': return left + right;
                case '-': return left - right;
                case '*': return left * right;
                case '/': return left / right;
                default: return right;
            }
        }

        // Shows a value without trailing zeros (dividing by 1.000... drops them).
        private void Show(decimal value)
        {
            display = (value / 1.0000000000000000000000000000m).ToString(CultureInfo.CurrentCulture);
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (ArithmeticException)
            {
                Clear();
                error = true;
                display = "Error";
            }
            Refresh();
        }

        private void Refresh() => screen.Text = display;

        private void AddButton(string label, int row, int column, Action action, int rowSpan = 1, int colSpan = 1)
        {
            var button = new Button { Content = label, Focusable = false, MinWidth = 34, MinHeight = 28, Margin = new Thickness(2) };
            button.Click += (s, e) => Run(action);
            Grid.SetRow(button, row);
            Grid.SetColumn(button, column);
            Grid.SetRowSpan(button, rowSpan);
            Grid.SetColumnSpan(button, colSpan);
            root.Children.Add(button);
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (!e.Handled && Input(e.Text)) e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && HandleKey(e.Key)) e.Handled = true;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            Focus();
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => root;

        protected override IEnumerator LogicalChildren => new object[] { root }.GetEnumerator();

        protected override Size MeasureOverride(Size constraint)
        {
            root.Measure(constraint);
            return root.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            root.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
