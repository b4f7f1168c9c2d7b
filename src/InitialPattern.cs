/*
 * Asset listing spawn rules for the initial platform layout. Each item names a normal and a mutant
 * prefab, a count, a mutant rate, a socket key, whether each prefab must be killed, and whether it
 * spawns only when no sockets are registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia.Assets;
using ALRARO.VeldaRia.Feature.Utility;

/// <summary>
/// 初始平台图生成规则
/// </summary>
[CreateAssetMenu(menuName = "VeldaRia / Patterns / InitialPattern")]
public class InitialPattern : ScriptableObject
{
    [Serializable]
    public class PatternItem
    {
        public GameObject NormalPrefab;
        public GameObject MutantPrefab;
        public int Count;

        /// <summary>
        /// true 表示只有在 RegisterSocketCount = 0 时才生成，适合boss战中刷新初始敌人；
        /// false 反之
        /// </summary>
        public bool SocketRegisteredCountMustBeZero;

        public bool NormalPrefabMustKill = true;
        public bool MutantPrefabMustKill = true;

        /// <summary>
        /// The inspector slider keeps the rate between 0 and 1.
        /// </summary>
        [Range(0, 1)] public float MutantRate = .1f;
        public string SocketKey = HyPlatformSocket.key_OnPlatform;
    }

    [Header("生成列表")] public List<PatternItem> List = new List<PatternItem>();
}
