// Stand-in for ModernUI for WPF (FirstFloor.ModernUI), which the package registry here does not
// serve: a window with a menu made of MenuLinkGroups, over the page that ContentSource names.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FirstFloor.ModernUI.Presentation;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]
[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Presentation")]

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernWindow : Window
    {
        private readonly Menu menu = new Menu();
        private readonly ContentControl frame = new ContentControl();
        /// <summary>
        /// Each page is loaded once and kept, keyed by its address without the leading slash.
        /// </summary>
        private readonly Dictionary<string, object> pages = new Dictionary<string, object>();
        private Uri contentSource;

        public ModernWindow()
        {
            SetResourceReference(BackgroundProperty, "WindowBackground");
            SetResourceReference(ForegroundProperty, "WindowText");
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel panel = new DockPanel();
            panel.Children.Add(menu);
            panel.Children.Add(frame);
            Content = panel;
        }

        public Collection<LinkGroup> MenuLinkGroups { get; } = new Collection<LinkGroup>();

        public Uri ContentSource
        {
            get { return contentSource; }
            set
            {
                contentSource = value;
                string key = value.OriginalString.TrimStart('/');
                object page;
                if (!pages.TryGetValue(key, out page))
                {
                    page = Application.LoadComponent(new Uri("/" + key, UriKind.Relative));
                    pages[key] = page;
                }
                // The page's constructor may have set ContentSource again: the last address set
                // is the one shown.
                if (contentSource == value)
                    frame.Content = page;
            }
        }

        /// <summary>
        /// Builds the menu once the window's XAML, and with it MenuLinkGroups, has been read.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            foreach (LinkGroup group in MenuLinkGroups)
            {
                MenuItem groupItem = new MenuItem { Header = group.DisplayName };
                foreach (Link link in group.Links)
                {
                    MenuItem linkItem = new MenuItem { Header = link.DisplayName };
                    Uri source = link.Source;
                    linkItem.Click += (sender, args) => ContentSource = source;
                    groupItem.Items.Add(linkItem);
                }
                menu.Items.Add(groupItem);
            }
        }
    }
}
