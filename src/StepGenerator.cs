/*
 * Chooses the map nodes offered for the next step. Boss steps get a single Boss node. Otherwise,
 * main-type and side-type pools are built from the step index, the current run's counters and the
 * node the player stands on. Two main types are picked, side types are attached (Exchange and
 * Element first, with placement limits, then the leftovers in order), and the result is shuffled.
 * The pools are plain lists, so a type can appear more than once, and Null side entries fill slots
 * without adding a side.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public static class StepGenerator
{
    [System.Serializable]
    public class Node
    {
        public MapMainNodeType Main;
        public MapSideNodeType Side;
    }

    public static List<Node> GenerateStepData(int stepIndex, List<RuntimeStep> generatedSteps,
        List<RuntimeMapNode> travelHistory, RuntimeMapNode currentStay, int lastNonBossStepIndex, bool isBoss)
    {
        var result = new List<Node>();
        // Boss steps skip every option pool and random roll, returning one Boss node with no side.
        if (isBoss)
        {
            var node = new Node { Main = MapMainNodeType.Boss, Side = MapSideNodeType.Null };
            result.Add(node);
            return result;
        }

        var mainNodeTypeOptions = GetMainNodeTypeOptions(stepIndex, generatedSteps, travelHistory, currentStay);
        var sideNodeTypeOptions =
            GetSideNodeTypeOptions(stepIndex, generatedSteps, travelHistory, currentStay, lastNonBossStepIndex);

        // Tree is added to the pool at most once. When present, a 40% roll guarantees it one slot
        // and fills the other slot with any remaining main type.
        if (mainNodeTypeOptions.Contains(MapMainNodeType.Tree) && RandomUtil.Check(0.4f))
        {
            mainNodeTypeOptions.Remove(MapMainNodeType.Tree);
            result.Add(new Node { Main = MapMainNodeType.Tree });
            var entry = RandomUtil.RandomPickAndRemove(mainNodeTypeOptions);
            result.Add(new Node { Main = entry });
        }
        else
        {
            for (var i = 0; i < 2; i++)
            {
                var type = RandomUtil.RandomPickAndRemove(mainNodeTypeOptions);
                // RemoveAll strips extra copies of the picked type, such as the second Tavern, so
                // the two picks differ whenever two distinct types remain.
                mainNodeTypeOptions.RemoveAll(t => t == type);
                result.Add(new Node { Main = type });
            }
        }

        // Exchange goes to the first node whose main type is not Item, which mirrors the side-pool
        // rule that keeps Exchange away from an Item stay. If no node qualifies, the option is
        // lost, because it was already removed from the pool.
        if (sideNodeTypeOptions.Contains(MapSideNodeType.Exchange))
        {
            sideNodeTypeOptions.Remove(MapSideNodeType.Exchange);
            var firstNull = result.FirstOrDefault(node => node.Main != MapMainNodeType.Item &&
                                                          node.Side == MapSideNodeType.Null);
            if (firstNull != null)
                firstNull.Side = MapSideNodeType.Exchange;
        }

        // Element avoids Tavern nodes. Because it runs after Exchange, it can only take a node
        // that Exchange left empty.
        if (sideNodeTypeOptions.Contains(MapSideNodeType.Element))
        {
            sideNodeTypeOptions.Remove(MapSideNodeType.Element);
            var firstNull = result.FirstOrDefault(node => node.Main != MapMainNodeType.Tavern &&
                                                          node.Side == MapSideNodeType.Null);
            if (firstNull != null)
                firstNull.Side = MapSideNodeType.Element;
        }

        // Remaining side options, including Null fillers, go to still-empty nodes in order. When
        // the pool runs out, a node keeps a Null side.
        foreach (var node in result)
        {
            if (node.Side == MapSideNodeType.Null && sideNodeTypeOptions.Count > 0)
                node.Side = RandomUtil.RandomPickAndRemove(sideNodeTypeOptions);
        }

        // Shuffling means a guaranteed Tree, or a node given Exchange first, is not tied to the
        // first slot.
        RandomUtil.Shuffle(result);
        return result;
    }

    private static List<MapMainNodeType> GetMainNodeTypeOptions(int stepIndex, List<RuntimeStep> generatedSteps,
        List<RuntimeMapNode> travelHistory, RuntimeMapNode currentStay)
    {
        // Example pools before the Tree and history rules: step 0 gives Item, Tavern and Gold;
        // step 1 gives Item, Tavern, Drug and Gold; from step 2 on, Gold drops out.
        var main = new List<MapMainNodeType>();
        main.Add(MapMainNodeType.Item);
        main.Add(MapMainNodeType.Tavern);
        if (stepIndex != 0)
            main.Add(MapMainNodeType.Drug);
        if (stepIndex < 2)
            main.Add(MapMainNodeType.Gold);
        var currentRun = RunManager.Instance.CurrentRun;
        var lastTimeMeetTree = currentRun.LastTimeMeetTree;
        // Tree needs a non-empty mutual deck, a current node that is not itself a Tree, and both
        // run counters above 2. With no current node, Tree is never offered.
        if (TreePanel.GenerateMutualDeck().Count >= 1 &&
            currentStay != null && currentStay.MainNodeType != MapMainNodeType.Tree &&
            currentRun.LastTimeBeenToTree > 2 &&
            lastTimeMeetTree > 2)
        {
            main.Add(MapMainNodeType.Tree);
        }

        if (travelHistory.Count > 0)
        {
            var prev = travelHistory[^1];

            // When the last history entry and the current node share a main type that is in the
            // pool, one copy of that type is removed.
            if (currentStay != null && prev.MainNodeType == currentStay.MainNodeType &&
                main.Contains(prev.MainNodeType))
            {
                main.Remove(currentStay.MainNodeType);
            }

            if (currentStay != null)
            {
                // A second Tavern copy is added unless the player stands on a Tavern. Duplicates
                // are stripped after each pick, so the copy changes which type is drawn, not how
                // many nodes there are.
                if (currentStay.MainNodeType != MapMainNodeType.Tavern)
                    main.Add(MapMainNodeType.Tavern);
            }
        }

        return main;
    }

    private static List<MapSideNodeType> GetSideNodeTypeOptions(int stepIndex, List<RuntimeStep> generatedSteps,
        List<RuntimeMapNode> travelHistory, RuntimeMapNode currentStay, int lastNonBossStepIndex)
    {
        var side = new List<MapSideNodeType>();
        // In the lobby state the pool is just two Nulls, so both nodes get no side.
        if (BattleLogic.Instance.TryGetLobbyOnCurrentState())
        {
            side.Add(MapSideNodeType.Null);
            side.Add(MapSideNodeType.Null);
            return side;
        }

        var currentRun = RunManager.Instance.CurrentRun;

        if (!(currentStay != null && currentStay.SideNodeType == MapSideNodeType.Chef))
        {
            // Chef appears only on the last non-boss step or the one before it; for example, with
            // lastNonBossStepIndex 5 it appears on steps 4 and 5. It is never offered on step 0 or
            // right after a Chef stay.
            if (stepIndex == lastNonBossStepIndex || stepIndex == lastNonBossStepIndex - 1)
            {
                if (stepIndex != 0)
                    side.Add(MapSideNodeType.Chef);
            }
        }

        {
            // The run dictionaries are indexed directly, so every side type checked here needs an
            // entry. Donation needs more than 3 on the been-to counter and more than 2 on the met
            // counter.
            var acc = currentRun.LastTimeBeenToSideNodeDic[MapSideNodeType.Donation];
            if (acc > 3)
            {
                var time = currentRun.LastTimeMeetSideNodeDic[MapSideNodeType.Donation];
                if (time > 2)
                    side.Add(MapSideNodeType.Donation);
            }
        }

        {
            var acc = currentRun.LastTimeBeenToSideNodeDic[MapSideNodeType.Element];
            if (acc > 3)
            {
                var lastTimeMeetElement = currentRun.LastTimeMeetSideNodeDic[MapSideNodeType.Element];
                // Element also requires at least one upgrade in the generated deck.
                if (lastTimeMeetElement > 2 && ElementPanel.GenerateUpgradeDeck().Count >= 1)
                {
                    side.Add(MapSideNodeType.Element);
                }
            }
        }

        {
            // 第三步之前不出现无名之握
            if (stepIndex >= 2)
            {
                var acc = currentRun.LastTimeBeenToSideNodeDic[MapSideNodeType.WbChallenge];
                if (acc > 3 &&
                    currentRun.LastTimeMeetSideNodeDic[MapSideNodeType.WbChallenge] > 2 &&
                    RunManager.Instance.CurrentRun.WbChallengeShuffledList.Count > 0)
                {
                    // The 70% roll happens before the lock check, so a locked WbChallenge still
                    // takes a pool slot, as Null, with the same chance.
                    if (RandomUtil.Check(0.7f))
                    {
                        // 解锁再加入
                        if (ProgressSystem.Instance.IsLocked("WbChallenge"))
                            side.Add(MapSideNodeType.Null);
                        else
                            side.Add(MapSideNodeType.WbChallenge);
                    }
                }
            }
        }

        bool currentIsExchange = currentStay != null && currentStay.SideNodeType == MapSideNodeType.Exchange;
        bool currentIsItem = currentStay != null && currentStay.MainNodeType == MapMainNodeType.Item;
        // Exchange requires a non-empty deck, a current stay that is neither an Exchange side nor
        // an Item main, and a met counter above 1.
        if (ExchangePanel.GenerateExchangeDeck().Count > 0 && !currentIsExchange && !currentIsItem)
        {
            var meet = currentRun.LastTimeMeetSideNodeDic[MapSideNodeType.Exchange];
            if (meet > 1)
                side.Add(MapSideNodeType.Exchange);
        }

        if (!(currentStay != null && currentStay.SideNodeType == MapSideNodeType.MarketStall))
        {
            // While diarrhea is active, MarketStall is withheld entirely rather than replaced by
            // Null.
            if (!DiarrheaSystem.Instance.IsDiarrheaing)
            {
                // 解锁再加入
                if (ProgressSystem.Instance.IsLocked("MarketStall"))
                    side.Add(MapSideNodeType.Null);
                else
                    side.Add(MapSideNodeType.MarketStall);
            }
        }

        if (!(currentStay != null && currentStay.SideNodeType == MapSideNodeType.CanStall))
        {
            // 解锁再加入
            if (ProgressSystem.Instance.IsLocked("CanStall"))
                side.Add(MapSideNodeType.Null);
            else
                side.Add(MapSideNodeType.CanStall);
        }

        // StrangeAdventure uses the been-to threshold of 3 and a met threshold of 1. While locked,
        // a Null takes its place.
        if (stepIndex >= 0)
        {
            var acc = currentRun.LastTimeBeenToSideNodeDic[MapSideNodeType.StrangeAdventure];
            if (acc > 3)
            {
                var meet = currentRun.LastTimeMeetSideNodeDic[MapSideNodeType.StrangeAdventure];
                if (meet > 1)
                {
                    if (ProgressSystem.Instance.IsLocked("StrangeAdventure"))
                        side.Add(MapSideNodeType.Null);
                    else
                        side.Add(MapSideNodeType.StrangeAdventure);
                }
            }
        }

        return side;
    }
}
