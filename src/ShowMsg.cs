/*
 * Pop-up that shows the page's data as text, with a button that hides it. The text is set both on
 * first wake and on each Refresh, so reopening it with new data replaces the message.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class ShowMsg : TTUIPage
{
    public ShowMsg()
        : base(UIType.PopUp, UIMode.NeedBack, UICollider.Normal)
    {
        uiPath = "PrefabsEditor/CardEditor/Error_Show";
    }

    public override void Awake(GameObject go)
    {
        // With null data, the text keeps whatever it showed before.
        if (data != null)
        {
            transform.Find("Text").GetComponent<Text>().text = data.ToString();
        }
        transform.Find("Button1").GetComponent<Button>().onClick.AddListener(Hide);
    }

    public override void Refresh()
    {
        if (data != null)
        {
            transform.Find("Text").GetComponent<Text>().text = data.ToString();
        }
    }
}
