/*
 * A pooled thrown axe that hits enemies while it flies out, then steers toward the mouse cursor,
 * then homes on the weapon's spawn socket. OnSpawn reads perks to set scale, spin speed and the
 * per-actor hit interval. OnCreateFinish gives the launch velocity. Each Update applies
 * flight-time growth, runs hit overlap, advances the Go/Track/Return state machine and recolors
 * the guide line. Go turns into Track by itself after GoDuration. Return is entered only through
 * ForceReturn.
 */
using System;
using _VeldaRia.Scripts;
using Lean.Pool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using Random = UnityEngine.Random;

public class HuangAxe : MonoBehaviour , IPoolable
{
   /// <summary>
   /// Base damage, before the multipliers and flight bonus in HitCallback.
   /// </summary>
   public int Damage = 250;
   public LineRenderer Line;
   /// <summary>
   /// OnSpawn subtracts the summed perk HitInterval values from this.
   /// </summary>
   public float DefaultMinHitInterval = 0.5f;
   public float KnockBackSpeed = 6;
   public float StartSpeed = 8;
   /// <summary>
   /// Rate, in units per second squared, at which Go slows the launch velocity toward zero.
   /// </summary>
   public float GoAcc = 40;
   public float GoDuration = 0.1f;
   /// <summary>
   /// Speed aimed for while steering toward the cursor. The HlbBiOut0Dmg perk doubles it and
   /// multiplies TrackAcc by six.
   /// </summary>
   public float TrackSpeed = 8;
   public float TrackAcc = 16;
   /// <summary>
   /// Return speed starts at ReturnStartSpeed and rises by ReturnAcc per second up to
   /// ReturnMaxSpeed. With 5, 25 and 25 it reaches the cap after 0.8 s.
   /// </summary>
   public float ReturnStartSpeed = 5;
   public float ReturnMaxSpeed = 25;
   public float ReturnAcc = 25;

   private AlraroRenderDataSetter _lineSetter;
   /// <summary>
   /// Kept across frames so that LineLogic can fade it gradually with Lerp.
   /// </summary>
   private Color _lineColor;

   //Component
   private ActorComponentMovement _acMovement;
   public ActorComponentMovement AcMovement => _acMovement;

   private ActorComponentHit _acHit;
   private ActorComponentBase _acBase;
   private ActorComponentCreatable _acCreatable;

   //Runtime
   private float _returnSpeed;
   /// <summary>
   /// Spawned in OnSpawn. RefreshScale and OnDespawn both need it.
   /// </summary>
   private VfxObject _trailVfx;

   public enum State
   {
      Go,
      Track,
      Return,
   }

   public State CurrentState => _currentState;
   private State _currentState;
   /// <summary>
   /// Go ends once more than GoDuration has passed since this timestamp.
   /// </summary>
   private float _goStateStartTime;
   /// <summary>
   /// Despite its name, this holds the load-relative time at spawn. Flight time is
   /// GeneralTimeSinceLoad minus this.
   /// </summary>
   private float _spawnPassedTime;
   public float SpawnPassedTime => _spawnPassedTime;
   private WeaponAxe _weaponAxe;
   private SimpleRotate _rotate;
   /// <summary>
   /// The prefab's z spin is captured once in Awake, so the perk factor in OnSpawn multiplies the
   /// original value rather than compounding over pooled reuses.
   /// </summary>
   private float _rotateSpeed;
   /// <summary>
   /// The perk-adjusted base scale. Update adds flight growth on top of it.
   /// </summary>
   private float _spawnScale;

   /// <summary>
   /// Runs once per instance, so the event subscriptions persist across pool spawns.
   /// </summary>
   private void Awake()
   {
      _rotate = GetComponentInChildren<SimpleRotate>();
      _rotateSpeed = _rotate.RotationSpeed.z;
      _acMovement = GetComponent<ActorComponentMovement>();
      _acMovement.OnGetBounded += OnGetBounded;
      _acHit = GetComponent<ActorComponentHit>();
      _acHit.SetTargetActorType(new[] { ActorType.Enemy });
      _acHit.SetIgnoreOwnerIfExist(true);
      _acHit.SetMinHitIntervalForEachActor(DefaultMinHitInterval);
      _acBase = GetComponent<ActorComponentBase>();
      _acCreatable = GetComponent<ActorComponentCreatable>();
      _acCreatable.OnCreateFinish += OnCreateFinish;
      _lineSetter = Line.GetComponent<AlraroRenderDataSetter>();
   }

