/*
 * A pooled collectable coin. On spawn, a PoopAble item may roll a perk chance to become a "poop"
 * variant. Ground bounces beyond a limit switch it to a warning state and then recycle it. On
 * collection it either adds Value to HuangBiSystem.Coin or applies HP and Jiong deltas to
 * HuangLaoBing. Awake wires the collectable component's events. OnEnable reloads both bounce
 * limits from the inspector, so setter calls made before enabling are overwritten.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;

public class HuangBiItem : MonoBehaviour
{
   public int Value = 1;
   /// <summary>
   /// Only items with this flag can roll the conversion in HandleSpawned.
   /// </summary>
   public bool PoopAble;
   /// <summary>
   /// Optional, because it is null-checked. HuangBiTrans is toggled without a check.
   /// </summary>
   public Transform HuangPoopTrans;
   public Transform HuangBiTrans;


   // huan bi 被激活时正常弹跳次数
   // 弹跳过该次数后进入收缩状态，此时仍可收集，若超过第二个次数则销毁
   public int NormalBounceCount = 10;

   /// <summary>
   /// Extra bounces allowed after NormalBounceCount before the item is recycled.
   /// </summary>
   public int WarningBounceCount = 5;

   //Component
   private ActorComponentCollectable _acCollectable;
   private ActorComponentBase _acBase;
   private WarningController _warningController;

   /// <summary>
   /// Runtime copies of the limits. The public setters change these.
   /// </summary>
   private int _normalBounceCount;
   private int _warningBounceCount;

   /// <summary>
   /// Decided once per spawn. It selects which visual is shown and which branch HandleCollect
   /// takes.
   /// </summary>
   private bool _changedToPoop;
   private int _poopHpDelta;
   private int _poopJiongDelta;

   private void Awake()
   {
      _acCollectable = GetComponent<ActorComponentCollectable>();
      _acCollectable.OnCollect += HandleCollect;
      _acCollectable.OnKnockBack += HandleKnockBack;
      _acCollectable.OnSpawned += HandleSpawned;
      _acCollectable.OnGotGround += HandleGotGround;
      _acBase = GetComponent<ActorComponentBase>();
      _warningController = GetComponentInChildren<WarningController>();
   }

   private void OnEnable()
   {
      // 变量初始化
      _normalBounceCount = NormalBounceCount;
      _warningBounceCount = WarningBounceCount;
      EventChannelBus.Lib.OnGameObjectSpawn.Trigger(gameObject);
   }

   /// <summary>
   /// Example with limits 10 and 5: bounce 11 gives remain 4 and raises the warning event. Bounce
   /// 15 gives remain 0 and recycles the item with a small explosion. Either listed perk keeps the
   /// warning but skips recycling.
   /// </summary>
   private void HandleGotGround(int bounceCount)
   {
      if (bounceCount > _normalBounceCount) // 弹跳次数大于配置的次数
      {
         _warningController.ToWarningState();
         var remain = _warningBounceCount + _normalBounceCount - bounceCount;
         EventChannelBus.Lib.OnPickGotGroundWarning
            .AddPara("remain", remain)
            .AddPara("transform", transform)
            .Trigger();

         var warningBounceCount2 = 0;

         if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.PickJuanZhou) || PerkSystem.Instance.HasPerk(StaticDataPkPerk.Story0Skill2GetWeapon))
         {
            return;
         }
         
         if (remain <= warningBounceCount2) // 弹跳次数大于配置的次数，且该次数超过了第二个参数，直接消失；
         {
            _acCollectable.Recycle();
            VfxManager.SpawnEffect(VfxManager.PtrLib.ExplosionCoin_Small, transform.position, Quaternion.identity);
         }
      }
   }

   private void OnDestroy()
   {
      _acCollectable.OnSpawned -= HandleSpawned;
   }

   /// <summary>
   /// The perks are tried in order, and the first one held supplies the values. "Random" is the
   /// chance. Hp and Jiong are truncated to int.
   /// </summary>
   private void HandleSpawned()
   {
      _changedToPoop = false;

      if (PoopAble)
      {
         if (
            PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(
               StaticDataPkPerk.EntryHmlForbidTask, out RlMultiFloat logic) 
            || // 拾取-转化-掏空-禁术
            PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(
               StaticDataPkPerk.EntrySkill, out logic) 
            || // 拾取-转化-掏空-招式
            PerkSystem.Instance.TryGetPerkLogic<RlMultiFloat>(
               StaticDataPkPerk.EntryForbidPerk, out logic) // 拾取-转化-掏空-特质
           ) 
         {
            if (RandomUtil.Check(logic.GetValue("Random")))
            {
               _changedToPoop = true;
               _poopHpDelta = (int) logic.GetValue("Hp");
               _poopJiongDelta = (int) logic.GetValue("Jiong");
            }
         }
      }

      if (HuangPoopTrans)
      {
         Utility.SetActive(HuangPoopTrans.gameObject, _changedToPoop);
      }

      Utility.SetActive(HuangBiTrans.gameObject, !_changedToPoop);
      // A reused item starts back in the normal visual state.
      _warningController.ToNormalState();
   }

   /// <summary>
   /// In the poop branch, current HP and target recovery HP are both set to the same summed value.
   /// Coins are not added in that branch.
   /// </summary>
   private void HandleCollect()
   {
      if (_changedToPoop)
      {
         var hlb = BattleLogic.Instance.HuangLaoBing;
         var newHp = hlb.AcHp.CurrentHp +_poopHpDelta;
         hlb.SetCurrentHp(newHp);
         hlb.SetTargetRecoveryHp(newHp);
         JiongSystem.Instance.ChangeJiongManually(_poopJiongDelta);
         hlb.HlbPresentation.AnimationBounceOnce(1f,1f);
         VfxManager.SpawnEffect(VfxManager.PtrLib.EatCoin, transform.position, Quaternion.identity);
         HyAudio.PostEvent(AK.EVENTS.PLAY_HLB_PICK_EAT, gameObject);
         return;
      }
      
      HuangBiSystem.Instance.Coin += Value;
      VfxManager.SpawnEffect(VfxManager.PtrLib.EatCoin, transform.position, Quaternion.identity);
      HyAudio.PostEvent(AK.EVENTS.PLAY_COLLECTHUANGBI, gameObject);
   }

   private void HandleKnockBack(Vector2 dir)
   {
   }

   /// <summary>
   /// Call after OnEnable, which otherwise resets the value.
   /// </summary>
   public void SetNormalBounceCount(int normalBounceCount)
   {
      _normalBounceCount = normalBounceCount;
   }

   public void SetWarningBounceCount(int warningBounceCount)
   {
      _warningBounceCount = warningBounceCount;
   }
}
