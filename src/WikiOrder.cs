/*
 * Asset holding an enemy ordering in three parts: fixed enemies first, per-theme groups in the
 * middle, fixed enemies last.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class WikiOrder : ScriptableObject
{
    public List<StaticDataEnemy> First;
    public List<Wrapper> Middle;
    public List<StaticDataEnemy> Last;

    [System.Serializable]
    public class Wrapper
    {
        public HyTheme Theme;

        // 通过脚本自动关联
        public List<StaticDataEnemy> EnemyList;

        /// <summary>
        /// Collects wave enemies, then guest enemies, then the boss of the first tribe of the first
        /// boss pairing, keeping duplicates. Needs at least one pairing with one tribe, or the
        /// indexing throws.
        /// </summary>
        private void AutoSetEnemyList()
        {
            var enemies = new List<StaticDataEnemy>();

            // 添加 WaveEnemy
            foreach (var wave in Theme.NormalCombatConfig.WaveTribes)
            {
                enemies.Add(wave.Enemy);
            }

            // 添加 GuestEnemy
            foreach (var guest in Theme.NormalCombatConfig.GuestTribes)
            {
                enemies.Add(guest.Enemy);
            }

            // 添加 BossEnemy
            var bossCombat = Theme.BossAdventures.TribePairs[0].AllTribes[0].Tribe;
            enemies.Add(bossCombat.Enemy);

            EnemyList = enemies;
        }
    }
}
