/*
 * Keeps the debug UI's panels on a stack. pushPanel makes a panel once, under the UIRoot, from the
 * path that the UIPanelType list (Resources/Data/UIPanelType) records for its type, pauses the
 * panel on top and enters the new one; popPanel exits the top panel, removes it from the screen and
 * resumes the one below; ClearAllPanel exits and removes them all. A removed panel's next push
 * makes it anew.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager
{
    [System.Serializable]
    private class UIPanelInfoList
    {
        public List<UIPanelInfo> infoList;
    }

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

    private readonly Dictionary<UIPanelType, string> panelPathDict = new Dictionary<UIPanelType, string>();
    private readonly Dictionary<UIPanelType, BasePanel> panelDict = new Dictionary<UIPanelType, BasePanel>();
    private readonly Stack<BasePanel> panelStack = new Stack<BasePanel>();

    private UIManager()
    {
        TextAsset text = Resources.Load<TextAsset>("Data/UIPanelType");
        foreach (UIPanelInfo info in JsonUtility.FromJson<UIPanelInfoList>(text.text).infoList)
        {
            panelPathDict[info.panelType] = info.path;
        }
    }

    public void pushPanel(UIPanelType panelType)
    {
        if (panelStack.Count > 0)
        {
            panelStack.Peek().onPause();
        }
        BasePanel panel = GetPanel(panelType);
        panel.onEnter();
        panelStack.Push(panel);
    }

    public void popPanel()
    {
        if (panelStack.Count == 0) return;
        Exit(panelStack.Pop());
        if (panelStack.Count > 0)
        {
            panelStack.Peek().onResume();
        }
    }

    public void ClearAllPanel()
    {
        while (panelStack.Count > 0)
        {
            Exit(panelStack.Pop());
        }
    }

    private static void Exit(BasePanel panel)
    {
        panel.onExit();
        Object.Destroy(panel.gameObject);
    }

    /// <summary>The panel of the type, made from its view the first time (again if it was destroyed).</summary>
    private BasePanel GetPanel(UIPanelType panelType)
    {
        if (panelDict.TryGetValue(panelType, out BasePanel panel) && panel != null)
        {
            return panel;
        }
        GameObject prefab = Resources.Load<GameObject>(panelPathDict[panelType]);
        UIRoot root = Object.FindObjectOfType<UIRoot>();
        panel = Object.Instantiate(prefab, root != null ? root.transform : null, false).GetComponent<BasePanel>();
        panelDict[panelType] = panel;
        return panel;
    }
}
