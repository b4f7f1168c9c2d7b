/*
 * Holds the cannon's spawn socket and caches, in Awake, the WeaponCannonPresentation found on
 * itself or a child.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class WeaponCannon : MonoBehaviour
    {
        public Transform SpawnSocket;

        private WeaponCannonPresentation _presentation;

        public WeaponCannonPresentation Presentation => _presentation;
        private void Awake()
        {
            _presentation = GetComponentInChildren<WeaponCannonPresentation>();
        }
    }
}
