/*
 * Holds the state of the file-path prompt. The path starts in the user's documents folder and can
 * be edited by binding or by the view's browse dialog. OK or Cancel first closes the overlay and
 * then reports the path, or null, to the callback.
 */
using System;
using System.IO;
using System.Windows.Input;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared.FileManagement
{
    /// <summary>
    /// Asks for a file path, typed or picked in the view; OK passes it to the callback, Cancel passes null.
    /// </summary>
    public class FilePickerOverlayVM : AbstractOverlayVM
    {
        private readonly Action<string> mOnSelected;
        private string mFilePath;

        /// <param name="openExisting">True to pick an existing file to open, false to pick where to save.</param>
        public FilePickerOverlayVM(string prompt, FilePickerTypes fileType, bool openExisting, Action<string> onSelected, IDisplayManagerInfo info, string defaultFileName)
            : base(info)
        {
            this.mOnSelected = onSelected;
            this.Prompt = prompt;
            this.FileType = fileType;
            this.OpenExisting = openExisting;
            // A null default name gives the documents folder itself. For a name such as
            // "logs.zip", the path becomes that file in the documents folder.
            this.FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), defaultFileName ?? string.Empty);
            this.OkCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
                {
                    ExecuteDelegate = x => this.Close(this.FilePath)
                };
            this.CancelCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
                {
                    ExecuteDelegate = x => this.Close(null)
                };
        }

        public string Prompt { get; }

        public FilePickerTypes FileType { get; }

        public bool OpenExisting { get; }

        public string FilePath
        {
            get
            {
                return this.mFilePath;
            }

            set
            {
                this.mFilePath = value;
                // Raised so the text box shows a path set by the browse dialog.
                this.OnPropertyChanged("FilePath");
            }
        }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        private void Close(string filePath)
        {
            // The overlay is taken off the stack before the callback runs, so any overlay the
            // callback launches ends up on top. Marking it finished also makes a later Launch do
            // nothing.
            this.OnFinished();
            this.mOnSelected(filePath);
        }
    }
}
