/*
 * Drives the card editor scene through host commands and reads results from the on-screen popup
 * and from JSON files written into a copied data folder. Each test calls CopyData and then Start
 * with "CardEditor" and that folder. The saved card, group and DefaultCardData.json files can then
 * be read back and deserialized with Newtonsoft.Json. The popup's Button1 is clicked to dismiss a
 * message before further steps, and popup texts are compared as exact strings.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : TestWorld
{
    /// <summary>
    /// Path prefix of the card form's fields inside the data panel.
    /// </summary>
    const string Form = "ECard_Data/ListView/Viewport/Content/";
    /// <summary>
    /// Text of the popup that carries every save and error message checked here.
    /// </summary>
    static string Message => PlayerHost.Host.Find("Error_Show/Text").GetComponent<Text>().text;
    /// <summary>
    /// Each card is stored as its own JSON file named after its full card ID.
    /// </summary>
    static string CardFile(string data, string cid) => Path.Combine(data, "Resources/Data/CardData/CardData_" + cid + ".json");

    [Fact]
    public void CardEditor_CreatesAndSavesARoleCard()
    {
        string data = CopyData();
        var host = Start("CardEditor", data);
        host.Run("click ECard_Mode/Button1");
        // The new form is given ID 0-7-0-0, one above the highest number 6 that the copied data
        // records.
        Assert.Equal("0-7-0-0", PlayerHost.Host.Find(Form + "CID/InputField").GetComponent<InputField>().text);
        // Saving before any card module is added is refused with a message.
        host.Run("click ECard_Data/Button3");
        Assert.Equal("未添加卡牌模组", Message);
        host.Run("click Error_Show/Button1");

        host.Run("type " + Form + "CName/InputField 测试鸡");
        host.Run("type " + Form + "Consume/InputField 3");
        host.Run("click " + Form + "Modles/Button1");
        host.Run("click ECard_Data/CardTypeBox/Button4");
        host.Run("type " + Form + "ModelsContent/RoleCard/HP/InputField 250");
        host.Run("type " + Form + "CPirce/InputField ");
        // The toggle turns on growth, with 1 per quality step and 0.5 per star step.
        host.Run("toggle " + Form + "Consume/Toggle_1 on");
        host.Run("type " + Form + "Consume/InputField_1 1");
        host.Run("type " + Form + "Consume/InputField_2 0.5");
        // Button_AAA saves the card together with its quality and star variants, while Button3
        // saves a single card.
        host.Run("click ECard_Data/Button_AAA");
        Assert.Equal("保存成功", Message);
        var card = JsonConvert.DeserializeObject<Card>(File.ReadAllText(CardFile(data, "0-7-0-0")));
        Assert.Equal("测试鸡", card.CName);
        Assert.Equal(3, card.Consume);
        // an empty number field is saved as -1
        Assert.Equal(-1, card.CPirce);
        // a variant per quality and star up to quality + 1, with the growth per step
        Assert.Equal(14, Directory.GetFiles(Path.Combine(data, "Resources/Data/CardData"), "CardData_0-7-*").Length);
        // Variant 0-7-2-1 costs 3 + 2 * 1 + 1 * 0.5 = 5.5.
        Assert.Equal(5.5f, JsonConvert.DeserializeObject<Card>(File.ReadAllText(CardFile(data, "0-7-2-1"))).Consume);
        Assert.Contains("\"HP\":250", File.ReadAllText(CardFile(data, "0-7-0-0")));
        // DefaultCardData now records 7 as the highest card number in use.
        Assert.Contains("\"ID\":\"7\"", File.ReadAllText(Path.Combine(data, "Resources/Data/CardData/DefaultCardData.json")));

        // the save opens a new form: a card without growth parameters makes no variants
        host.Run("click Error_Show/Button1");
        host.Run("click ECard_Data/Button_AAA");
        Assert.Equal("未填写成长参数", Message);
    }

    [Fact]
    public void CardList_EditsARowAndOpensTheDataFolder()
    {
        string data = CopyData();
        var host = Start("CardEditor", data);
        host.Run("click ECard_Mode/Button4");
        // Button4 opens the data folder as a file URL, and the most recently opened URL is
        // checked.
        Assert.Equal("file://" + data + "/Resources/Data/", Application.OpenedUrls[^1]);
        host.Run("click ECard_Mode/Button2");
        var row = PlayerHost.Host.Find("ECard_Read/ListView/Viewport/Content/Item(Clone)").transform;
        // The row's CID cell names the file that the rename must overwrite.
        string cid = row.Find("InputField_2").GetComponent<InputField>().text;
        host.Run("type \"ECard_Read/ListView/Viewport/Content/Item(Clone)/InputField_1\" 改名鸡");
        host.Run("click ECard_Read/ListView/Viewport/Content/Item(Clone)/Button_2");
        Assert.Equal("改名鸡", JsonConvert.DeserializeObject<Card>(File.ReadAllText(CardFile(data, cid))).CName);
        Assert.Equal("已覆盖", Message);

        // saving a card with a lower number leaves DefaultCardData's highest number as it was
        host.Run("click Error_Show/Button1");
        // Button_1 loads the row into the card form, and Button3 saves it again under its existing
        // ID.
        host.Run("click ECard_Read/ListView/Viewport/Content/Item(Clone)/Button_1");
        host.Run("click ECard_Data/Button3");
        Assert.Equal("已覆盖", Message);
        Assert.Contains("\"ID\":\"6\"", File.ReadAllText(Path.Combine(data, "Resources/Data/CardData/DefaultCardData.json")));

        // a magic card opens with its magic data in place and saves again
        host.Run("click Error_Show/Button1");
        // The magic card's row is found by its CID cell rather than by its position in the list.
        var magic = PlayerHost.Host.Find("ECard_Read/ListView/Viewport/Content").transform.Cast<Transform>()
            .First(t => t.Find("InputField_2").GetComponent<InputField>().text == "1-1-0-0");
        Engine.Frame(() => UnityEngine.EventSystems.EventSystem.Click(magic.Find("Button_1").gameObject));
        host.Run("click ECard_Data/Button3");
        Assert.Equal("已覆盖", Message);
        // The saved file must still hold the magic data's value, showing the form loaded it before
        // saving.
        Assert.Contains("\"CurVaule\":5.0", File.ReadAllText(CardFile(data, "1-1-0-0")));
    }

    [Fact]
    public void CardSave_AfterAGroupSaveMadeTheDefaultsFile()
    {
        string data = CopyData();
        string defaults = Path.Combine(data, "Resources/Data/CardData/DefaultCardData.json");
        // With the defaults file removed, the group save becomes the first writer of
        // DefaultCardData.json.
        File.Delete(defaults);
        var host = Start("CardEditor", data);
        host.Run("click ECard_Mode/Button3");
        host.Run("click ECard_Group/Button_1");
        host.Run("type ECard_Group/Panel_CardGroup/ListView/Viewport/Content/CSID/InputField 9");
        host.Run("click ECard_Group/Panel_CardGroup/Button_1");
        host.Run("click Error_Show/Button1");
        host.Run("click ECard_Mode/Button1");
        // With no card numbers recorded yet, the new card form starts at 0-0-0-0.
        Assert.Equal("0-0-0-0", PlayerHost.Host.Find(Form + "CID/InputField").GetComponent<InputField>().text);
        host.Run("click " + Form + "Modles/Button1");
        host.Run("click ECard_Data/CardTypeBox/Button4");
        host.Run("click ECard_Data/Button3");
        Assert.Equal("保存成功", Message);
        Assert.True(File.Exists(CardFile(data, "0-0-0-0")));
        // The card save keeps the CSID 9 that the group save wrote into the defaults file.
        Assert.Contains("\"CSID\":\"9\"", File.ReadAllText(defaults));
    }

    [Fact]
    public void GroupEditor_CreatesAGroupAndSavesItsCards()
    {
        string data = CopyData();
        var host = Start("CardEditor", data);
        host.Run("click ECard_Mode/Button3");
        host.Run("click ECard_Group/Button_1");
        const string form = "ECard_Group/Panel_CardGroup/ListView/Viewport/Content/";
        // Group 9 is given a name and saved before any cards are added.
        host.Run("type " + form + "CSID/InputField 9");
        host.Run("type " + form + "CSName/InputField 测试组");
        host.Run("click ECard_Group/Panel_CardGroup/Button_1");
        Assert.Equal("卡组保存成功", Message);
        host.Run("click Error_Show/Button1");

        // saved cards show in the group list after the reload, and a second save keeps them
        Transform Row() => PlayerHost.Host.Find("ECard_Group/ListView_allGroup/Viewport/Content").transform.Cast<Transform>()
            .First(t => t.Find("Text_2").GetComponent<Text>().text == "9");
        // Opens the group, opens the card picker, ticks each given card and adds them; Button_2
        // and Button_1 then store the group. The message counts only the cards added in this call.
        void AddAndSave(params string[] cids)
        {
            UnityEngine.EventSystems.EventSystem.Click(Row().Find("Button_1").gameObject);
            host.Run("click ECard_Group/ListView_groupCard/Button_5");
            foreach (var cid in cids)
                host.Run($"toggle ECard_Group/ListView_allCard/Viewport/Content/{cid}/Toggle on");
            host.Run("click ECard_Group/ListView_allCard/Button_1");
            Assert.Equal($"添加了{cids.Length}张牌", Message);
            host.Run("click ECard_Group/ListView_groupCard/Button_2");
            host.Run("click ECard_Group/ListView_groupCard/Button_1");
        }
        AddAndSave("0-1-0-0", "0-2-0-0");
        Assert.Equal("2", Row().Find("Text_3").GetComponent<Text>().text);
        // Adding one more card in a second save raises the count from 2 to 3, so the first two
        // were kept.
        AddAndSave("1-1-0-0");
        Assert.Equal("3", Row().Find("Text_3").GetComponent<Text>().text);
        var group = JsonConvert.DeserializeObject<CardGroup>(File.ReadAllText(Path.Combine(data, "Resources/Data/CardData/CardGroupData/CardGroup_9.json")));
        Assert.Equal("测试组", group.CSName);
        // CIDList is sorted before comparing, so the check does not depend on the stored order.
        Assert.Equal(new[] { "0-1-0-0", "0-2-0-0", "1-1-0-0" }, group.CIDList.OrderBy(c => c));
    }
}