   /// <summary>
   /// Damage is Damage times (1 + 0.5 on crit + the HlbBiOut0Dmg value), truncated, plus the fly
   /// perk's Damage times the flight time capped at MaxTime. Example: 250 × (1 + 0.5 + 0.3) = 450;
   /// a Damage value of 100 with MaxTime 2 after 3 s of flight adds 200, for 650. Crits roll at 20%
   /// only while WeaponOut3AddCrit is held.
   /// </summary>
   private void HitCallback(HitBox hitBox, HurtBox hurtbox)
   {
      var targetPos = (Vector2)hurtbox.transform.position;
      var selfPos = (Vector2)hitBox.transform.position;
      var dir = (targetPos - selfPos).normalized;
      var knockBackVel = dir * KnockBackSpeed;
      var dmgValue = 1f;

      var isCritic = false;

      if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.WeaponOut3AddCrit)
          && RandomUtil.Check(0.2f))
      {
         isCritic = true;
         dmgValue += 0.5f;
      }
      
      if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleFloat>(StaticDataPkPerk.HlbBiOut0Dmg, out var biDmg))
      {
         dmgValue += biDmg.FloatValue;
      }
      
      var dmg = (int)(Damage * dmgValue);
      
      var passedTime = WbtTree.GeneralTimeSinceLoad - _spawnPassedTime;

      if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Entry, out RlMultiFloat flyDamage))
      {
         passedTime = Mathf.Clamp(passedTime, 0, flyDamage.GetValue("MaxTime"));
         dmg += (int)(flyDamage.GetValue("Damage") * passedTime);
      }

      var hitHurtEventData = HitHurtEventData.Create(hitBox).SetDamage(dmg, DamageType.WeaponSecondary)
         .SetContact(targetPos, knockBackVel).SetCritical(isCritic);
      hurtbox.GetHurt(hitHurtEventData);
      Debug.Log("hurtbox.GetHurt " + hurtbox.AcHurt);
   }

   private void OnGetBounded()
   {
   }

   /// <summary>
   /// Only the direction is used. velMag is ignored and the speed is always StartSpeed. A zero
   /// velDir yields zero velocity.
   /// </summary>
   private void OnCreateFinish(Vector2 velDir, float velMag)
   {
      Vector2 dir = velDir.normalized;
      _acMovement.SetVelocity(dir * StartSpeed);
   }

   private void Update()
   {
      // Scale grows linearly with flight time until MaxTime. Example: base 1, Scale 0.5, MaxTime 2
      // gives 1.5 after 1 s and 2 from 2 s onward.
      var passedTime = WbtTree.GeneralTimeSinceLoad - _spawnPassedTime;

      if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Entry, out RlMultiFloat flyDamage))
      {
         passedTime = Mathf.Clamp(passedTime, 0, flyDamage.GetValue("MaxTime"));
         RefreshScale(_spawnScale + (flyDamage.GetValue("Scale") * passedTime));
      }
      
      // Overlap runs every frame, and the per-actor minimum hit interval set in Awake and OnSpawn
      // limits how often the same enemy is struck.
      _acHit.Overlap(HitCallback, true);

      switch (_currentState)
      {
         case State.Go:
            _acMovement.CheckNormalPlatform = true;
            var vel = _acMovement.Velocity;
            // With StartSpeed 8 and GoAcc 40, speed falls by 4 over a 0.1 s GoDuration, so Track
            // starts at about 4.
            vel = Vector2.MoveTowards(vel, Vector2.zero, GoAcc * WbtTree.GeneralDeltaTime);
            _acMovement.SetVelocity(vel);

            if (WbtTree.GeneralTimeSinceLoad - _goStateStartTime > GoDuration)
            {
               ToTrackState();
            }

            break;
         case State.Track:
            _acMovement.CheckNormalPlatform = true;
            var trackSpeed = TrackSpeed;
            var trackAcc = TrackAcc;

            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.HlbBiOut0Dmg))
            {
               trackSpeed *= 2;
               trackAcc *= 6;
            }
            
            // If the cursor sits on the axe, Normalize leaves a zero vector and the axe slows
            // toward a stop.
            var dir = (HyInputManager.CurrentMouseWorldPos - (Vector2)transform.position);
            dir.Normalize();
            var targetVel = dir * trackSpeed;
            var velocity = _acMovement.Velocity;
            // Velocity changes by at most trackAcc × dt per frame, for example 16 × 0.02 = 0.32,
            // which gives the curved steering.
            velocity = Vector2.MoveTowards(velocity, targetVel, trackAcc * WbtTree.GeneralDeltaTime);
            _acMovement.SetVelocity(velocity);
            break;
         case State.Return:
            // Platform checking is switched off only while returning.
            _acMovement.CheckNormalPlatform = false;
            // _weaponAxe is resolved in OnSpawn from HuangLaoBing's current weapon.
            var toSocket = (Vector2)_weaponAxe.SpawnSocket.position - (Vector2)transform.position;
            var toSocketDir = toSocket.normalized;
            _returnSpeed += ReturnAcc * WbtTree.GeneralDeltaTime;
            _returnSpeed = Mathf.Clamp(_returnSpeed, 0, ReturnMaxSpeed);
            _acMovement.SetVelocity(toSocketDir * _returnSpeed);
            break;
         default:
            throw new ArgumentOutOfRangeException();
      }

      LineLogic();
   }

   private void ToGoState()
   {
      _currentState = State.Go;
      _goStateStartTime = WbtTree.GeneralTimeSinceLoad;
   }

   private void ToTrackState()
   {
      _currentState = State.Track;
   }

   private void ToReturnState()
   {
      _returnSpeed = ReturnStartSpeed;
      _currentState = State.Return;
   }

   /// <summary>
   /// Sets the return speed back to ReturnStartSpeed each time it is called.
   /// </summary>
   public void ForceReturn()
   {
      ToReturnState();
   }
   
   /// <summary>
   /// In Go the line is hidden at once. In Track it fades in toward the ambient predict-line color
   /// at rate 5. In Return it fades to transparent at rate 10. Endpoints are updated only in Track,
   /// so during Return the line fades out at its last cursor position.
   /// </summary>
   private void LineLogic()
   {
      var poolColor = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.PredictLine);
      var poolColorClear = poolColor;
      poolColorClear.a = 0;

      switch (_currentState)
      {
         case State.Go:
         {
            _lineColor = Color.clear;
            break;
         }
         case State.Track:
         {
            _lineColor = Color.Lerp(_lineColor, poolColor, 5 * WbtTree.GeneralDeltaTime);
            Line.SetPosition(0, transform.position);
            Line.SetPosition(1, HyInputManager.CurrentMouseWorldPos);
            break;
         }
         case State.Return:
         {
            _lineColor = Color.Lerp(_lineColor, poolColorClear, 10 * WbtTree.GeneralDeltaTime);
            break;
         }
         default:
            throw new ArgumentOutOfRangeException();
      }
      
      _lineSetter.SetRuntimeMultiplier("_TintColor", _lineColor);
   }

   /// <summary>
   /// The trail must be spawned before RefreshScale, which writes its scale. Perk values add up.
   /// Example: two perks with RotateSpeed 0.5 and HitInterval 0.1 each give a factor of 2 and an
   /// interval of 0.5 − 0.2 = 0.3.
   /// </summary>
   public void OnSpawn()
   {
      // Resets the model scale left by a previous pooled flight before the perks are reapplied.
      _acBase.Model.localScale = Vector3.one;
      ToGoState();
      _trailVfx = VfxManager.SpawnEffect(VfxManager.PtrLib.TrailAxe, transform.position, Quaternion.identity, _rotate.transform);
      _spawnPassedTime = WbtTree.GeneralTimeSinceLoad;
      var huangLaoBing = BattleLogic.Instance.HuangLaoBing;
      _weaponAxe = huangLaoBing.HandleWeapon.CurrentWeaponCommon.GetComponent<WeaponAxe>();
      var rotFactor = 1f;
      var hitInterval = 0f;
      _spawnScale = 1;
      
      if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Out1GetStory0, out RlMultiFloat out1Get0))
      {
         rotFactor += out1Get0.GetValue("RotateSpeed");
         hitInterval += out1Get0.GetValue("HitInterval");
         _spawnScale += out1Get0.GetValue("Scale");
      }

      if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Out2GetStory1, out RlMultiFloat out2Get1))
      {
         rotFactor += out2Get1.GetValue("RotateSpeed");
         hitInterval += out2Get1.GetValue("HitInterval");
         _spawnScale += out2Get1.GetValue("Scale");
      }

      if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.WeaponOut3AddCrit, out var out3AddCrit))
      {
         rotFactor += out3AddCrit.GetValue("RotateSpeed");
         hitInterval += out3AddCrit.GetValue("HitInterval");
         _spawnScale += out3AddCrit.GetValue("Scale");
      }

      RefreshScale(_spawnScale);

      _acHit.SetMinHitIntervalForEachActor(DefaultMinHitInterval - hitInterval);
      _rotate.RotationSpeed = new Vector3(0, 0, _rotateSpeed * rotFactor);
      HyAudio.PostEvent(AK.EVENTS.PLAY_AXEFLY, gameObject);
   }

   /// <summary>
   /// The trail copies the model scale so that both stay the same size.
   /// </summary>
   private void RefreshScale(float scale)
   {
      _acBase.Model.localScale = scale * Vector3.one;
      _trailVfx.transform.localScale = _acBase.Model.localScale;
   }

   /// <summary>
   /// OnDestroy also stops the fly sound, for instances destroyed without being despawned.
   /// </summary>
   public void OnDespawn()
   {
      _trailVfx.StopAll();
      HyAudio.PostEvent(AK.EVENTS.STOP_AXEFLY, gameObject);
   }

   public void Despawn()
   {
      AlraroPool.Despawn(gameObject);
   }

   private void OnDestroy()
   {
      HyAudio.PostEvent(AK.EVENTS.STOP_AXEFLY, gameObject);
   }
}
