/*
 * Sets a spear bullet's lifetime at creation and, while the Qiang_Cnst perk is owned, homes it
 * each physics step and shows the alternate presentation. When Qiang_QiangDlhw is owned,
 * OnCreateFinish uses the Bullet's own default lifetime plus the perk's "Range" value; otherwise
 * it uses this component's DefaultMaxLifeTime. FixedUpdate checks the homing perk every step, so
 * gaining or losing it mid-flight switches both steering and visuals.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class BulletQiang : MonoBehaviour
{
      /// <summary>
      /// Used only when the range perk is absent; with the perk, the base comes from the Bullet
      /// component instead.
      /// </summary>
      public float DefaultMaxLifeTime = 0.3f;
      public GameObject PresentationNormal;
      public GameObject PresentationCnst;
      public TrackLogic TrackLogicExecutor;
      
      private Bullet _bullet;
      private ActorComponentCreatable _acCreatable;
      private ActorComponentMovement _acMovement;

      private void Awake()
      {
            _bullet = GetComponent<Bullet>();
            _acCreatable = GetComponent<ActorComponentCreatable>();
            _acCreatable.OnCreateFinish += OnCreateFinish;
            _acMovement = GetComponent<ActorComponentMovement>();
      }

      private void FixedUpdate()
      {
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Qiang_Cnst))
            {
                  // The callback receives a direction to a target from TrackLogicExecutor.
                  TrackLogicExecutor.Execute(
                        toTarget =>
                        {
                              // Moves the facing vector toward the target direction by at most
                              // DirChangeSpeed per second and then renormalizes it. The speed
                              // magnitude is kept, so a speed of 20 stays 20 while the heading
                              // turns.
                              var curVelDir = Vector2.MoveTowards(
                                    _acMovement.Right, 
                                    toTarget, 
                                    WbtTree.GeneralFixedDeltaTime * TrackLogicExecutor.DirChangeSpeed
                              );
                              curVelDir.Normalize();
                              _acMovement.SetVelocity(curVelDir * _acMovement.Velocity.magnitude);
                              // The rotation is set by hand to match the new heading.
                              _acMovement.SetRotationManually(Utility.Vec2ToAngle(curVelDir));
                        });
                  
                  
                  Utility.SetActive(PresentationNormal, false);
                  Utility.SetActive(PresentationCnst, true);
            }
            else
            {
                  Utility.SetActive(PresentationNormal, true);
                  Utility.SetActive(PresentationCnst, false);
            }
      }

      private void OnCreateFinish(Vector2 dir, float speed)
      {
            if (PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(StaticDataPkPerk.Qiang_QiangDlhw, out var rl))
            {
                  _bullet.OverrideMaxLifeTime(_bullet.DefaultMaxLifeTime + rl.GetValue("Range"));
            }
            else
            {
                  _bullet.OverrideMaxLifeTime(DefaultMaxLifeTime);
            }
      }
}
