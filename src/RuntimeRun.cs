/*
 * Holds the map progress of one run: a run owns an ordered list of levels, and each level grows a
 * chain of steps of map nodes one step at a time. Every node of a new step is linked both ways to
 * every node of the step before it. GenerateNewLevel moves to the next level, which needs AllLevel
 * filled beforehand, then calls Init and the first GenerateNewStep. TravelTo puts the player on a
 * chosen node and abandons its siblings. CompleteCurrentMapNode marks that node passed and updates
 * the run's counters, reached through RunManager.Instance.CurrentRun, of how many completed nodes
 * ago each side node type and the tree node were entered or seen. Index -1 means nothing is chosen
 * yet, for levels, steps and nodes alike.
 */
using System.Collections.Generic;
using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;

public class RuntimeRun
{
    public HyRun RunSO;
    public List<RuntimeLevel> AllLevel;
    public List<StaticDataHero> WbChallengeShuffledList;

    /// <summary>
    /// Incremented for every completed node whose main type is not Boss, whatever kind of node it
    /// was.
    /// </summary>
    public int HowManyNonBossCombatPassed;

    /// <summary>
    /// Starts at -1; GenerateNewLevel increments before indexing, so its first call lands on level
    /// 0.
    /// </summary>
    public int CurrentLevelIndex = -1;

    /// <summary>
    /// Returned by reference from GetStrangeAdventureHistory, so callers add to and remove from
    /// this same queue.
    /// </summary>
    private readonly Queue<StaticDataAdventure> _strangeAdventureHistory = new();
    /// <summary>
    /// Counts completed nodes since the player last completed a node of each side type; reset to 0
    /// on that type, otherwise incremented.
    /// </summary>
    public readonly Dictionary<MapSideNodeType, int> LastTimeBeenToSideNodeDic = new();
    /// <summary>
    /// Counts completed nodes since the step being completed last contained a node of each side
    /// type, chosen or not.
    /// </summary>
    public readonly Dictionary<MapSideNodeType, int> LastTimeMeetSideNodeDic = new();

    /// <summary>
    /// Tree counters work like the side-node dictionaries and start at the same value, 99.
    /// </summary>
    public int LastTimeBeenToTree = 99;
    public int LastTimeMeetTree = 99;

    /// <summary>
    /// Both dictionaries are seeded with the same eight side types; CompleteCurrentMapNode only
    /// iterates existing keys, so a side type not added here is never tracked.
    /// </summary>
    public RuntimeRun()
    {
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.Chef, 99);
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.WbChallenge, 99);
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.Donation, 99);
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.Element, 99);
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.Exchange, 99);
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.StrangeAdventure, 99);
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.MarketStall, 99);
        LastTimeBeenToSideNodeDic.Add(MapSideNodeType.CanStall, 99);

        LastTimeMeetSideNodeDic.Add(MapSideNodeType.Chef, 99);
        LastTimeMeetSideNodeDic.Add(MapSideNodeType.WbChallenge, 99);
        LastTimeMeetSideNodeDic.Add(MapSideNodeType.Donation, 99);
        LastTimeMeetSideNodeDic.Add(MapSideNodeType.Element, 99);
        LastTimeMeetSideNodeDic.Add(MapSideNodeType.Exchange, 99);
        LastTimeMeetSideNodeDic.Add(MapSideNodeType.StrangeAdventure, 99);
        LastTimeMeetSideNodeDic.Add(MapSideNodeType.MarketStall, 99);
        LastTimeMeetSideNodeDic.Add(MapSideNodeType.CanStall, 99);

        HowManyNonBossCombatPassed = 0;
    }

    public bool IsInLastLevel()
    {
        // With an empty AllLevel, Count - 1 is -1, so this is also true before any level has
        // started.
        return CurrentLevelIndex == AllLevel.Count - 1;
    }

    public RuntimeLevel GetCurrentLevel()
    {
        // Returns null rather than indexing before the first level, so callers can use ?. at that
        // point.
        if (CurrentLevelIndex == -1)
        {
            return null;
        }
        return AllLevel[CurrentLevelIndex];
    }

    public void GenerateNewLevel()
    {
        // There is no bound check, so a level must already exist at the new index or the indexer
        // throws.
        CurrentLevelIndex++;
        var newLevel = AllLevel[CurrentLevelIndex];
        // Init must run before GenerateNewStep, which uses the MapNodeFiller that Init creates.
        newLevel.Init();

        newLevel.GenerateNewStep();
    }

    public Queue<StaticDataAdventure> GetStrangeAdventureHistory()
    {
        return _strangeAdventureHistory;
    }
}

