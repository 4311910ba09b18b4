/*
 * Level-select UI page that loads its prefab from Resources as a fixed page and exposes the latest
 * instance through Ins.
 */
using UnityEngine;
using TinyTeam.UI;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelectPanel : TTUIPage
{
    public static LevelSelectPanel Ins;
    public LevelSelectPanel()
        : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Prefabs/UI/LevelSelect/LevelSelectPanel";
    }
    public override void Awake(GameObject go)
    {
        Ins = this;
        base.Awake(go);
    }

}
