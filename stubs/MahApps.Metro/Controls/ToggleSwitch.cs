// Stand-in for MahApps.Metro.Controls.ToggleSwitch (MahApps.Metro, not served here): a plain WPF
// HeaderedContentControl whose template (Themes/Generic.xaml) is a header over a CheckBox bound to
// IsOn, followed by OnContent or OffContent and Content. A change of IsOn raises Toggled.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class ToggleSwitch : HeaderedContentControl
    {
        static ToggleSwitch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata(typeof(ToggleSwitch)));
        }

        public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register(
            nameof(IsOn), typeof(bool), typeof(ToggleSwitch),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ToggleSwitch)d).RaiseEvent(new RoutedEventArgs(ToggledEvent, d))));

        public static readonly DependencyProperty OnContentProperty = DependencyProperty.Register(
            nameof(OnContent), typeof(object), typeof(ToggleSwitch), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty OffContentProperty = DependencyProperty.Register(
            nameof(OffContent), typeof(object), typeof(ToggleSwitch), new FrameworkPropertyMetadata(null));

        public static readonly RoutedEvent ToggledEvent = EventManager.RegisterRoutedEvent(
            nameof(Toggled), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

        public bool IsOn { get => (bool)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
        public object OnContent { get => GetValue(OnContentProperty); set => SetValue(OnContentProperty, value); }
        public object OffContent { get => GetValue(OffContentProperty); set => SetValue(OffContentProperty, value); }

        public event RoutedEventHandler Toggled
        {
            add => AddHandler(ToggledEvent, value);
            remove => RemoveHandler(ToggledEvent, value);
        }
    }
}
