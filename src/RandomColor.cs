/*
 * Each time the object is enabled, picks one random blend of C0 and C1 and applies it to every
 * listed sprite and particle start color.
 */
using UnityEngine;

public class RandomColor : MonoBehaviour
{
    public Color C0 = Color.white;

    public Color C1 = Color.white;

    public SpriteRenderer[] SrArr;

    public ParticleSystem[] PsArr;

    private void OnEnable()
    {
        Color color = Color.Lerp(C0, C1, Random.value);
        foreach (SpriteRenderer spriteRenderer in SrArr)
        {
            spriteRenderer.color = color;
        }

        foreach (ParticleSystem particleSystem in PsArr)
        {
            // MainModule is a struct view, and assigning through this copy still changes the
            // particle system.
            ParticleSystem.MainModule main = particleSystem.main;
            main.startColor = color;
        }
    }
}
