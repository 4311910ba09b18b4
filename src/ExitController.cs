/*
 * Asks before quitting: once init has run, the back key (Escape) opens ExternalTool's message box,
 * and the answer "O" quits the application.
 */
using UnityEngine;

public class ExitController : SingletonMonoBehaviour<ExitController>
{
    private bool isInited;

    public void init()
    {
        isInited = true;
    }

    void Update()
    {
        if (isInited && Input.GetKeyDown(KeyCode.Escape))
        {
            ExternalTool.Instance.ShowMsgBox("确定退出游戏吗？", isOK =>
            {
                if (isOK)
                {
                    Application.Quit();
                }
            });
        }
    }
}
