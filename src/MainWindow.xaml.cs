/*
 * Hosts the IDE's pages and carries messages between them through static events and StaticData.
 * The constructor stops the process if the working directory path contains a certain folder name.
 * Otherwise it loads the saved file info, subscribes to the pages' static events, reads magic.conf
 * into StaticData.confString, shows the welcome page, applies the dark theme and starts the
 * version check on a separate thread. Pages that ask for a size, and window resizes, both compute
 * a size and broadcast it through MySizeChanged. On closing, unsaved work is saved through
 * SaveCodeEvent subscribers.
 */
using System;
using System.Text;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Drawing;
using System.Net;
using System.IO;
using Size = System.Drawing.Size;

using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Presentation;


namespace AssemblyLanguageIDE
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : ModernWindow
    {
        /// <summary>
        /// Raised only from OnSaveCode, when the user answers Yes at the unsaved-file prompt on
        /// closing.
        /// </summary>
        public static event SaveCodeHandler SaveCodeEvent;
        public delegate void SaveCodeHandler();

        private DispatcherTimer getSizeTimer;

        public MainWindow()
        {
            getSizeTimer = new DispatcherTimer();

            // IndexOf returns -1 only when the name is absent, so a match anywhere in the path
            // exits with code 1 before anything is loaded or shown.
            if (Environment.CurrentDirectory.IndexOf("Assembly_Language_IDE") != -1)
            {
                System.Windows.MessageBox.Show("为避免读取、写入文件出错，请将项目转移至非Assembly_Language_IDE文件夹下");
                Environment.Exit(1);
            }


            // This runs before the UI is built and before any page is navigated to.
            StaticData.loadInfo.Load();
            InitializeComponent();
            // These events are static, so each handler stays attached for the life of the process.
            Pages.CreateFile.CreateFileComplete += new Pages.CreateFile.CreateFileCompleteHandler(CreateFile_Complete);
            Pages.OpenFile.CreateFileComplete += new Pages.OpenFile.CreateFileCompleteHandler(CreateFile_Complete);
            Pages.Editor.ChangePage += new Pages.Editor.ChangePageHandler(ChangePage);
            Pages.OpenFile.ChangePage += new Pages.OpenFile.ChangePageHandler(ChangePage);
            Pages.RecentFiles.ChangePage += new Pages.RecentFiles.ChangePageHandler(ChangePage);
            Pages.Editor.GetSize += new Pages.Editor.GetSizeHandler(Editor_GetSize);
            Pages.RecentFiles.GetSize += new Pages.RecentFiles.GetSizeHandler(Editor_GetSize);

            // The file is read relative to the current directory; if it is missing, the
            // constructor throws. Each line gets "\r\n", so a non-empty result always ends with
            // one.
            StreamReader reader = new StreamReader("magic.conf", Encoding.Default);
            String line;
            while ((line = reader.ReadLine()) != null)
                StaticData.confString += line + "\r\n";
            reader.Close();

            ContentSource = new Uri("Pages/WelcomePage.xaml", UriKind.Relative);
            AppearanceManager.Current.ThemeSource = new Uri("/FirstFloor.ModernUI;component/Assets/ModernUI.Black.xaml", UriKind.Relative);
            // The network request and its parsing run off the constructor, so a slow connection
            // does not hold up showing the window.
            System.Threading.Thread checkVersionThread = new System.Threading.Thread(CheckVersion);
            checkVersionThread.Start();
            
        }

        #region Editor 中 编辑器控件自动填充 
        /// <summary>
        /// Lets the Editor and RecentFiles pages ask for the current size on demand; it computes
        /// the same value as mainWindow_SizeChanged.
        /// </summary>
        private void Editor_GetSize()
        {
            Size mainWindowSize;

            if (this.WindowState == WindowState.Maximized)
            {
                // When maximized, the size comes from the primary screen's bounds rather than this
                // window's Width and Height.
                int height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 250;

                mainWindowSize = new Size(width, height);
            }
            else
            {
                // The cast truncates, so a width of 800.6 becomes 800.
                mainWindowSize = new Size((int)(this.Width), (int)(this.Height));
            }
            OnSizeChanged(mainWindowSize);

        }
        #endregion

        #region 版本比较
        /// <summary>
        /// 版本比较
        /// </summary>
        private void CheckVersion()
        {
            // The body is empty, so the request is sent with ContentLength 0.
            String versionInfo = PostWebRequest("https://api.github.com/repos/zallatia/Assembly_Language_IDE/releases/latest", "", System.Text.Encoding.UTF8);
            // PostWebRequest returns the literal "error" on failure, and only then is this shown.
            if (versionInfo == "error")
            { 
                // Execution still falls through. GetContents on "error" finds no tags and throws,
                // and the empty catch ends the check.
                MessageBox.Show("网络连接错误", "提示"); 
            }
            try
            {
                String appVersion = GetContents(versionInfo, "tag_name");
                String latVersion = GetContents(versionInfo, "error");
                // Any parse failure, or a missing tag, lands in the empty catch, and no message is
                // shown.
                double iAppVersion = double.Parse(appVersion);
                double iLatVersion = double.Parse(latVersion);
                double versionInfoDouble = double.Parse(StaticData.version);
                // With version "0.3" and a tag of 0.4, 0.3 < 0.4 shows the update message, and the
                // return skips the second comparison.
                if (versionInfoDouble < iAppVersion)
                {
                    System.Windows.MessageBox.Show("发现新版本更新: v" + appVersion, "提示");
                    return;
                }
                if (versionInfoDouble < iLatVersion)
                {
                    System.Windows.MessageBox.Show("有新功能可用: v" + latVersion, "功能介绍");
                    return;
                }

            }
            catch { }
        }

        /// <summary>
        /// 从网页中获取标签的中间内容
        /// 输入内容content(一般为网页内的全部内容)
        /// 输入标签名labelname(例如想获得<title>titleName</title>，此处只需输入title即可)
        /// 返回标签中间的内容
        /// </summary>
        public string GetContents(string content, string labelname)
        {
            // Example: for "<tag_name>0.4</tag_name>", start = 0 + 8 + 2 = 10 and end = 13, so
            // Substring(10, 3) gives "0.4". If either tag is absent, IndexOf yields -1 and
            // Substring throws.
            int start = content.IndexOf("<" + labelname + ">") + labelname.Length + 2, end = content.IndexOf("</" + labelname + ">");
            return content.Substring(start, end - start);
        }

        #endregion

        #region 一些函数
        /// <summary>
        /// Handles completion from both CreateFile and OpenFile by returning to the welcome page;
        /// sender and arguments are not read.
        /// </summary>
        private void CreateFile_Complete(object sender, EventArgs e)
        {
            ContentSource = new Uri("Pages/WelcomePage.xaml", UriKind.Relative);
        }

        /// <summary>
        /// The null check keeps the call from throwing when nothing is subscribed. In that case
        /// nothing is saved, but Closing still clears the flags.
        /// </summary>
        private void OnSaveCode()
        {
            if (SaveCodeEvent != null)
            {
                SaveCodeEvent();
            }
        }

        private void ChangePage(string pagePath)
        {
            ContentSource = new Uri(pagePath, UriKind.Relative);
        }
        /// <summary>
        /// The prompt appears only when both isEditing and notSaved are set; otherwise the window
        /// closes without asking.
        /// </summary>
        private void mainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (StaticData.isEditing && StaticData.notSaved)
            {
                MessageBoxResult mbr = ModernDialog.ShowMessage("当前文件未保存，是否保存该文件", "功能介绍", MessageBoxButton.YesNoCancel);
                if (mbr == MessageBoxResult.Yes)
                {
                    //保存该文件
                    OnSaveCode();
                    // Runs after the save handlers, which are called synchronously, so the shared
                    // state is reset only once they return.
                    StaticData.CurrentFileName = "";
                    StaticData.isEditing = false;
                    StaticData.notSaved = false;
                }
                else if (mbr == MessageBoxResult.No)
                {
                    StaticData.CurrentFileName = "";
                    StaticData.isEditing = false;
                    StaticData.notSaved = false;
                }
                else if (mbr == MessageBoxResult.Cancel)
                {
                    // Cancelling the Closing event keeps the window open with the editing state
                    // untouched.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// POST通讯协议访问Internet
        /// </summary>
        /// <param name="postUrl">访问URL</param>
        /// <param name="paramData">参数</param>
        /// <param name="dataEncode">编码格式</param>
        /// <returns></returns>
        public string PostWebRequest(string postUrl, string paramData, Encoding dataEncode)
        {
            string ret = string.Empty;
            try
            {
                byte[] byteArray = dataEncode.GetBytes(paramData); //转化  
                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";
                webReq.ContentLength = byteArray.Length;
                Stream newStream = webReq.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);//写入参数  
                newStream.Close();
                HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.Default);
                ret = sr.ReadToEnd();
                sr.Close();
                response.Close();
                newStream.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Any failure, from building the request to reading the response, is reported to
                // callers only as this sentinel string.
                return "error";
            }
            return ret;//返回Json数据  

        }
        #endregion

        #region 比较大窗口改变的事
        public delegate void MySizeChangedHandler(Size mainWindowSize);

        /// <summary>
        /// Static, so subscribers receive sizes from whichever MainWindow raises it.
        /// </summary>
        public static event MySizeChangedHandler MySizeChanged;

        private void OnSizeChanged(Size mainWindowSize)
        {
            if (MySizeChanged != null)
                MySizeChanged(mainWindowSize);
        }

        /// <summary>
        /// Computes the size exactly as Editor_GetSize does, so pages get the same value whether
        /// the window resized or they asked.
        /// </summary>
        private void mainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size mainWindowSize;

            if (this.WindowState == WindowState.Maximized)
            {
                int height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 250;

                mainWindowSize = new Size(width, height);
            }
            else
            {
                mainWindowSize = new Size((int)(this.Width), (int)(this.Height));
            }
            OnSizeChanged(mainWindowSize);
        }
        #endregion
    }
}
