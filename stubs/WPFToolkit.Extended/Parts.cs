// Small stand-in helper for the Extended WPF Toolkit's up-down classes (CalculatorUpDown,
// IntegerUpDown, DateTimePicker) and SplitButton, written for this project because no registry
// serves that toolkit. It builds their plain default templates in code.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// Builds, with FrameworkElementFactory, the code-only templates that the up-down controls and
    /// SplitButton set as local values. UpDown and SplitButton each lay out a DockPanel and pass it
    /// to Wrap, which puts it in a Grid and adds PART_Popup only for drop-downs. The toggle and
    /// popup bind IsOpen, and the text box may bind Text, two-way to the templated parent on every
    /// change, so the owner must define those properties. Owners find the named parts with
    /// GetTemplateChild in OnApplyTemplate.
    /// </summary>
    internal static class Parts
    {
        // Grid { DockPanel { [toggle] [spinner] textBox }, [popup] }.
        // Parts: PART_TextBox, PART_Up, PART_Down, PART_Toggle, PART_Popup.
        internal static ControlTemplate UpDown(Type owner, bool bindText, bool spinner, bool dropDown)
        {
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            if (dropDown)
                dock.AppendChild(Toggle());
            if (spinner)
            {
                var buttons = new FrameworkElementFactory(typeof(UniformGrid));
                buttons.SetValue(UniformGrid.ColumnsProperty, 1);
                buttons.SetValue(DockPanel.DockProperty, Dock.Right);
                buttons.AppendChild(Repeat("PART_Up", "\u25B2"));
                buttons.AppendChild(Repeat("PART_Down", "\u25BC"));
                dock.AppendChild(buttons);
            }
            var text = new FrameworkElementFactory(typeof(TextBox), "PART_TextBox");
            text.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            if (bindText)
                text.SetBinding(TextBox.TextProperty, TwoWay("Text"));
            dock.AppendChild(text);
            return Wrap(owner, dock, dropDown);
        }

        // Grid { DockPanel { toggle, Button { ContentPresenter } }, popup }. Parts: PART_Button, PART_Toggle, PART_Popup.
        internal static ControlTemplate SplitButton(Type owner)
        {
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.AppendChild(Toggle());
            var button = new FrameworkElementFactory(typeof(Button), "PART_Button");
            button.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            dock.AppendChild(button);
            return Wrap(owner, dock, true);
        }

        // The popup's child is set in code by the owner; this frames it.
        internal static Border Frame(UIElement child)
        {
            var border = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = child };
            border.SetResourceReference(Border.BackgroundProperty, SystemColors.WindowBrushKey);
            return border;
        }

        private static ControlTemplate Wrap(Type owner, FrameworkElementFactory content, bool dropDown)
        {
            var root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(content);
            if (dropDown)
            {
                var popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
                popup.SetValue(Popup.StaysOpenProperty, false);
                popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
                popup.SetBinding(Popup.IsOpenProperty, TwoWay("IsOpen"));
                root.AppendChild(popup);
            }
            return new ControlTemplate(owner) { VisualTree = root };
        }

        private static FrameworkElementFactory Toggle()
        {
            var toggle = new FrameworkElementFactory(typeof(ToggleButton), "PART_Toggle");
            toggle.SetValue(DockPanel.DockProperty, Dock.Right);
            toggle.SetValue(ContentControl.ContentProperty, "\u25BE");
            toggle.SetValue(UIElement.FocusableProperty, false);
            toggle.SetValue(FrameworkElement.MinWidthProperty, 16.0);
            toggle.SetBinding(ToggleButton.IsCheckedProperty, TwoWay("IsOpen"));
            return toggle;
        }

        private static FrameworkElementFactory Repeat(string name, string glyph)
        {
            var button = new FrameworkElementFactory(typeof(RepeatButton), name);
            button.SetValue(ContentControl.ContentProperty, glyph);
            button.SetValue(Control.FontSizeProperty, 7.0);
            button.SetValue(Control.PaddingProperty, new Thickness(0));
            button.SetValue(FrameworkElement.WidthProperty, 16.0);
            button.SetValue(UIElement.FocusableProperty, false);
            return button;
        }

        private static Binding TwoWay(string path)
        {
            return new Binding(path)
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };
        }
    }
}
