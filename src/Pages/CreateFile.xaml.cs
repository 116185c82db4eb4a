/*
 * Creates a new, empty .asm file from a folder and a name the user enters, and reports to the rest
 * of the program through static events. Before creating, it offers to save or drop unsaved edits,
 * raising SaveCodeEvent and ClearCodeEvent so that listeners handle the editor text. Once the file
 * exists, the shared StaticData state is updated: the current file name, the editing flag, and the
 * name-to-path dictionary in loadInfo. It then calls loadInfo.Save and raises CreateFileComplete.
 * Because the events are static, every subscriber hears raises from any instance.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// CreateFile.xaml 的交互逻辑
    /// </summary>
    public partial class CreateFile : UserControl
    {
        /// <summary>
        /// CreateFileComplete is raised after a successful creation and when the unsaved-changes
        /// prompt is cancelled, but not when validation or file creation fails.
        /// </summary>
        public delegate void CreateFileCompleteHandler(object sender, EventArgs e);
        public static event CreateFileCompleteHandler CreateFileComplete;

        public delegate void SaveCodeHandler();
        public static event SaveCodeHandler SaveCodeEvent;

        public delegate void ClearCodeHandler();
        public static event ClearCodeHandler ClearCodeEvent;

        /// <summary>
        /// ListAdd carries the extension-less file name and is raised only when that name is new to
        /// loadInfo.fileDic.
        /// </summary>
        public delegate void ListAddHandler(string key);
        public static event ListAddHandler ListAdd;

        public CreateFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the chosen folder plus a trailing backslash into the path box; a new dialog that is
        /// cancelled leaves SelectedPath empty, so the box keeps its text.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.ShowDialog();
            if (!string.IsNullOrEmpty(fbd.SelectedPath))
            {
                textBoxPath.Text = fbd.SelectedPath + "\\";
            }
        }

        private void buttonCreateFile_Click(object sender, RoutedEventArgs e)
        {
            // Only an open file with unsaved edits prompts: Yes saves, then resets the file state
            // and clears the editor; No does the same without saving; Cancel raises
            // CreateFileComplete and stops without creating anything.
            if (StaticData.isEditing && StaticData.notSaved)
            {
                MessageBoxResult res = FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("当前文件未保存，是否保存？", "提示", MessageBoxButton.YesNoCancel);
                if (res == MessageBoxResult.Yes)
                {
                    // The save is raised while CurrentFileName still names the open file; it is
                    // cleared only afterwards.
                    OnSaveCode();
                    StaticData.CurrentFileName = "";
                    StaticData.isEditing = false;
                    StaticData.notSaved = false;
                    OnClearCode();
                }
                else if (res == MessageBoxResult.No)
                {
                    StaticData.CurrentFileName = "";
                    StaticData.isEditing = false;
                    StaticData.notSaved = false;
                    OnClearCode();
                }
                else if (res == MessageBoxResult.Cancel)
                {
                    OnCreateFileComplete(this, new EventArgs());
                    return;
                }
            }

            // Only exactly empty text is rejected here, so a name or path made of spaces passes
            // these checks.
            if (textBoxFileName.Text == "")
            {
                FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("请输入文件名", "提示", MessageBoxButton.OK);
                return;
            }

            if (textBoxPath.Text == "")
            {
                FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("请输入存储路径", "提示", MessageBoxButton.OK);
                return;
            }

            // CreateDirectory also makes any missing parent folders; a failure shows the exception
            // message and stops before any state changes.
            if (!Directory.Exists(textBoxPath.Text))
            {
                try
                {
                    Directory.CreateDirectory(textBoxPath.Text);
                }
                catch (Exception ex)
                {
                    FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("文件存储失败：\r\n" + ex.Message, "提示", MessageBoxButton.OK);
                    return;
                }
            }

            // Path.Combine adds the separator when the path text has none: 'D:\code' and 'hello'
            // give 'D:\code\hello.asm'.
            string filePath = System.IO.Path.Combine(textBoxPath.Text, textBoxFileName.Text + ".asm");
            // Any answer but Yes stops; on Yes, FileMode.Create below truncates the existing file
            // to zero length.
            if (File.Exists(filePath))
            {
                MessageBoxResult res = FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("当前文件已存在，是否覆盖？", "提示", MessageBoxButton.YesNo);
                if (res != MessageBoxResult.Yes)
                    return;
            }
            try
            {
                StaticData.OutputStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            }
            catch (Exception ex)
            {
                FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("文件存储失败：\r\n" + ex.Message, "提示", MessageBoxButton.OK);
                return;
            }
            // The stream is closed at once, leaving just an empty file on disk for the editor to
            // write into later.
            StaticData.OutputStream.Close();

            // The new name is taken only once the file exists, so an open file keeps its own name
            // when creation stops above.
            StaticData.CurrentFileName = filePath;
            // notSaved is not touched here, so it keeps its earlier value (false after either
            // prompt answer).
            StaticData.isEditing = true;
            OnClearCode();
            // The key drops folder and extension, so 'D:\a\hello.asm' and 'D:\b\hello.asm' share
            // the key 'hello', and the later path replaces the earlier one without raising
            // ListAdd.
            string key = System.IO.Path.GetFileNameWithoutExtension(filePath);
            if (StaticData.loadInfo.fileDic.ContainsKey(key))
            {
                StaticData.loadInfo.fileDic[key] = filePath;
            }
            else
            {
                StaticData.loadInfo.fileDic.Add(key, filePath);
                OnListAdd(key);
            }
            // loadInfo.Save is called after every dictionary change, before completion is
            // reported.
            StaticData.loadInfo.Save();
            OnCreateFileComplete(this, new EventArgs());
        }

        /// <summary>
        /// Each On helper raises its event only when it has subscribers, avoiding a
        /// NullReferenceException when nobody listens.
        /// </summary>
        private void OnCreateFileComplete(object sender, EventArgs e)
        {
            if (CreateFileComplete != null)
            {
                CreateFileComplete(sender, e);
            }
        }

        private void OnSaveCode()
        {
            if (SaveCodeEvent != null)
            {
                SaveCodeEvent();
            }
        }

        private void OnClearCode()
        {
            if(ClearCodeEvent != null)
            {
                ClearCodeEvent();
            }
        }

        private static void OnListAdd(string key)
        {
            if (ListAdd != null)
                ListAdd(key);
        }
    }
}
