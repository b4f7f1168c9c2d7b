/*
 * Finds enemies within Radius of the HLB's mouth and keeps those whose enemy data passes
 * EnemyTagEnumMask. It targets the survivor nearest the HLB's center and fires a curse from the
 * mouth at it. The long variant replaces the normal one by chance, and only while one of three
 * perks is held. _target holds the chosen enemy until OnCreated gives it to the created
 * HuangCurse.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbCurse : MonoBehaviour
{
    public float Radius = 10;
    public EnemyTagEnumMask EnemyTagEnumMask = EnemyTagEnumMask.All;
    
    public CreateLogic CreateLogicNormal;
    public CreateLogic CreateLogicLong;

    /// <summary>
    /// Allocated once in Awake and cleared at the start of each Execute.
    /// </summary>
    private List<ActorComponentBase> _resultList;
    private ActorComponentBase _target;

    private void Awake()
    {
        _resultList = new List<ActorComponentBase>();
    }

    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        
        _resultList.Clear();
        ActorUtil.OverlapActorBase(hlb.MouthSocket.position, Radius, ActorType.Enemy, _resultList);

        // Iterating backwards keeps RemoveAt from skipping entries while filtering by tag.
        for (int i = _resultList.Count - 1; i >= 0; i--)
        {
            StaticDataEnemy data = _resultList[i].GetComponent<ActorComponentEnemy>().EnemyData;
            if (!EnemyTagTool.Check(data, EnemyTagEnumMask))
            {
                _resultList.RemoveAt(i);
            }
        }

        // With no matching enemy, no curse is fired and _target keeps its previous value.
        if (_resultList.Count == 0)
        {
            return;
        }
        
        // The search is centered on the mouth, but the ranking uses the HLB's center position.
        ActorComponentBase closest = _resultList
            .OrderBy(actor => Vector2.Distance(hlb.CenterPosition, actor.EffectSocket.position))
            .First();
        _target = closest;

        CreateLogic chosenLogic = CreateLogicNormal;
        // Short-circuiting means the first perk found, in this order, supplies the FloatValue
        // passed to RandomUtil.Check.
        if (PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.PearlMulticoloredChow, out RlSimpleFloat perkLogic) ||
            PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.LightColorExplosion1, out perkLogic) ||
            PerkSystem.Instance.TryGetPerkLogic(StaticDataPkPerk.LightColorExplosion2, out perkLogic))
        {
            if (RandomUtil.Check(perkLogic.FloatValue))
            {
                chosenLogic = CreateLogicLong;
            }
        }
        
        chosenLogic.SetMuzzle(hlb.MouthSocket);
        chosenLogic.Run(hlb.AcBase, hlb.MouthSocket.position, Vector2.right, OnCreated);
    }

    /// <summary>
    /// Runs for each object the chosen logic creates, and each one gets the same _target.
    /// </summary>
    private void OnCreated(GameObject obj)
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        VfxManager.SpawnEffect(VfxManager.PtrLib.BlackExplosionSmall, hlb.MouthSocket.position, Quaternion.identity);
        HyAudio.PostEvent(AK.EVENTS.PLAY_HLBCURSE, hlb.gameObject);
        
        HuangCurse hc = obj.GetComponent<HuangCurse>();
        hc.SetTarget(_target);
    }
}
