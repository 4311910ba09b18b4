/*
 * When the scene starts, opens MainPanel through the TinyTeam UI page system.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
    void Start()
    {
        TinyTeam.UI.TTUIPage.ShowPage<MainPanel>();
    }
}
