/*
 * Shows the end-of-level result and reads the win or loss from the page data as a bool. On a win
 * the player picks one of three rewards: star raises one run-deck card by a star and shows it
 * large, while gold adds 200, and each path saves through GameDataManager. A win on curLevel 1
 * after at least five passes also adds every card of group "000" to cardsLib. The restart button
 * returns to level select after a win, while after a loss it clears the run deck cardsGame and
 * reloads the main scene. On a win, restart stays hidden until the chosen reward path finishes.
 */
using Coffee.UIEffects;
using DG.Tweening;
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class ScorePanel : TTUIPage
{
    /// <summary>
    /// Names the win-panel choices, with Button_1 to Button_3 mapped to star, health and gold in
    /// that order.
    /// </summary>
    enum RewardType
    {
        star,
        health,
        gold,
    }

    private Transform Button_ReStart;
	private Transform Panel_Win;
	private Transform Panel_Lose;

    //卡组显示
    private Transform CardContent;
    private Transform Panel_Cards;

    public ScorePanel() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Prefabs/UI/ScorePanel";
    }

    public override void Awake(GameObject go)
    {
        Button_ReStart = transform.Find("Button_ReStart");
		Panel_Win = transform.Find("Panel_Win");
		Panel_Lose = transform.Find("Panel_Lose");
        Panel_Cards = transform.Find("Panel_Cards");
        CardContent = Panel_Cards.Find("Content");


        Panel_Win.Find("Button_1").GetComponent<Button>().onClick.AddListener(() => { RewardEvent(RewardType.star); });
        Panel_Win.Find("Button_2").GetComponent<Button>().onClick.AddListener(() => { RewardEvent(RewardType.health); });
        Panel_Win.Find("Button_3").GetComponent<Button>().onClick.AddListener(() => { RewardEvent(RewardType.gold); });
        // Both result panels start hidden, and Refresh decides which one shows.
        Panel_Win.gameObject.SetActive(false);
        Panel_Lose.gameObject.SetActive(false);

        Button_ReStart.GetComponent<Button>().onClick.AddListener(() =>
        {
            // 显示返回大厅页面
            if (data != null && (bool)data)
            {
                ClosePage<ScorePanel>();
                ShowPage<LevelSelectPanel>(true);
            }
            else
            {
                // cardsGame is emptied and saved before the main scene reloads, so the next run
                // starts with an empty run deck.
                GameDataManager.gameParam.cardsGame.Clear();
                GameDataManager.Instance.writeData();
                Loader.Load(Loader.Scene.Main, false, 0.5f, "Black");
            }
        });
	}

	public override void Refresh ()
	{
        // Destroy is deferred, so childCount stays fixed and the loop removes every card left from
        // the last showing.
        for (int i = 0; i < CardContent.transform.childCount; i++)
        {
            Object.Destroy(CardContent.transform.GetChild(i).gameObject);
        }

        if (data != null)
        {
            bool win = (bool)data;
            Panel_Win.gameObject.SetActive(win);
            Panel_Lose.gameObject.SetActive(!win);
            // Restart hides on a win until a reward is taken, so a reward pick comes first.
            Button_ReStart.gameObject.SetActive(!win);
            // A page shown again offers the three rewards again.
            for (int i = 1; i <= 3; i++)
                Panel_Win.Find("Button_" + i).gameObject.SetActive(true);
            Panel_Cards.gameObject.SetActive(false);
            //通关时赠送卡牌
            if (win&&GameDataManager.gameParam.curLevel==1&&GameDataManager.gameParam.countPass>=5)
            {
                Debug.Log("本轮结束");
                Panel_Cards.gameObject.SetActive(true);
                List<string> Ids = CardManager.Instance.CardGroupLib["000"].CIDList;
                for (int i = 0; i < Ids.Count; i++)
                {
                    // Each gifted ID goes into cardsLib and appears as a small card with a looping
                    // shine, and all of them are saved once after the loop.
                    GameDataManager.gameParam.cardsLib.Add(Ids[i]);
                    GameObject cardObj= CardManager.Instance.CreateMinCardObj(CardManager.Instance.GetCard(Ids[i]), CardContent);
                    UIShiny uIShiny = cardObj.AddComponent<UIShiny>();
                    uIShiny.effectPlayer.play = true;
                    uIShiny.effectPlayer.loop = true;
                    uIShiny.effectPlayer.loopDelay = 0.5f;
                }

                GameDataManager.Instance.writeData();

                // This button leaves the run the same way a loss does: it clears cardsGame, saves
                // and reloads the main scene.
                Panel_Cards.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                Panel_Cards.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameDataManager.gameParam.cardsGame.Clear();
                    GameDataManager.Instance.writeData();
                    Loader.Load(Loader.Scene.Main, false, 0.5f, "Black");
                });
            }
        }
        else
        {
            // With no data the panel shows as a loss.
            Panel_Lose.gameObject.SetActive(true);
            Button_ReStart.gameObject.SetActive(true);
        }
	}

	private void RewardEvent(RewardType rewardType)
    {
        // All three reward buttons hide after the first press, so only one reward can be taken per
        // result.
        Panel_Win.Find("Button_1").gameObject.SetActive(false);
        Panel_Win.Find("Button_2").gameObject.SetActive(false);
        Panel_Win.Find("Button_3").gameObject.SetActive(false);
        Button_ReStart.gameObject.SetActive(true);
        switch (rewardType)
        {
            case RewardType.star:
                StarUp();
                break;
            case RewardType.gold:
                GameDataManager.gameParam.curGolden += 200;
                GameDataManager.Instance.writeData();
                break;
            case RewardType.health:
                // Health only hides the buttons and shows restart.
                break;
        }
    }

    private void StarUp()
    {
        Button_ReStart.gameObject.SetActive(false);
        List<string> cardIds = new List<string>();
        for (int i = 0; i < GameDataManager.gameParam.cardsGame.Count; i++)
        {
            Dictionary<CardManager.CardIDType, int> info = CardManager.Instance.GetCardIDInfo(GameDataManager.gameParam.cardsGame[i]);
            // A card qualifies when its star is below 4 and not above its quality: star 2 with
            // quality 3 qualifies, but star 4, or star 3 with quality 2, does not.
            if (info[CardManager.CardIDType.Star] < 4 && info[CardManager.CardIDType.Star] <= info[CardManager.CardIDType.Quality])
            {
                cardIds.Add(GameDataManager.gameParam.cardsGame[i]);
            }
        }
        if (cardIds.Count > 0)
        {
            // count caps how many cards rise. At 1, exactly one qualifying card is picked at
            // random, and removing the pick from cardIds stops a larger count from choosing it
            // twice.
            int count = 1;
            if (cardIds.Count < count)
            {
                count = cardIds.Count;
            }
            for (int i = 0; i < count; i++)
            {
                int rd = Random.Range(0, cardIds.Count);
                string cardId = cardIds[rd];
                cardIds.RemoveAt(rd);
                Dictionary<CardManager.CardIDType, int> info = CardManager.Instance.GetCardIDInfo(cardId);
                // The ID is rebuilt with the star raised by one and swapped for the old ID in
                // cardsGame; Remove drops only the first matching copy.
                info[CardManager.CardIDType.Star]++;
                GameDataManager.gameParam.cardsGame.Remove(cardId);
                string newCardId = CardManager.Instance.ComposeCardID(info);
                GameDataManager.gameParam.cardsGame.Add(newCardId);
                GameDataManager.Instance.writeData();
                // Restart stays hidden until the player closes this big card through its Button.
                GameObject cardBig = CardManager.Instance.CreateBigCardObj(newCardId, transform, true, true);
                cardBig.transform.Find("Button").GetComponent<Button>().onClick.AddListener
                (
                    () =>
                    {
                        Button_ReStart.gameObject.SetActive(true);
                        Object.Destroy(cardBig.gameObject);
                    }
                );
                Transform starRoot = cardBig.transform.Find("ContentStar");
                // Shakes the last child under ContentStar, the highest star shown.
                starRoot.GetChild(starRoot.childCount - 1).DOShakeScale(0.8f, new Vector3(1, 1, 1));
            }
        }
        else
        {
            // When no card can rise, the star reward falls back to 200 gold.
            GameDataManager.gameParam.curGolden += 200;
            GameDataManager.Instance.writeData();
            Button_ReStart.gameObject.SetActive(true);
        }
    }
}
