/*
 * Drives an AI gamepad relative to BattleLogic's HuangLaoBing. Each frame it clears both buttons,
 * then presses Button0 to jump in two cases: as anti-air after being hurt when the target is above
 * and close horizontally, or when far enough away once a randomised interval has passed. When
 * AllowKick is set, it presses Button1 if the target is near a point ahead in the direction of
 * travel. The components come from ActorComponentBrain on enable.
 */
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WbJiaoHelper : MonoBehaviour
{
    public float AntiAirDistanceX;
    public float AntiAirDistanceY;
    public float MinJumpDistance;
    public float JumpInterval;
    public float FuzzyTime;
    public float KickDistance;
    public Vector2 KickOffset;
    /// <summary>
    /// Randomised wait between timed jumps, recomputed after every jump.
    /// </summary>
    private float _targetAttackTime;
    private float _elapsedTime;
    private ActorComponentHurt _hurtComponent;
    private ActorComponentGamepad _gamepad;
    private ActorComponentMovement _movement;
    private Transform _hlbTrans;
    /// <summary>
    /// Set by the hurt event and cleared by any jump; it only enables the anti-air jump.
    /// </summary>
    private bool _hurt;
    public bool AllowKick
    {
        get;
        set;
    }


    void OnDrawGizmosSelected()
    {
        if (!_movement)
        {
            return;
        }
        Gizmos.color = Color.red;
        var kickOffset = new Vector2(Mathf.Sign(_movement.Velocity.x) * KickOffset.x, KickOffset.y);
        var kickPoint = _movement.Position + kickOffset;
        Gizmos.DrawWireSphere(kickPoint, KickDistance);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(kickPoint, MinJumpDistance);
    }

    private void OnEnable()
    {
        var brain = GetComponent<ActorComponentBrain>();
        _gamepad = brain.AcGamepad;
        _movement = brain.AcMovement;
        _hurtComponent = brain.AcHurt;
        _hlbTrans = BattleLogic.Instance.HuangLaoBing.transform;
        UpdateAttackTime();
        _hurtComponent.OnGetHurt += OnGetHurt;
    }

    private void OnDestroy()
    {
        _hurtComponent.OnGetHurt -= OnGetHurt;
    }

    private void Update()
    {
        // Buttons are released at the start of every frame, so each press lasts a single frame.
        _gamepad.Button0 = false;
        _gamepad.Button1 = false;
        var relativePos = (Vector2)_hlbTrans.position - _movement.Position;
        // Both jump branches can pass in the same frame; they set the same button and reset the
        // same timer, so the result is one press.
        if (Mathf.Abs(relativePos.x) < AntiAirDistanceX &&
            relativePos.y > AntiAirDistanceY && _hurt)
        {
            _gamepad.Button0 = true;
            UpdateAttackTime();
            _hurt = false;
            _elapsedTime = 0;
        }
        if (relativePos.magnitude > MinJumpDistance &&
            _elapsedTime >= _targetAttackTime)
        {
            _gamepad.Button0 = true;
            UpdateAttackTime();
            _hurt = false;
            _elapsedTime = 0;
        }
        if (AllowKick)
        {
            // The X offset flips with the sign of horizontal velocity, and Mathf.Sign(0) is 1, so
            // a stopped actor checks its right side.
            var kickOffset = new Vector2(Mathf.Sign(_movement.Velocity.x) * KickOffset.x, KickOffset.y);
            var kickPoint = _movement.Position + kickOffset;
            if (((Vector2)_hlbTrans.position - kickPoint).magnitude <= KickDistance)
            {
                _gamepad.Button1 = true;
            }
        }
        _elapsedTime += WbtTree.GeneralDeltaTime;
    }
    
    private void UpdateAttackTime()
    {
        // The difference of two uniform values lies in -1 to 1, and halving it gives -0.5 to 0.5,
        // peaked at 0. For example, JumpInterval 3 and FuzzyTime 2 give waits between 2 and 4,
        // most often near 3.
        var fuzzyTime = UnityEngine.Random.value - UnityEngine.Random.value;
        fuzzyTime /= 2;
        _targetAttackTime = JumpInterval + fuzzyTime*FuzzyTime;
    }

    public void ResetElapsedTime()
    {
        _elapsedTime = 0;
    }
    
    private void OnGetHurt(HitHurtEventData eventData)
    {
        _hurt = true;
    }
}
