/*
 * Records which enemy and hurt box a music note buff is tracking, and keeps one pooled marker
 * effect on that enemy's effect socket. Each SetTarget replaces the previous marker, and buff
 * removal despawns whatever marker is still active.
 */
using ALRARO.VeldaRia;
using UnityEngine;

public class RlMusicNoteTrackForHlb : MonoBehaviour, IBuffRemoveHandler
{
    private ActorComponentEnemy _target;
    public ActorComponentEnemy Target => _target;

    private HurtBox _targetHurtBox;
    public HurtBox TargetHurtBox => _targetHurtBox;

    private VfxObject _vfx;

    public void SetTarget(ActorComponentEnemy target, HurtBox targetHurtBox)
    {
        _target = target;
        _targetHurtBox = targetHurtBox;
        // The old marker is despawned only while it is still an active pooled object. Otherwise
        // its reference is simply overwritten by the new spawn below.
        if (_vfx && AlraroPool.IsPoolSpawnedActiveGo(_vfx.gameObject))
        {
            _vfx.DespawnImmediately();
            _vfx = null;
        }
        
        _vfx = VfxManager.SpawnEffect(
            VfxManager.PtrLib.MusicNoteTargetBuff, 
            _target.AcBase.EffectSocket.position,
            Quaternion.identity,
            _target.AcBase.EffectSocket
            );
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        if (_vfx && AlraroPool.IsPoolSpawnedActiveGo(_vfx.gameObject))
        {
            _vfx.DespawnImmediately();
            _vfx = null;
        }
    }
}
