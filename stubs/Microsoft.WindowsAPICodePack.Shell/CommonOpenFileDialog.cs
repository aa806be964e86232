// Stand-in for Microsoft.WindowsAPICodePack's common file dialog (not served): the open dialog that
// VPanelSettingsWindowViewModel uses as a folder picker, on the framework's Windows Forms dialogs.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel,
    }

    public class CommonOpenFileDialog : IDisposable
    {
        public string InitialDirectory { get; set; }

        public bool IsFolderPicker { get; set; }

        /// <summary>The chosen folder (as a folder picker) or file.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            var folderDialog = IsFolderPicker ? new FolderBrowserDialog { SelectedPath = InitialDirectory ?? string.Empty } : null;
            var fileDialog = IsFolderPicker ? null : new OpenFileDialog { InitialDirectory = InitialDirectory ?? string.Empty };
            using (CommonDialog dialog = (CommonDialog)folderDialog ?? fileDialog)
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
            }
            FileName = folderDialog?.SelectedPath ?? fileDialog.FileName;
            return CommonFileDialogResult.Ok;
        }

        public void Dispose()
        {
        }
    }
}
