/*
 * Returns the transform a follower should track: a fixed socket while the hat is on the head,
 * otherwise the thrown hat, read through the HuangLaoBing component found in Awake.
 */
using UnityEngine;
using ALRARO;

public class HlbLeiBianHelper : MonoBehaviour
{
    public Transform LeiBianSocket;
    
    private ALRARO.VeldaRia.HuangLaoBing _hlb;

    private void Awake()
    {
        TryGetComponent(out _hlb);
    }

    public Transform GetFollowSocket()
    {
        if (_hlb.HandleSkill.HatOnHead)
        {
            return LeiBianSocket;
        }
        else
        {
            return _hlb.HandleSkill.Hat.transform;
        }
    }
}
