/*
 * Runs a pooled summon that drifts to a halt and cycles through a three-state machine. In Idle it
 * waits for an enemy within Radius of the muzzle, and in Startup it winds up and fires a curse at
 * the nearest enemy. Recovery then waits before the cycle repeats. Update ticks the machine,
 * decays the velocity and counts down LifeTime, showing a progress bar for the final third. At
 * zero it triggers the pawn's return animation and despawns half a second later.
 */
using System.Linq;
using EvroVel.Tool;
using Lean.Pool;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class HuangKuaiban : MonoBehaviour, IPoolable
{
    #region ===================Properties===================
    public float LifeTime = 30;
    public float Radius = 10;
    public float IdleTime = 0.25f;
    public float StartupTime = 0.06666667f;
    public float RecoveryTime = 0.23333333f;

    // Scene
    public Animator KuaibanAnimator;
    public Animator PawnAnimator;
    private float _currentRemainTime;
    public Transform Muzzle;
    public CreateLogic CreateLogic;
    public GameObject ProgressUiGo;
    public Image FillImage;
    private ActorComponentBase _target;
    private ActorComponentBase _acBase;
    private ActorComponentCreatable _acCreatable;
    private ActorComponentMovement _acMovement;
    private StateMachine<HuangKuaiban> _stateMachine;
    private bool _over;
    #endregion

    #region ===================Unity===================
    private void Awake()
    {
        _acBase = this.GetComponent<ActorComponentBase>();
        _acCreatable = this.GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
        _acMovement = this.GetComponent<ActorComponentMovement>();
        // The machine is built once per object and starts in Idle.
        _stateMachine = new StateMachine<HuangKuaiban>(this);
        _stateMachine.AddState<StateIdle>();
        _stateMachine.AddState<StateStartup>();
        _stateMachine.AddState<StateRecovery>();
        _stateMachine.ChangeState<StateIdle>();
    }
    #endregion

    #region ===================Impl===================
    /// <summary>
    /// Velocity and lifetime are set on each creation, and _over is cleared so the countdown can
    /// run again.
    /// </summary>
    private void OnCreateFinish(Vector2 dir, float speed)
    {
        _acMovement.SetVelocity(dir * speed);
        PawnAnimator.SetTrigger("ComeOut");
        _currentRemainTime = LifeTime;
        _over = false;
    }

    /// <summary>
    /// The muzzle is assigned before Run so the projectile starts from it.
    /// </summary>
    private void Shoot()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_KBZH, gameObject);
        CreateLogic.SetMuzzle(Muzzle);
        CreateLogic.Run(_acBase, Muzzle.position, Vector2.right, OnCreated);
    }

    private void Update()
    {
        _stateMachine.Tick(WbtTree.GeneralDeltaTime);
        var velocity = _acMovement.Velocity;
        // Speed decays by 10 per second, so a launch speed of 5 stops after 0.5 s.
        velocity = Vector2.MoveTowards(velocity, Vector2.zero, WbtTree.GeneralDeltaTime * 10);
        _acMovement.SetVelocity(velocity);

        // _over makes the return trigger and the delayed despawn happen only once per life.
        if (!_over)
        {
            _currentRemainTime -= WbtTree.GeneralDeltaTime;
            if (_currentRemainTime <= 0)
            {
                PawnAnimator.SetTrigger("Return");
                AlraroPool.Despawn(this.gameObject, 0.5f);
                _over = true;
            }
        }

        // With LifeTime 30 the bar shows in the last 10 s, and 5 s remaining gives a fill of 0.5.
        var displayTime = LifeTime / 3;
        var displayUi = _currentRemainTime <= displayTime;
        Utility.SetActive(ProgressUiGo, displayUi);
        if (displayUi)
        {
            FillImage.fillAmount = _currentRemainTime / displayTime;
        }
    }

    /// <summary>
    /// The curse receives the target most recently chosen in Idle.
    /// </summary>
    private void OnCreated(GameObject obj)
    {
        VfxManager.SpawnEffect(VfxManager.PtrLib.BlackExplosionSmall, Muzzle.position, Quaternion.identity);
        var curse = obj.GetComponent<HuangCurse>();
        curse.SetTarget(_target);
    }
    #endregion

    #region ===================Lean.Pool===================
    public void OnSpawn()
    {

    }

    public void OnDespawn()
    {

    }
    #endregion

    #region ===================State===================
    /// <summary>
    /// Triggers the wind-up animation, fires once after StartupTime and then hands over to
    /// Recovery.
    /// </summary>
    private class StateStartup : State<HuangKuaiban>
    {
        private float _timer;
        public override void Enter()
        {
            _timer = 0f;
            Context.KuaibanAnimator.SetTrigger("Trigger");
        }

        public override void Exit()
        {

        }

        public override void Tick(float deltaTime)
        {
            _timer += deltaTime;
            if (_timer >= Context.StartupTime)
            {
                Context.Shoot();
                ChangeState<StateRecovery>();
            }
        }
    }

    /// <summary>
    /// Waits RecoveryTime after a shot before targeting resumes.
    /// </summary>
    private class StateRecovery : State<HuangKuaiban>
    {
        private float _timer;
        public override void Enter()
        {
            _timer = 0f;
        }

        public override void Exit()
        {

        }

        public override void Tick(float deltaTime)
        {
            _timer += deltaTime;
            if (_timer >= Context.RecoveryTime)
            {
                ChangeState<StateIdle>();
            }
        }
    }

    /// <summary>
    /// The timer advances only on ticks with an enemy in range, and ticks without one leave it
    /// unchanged.
    /// </summary>
    private class StateIdle : State<HuangKuaiban>
    {
        private float _timer;
        public override void Enter()
        {
            _timer = 0f;
        }

        public override void Exit()
        {

        }

        /// <summary>
        /// Reused on every tick to avoid allocating a new list.
        /// </summary>
        private System.Collections.Generic.List<ActorComponentBase> _resultList = new System.Collections.Generic.List<ActorComponentBase>();
        public override void Tick(float deltaTime)
        {
            _resultList.Clear();
            ActorUtil.OverlapActorBase(Context.Muzzle.position, Context.Radius, ActorType.Enemy, _resultList);
            if (_resultList.Count == 0)
            {
                return;
            }

            // Picks the enemy whose EffectSocket is nearest the muzzle, and retargets on every
            // tick until the state changes.
            var target = _resultList.OrderBy(actor => Vector2.Distance(Context.Muzzle.position, actor.EffectSocket.position)).First();
            Context._target = target;
            _timer += deltaTime;
            if (_timer >= Context.IdleTime)
            {
                ChangeState<StateStartup>();
            }
        }
    }
    #endregion

}
