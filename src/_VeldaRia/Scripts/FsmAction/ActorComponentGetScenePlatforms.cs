/*
 * Collects every active PlatformInfo in the scene once, on Awake, into ScenePlatforms.
 */
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActorComponentGetScenePlatforms : MonoBehaviour
    {
        public PlatformInfo[] ScenePlatforms;

        void Awake()
        {
            ScenePlatforms = FindObjectsOfType<PlatformInfo>();
        }
    }
}
