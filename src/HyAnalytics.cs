/*
 * Collects per-run gameplay data and sends it as Unity Analytics custom events when a restart is
 * caused by HlbDie. Awake stores the instance that the static handlers use. Start initializes
 * Unity Services and checks consents. During a run, clicked map nodes are recorded in two parallel
 * lists and pickups are counted. HandleRestart sends perk, combat-event, base-stat and path
 * events, all tagged with one fresh run id, then resets the collected data. Every entry point is
 * gated by IsEnable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using Unity.Services.Analytics;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;
using Debug = UnityEngine.Debug;

public class HyAnalytics : MonoBehaviour
{
    /// <summary>
    /// This list runs parallel to _mapSideNodeTypeList: index i in both belongs to the same click.
    /// Both are appended together and cleared together.
    /// </summary>
    private List<MapMainNodeType> _mapMainNodeTypeList = new List<MapMainNodeType>();
    private List<MapSideNodeType> _mapSideNodeTypeList = new List<MapSideNodeType>();

    public bool ForceEnableInEditor;
    private static HyAnalytics _instance;

    /// <summary>
    /// Counts HandleGetBingPick calls since the last reset and is sent as "getBing".
    /// </summary>
    private int _getBing = 0;
    private void Awake()
    {
        // The static handlers dereference _instance, so calling them before any Awake throws
        // NullReferenceException.
        _instance = this;
    }

    private async void Start()
    {
        if (IsEnable() == false)
        {
            return;
        }
        // Services must finish initializing before the consent check runs. A ConsentCheckException
        // is swallowed, and Start then ends without reporting.
        try
        {
            var options = new InitializationOptions();
            if (Application.isEditor)
            {
                // Editor sessions are tagged with the "editor" environment so their data stays
                // separate.
                options.SetEnvironmentName("editor");
            }
            
            await UnityServices.InitializeAsync(options);
            await AnalyticsService.Instance.CheckForRequiredConsents();
        }
        catch (ConsentCheckException)
        {
        }
    }

    public static void HandleClickMapNode(MapMainNodeType main, MapSideNodeType side)
    {
        if (!_instance.IsEnable())
        {
            return;
        }
        _instance._mapMainNodeTypeList.Add(main);
        _instance._mapSideNodeTypeList.Add(side);
    }

    public static void HandleGetBingPick()
    {
        if (!_instance.IsEnable())
        {
            return;
        }
        _instance._getBing++;
    }
    
    public static void HandleRestart(BootLogic.RestartReasonEnum reason)
    {
        if (!_instance.IsEnable())
        {
            return;
        }
        // Other restart reasons return with the lists and counter untouched, so they keep
        // accumulating into the next report.
        if (reason != BootLogic.RestartReasonEnum.HlbDie)
        {
            return;
        }

        // One GUID per death; every event below carries it as "runId" so the events can be joined.
        var id = Guid.NewGuid();
        // In the lobby only an empty "hlbDie_lobby" event is sent. This path returns before the
        // reset at the end, so the collected data is kept.
        if (BattleLogic.Instance.TryGetLobbyOnCurrentState())
        {
            AnalyticsService.Instance.CustomData("hlbDie_lobby", new Dictionary<string, object>());
            return;
        }
        
        // Sends one event per acquired perk, so three perks produce three "hlbDie_acquiredPerks"
        // events.
        foreach (var perkKey in PerkSystem.Instance.AcquiredPerks.Select(perk=>perk.PerkKey))
        {
            AnalyticsService.Instance.CustomData("hlbDie_acquiredPerks", new Dictionary<string, object>
            {
                {"runId", id.ToString()},
                {"perkKey", perkKey},
            });
        }
        
        // Likewise sends one event per currently active combat event.
        foreach (var info in CombatEventSystem.Instance.CurrentEvents)
        {
            AnalyticsService.Instance.CustomData("hlbDie_combatEvents", new Dictionary<string, object>
            {
                {"runId", id.ToString()},
                {"eventKey", info.StaticData.EventKey},
            });
        }

        var runLevelCount = RunManager.Instance.CurrentRun.AllLevel.Count;
        var currentLevelIndex = RunManager.Instance.CurrentRun.CurrentLevelIndex;
        var currentStepCount = RunManager.Instance.CurrentRun.GetCurrentLevel().AllStep.Count;
        var currentStepIndex = RunManager.Instance.CurrentRun.GetCurrentLevel().CurrentStepIndex;
        // Seconds since the last return to the lobby. For example, 500 seconds of realtime minus a
        // LastToLobbyTime of 320 gives 180.
        var thisRunTime = Time.realtimeSinceStartup - BattleLogic.Instance.LastToLobbyTime;
        AnalyticsService.Instance.CustomData("hlbDie_base", new Dictionary<string, object>
        {
            {"runId", id.ToString()},
            {"currentLevelCount", runLevelCount},
            {"currentLevelIndex", currentLevelIndex},
            {"currentStepCount", currentStepCount},
            {"currentStepIndex", currentStepIndex},
            {"thisRunTime", thisRunTime},
            {"playTime", StatisticManager.Instance.GetRuntime<StatisticRuntimePlayTime>().GetPlayTime()},
            {"maxHp", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MaxHp).GetModifiedValue()},
            {"multiplierWeapon", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierWeapon).GetModifiedValue()},
            {"multiplierDefense", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense).GetModifiedValue()},
            {"damageLightning", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageLightning).GetModifiedValue()},
            {"damagePoison", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamagePoison).GetModifiedValue()},
            {"damageSword", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageSword).GetModifiedValue()},
            {"damageFoot", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageFoot).GetModifiedValue()},
            {"damageDuzi", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageDuzi).GetModifiedValue()},
            {"damageForehead", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageForehead).GetModifiedValue()},
            {"damageRadish", AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.DamageRadish).GetModifiedValue()},
            {"totalHuangBi", MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi)},
            {"totalBing", MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing)},
            {"totalToken", MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token)},
            {"getBing", _instance._getBing},
        });
        
        // Reads both lists at the same index to replay the clicked path in order, with
        // "mapNodeIndex" giving each click's position.
        for (var i = 0; i < _instance._mapMainNodeTypeList.Count; i++)
        {
            MapMainNodeType mainNodeType = _instance._mapMainNodeTypeList[i];
            MapSideNodeType sideNodeType = _instance._mapSideNodeTypeList[i];
            AnalyticsService.Instance.CustomData("hlbDie_path", new Dictionary<string, object>
            {
                {"runId", id.ToString()},
                {"mapNodeIndex", i},
                {"mainNodeType", mainNodeType.ToString()},
                {"sideNodeType", sideNodeType.ToString()},
            });    
        }
        
        
        // Clears the data so the next run starts empty.
        _instance._mapMainNodeTypeList.Clear();
        _instance._mapSideNodeTypeList.Clear();
        _instance._getBing = 0;
    }

    /// <summary>
    /// Returning false makes Start skip service initialization and makes each Handle method return
    /// before touching any state.
    /// </summary>
    private bool IsEnable()
    {
        return false;
    }
}
