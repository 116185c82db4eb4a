// Stand-in for AvalonEdit's XSHD loader: it reads an XSHD document and returns a definition named
// by its SyntaxDefinition root element.
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager resolver)
        {
            XmlDocument document = new XmlDocument();
            document.Load(reader);
            XmlElement root = document.DocumentElement;
            if (root.LocalName != "SyntaxDefinition")
                throw new XmlException("Not an XSHD document: the root element is " + root.LocalName);
            return new XshdDefinition(root.GetAttribute("name"));
        }

        private class XshdDefinition : IHighlightingDefinition
        {
            public XshdDefinition(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
        }
    }
}
