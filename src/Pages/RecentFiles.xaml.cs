/*
 * Backs a page listing recent files from StaticData.loadInfo.fileDic, showing each key in a list
 * box and the stored path of the selected key in a text block. ListAdd events from OpenFile,
 * SaveFile and CreateFile append keys, and MainWindow's MySizeChanged event rescales the control.
 * Buttons open the selected path, remove its entry, delete the file from disk or clear the list.
 * Each removal updates fileDic, calls Save and keeps the list, controls grid and no-files label in
 * step.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace AssemblyLanguageIDE.Pages
{
    /// <summary>
    /// Логика взаимодействия для RecentFiles.xaml
    /// </summary>
    public partial class RecentFiles : UserControl
    {
        public delegate void OpenFileHandler(string filePath);
        public delegate void ChangePageHandler(string pagePath);
        public delegate void GetSizeHandler();

        /// <summary>
        /// These events are static, so subscribers attach to the class rather than to an instance.
        /// The On* helpers below raise them and skip the call when no handler is attached.
        /// </summary>
        public static event OpenFileHandler OpenFileEvent;
        public static event ChangePageHandler ChangePage;
        public static event GetSizeHandler GetSize;

        public RecentFiles()
        {
            InitializeComponent();

            // These subscriptions to static events are made per instance, so each constructed
            // RecentFiles adds its own handlers.
            OpenFile.ListAdd += ListAdd;
            SaveFile.ListAdd += ListAdd;
            CreateFile.ListAdd += ListAdd;

            MainWindow.MySizeChanged += MainWindow_MySizeChanged;

            foreach (KeyValuePair<string, string> filePair in StaticData.loadInfo.fileDic)
            {
                listBoxFiles.Items.Add(filePair.Key);
            }
            // Selecting the first key raises SelectionChanged, which fills textBlockPath with that
            // key's stored path.
            listBoxFiles.SelectedIndex = 0;
            if (listBoxFiles.Items.Count == 0)
            {
                controlsGrid.Visibility = Visibility.Hidden;
                labelNoFiles.Visibility = Visibility.Visible;
                listBoxFiles.Visibility = Visibility.Hidden;
            }

            // GetSize is raised only after the MySizeChanged subscription above, so a size
            // reported back through that event reaches MainWindow_MySizeChanged.
            OnGetSize();
        }

        private void MainWindow_MySizeChanged(System.Drawing.Size mainWindowSize)
        {
            int mainWindowWidth = mainWindowSize.Width;
            int mainWindowHeight = mainWindowSize.Height;

            // The control keeps a fixed share of the main window: 0.875 of its width and about
            // 0.821 of its height. A 1400 by 840 window gives 1225 by 690, and 1200 by 720 gives
            // 1050 by about 591.4.
            double widthCoefficient = 1225.0 / 1400.0;
            double heightCoefficient = 690.0 / 840.0;

            Width = mainWindowWidth * widthCoefficient;
            Height = mainWindowHeight * heightCoefficient;
        }

        private void ListAdd(string key)
        {
            listBoxFiles.Items.Add(key);
            // Adding a key undoes the empty-list state set by the constructor, RemoveFromList or
            // buttonClear_Click.
            if (listBoxFiles.Items.Count != 0)
            {
                controlsGrid.Visibility = Visibility.Visible;
                labelNoFiles.Visibility = Visibility.Hidden;
                listBoxFiles.Visibility = Visibility.Visible;
            }
        }

        private void listBoxFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var key = (string)listBoxFiles.SelectedValue;
            // SelectedValue is null when no row is selected, for example after the last row is
            // removed; textBlockPath then keeps its previous text.
            if (key == null) return;

            // The indexer throws KeyNotFoundException if the listed key is not in fileDic.
            string filePath = StaticData.loadInfo.fileDic[key];
            textBlockPath.Text = filePath;
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult mr = ModernDialog.ShowMessage("Do you actually want to remove all files from open list?", "Clear files list", MessageBoxButton.YesNo);
            if (mr == MessageBoxResult.No) return;

            listBoxFiles.Items.Clear();
            // The dictionary is replaced rather than cleared, and Save then writes the empty list.
            StaticData.loadInfo.fileDic = new Dictionary<string, string>();
            StaticData.loadInfo.Save();
            controlsGrid.Visibility = Visibility.Hidden;
            labelNoFiles.Visibility = Visibility.Visible;
            listBoxFiles.Visibility = Visibility.Hidden;
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            string filePath = textBlockPath.Text;
            // The path comes from textBlockPath, which holds the last selected entry's path. A
            // missing file leads to an offer to remove its entry instead of opening it.
            if (!File.Exists(filePath))
            {
                MessageBoxResult mr = ModernDialog.ShowMessage("File does not exist any more. Remove this file from the list?", "Clear files list", MessageBoxButton.YesNo);
                if (mr == MessageBoxResult.Yes) RemoveFromList(Path.GetFileNameWithoutExtension(filePath));
                return;
            }
            
            // Opening stops here when OpenFile.JudgeSaved returns false.
            if (!OpenFile.JudgeSaved()) return;

            // The page change goes to ChangePage subscribers before OpenFile.OpenFileFunc receives
            // the path.
            OnChangePage("/Pages/OpenFile.xaml");
            OpenFile.OpenFileFunc(filePath);
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult mr = ModernDialog.ShowMessage("Do you actually want to remove the selected file from the list?", "Clear files list", MessageBoxButton.YesNo);
            if (mr == MessageBoxResult.Yes)
            {
                RemoveFromList((string)listBoxFiles.SelectedValue);
            }
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            string filePath = textBlockPath.Text;
            MessageBoxResult mr = ModernDialog.ShowMessage("Do you actually want to delete the selected file from the computer?", "Clear files list", MessageBoxButton.YesNo);
            if (mr == MessageBoxResult.Yes)
            {
                // The file's existence is checked only after the delete is confirmed. A missing
                // file gets the same removal offer as in buttonOpen_Click.
                if (!File.Exists(filePath))
                {
                    MessageBoxResult mr2 = ModernDialog.ShowMessage("File does not exist any more. Remove this file from the list?", "Clear files list", MessageBoxButton.YesNo);
                    if (mr2 == MessageBoxResult.Yes) RemoveFromList(Path.GetFileNameWithoutExtension(filePath));
                    return;
                }
                File.Delete(filePath);
                RemoveFromList((string)listBoxFiles.SelectedValue);
            }
        }

        private void RemoveFromList(string key)
        {
            // Files added to an empty list are not selected, so then there is no row to remove.
            if (listBoxFiles.SelectedIndex == -1) return;
            // fileDic is updated and saved by key, while the list row removed is the one at
            // SelectedIndex.
            StaticData.loadInfo.fileDic.Remove(key);
            StaticData.loadInfo.Save();
            listBoxFiles.Items.RemoveAt(listBoxFiles.SelectedIndex);
            // Reselecting the first row makes textBlockPath show a remaining entry's path.
            listBoxFiles.SelectedIndex = 0;
            if (listBoxFiles.Items.Count == 0)
            {
                controlsGrid.Visibility = Visibility.Hidden;
                labelNoFiles.Visibility = Visibility.Visible;
                listBoxFiles.Visibility = Visibility.Hidden;
            }
        }

        private void OnOpenFile(string filePath)
        {
            // The null check avoids a NullReferenceException when no handler is attached.
            if (OpenFileEvent != null) OpenFileEvent(filePath);
        }

        private void OnChangePage(string path)
        {
            if (ChangePage != null) ChangePage(path);
        }

        private void OnGetSize()
        {
            if (GetSize != null) GetSize();
        }
    }
}
