/*
 * Code-behind for a user control that only loads its XAML-defined layout and adds no behavior of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// AboutProgrammer.xaml 的交互逻辑
    /// </summary>
    public partial class AboutProgrammer : UserControl
    {
        public AboutProgrammer()
        {
            InitializeComponent();
        }
    }
}
