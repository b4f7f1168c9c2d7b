/*
 * A debug asset that jumps straight into a chosen combat node, and only in play mode. It
 * initializes the run, generates LevelIndex more levels and rebuilds the current level as a single
 * fresh step. It then rewrites that step's first map node as an adventure or a normal combat
 * according to Override. Finally it travels to the node, queues the listed combat events and
 * transitions the battle to it.
 */
using System.Linq;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using ALRARO.VeldaRia;

[CreateAssetMenu(menuName = "Config / Debug Combat")]
public class HyDebugCombatSO : ScriptableObject
{
    public enum OverrideType
    {
        None,
        AsAdventure,
        AsNormal,
    }
    /// <summary>
    /// None leaves the generated node unchanged.
    /// </summary>
    public OverrideType Override = OverrideType.AsNormal;
    
    public HyRun RunSO;
    public int LevelIndex;
    public StaticDataCombatEvent[] CombatEventsToBeHappen;
    public MapSideNodeType MapSideNodeType;
    public StaticDataAdventure Adventure;
    public int AdventureDifficultyLevel;
    
    [Space]
    public MapMainNodeType MapMainNodeType = MapMainNodeType.Gold;
    public CombatTribe[] WaveGroupPool;
    public CombatTribe[] GuestTribePool;
    public StaticDataHero WbChallengeHero;
    public PickSpawnWrapper[] PickSpawnWrappers;
    
    public void DebugStart()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        
        Debug.Log("调试加载关卡 "+ name);
        RunManager.Instance.InitRun(RunSO);

        // For example, LevelIndex 2 calls GenerateNewLevel twice after InitRun.
        for (int i = 0; i < LevelIndex; i++)
        {
            RunManager.Instance.CurrentRun.GenerateNewLevel();
        }

        var level = RunManager.Instance.GetCurrentLevel();
        // Replacing every step with one new step makes the node come from a clean step at index 0.
        level.AllStep.Clear();
        level.GenerateNewStep();
        level.CurrentStepIndex = 0;
        level.GetCurrentStep().CurrentMapNodeIndex = 0;
        var node = level.GetCurrentStep().GetCurrentMapNode();


        if (Override == OverrideType.AsAdventure)
        {
            node.MainNodeType = MapMainNodeType;
            node.SideNodeType = MapSideNodeType;
            // Adventure must be set in this mode; the stage prefab and picks are taken from it.
            node.StagePrefab = Adventure.StagePrefab;
            node.AdvSo = Adventure;
            node.AdventureDifficultyLevel = AdventureDifficultyLevel;
            node.PickSpawnWrappers = Adventure.Picks.ToList();
            node.WaveTribesPool = null;
            node.GuestTribePool = null;
            node.WbChallengeHero = null;
        }
        else if (Override == OverrideType.AsNormal)
        {
            node.MainNodeType = MapMainNodeType;
            node.SideNodeType = MapSideNodeType;
            // -1 marks the node as having no adventure difficulty.
            node.AdventureDifficultyLevel = -1;
            node.AdvSo = null;
            // A random normal stage prefab is drawn from the level's theme.
            node.StagePrefab = RandomUtil.RandomPick(level.ThemeSO.NormalCombatStagePrefabs);
            // ToList builds new lists, so later changes to the node don't alter the asset's
            // arrays. These arrays must be non-null in this mode.
            node.WaveTribesPool = WaveGroupPool.ToList();
            node.GuestTribePool = GuestTribePool.ToList();
            node.WbChallengeHero = WbChallengeHero;
            node.PickSpawnWrappers = PickSpawnWrappers.ToList();
        }
        

        // The travel happens before events are queued and the battle transition runs.
        level.TravelTo(node);
        
        if (CombatEventsToBeHappen != null)
        {
            foreach (var combatEvent in CombatEventsToBeHappen)
            {
                // Each event is prepared with its own first available lifetime.
                var lifeTime = combatEvent.GetFirstAvailableLifeTime();
                CombatEventSystem.Instance.PrepareNewEvent(combatEvent, lifeTime);
            }
        }
        
        
        
        // 进入战斗
        BattleLogic.Instance.TransitionTo(node);
    }
}
