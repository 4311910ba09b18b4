/// <summary>
/// 面板栈管理
/// </summary>
public class UIManager
{
    private static UIManager _instance;
    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UIManager();
            }
            return _instance;
        }
    }

    public void pushPanel(UIPanelType panelType)
    {
    }

    public void popPanel()
    {
    }

    public void ClearAllPanel()
    {
    }
}
