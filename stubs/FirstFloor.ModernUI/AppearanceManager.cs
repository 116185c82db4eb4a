// Stand-in for ModernUI for WPF's AppearanceManager: ThemeSource puts a theme dictionary into the
// application's resources in place of the one set before.
using System;
using System.Windows;

namespace FirstFloor.ModernUI.Presentation
{
    public class AppearanceManager
    {
        private static readonly AppearanceManager current = new AppearanceManager();
        private ResourceDictionary theme;
        private Uri themeSource;

        public static AppearanceManager Current
        {
            get { return current; }
        }

        public Uri ThemeSource
        {
            get { return themeSource; }
            set
            {
                ResourceDictionary newTheme = (ResourceDictionary)Application.LoadComponent(value);
                if (theme != null)
                    Application.Current.Resources.MergedDictionaries.Remove(theme);
                Application.Current.Resources.MergedDictionaries.Add(newTheme);
                theme = newTheme;
                themeSource = value;
            }
        }
    }
}
