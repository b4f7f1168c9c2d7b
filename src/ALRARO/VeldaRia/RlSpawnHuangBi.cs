/*
 * Bursts SpawnAmount coins from the fixed SpawnPoint through HuangBiSystem when Execute is called.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlSpawnHuangBi : MonoBehaviour
    {
        public Vector2 SpawnPoint;
        public int SpawnAmount;

        public void Execute()
        {
            HuangBiSystem.Instance.CreateCoins(SpawnAmount, HuangBiDropType.Burst, SpawnPoint, false);
        }
    }
}
