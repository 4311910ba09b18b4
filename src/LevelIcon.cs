/*
 * Holds one editor map icon's level number, type and comma-separated target levels, and lets the
 * user edit the number and targets through two child input fields and drag the icon with pointer
 * events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LevelIcon : MonoBehaviour
{
    /// <summary>
    /// True between pointer down and pointer up; only then does a move drag the icon.
    /// </summary>
    public bool isDown;

    public string targetStr = "";

    private Transform text_bianhao;

    private Transform text_target;

    public int LevelIndex;

    public int IconIndex;

    /// <summary>
    /// Runs in Awake rather than Start so the fields exist before EditMinniMap calls SetTexts right
    /// after instantiating.
    /// </summary>
    private void Awake()
    {
        isDown = false;
        text_bianhao = transform.Find("texts/bianhao");
        text_target = transform.Find("texts/mubiao");

        text_bianhao.GetComponent<InputField>().onEndEdit.AddListener(EndValue);
        text_target.GetComponent<InputField>().onEndEdit.AddListener(EndTargetValue);
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void ChangedValue(string value)
    {
        Debug.Log("输入了--" + value);
    }

    public void EndValue(string value)
    {
        if (int.TryParse(value, out int index))
        {
            // An empty field or non-numeric text keeps the old LevelIndex.
            LevelIndex = index;
        }
        Debug.Log("最终内容--" + value);
    }

    public void EndTargetValue(string value)
    {
        // Stored as raw text; EditMinniMap parses it when drawing lines.
        targetStr = value;
        Debug.Log("最终内容--" + value);
    }

    public void SetTexts(string bianhao, string target)
    {
        text_bianhao.GetComponent<InputField>().text = bianhao;
        text_target.GetComponent<InputField>().text = target;
    }

    /// <summary>
    /// Lines touching this icon stay until the lines are rebuilt.
    /// </summary>
    public void Btn_Del()
    {
        Destroy(transform.gameObject);
    }

    public void OnTouch_Down(BaseEventData baseEventData)
    {
        isDown = true;
    }
    public void OnTouch_Move(BaseEventData baseEventData)
    {
        if (isDown)
        {
            PointerEventData ped = baseEventData as PointerEventData;
            // Sets the world position to the pointer's screen position.
            transform.position = ped.position;
        }
    }
    public void OnTouch_Up(BaseEventData baseEventData)
    {
        isDown = false;
    }

}
