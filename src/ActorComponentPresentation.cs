/*
 * Drives an actor's visual feedback through a small state machine: ink tint and scope values on
 * every AlraroRenderDataSetter under it, squash-and-stretch, spawned effects and hurt sounds. Each
 * nested state owns its own tween. Public entry points (BornStart, BornComplete, Fine, GetHurt,
 * GetDead) switch states, and Update ticks the machine so states can end themselves;
 * BornFinishState and HurtState return to FineState once their tween is done. All states write the
 * same shader properties on the shared _hurtRenderers array, so whichever state wrote last decides
 * the look, which is why several states reset tint to white and scope to 1. Saiyan effect objects
 * are toggled each frame from the hp component's Saiyan points and popped on Saiyan hurts and on
 * the damage-Hlb event.
 */
using System;
using System.Collections.Generic;
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

[DisallowMultipleComponent]
public class ActorComponentPresentation : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake from all children, inactive ones included, and shared by every state as the
    /// target of its tint and scope writes.
    /// </summary>
    private AlraroRenderDataSetter[] _hurtRenderers;
    /// <summary>
    /// Hashed once so PopupSaiyan can fire the trigger without a string lookup per call.
    /// </summary>
    private static readonly int ToPopup = Animator.StringToHash("ToPopup");
    public bool EnableHurtEffect = true;
    /// <summary>
    /// Scales how far a state's scope departs from the neutral 1, where a state applies it, via 1 +
    /// (scope - 1) * multiplier; at 0.5 a scope of 8 becomes 4.5, and at 0 the scope stays 1.
    /// </summary>
    public float InkScopeMultiplier = 1f;

    /// <summary>
    /// Renderers listed here still get the hurt flash, but at half strength: HurtState moves their
    /// tint and scope halfway toward white and 1.
    /// </summary>
    public List<AlraroRenderDataSetter> HurtExceptRenderers = new();

    #region 状态机

    private StateMachine<ActorComponentPresentation> _stateMachine;

    /// <summary>
    /// Pulses tint and scope while the actor is spawning and squashes and stretches its transform,
    /// keeping the born effect attached to the effect socket until Exit.
    /// </summary>
    private class BornState : State<ActorComponentPresentation>
    {
        private static readonly Color StartColor = new(0.3f, 0.3f, 0.3f, 0.2f);
        private static readonly Color EndColor = new(0.2f, 0.2f, 0.2f, 0.3f);
        private static readonly float StartScope = 8;
        private static readonly float EndScope = 6;
        private static readonly int Speed = 2;

        private Tweener _tweener;
        private Transform _socket;
        private VfxObject _bornVfx;
        /// <summary>
        /// Captured on Enter so the squash-and-stretch always multiplies a fixed base and Exit can
        /// restore it exactly.
        /// </summary>
        private Vector3 _startScale;

        public override void Enter()
        {
            _startScale = Context.transform.localScale;
            // Applies the start look at once so the first frame does not show the previous state's
            // values before the tween's first update.
            OnTweenerUpdate(0);

            // Each leg of the yoyo lasts BornHalfCycle (0.25 s), so one full pulse out and back
            // takes 0.5 s; -1 loops until Exit kills it.
            _tweener = WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, BornHalfCycle, OnTweenerUpdate)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.Linear);


            _socket = Context._acBase.EffectSocket;
            _bornVfx = VfxManager.SpawnEffect(
                VfxManager.PtrLib.BornEffect,
                _socket.position,
                Quaternion.identity,
                _socket);
            // Sizes the effect to 90% of the actor's visual radius, e.g. radius 2 gives scale 1.8.
            _bornVfx.transform.localScale = Vector3.one * (Context._acBase.VisualRadius * 0.9f);
        }

        private void OnTweenerUpdate(float value)
        {
            // Tween callbacks can still fire after the component is destroyed; Unity's overloaded
            // bool test is false then, so nothing is written.
            if (!Context)
                return;

            var color = Color.Lerp(StartColor, EndColor, value);
            var scope = Mathf.Lerp(StartScope, EndScope, value);

            scope = 1 + (scope - 1) * Context.InkScopeMultiplier;

            foreach (var r in Context._hurtRenderers)
            {
                r.SetRuntimeMultiplier("_TintColor", color);
                r.SetRuntimeMultiplier("_Scope", scope);
                r.SetRuntimeMultiplier(" _Speed", (float)Speed);
            }


            // Stretches one axis while squashing the other: at value 0 the scale is 0.8 of the
            // base in x and 1.2 in y, at 1 it is 1.2 and 0.8, and at 0.5 it is the base itself; z
            // is left alone.
            var sx = Utility.Remap(value, 0f, 1f, 0.8f, 1.2f);
            var sy = Utility.Remap(value, 0f, 1f, 1.2f, 0.8f);
            Context.transform.localScale = new Vector3(
                _startScale.x * sx,
                _startScale.y * sy,
                _startScale.z);
        }

        public override void Exit()
        {
            _tweener.Kill();
            _tweener = null;

            _bornVfx.StopAll();
            _bornVfx = null;

            // Puts every renderer back to neutral tint and scope so the next state starts from a
            // known look.
            foreach (var r in Context._hurtRenderers)
            {
                r.SetRuntimeMultiplier("_TintColor", Color.white);
                r.SetRuntimeMultiplier("_Scope", 1f);
                r.SetRuntimeMultiplier(" _Speed", 1f);
            }

            Context.transform.localScale = _startScale;
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    /// <summary>
    /// Fades from black tint and wide scope to white and scope 1 over BornFinishDuration (0.3 s),
    /// then hands over to FineState from Tick.
    /// </summary>
    private class BornFinishState : State<ActorComponentPresentation>
    {
        private static readonly Color StartColor = Color.black;
        private static readonly Color EndColor = Color.white;
        private const float StartScope = 4;
        private const float EndScope = 1;

        private Tweener _tweener;

        public override void Enter()
        {
            // Passing null as parent leaves the explosion where it spawned instead of following
            // the actor.
            VfxManager.SpawnEffect(
                VfxManager.PtrLib.BlackExplosionSmall,
                Context._acBase.EffectSocket.position,
                Quaternion.identity,
                null);

            var scope = StartScope;
            scope = 1 + (scope - 1) * Context.InkScopeMultiplier;

            foreach (var r in Context._hurtRenderers)
            {
                r.SetRuntimeMultiplier("_TintColor", StartColor);
                r.SetRuntimeMultiplier("_Scope", scope);
            }

            // Writes the start values at once; this tween runs a single time, with no loops.
            OnTweenerUpdate(0);
            _tweener = WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, BornFinishDuration, OnTweenerUpdate)
                .SetEase(Ease.Linear);
        }


        private void OnTweenerUpdate(float value)
        {
            if (!Context)
                return;

            var color = Color.Lerp(StartColor, EndColor, value);
            var scope = Mathf.Lerp(StartScope, EndScope, value);

            foreach (var r in Context._hurtRenderers)
            {
                r.SetRuntimeMultiplier("_TintColor", color);
                r.SetRuntimeMultiplier("_Scope", scope);
            }
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // Polled every frame: a killed tween and a finished tween both count as done, so
            // either one moves the actor to FineState.
            if (!_tweener.IsActive() || _tweener.IsComplete())
                ChangeState<FineState>();
        }
    }

    /// <summary>
    /// Resting state that adds a looping tint and scope pulse and an attached loop effect only
    /// while the NanShou component reports IsNanShou.
    /// </summary>
    private class FineState : State<ActorComponentPresentation>
    {
        private static readonly Color NanShouStartColor = new(0.2f, 0.2f, 0.2f, 1f);
        private static readonly Color NanShouEndColor = new(1, 1, 1, 1f);
        private const float NanShouStartScope = 4;
        private const float NanShouEndScope = 6;
        private const float NanShouYoYoDuration = 0.2f;

        private VfxObject _nanShouVfx;
        private Tweener _tweener;
        /// <summary>
        /// Blend factor from scope 1 toward the pulsing scope in OnTweenerUpdate; recomputed from
        /// the visual radius each time a pulse tween starts.
        /// </summary>
        private float _nanShouScopeMultiplier = 1;

        public override void Enter()
        {
        }

        public override void Exit()
        {
            // Passing false tears down any running pulse and loop effect, so leaving FineState
            // mid-NanShou resets the renderers and stops the effect.
            TweenLogic(false);
            VfxLogic(false);
        }

        public override void Tick(float deltaTime)
        {
            // Polled each tick rather than driven by an event, so TweenLogic and VfxLogic create
            // only when enabled and missing and tear down only when disabled and present.
            var enableNanShou = Context._acNanShou.IsNanShou;
            TweenLogic(enableNanShou);
            VfxLogic(enableNanShou);
        }

        private void TweenLogic(bool enableTween)
        {
            var needNewTween = enableTween && _tweener == null;
            if (needNewTween)
            {
                // Each yoyo leg is 0.2 s, looping until TweenLogic(false) kills it.
                _tweener = WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, NanShouYoYoDuration, OnTweenerUpdate)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.Linear);

                _nanShouScopeMultiplier = Utility.ClampRemap(
                    Context._acBase.VisualRadius,
                    2f,
                    4f,
                    1,
                    BornFinishDuration);
                return;
            }

            var needKillTween = !enableTween && _tweener != null;
            if (needKillTween)
            {
                _tweener.Kill();
                _tweener = null;

                // Killing the tween leaves the last pulse values on the renderers, so they are
                // reset to white tint and scope 1 here.
                foreach (var r in Context._hurtRenderers)
                {
                    r.SetRuntimeMultiplier("_TintColor", Color.white);
                    r.SetRuntimeMultiplier("_Scope", 1f);
                }
            }
        }

        private void VfxLogic(bool enableVfx)
        {
            // Uses Unity's null test, so an effect object destroyed elsewhere counts as missing
            // and a new one is spawned.
            var needNewVfx = enableVfx && !_nanShouVfx;
            if (needNewVfx)
            {
                _nanShouVfx = VfxManager.SpawnEffect(
                    VfxManager.PtrLib.NanShou_Loop,
                    Context._acBase.EffectSocket.position,
                    Quaternion.identity,
                    Context._acBase.EffectSocket);
                // Maps visual radius 2–4 onto effect scale 2.5–3.5; a radius of 3 gives 3.
                var scale = Utility.Remap(Context._acBase.VisualRadius, 2f, 4f, 2.5f, 3.5f);
                _nanShouVfx.transform.localScale = Vector3.one * scale;
                return;
            }

            var needKillVfx = !enableVfx && _nanShouVfx;
            if (needKillVfx)
            {
                _nanShouVfx.StopAll();
                // Cleared after StopAll so the next enable spawns a fresh effect.
                _nanShouVfx = null;
            }
        }

        private void OnTweenerUpdate(float value)
        {
            if (!Context)
                return;

            var color = Color.Lerp(NanShouStartColor, NanShouEndColor, value);
            var scope = Mathf.Lerp(NanShouStartScope, NanShouEndScope, value);
            // Blends from neutral 1 toward the pulsing scope by _nanShouScopeMultiplier; e.g. a
            // pulse scope of 6 with factor 0.5 gives 3.5, and InkScopeMultiplier is applied on top
            // of that.
            scope = Mathf.Lerp(1, scope, _nanShouScopeMultiplier);

            scope = 1 + (scope - 1) * Context.InkScopeMultiplier;

            foreach (var r in Context._hurtRenderers)
            {
                r.SetRuntimeMultiplier("_TintColor", color);
                r.SetRuntimeMultiplier("_Scope", scope);
            }
        }
    }

    /// <summary>
    /// Flashes renderers from a dark tint and scope 5 back to white and 1 after a hit. GetHurt
    /// enters this state and then calls Setup, which picks colour, duration and effects from the
    /// hit type and damage.
    /// </summary>
    private class HurtState : State<ActorComponentPresentation>

    {
        public enum SetupTypeEnum
        {
            Normal,
            HasLock,
            HurtBoxNotReceiveDamage,
            HasSaiyan
        }

        private static readonly Color StartColorNormalMin = new(0.3f, 0.3f, 0.3f, 1f);
        private static readonly Color StartColorNormalMax = Color.black;
        private static readonly Color StartColorNoDamage = new(0.6f, 0.6f, 0.6f, 1f);
        private static readonly Color StartColorSaiyan = new(0.7f, 0.7f, 0.7f, 1f);

        private static readonly Color EndColor = Color.white;

        /// <summary>
        /// Chosen in Setup from the hit type; OnTweenerUpdate lerps from it to white.
        /// </summary>
        private Color _startColor;

        private Tweener _tweener;
        private float _duration;

        public override void Enter()
        {
        }

        private void OnTweenerUpdate(float value)
        {
            if (!Context)
                return;

            var color = Color.Lerp(_startColor, EndColor, value);
            // Scope starts at 5 and returns to 1 for every hit type; only tint and duration vary
            // with the hit.
            var scope = Mathf.Lerp(5f, 1f, value);
            scope = 1 + (scope - 1) * Context.InkScopeMultiplier;
            foreach (var r in Context._hurtRenderers)
            {
                var rColor = color;
                var rScope = scope;
                // Excepted renderers get the midpoint between the current value and neutral, e.g.
                // scope 5 becomes 3 while scope 1 stays 1.
                if (Context.HurtExceptRenderers.Contains(r))
                {
                    rColor = Color.Lerp(color, EndColor, 0.5f);
                    rScope = Mathf.Lerp(scope, 1f, 0.5f);
                }

                r.SetRuntimeMultiplier("_TintColor", rColor);
                r.SetRuntimeMultiplier("_Scope", rScope);
            }
        }

        public override void Exit()
        {
            // Kill(true) completes the tween first, so its final update leaves tint white and
            // scope 1 even when the state is left mid-flash.
            _tweener.Kill(true);
            _tweener = null;
        }

        public override void Tick(float deltaTime)
        {
            // Same done-check as BornFinishState; once the flash ends the actor returns to
            // FineState.
            if (!_tweener.IsActive() || _tweener.IsComplete())
            {
                _tweener = null;
                ChangeState<FineState>();
            }
        }

        public void Setup(int damage, SetupTypeEnum type, Vector2 pos, Vector2 vel, HurtBox hurtBox)
        {
            // Damage becomes a 0–1 visual level that drives both the duration and the Normal tint;
            // level 0 gives 0.3 s, level 0.5 gives 0.8 s and level 1 gives 1.3 s.
            var nDamage = Context.DamageToVisualLevel(damage);
            _duration = Utility.Remap(nDamage, 0, 1, BornFinishDuration, 1.3f);

            switch (type)
            {
                case SetupTypeEnum.Normal:
                    // Heavier hits start darker: level 0 starts at grey 0.3 and level 1 at black.
                    _startColor = Color.Lerp(StartColorNormalMin, StartColorNormalMax, nDamage);
                    break;
                case SetupTypeEnum.HasLock:
                    _startColor = StartColorNoDamage;
                    break;
                case SetupTypeEnum.HurtBoxNotReceiveDamage:
                    _startColor = StartColorNoDamage;
                    break;
                case SetupTypeEnum.HasSaiyan:
                    _startColor = StartColorSaiyan;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // A hit landing while a flash is running restarts it from the new start colour, so
            // only one tween writes the renderers.
            if (_tweener != null && _tweener.IsActive())
            {
                _tweener.Kill();
                _tweener = null;
            }

            // Writes the start look immediately; InQuad then keeps the flash dark early and speeds
            // the return to white near the end.
            OnTweenerUpdate(0f);
            _tweener = WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, _duration, OnTweenerUpdate)
                .SetEase(Ease.InQuad);


            // Effects follow the struck hurt box when there is one, otherwise the actor's effect
            // socket.
            var socket = hurtBox ? hurtBox.transform : Context._acBase.EffectSocket;
            // A hurt box that does not take damage gets only the tint flash, with no explosion.
            if (type != SetupTypeEnum.HurtBoxNotReceiveDamage)
            {
                VfxManager.SpawnEffect(
                        VfxManager.PtrLib.BlackExplosion,
                        pos,
                        Quaternion.identity,
                        socket)
                    .ApplyVisualLevel(nDamage);
            }

            if (type == SetupTypeEnum.HasSaiyan)
            {
                Context.PopupSaiyan();
                HyAudio.PostEvent(AK.EVENTS.PLAY_FLESH_GET_HURT_0, Context.gameObject);
            }

            if (type is SetupTypeEnum.HasSaiyan or SetupTypeEnum.HasLock)
            {
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.InkWaterDropSmallLv1,
                    pos,
                    Quaternion.identity,
                    socket);
            }

            if (type == SetupTypeEnum.Normal)
            {
                // LookRotation needs a non-zero direction, so a hit with no impact velocity is
                // treated as an upward impact.
                if (vel == Vector2.zero)
                    vel = Vector2.up;

                // The blood effect faces opposite the impact velocity.
                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.InkBloodSmall,
                    pos,
                    Quaternion.LookRotation(-vel),
                    socket);

                VfxManager.SpawnEffect(
                    VfxManager.PtrLib.InkWaterDropSmallLv2,
                    pos,
                    Quaternion.identity,
                    socket);

                HyAudio.PostEvent(AK.EVENTS.PLAY_FLESH_GET_HURT_0, Context.gameObject);
            }
        }
    }

    /// <summary>
    /// Pulses tint between two greys at a constant scope of 8, since start and end scope are equal.
    /// PlayEffect has to be called after entering so Exit has a socket and a loop effect to stop,
    /// and a place for the end effects.
    /// </summary>
    private class DeathStruggleState : State<ActorComponentPresentation>
    {
        private static readonly Color StartColor = new(0.4f, 0.4f, 0.4f, 1f);
        private static readonly Color EndColor = new(0.8f, 0.8f, 0.8f, 1f);
        private const float StartScope = 8;
        private const float EndScope = 8;

        private Transform _socket;
        private VfxObject _deathStruggleVfx;
        private Tweener _tweener;
        
        public override void Enter()
        {
            _tweener = WbtDOTween.Float(WbtTree.ScaleType.General, 0, 1, BornHalfCycle, OnTweenerUpdate)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.Linear);
        }

        private void OnTweenerUpdate(float value)
        {
            if (!Context)
                return;

            var color = Color.Lerp(StartColor, EndColor, value);
            var scope = Mathf.Lerp(StartScope, EndScope, value);
            foreach (var r in Context._hurtRenderers)
            {
                r.SetRuntimeMultiplier("_TintColor", color);
                r.SetRuntimeMultiplier("_Scope", scope);
            }
        }

        public override void Exit()
        {
            // Exit stops the loop effect, then spawns the end effect and a black explosion at the
            // socket given to PlayEffect.
            _tweener.Kill();
            _tweener = null;

            _deathStruggleVfx.StopAll();
            _deathStruggleVfx = null;

            var pos = _socket.position;
            VfxManager.SpawnEffect(
                VfxManager.PtrLib.DeathStruggleEnd,
                pos,
                Quaternion.identity,
                _socket);
            VfxManager.SpawnEffect(
                VfxManager.PtrLib.BlackExplosion,
                pos,
                Quaternion.identity,
                _socket);
        }

        public override void Tick(float deltaTime)
        {
        }

        public void PlayEffect(Transform socket)
        {
            _socket = socket;
            _deathStruggleVfx = VfxManager.SpawnEffect(
                VfxManager.PtrLib.DeathStruggle_Loop,
                _socket.position,
                Quaternion.identity,
                _socket);
        }
    }

    /// <summary>
    /// Fades tint from black to fully transparent and widens scope from 1 to 2 over
    /// DissolveDuration (0.4 s); Tick never leaves this state.
    /// </summary>
    private class DissolveState : State<ActorComponentPresentation>
    {
        private static readonly Color StartColor = Color.black;
        private static readonly Color EndColor = Color.clear;

        public override void Enter()
        {
            // The tween is not stored and Exit does not kill it; the Context check in the callback
            // stops writes once the actor is destroyed.
            WbtDOTween.Float(
                WbtTree.ScaleType.General,
                0,
                1,
                DissolveDuration,
                OnTweenerUpdate);
        }

        private void OnTweenerUpdate(float value)
        {
            if (!Context)
                return;

            var color = Color.Lerp(StartColor, EndColor, value);
            var scope = Mathf.Lerp(1, 2, value);
            scope = 1 + (scope - 1) * Context.InkScopeMultiplier;

            foreach (var r in Context._hurtRenderers)
            {
                r.SetRuntimeMultiplier("_TintColor", color);
                r.SetRuntimeMultiplier("_Scope", scope);
            }
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    #endregion

    #region 组件

    private ActorComponentHp _acHp;
    /// <summary>
    /// Durations in seconds: BornFinishDuration is the BornFinish fade, the shortest hurt flash and
    /// a bound in FineState's scope factor; BornHalfCycle is one yoyo leg of the born and
    /// death-struggle pulses.
    /// </summary>
    private const float BornFinishDuration = 0.3f;
    private const float BornHalfCycle = 0.25f;
    private const float DissolveDuration = 0.4f;
    /// <summary>
    /// Effect objects shown while the actor has Saiyan points and triggered with ToPopup by
    /// PopupSaiyan.
    /// </summary>
    public List<GameObject> SaiyanEffectGoList;
    private ActorComponentBase _acBase;
    private ActorComponentEnemy _acEnemy;
    private ActorComponentNanShou _acNanShou;
    private ActorComponentDamageHlb _acDamageHlb;

    #endregion

    private void Awake()
    {
        // The true argument includes inactive children, so renderers hidden at spawn still receive
        // tint and scope.
        _hurtRenderers = GetComponentsInChildren<AlraroRenderDataSetter>(true);

        _stateMachine = new StateMachine<ActorComponentPresentation>(this);
        _stateMachine.AddState<BornState>();
        _stateMachine.AddState<BornFinishState>();
        _stateMachine.AddState<FineState>();
        _stateMachine.AddState<HurtState>();
        _stateMachine.AddState<DeathStruggleState>();
        _stateMachine.AddState<DissolveState>();
        // Starts in FineState before the components are fetched; FineState.Enter does nothing, and
        // its Tick, which reads _acNanShou, only runs from Update.
        _stateMachine.ChangeState<FineState>();

        _acBase = GetComponent<ActorComponentBase>();
        _acHp = GetComponent<ActorComponentHp>();
        _acEnemy = GetComponent<ActorComponentEnemy>();
        _acNanShou = GetComponent<ActorComponentNanShou>();
        _acDamageHlb = GetComponent<ActorComponentDamageHlb>();

        // The damage-Hlb component is optional; when present, its event pops the Saiyan effects.
        if (_acDamageHlb)
        {
            _acDamageHlb.OnDamageHlb += OnDamageHlb;
        }
    }

    private void Start()
    {
        // Syncs the Saiyan effects once before the first Update; Start runs after the Awake calls,
        // when the hp component has been fetched.
        EnableSaiyan(_acHp.CurrentSaiyanPoint > 0);
    }

    private void OnDamageHlb()
    {
        PopupSaiyan();
    }

    public void GetHurt(HitHurtEventData eventData)
    {
        if (eventData != null)
        {
            // Null event data falls back to a damage of 1 at the effect socket with an upward
            // impact.
            GetHurt(eventData.Damage, eventData.ContactPoint, eventData.Impact, eventData.Receiver);
            return;
        }
        
        GetHurt(1, _acBase.EffectSocket.position, Vector2.up, null);
    }

    public void GetDead(HitHurtEventData eventData)
    {
        if (eventData != null)
        {
            Dissolve(eventData.Damage, eventData.ContactPoint, eventData.Impact);
            return;
        }

        // 99999 is far past the 1500 upper bound of DamageToVisualLevel, giving the strongest
        // visual level.
        Dissolve(99999, _acBase.EffectSocket.position, Vector2.up);
    }

    private void Update()
    {
        // Runs before the tick so Saiyan visuals follow Saiyan point changes every frame.
        EnableSaiyan(_acHp.CurrentSaiyanPoint > 0);
        // Ticks the current state; this is where BornFinishState and HurtState notice that their
        // tween has ended.
        _stateMachine.Tick(WbtTree.GeneralDeltaTime);
    }

    private void GetHurt(int damage, Vector2 pos, Vector2 vel, HurtBox hurtBox)
    {
        // With hurt effects off, nothing is spawned and the current state is kept.
        if (!EnableHurtEffect)
            return;

        // ChangeState returns the HurtState instance that Setup configures; the checks below pick
        // the first match in order: a hurt box that ignores damage, an active lock, Saiyan points,
        // then a normal hit.
        var state = _stateMachine.ChangeState<HurtState>();
        if (hurtBox && !hurtBox.ReceiveDamage)
        {
            state.Setup(damage, HurtState.SetupTypeEnum.HurtBoxNotReceiveDamage, pos, vel, hurtBox);
            return;
        }

        if (_acNanShou.CurrentLockCount > 0)
        {
            state.Setup(damage, HurtState.SetupTypeEnum.HasLock, pos, vel, hurtBox);
            return;
        }

        if (_acHp.CurrentSaiyanPoint > 0)
        {
            state.Setup(damage, HurtState.SetupTypeEnum.HasSaiyan, pos, vel, hurtBox);
            return;
        }

        state.Setup(damage, HurtState.SetupTypeEnum.Normal, pos, vel, hurtBox);
    }

    public void BornStart()
    {
        _stateMachine.ChangeState<BornState>();
    }

    public void BornComplete()
    {
        _stateMachine.ChangeState<BornFinishState>();
    }

    public void Fine()
    {
        _stateMachine.ChangeState<FineState>();
    }

    public bool IsFine()
    {
        return _stateMachine.IsState<FineState>();
    }

    private void Dissolve(int damage, Vector2 pos, Vector2 vel)
    {
        // Every dissolve effect is parented to the effect socket so it moves with the actor.
        var p = _acBase.EffectSocket;
        // The dissolve effect is scaled to 1.5 times the visual radius, e.g. radius 2 gives 3.
        VfxManager.SpawnEffect(
                VfxManager.PtrLib.Dissolve,
                _acBase.EffectSocket.position,
                Quaternion.identity,
                p
            )
            .transform.localScale = Vector3.one * (_acBase.VisualRadius * 1.5f);

        var vfx = VfxManager.SpawnEffect(
            VfxManager.PtrLib.BlackExplosion,
            pos,
            Quaternion.identity,
            p);
        var nDamage = DamageToVisualLevel(damage);
        vfx.ApplyVisualLevel(nDamage);

        VfxManager.SpawnEffect(
            VfxManager.PtrLib.InkBloodSmall,
            pos,
            Quaternion.LookRotation(-vel),
            p);

        // The splatter is given the actor's maximum hp, not the damage dealt.
        InkSplatManager.Instance.CreateSplatter(pos, _acHp.MaxHp);

        VfxManager.SpawnEffect(
            VfxManager.PtrLib.InkWaterDropSmallLv2,
            pos,
            Quaternion.identity,
            p);
        
        HyAudio.PostEvent(AK.EVENTS.PLAY_FLESH_GET_HURT_1, gameObject);
        
        VfxManager.SpawnEffect(
            VfxManager.PtrLib.InkWaterDropBig,
            pos,
            Quaternion.identity,
            p);

        // Entered last, after all one-shot effects have been spawned.
        _stateMachine.ChangeState<DissolveState>();
    }

    private float DamageToVisualLevel(int damage)
    {
        // Maps damage from the 250–1500 range onto 0–1: 250 gives 0 and 1500 gives 1.
        return Utility.ClampRemap(
            damage,
            250f,
            1500f,
            0f,
            1f);
    }

    [ContextMenu("Get Current State Type")]
    private void GetCurrentStateType()
    {
        Debug.Log(_stateMachine.GetCurrentStateType());
    }

    private void EnableSaiyan(bool b)
    {
        // A null or empty list means the actor has no Saiyan visuals.
        if (SaiyanEffectGoList == null || SaiyanEffectGoList.Count == 0)
            return;

        foreach (var saiyan in SaiyanEffectGoList)
        {
            // Only objects whose active flag differs are toggled, since this runs every frame.
            if (b == saiyan.activeSelf)
                continue;

            saiyan.SetActive(b);
        }
    }

    private void PopupSaiyan()
    {
        if (SaiyanEffectGoList == null || SaiyanEffectGoList.Count == 0)
            return;

        foreach (var saiyan in SaiyanEffectGoList)
        {
            // Each Saiyan object is expected to carry an Animator with a ToPopup trigger.
            var animator = saiyan.GetComponent<Animator>();
            animator.SetTrigger(ToPopup);
        }
    }

    private void SetupSaiyan()
    {
        SaiyanEffectGoList.Clear();
        var arr = GetComponentsInChildren<Transform>();
        foreach (var trans in arr)
        {
            if (trans.name.Contains("Saiyan_"))
                SaiyanEffectGoList.Add(trans.gameObject);
        }
    }
}
