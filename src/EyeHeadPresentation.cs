/*
 * Drives an eye's pupil sprites. A small state machine produces a gaze angle each tick, and
 * RefreshByAngle turns that angle into target positions for the pupil background and centre.
 * Update then eases both transforms toward those targets. The angle comes from one of three
 * states: random jumps, a steady spin, or aiming at a battle target. Aiming is the initial state,
 * and callers switch states through SetState.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class EyeHeadPresentation : MonoBehaviour
{
    public bool EnablePupilSpell;
    public float PupilSpellSpeed = 900;
    public bool EnablePupilSpellAdvance;
    public ParticleSystem PupilSpellEffect;
    public Transform PupilParent;
    public Transform PupilBg;
    public Transform PupilCenter;

    private Vector2 _pupilBgTargetPos;
    private Vector2 _pupilCenterTargetPos;

    private StateMachine<EyeHeadPresentation> _stateMachine;

    private void Awake()
    {
        TryInitStateMachine();
        Utility.EnableParticleSystem(PupilSpellEffect, false);
    }

    /// <summary>
    /// Builds the machine only once, so both Awake and SetState can call it, and a SetState call
    /// that arrives before Awake still finds a machine to change.
    /// </summary>
    private void TryInitStateMachine()
    {
        if (_stateMachine != null)
            return;

        _stateMachine = new StateMachine<EyeHeadPresentation>(this);
        _stateMachine.AddState<StateLookRotate>();
        _stateMachine.AddState<StateLookAround>();
        _stateMachine.AddState<StateStareHlb>();
        _stateMachine.ChangeState<StateStareHlb>();
    }

    public enum State
    {
        LookAround,
        Rotate,
        Stare
    }

    public void SetState(State state)
    {
        TryInitStateMachine();

        switch (state)
        {
            case State.LookAround:
                _stateMachine.ChangeState<StateLookAround>();
                break;
            case State.Rotate:
                _stateMachine.ChangeState<StateLookRotate>();
                break;
            case State.Stare:
                _stateMachine.ChangeState<StateStareHlb>();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(state), state, null);
        }
    }

    /// <summary>
    /// Turns a gaze angle in degrees into the two pupil targets around PupilParent, measured
    /// counter-clockwise from the right axis. Example: angle 90 gives dir (0, 1), so the background
    /// target sits 0.075 units above the parent.
    /// </summary>
    private void RefreshByAngle(float angle)
    {
        var center = PupilParent.position;
        var dir = (Vector2)(Quaternion.Euler(0, 0, angle) * Vector2.right);
        _pupilBgTargetPos = center + (Vector3)(dir * 0.075f);
        // The centre offset comes from Utility.GetPointOnEllipse with (0.15, 0.09) and the angle
        // in radians, not from the fixed 0.075 radius used for the background.
        Utility.GetPointOnEllipse(out var x, out var y, new Vector2(0.15f, 0.09f), angle * Mathf.Deg2Rad);
        _pupilCenterTargetPos = center + new Vector3(x, y);
    }

    private void Update()
    {
        if (!WbtTree.Instance)
            return;

        _stateMachine.Tick(WbtTree.GeneralDeltaTime);

        if (EnablePupilSpell)
        {
            PupilCenter.Rotate(0.0f, 0.0f, WbtTree.GeneralDeltaTime * PupilSpellSpeed);
        }
        else
        {
            // With the spell off, the rotation is pinned to 90 degrees every frame rather than
            // left wherever the spin stopped.
            PupilCenter.rotation = Quaternion.Euler(0, 0, 90);
        }

        Utility.EnableParticleSystem(PupilSpellEffect, EnablePupilSpellAdvance);

        if (PupilBg && PupilCenter)
        {
            // The fixed factor 0.5 halves the remaining distance each frame, e.g. 0.08 away
            // becomes 0.04 and then 0.02, so the easing speed depends on frame rate.
            PupilBg.position = Vector2.Lerp(PupilBg.position, _pupilBgTargetPos, 0.5f);
            PupilCenter.position = Vector2.Lerp(PupilCenter.position, _pupilCenterTargetPos, 0.5f);
        }
    }

    private class StateLookAround : State<EyeHeadPresentation>
    {
        private float _timer;
        /// <summary>
        /// This is zero until the first pick, so the very first Tick picks an angle at once. After
        /// that it holds the last random gap of 0.3 to 0.6 seconds, which Enter does not reset.
        /// </summary>
        private float _interval;

        public override void Enter()
        {
            _timer = 0;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer += WbtTree.GeneralDeltaTime;
            if (_timer > _interval)
            {
                _interval = UnityEngine.Random.Range(0.3f, 0.6f);
                _timer = 0;
                var angle = UnityEngine.Random.Range(0, 360);
                Context.RefreshByAngle(angle);
            }
        }
    }

    private class StateLookRotate : State<EyeHeadPresentation>
    {
        private float _angle;

        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // 1080 degrees per second is three full turns per second; with a 1/60 second step the
            // angle advances 18 degrees per Tick.
            var spin = 360 * 3;
            _angle += WbtTree.GeneralDeltaTime * spin;
            _angle %= 360;
            Context.RefreshByAngle(_angle);
        }
    }

    private class StateStareHlb : State<EyeHeadPresentation>
    {
        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            var dir = (Vector2)(BattleLogic.Instance.HuangLaoBing.CenterSocket.position -
                                Context.transform.position).normalized;
            // SignedAngle from the right axis gives -180 to 180 degrees, matching RefreshByAngle's
            // convention; a target directly above yields 90.
            var angle = Vector2.SignedAngle(Vector2.right, dir);
            Context.RefreshByAngle(angle);
        }
    }
}
