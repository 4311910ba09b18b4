// Stand-in for UI Effects (Coffee.UIEffects): the shiny effect keeps its player settings; nothing is drawn.
using System;
using UnityEngine;

namespace Coffee.UIEffects
{
    [Serializable]
    public class EffectPlayer
    {
        public bool play;
        public bool loop;
        public float duration = 1;
        public float loopDelay;
    }

    public class BaseMeshEffect : MonoBehaviour { }

    public class UIShiny : BaseMeshEffect
    {
        [SerializeField] EffectPlayer m_Player = new EffectPlayer();
        public float effectFactor, width = 0.25f, rotation = 135, softness = 1, brightness = 1, gloss = 1;
        public EffectPlayer effectPlayer => m_Player;
        public void Play(bool reset = true) => m_Player.play = true;
        public void Stop(bool reset = true) => m_Player.play = false;
    }
}
