/*
 * Shows a centred IMGUI yes/no box and Android toasts from a scene singleton. ShowMsgBox stores
 * the text and callback and sets a flag. OnGUI draws the box on every GUI pass while that flag is
 * set. A button press goes to CloseMsgBox, which clears the state and reports true for "O" or
 * false for "X".
 */
using UnityEngine;
public class ExternalTool : Singleton_Normal<ExternalTool>
{
    private bool isShowMessageBox = false;
    private string messageStr = "";
    private MsgBoxFunc msgBoxFunc;
    public delegate void MsgBoxFunc(bool isOK);
    void OnGUI()
    {
        if (isShowMessageBox)
        {
            int tempWidth = Screen.width;
            int tempHeight = Screen.height;
            // Text and box scale with screen width: at 1080 px wide the box text is 49, the button
            // text 51, and the box 432 px wide.
            GUI.skin.box.fontSize = tempWidth / 22;
            GUI.skin.button.fontSize = tempWidth / 21;

            float width = tempWidth / 2.5f;
            float height = tempHeight / 3.5f;
            float left = (tempWidth - width) / 2;
            float top = (tempHeight - height) / 2;

            GUI.BeginGroup(new Rect(left, top, width, height));
            GUI.Box(new Rect(0, 0, width, height), messageStr);
            if (GUI.Button(new Rect(width / 2 - width / 3 - 30, height / 1.7f, width / 3, height / 3.3f), "O"))
            {
                CloseMsgBox(true);
            }
            if (GUI.Button(new Rect(width / 2 + 30, height / 1.7f, width / 3, height / 3.3f), "X"))
            {
                CloseMsgBox(false);
            }
            GUI.EndGroup();
        }
    }
    void CloseMsgBox(bool b)
    {
        // State is cleared before the callback runs, so the callback may open a new box.
        isShowMessageBox = false;
        messageStr = "";
        if (msgBoxFunc != null)
        {
            msgBoxFunc(b);
        }
    }
    public void ShowMsgBox(string s, MsgBoxFunc boxFunc = null)
    {
        // Replaces any open box, and the earlier callback never fires.
        msgBoxFunc = boxFunc;
        messageStr = s;
        isShowMessageBox = true;
    }
    public void ShowToastText(string str)
    {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        // The toast has to be created on the Android UI thread, so the work is posted there.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject toastObject = Toast.CallStatic<AndroidJavaObject>("makeText",
                currentActivity, str, Toast.GetStatic<int>("LENGTH_LONG"));
            toastObject.Call("show");
        }));
    }
}
