/*
 * Holds a spawn socket and caches the child WeaponQiangPresentation in Awake. It can tilt that
 * presentation locally about z without turning this object.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class WeaponQiang : MonoBehaviour
    {
        public Transform SpawnSocket;

        private WeaponQiangPresentation _presentation;
        private float _angleOffset;

        public WeaponQiangPresentation Presentation => _presentation;


        private void Awake()
        {
            _presentation = GetComponentInChildren<WeaponQiangPresentation>();
        }

        public void SetPresentationAngleOffset(float angle)
        {
            // The angle replaces the local rotation instead of adding to it.
            Quaternion rotation = Quaternion.Euler(0, 0, angle);
            _presentation.transform.localRotation = rotation;
        }
    }
}
