/*
 * Opens assembly files chosen in a file dialog or from the recent-files list. Before opening,
 * JudgeSaved offers to save or discard unsaved edits, or to cancel. OpenFileFunc reads the file
 * into StaticData.openedString, starts Editor.timer and raises SetText, so the Editor shows the
 * text. It then records the file in the recent-file dictionary and saves that dictionary. The page
 * does none of the saving or clearing itself: it raises static events that Editor handles.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    ///     Interaction logic for OpenFile.xaml
    /// </summary>
    public partial class OpenFile : UserControl
    {
        public delegate void ChangePageHandler(string pagePath);

        public delegate void ClearCodeHandler();

        public delegate void CreateFileCompleteHandler(object sender, EventArgs e);

        public delegate void ListAddHandler(string key);

        public delegate void SaveCodeHandler();

        public delegate void SetTextHandler(string content);

        public OpenFile()
        {
            InitializeComponent();
            RecentFiles.OpenFileEvent += RecentFiles_OpenFileEvent;
            // Clearing isInit here stops Editor's constructor from redirecting on later
            // constructions; the two navigations run in order, leaving the editor page shown.
            if (StaticData.isInit)
            {
                StaticData.isInit = false;
                OnChangePage("/Pages/CreateFile.xaml");
                OnChangePage("/Pages/Editor.xaml");
            }
        }

        private void RecentFiles_OpenFileEvent(string filePath)
        {
            // JudgeSaved returns false only when the user chose Cancel, and the file is then left
            // unopened.
            if (!JudgeSaved()) return;
            OpenFileFunc(filePath);
            Console.WriteLine("打开：{0}", filePath);
        }

        private void buttonOpenFile_Click(object sender, RoutedEventArgs e)
        {
            if (!JudgeSaved()) return;
            // The dialog result is ignored: on cancel FileName stays empty, and OpenFileFunc turns
            // an empty path into navigation to the create-file page.
            var dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = "ASM文件(*.asm)|*.asm";
            dlg.ShowDialog();
            string filePath = dlg.FileName;
            OpenFileFunc(filePath);
        }

        public static bool JudgeSaved()
        {
            // A prompt appears only when a file is open and has unsaved edits; otherwise the
            // method goes straight to the navigation below and returns true.
            if (StaticData.isEditing && StaticData.notSaved)
            {
                MessageBoxResult result = ModernDialog.ShowMessage("未保存，是否进行保存？", "提示", MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Yes)
                {
                    // The save runs before CurrentFileName is cleared, because the Editor's
                    // SaveCode writes to that name.
                    OnSaveCode();
                    StaticData.CurrentFileName = "";
                    StaticData.isEditing = false;
                    StaticData.notSaved = false;
                    OnClearCode();
                }
                else if (result == MessageBoxResult.No)
                {
                    StaticData.CurrentFileName = "";
                    StaticData.isEditing = false;
                    StaticData.notSaved = false;
                    OnClearCode();
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    // Cancel raises CreateFileComplete with a new placeholder sender and does not
                    // navigate; any other dialog result falls through and returns true.
                    OnCreateFileComplete(new object(), new EventArgs());
                    return false;
                }
            }
            // Every path that returns true, including the one with no prompt, raises navigation to
            // the save-file page first.
            OnChangePage("/Pages/SaveFile.xaml");
            return true;
        }

        public static void OpenFileFunc(string filePath)
        {
            // An empty path, such as one from a cancelled dialog, sends the user to the
            // create-file page instead of reporting an error.
            if (filePath != "")
            {
                if (File.Exists(filePath))
                {
                    // openedString is set before the timer starts and before SetText runs, so the
                    // first Timer_Tick compares the editor against the new text.
                    StaticData.CurrentFileName = filePath;
                    string text = File.ReadAllText(StaticData.CurrentFileName);
                    StaticData.openedString = text;
                    Editor.timer.Start();
                    OnSetText(text);
                    StaticData.isEditing = true;
                    // Loading the text marks it changed in the editor; the file as read is saved.
                    StaticData.notSaved = false;
                    // The key is the file name without its extension, so "dir1/prog.asm" and
                    // "dir2/prog.asm" share the key "prog". The later path replaces the earlier
                    // one, and ListAdd is raised only for a new key.
                    string fileName = Path.GetFileNameWithoutExtension(filePath);
                    if (StaticData.loadInfo.fileDic.ContainsKey(fileName))
                    {
                        StaticData.loadInfo.fileDic[fileName] = filePath;
                    }
                    else
                    {
                        StaticData.loadInfo.fileDic.Add(fileName, filePath);
                        OnListAdd(fileName);
                    }
                    // The dictionary is saved after every successful open, whether an entry was
                    // added or updated.
                    StaticData.loadInfo.Save();
                }
                else
                {
                    ModernDialog.ShowMessage("打开文件失败", "打开失败", MessageBoxButton.OK);
                }
            }
            else
            {
                OnChangePage("/Pages/CreateFile.xaml");
            }
        }


        /// <summary>
        /// Static, so other pages subscribe once without holding this page; each raiser below does
        /// nothing when no handler is attached.
        /// </summary>
        public static event SetTextHandler SetText;
        public static event CreateFileCompleteHandler CreateFileComplete;
        public static event ChangePageHandler ChangePage;
        public static event SaveCodeHandler SaveCodeEvent;
        public static event ClearCodeHandler ClearCodeEvent;
        public static event ListAddHandler ListAdd;

        private static void OnSetText(string content)
        {
            if (SetText != null)
            {
                SetText(content);
            }
        }

        private static void OnCreateFileComplete(object sender, EventArgs e)
        {
            if (CreateFileComplete != null)
            {
                CreateFileComplete(sender, e);
            }
        }

        private static void OnSaveCode()
        {
            if (SaveCodeEvent != null)
            {
                SaveCodeEvent();
            }
        }

        private static void OnClearCode()
        {
            if (ClearCodeEvent != null)
            {
                ClearCodeEvent();
            }
        }

        private static void OnChangePage(string pagePath)
        {
            if (ChangePage != null) ChangePage(pagePath);
        }

        private static void OnListAdd(string key)
        {
            if (ListAdd != null) ListAdd(key);
        }
    }
}
