/*
 * A test panel with two modes, toggled by a button. In mode 1, pressing on the map shows a zone
 * mask and an on-screen mark. Dragging moves them, and releasing plays the test card at the
 * release point for the player. In mode 0, two buttons spawn the same card at the map's start
 * block for the player or at its end block for the enemy. The touch handlers share isDown, curMark
 * and curModel. Down must come first, Move and Up act only while isDown is set, and Out or Up
 * clear it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Unity.Entities;

public class DebugPanel : BasePanel
{
    /// <summary>
    /// Prefab spawned as a child of this panel to mark the pointer's map position in screen space.
    /// </summary>
    public GameObject MarkPref;

    public Text TextModel;
    public GameObject buttonA;
    public GameObject buttonB;

    /// <summary>
    /// Mode labels indexed by curModel, so there must be exactly as many entries as the modulo in
    /// OnButton_ChangeModel.
    /// </summary>
    string[] modelString = new string[] { "对战" ,"自由"};

    /// <summary>
    /// Set by OnTouch_Down and cleared by Move (when leaving the map), Out and Up. Up is ignored
    /// unless a Down came first.
    /// </summary>
    private bool isDown;

    private Card curCard;

    private float range;
    private GameObject curMark;

    /// <summary>
    /// 0 is button mode and 1 is touch placement mode. Fields start at 0, so the panel opens in
    /// button mode.
    /// </summary>
    private int curModel;
    void Start()
    {
        // Test card holding one RoleCard. CardToRole reads its values, such as RoleNum 3 and
        // MoveSpeed 3.
        curCard = new Card { CID = "test", Modles = new List<object> {
            new RoleCard
            {
                RoleID="test",
                RoleNum=3,
                roleType="Guns_Chick",
                MoveSpeed=3,
                EyeRange=5,
                AttackRange=1.2f,
                AttackSpeed=1.5f,
                CritRate=20,
                Damage=30,
                Defense=0,
                HP=100,
                bulletType=AtkType.Neer_Single,
                shootDelay=0.2f,
                shootGap=0.2f,
            }} };
        // Radius sent with ShowMask_Zone.
        range = 3;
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

    public void OnTouch_Down(BaseEventData baseEventData)
    {
        if (curModel != 1) return;
        // isDown is set before the off-map check, so a press outside the map still lets Move and
        // Up run, with curMark left null.
        isDown = true;
        var p = baseEventData as PointerEventData;
        var pos = MapManager.Instance.GetPosByScreenXY(p.position);
        //放在地图外面
        if (pos == Vector3.zero)
        {
            return;
        }
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Game.ShowMask_Zone, pos, range, curCard.CType, POR.Player);
        //生成图标
        curMark = Instantiate(MarkPref, GetScreenByMapPos(pos), MarkPref.transform.rotation, transform);
        
    }
    public void OnTouch_Move(BaseEventData baseEventData)
    {
        if (!isDown) return;
        var p = baseEventData as PointerEventData;
        var pos = MapManager.Instance.GetPosByScreenXY(p.position);
        //放在地图外面
        if (pos == Vector3.zero)
        {
            isDown = false;
            Singleton<CommandManager>.Instance.SendCommand(CommandType_Game.HideMask_Zone);
            if (curMark != null) Destroy(curMark);
            curMark = null;
            return;
        }
        // Keeps the mask and the screen mark on the pointer's current map position.
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Game.MoveMask_Zone, pos);
        if (curMark != null) curMark.transform.position = GetScreenByMapPos(pos);
    }
    /// <summary>
    /// Pointer leaving the panel cancels the gesture without playing the card, the same as dragging
    /// off the map.
    /// </summary>
    public void OnTouch_Out(BaseEventData baseEventData)
    {
        isDown = false;
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Game.HideMask_Zone);
        if (curMark != null) Destroy(curMark);
        curMark = null;
    }
    public void OnTouch_Up(BaseEventData baseEventData)
    {
        if (!isDown) return;
        isDown = false;
        var p = baseEventData as PointerEventData;
        var pos = Singleton<MapManager>.Instance.GetPosByScreenXY(p.position);
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Game.MoveMask_Zone, pos);
        if (curMark != null) curMark.transform.position = GetScreenByMapPos(pos);

        // Hiding the mask and removing the mark happen in a callback given to MUtilsox with 0.05,
        // not here. The card below is sent right away.
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.05f, (num1, num2) => {
            Singleton<CommandManager>.Instance.SendCommand(CommandType_Game.HideMask_Zone);
            if (curMark != null) Destroy(curMark);
            curMark = null;
        });

        // Releasing off the map still cleans up through the callback but plays no card.
        if (pos == Vector3.zero) return;
        Singleton<CommandManager>.Instance.SendCommand(CommandType_UI.PlayCard, curCard, pos, POR.Player);
    }

    public void OnButton_ChangeModel()
    {
        curModel++;
        // Cycles 0 to 1, then 1 to 2 % 2 = 0. The two spawn buttons are visible only in mode 0.
        curModel %= 2;
        TextModel.text = modelString[curModel];
        buttonA.SetActive(curModel == 0);
        buttonB.SetActive(curModel == 0);
    }
    public void OnButton_CreateRolePlayer()
    {
        var tmpPos = MapManager.GetPos(MapManager.GetStartIndex());
        // Lifts the spawn point one block width above the start block.
        tmpPos.y += MapManager.blockW;
        Singleton<CommandManager>.Instance.SendCommand(CommandType_UI.PlayCard, curCard, tmpPos, POR.Player);
    }
    public void OnButton_CreateRoleEnemy()
    {
        var tmpPos = MapManager.GetPos(MapManager.GetEndIndex());
        tmpPos.y += MapManager.blockW;
        Singleton<CommandManager>.Instance.SendCommand(CommandType_UI.PlayCard, curCard, tmpPos, POR.Enemy);
    }

    private Vector2 GetScreenByMapPos(Vector3 Pos)
    {
        // Projects the world position through the main camera to screen pixels, because the mark
        // is a UI child of this panel.
        return RectTransformUtility.WorldToScreenPoint(Camera.main, Pos);
    }
}
