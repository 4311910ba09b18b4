/*
 * Gives panels an enter, pause, resume, close and exit lifecycle that switches clicks on and off
 * through the required CanvasGroup. onEnter must run first, because the other hooks do nothing
 * while canvasG is null and onExit clears it again.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class BasePanel : MonoBehaviour
{
    [Tooltip("用于回调区分")]
    public UIPanelType type;
    [HideInInspector]
    public CanvasGroup canvasG;
    public virtual void onEnter()
    {
        if (canvasG == null)
        {
            canvasG = GetComponent<CanvasGroup>();
        }
    }

    public virtual void onPause()
    {
        if (canvasG == null) { return; }
        canvasG.interactable = false;
    }

    public virtual void onResume()
    {
        if (canvasG == null) { return; }
        canvasG.interactable = true;
    }

    public virtual void onClose()
    {
        if (canvasG == null) { return; }
        canvasG.interactable = false;
    }

    public virtual void onExit()
    {
        if (canvasG == null) { return; }
        canvasG.interactable = false;
        canvasG = null;
    }

    public virtual void ClosePanel()
    {
        UIManager.Instance.popPanel();
    }
}
