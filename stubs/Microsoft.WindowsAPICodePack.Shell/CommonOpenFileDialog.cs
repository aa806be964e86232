// Stand-in for Microsoft.WindowsAPICodePack's common file dialog (not served): the open dialog that
// VPanelSettingsWindowViewModel uses as a folder picker, on the framework's Windows Forms folder dialog.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel,
    }

    public class CommonOpenFileDialog : IDisposable
    {
        public string InitialDirectory { get; set; }

        public bool IsFolderPicker { get; set; }

        /// <summary>The chosen folder.</summary>
        public string FileName { get; private set; }

        /// <summary>Asks for a folder, as its one caller sets IsFolderPicker.</summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory ?? string.Empty })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.SelectedPath;
            }
            return CommonFileDialogResult.Ok;
        }

        public void Dispose()
        {
        }
    }
}
