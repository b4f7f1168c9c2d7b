/*
 * Holds a spawn socket and caches, in Awake, the WeaponQinPresentation found on itself or a child
 * for read-only access.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class WeaponQin : MonoBehaviour
    {
        public Transform SpawnSocket;

        private WeaponQinPresentation _presentation;
        private float _angleOffset;

        public WeaponQinPresentation Presentation => _presentation;
        private void Awake()
        {
            _presentation = GetComponentInChildren<WeaponQinPresentation>();
        }
    }
}
