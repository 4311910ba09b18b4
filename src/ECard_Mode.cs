/*
 * A fixed editor toolbar page whose four buttons open the card data page, the read page, the
 * card-group editor and the data folder.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class ECard_Mode : TTUIPage
{
    public ECard_Mode() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "PrefabsEditor/CardEditor/ECard_Mode";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("Button1").GetComponent<Button>().onClick.AddListener(CreateCard);
        transform.Find("Button2").GetComponent<Button>().onClick.AddListener(ReadCardByAll);
        transform.Find("Button3").GetComponent<Button>().onClick.AddListener(OpenCardLib);
        transform.Find("Button4").GetComponent<Button>().onClick.AddListener(OpenDir);
    }

    private void CreateCard()
    {
        ShowPage<ECard_Data>();
    }

    private void ReadCardByAll()
    {
        ShowPage<ECard_Read>();
    }

    private void CreateCardByAll()
    {
        Debug.Log("批量生成卡片");
    }

    private void OpenCardLib()
    {
        Debug.Log("卡组");
        ShowPage<ECard_Group>();
    }

    private void OpenDir()
    {
        // Opens the Resources/Data folder under Application.dataPath through EditorEx.
        SingletonMonoBehaviour<EditorEx>.Instance.OpenDirectory(Application.dataPath + "/Resources/Data/");
    }
}
