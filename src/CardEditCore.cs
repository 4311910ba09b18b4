/*
 * Saves card and card-group data from the editor: Start sets a 1920x1080 layout and opens the
 * card-mode page. Each save method bumps Version, writes the object as JSON under
 * Assets/Resources/Data/CardData and shows a message. Both saves also keep a shared
 * DefaultCardData.json holding the highest card number and card-group ID saved so far. Files are
 * written with System.IO under Application.dataPath, which points into Assets only when running in
 * the editor.
 */
using Newtonsoft.Json;
using System.IO;
using TinyTeam.UI;
using UnityEngine;

public class CardEditCore : SingletonMonoBehaviour<CardEditCore>
{
    void Start()
    {
        TTUIRoot.Instance.SetResolution(ResolutionType.L_1920x1080);
        TTUIPage.ShowPage<ECard_Mode>();
    }

    /// <summary>
    /// 保存卡片数据
    /// </summary>
    /// <param name="card"></param>
    public void SaveCardFile(Card card)
    {
        // 数据增加版本
        card.Version++;
        // Version rises before serializing, so the file stores the new number and the passed card
        // object changes as well.
        string content = JsonConvert.SerializeObject(card);

        string path = Application.dataPath + "/Resources/Data/CardData/CardData_" + card.CID + ".json";
        // existed is read before writing, since the file always exists afterwards, and it chooses
        // between the overwrite and new-save messages.
        bool existed = File.Exists(path);

        // 保存到本地
        if (File.Exists(path))
        {
            File.WriteAllText(path, content);
        }
        else
        {
            // The stream from File.Create is closed at once so WriteAllText can open the file.
            File.Create(path).Close();
            File.WriteAllText(path, content);
        }
        // The card number is the second part of CID split on CardManager.IDSplit, and it must
        // parse as an integer below.
        string id = card.CID.Split(CardManager.IDSplit)[1];

        // 存储默认数据的认知	
        string defaultPath = Application.dataPath + "/Resources/Data/CardData/DefaultCardData.json";
        if (File.Exists(defaultPath))
        {
            string defaultData = File.ReadAllText(defaultPath);
            DefauleCardData data = JsonConvert.DeserializeObject<DefauleCardData>(defaultData);
            // The numbers compare as integers, so "10" beats "9", and the stored ID is replaced
            // only by a larger one. A file without an ID (a group was saved first) takes this one.
            if (data.ID == null || int.Parse(id) > int.Parse(data.ID))
            {
                data.ID = id;
                File.WriteAllText(defaultPath, JsonConvert.SerializeObject(data));
            }
        }
        else
        {
            DefauleCardData data = new DefauleCardData();
            data.ID = id;
            File.Create(defaultPath).Close();
            File.WriteAllText(defaultPath, JsonConvert.SerializeObject(data));
        }
        Debug.Log("保存成功");
        if (existed)
        {
            TTUIPage.ShowPage<ShowMsg>("已覆盖");
        }
        else
        {
            TTUIPage.ShowPage<ShowMsg>("保存成功");
        }
        FileRefresh();
    }

    /// <summary>
    /// 保存卡组数据
    /// </summary>
    /// <param name="cardGroup"></param>
    public void SaveCardGroupFile(CardGroup cardGroup)
    {
        // 数据增加版本
        cardGroup.Version++;
        string content = JsonConvert.SerializeObject(cardGroup);
        // 保存到本地
        string path = Application.dataPath + "/Resources/Data/CardData/CardGroupData/CardGroup_" + cardGroup.CSID + ".json";
        if (File.Exists(path))
        {
            File.WriteAllText(path, content);
            TTUIPage.ShowPage<ShowMsg>("卡组已覆盖");
        }
        else
        {
            // The group folder is created on its first save, while the card save path creates no
            // folder.
            if (!Directory.Exists(Application.dataPath + "/Resources/Data/CardData/CardGroupData/"))
            {
                Directory.CreateDirectory(Application.dataPath + "/Resources/Data/CardData/CardGroupData/");
            }
            File.Create(path).Close();
            File.WriteAllText(path, content);
            TTUIPage.ShowPage<ShowMsg>("卡组保存成功");
        }
        // 存储默认数据的认知
        string defaultPath = Application.dataPath + "/Resources/Data/CardData/DefaultCardData.json";
        if (File.Exists(defaultPath))
        {
            string defaultData = File.ReadAllText(defaultPath);
            DefauleCardData data = JsonConvert.DeserializeObject<DefauleCardData>(defaultData);
            // A default file without CSID (only cards were saved) takes this group's ID, so later
            // saves compare against that value.
            if(data.CSID==null)
            {
                data.CSID = cardGroup.CSID;
                File.WriteAllText(defaultPath, JsonConvert.SerializeObject(data));
            }else if (int.Parse(cardGroup.CSID) > int.Parse(data.CSID))
            {
                data.CSID = cardGroup.CSID;
                File.WriteAllText(defaultPath, JsonConvert.SerializeObject(data));
            }
        }
        else
        {
            DefauleCardData data = new DefauleCardData();
            data.CSID = cardGroup.CSID;
            File.Create(defaultPath).Close();
            File.WriteAllText(defaultPath, JsonConvert.SerializeObject(data));
        }
        Debug.Log("保存成功");
        FileRefresh();
    }

    /// <summary>
    /// 加载卡片头像
    /// </summary>
    /// <param name="card"></param>
    public Sprite LoadCardHeadSprite(Card card)
    {
        // Turns an asset path into a Resources.Load key: "Assets/Resources/Icons/a.png" becomes
        // "Icons/a", because only the file's extension is cut.
        return Resources.Load<Sprite>(System.IO.Path.ChangeExtension(card.IconPath.Replace("Assets/Resources/", ""), null));
    }

    public void FileRefresh()
    {
    }
}
