/*
 * Fills a map node's content according to its node types, using the current level's theme and the
 * run state. Boss nodes get the theme's boss adventure. Strange-adventure side nodes draw an
 * adventure the run has not seen yet. Every other node gets a combat setup: starting Bing picks,
 * wave and guest tribe pools, and a random stage. After that, tavern nodes get their hero group,
 * and challenge side nodes take a hero from the run-wide pool, avoiding the tavern's heroes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class MapNodeFiller
{
    private List<CombatTribe> _guestTribePool;
    private RuntimeLevel _runtimeLevel;

    /// <summary>
    /// Keeps the level for later Fill calls; the guest tribe list is copied with ToList before
    /// shuffling, so the theme's own list keeps its order.
    /// </summary>
    public MapNodeFiller(RuntimeLevel runtimeLevel)
    {
        _runtimeLevel = runtimeLevel;

        _guestTribePool = runtimeLevel.ThemeSO.NormalCombatConfig.GuestTribes.ToList();
        RandomUtil.Shuffle(_guestTribePool);
    }

    public void Fill(RuntimeMapNode mapNode)
    {
        if (mapNode.MainNodeType == MapMainNodeType.Boss)
        {
            var adv = _runtimeLevel.ThemeSO.BossAdventures;
            mapNode.AdventureDifficultyLevel = 0;
            mapNode.AdvSo = adv;

            mapNode.StagePrefab = adv.StagePrefab;
            mapNode.PickSpawnWrappers = adv.Picks.ToList();

            var heatSystem = HeatSystem.Instance;
            // A boss node gets an extra challenge hero, drawn at random from every hero, only
            // while the heat system runs with a boss challenge level above zero.
            if (heatSystem.Running && heatSystem.GetWbWithBossLevel() > 0)
            {
                var hero = DataStoreHero.AllHero.OrderBy(_ => Random.value).First();
                mapNode.WbChallengeHero = hero;
            }
        }
        else if (mapNode.SideNodeType == MapSideNodeType.StrangeAdventure)
        {
            var run = RunManager.Instance.CurrentRun;
            var queue = run.GetStrangeAdventureHistory();

            StaticDataAdventure adv;
            var currentLevel = RunManager.Instance.GetCurrentLevel();
            // Pops from the end of the level's shuffled list until it finds an adventure not yet
            // in the run history, and popped repeats are discarded. An empty list returns at once,
            // which also skips the tavern and challenge handling below.
            do
            {
                var shuffledList = currentLevel.StrangeAdventureShuffledList;

                if (shuffledList.Count == 0)
                    return;

                adv = shuffledList.PopLast();
            } while (queue.Contains(adv));

            queue.Enqueue(adv);

            // Difficulty rises once every two non-boss combats by integer division: 5 passed gives
            // 2, which the preview shows as Lv3.
            var diff = run.HowManyNonBossCombatPassed / 2;

            mapNode.AdventureDifficultyLevel = diff;
            mapNode.AdvSo = adv;
            mapNode.StagePrefab = adv.StagePrefab;
            mapNode.PickSpawnWrappers = adv.Picks.ToList();
        }
        else
        {
            // Step configs are indexed by the node's step, so StepIndex must lie within the
            // level's config list.
            var stepDifficultyConfig = _runtimeLevel.GetAllRuntimeStepDifficultyConfig()[mapNode.StepIndex];

            // 生成初始兵牌
            var initialPickSpawnInfo = new PickSpawnWrapper
            {
                PickData = DataStorePick.GetPick(StaticDataPkPick.Bing),
                Count = stepDifficultyConfig.BingCount
            };

            var heatSystem = HeatSystem.Instance;
            if (heatSystem.Running)
            {
                initialPickSpawnInfo.Count += heatSystem.GetExtraBing();
            }

            mapNode.PickSpawnWrappers = new List<PickSpawnWrapper>(1) { initialPickSpawnInfo };

            // 生成波次兵牌池列表
            mapNode.WaveTribesPool = _runtimeLevel.ThemeSO.NormalCombatConfig.WaveTribes
                .OrderBy(_ => Random.value)
                .Take(stepDifficultyConfig.MaxWaveTribeTypeCount)
                .ToList();

            // 生成客卡池列表
            var normalCombat = _runtimeLevel.ThemeSO.NormalCombatConfig;
            var guestTribes = normalCombat.GuestTribes;

            var availGuestTribes = guestTribes
                .Where(tribe => !_runtimeLevel.EnemyBlackList.Contains(tribe.Enemy))
                .ToArray();

            // If the blacklist leaves fewer tribes than the step wants, all guest tribes are used,
            // blacklisted ones included: with 3 allowed and a maximum of 4, the full list is
            // shuffled and cut to 4.
            if (availGuestTribes.Length >= stepDifficultyConfig.MaxGuestTribeTypeCount)
            {
                mapNode.GuestTribePool = availGuestTribes
                    .OrderBy(_ => Random.value)
                    .Take(stepDifficultyConfig.MaxGuestTribeTypeCount)
                    .ToList();
            }
            else
            {
                mapNode.GuestTribePool = guestTribes
                    .OrderBy(_ => Random.value)
                    .Take(stepDifficultyConfig.MaxGuestTribeTypeCount)
                    .ToList();
            }

            mapNode.StagePrefab = _runtimeLevel.ThemeSO.NormalCombatStagePrefabs.RandomPick();
        }

        // 处理酒馆生成的酒馆卡
        if (mapNode.MainNodeType == MapMainNodeType.Tavern)
        {
            // Runs after the type branches, so a tavern node also gets a combat setup unless it is
            // a strange adventure; the node's index within its step selects the hero group.
            mapNode.TavernHero = TavernSystem.Instance.PeekHeroGroup(mapNode.ThisMapNodeIndexInStep);
        }

        if (mapNode.SideNodeType == MapSideNodeType.WbChallenge)
        {
            var wbPool = RunManager.Instance.CurrentRun.WbChallengeShuffledList;

            if (mapNode.MainNodeType == MapMainNodeType.Tavern)
            {
                // Picks the first pooled hero not already offered by the tavern. If every pooled
                // hero is in the tavern, the node loses its challenge side.
                var index = wbPool.FindIndex(hero => !mapNode.TavernHero.Contains(hero));
                if (index >= 0)
                {
                    mapNode.WbChallengeHero = wbPool[index];
                    wbPool.RemoveAt(index);
                }
                else
                {
                    mapNode.SideNodeType = MapSideNodeType.Null;
                }
            }
            else
            {
                // Other nodes take from the front of the same pool, with no overlap check.
                mapNode.WbChallengeHero = wbPool.PickAndRemove(0);
            }
        }
    }
}
