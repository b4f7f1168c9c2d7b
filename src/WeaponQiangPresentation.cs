/*
 * Each frame eases RootTrans's local position toward (ChargeOffset, 0) while IsShooting is set and
 * back to zero otherwise, covering GeneralDeltaTime × 10 of the remaining gap.
 */
using UnityEngine;
using ALRARO;

public class WeaponQiangPresentation : MonoBehaviour
{
    public bool IsShooting;
    public Transform RootTrans;
    public ParticleSystem StabPs;
    public SpriteTrail.SpriteTrail Trail;
    public float ChargeOffset = 0.25f;
    static readonly int AnimParaStab = Animator.StringToHash("Stab");
    static readonly int AnimParaIdle = Animator.StringToHash("Idle");

    private void Awake()
    {
    }

    void Update()
    {
        Vector2 target = Vector2.zero;
        if (IsShooting)
        {
            target = new Vector2(ChargeOffset, 0);
        }

        RootTrans.localPosition = Vector2.Lerp(RootTrans.localPosition, target, WbtTree.GeneralDeltaTime * 10f);
    }
}
