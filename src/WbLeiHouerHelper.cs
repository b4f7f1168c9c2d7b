/*
 * Aims and times a caster's spell at HuangLaoBing. Each frame the right stick points at the
 * target, and Button0 is pressed for one frame every SkillCooldownTime seconds. SetupSpell
 * retargets each spawned projectile onto a ballistic arc toward a jittered point while keeping its
 * speed. ForceEndWarningState ends the warning state of each spell's Field.
 */
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WbLeiHouerHelper : MonoBehaviour
{
    public ActorComponentGamepad Gamepad;
    public ActorComponentMovement Movement;

    private Vector2 _direction;
    private float _elapsedTime;
    private Transform _hlbTrans;
    public float SkillCooldownTime = 10;
    public float FuzzyDistance = 1.0f;

    void OnEnable()
    {
        _hlbTrans = BattleLogic.Instance.HuangLaoBing.transform;
        _elapsedTime = 0;
    }
    
    void Update()
    {
        var position = Movement.Position;
        var relativePos = (Vector2)_hlbTrans.position - position;
        // The stick is set to the unit direction toward the target, recomputed every frame.
        Gamepad.RightStick = relativePos.normalized;
        Gamepad.Button0 = false;
        if (_elapsedTime >= SkillCooldownTime)
        {
            Gamepad.Button0 = true;
            _elapsedTime = 0;
        }
        _elapsedTime += WbtTree.GeneralDeltaTime;
    }

    public void SetupSpell(GameObject[] spells)
    {
        foreach (var spell in spells)
        {
            var movement = spell.GetComponent<ActorComponentMovement>();
            var gravity = movement.Gravity;
            var speed = movement.Velocity.magnitude;
            // The aim point is the target plus a random point from RandomPointInRectangle with
            // FuzzyDistance/2 on each axis, taken relative to the spell. The returned angle is
            // treated as degrees and turned into a unit direction, so only the velocity's
            // direction changes.
            Kinematic.AngleRequiredToHit2D((Vector2)_hlbTrans.position + (Vector2)RandomUtil.RandomPointInRectangle(Vector3.one*FuzzyDistance/2) - movement.Position, speed, gravity, out _,
                out var angle);
            angle *= Mathf.Deg2Rad;
            var target = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            movement.SetVelocity(target*speed);
        }
    }
    
    public void ForceEndWarningState(GameObject[] spells)
    {
        foreach (var spell in spells)
        {
            var field = spell.GetComponent<Field>();
            field.ForceEndWarningState();
        }
    }
}
