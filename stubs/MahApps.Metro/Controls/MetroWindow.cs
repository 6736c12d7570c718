// Stand-in for MahApps.Metro.Controls.MetroWindow (MahApps.Metro, not served here): a plain WPF
// Window. 004's XAML sets only Window's own properties on it (Title, Height, Width, ResizeMode,
// WindowStartupLocation), so it adds nothing.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
