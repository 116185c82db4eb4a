using System.Windows.Controls;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// Логика взаимодействия для WelcomePage.xaml
    /// </summary>
    public partial class WelcomePage : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the page defines no behaviour.
        /// </summary>
        public WelcomePage()
        {
            InitializeComponent();
        }
    }
}
