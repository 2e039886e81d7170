/*
 * Code-behind for the file-path prompt. Browse opens the system open or save dialog, seeded from
 * the view model's current path. A confirmed choice is written back to the view model.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace ToolControlGUI.Shared.FileManagement
{
    public partial class FilePickerOverlayView : UserControl
    {
        public FilePickerOverlayView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets the user pick the path in the system's file dialog, starting from the typed one.
        /// </summary>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            FilePickerOverlayVM vm = DataContext as FilePickerOverlayVM;
            // Nothing happens unless the view is bound to a file-picker view model.
            if (vm == null)
            {
                return;
            }

            FileDialog dialog = vm.OpenExisting ? new OpenFileDialog() : (FileDialog)new SaveFileDialog();
            dialog.Title = vm.Prompt;
            dialog.FileName = Path.GetFileName(vm.FilePath);
            // For example, "C:\Docs\a.zip" splits into the file name "a.zip" and the start folder
            // "C:\Docs".
            dialog.InitialDirectory = Path.GetDirectoryName(vm.FilePath);
            dialog.Filter = vm.FileType == FilePickerTypes.Diagnostics ? "Zip files (*.zip)|*.zip" : "All files (*.*)|*.*";
            // ShowDialog returns a nullable bool. If the user cancels, the typed path is left
            // unchanged.
            if (dialog.ShowDialog() == true)
            {
                vm.FilePath = dialog.FileName;
            }
        }
    }
}