public class RuntimeLevel
{
    public HyTheme ThemeSO;
    /// <summary>
    /// Only TravelTo moves this; GenerateNewStep appends steps without touching it, so after the
    /// first step is built AllStep has one entry while this is still -1.
    /// </summary>
    public int CurrentStepIndex = -1;
    public List<RuntimeStep> AllStep = new();

    public List<RuntimeMapNode> PassedNodes = new();

    public List<StaticDataEnemy> EnemyBlackList;
    public List<StaticDataAdventure> StrangeAdventureShuffledList;

    /// <summary>
    /// Per-level running id; it increments once per created node across all steps, so each Guid is
    /// unique within the level and NextNodes/PreviousNodes refer to nodes by it.
    /// </summary>
    private int _guidCounter;
    private MapNodeFiller _mapNodeFiller;

    /// <summary>
    /// Its Count is the number of regular steps; the step whose index equals Count is generated as
    /// the final step.
    /// </summary>
    private List<StepDifficultyConfig> _runtimeStepDifficultyConfigArr = new();

    public RuntimeStep GetCurrentStep()
    {
        if (CurrentStepIndex == -1)
        {
            return null;
        }
        return AllStep[CurrentStepIndex];
    }

    public RuntimeStep GetNextStep()
    {
        // Before any travel, CurrentStepIndex is -1, so this returns step 0.
        return AllStep[CurrentStepIndex + 1];
    }

    public bool IsFinish()
    {
        // True once the player stands on the final step. Example: with 3 configs, steps 0 to 2 are
        // regular, step 3 is final, and this turns true when CurrentStepIndex is 3.
        return _runtimeStepDifficultyConfigArr.Count == CurrentStepIndex;
    }

    public StepDifficultyConfig GetCurrentRuntimeStepDifficultyConfig()
    {
        // Returns null on the final step, whose index equals Count.
        if (CurrentStepIndex < _runtimeStepDifficultyConfigArr.Count )
        {
            return _runtimeStepDifficultyConfigArr[CurrentStepIndex];
        }
        else
        {
            return null;
        }
    }

    public List<StepDifficultyConfig> GetAllRuntimeStepDifficultyConfig()
    {
        return _runtimeStepDifficultyConfigArr;
    }

    /// <summary>
    /// Creates the filler bound to this level and resets the enemy blacklist. The shuffled
    /// adventure list is 10 separately shuffled copies of the theme's list laid end to end.
    /// Example: 4 adventures give 40 entries, and each block of 4 is a permutation.
    /// </summary>
    public void Init()
    {
        _mapNodeFiller = new MapNodeFiller(this);

        EnemyBlackList = new List<StaticDataEnemy>();

        StrangeAdventureShuffledList = new List<StaticDataAdventure>();
        for (var i = 0; i < 10; i++)
        {
            // Sorting by a fresh Random.value per element gives a random order drawn from Unity's
            // global random state.
            var tempArr = ThemeSO.StrangeAdventures.ToList().OrderBy(_=>Random.value);
            StrangeAdventureShuffledList.AddRange(tempArr);
        }
    }

