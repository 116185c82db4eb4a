// Stand-in for ModernUI for WPF's LinkGroup and Link: the entries of ModernWindow's menu.
using System;
using System.Collections.ObjectModel;

namespace FirstFloor.ModernUI.Presentation
{
    public class LinkGroup
    {
        public string DisplayName { get; set; }

        public Collection<Link> Links { get; } = new Collection<Link>();
    }

    public class Link
    {
        public string DisplayName { get; set; }

        public Uri Source { get; set; }
    }
}
