/*
 * Plays the hit sound and effect for a collision between a hit box and a hurt box, chosen by their
 * pair of surface types. The component registers itself as the static Instance in Awake, so PlayFx
 * must not be called through Instance before that runs. One Comparer is stored and reset on each
 * call. Its Is check ignores order, so Metal against Wood and Wood against Metal pick the same
 * branch. The effect position is placed on the hit box's edge facing the hurt box.
 */
using DG.Tweening;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class HitHurtManager : MonoBehaviour
    {
        /// <summary>
        /// Holds one unordered pair of surface types; Reset must be called before Is.
        /// </summary>
        private class Comparer
        {
            private BoxSurfaceType _l;
            private BoxSurfaceType _r;
            
            public void Reset(BoxSurfaceType l, BoxSurfaceType r)
            {
                _l = l;
                _r = r;
            }

            public bool Is(BoxSurfaceType l, BoxSurfaceType r)
            {
                // Matches the stored pair in either order, so one check covers both assignments of
                // hit and hurt surfaces.
                return (_l == l && _r == r) || (_l == r && _r == l);
            }
        }
        
        public static HitHurtManager Instance { get; private set; }
        private Comparer _comp;

        private void Awake()
        {
            Instance = this;
            _comp = new Comparer();
        }

        public void PlayFx(HitBox hitBox, HurtBox hurtBox)
        {
            var hitXf = hitBox.gameObject;
            var hitPos = (Vector2)hitBox.transform.position;
            // Direction from hit box to hurt box, scaled by the hit collider's half-height; e.g.
            // hit at (0,0), hurt at (3,4), extents.y 0.5 gives (0.3,0.4).
            var offsetDir = ((Vector2)hurtBox.transform.position - hitPos).normalized * hitBox.GetCollider().bounds.extents.y;
            var worldPos = hitPos + offsetDir;

            // The seven pairs below are all different, so at most one block runs per call, and any
            // pair not listed plays nothing.
            _comp.Reset(hitBox.BoxSurfaceType, hurtBox.BoxSurfaceType);
            
            /* Check all the hit FX we know */
            if (_comp.Is(BoxSurfaceType.Metal, BoxSurfaceType.Metal))
            {
                // The sound is posted on the hit box's GameObject, while the effect is given the
                // hurt box's transform.
                HyAudio.PostEvent(AK.EVENTS.PLAY_HH_METAL_METAL, hitXf);
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.BlackExplosionSmall,
                    worldPos, Quaternion.identity,
                    hurtBox.transform);
            }
            if (_comp.Is(BoxSurfaceType.Metal, BoxSurfaceType.Wood))
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_HH_METAL_WOOD, hitXf);
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.BlackExplosionSmall,
                    worldPos, Quaternion.identity,
                    hurtBox.transform);
            }
            if (_comp.Is(BoxSurfaceType.Metal, BoxSurfaceType.Flesh))
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_HH_METAL_FLESH, hitXf);
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.BlackExplosionSmall,
                    worldPos, Quaternion.identity,
                    hurtBox.transform);
            }
            if (_comp.Is(BoxSurfaceType.Metal, BoxSurfaceType.Ground))
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_HH_METAL_GROUND, hitXf);
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.BlackExplosionSmall,
                    worldPos, Quaternion.identity,
                    hurtBox.transform);
            }

            if (_comp.Is(BoxSurfaceType.Wood, BoxSurfaceType.Flesh))
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_HH_FLESH_WOOD, hitXf);
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.BlackExplosionSmall,
                    worldPos, Quaternion.identity,
                    hurtBox.transform);
            }

            // Flesh against flesh plays only a sound, with no visual effect.
            if (_comp.Is(BoxSurfaceType.Flesh, BoxSurfaceType.Flesh))
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_HH_FLESH_FLESH, hitXf);
            }
            if (_comp.Is(BoxSurfaceType.Flesh, BoxSurfaceType.Air))
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_HH_METAL_FLESH, hitXf);
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.BlackExplosionSmall,
                    worldPos, Quaternion.identity,
                    hurtBox.transform);
            }
        }
    }
}
