/*
 * Draws pooled chain effects between this object and the sibling Field's targets. Each warning
 * pulse gets one short chain per overlapped target, and each target the field applies to gets a
 * longer chain. Every chain is spawned at the origin, given both endpoints to follow and played
 * once for its duration. A missing prefab skips that kind of chain.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class FieldChain : MonoBehaviour
{
    public GameObject WarningChainEffectPrefab;
    public float WarningChainOneShotDuration = 0.15f;
    public GameObject HitChainEffectPrefab;
    public float HitChainOneShotDuration = 0.4f;

    private Field _field;

    private void Awake()
    {
        _field = GetComponent<Field>();
        _field.OnWarning += OnWarning;
        _field.OnApplyComplete += OnApplyComplete;
    }

    private void OnWarning(List<HurtBox> list)
    {
        if (!WarningChainEffectPrefab)
            return;

        foreach (var hurtbox in list)
        {
            Create(WarningChainEffectPrefab, hurtbox, WarningChainOneShotDuration);
        }
    }

    private void OnApplyComplete(HurtBox hurtBox)
    {
        if (!HitChainEffectPrefab)
            return;

        Create(HitChainEffectPrefab, hurtBox, HitChainOneShotDuration);
    }

    private void Create(GameObject prefab, HurtBox hurtbox, float duration)
    {
        var go = AlraroPool.Spawn(prefab, Vector2.zero, Quaternion.identity);
        var chain = go.GetComponent<ChainEffect>();
        chain.Follow0 = transform;
        chain.Follow1 = hurtbox.AcHurt.AcBase.EffectSocket;
        chain.PlayOneShot(duration);
    }
}
