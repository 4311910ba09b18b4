/*
 * UI configuration enums: resolution presets, panel layers, open modes that govern other panels
 * and back navigation, and collider styles. In UIType, None follows the three layer values, so it
 * is 3.
 */
using UnityEngine;
namespace TinyTeam.UI
{
    public enum ResolutionType
    {
        Default,
        L_1920x1080,    //长屏 1920*1080
        P_1080x1920,    //竖屏 1080*1920
    }
    public enum UIType
    {
        //UI类型
        Normal,
        Fixed,
        PopUp,
        //UI显示模式
        None
    }
    public enum UIMode
    {
        DoNothing,    //单独打开一个界面
        HideOther,    //隐藏其他界面
        NeedBack,     //点击返回原来界面  (压栈状态)
        NoNeedBack,   //点击不会返回界面  (非压栈状态)
    }
    public enum UICollider
    {
        None,
        Normal,
        WithBg,
    }
}
