using System.Runtime.InteropServices;
/// <summary>
/// 操作结构体
/// </summary>

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class SaveFileDlg : ChinarFileDlog
{
  
}
