/*
 * Aims IceSpikeSeed components around the HuangLaoBing. SeekHlb sends every seed to its centre.
 * SeekHlbPro fans seeds over a half circle around this transform in world axes: angle i × 180 / (n
 * − 1), radius the distance to the target clamped to 4..12. Example: 3 seeds 20 units away land 12
 * units to the right, above and left.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class SeedHelper : MonoBehaviour
{
    public void SeekHlb(GameObject[] seeds)
    {
        var huangLaoBing = BattleLogic.Instance.HuangLaoBing;
        var targetPos = huangLaoBing.CenterPosition;
        foreach (var seed in seeds)
        {
            seed.GetComponent<IceSpikeSeed>().SetTargetPos(targetPos);
        }
    }

    public void SeekHlbPro(GameObject[] seeds)
    {
        var huangLaoBing = BattleLogic.Instance.HuangLaoBing;
        var fanTuFPos = huangLaoBing.CenterPosition - (Vector2)transform.position;
        var dis = fanTuFPos.magnitude;
        dis = Mathf.Clamp(dis, 4f, 12f);
        for (int i = 0, length = seeds.Length; i < length; i++)
        {
            var angle = i * 180f / (length - 1);
            var dir = Quaternion.Euler(0, 0, angle) * Vector2.right;
            var targetPos = (Vector2)(transform.position + dir * dis);
            seeds[i].GetComponent<IceSpikeSeed>()
                .SetTargetPos(targetPos);
        }
    }
}
