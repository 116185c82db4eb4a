// Stand-in for ModernUI for WPF's ModernButton: a plain button.
using System.Windows.Controls;

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernButton : Button
    {
    }
}
