/*
 * Turns bow gameplay values into visuals. Awake finds the presentation and the trajectory preview
 * line among its children, then loads the fake arrow prefab from the BowShoot skill's runtime
 * logic. UpdatePresentation is fed charge and hold timers each call. It sets the charge ratio and
 * highlight on the presentation and draws the predicted flight path from SpawnSocket. UpdateSwing
 * passes the swing angle and speed straight through.
 */
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.VeldaRia
{
    public class WeaponBow : MonoBehaviour
    {
        [Header("Config")]
        [FormerlySerializedAs("ProjectileSpawnTransform")]
        public Transform SpawnSocket; // 拾取子弹 生成子弹出处
        private PredictLine _predictLine;
        private WeaponBowPresentation _presentation;

        public WeaponBowPresentation Presentation => _presentation;
        private void Awake()
        {
            _presentation = GetComponentInChildren<WeaponBowPresentation>();
            _predictLine = GetComponentInChildren<PredictLine>();

            // The as-cast yields null when the stored logic is not RlSkill_BowShoot. In that case
            // no fake arrow is created and the show call is made instead.
            var skillData = DataStoreSkill.GetRuntimeLogic(StaticDataPkSkill.BowShoot) as RlSkill_BowShoot;
            if (skillData)
            {
                _presentation.RefreshFakeArrow(skillData.FakeArrowPrefab);
            }
            else
            {
                _presentation.ShowFakeArrow(false);
            }
        }
        
        public void UpdatePresentation(BowDataStruct bowData,bool isHighLight,float chargeTimer, float holdingTimer,float shootSpeed)
        {
            _presentation.IsHighLight = isHighLight;
            // With MaxChargeTime 2 and chargeTimer 1 the ratio is 0.5. Anything past full charge
            // is clamped to 1.
            _presentation.ChargeRatio01 = Mathf.Clamp01(chargeTimer / bowData.MaxChargeTime);

            _predictLine.Show();
            float progress= Utility.ClampRemap(chargeTimer, 0, bowData.MaxChargeTime, 0, 1);
            _predictLine.Progress01 = progress;
            // The preview fades in over the hold time, so a short tap shows little or no line.
            float alpha= Utility.ClampRemap(holdingTimer, 0.1f, 0.5f, 0, 1);
            _predictLine.AlphaMultiplier = alpha;
         
                
            Vector3 root = SpawnSocket.position;
            float fakeGravityZ = -15;
            // The launch velocity is shootSpeed along the socket's local right axis, so the
            // preview follows the bow's rotation.
            _predictLine.Predict(root, shootSpeed * SpawnSocket.right, fakeGravityZ);
        }

        public void UpdateSwing(float swingAngle,float swingSpeed)
        {
            _presentation.SwingAngle = swingAngle;
            _presentation.SwingSpeed = swingSpeed;
        }
    }
}
