// Stand-in for the dialogs of MahApps.Metro (MahApps.Metro.Controls.Dialogs, not served here):
// ShowMessageAsync shows a plain WPF MessageBox owned by the window, with an OK button, and
// completes when it is closed. MetroDialogSettings only holds AnimateShow, the member 004 sets.
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogResult
    {
        Affirmative = 1
    }

    public class MetroDialogSettings
    {
        public bool AnimateShow { get; set; } = true;
    }

    public static class DialogManager
    {
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message)
        {
            MessageBox.Show(window, message, title, MessageBoxButton.OK);
            return Task.FromResult(MessageDialogResult.Affirmative);
        }
    }
}
