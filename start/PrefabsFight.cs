using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The hero's platform controller: it stands on both platform layers and drops through the
        /// one-way ones, as the hero prefab's inspector sets.
        /// </summary>
        static void FitHeroController(HyPlatformController controller)
        {
            controller.StaticLayerMask = HyLayer.LayerMask_Platform;
            controller.OneWayLayerMask = HyLayer.LayerMask_OnlyOneWayPlatform;
        }
    }
}
