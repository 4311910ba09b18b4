using UnityEngine;

/// <summary>
/// Singleton with no behaviour of its own.
/// </summary>
public class HeroManager : Singleton<HeroManager>
{


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
