/*
 * Code-behind for the settings user control; it only loads the XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// Settings.xaml 的交互逻辑
    /// </summary>
    public partial class Settings : UserControl
    {
        public Settings()
        {
            InitializeComponent();
        }
    }
}
