/*
 * Loads the assembly highlighting definition and hosts the code editor. It also performs the save,
 * save-as, clear and set-text requests that other pages raise through their static events. Saving
 * writes the editor text to StaticData.CurrentFileName, or to a given path, and clears
 * StaticData.notSaved. Editing the text sets notSaved again through codeEditor_TextChanged. The
 * static timer keeps copying StaticData.openedString into the editor until both hold the same
 * text, then stops. Page changes, save completion and size requests go out through this class's
 * own static events.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    ///     Interaction logic for Editor.xaml
    /// </summary>
    public partial class Editor : UserControl
    {
        public delegate void ChangePageHandler(string pagePath);

        public delegate void GetSizeHandler();

        public delegate void SaveCompleteHandler();

        /// <summary>
        /// Static so that OpenFileFunc can start it as Editor.timer without an Editor instance;
        /// Timer_Tick stops it again.
        /// </summary>
        public static DispatcherTimer timer = new DispatcherTimer();
        private DispatcherTimer sizeTimer = new DispatcherTimer();
        /// <summary>
        /// Last text seen by codeEditor_TextChanged; it starts empty, so the first non-empty text
        /// marks the document unsaved.
        /// </summary>
        private string tmpTextContent = "";

        public Editor()
        {
            // The definition is read from a resource embedded in the assembly; if the stream is
            // missing, construction fails before any UI is built.
            using (var s = typeof(MainWindow).Assembly.GetManifestResourceStream("AssemblyLanguageIDE.assLangDefinition.xshd"))
            {
                if (s == null)
                    throw new InvalidOperationException("找不到高亮");
                using (XmlReader reader = new XmlTextReader(s))
                {
                    IHighlightingDefinition defi = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                    // Registered as "ass" for the .s extension; this runs again each time an
                    // Editor is constructed.
                    HighlightingManager.Instance.RegisterHighlighting("ass", new[] {".s"}, defi);
                }
            }
            InitializeComponent();
            // These are static events, so each subscription keeps this instance reachable from the
            // other pages; constructing a second Editor adds a second set of handlers.
            CreateFile.SaveCodeEvent += SaveCode;
            MainWindow.SaveCodeEvent += SaveCode;
            SaveFile.SaveCodeEvent += SaveCode;
            CreateFile.ClearCodeEvent += ClearCodeEditor;
            OpenFile.SaveCodeEvent += SaveCode;
            OpenFile.ClearCodeEvent += ClearCodeEditor;
            OpenFile.SetText += SetText;
            Compile.SaveCodeAndCallBack += SaveCodeAndCallBack;
            SaveFile.SaveAs += SaveAs;
            MainWindow.MySizeChanged += MainWindow_MySizeChanged;
            Compile.SaveCodeEvent += SaveCode;
            // While the startup flag is still set, the first page shown is the create-file page;
            // OpenFile clears this flag in its own constructor.
            if (StaticData.isInit)
            {
                OnChangePage("/Pages/CreateFile.xaml");
            }
            // 500 ms between ticks; the timer is started by OpenFileFunc, not here.
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += Timer_Tick;
            // Asks subscribers for the current window size, which they presumably deliver back
            // through MainWindow.MySizeChanged.
            OnGetSize();
        }

        private void MainWindow_MySizeChanged(Size mainWindowSize)
        {
            int width = mainWindowSize.Width;
            int height = mainWindowSize.Height;
            // Example: a 1600 x 1120 window gives a 1400 x 920 page and a 1400 x 900.8 editor
            // (1120 × 0.8042857142857143).
            double widthCoefficient = 1400.0/1600.0;
            double heightCoefficient = 920.0/1120.0;
            const double editorWidthCoefficient = 1400.0/1600.0;
            const double editorHeightCoefficient = 0.8042857142857143;
            Width = width*widthCoefficient;
            Height = height*heightCoefficient;
            codeEditor.Width = width*editorWidthCoefficient;
            codeEditor.Height = height*editorHeightCoefficient;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Each tick rewrites the editor until it equals openedString; only a tick that finds
            // them equal stops the timer, so at least one more tick follows every rewrite.
            if (codeEditor.Text != StaticData.openedString)
                codeEditor.Text = StaticData.openedString;
            else
            {
                ((DispatcherTimer) sender).Stop();
            }
        }

        public static event ChangePageHandler ChangePage;
        public static event SaveCompleteHandler SaveComplete;
        public static event GetSizeHandler GetSize;

        private void SaveCode()
        {
            // FileMode.Create truncates an existing file or creates a new one; an empty
            // CurrentFileName makes this constructor throw, leaving notSaved unchanged.
            StaticData.OutputStream = new FileStream(StaticData.CurrentFileName, FileMode.Create, FileAccess.ReadWrite);
            var writer = new StreamWriter(StaticData.OutputStream);
            writer.Write(codeEditor.Text);
            // Closing the writer flushes the text and also closes OutputStream, so the Close call
            // below finds the stream already closed.
            writer.Close();
            StaticData.OutputStream.Close();
            // Reached only if the write did not throw, so a failed save leaves the document marked
            // unsaved.
            StaticData.notSaved = false;
        }

        private void SaveAs(string filePath)
        {
            StaticData.OutputStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            var writer = new StreamWriter(StaticData.OutputStream);
            writer.Write(codeEditor.Text);
            writer.Close();
            StaticData.OutputStream.Close();
            StaticData.notSaved = false;
        }

        private void SaveCodeAndCallBack()
        {
            // The write and SaveComplete happen only while saveFirstCall is set, and the flag is
            // cleared here. A second call before the flag is set again neither saves nor raises
            // SaveComplete.
            if (StaticData.saveFirstCall)
            {
                StaticData.OutputStream = new FileStream(StaticData.CurrentFileName, FileMode.Create, FileAccess.ReadWrite);
                var writer = new StreamWriter(StaticData.OutputStream);
                writer.Write(codeEditor.Text);
                writer.Close();
                StaticData.OutputStream.Close();
                StaticData.notSaved = false;
                StaticData.saveFirstCall = false;
                OnSaveComplete();
            }
        }

        private void ClearCodeEditor()
        {
            codeEditor.Text = "";
        }

        private void codeEditor_TextChanged(object sender, EventArgs e)
        {
            // The comparison with the previous text means a change event that leaves the text
            // unchanged does not mark the document unsaved.
            if (codeEditor.Text != tmpTextContent)
            {
                StaticData.notSaved = true;
                tmpTextContent = codeEditor.Text;
            }
        }

        private void OnChangePage(string pagePath)
        {
            if (ChangePage != null)
            {
                ChangePage(pagePath);
            }
        }

        /// <summary>
        /// Clearing first and then appending fires TextChanged twice, so notSaved is set here;
        /// OpenFileFunc clears it once the file is loaded.
        /// </summary>
        private void SetText(string content)
        {
            codeEditor.Text = "";
            codeEditor.Text += content;
        }

        private void OnSaveComplete()
        {
            // Raised only after SaveCodeAndCallBack has written the file.
            if (SaveComplete != null) SaveComplete();
        }

        private void OnGetSize()
        {
            if (GetSize != null) GetSize();
        }
    }
}
