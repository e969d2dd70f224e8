// Small stand-in for the Extended WPF Toolkit's class SplitButton, written for this project because
// no registry serves that toolkit. A button (raising Click) with an arrow that opens DropDownContent.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// The template is set as a local value in the constructor, so a Style cannot replace it as it
    /// can the toolkit's theme template; a click on PART_Button is marked handled and raised again
    /// as this control's Click.
    /// </summary>
    public class SplitButton : ContentControl
    {
        private static readonly ControlTemplate DefaultTemplate = Parts.SplitButton(typeof(SplitButton));

        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            nameof(DropDownContent), typeof(object), typeof(SplitButton), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(SplitButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            nameof(Click), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SplitButton));

        static SplitButton()
        {
            FocusableProperty.OverrideMetadata(typeof(SplitButton), new FrameworkPropertyMetadata(false));
        }

        public SplitButton()
        {
            Template = DefaultTemplate;
        }

        public object DropDownContent
        {
            get => GetValue(DropDownContentProperty);
            set => SetValue(DropDownContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public event RoutedEventHandler Click
        {
            add => AddHandler(ClickEvent, value);
            remove => RemoveHandler(ClickEvent, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Button") is Button button)
            {
                button.Click += (s, e) =>
                {
                    e.Handled = true;
                    RaiseEvent(new RoutedEventArgs(ClickEvent, this));
                };
            }
            if (GetTemplateChild("PART_Popup") is Popup popup)
            {
                var presenter = new ContentPresenter();
                presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(DropDownContent)) { Source = this });
                popup.Child = Parts.Frame(presenter);
            }
        }
    }
}
