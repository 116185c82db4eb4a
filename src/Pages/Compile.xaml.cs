using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// Compile.xaml 的交互逻辑
    /// </summary>
    public partial class Compile : UserControl
    {
        public delegate void SaveCodeHandler();
        /// <summary>
        /// SaveCodeAndCallBack is answered by the Editor with SaveComplete, after which the file
        /// is assembled and linked; SaveCodeEvent only has the Editor write the file.
        /// </summary>
        public static event SaveCodeHandler SaveCodeAndCallBack;
        public static event SaveCodeHandler SaveCodeEvent;

        public Compile()
        {
            InitializeComponent();
            Editor.SaveComplete += Editor_SaveComplete;
        }

        private void buttonCompile_Click(object sender, RoutedEventArgs e)
        {
            if (!FileOpened()) return;
            StaticData.saveFirstCall = true;
            OnSaveCodeAndCallBack();
        }

        private void Editor_SaveComplete()
        {
            StartDosBox(false);
        }

        private void buttonRun_Click(object sender, RoutedEventArgs e)
        {
            if (!FileOpened()) return;
            OnSaveCode();
            StartDosBox(true);
        }

        private static bool FileOpened()
        {
            if (StaticData.CurrentFileName == null || StaticData.CurrentFileName == "")
            {
                FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("当前未打开文件", "提示", MessageBoxButton.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes magic.conf's text and the commands for the current file to compile.conf in the
        /// working directory, and starts DOSBox with it: 'D:\code\hello.asm' mounts 'D:\code' as
        /// c: and runs 'masm hello;' and 'link hello;', then 'hello' when run is set.
        /// </summary>
        private void StartDosBox(bool run)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(StaticData.CurrentFileName);
            string conf = StaticData.confString
                + "mount c \"" + System.IO.Path.GetDirectoryName(StaticData.CurrentFileName) + "\"\r\n"
                + "c:\r\n"
                + "masm " + name + ";\r\n"
                + "link " + name + ";\r\n";
            if (run)
                conf += name + "\r\n";
            File.WriteAllText("compile.conf", conf);
            try
            {
                Process.Start("DOSBox.exe", "-conf compile.conf");
            }
            catch (Exception ex)
            {
                FirstFloor.ModernUI.Windows.Controls.ModernDialog.ShowMessage("DOSBox启动失败：\r\n" + ex.Message, "提示", MessageBoxButton.OK);
            }
        }

        private void OnSaveCodeAndCallBack()
        {
            if (SaveCodeAndCallBack != null)
            {
                SaveCodeAndCallBack();
            }
        }

        private void OnSaveCode()
        {
            if (SaveCodeEvent != null)
            {
                SaveCodeEvent();
            }
        }
    }
}
