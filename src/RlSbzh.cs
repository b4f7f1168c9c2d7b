/*
 * Takes away all coins the player holds and spawns 30% of that amount back as a burst of coins at
 * offset (0,24); e.g. 100 held gives 30 spawned.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSbzh : MonoBehaviour
{
    public void Execute()
    {
        {
            int hold = HuangBiSystem.Instance.Coin;
            int loss = (int)(hold * 0.3f);
            HuangBiSystem.Instance.LoseCoin(hold);
            HuangBiSystem.Instance.CreateCoins(loss, HuangBiDropType.Burst, new Vector2(0, 24f), true);
        }
    }
}
