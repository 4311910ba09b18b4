/*
 * Reached as one shared instance through SingletonMonoBehaviour.Instance, it turns a folder path
 * into a file URL for the platform to open.
 */
using UnityEngine;

/// <summary>
/// 编辑器工具：在系统的文件管理器中打开目录（交给 Application.OpenURL）。
/// </summary>
public class EditorEx : SingletonMonoBehaviour<EditorEx>
{
    public void OpenDirectory(string path)
    {
        Application.OpenURL("file://" + path);
    }
}
