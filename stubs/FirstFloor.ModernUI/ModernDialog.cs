// Stand-in for ModernUI for WPF's ModernDialog: its messages are shown in a plain message box.
using System.Windows;

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernDialog
    {
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button)
        {
            return MessageBox.Show(text, title, button);
        }
    }
}
