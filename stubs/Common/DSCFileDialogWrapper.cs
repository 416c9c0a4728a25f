// Stand-in for torneTec.Common.DSCFileDialogWrapper (not available): a file dialog wrapper over WinForms' Open/SaveFileDialog.
using System.Collections.Generic;
using System.Windows.Forms;

namespace torneTec.Common;

public class DSCFileDialogWrapper
{
    private FileDialog dialog;

    /// <summary>Creates the dialog: an open dialog when <paramref name="open"/>, else a save dialog.</summary>
    public void CreateFileDialog(bool open, string filter, bool multiSelect, string title)
    {
        dialog?.Dispose();
        dialog = open ? new OpenFileDialog { Multiselect = multiSelect } : new SaveFileDialog();
        dialog.Filter = filter;
        dialog.Title = title;
    }

    /// <summary>The files chosen in the last ShowDialog (empty when none).</summary>
    public IEnumerable<string> SelectedFiles => dialog?.FileNames ?? new string[0];

    public DialogResult ShowDialog() => dialog?.ShowDialog() ?? DialogResult.None;
}
