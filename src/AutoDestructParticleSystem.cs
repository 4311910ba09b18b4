/*
 * Removes a particle effect's GameObject once it has finished, or once it has stayed still for too
 * long. Enabling the object resets the stored position and timer and starts a coroutine that wakes
 * every waitTime seconds. The coroutine checks for stillness when asked, and it keeps going while
 * the particle system or its children are alive. OnlyDeactivate chooses between disabling and
 * destroying the object, and a disabled object starts the check again when it is re-enabled.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructParticleSystem : MonoBehaviour
{
    public bool OnlyDeactivate;

    public bool KillWhenNotMove;

    public float KillTimeOut = 0.1f;

    private Vector3 curPos;

    private float curTime;

    private float waitTime = 0.05f;

    private void OnEnable()
    {
        curPos = base.transform.position;
        curTime = 0f;
        // The coroutine is started by name, so renaming CheckIfAlive requires changing this string
        // too.
        StartCoroutine("CheckIfAlive");
    }

    private IEnumerator CheckIfAlive()
    {
        do
        {
            yield return new WaitForSeconds(waitTime);
            if (KillWhenNotMove)
            {
                if (curPos == base.transform.position)
                {
                    // Time still counts up only while the position matches exactly; any movement
                    // resets it. With the defaults, two unchanged checks (0.05 + 0.05) reach
                    // KillTimeOut 0.1.
                    curTime += waitTime;
                }
                else
                {
                    curTime = 0f;
                    curPos = base.transform.position;
                }
                if (curTime >= KillTimeOut)
                {
                    if (OnlyDeactivate)
                    {
                        base.gameObject.SetActive(value: false);
                        yield break;
                    }
                    Object.Destroy(base.gameObject);
                    yield break;
                }
            }
        }
        while (GetComponent<ParticleSystem>().IsAlive(withChildren: true));
        if (OnlyDeactivate)
        {
            base.gameObject.SetActive(value: false);
        }
        else
        {
            Object.Destroy(base.gameObject);
        }
    }
}
