/*
 * Checks that LoadInfo's fileDic survives Save followed by Load on a fresh instance, and that Load
 * leaves the list empty when LoadInfo.inf is missing or is not XML. Each test relies on the
 * constructor having moved into an empty folder first, so no earlier file can leak in.
 */
using System;
using System.IO;
using AssemblyLanguageIDE;
using Xunit;

namespace AssemblyLanguageIDE.Tests
{
    /// <summary>
    /// The recent-files list that the create, open, save-as and recent-files pages keep. LoadInfo
    /// works in the current directory, so each test runs in a folder of its own.
    /// </summary>
    public class LoadInfoTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the directory from
        /// before the move, which Dispose returns to.
        /// </summary>
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        /// <summary>
        /// A random name under the temp path keeps each test's LoadInfo.inf apart from the others
        /// and from the program's own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LoadInfoTests()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            // The folder is left before it is deleted, because Windows will not delete a process's
            // current directory.
            Directory.SetCurrentDirectory(previousDirectory);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedListLoadsBackWithBothEntries()
        {
            LoadInfo saved = new LoadInfo();
            saved.fileDic.Add("hello", @"D:\code\hello.asm");
            saved.fileDic.Add("sort", @"D:\work\sort.asm");
            saved.Save();

            LoadInfo loaded = new LoadInfo();
            loaded.Load();

            Assert.Equal(2, loaded.fileDic.Count);
            Assert.Equal(@"D:\code\hello.asm", loaded.fileDic["hello"]);
            Assert.Equal(@"D:\work\sort.asm", loaded.fileDic["sort"]);
        }

        [Fact]
        public void WithoutLoadInfoFileTheListIsEmpty()
        {
            LoadInfo info = new LoadInfo();
            // This entry exists before Load, so the empty result shows that Load replaces the list
            // rather than adding to it.
            info.fileDic.Add("old", @"D:\old.asm");

            info.Load();

            Assert.Empty(info.fileDic);
        }

        [Fact]
        public void LoadInfoFileThatIsNotXmlLoadsAsAnEmptyList()
        {
            File.WriteAllText("LoadInfo.inf", "not xml");
            LoadInfo info = new LoadInfo();
            // As above, the stale entry shows that unreadable content also empties the list
            // instead of leaving it as it was.
            info.fileDic.Add("old", @"D:\old.asm");

            info.Load();

            Assert.Empty(info.fileDic);
        }
    }
}
