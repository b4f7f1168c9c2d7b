/*
 * While enabled, raises Next when a statistic in one of the listed schemas changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventStatisticChanged : MonoBehaviour
{
    public string[] Schemas;
    public UnityEvent Next;
    private StatisticManager _statisticManager;
    private HashSet<string> _schemas;

    private void Awake()
    {
        _statisticManager = StatisticManager.Instance;
        // Built once in Awake, so changes to Schemas after Awake have no effect.
        _schemas = new HashSet<string>(Schemas);
    }

    private void OnEnable()
    {
        _statisticManager.OnValueChanged += HandleValueChanged;
    }

    private void OnDisable()
    {
        _statisticManager.OnValueChanged -= HandleValueChanged;
    }

    /// <summary>
    /// Schemas not in the set are ignored.
    /// </summary>
    private void HandleValueChanged(string schema)
    {
        if (!_schemas.Contains(schema))
        {
            return;
        }
        Next.Invoke();
    }
}
