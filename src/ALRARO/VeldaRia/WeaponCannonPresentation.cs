/*
 * Animates the cannon's charge every frame from Ratio01, in edit mode as well. The root slides
 * forward while charging, and the scale eases toward a stretch chosen by charge stage. A rotating
 * part spins once early in the charge. Tint color and strength blend between two configured ends.
 * Recoil and FakeRecoil snap the root and scale to a kicked pose, and Update then eases it back.
 */
using EvroVel.Tool;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [ExecuteInEditMode]
    public class WeaponCannonPresentation : MonoBehaviour
    {
        [Range(0,1)]public float Ratio01 = 0;
        public Color Color0 = Color.white;
        public Color Color1 = new Color32(0xFF, 0xAA,0x00, 0xFF);
        public float Multiplier0 = 1;
        public float Multiplier1 = 2;
        public float ChargeOffset = 0.25f;
        public float RecoilOffset = -0.1f;
        public Vector2 RecoilScale = new Vector2(0.5f, 2);
        public Transform RootTrans;
        public Transform ScaleTrans;
        public Transform RotateTrans;
        public AlraroRenderDataSetter  Setter ;
        private void Update()
        {
            Vector2 offset = Vector2.zero;
            if (Ratio01 > 0)
            {
                offset = new Vector3(ChargeOffset, 0);
            }
            // A lerp factor of delta time × 10 smooths both the slide and any recoil return.
            RootTrans.localPosition = Vector2.Lerp(RootTrans.localPosition,offset,WbtTree.GeneralDeltaTime * 10);

            Vector3 targetScale = Vector3.one;
            // There are three stages. At zero charge the target scale is 1 and the angle is 180.
            // Below 0.5 the target y-scale is 1.5 and the angle sweeps from -180 to 180 over ratio
            // 0 to 0.35, so 0.175 gives 0°, then holds at 180. From 0.5 to 1 the target y-scale is
            // 2 at 180. A ratio above 1 matches no branch, which leaves the target at 1 and the
            // rotation unchanged.
            if (Ratio01 <= 0)
            {
                RotateTrans.localEulerAngles = new Vector3(0,0,180);
            }
            else if (Ratio01 > 0f && Ratio01 < 0.5f )
            {
                targetScale = new Vector3(1f, 1.5f, 1f);
                float scaleValue= Utility.ClampRemap(Ratio01,0,0.35f,-180,180f);
                RotateTrans.localEulerAngles = new Vector3(0,0, scaleValue);
            }
            else if (Ratio01 >= 0.5 && Ratio01 <= 1)
            {
                targetScale = new Vector3(1f, 2f, 1f);
                RotateTrans.localEulerAngles = new Vector3(0,0,180);
            }
            ScaleTrans.localScale = Vector3.Lerp(ScaleTrans.localScale,targetScale,WbtTree.GeneralDeltaTime * 10);
            
            // Color.Lerp clamps its factor, so the tint stays between Color0 and Color1 whatever
            // the ratio.
            Color color=Color.Lerp(Color0,Color1,Ratio01);
            Setter.SetRuntimeMultiplier("_TintColor",color);
            
            float multiplier= Mathf.Lerp(Multiplier0, Multiplier1,Ratio01);
            Setter.SetRuntimeMultiplier("_TintMultiplier", multiplier);
        }

        public void Recoil()
        {
            // Root and scale snap to the full kick, which Update's lerps then pull back over the
            // following frames.
            RootTrans.localPosition = new Vector3(RecoilOffset, 0, 0);
            ScaleTrans.localScale = new Vector3(RecoilScale.x, RecoilScale.y, 1);
        } 
        public void FakeRecoil()
        {
            RootTrans.localPosition = new Vector3(RecoilOffset, 0, 0);
            // Halfway between the kick scale and 1, so the defaults give (0.75, 1.5, 1): a weaker
            // kick.
            ScaleTrans.localScale = Vector3.Lerp(new Vector3(RecoilScale.x, RecoilScale.y, 1), Vector3.one, 0.5f);
        }
    }
}
