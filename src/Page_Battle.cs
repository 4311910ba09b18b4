/*
 * Sets up the battle button: its label depends on whether a saved in-game deck exists. Clicking it
 * checks the attack deck, creates the in-game deck if there is none, and swaps the main panel for
 * level selection.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class Page_Battle : MonoBehaviour
{
    private Transform Button_game;

    private void Start()
    {
        Button_game = base.transform.Find("Button_game");
        Button_game.GetComponent<Button>().onClick.AddListener(StartGame);
        // A non-empty cardsGame means a run is in progress, so the button reads "continue" rather
        // than "start".
        if (GameDataManager.gameParam.cardsGame.Count > 0)
        {
            Button_game.Find("Text").GetComponent<Text>().text = "继续游戏";
        }
        else
        {
            Button_game.Find("Text").GetComponent<Text>().text = "开始游戏";
        }
    }

    private void StartGame()
    {
        if (GameDataManager.gameParam.cardsAtk.Count < 5)
        {
            TTUIPage.ShowPage<ShowMsg>("出战卡牌少于5张");
            return;
        }
        if (GameDataManager.gameParam.cardsGame.Count == 0)
        {
            // A JSON round-trip copies the attack deck, so later changes to cardsGame leave
            // cardsAtk untouched. The copy is saved right away.
            string json = JsonConvert.SerializeObject(GameDataManager.gameParam.cardsAtk);
            GameDataManager.gameParam.cardsGame = JsonConvert.DeserializeObject<List<string>>(json);
            Singleton<GameDataManager>.Instance.writeData();
        }
        // An existing cardsGame is kept as is, so continuing a run resumes with the same cards.
        TTUIPage.ClosePage<MainPanel>();
        TTUIPage.ShowPage<LevelSelectPanel>();
    }
}
