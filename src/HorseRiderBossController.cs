/*
 * Generates synthetic gamepad input for a boss each frame: the left stick always points
 * horizontally toward HuangLaoBing, Button0 is pressed while the boss's root-motion facing carries
 * it past a side threshold, and Button1 is held for about ReactionTime seconds after each hit.
 * OnEnable caches the target and subscribes to hurt events, and HandleGetHurt only arms the timer.
 * Tick then reads that shared state.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class HorseRiderBossController : MonoBehaviour
{
    public float ReactionTime = 1;
    public float JumpToCenterLeft;
    public float JumpToCenterRight;

    [Header("Components")]
    public Transform Center;
    public ActorComponentGamepad AcGamePad;
    public ActorComponentHurt AcHurt;
    public ActorComponentSpineAnimation AcSpineAnimation;

    private Transform _target;
    private Transform _self;
    private bool _reaction;
    private float _elapsedTime;

    private void OnEnable()
    {
        _target = BattleLogic.Instance.HuangLaoBing.transform;
        AcHurt.OnGetHurt += HandleGetHurt;
    }

    private void OnDisable()
    {
        AcHurt.OnGetHurt -= HandleGetHurt;
    }

    private void Update()
    {
        var deltaTime = WbtTree.GeneralDeltaTime;
        Tick(deltaTime);
    }

    private void HandleGetHurt(HitHurtEventData eventData)
    {
        _reaction = true;
        _elapsedTime = 0;
    }

    private void Tick(float deltaTime)
    {
        var self = Center.position;
        var toTarget = _target.position - self;

        // Mathf.Sign returns 1 for zero, so a target exactly level in x still pushes the stick
        // right.
        AcGamePad.LeftStick.x = Mathf.Sign(toTarget.x);

        var jump = false;

        var rootMotionFace = AcSpineAnimation.RootMotionFace;

        if (rootMotionFace > 0 && self.x > JumpToCenterRight)
        {
            jump = true;
        }

        if (rootMotionFace < 0 && self.x < JumpToCenterLeft)
        {
            jump = true;
        }

        AcGamePad.Button0 = jump;

        // The time is checked before it grows. With ReactionTime 1 and 0.25 s ticks, Button1 stays
        // held on ticks at 0 through 1.0 and drops on the sixth. Each new hit restarts the count.
        if (_reaction)
        {
            if (_elapsedTime > ReactionTime)
            {
                _reaction = false;
            }

            _elapsedTime += deltaTime;
        }

        AcGamePad.Button1 = _reaction;
    }
}
