using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// HuangBiSystem's coins, which a dying enemy bursts out as its drop: the small coin (1) and
        /// the big one (3, as HuangBiSystem counts it), collectables the hero walks over.
        /// </summary>
        static void FillCoins(HuangBiSystem coins)
        {
            coins.HuangBiOnePrefab = Coin("HuangBiOne", 1);
            coins.HuangBiFivePrefab = Coin("HuangBiFive", 3);
        }

        static GameObject Coin(string name, int value)
        {
            var (go, view) = Collectable(name);
            var coin = go.AddComponent<HuangBiItem>();
            coin.Value = value;
            coin.HuangBiTrans = Build.Go("HuangBi", view.transform).transform;
            return go;
        }
    }
}
