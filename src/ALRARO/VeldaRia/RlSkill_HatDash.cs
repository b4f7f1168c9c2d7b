/*
 * Dashes the character toward the thrown hat until the hat is back on the head. Activate enters
 * State_Active, whose Enter, Tick and Exit call StateActiveEnterLogic, StateActiveTickLogic and
 * StateActiveExitLogic on the skill. Entry disables gravity, jumping, movement and stomping and
 * spawns effects and perk fields. Each tick steers the velocity at the hat, and exit undoes the
 * entry changes. The dash ends when the hat sits on the head or when GetStun forces idle. Hurt is
 * ignored during the dash and for InvincibleTimeAfterExecute after exit stamps _lastOverTime.
 */
using System.Collections.Generic;
using EvroVel;
using EvroVel.Tool;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlSkill_HatDash : RuntimeLogicSkill
    {
        #region 热值相关属性区
        
        public float DashSpeed = 18f;
        
        public float EndJumpSpeed = 3f;
        
        /// <summary>
        /// Seconds of hurt immunity after the dash ends, checked against _lastOverTime in
        /// IgnoreHurt.
        /// </summary>
        public float InvincibleTimeAfterExecute = 0.25f;

        /// <summary>
        /// Seconds between trail spawns while the SmDash perk is held.
        /// </summary>
        public float DashTrailInterval = 0.2f;
        
        public CreateLogic SpellCreateLogicOnStart;
        
        public CreateLogic SpellCreateLogicOnEnd;
        
        public CreateLogic SmTrailCreateLogic;
        
        public CreateLogic JDashFieldCreateLogic;
        
        public CreateLogic JzgsscFieldCreateLogic;
        
        #endregion

        private StateMachine<RlSkill_HatDash> _stateMachine;
        private VfxObject _vfxTrail;
        /// <summary>
        /// Fields spawned by perks for the current dash. They are added in creation callbacks,
        /// rotated each tick, and force-ended and cleared on exit.
        /// </summary>
        private readonly List<Field> _dashFields = new();
        
        /// <summary>
        /// This timer is not reset on entry, so leftover countdown carries into the next dash.
        /// </summary>
        private float _smDashTrailTimer;
        private float _bhTrailTimer;

        /// <summary>
        /// Time the last dash ended, on the WbtTree.GeneralTimeSinceLoad clock.
        /// </summary>
        private float _lastOverTime;

        protected override void OnAcquire()
        {
            _stateMachine = new StateMachine<RlSkill_HatDash>(this);
            _stateMachine.AddState<State_Empty>();
            _stateMachine.AddState<State_Active>();
            _stateMachine.ChangeState<State_Empty>();
        }
        
        protected override void OnWashOff()
        {
        }
        
        public override bool OnConditionCheck()
        {
            // Blocks the dash while the gap between WbtTree.GeneralTimeSinceLoad and the hat's
            // SpawnPassedTime is under 0.1: a gap of 0.05 fails and 0.12 passes.
            if (WbtTree.GeneralTimeSinceLoad - Hlb.HandleSkill.Hat.SpawnPassedTime < 0.1f)
            {
                return false;
            }
            return true;
        }

        public override void Activate()
        {
            // A second press during the dash is ignored.
            if (!_stateMachine.IsState<State_Empty>()) return;
            
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_dash");
            
            _stateMachine.ChangeState<State_Active>();

            HyAudio.PostEvent(AK.EVENTS.PLAY_HATDASH, Hlb.gameObject);
        }

        public override void Tick(float deltaTime)
        {
            _stateMachine.Tick(deltaTime);
        }

        #region 状态
        
        private class State_Empty : State<RlSkill_HatDash>
        {
            public override void Enter()
            {
            }

            public override void Exit()
            {
            }

            public override void Tick(float deltaTime)
            {
            }
        }
        
        private class State_Active : State<RlSkill_HatDash>
        {
            public override void Enter()
            {
                Context.StateActiveEnterLogic();
            }

            public override void Exit()
            {
                Context.StateActiveExitLogic();
            }

            public override void Tick(float deltaTime)
            {
                Context.StateActiveTickLogic();
                
            }
        }
        
        #endregion
        
        public override bool CanAim()
        {
            return true;
        }

        public override bool IsRunning()
        {
            return !_stateMachine.IsState<State_Empty>();
        }

        public override void GetStun()
        {
            // Stun forces the state machine back to idle; the undo work lives in State_Active's
            // Exit.
            if (IsRunning())
            {
                _stateMachine.ChangeState<State_Empty>();
            }
        }
        
        public override bool IgnoreHurt()
        {
            // Example: with the default 0.25, a dash that ends at time 10.0 ignores hurt until
            // just before 10.25.
            if (IsRunning()) return true;

            if (WbtTree.GeneralTimeSinceLoad - _lastOverTime < InvincibleTimeAfterExecute)
            {
                return true;
            }
            return false;
        }
        
        #region 主要实现逻辑

        private void StateActiveEnterLogic()
        {
            // Each switch here is paired with a restore in StateActiveExitLogic, so they must be
            // changed together.
            Hlb.SetEnableStomp(false);
            Hlb.Controller.SetJumpAbility(false);
            Hlb.Controller.SetHorizontalMoveAbility(false);
            Hlb.Controller.SetDetachOneWayAbility(false);
            Hlb.Controller.SetGravityAble(false);
            Hlb.Controller.SetBeGhost(true);
            Hlb.HlbPresentation.ShowTrail(true);
            
            if (SpellCreateLogicOnStart)
            {
                var position2D = Hlb.CenterPosition;
                SpellCreateLogicOnStart.Run(Hlb.AcBase, position2D, Hlb.HandleWeapon.CurrentAimDir);
            }
            
            Hlb.HandleSkill.Hat.HlbDash();
            VfxManager.SpawnEffect(VfxManager.PtrLib.HatDashExplosion, Hlb.CenterPosition, Quaternion.identity, Hlb.CenterSocket);
            // The trail effect is kept so that exit can stop it; the explosion is fire-and-forget.
            _vfxTrail = VfxManager.SpawnEffect(VfxManager.PtrLib.HatDashQi, Hlb.CenterPosition, Quaternion.identity, Hlb.CenterSocket);

            // Each perk adds its own following field, and both may be active at once.
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.JDash))
            {
                SpawnDashField(JDashFieldCreateLogic);
            }

            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Uni_Jzgssc))
            {
                SpawnDashField(JzgsscFieldCreateLogic);
            }

            _bhTrailTimer = 0;
            // The scarf radius is enlarged ×4 for the dash and reset to 1 on exit.
            Hlb.Cosplay.Scarf.SetRadiusMultiplier(4f);

            EventChannelBus.Lib.OnHlbSkillHatDashStart.Trigger();
        }

        private void SpawnDashField(CreateLogic createLogic)
        {
            // Fields attach to the effect socket of BattleLogic's HuangLaoBing, not through Hlb.
            var hlb = BattleLogic.Instance.HuangLaoBing;
            var acBase = hlb.AcBase;
            createLogic.Run(
                acBase,
                acBase.EffectSocket.position,
                Vector2.right,
                go =>
                {
                    // A field enters _dashFields only once the create logic hands back its object.
                    var field = go.GetComponent<Field>();
                    field.SetFollow(acBase.EffectSocket);
                    _dashFields.Add(field);
                });
        }
        
        private void StateActiveTickLogic()
        {
            // When the hat is back on the head, the dash ends with an upward hop of EndJumpSpeed;
            // the return skips steering for this tick.
            if (Hlb.HandleSkill.HatOnHead)
            {
                Hlb.Controller.InstantlyChangeVelocity(Vector2.up * EndJumpSpeed);
                _stateMachine.ChangeState<State_Empty>();
                return;
            }
            
            // The direction runs from the head socket to the hat, and the velocity is set fresh
            // each tick, so the path bends as the hat moves. A hat offset of (3, 4) normalizes to
            // (0.6, 0.8) and, at DashSpeed 18, gives (10.8, 14.4). A zero offset normalizes to
            // zero and stops the character.
            var dir = (Vector2)(Hlb.HandleSkill.Hat.transform.position - Hlb.HandleSkill.HatSocket.position);
            var normalDir = dir.normalized;
            Hlb.Controller.InstantlyChangeVelocity(DashSpeed * normalDir);
            
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.SmDash))
            {
                // Uses WbtTree.GeneralDeltaTime rather than the state's deltaTime argument; with a
                // 0.2 interval a trail spawns about five times a second.
                _smDashTrailTimer -= WbtTree.GeneralDeltaTime;
                if (_smDashTrailTimer <= 0)
                {
                    var acBase = BattleLogic.Instance.HuangLaoBing.AcBase;
                    SmTrailCreateLogic.Run(acBase, acBase.EffectSocket.position, Vector2.right);
                    _smDashTrailTimer = DashTrailInterval;
                }
            }
            
            // Destroyed fields fail Unity's truth test and are skipped; live ones turn to face the
            // dash direction.
            foreach (var field in _dashFields)
            {
                if (field)
                {
                    var fieldTransform = field.transform;
                    fieldTransform.rotation = Utility.XLookRotation2D(normalDir);
                }
            }
        }

        private void StateActiveExitLogic()
        {
            // The end spell fires straight down from the character's center.
            if (SpellCreateLogicOnEnd)
            {
                SpellCreateLogicOnEnd.Run(Hlb.AcBase, Hlb.CenterPosition, Vector2.down);
            }
            
            Hlb.SetEnableStomp(true);
            Hlb.Controller.SetJumpAbility(true);
            Hlb.Controller.SetHorizontalMoveAbility(true);
            Hlb.Controller.SetDetachOneWayAbility(true);
            Hlb.Controller.SetGravityAble(true);
            Hlb.Controller.SetBeGhost(false);
            Hlb.HlbPresentation.ShowTrail(false);
            
            VfxManager.SpawnEffect(VfxManager.PtrLib.HatDashExplosion, Hlb.CenterPosition, Quaternion.identity, Hlb.CenterSocket);
            // Relies on _vfxTrail having been set by the matching entry logic.
            _vfxTrail.StopAll();

            foreach (var field in _dashFields)
            {
                if (field)
                {
                    field.ForceOver();
                }
            }
            // Clearing after ForceOver keeps the next dash from touching this dash's fields.
            _dashFields.Clear();
            Hlb.Cosplay.Scarf.SetRadiusMultiplier(1f);

            EventChannelBus.Lib.OnHlbSkillHatDashFinish.Trigger();
            
            // Stamped last; IgnoreHurt measures post-dash immunity from this time.
            _lastOverTime = WbtTree.GeneralTimeSinceLoad;
        }
        
        #endregion
    }
}
