/*
 * A card editor page that turns a Card object into a scrolling form by reflecting over its public
 * fields, lets the user edit it, then reads the form back into the same object to preview it, save
 * it, or save a set of quality and star variants. Refresh picks the card from the page data or
 * starts a new one with a generated ID, rebuilds the list of role and building prefab names, and
 * calls CreateCardByData, which uses CreateItemByField for plain fields and CreateChunkItem for
 * each module and magic data entry. GetDataFromEditor walks the same fields in the same order and
 * finds each row by child position, so the order of building and the order of reading must stay in
 * step. Every handler shares the card field, whose LevelParams maps a field name to a two-value
 * growth pair that GetDataByUIField applies per quality and star.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Opened through TTUIPage.ShowPage, either with a Card as page data to edit it or without data to
/// create a new one.
/// </summary>
public class ECard_Data : TTUIPage {
    /// <summary>
    /// Scroll view content holding one row per Card field plus the ModelsContent holder;
    /// GetDataFromEditor reads rows from here by child index.
    /// </summary>
    GameObject baseContent;
    /// <summary>
    /// Template row cloned for every field; it carries the label, input, toggle, dropdown, two
    /// buttons, and the growth toggle with its two inputs.
    /// </summary>
    GameObject item;
    /// <summary>
    /// Template container cloned for each module and magic data chunk, and for the ModelsContent
    /// and MagicDatasContent holders.
    /// </summary>
    GameObject itemContent;
    /// <summary>
    /// Pop-up with one button per module type; the module list row's Button1 opens it, and choosing
    /// a type or pressing Button7 closes it.
    /// </summary>
    Transform cardTypeBox;
    /// <summary>
    /// Replaced on each Refresh; every handler and GetDataFromEditor write into this one object, so
    /// bulk generation reuses it for every variant.
    /// </summary>
    Card card;//编辑的卡
    /// <summary>
    /// Holds the counter used for the middle segment of a new card's CID.
    /// </summary>
    DefauleCardData defaultCardData;
    /// <summary>
    /// Names of every prefab under the Role and Build resource folders, in load order; a roleType
    /// dropdown index maps back to a name through this list.
    /// </summary>
    List<string> roleTypeList;
    public ECard_Data() : base(UIType.Normal, UIMode.NeedBack, UICollider.None) {
        uiPath = "PrefabsEditor/CardEditor/ECard_Data";
    }

    /// <summary>
    /// Wires the buttons once per page instance; the handlers read the card field at click time, so
    /// they act on whatever card the last Refresh set.
    /// </summary>
    public override void Awake(GameObject go) {
        transform.Find("Button1").GetComponent<Button>().onClick.AddListener(PlayCard);
        transform.Find("Button2").GetComponent<Button>().onClick.AddListener(Hide);
        // Saves the single edited card, reloads all cards from their JSON, then shows this page
        // again followed by ECard_Read; a null from GetDataFromEditor means there is no module or
        // a MagicCard has no magic data, and nothing is saved.
        transform.Find("Button3").GetComponent<Button>().onClick.AddListener(delegate () {
            Card card = GetDataFromEditor();
            if(card==null) {
                return;
            }
            SingletonMonoBehaviour<CardEditCore>.Instance.SaveCardFile(card);
            Singleton<CardManager>.Instance.ReLoadAllCardFromJsonData();
            TTUIPage.ShowPage<ECard_Data>();
            TTUIPage.ShowPage<ECard_Read>();
        });
        // The button is disabled only for the duration of the synchronous generation call, and the
        // reload and page reshow follow even when generation stopped early or only showed a
        // message.
        transform.Find("Button_AAA").GetComponent<Button>().onClick.AddListener(delegate () {
            transform.Find("Button_AAA").GetComponent<Button>().interactable = false;
            SaveAndCreateLevelCards();
            transform.Find("Button_AAA").GetComponent<Button>().interactable = true;
            Singleton<CardManager>.Instance.ReLoadAllCardFromJsonData();
            TTUIPage.ShowPage<ECard_Data>();
            TTUIPage.ShowPage<ECard_Read>();
        });
        // The module type picker starts hidden until the module list row's add button opens it.
        cardTypeBox = transform.Find("CardTypeBox");
        cardTypeBox.gameObject.SetActive(false);
        cardTypeBox.Find("Button4").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectCardType(CardType.Role);
        });
        cardTypeBox.Find("Button5").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectCardType(CardType.Magic);
        });
        cardTypeBox.Find("Button6").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectCardType(CardType.Hero);
        });
        cardTypeBox.Find("Button7").GetComponent<Button>().onClick.AddListener(delegate () {
            cardTypeBox.gameObject.SetActive(false);
        });

        baseContent = transform.Find("ListView/Viewport/Content").gameObject;

        item = transform.Find("Item").gameObject;
        itemContent = transform.Find("ItemContent").gameObject;

    }

    public override void Refresh() {
        // Destroy takes effect only after the current update, so the old children stay in place
        // while this loop runs and indexing by i over childCount reaches every old row.
        for(int i = 0;i<baseContent.transform.childCount;i++) {
            GameObject.Destroy(baseContent.transform.GetChild(i).gameObject);
        }
        // Page data, when given, is the card to edit; otherwise a blank card is edited.
        if(data!=null) {
            card = (Card)data;
        } else {
            card = new Card();
        }

        // LevelParams must exist before any row is built, since CreateItemByField and ToggleEvent
        // look up keys in it.
        if(card.LevelParams==null)
            card.LevelParams = new Dictionary<string, float[]>();

        //无ID时自动生成
        if(card.CID == null|| card.CID =="") {
            // The counter file sits under Application.dataPath in the project's Resources data
            // folder; an empty file restarts the counter at 0.
            string defaultPath = UnityEngine.Application.dataPath + "/Resources/Data/CardData/DefaultCardData.json";
            if(File.Exists(defaultPath)) {
                string tatStr = File.ReadAllText(defaultPath);
                if(tatStr == null|| tatStr == "") {
                    defaultCardData = new DefauleCardData();
                    defaultCardData.ID = "0";
                } else {
                    defaultCardData = JsonConvert.DeserializeObject<DefauleCardData>(tatStr);
                    // Assumes the stored ID parses as an int. Any other content throws here. A
                    // file without an ID (a group was saved first) starts at 0.
                    defaultCardData.ID = (int.Parse(defaultCardData.ID ?? "-1") + 1).ToString();
                }
                // The CID joins type, counter, quality and star with hyphens: with CType 1, a
                // stored ID of 5, Quality 0 and Star 0, the counter becomes 6 and the CID is
                // 1-6-0-0.
                card.CID = (int)card.CType + "-" + defaultCardData.ID + "-" + (int)card.Quality + "-" + (int)card.Star;

            } else {
                // Without the file, the counter starts at 0 and a new file holding that value is
                // written.
                defaultCardData = new DefauleCardData();
                defaultCardData.ID = "0";
                card.CID = (int)card.CType + "-" + defaultCardData.ID + "-" + (int)card.Quality + "-" + (int)card.Star;
                File.Create(defaultPath).Close();
                File.WriteAllText(defaultPath, JsonConvert.SerializeObject(defaultCardData));
            }
            UnityEngine.Debug.Log(defaultCardData.ID);
        }

        // Rebuilt on every Refresh so newly added prefabs appear; role names come first, then
        // building names, and this order fixes the roleType dropdown indices.
        if(roleTypeList==null)
            roleTypeList = new List<string>();
        roleTypeList.Clear();
        UnityEngine.Object[] roles = Resources.LoadAll("Prefabs/Game/Role");
        for(int i=0;i< roles.Length;i++) {
            roleTypeList.Add(roles[i].name);
        }
        UnityEngine.Object[] builds = Resources.LoadAll("Prefabs/Game/Build");
        for(int i = 0; i < builds.Length; i++) {
            roleTypeList.Add(builds[i].name);
        }
        CreateCardByData();
    }

    /// <summary>
    /// 模组选择
    /// </summary>
    /// <param name="cardType"></param>
    private void SelectCardType(CardType cardType) {
        if(card.Modles==null)
            card.Modles = new List<object>();
        switch(cardType) {
            case CardType.Role:
                card.Modles.Add(new RoleCard());
                break;
            case CardType.Magic:
                card.Modles.Add(new MagicCard());
                break;
            case CardType.Hero:
                card.Modles.Add(new HeroCard());
                break;
        }
        CreateChunkItem(card.Modles[card.Modles.Count-1], card.Modles.Count - 1, baseContent.transform.Find("ModelsContent"));
        cardTypeBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs for every enum dropdown change; only rows named Quality, Star or CType rebuild the CID
    /// text, keeping the counter segment. With text 1-6-0-0 and Quality set to option 2, the text
    /// becomes 1-6-2-0. An empty field is treated as 0-0-0-0. The card itself changes only when the
    /// form is read back.
    /// </summary>
    private void DropEvent(int vaule,Transform target) {
        UnityEngine.Debug.Log(target.parent.name);
        if(target.parent.name=="Quality"|| target.parent.name == "Star" || target.parent.name == "CType") {
            string idOld = baseContent.transform.Find("CID").Find("InputField").GetComponent<InputField>().text;
            if(idOld == "")
                idOld = "0-0-0-0";
            string[] idOlds = idOld.Split(CardManager.IDSplit);
            int cType = baseContent.transform.Find("CType").Find("Dropdown").GetComponent<Dropdown>().value;
            int quality = baseContent.transform.Find("Quality").Find("Dropdown").GetComponent<Dropdown>().value;
            int star = baseContent.transform.Find("Star").Find("Dropdown").GetComponent<Dropdown>().value;
            baseContent.transform.Find("CID").Find("InputField").GetComponent<InputField>().text = cType + "-" + idOlds[1] + "-" + quality + "-" + star;
            UnityEngine.Debug.Log(cType + "-" + idOlds[1] + "-" + quality + "-" + star);
        }
    }

    /// <summary>
    /// 切换等级参数开关
    /// </summary>
    /// <param name="isOn"></param>
    /// <param name="target"></param>
    private void ToggleEvent(bool isOn, Transform target) {
        string tname = target.name;
        if(tname== "Toggle_1") {
            target.parent.Find("InputField_1").gameObject.SetActive(isOn);
            target.parent.Find("InputField_2").gameObject.SetActive(isOn);
            //更新开关关闭时的数据下的成长数据
            if(!isOn) {
                target.parent.Find("InputField_1").GetComponent<InputField>().text = "";
                target.parent.Find("InputField_2").GetComponent<InputField>().text = "";
                if(card.LevelParams.ContainsKey(target.parent.name)) {
                    card.LevelParams.Remove(target.parent.name);
                }
            } else {//更新开关打开时的数据下的成长数据
                    //如果没有数据则赋默认值
                if(!this.card.LevelParams.ContainsKey(target.parent.name)) {
                    // A new entry starts as the pair 0, 0, which the two inputs then show.
                    card.LevelParams.Add(target.parent.name, new float[2]);
                }

                target.parent.Find("InputField_1").GetComponent<InputField>().text = card.LevelParams[target.parent.name][0].ToString();
                target.parent.Find("InputField_2").GetComponent<InputField>().text = card.LevelParams[target.parent.name][1].ToString();
            }
        }
    }

    /// <summary>
    /// 创造卡牌 无成长
    /// </summary>
    private void PlayCard() {
        Card card = GetDataFromEditor();
        if(card == null) {
            return;
        }
        TTUIPage.ShowPage<ECard_Show>(card);
    }

    /// <summary>
    /// Only a base card (White quality, star x) with at least one growth entry is expanded. For
    /// quality index i it saves stars 0 through i+1, which is i+2 cards; with three quality names
    /// that gives 2, 3 and 4 cards, nine files in all. Each pass reads the form again with that
    /// quality and star, so a growth field becomes its base plus quality times the first growth
    /// value plus star times the second.
    /// </summary>
    private void SaveAndCreateLevelCards() {
        if(card.Quality == QualityType.White && card.Star == StarType.x) {
            if(card.LevelParams.Count > 0) {
                for(int i = 0;i< Enum.GetNames(typeof(QualityType)).Length;i++) {
                    for(int j = 0; j <= i+1; j++) {
                        UnityEngine.Debug.Log("品质:" + (QualityType)i + " 星级:" + (StarType)j);
                        // The shared card object comes back on every pass, so the loop changes and
                        // saves the same instance; a null ends the whole run after the earlier
                        // variants are already saved.
                        Card card = GetDataFromEditor(i,j);
                        if(card == null ) {
                            return;
                        }
                        card.Quality = (QualityType)i;
                        card.Star = (StarType)j;
                        // Keeps the counter segment of the current CID and rebuilds the rest:
                        // 1-6-0-0 at quality 2 and star 3 becomes 1-6-2-3.
                        card.CID = (int)card.CType + "-" + card.CID.Split(CardManager.IDSplit)[1] + "-" + (int)card.Quality + "-" + (int)card.Star;
                        UnityEngine.Debug.Log(JsonConvert.SerializeObject(card));
                        SingletonMonoBehaviour<CardEditCore>.Instance.SaveCardFile(card);

                    }
                }
            } else {
                TTUIPage.ShowPage<ShowMsg>("未填写成长参数");
            }
        } else {
            TTUIPage.ShowPage<ShowMsg>("不是基础卡，无法生成");
        }
    }
    /// <summary>
    /// 根据数据创造编辑UI
    /// </summary>
    private void CreateCardByData() {
        FieldInfo[] cardFields = typeof(Card).GetFields();
        for(int i = 0;i< cardFields.Length;i++) {
            CreateItemByField(cardFields[i], baseContent.transform, card,0);
            if(cardFields[i].FieldType==typeof(List<object>)) {
                if(cardFields[i].GetValue(card)==null) {
                    cardFields[i].SetValue(card, new List<object>());
                } else {
                    //更具模组生成数据模块
                    List<object> baseCardModle = (List<object>)cardFields[i].GetValue(card);

                    for(int j = 0;j< baseCardModle.Count;j++) {
                        Transform modleChunk = CreateChunkItem(baseCardModle[j], j, baseContent.transform.GetChild(baseContent.transform.childCount-1));
                        // A MagicCard without a magic data list gets an empty list; otherwise each
                        // MagicData gets a chunk in that module's MagicDatasContent, tagged with
                        // the module index j.
                        if(baseCardModle[j].GetType() == typeof(MagicCard)) {
                            MagicCard modle = (MagicCard)baseCardModle[j];
                            //生成法术块
                            if(modle.MagicDatas==null) {
                                modle.MagicDatas = new List<MagicData>();
                                baseCardModle[j] = modle;
                                cardFields[i].SetValue(card, baseCardModle);
                            } else {
                                for(int k=0; k<modle.MagicDatas.Count;k++) {
                                    CreateChunkItem(modle.MagicDatas[k], j, modleChunk.Find("MagicDatasContent"));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clones the container template under root, tints and names it by type, then adds one row per
    /// public field of the chunk, passing modleIndex to every row so that list buttons know which
    /// module they belong to. The returned transform lets callers find holders inside the chunk,
    /// such as MagicDatasContent. A null chunk logs an error and returns null; a type other than
    /// the four handled here keeps the untinted clone and its default name.
    /// </summary>
    private Transform CreateChunkItem(object chunk,int modleIndex, Transform root) {
        if(chunk == null) {
            UnityEngine.Debug.LogError("块为空");
            return null;
        }
        //法术数据块
        if(chunk.GetType()==typeof(MagicData)) {
            GameObject Modle = GameObject.Instantiate(itemContent, root);
            Modle.name = "MagicData";
            Color color = Color.magenta;
            color.a = 0.1f;
            Modle.GetComponent<Image>().color = color;
            FieldInfo[] fieldInfos = chunk.GetType().GetFields();
            for(int i = 0; i < fieldInfos.Length; i++) {
                CreateItemByField(fieldInfos[i], Modle.transform, chunk, modleIndex);
            }
            return Modle.transform;
        } else {
            GameObject Modle = GameObject.Instantiate(itemContent, root);
            if(chunk.GetType() == typeof(RoleCard)) {
                Color color = Color.yellow;
                color.a = 0.3f;
                Modle.GetComponent<Image>().color = color;
                Modle.name = "RoleCard";
            } else if(chunk.GetType() == typeof(MagicCard)) {
                Color color = Color.magenta;
                color.a = 0.3f;
                Modle.GetComponent<Image>().color = color;
                Modle.name = "MagicCard";
            } else if(chunk.GetType() == typeof(HeroCard)) {
                Color color = Color.cyan;
                color.a = 0.3f;
                Modle.GetComponent<Image>().color = color;
                Modle.name = "HeroCard";
            }
            FieldInfo[] fieldInfos = chunk.GetType().GetFields();
            for(int i = 0; i < fieldInfos.Length; i++) {
                CreateItemByField(fieldInfos[i], Modle.transform, chunk, modleIndex);
            }
            return Modle.transform;
        }
    }

    /// <summary>
    /// Clones a row, labels it through EditorStr, and shows the control that matches the field
    /// type. data is the object that owns the field and is read only for the initial value; edits
    /// reach it only when GetDataFromEditor reads the form.
    /// </summary>
    private void CreateItemByField(FieldInfo field,Transform root, object data, int modleIndex) {
        //创造并初始化UI条目
        GameObject Item = GameObject.Instantiate(item, root);
        Item.name = field.Name;
        string itemName = Singleton<EditorStr>.Instance.Get(field.Name);
        Item.transform.Find("Text").GetComponent<Text>().text = itemName;
        Transform inputFiled = Item.transform.Find("InputField");
        Transform toggle = Item.transform.Find("Toggle");
        Transform dropdown = Item.transform.Find("Dropdown");
        Transform button1 = Item.transform.Find("Button1");
        Transform button2 = Item.transform.Find("Button2");

        Transform toggle_1 = Item.transform.Find("Toggle_1");
        Transform inputFiled_1 = Item.transform.Find("InputField_1");
        Transform inputFiled_2 = Item.transform.Find("InputField_2");
        //初始化为关闭
        toggle_1.gameObject.SetActive(false);
        inputFiled_1.gameObject.SetActive(false);
        inputFiled_2.gameObject.SetActive(false);

        //显示对应条目 输入框
        inputFiled.gameObject.SetActive(field.FieldType == typeof(float) || field.FieldType == typeof(string) || field.FieldType == typeof(int));
        //显示对应条目 开关
        toggle.gameObject.SetActive(field.FieldType == typeof(bool));
        //显示对应条目 下拉框
        dropdown.gameObject.SetActive(field.FieldType.BaseType == typeof(Enum));
        //显示对应条目 按钮
        button1.gameObject.SetActive(field.FieldType == typeof(List<object>) || field.FieldType == typeof(List<MagicData>));
        button2.gameObject.SetActive(field.FieldType == typeof(List<object>) || field.FieldType == typeof(List<MagicData>));

        // The listener is added to every row, but only rows whose growth toggle is shown can raise
        // it.
        toggle_1.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool b) {
            ToggleEvent(b, toggle_1);
        });

        //初始化对应不同条目数据的UI
        if(field.FieldType == typeof(List<object>)) {
            GameObject tmpItemContent = GameObject.Instantiate(itemContent, root);
            tmpItemContent.name = "ModelsContent";
            Item.GetComponent<Image>().color = Color.white;
            Item.transform.Find("Text").GetComponent<Text>().color = Color.red;
            //模组数据
            button1.GetComponent<Button>().onClick.AddListener(delegate () {
                cardTypeBox.gameObject.SetActive(true);
            });
            // Removal destroys the last chunk in ModelsContent, removes the LevelParams entries
            // named like the removed module's fields, then drops the module, keeping the UI, the
            // growth data and the list in step.
            button2.GetComponent<Button>().onClick.AddListener(delegate () {
                if(card.Modles==null || card.Modles.Count==0)
                    return;
                GameObject.Destroy(baseContent.transform.Find("ModelsContent").GetChild(baseContent.transform.Find("ModelsContent").childCount-1).gameObject);
                FieldInfo[] cardFields = card.Modles[card.Modles.Count-1].GetType().GetFields();
                for(int i = 0;i< cardFields.Length;i++) {
                    if(card.LevelParams.ContainsKey(cardFields[i].Name))
                    {
                        card.LevelParams.Remove(cardFields[i].Name);
                    }
                }
                card.Modles.RemoveAt(card.Modles.Count - 1);
            });

        } else if(field.FieldType == typeof(List<MagicData>)) {//法术数据
            GameObject tmpItemContent = GameObject.Instantiate(itemContent, root);
            tmpItemContent.name = "MagicDatasContent";
            Item.transform.Find("Text").GetComponent<Text>().color = Color.green;
            button1.GetComponent<Button>().onClick.AddListener(delegate () {
                MagicCard tmpMagicCard = (MagicCard)card.Modles[modleIndex];
                if(tmpMagicCard.MagicDatas==null)
                    tmpMagicCard.MagicDatas = new List<MagicData>();
                tmpMagicCard.MagicDatas.Add(new MagicData());
                card.Modles[modleIndex] = tmpMagicCard;
                CreateChunkItem(tmpMagicCard.MagicDatas[tmpMagicCard.MagicDatas.Count - 1], tmpMagicCard.MagicDatas.Count - 1, tmpItemContent.transform);
            });
            // Mirrors module removal: the last MagicData chunk, its growth entries matched by
            // field name, and the list item are removed together.
            button2.GetComponent<Button>().onClick.AddListener(delegate () {
                MagicCard tmpMagicCard = (MagicCard)card.Modles[modleIndex];
                if(tmpMagicCard.MagicDatas == null || tmpMagicCard.MagicDatas.Count == 0)
                    return;
                GameObject.Destroy(tmpItemContent.transform.GetChild(tmpItemContent.transform.childCount-1).gameObject);
                FieldInfo[] cardFields = tmpMagicCard.MagicDatas[tmpMagicCard.MagicDatas.Count-1].GetType().GetFields();
                for(int i = 0; i < cardFields.Length; i++) {
                    if(card.LevelParams.ContainsKey(cardFields[i].Name)) {
                        card.LevelParams.Remove(cardFields[i].Name);
                    }
                }
                tmpMagicCard.MagicDatas.RemoveAt(tmpMagicCard.MagicDatas.Count - 1);
                card.Modles[modleIndex] = tmpMagicCard;
            });

        } else {
            // roleType is shown as a dropdown of prefab names instead of text; the stored name is
            // selected by its index in roleTypeList, and GetDataByUIField maps the chosen index
            // back. The listener here only logs.
            if(field.Name == "roleType") {
                inputFiled.gameObject.SetActive(false);
                dropdown.gameObject.SetActive(true);
                Dropdown dropdownCom = dropdown.GetComponent<Dropdown>();
                dropdownCom.options.Clear();
                for(int i = 0; i < roleTypeList.Count; i++) {
                    string tmpStr = Singleton<EditorStr>.Instance.Get(roleTypeList[i]);
                    Dropdown.OptionData model = new Dropdown.OptionData();
                    model.text = tmpStr;
                    dropdownCom.options.Add(model);
                }
                if(field.GetValue(data) != null) {
                    dropdownCom.value = roleTypeList.IndexOf(field.GetValue(data).ToString());
                }
                dropdownCom.onValueChanged.AddListener(delegate (int value) {
                    UnityEngine.Debug.Log(value + ":" + roleTypeList[value]);
                });
            }
            //下拉框
            if(field.FieldType.BaseType == typeof(Enum)) {
                Dropdown dropdownCom = dropdown.GetComponent<Dropdown>();
                dropdownCom.options.Clear();
                foreach(string i in Enum.GetNames(field.FieldType)) {
                    string tmpStr = Singleton<EditorStr>.Instance.Get(i);
                    Dropdown.OptionData model = new Dropdown.OptionData();
                    model.text = tmpStr;
                    dropdownCom.options.Add(model);
                }
                if(field.GetValue(data) != null) {
                    dropdownCom.value = (int)field.GetValue(data);
                }
                // Lets Quality, Star and CType changes regenerate the CID text at once.
                dropdownCom.onValueChanged.AddListener(delegate (int value) {
                    DropEvent(value, dropdown);
                });
                //输入框
            } else if(field.FieldType == typeof(float) || field.FieldType == typeof(string) || field.FieldType == typeof(int)) {
                if(field.GetValue(data) != null) {
                    inputFiled.GetComponent<InputField>().text = field.GetValue(data).ToString();
                }
                // Numeric fields get the growth toggle, set from LevelParams; a one-value entry
                // fills only the first input.
                if(field.FieldType!=typeof(string)) {
                    toggle_1.gameObject.SetActive(true);
                    if(card.LevelParams.ContainsKey(field.Name)) {
                        toggle_1.gameObject.GetComponent<Toggle>().isOn = true;
                        inputFiled_1.gameObject.SetActive(true);
                        inputFiled_2.gameObject.SetActive(true);
                        if(card.LevelParams[field.Name].Length == 1) {
                            inputFiled_1.GetComponent<InputField>().text = card.LevelParams[field.Name][0].ToString();
                        } else if(card.LevelParams[field.Name].Length >= 2) {
                            inputFiled_1.GetComponent<InputField>().text = card.LevelParams[field.Name][0].ToString();
                            inputFiled_2.GetComponent<InputField>().text = card.LevelParams[field.Name][1].ToString();
                        }
                    } else {
                        toggle_1.gameObject.GetComponent<Toggle>().isOn = false;
                        inputFiled_1.gameObject.SetActive(false);
                        inputFiled_2.gameObject.SetActive(false);
                    }
                }
            //开关
            } else if(field.FieldType == typeof(bool)) {
                if(field.GetValue(data) != null) {
                    toggle.GetComponent<Toggle>().isOn = (bool)field.GetValue(data);
                }
            }
        }
        //特殊命名逻辑
        if(field.Name == "Version") {
            toggle_1.gameObject.SetActive(false);
        }
        //立即刷新布局
        ContentSizeFitter[] contentSizeFitters = baseContent.GetComponentsInChildren<ContentSizeFitter>(true);
        foreach(ContentSizeFitter go in contentSizeFitters) {
            LayoutRebuilder.ForceRebuildLayoutImmediate(go.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Reads the form back into the shared card in place and returns it, or returns null with a
    /// message when there are no modules or a MagicCard has no magic data; fields read before that
    /// point are already written. Card fields are walked in the same reflection order
    /// CreateCardByData used, and quality and star are passed on so that growth fields produce
    /// their leveled value.
    /// </summary>
    private Card GetDataFromEditor(int quality=0,int star=0) {
        Transform contentTransform = baseContent.transform;
        FieldInfo[] cardFields = typeof(Card).GetFields();
        int index = 0;
        for(int i = 0; i < cardFields.Length; i++) {
            //非模块数据
            if(cardFields[i].FieldType != typeof(List<object>)) {
                // index is the Card field's row position in baseContent.
                cardFields[i].SetValue(card, GetDataByUIField(card, cardFields[i], contentTransform.GetChild(index),quality,star));
            } else if(cardFields[i].FieldType == typeof(List<object>)) {//模块数据
                // tmpIndex picks the module chunk inside ModelsContent, which sits at index + 1,
                // right after the module list row.
                int tmpIndex = 0;
                List<object> modles = (List<object>)cardFields[i].GetValue(card);
                if(modles==null || modles.Count==0) {
                    UnityEngine.Debug.LogError("未添加卡牌模组");
                    TTUIPage.ShowPage<ShowMsg>("未添加卡牌模组");
                    return null;
                }
                for(int j = 0;j< modles.Count;j++) {
                    int index2 = 0;
                    object model = modles[j];
                    if(model.GetType() == typeof(RoleCard)) {//角色模块
                        FieldInfo[] tFields = model.GetType().GetFields();
                        for(int k = 0; k < tFields.Length; k++) {
                            // index2 is the field's row within the module chunk.
                            tFields[k].SetValue(model, GetDataByUIField(model, tFields[k], contentTransform.GetChild(index + 1).GetChild(tmpIndex).GetChild(index2),quality,star));
                            index2++;
                        }
                    }else if(model.GetType() == typeof(MagicCard)) {//法术模块
                        FieldInfo[] tFields = model.GetType().GetFields();
                        for(int k = 0; k < tFields.Length; k++) {
                            if(tFields[k].FieldType==typeof(List<MagicData>)) {
                                int tmpIndex2 = 0;
                                List<MagicData> magicDatas = (List<MagicData>)tFields[k].GetValue(model);
                                if(magicDatas==null || magicDatas.Count==0) {
                                    UnityEngine.Debug.LogError("法术模组未添加数据");
                                    TTUIPage.ShowPage<ShowMsg>("法术模组未添加数据");
                                    return null;
                                }
                                for(int t=0;t< magicDatas.Count; t++) {
                                    MagicData magicData = magicDatas[t];
                                    int index3 = 0;
                                    FieldInfo[] magicDataFields = magicData.GetType().GetFields();
                                    for(int p = 0; p < magicDataFields.Length; p++) {
                                        // index2 + 1 steps past the MagicDatas row to its
                                        // MagicDatasContent holder, tmpIndex2 picks the MagicData
                                        // chunk inside it, and index3 picks the field row.
                                        magicDataFields[p].SetValue(magicData, GetDataByUIField(magicData, magicDataFields[p], contentTransform.GetChild(index + 1).GetChild(tmpIndex).GetChild(index2+1).GetChild(tmpIndex2).GetChild(index3),quality,star));
                                        index3++;
                                    }
                                    magicDatas[t] = magicData;
                                    tmpIndex2++;
                                }
                                tFields[k].SetValue(model, magicDatas);
                                index2++;
                            } else {
                                tFields[k].SetValue(model, GetDataByUIField(model, tFields[k], contentTransform.GetChild(index + 1).GetChild(tmpIndex).GetChild(index2),quality,star));
                                index2++;
                            }
                        }
                    } else if(model.GetType()==typeof(HeroCard)) {//英雄模块
                        FieldInfo[] tFields = model.GetType().GetFields();
                        for(int k = 0; k < tFields.Length; k++) {
                            tFields[k].SetValue(model, GetDataByUIField(model, tFields[k], contentTransform.GetChild(index + 1).GetChild(tmpIndex).GetChild(index2),quality,star));
                            index2++;
                        }
                    }
                    // A module of any other type is stored back without its fields being read.
                    modles[j] = model;
                    tmpIndex++;
                }
                cardFields[i].SetValue(card, modles);
            }

            index++;
        }

        return card;
    }
    

    /// <summary>
    /// Turns one row back into a field value: enums give the dropdown index as an int, strings the
    /// raw text, bools the toggle state. For a numeric field with a LevelParams entry, the pair is
    /// rebuilt from the growth inputs (an empty input counts as 0) and the result is base + quality
    /// * first + star * second. Any other type gives the field's current value unchanged.
    /// </summary>
    private object GetDataByUIField(object curData,FieldInfo field ,Transform ts,int quality = 0,int star= 0) {
        //暂时特殊处理角色类名
        if(field.Name == "roleType") {
            // The dropdown index is looked up in roleTypeList, so the list must hold at least as
            // many names as there are options.
            return roleTypeList[ts.Find("Dropdown").GetComponent<Dropdown>().value];
        }

        if(field.FieldType.BaseType == typeof(Enum)) {
            return ts.Find("Dropdown").GetComponent<Dropdown>().value;
        } else if(field.FieldType == typeof(string)) {
            return ts.Find("InputField").GetComponent<InputField>().text;
        } else if(field.FieldType == typeof(float)) {
            string str = ts.Find("InputField").GetComponent<InputField>().text;
            // Empty text yields -1 and skips growth, so an empty base also leaves LevelParams
            // untouched.
            if(str == null || str == "") {
                str = "-1";
                return float.Parse(str);
            }
            if(card.LevelParams.ContainsKey(field.Name)) {
                // Resetting the pair before reading means a cleared growth input stores 0 instead
                // of its old value.
                card.LevelParams[field.Name] = new float[2];
                string levelValue1 = ts.Find("InputField_1").GetComponent<InputField>().text;
                string levelValue2 = ts.Find("InputField_2").GetComponent<InputField>().text;
                float tmpLevelValue1 = 0;
                float tmpLevelValue2 = 0;
                if(levelValue1 != "") {
                    tmpLevelValue1 = float.Parse(levelValue1);
                    card.LevelParams[field.Name][0] = tmpLevelValue1;
                }
                if(levelValue2 != "") {
                    tmpLevelValue2 = float.Parse(levelValue2);
                    card.LevelParams[field.Name][1] = tmpLevelValue2;
                }
                // With base 10, growth values 2 and 0.5, quality 2 and star 1: 10 + 4 + 0.5 =
                // 14.5.
                return float.Parse(str) + quality * tmpLevelValue1 + star * tmpLevelValue2;
            } else {
                return float.Parse(str);
            }
        } else if(field.FieldType == typeof(int)) {
            string str = ts.Find("InputField").GetComponent<InputField>().text;
            if(str == null || str == "") {
                str = "-1";
                return int.Parse(str);
            }
            if(card.LevelParams.ContainsKey(field.Name)) {
                card.LevelParams[field.Name] = new float[2];
                string levelValue1 = ts.Find("InputField_1").GetComponent<InputField>().text;
                string levelValue2 = ts.Find("InputField_2").GetComponent<InputField>().text;
                int tmpLevelValue1 = 0;
                int tmpLevelValue2 = 0;
                if(levelValue1 != "") {
                    // int.Parse means the growth inputs of an int field must hold whole numbers,
                    // though LevelParams stores them as floats.
                    tmpLevelValue1 =  int.Parse(levelValue1);
                    card.LevelParams[field.Name][0] = tmpLevelValue1;
                }
                if(levelValue2 != "") {
                    tmpLevelValue2 =  int.Parse(levelValue2);
                    card.LevelParams[field.Name][1] = tmpLevelValue2;
                }

                // With base 10, growth values 3 and 1, quality 3 and star 2: 10 + 9 + 2 = 21.
                return int.Parse(str) + quality * tmpLevelValue1 + star * tmpLevelValue2;
            } else {
                return int.Parse(str) ;
            }
        } else if(field.FieldType == typeof(bool)) {
            return ts.Find("Toggle").GetComponent<Toggle>().isOn;
        }
        // Lists and other types pass through, so the caller stores back the same value it already
        // held.
        return field.GetValue(curData);
    }
}
