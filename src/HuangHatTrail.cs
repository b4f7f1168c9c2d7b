/*
 * Applies one texture as the main texture on every listed particle renderer's material.
 */
using UnityEngine;

public class HuangHatTrail : MonoBehaviour
{
    private static readonly int MainTex = Shader.PropertyToID("_MainTex");
    public ParticleSystemRenderer[] All;
    public void SetTexture(Texture texture)
    {
        foreach (var psr in All)
        {
            psr.material.SetTexture(MainTex, texture);
        }
    }
}
