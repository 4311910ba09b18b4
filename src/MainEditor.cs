using TinyTeam.UI;
using UnityEngine;

public class MainEditor : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Editor UI laid out for 1920x1080.
        TTUIRoot.Instance.SetResolution(ResolutionType.L_1920x1080);
        TTUIPage.ShowPage<ECard_Mode>();
        TTUIPage.ShowPage<ECard_Read>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
