/*
 * Opens the chosen entry panel through CommandManager on Start and sends a clear-all-panels
 * command when destroyed.
 */
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    [Header("入口面板")]
    public UIPanelType type;


    void Start()
    {
        // 根据我们的入口面板
        // 得到面板，让我们的面板管理器管理
        CommandManager.Instance.SendCommand(CommandType_UI.Open, type);
    }

    void Update()
    {

    }

    private void OnDestroy()
    {
        CommandManager.Instance.SendCommand(CommandType_UI.ClearAllPanel, type);
    }
}
