/*
 * Every frame, in edit mode as well as play mode, copies each colorChange entry's gradient into
 * the colour-over-lifetime module of every particle system listed in that entry.
 */
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;

[ExecuteInEditMode]
public class particleColorChanger : MonoBehaviour
{
    public colorChange[] colorChangeList;

    private void Update()
    {
        for (int i = 0; i < colorChangeList.Length; i++)
        {
            for (int j = 0; j < colorChangeList[i].colored_ParticleSystem.Length; j++)
            {
                // The module is a struct, but assigning its color writes straight through to the
                // particle system.
                var col = colorChangeList[i].colored_ParticleSystem[j].colorOverLifetime;
                col.color = colorChangeList[i].customer_Gradient;
            }
        }
    }

    //本脚本用来动态变色， 将粒子特效的颜色变成你想要的颜色/渐变
    [System.Serializable]
    public class colorChange
    {
        public string Name; // 例如将这个特效变成制霸色或者红色，这个字段可以选择不填
        public ParticleSystem[] colored_ParticleSystem; // 选中特效
        public Gradient customer_Gradient; //需要替换的颜色 
    }
}
