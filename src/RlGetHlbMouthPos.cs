/*
 * Returns the world position of the HuangLaoBing's mouth socket as a Vector2.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetHlbMouthPos : MonoBehaviour
{
    public Vector2 GetPos()
    {
        return BattleLogic.Instance.HuangLaoBing.MouthSocket.position;
    }
}
