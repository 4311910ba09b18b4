/*
 * Calls Loader.LoaderCallback once, from the first Update this component gets; later Updates do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderCallback : MonoBehaviour
{
    /**
    需要两次update
    第一次帧刷新视图
    第二次之后加载
    **/
    private bool isFirstUpdate = true;
    void Update()
    {
        //在第一次的更新时触发回调
        if (isFirstUpdate)
        {
            isFirstUpdate = false;
            Loader.LoaderCallback();
        }
    }
}
