/*
 * Shows a large preview of the Card passed as page data and lets the designer save it through
 * CardEditCore. Refresh fills the preview. SaveCard saves the card, reloads the libraries, reopens
 * the data and list pages, and then closes this page.
 */
using System;
using Newtonsoft.Json;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class ECard_Show : TTUIPage
{
    Transform cardBig;
    public ECard_Show() : base(UIType.Normal, UIMode.NeedBack, UICollider.Normal)
    {
        uiPath = "PrefabsEditor/CardEditor/ECard_Show";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("Button1").GetComponent<Button>().onClick.AddListener(SaveCard);
        transform.Find("Button2").GetComponent<Button>().onClick.AddListener(Hide);
        cardBig = transform.Find("CardBig");
    }

    public override void Refresh()
    {
        if (data != null)
        {
            Card card = (Card) data;
            // Resources.Load wants a path under Resources without an extension, so
            // "Assets/Resources/Icons/Hero.png" becomes "Icons/Hero". Only the file's extension is
            // cut, so a folder name may hold a dot.
            string iconPath=System.IO.Path.ChangeExtension(card.IconPath.Replace("Assets/Resources/",""), null);
            cardBig.Find("Head_Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(iconPath);
            cardBig.Find("Spend_Text").GetComponent<Text>().text = card.Consume.ToString();
            cardBig.Find("Name_Text").GetComponent<Text>().text =card.CName;
            cardBig.Find("Info_Text").GetComponent<Text>().text = card.CTextDict;
            foreach (object modle in card.Modles)
            {
                // Only a model whose exact type is RoleCard fills the stat texts, and the first
                // match ends the method. If there is no match, those texts keep what they showed
                // before.
                if (modle.GetType()==typeof(RoleCard))
                {
                    RoleCard roleCard = (RoleCard) modle;
                    cardBig.Find("DataNode/Damage_Text").GetComponent<Text>().text =roleCard.Damage.ToString();
                    cardBig.Find("DataNode/Defense_Text").GetComponent<Text>().text =roleCard.Defense.ToString();
                    cardBig.Find("DataNode/HP_Text").GetComponent<Text>().text =roleCard.HP.ToString();
                    cardBig.Find("DataNode/Number_Text").GetComponent<Text>().text =roleCard.RoleNum.ToString();
                    return;
                }
            }
        }
    }

    void SaveCard()
    {
        SingletonMonoBehaviour<CardEditCore>.Instance.SaveCardFile((Card)data);
        CardManager.Instance.ReLoadAllCardFromJsonData();
        TTUIPage.ShowPage<ECard_Data>();
        TTUIPage.ShowPage<ECard_Read>();
        TTUIPage.ClosePage<ECard_Show>();
    }
}
