/*
 * Times a run at the current total heat and keeps the fastest completion per heat total in
 * StatisticManager, stored in milliseconds. The record key is set on entering the lobby and
 * rebuilt whenever a heat money value changes. Combat start turns timing on; the Sekiro stage,
 * hero death and heat end turn it off. Death also zeroes the time, and heat end saves it if it
 * beats the record. Update advances the clock only while a key exists, recording is on and the
 * heat system is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ALRARO;

public class BestTimeRecorder : MonoBehaviour
{
    private const string OPTION_KEY = "show_timer";
    public static BestTimeRecorder Instance;
    public event Action OnHeatTotalChanged;
    public event Action OnVisibleChanged;
    public float ElapsedTime { get; private set; }

    private string _currentSchema;
    /// <summary>
    /// The show-timer option lives in PlayerPrefs and counts as visible until it is first set.
    /// </summary>
    public bool Visible
    {
        get
        {
            if (!PlayerPrefs.HasKey(OPTION_KEY)) return true;
            return PlayerPrefs.GetInt(OPTION_KEY) > 0;
        }
        set
        {
            PlayerPrefs.SetInt(OPTION_KEY, value ? 1 : 0);
            OnVisibleChanged?.Invoke();
        }
    }
    /// <summary>
    /// Money ids whose changes alter total heat and therefore the record key.
    /// </summary>
    private HashSet<int> _moneyIds;

    private bool _record;
    public bool Record => _record;

    private void Awake()
    {
        Instance = this;
        _moneyIds = new HashSet<int>() { StaticDataPkMoney.HeatBlackFire, StaticDataPkMoney.HeatEnemyCount, StaticDataPkMoney.HeatEnemyDamage, StaticDataPkMoney.HeatHp, StaticDataPkMoney.HeatProBoss, StaticDataPkMoney.HeatWbBoss, StaticDataPkMoney.HeatExecuteInjury };
        MoneySystem.Instance.OnMoneyChanged += HandleMoneyChanged;
        EventChannelBus.Instance.EventChannelLib.OnTitleToLobby.AddListener(HandleTitleToLobby);
        EventChannelBus.Instance.EventChannelLib.OnCombatStart.AddListener(HandleCombatStart);
        EventChannelBus.Instance.EventChannelLib.OnStageSekiroStart.AddListener(HandleSekiroStart);
        EventChannelBus.Instance.EventChannelLib.OnHeatEnded.AddListener(HandleHeatEnded);
        EventChannelBus.Instance.EventChannelLib.OnHlbDied.AddListener(HandleHlbDied);
    }

    private void OnDestroy()
    {
        MoneySystem.Instance.OnMoneyChanged -= HandleMoneyChanged;
        EventChannelBus.Instance.EventChannelLib.OnTitleToLobby.RemoveListener(HandleTitleToLobby);
        EventChannelBus.Instance.EventChannelLib.OnCombatStart.RemoveListener(HandleCombatStart);
        EventChannelBus.Instance.EventChannelLib.OnStageSekiroStart.RemoveListener(HandleSekiroStart);
        EventChannelBus.Instance.EventChannelLib.OnHeatEnded.RemoveListener(HandleHeatEnded);
        EventChannelBus.Instance.EventChannelLib.OnHlbDied.RemoveListener(HandleHlbDied);
    }

    private void HandleTitleToLobby(EventChannelSO obj)
    {
        var heatTotal = HeatSystem.Instance.GetTotalHeat();
        _currentSchema = GetSchema(heatTotal);
    }

    private void HandleHeatEnded(EventChannelSO obj)
    {
        _record = false;
        // ElapsedTime is not reset here, only on hero death.
        SetBestTimeIfLess(_currentSchema, ElapsedTime);
    }

    private void HandleHlbDied(EventChannelSO evt)
    {
        _record = false;
        ElapsedTime = 0;
    }

    private void HandleSekiroStart(EventChannelSO evt)
    {
        _record = false;
    }

    private void HandleCombatStart(EventChannelSO evt)
    {
        _record = true;
    }

    private void HandleMoneyChanged(ALRARO.VeldaRia.StaticDataMoney money, int before, int after)
    {
        if (!_moneyIds.Contains(money.Id)) return;
        var heatTotal = HeatSystem.Instance.GetTotalHeat();
        _currentSchema = GetSchema(heatTotal);
        OnHeatTotalChanged?.Invoke();
    }

    public static string GetSchema(int heatTotal)
    {
        // A total heat of 12 gives the key besttime_heat_12.
        return $"besttime_heat_{heatTotal}";
    }

    /// <param name="time">second</param>
    private void SetBestTimeIfLess(string schema, float time)
    {
        // Seconds become whole milliseconds rounded down, so 83.4567 s is stored as 83456; the
        // value is written when none exists or when it is smaller.
        var ms = Mathf.FloorToInt(time * 1000);
        if (StatisticManager.Instance.HasValue(schema))
        {
            var current = StatisticManager.Instance.GetValue(schema);
            if (ms < current)
            {
                StatisticManager.Instance.SetValue(schema, ms);
            }
        }
        else
        {
            StatisticManager.Instance.SetValue(schema, ms); //没有就去写
        }
    }

    public float GetBestTime(string schema)
    {
        if (StatisticManager.Instance.HasValue(schema))
        {
            return StatisticManager.Instance.GetValue(schema) / 1000f;
        }
        // Negative infinity signals that no record exists for this key.
        return float.NegativeInfinity;
    }

    private void Update()
    {
        if (string.IsNullOrEmpty(_currentSchema)) return;
        if (!_record) return;
        if (!HeatSystem.Instance.Running) return;
        ElapsedTime += WbtTree.GeneralDeltaTime;
    }
}
