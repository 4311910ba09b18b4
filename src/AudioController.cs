using UnityEngine;

/// <summary>
/// 音效播放
/// </summary>
public class AudioController : Singleton_Normal<AudioController>
{
    public void SoundPlay(string name)
    {
    }
}