    public void InitStepDifficultyConfig(params int[] indexArr)
    {
        // The list is cleared even for a final theme, so a final-theme level has 0 configs, and
        // its first step, index 0, counts as the final step.
        _runtimeStepDifficultyConfigArr = new List<StepDifficultyConfig>();
        if (ThemeSO.IsFinal)
        {
            return;
        }

        foreach (var index in indexArr)
        {
            // Each index picks a config from the theme's group by position; repeated indices add
            // the same config again, in argument order.
            var da = ThemeSO.StepDifficultyConfigGroup.AllStep[index];
            _runtimeStepDifficultyConfigArr.Add(da);
        }
    }

    public void GenerateNewStep()
    {
        // 生成数据
        var stepIndex = AllStep.Count;

        // stepIndex is the index the new step will get; it is final when it equals the number of
        // regular configs.
        var isFinalStep = stepIndex == _runtimeStepDifficultyConfigArr.Count;

        // The node the player is on, or null before the first TravelTo in this level.
        var runtimeMapNode = GetCurrentStep()?.GetCurrentMapNode();
        // The penultimate argument is the index of the last regular step, for example -1 when
        // there are no configs.
        var nodes = StepGenerator.GenerateStepData(
            stepIndex,
            AllStep,
            PassedNodes,
            runtimeMapNode,
            _runtimeStepDifficultyConfigArr.Count - 1,
            isFinalStep);

        // 生成物品

        TavernSystem.Instance.PrepareAllHeroGroup();

        // 生成结构
        var newStep = new RuntimeStep
        {
            AllNode = new List<RuntimeMapNode>(),
        };
        // Node indices inside the step follow the order StepGenerator returns.
        for (var i = 0; i < nodes.Count; i++)
        {
            var node = nodes[i];
            // AllStep.Count still equals stepIndex here because newStep is added only at the end.
            var newMapNode = new RuntimeMapNode
            {
                MainNodeType = node.Main,
                SideNodeType = node.Side,
                StepIndex = AllStep.Count,
                ThisMapNodeIndexInStep = i,
                Guid = _guidCounter,
                PreviousNodes = new List<int>(),
                NextNodes = new List<int>(),
                State = MapNodeState.Enabled
            };
            _guidCounter++;
            // Fill runs after types, indices and Guid are set, so the filler sees them.
            _mapNodeFiller.Fill(newMapNode);
            newStep.AllNode.Add(newMapNode);
        }

        if (AllStep.Count >= 1)
        {
            // 关联上一层的节点
            var lastStep = AllStep[^1];
            // Links are complete in both directions: with 2 previous nodes and 3 new ones, each
            // previous node gets 3 NextNodes and each new node gets 2 PreviousNodes.
            foreach (var lastMapNode in lastStep.AllNode)
            {
                foreach (var currentMapNode in newStep.AllNode)
                {
                    lastMapNode.NextNodes.Add(currentMapNode.Guid);
                }
            }

            foreach (var currentMapNode in newStep.AllNode)
            {
                foreach (var lastMapNode in lastStep.AllNode)
                {
                    currentMapNode.PreviousNodes.Add(lastMapNode.Guid);
                }
            }
        }

        // Added last so AllStep[^1] above still referred to the previous step.
        AllStep.Add(newStep);
    }

