/*
 * Animates the bow every frame, in edit mode as well. While charging it pulls the root back, moves
 * the string midpoint and stretches the bow with ChargeRatio01. While IsHighLight is set it tints
 * the highlight yellow at triple strength, and eases back to white at normal strength afterwards.
 * A cosine swing rotates the root. It also owns the single fake arrow instance under
 * FakeArrowParent and the critical-shot particles. WeaponBow writes the public tuning fields.
 */
using EvroVel.Tool;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [ExecuteInEditMode]
    public class WeaponBowPresentation : MonoBehaviour
    {
        public float ChargeOffset = 0.25f;

        public bool IsHighLight = false;

        [Range(0, 1)] public float ChargeRatio01 = 0;

        public float SwingAngle = 0;
        public float SwingSpeed = 0;

        [Header("Reference:")] public Transform RootTrans;
        public BowString BowString;
        public ParticleSystem HighLightShootPs;
        public Transform Center;
        public Transform BowTrans;
        public Transform FakeArrowParent;
        public AlraroRenderDataSetter HighLightSetter;
        private GameObject _currentFakeArrowGo;

        /// <summary>
        /// These keep the fading tint between frames so the ease back to white can continue across
        /// Updates.
        /// </summary>
        private Color _highLightSetterColor = Color.white;
        private float _highLightSetterMultiplier = 1;

        public void PlayCriticalShootPs()
        {
            HighLightShootPs.Play();
        }

        public void ClearHighLightShootPs()
        {
            HighLightShootPs.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        private void Update()
        {
            Vector2 offset = Vector2.zero;
            // Any charge above zero uses the full offset instead of a proportional one. The lerp
            // with delta time × 10 moves about a sixth of the remaining gap per frame at 60 fps.
            if (ChargeRatio01 > 0)
            {
                offset = new Vector3(ChargeOffset, 0);
            }
            RootTrans.localPosition = Vector2.Lerp(RootTrans.localPosition,offset,WbtTree.GeneralDeltaTime * 10);
            /// 弓弦
            float localX= Utility.Remap(ChargeRatio01,0,1,0.35f,0.8f);
            // The string midpoint moves from x 0.35 at no charge to 0.8 at full charge. Half
            // charge puts it at 0.575.
            BowString.MidPoint.localPosition = new Vector3(localX, 0);
            

            // The bow widens from 1 to 1.5 on x as charge goes from 0 to 1.
            float bowXScale = Utility.Remap(ChargeRatio01,0,1,1,1.5f);
            BowTrans.localScale = new Vector3(bowXScale, 1, 1);
            
            if (IsHighLight)
            {
                // Turning the highlight on snaps straight to yellow ×3. Turning it off fades back
                // by a factor of 5 × delta time each frame.
                _highLightSetterColor = Color.yellow;
                _highLightSetterMultiplier = 3;
            }
            else
            {
                _highLightSetterColor = Color.Lerp(_highLightSetterColor, Color.white, 5 * WbtTree.GeneralDeltaTime);
                _highLightSetterMultiplier=Mathf.Lerp(_highLightSetterMultiplier,1,5 *WbtTree.GeneralDeltaTime);
            }
            HighLightSetter.SetRuntimeMultiplier("_TintColor",_highLightSetterColor);
             HighLightSetter.SetRuntimeMultiplier("_TintMultiplier", _highLightSetterMultiplier);

            // 整体旋转
             float a= Mathf.Cos(WbtTree.GeneralTimeSinceLoad * SwingSpeed);
             // The cosine keeps the tilt between -SwingAngle and +SwingAngle. With SwingSpeed 0
             // the cosine is 1, so the bow holds a fixed tilt of SwingAngle.
             RootTrans.localRotation = Quaternion.Euler(0,0,a * SwingAngle);

        }

        /// <summary>
        /// The previous arrow is destroyed first, so at most one instance is tracked under
        /// FakeArrowParent.
        /// </summary>
        public void RefreshFakeArrow(GameObject prefab)
        {
            if (_currentFakeArrowGo)
            {
                Destroy(_currentFakeArrowGo);
                _currentFakeArrowGo = null;
            }

            _currentFakeArrowGo = Instantiate(prefab, FakeArrowParent, false);
        }

        /// <summary>
        /// This toggles only the tracked instance and logs a warning when none exists. Use
        /// ShowFakeArrowParentGo to hide the whole mount point.
        /// </summary>
        public void ShowFakeArrow(bool show)
        {
            if (_currentFakeArrowGo)
            {
                _currentFakeArrowGo.gameObject.SetActive(show);
            }
            else
            {
                Debug.LogWarning("_currentFakeArrowGo 为空");
            }
        }

        public void ShowFakeArrowParentGo(bool show)
        {
            Utility.SetActive(FakeArrowParent.gameObject, show);
        }
    }
}
