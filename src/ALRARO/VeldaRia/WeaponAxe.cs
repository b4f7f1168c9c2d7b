/*
 * Drives the axe's visuals. Each frame it stretches the weapon to double length while a perk is
 * owned and to normal length otherwise. It also turns the sprite trail and highlight object on or
 * off, and shows or hides the axe head. UpdateFace flips the owning actor's model toward the
 * mouse. Awake caches the ActorComponentBase on the same object and hides the highlight before any
 * of this runs.
 */
using EvroVel.Tool;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class WeaponAxe : MonoBehaviour
    {
        public Transform SpawnSocket;
        public Transform WeaponHeadTrans; // 用以动画展示上斧子
        public Transform HeadSlot; // 斧头插槽
        public Transform HeadParent; // 斧头挂载点
        public Transform ScaleTrans; // 调整斧头长度
        public SpriteTrail.SpriteTrail Trail;
        public GameObject HighLightGo;

        private ActorComponentBase _acBase;
        private bool _axeHeadOn = false;
        public bool AxeHeadOn => _axeHeadOn;


        private void Awake()
        {
            _acBase = GetComponent<ActorComponentBase>();
            SetHighLight(false);
            // Only the flag is set here; the head object's active state is left as it was placed
            // in the scene.
            _axeHeadOn = true;
        }

        private void Update()
        {
            // This runs every frame, but SetAxeLengthScale returns early once the scale already
            // matches, so the head is only reparented on a change.
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.HlbSpearLength))
            {
                SetAxeLengthScale(2f);
            }
            else
            {
                SetAxeLengthScale(1);
            }
        }

        public void EnableTrail(bool b)
        {
            if (b)
                Trail.EnableTrail();
            else
                Trail.DisableTrail();
        }

        public void SetAxeLengthScale(float scaleX)
        {
            if (Mathf.Abs(ScaleTrans.transform.localScale.x - scaleX) < Mathf.Epsilon)
            {
                return;
            }

            // The head is detached before rescaling so the new scale is not applied to it. It is
            // then reattached under HeadParent and moved onto HeadSlot's new world position.
            WeaponHeadTrans.SetParent(null);
            // The two-argument Vector3 leaves z at 0.
            ScaleTrans.transform.localScale = new Vector3(scaleX, 1);
            WeaponHeadTrans.SetParent(HeadParent);
            WeaponHeadTrans.position = HeadSlot.position;
        }

        public void SetAxeHeadOn(bool b)
        {
            _axeHeadOn = b;
            WeaponHeadTrans.gameObject.SetActive(b);
        }

        public void SetHighLight(bool b)
        {
            Utility.SetActive(HighLightGo, b);
        }

        public void UpdateFace()
        {
            Vector2 facingDir = HyInputManager.CurrentMouseWorldPos - (Vector2)transform.position;
            facingDir.Normalize();
            // Only the sign of x matters, so the normalize does not change the result. When the
            // mouse is exactly on the weapon the vector stays zero and the model is not flipped.
            _acBase.SetModelLocalFlipX(facingDir.x < 0);
        }
    }
}