    /// <summary>
    /// Does nothing before the first TravelTo. Marks the current node passed, then updates the
    /// run's counters; since this runs once per completed node, every counter counts completed
    /// nodes.
    /// </summary>
    public void CompleteCurrentMapNode()
    {
        var currentStep = GetCurrentStep();
        if (currentStep == null)
        {
            return;
        }
        var currentMapNode = GetCurrentStep().GetCurrentMapNode();
        currentMapNode.State = MapNodeState.DisabledPassed;
        PassedNodes.Add(currentMapNode);

        var run = RunManager.Instance.CurrentRun;
        // Keys are copied with ToList before the loop so values can be written while iterating.
        // Example: completing a Chef node sets Chef to 0 and adds 1 to the other seven.
        foreach (var sideNodeType in run.LastTimeBeenToSideNodeDic.Keys.ToList())
        {
            if (sideNodeType == currentMapNode.SideNodeType)
            {
                run.LastTimeBeenToSideNodeDic[sideNodeType] = 0;
            }
            else
            {
                run.LastTimeBeenToSideNodeDic[sideNodeType]++;
            }
        }

        foreach (var mapSideNodeType in run.LastTimeMeetSideNodeDic.Keys.ToList())
        {
            // Counts as met if any node in the completed step had this side type, including
            // abandoned ones.
            if (currentStep.AllNode.Any(node => node.SideNodeType == mapSideNodeType))
            {
                run.LastTimeMeetSideNodeDic[mapSideNodeType] = 0;
            }
            else
            {
                run.LastTimeMeetSideNodeDic[mapSideNodeType]++;
            }
        }

        if (currentMapNode.MainNodeType == MapMainNodeType.Tree)
        {
            run.LastTimeBeenToTree = 0;
        }
        else
        {
            run.LastTimeBeenToTree++;
        }

        // Same rule for the tree: seen means any node of the completed step was a Tree.
        if (currentStep.AllNode.Any(node => node.MainNodeType == MapMainNodeType.Tree))
        {
            run.LastTimeMeetTree = 0;
        }
        else
        {
            run.LastTimeMeetTree++;
        }

        if (currentMapNode.MainNodeType != MapMainNodeType.Boss)
        {
            run.HowManyNonBossCombatPassed++;
        }
    }

    /// <summary>
    /// Jumps to the target node's step by its StepIndex, marks the node DisableStay and every other
    /// node of that step DisabledAbandoned; nodes of other steps keep their state. The tavern
    /// system gets the node's index in its step for a Tavern node, otherwise -1.
    /// </summary>
    public void TravelTo(RuntimeMapNode targetMapNode)
    {
        CurrentStepIndex = targetMapNode.StepIndex;
        GetCurrentStep().CurrentMapNodeIndex = targetMapNode.ThisMapNodeIndexInStep;
        var currentNode = GetCurrentStep().GetCurrentMapNode();
        currentNode.State = MapNodeState.DisableStay;

        foreach (var runtimeMapNode in GetCurrentStep().AllNode)
        {
            if (runtimeMapNode != currentNode)
            {
                runtimeMapNode.State = MapNodeState.DisabledAbandoned;
            }
        }

        if (currentNode.MainNodeType == MapMainNodeType.Tavern)
        {
            TavernSystem.Instance.ConfirmHeroGroup(currentNode.ThisMapNodeIndexInStep);
        }
        else
        {
            TavernSystem.Instance.ConfirmHeroGroup(-1);
        }

        CombatEventSystem.Instance.EndEvents();
        HyAnalytics.HandleClickMapNode(targetMapNode.MainNodeType, targetMapNode.SideNodeType);
    }
}

/// <summary>
/// CurrentMapNodeIndex stays -1 until TravelTo picks a node in this step.
/// </summary>
public class RuntimeStep
{
    public List<RuntimeMapNode> AllNode;
    public int CurrentMapNodeIndex = -1;

    public RuntimeMapNode GetCurrentMapNode()
    {
        if (CurrentMapNodeIndex == -1)
        {
            return null;
        }
        return AllNode[CurrentMapNodeIndex];
    }
}

/// <summary>
/// PreviousNodes and NextNodes hold Guids of linked nodes, not positions in AllNode.
/// </summary>
public class RuntimeMapNode
{
    public int Guid;
    public MapMainNodeType MainNodeType;
    public MapSideNodeType SideNodeType;
    public int StepIndex;
    public int ThisMapNodeIndexInStep;

    public List<int> PreviousNodes;
    public List<int> NextNodes;

    public MapNodeState State;

    // combat
    public GameObject StagePrefab;
    public List<CombatTribe> WaveTribesPool;
    public List<CombatTribe> GuestTribePool;

    // adventure
    public StaticDataAdventure AdvSo;
    public int AdventureDifficultyLevel;

    // pickAndSpawn
    public List<PickSpawnWrapper> PickSpawnWrappers;

    // tavern
    public List<StaticDataHero> TavernHero;

    // wbChallenge
    public StaticDataHero WbChallengeHero;
}
