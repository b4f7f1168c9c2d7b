/*
 * Owns the character's current weapon and its aiming. Setup must run first, because ChangeWeapon
 * and Tick read the stored character. ChangeWeapon removes the old weapon's buff and object, then
 * spawns the new prefab and pins it to the attachment point. It then adds the new weapon's buff,
 * puts its base and special skills into the primary and secondary slots, and announces the change
 * on the event bus. Tick updates the aim direction and angle every call, and turns the weapon
 * toward the mouse only when aiming is enabled. Each turn can add a decaying wobble that
 * ShiverOnce starts.
 */
using UnityEngine;
using ALRARO.EventChannel;

namespace ALRARO.VeldaRia
{
	#pragma warning disable CS0649,IDE0044
	public class HlbHandleWeapon : MonoBehaviour
	{
		public GameObject DefaultWeaponPrefab;
		public Transform WeaponAttachment;
		
		private ActorComponentWeaponCommon _currentWeaponCommon;
		public ActorComponentWeaponCommon CurrentWeaponCommon => _currentWeaponCommon;
		
		private HuangLaoBing _hlb;

		private Vector2 _currentAimDir;
		public Vector2 CurrentAimDir => _currentAimDir;
		private float _currentAimAngle;
		public float CurrentAimAngle => _currentAimAngle;
		private float _shiverRatio;

		public float WeaponAimLerpSpeed = 25f;
		public float ShiverSpeed = 30f;
		public float ShiverAmp = 15f;
		private const float ShiverRatioChangeSpeed = 3f;

		public void Setup(HuangLaoBing hlb)
		{
			_hlb = hlb;
			ChangeWeapon(DefaultWeaponPrefab);
		}

		public void ChangeWeapon(GameObject weaponCommonPrefab)
		{
			// On the first call from Setup no weapon exists yet, so nothing is removed.
			if (_currentWeaponCommon)
			{
				// remove buff
				if (_currentWeaponCommon.WeaponBuff != null)
				{
					_hlb.AcBuff.RemoveBuff(_currentWeaponCommon.WeaponBuff.Id, true);
				}

				Destroy(_currentWeaponCommon.gameObject);
			}

			var go = Instantiate(weaponCommonPrefab, WeaponAttachment.transform.position, Quaternion.identity);
			_currentWeaponCommon = go.GetComponent<ActorComponentWeaponCommon>();
			_currentWeaponCommon.Init(_hlb);
			// The constraint, at weight 1 and locked, copies only the attachment's position;
			// rotation is left to Tick.
			var pos = go.AddComponent<UnityEngine.Animations.PositionConstraint>();
			pos.AddSource(new UnityEngine.Animations.ConstraintSource
			{
				sourceTransform = WeaponAttachment.transform, weight = 1,
			});
			pos.locked = true;
			pos.constraintActive = true;
			
			// add buff
			if (_currentWeaponCommon.WeaponBuff)
			{
				_hlb.AcBuff.AddBuff(_currentWeaponCommon.WeaponBuff);
			}
			
			// attach skill
			_hlb.HandleSkill.ReplaceSkill(_currentWeaponCommon.BaseSkill, HlbHandleSkill.SkillSlot.Primary);
			_hlb.HandleSkill.ReplaceSkill(_currentWeaponCommon.SpecialSkill, HlbHandleSkill.SkillSlot.Secondary);
			
			// eventChannel
			EventChannelBus.Lib.OnHlbWeaponChanged.Trigger(_currentWeaponCommon);
		}

		public void Tick(float deltaTime, bool enableAim)
		{
			Vector2 mouseWorldPos = HyInputManager.CurrentMouseWorldPos;
			// If the mouse sits exactly on the character's center, Normalize leaves a zero vector.
			_currentAimDir = (mouseWorldPos - (Vector2)_hlb.CenterPosition);
			_currentAimDir.Normalize();
			Quaternion rot = EvroVel.Tool.Utility.XLookRotation2D(_currentAimDir);
			_currentAimAngle = rot.eulerAngles.z;
			
			// From 1, the ratio falls by 3 per second and reaches 0 after about a third of a
			// second. This uses the tree's general delta time, not the deltaTime argument.
			_shiverRatio = Mathf.MoveTowards(_shiverRatio, 0f, WbtTree.GeneralDeltaTime * ShiverRatioChangeSpeed);
			// Swings by up to ±ShiverAmp degrees (±15 by default), scaled down as the ratio
			// decays.
			float shiverAngle = ShiverAmp * Mathf.Cos(WbtTree.GeneralTimeSinceLoad * ShiverSpeed) * _shiverRatio;
			if (enableAim)
			{
				Quaternion rotAim = EvroVel.Tool.Utility.XLookRotation2D(_currentAimDir);
				rotAim *= Quaternion.Euler(0, 0, shiverAngle);

				// The Lerp factor is deltaTime × 25, so at deltaTime 0.02 the weapon covers half
				// the remaining turn each tick. At 0.04 or more the factor is clamped to 1 and the
				// weapon snaps to the aim.
				_currentWeaponCommon.transform.rotation = Quaternion.Lerp(_currentWeaponCommon.transform.rotation,
					rotAim, deltaTime * WeaponAimLerpSpeed);
			}
		}

		public void ShiverOnce()
		{
			_shiverRatio = 1f;
		}
	}
}
