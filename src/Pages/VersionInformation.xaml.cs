using System.Windows.Controls;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// Логика взаимодействия для VersionInformation.xaml
    /// </summary>
    public partial class VersionInformation : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the page has no logic.
        /// </summary>
        public VersionInformation()
        {
            InitializeComponent();
        }
    }
}
