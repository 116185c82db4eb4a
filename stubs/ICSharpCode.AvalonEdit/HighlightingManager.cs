// Stand-in for AvalonEdit's highlighting registry: it keeps each definition by its name and by
// each of its file extensions.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// Stores definitions by name and extension but, unlike AvalonEdit, offers no way to read them
    /// back.
    /// </summary>
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        private static readonly HighlightingManager instance = new HighlightingManager();
        private readonly Dictionary<string, IHighlightingDefinition> definitionsByName = new Dictionary<string, IHighlightingDefinition>();
        private readonly Dictionary<string, IHighlightingDefinition> definitionsByExtension = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance
        {
            get { return instance; }
        }

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
        {
            definitionsByName[name] = highlighting;
            foreach (string extension in extensions)
                definitionsByExtension[extension] = highlighting;
        }
    }
}
