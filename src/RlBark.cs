/*
 * Asks BarkSystem to play the line BarkKey for the actor BarkActor, which defaults to
 * huanglaobing.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlBark : MonoBehaviour
{
    public string BarkActor = "huanglaobing";

    public string BarkKey;

    public void Execute()
    {
        BarkSystem.Instance.Bark(BarkActor, BarkKey);
    }
}
