/*
 * Extends an explosion: if the DzJ perk is owned, the actor hit by the sibling Explosion has
 * AlphaStrike called on its Foot buff logic.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class ExplosionLittleDuzi : MonoBehaviour
{
    private Explosion _explosion;
    private void Awake()
    {
        _explosion = GetComponent<Explosion>();
    }

    public void Execute()
    {
        if(PerkSystem.Instance.HasPerk(StaticDataPkPerk.DzJ))
        {
            var hitActor = _explosion.HitActor;
            // If there is no hit actor, no buff component or no Foot buff, nothing happens.
            if (hitActor && hitActor.AcBuff && hitActor.AcBuff.TryGetBuffLogic(StaticDataPkBuff.Foot,
                    out RlFootController bleedController))
            {
                bleedController.AlphaStrike();
            }
        }
    }
}
