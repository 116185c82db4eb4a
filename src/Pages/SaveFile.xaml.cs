/*
 * Saves the open file in place or under a new name, leaving the actual writing to listeners of the
 * static SaveCodeEvent and SaveAs events. Both actions need a current file name in StaticData.
 * When they succeed, they start a timer pair: after one second a success tip appears, and a second
 * later it is cleared. Save As also makes the chosen path the current file, records it in the
 * loadInfo name-to-path dictionary (raising ListAdd for a new name), and calls loadInfo.Save.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using System.Windows.Threading;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// SaveFile.xaml 的交互逻辑
    /// </summary>
    public partial class SaveFile : UserControl
    {
        /// <summary>
        /// startTimer waits one second, shows tipString and hands off to stopTimer, which clears
        /// the tip a second later; each stops itself, so each fires once per start.
        /// </summary>
        private DispatcherTimer startTimer = new DispatcherTimer();
        private DispatcherTimer stopTimer = new DispatcherTimer();
        public delegate void SaveCodeHandler();
        public static event SaveCodeHandler SaveCodeEvent;

        public delegate void SaveAsHandler(string filePath);
        public static event SaveAsHandler SaveAs;

        public delegate void ListAddHandler(string key);
        public static event ListAddHandler ListAdd;

        /// <summary>
        /// The same tip text is shown after both Save and Save As.
        /// </summary>
        private string tipString = "保存成功";

        public SaveFile()
        {
            InitializeComponent();
            startTimer.Interval = TimeSpan.FromMilliseconds(1000);
            startTimer.Tick += new EventHandler(StartTimer_Tick);
            stopTimer.Interval = TimeSpan.FromMilliseconds(1000);
            stopTimer.Tick += new EventHandler(StopTimer_Tick);
        }

        private void StopTimer_Tick(object sender, EventArgs e)
        {
            textBlockSaveTip.Text = "";
            stopTimer.Stop();
        }

        private void StartTimer_Tick(object sender, EventArgs e)
        {
            textBlockSaveTip.Text = tipString;
            stopTimer.Start();
            startTimer.Stop();
        }

        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // With no open file, a message is shown and nothing is raised or saved.
            if (StaticData.CurrentFileName == null || StaticData.CurrentFileName == "")
            {
                FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("当前未打开文件", "提示", MessageBoxButton.OK);
                return;
            }

            // Recovers the folder as the text before the file name: 'D:\code\hello.asm' gives
            // 'hello.asm', index 8, folder 'D:\code\'.
            string fileName = System.IO.Path.GetFileName(StaticData.CurrentFileName);
            int tempIndex = StaticData.CurrentFileName.LastIndexOf(fileName);
            string filePath = StaticData.CurrentFileName.Substring(0, tempIndex);
            // Only the folder is recreated if it has gone missing; writing the file itself is left
            // to SaveCodeEvent listeners.
            if (!Directory.Exists(filePath))
            {
                try
                {
                    Directory.CreateDirectory(filePath);
                }
                catch (Exception ex)
                {
                    FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("文件存储失败：\r\n" + ex.Message, "提示", MessageBoxButton.OK);
                    return;
                }
            }

            OnSaveCode();

            // The tip timer starts as soon as the save event returns.
            startTimer.Start();
        }

        private void OnSaveCode()
        {
            if (SaveCodeEvent != null)
            {
                SaveCodeEvent();
            }
        }

        private void buttonSaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (StaticData.CurrentFileName == null || StaticData.CurrentFileName == "")
            {
                FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("当前未打开文件", "提示", MessageBoxButton.OK);
            }
            else
            {
                // The filter limits the dialog to .asm files, and RestoreDirectory puts the
                // working directory back after the dialog closes.
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.Filter = "ASM文件(*.asm)|*.asm";
                saveFileDialog.ShowDialog();

                string fileName = saveFileDialog.FileName;
                // A cancelled dialog leaves FileName empty, so nothing changes.
                if (fileName == "")
                    return;
                // SaveAs is raised before CurrentFileName changes, so listeners still see the old
                // name in StaticData.
                OnSaveAs(fileName);
                StaticData.CurrentFileName = fileName;
                // The key is the name without folder or extension, so an existing key is repointed
                // to the new path; for a new key, ListAdd is raised before the key is added to the
                // dictionary.
                string key = System.IO.Path.GetFileNameWithoutExtension(fileName);
                if (StaticData.loadInfo.fileDic.ContainsKey(key))
                {
                    StaticData.loadInfo.fileDic[key] = fileName;
                }
                else
                {
                    OnListAdd(key);
                    StaticData.loadInfo.fileDic.Add(key, fileName);
                }
                StaticData.loadInfo.Save();
                startTimer.Start();
            }
        }

        /// <summary>
        /// These helpers raise their event only when it has subscribers, so a page with no
        /// listeners does not throw.
        /// </summary>
        private void OnSaveAs(string filePath)
        {
            if (SaveAs != null)
                SaveAs(filePath);
        }

        private static void OnListAdd(string key)
        {
            if (ListAdd != null)
                ListAdd(key);
        }
    }
}
