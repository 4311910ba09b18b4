// Stand-in for the Windows common file dialogs: sets the answer that the native Comdlg32.dll stand-in gives.
using System.Runtime.InteropServices;

public static class FileDialogAnswer
{
    [DllImport("Comdlg32.dll", CharSet = CharSet.Ansi)]
    static extern void SetDialogAnswer(string path);

    /// <summary>The path the next open or save dialog answers with ("" makes it answer false).</summary>
    public static void Set(string path) => SetDialogAnswer(path ?? "");
}
