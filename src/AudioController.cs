/*
 * Plays a named clip from Resources/Audio as a one-shot on an AudioSource added to this object on
 * first use; a missing clip is only logged.
 */
using UnityEngine;

/// <summary>
/// 音效播放：按名字从 Resources/Audio 读取音效，用本物体上的 AudioSource 播放
/// </summary>
public class AudioController : Singleton_Normal<AudioController>
{
    private AudioSource source;

    public void SoundPlay(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>("Audio/" + name);
        if (clip == null)
        {
            Debug.Log("没有音效:" + name);
            return;
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.PlayOneShot(clip);
    }
}
