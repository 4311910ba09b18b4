/*
 * Destroys its GameObject once deathtimer seconds, 10 by default, have built up since it started
 * updating.
 */
using UnityEngine;

public class destroyMe : MonoBehaviour
{
    public float deathtimer = 10f;

    private float timer;

    private void Start()
    {
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= deathtimer)
        {
            Object.Destroy(base.gameObject);
        }
    }
}
