// Small stand-in for the Extended WPF Toolkit's class MessageBox, written for this project because
// no registry serves that toolkit. It hands every call on to System.Windows.MessageBox.
using System.Windows;

namespace Microsoft.Windows.Controls
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }
    }
}
