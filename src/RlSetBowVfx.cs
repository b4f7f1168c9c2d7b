/*
 * Buff handler that, on creation, picks the first configured entry whose perk the player owns, or
 * the first entry with no perk. It spawns that entry's looping and one-shot effects on the bow's
 * center socket. Only the looping effect is kept, and it is despawned when the buff is removed.
 */
using ALRARO.VeldaRia;
using UnityEngine;

public class RlSetBowVfx : MonoBehaviour, IBuffCreateHandler, IBuffRemoveHandler
{
    /// <summary>
    /// Each entry pairs an optional perk with the two effects to play. Entries are tried in array
    /// order.
    /// </summary>
    [System.Serializable]
    public class Wrapper
    {
        public StaticDataPerk Perk;
        public VfxPtrSO VfxOneShot;
        public VfxPtrSO VfxLoop;
    }

    public Wrapper[] All;
    private VfxObject _vfxObj;

    public void OnBuffCreate(RuntimeBuff instance)
    {
        foreach (var wrapper in All)
        {
            // The breaks mean at most one entry fires. An entry without a perk matches
            // unconditionally, so any entries after it are never reached.
            if (wrapper.Perk)
            {
                if (PerkSystem.Instance.HasPerk(wrapper.Perk))
                {
                    ExecuteVfx(instance, wrapper);
                    break;
                }
            }
            else
            {
                ExecuteVfx(instance, wrapper);
                break;
            }
        }
    }

    private void ExecuteVfx(RuntimeBuff instance, Wrapper wrapper)
    {
        var handleWeapon = instance.Subject.GetComponent<HlbHandleWeapon>();
        var bow = handleWeapon.CurrentWeaponCommon.GetComponent<WeaponBow>();
        var socket = bow.Presentation.Center;
        var position = socket.position;
        var rotation = socket.rotation;

        _vfxObj = VfxManager.SpawnEffect(
            wrapper.VfxLoop,
            position,
            rotation,
            socket);

        VfxManager.SpawnEffect(
            wrapper.VfxOneShot,
            position,
            rotation,
            socket);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        _vfxObj.DespawnImmediately();
    }
}
