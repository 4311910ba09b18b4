/*
 * Button handlers that pop the top UIManager panel, or parse a string into UIPanelType and push
 * that panel.
 */
using UnityEngine;

public class CombatPanel : BasePanel
{
    void Start()
    {
        
    }

    public void OnClosePanel()
    {
        UIManager.Instance.popPanel();
    }

    public void OnPushPanel(string type)
    {
        UIPanelType infoType = (UIPanelType)System.Enum.Parse(typeof(UIPanelType), type);
        UIManager.Instance.pushPanel(infoType);
    }
}
