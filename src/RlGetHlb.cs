/*
 * Exposes the HuangLaoBing's base actor component and the follow socket reported by its
 * HlbLeiBianHelper, both fetched from BattleLogic on each call.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetHlb : MonoBehaviour
{
    public ActorComponentBase GetHlbAcBase()
    {
        return BattleLogic.Instance.HuangLaoBing.AcBase;
    }

    public Transform GetLeiBianSocket()
    {
        return BattleLogic.Instance.HuangLaoBing.GetComponent<HlbLeiBianHelper>().GetFollowSocket();
    }
}
