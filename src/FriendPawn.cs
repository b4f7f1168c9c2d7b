/*
 * Drives a friend character's visibility with three states. ComeOut dissolves the character in
 * over 0.5 s and then switches to Show. Show keeps it fully visible and toggles the teleport
 * effect from ShowBrainWaveEffect. Return plays the leave animation and deactivates the object
 * after 0.3 s. The public To...State methods activate the object first, so Update runs and the
 * state machine is ticked. The dissolve is applied to every AlraroRenderDataSetter found under the
 * object in Awake, including inactive ones.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using Utility = EvroVel.Tool.Utility;

public class FriendPawn : MonoBehaviour
{
    private StateMachine<FriendPawn> _stateMachine;
    private FriendPawnPresentation _friendPawnPresentation;
    public bool ShowBrainWaveEffect;
    /// <summary>
    /// Raised in ToComeOutState before the state change, so subscribers run before ComeOut's Enter.
    /// </summary>
    public event Action OnComeOut;
    public event Action<bool> OnSetFace;
    private void Awake()
    {
        _friendPawnPresentation = GetComponentInChildren<FriendPawnPresentation>();

        // Collected once, so setters added later are never dissolved.
        _allSetter = GetComponentsInChildren<AlraroRenderDataSetter>(true);
        
        _stateMachine = new(this);
        _stateMachine.AddState<ShowState>();
        _stateMachine.AddState <ComeOutState>();
        _stateMachine.AddState <ReturnState>();
        _stateMachine.ChangeState<ShowState>();
    }

    void Update()
    {
        _stateMachine.Tick(WbtTree.GeneralDeltaTime);
    }

    public void ToComeOutState()
    {
        // Update runs only while the object is active, so activation must come first for the new
        // state to tick.
        gameObject.SetActive(true);
        OnComeOut?.Invoke();
        _stateMachine.ChangeState<ComeOutState>();
    }
    
    public void ToShowState()
    {
        gameObject.SetActive(true);
        _stateMachine.ChangeState<ShowState>();
    }
    
    public void ToReturnState()
    {
        gameObject.SetActive(true);
        _stateMachine.ChangeState<ReturnState>();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetFace(bool leftOrRight)
    {
        // True keeps the presentation's default rotation; false turns it 180 degrees about Y.
        _friendPawnPresentation.transform.localRotation = Quaternion.Euler(0, leftOrRight ? 0 : 180, 0);
        OnSetFace?.Invoke(leftOrRight);
    }
    
    private class ShowState : State<FriendPawn>
    {
        public override void Enter()
        {
            Context.SetDissolve(1f);
            Context._friendPawnPresentation.Show();
        }

        public override void Exit()
        {
            // The teleport effect is switched off whenever Show is left.
            Context._friendPawnPresentation.ActTeleporting(false);
        }

        public override void Tick(float deltaTime)
        {
            Context._friendPawnPresentation.ActTeleporting(Context.ShowBrainWaveEffect);
        }
    }

    private class ComeOutState : State<FriendPawn>
    {
        private float _timer;

        public override void Enter()
        {
            Context.SetDissolve(0f);
            Context._friendPawnPresentation.ComeOut();
            _timer = 0f;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer += deltaTime;
            // Maps 0 to 0.5 s onto 0 to 1 dissolve; for example, 0.25 s gives 0.5.
            var anim = Utility.Remap(_timer, 0, 0.5f, 0, 1);
            Context.SetDissolve(anim);
            if (_timer > 0.5f)
            {
                ChangeState<ShowState>();
            }
        }
    }

    private class ReturnState : State<FriendPawn>
    {
        private float _timer;

        public override void Enter()
        {
            Context._friendPawnPresentation.Return();
            _timer = 0f;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            _timer += deltaTime;

            if (_timer > 0.3f)
            {
                // Hiding stops Update, so the machine stays in Return until another To...State
                // call.
                Context.Hide();
            }
        }
    }

    private AlraroRenderDataSetter[] _allSetter;

    private void SetDissolve(float alpha)
    {
        foreach (var setter in _allSetter)
        {
            // Alpha 1 gives scope 1 and alpha 0 gives 8; for example, 0.5 gives 4.5. The tint goes
            // from clear to white with alpha.
            var scope = Utility.Remap(alpha, 0, 1, 8, 1);
            setter.SetRuntimeMultiplier("_Scope", scope);
            var tintColor = Color.Lerp(Color.clear, Color.white, alpha);
            setter.SetRuntimeMultiplier("_TintColor", tintColor);
        }
    }
}
