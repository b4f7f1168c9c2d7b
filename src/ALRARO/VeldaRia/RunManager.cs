/*
 * Holds the current run as a scene-wide singleton. InitRun builds the runtime run from a HyRun
 * asset. Each stage-start event then completes the current map node and moves on to either the
 * next step or the next level. DestroyRun drops the run, after which GetCurrentLevel and
 * GetCurrentMapNode return null. GetCurrentStepData and GetNextStepData expect a run with a
 * current level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using ALRAROTools.Runtime;

namespace ALRARO.VeldaRia
{
    public class RunManager : MonoBehaviour
    {
        public static RunManager Instance { get; private set; }

        [Serializable]
        public class RunPath
        {
            public HyRun[] AllRun;
        }

        public RunPath[] AllRunPath;

        [FormerlySerializedAs("Round0Level")]
        public HyRun FinalRun1;

        [FormerlySerializedAs("Round1Level")]
        public HyRun FinalRun2;

        public HyRun DifficultyRun;
        public HyRun DifficultyProRun;

        private Dictionary<string, bool> _stateByRunName;

        private RuntimeRun _currentRun;
        public RuntimeRun CurrentRun => _currentRun;

        public RuntimeLevel GetCurrentLevel()
        {
            if (_currentRun == null)
            {
                return null;
            }

            return _currentRun.GetCurrentLevel();
        }

        public RuntimeStep GetCurrentStepData()
        {
            return _currentRun.GetCurrentLevel().GetCurrentStep();
        }

        public RuntimeStep GetNextStepData()
        {
            return _currentRun.GetCurrentLevel().GetNextStep();
        }

        public RuntimeMapNode GetCurrentMapNode()
        {
            if (_currentRun == null)
            {
                return null;
            }

            if (_currentRun.GetCurrentLevel() == null)
            {
                return null;
            }

            // Each link from run to level to step is checked, so any missing one yields null
            // instead of an exception.
            if (_currentRun.GetCurrentLevel().GetCurrentStep() == null)
            {
                return null;
            }

            return _currentRun.GetCurrentLevel().GetCurrentStep().GetCurrentMapNode();
        }

        #region Life

        private void Awake()
        {
            // The last RunManager to wake becomes Instance. The listener is removed again in
            // OnDestroy.
            Instance = this;
            EventChannelBus.Lib.OnStageSekiroStart.AddListener(OnSekiroStart);
        }

        private void OnDestroy()
        {
            EventChannelBus.Lib.OnStageSekiroStart.RemoveListener(OnSekiroStart);
        }

        #endregion

        #region Run

        public void InitRun(HyRun runSO)
        {
            // 1. 初始化 Run
            _currentRun = new RuntimeRun()
            {
                RunSO = runSO,
                AllLevel = new List<RuntimeLevel>(),
                WbChallengeShuffledList = new List<StaticDataHero>(),
            };

            // 2. 生成吴哥挑战的 Hero Shuffled List
            for (int i = 0; i < 10; i++)
            {
                // Each pass adds every hero in a fresh random order, so ten passes give a list ten
                // times the hero count.
                var list = DataStoreHero.AllHero.ToList().OrderBy(_ => UnityEngine.Random.value);
                _currentRun.WbChallengeShuffledList.AddRange(list);
            }

            // 3. 生成各层关卡信息
            var arrangedAllLevel = runSO.AllWrapper;
            foreach (var wrapper in arrangedAllLevel)
            {
                HyTheme theme = wrapper.Theme;
                // One RuntimeLevel per wrapper, in the asset's order, each holding its theme and
                // step difficulty indices.
                RuntimeLevel level = new RuntimeLevel
                {
                    ThemeSO = theme
                };
                level.InitStepDifficultyConfig(wrapper.StepDifficultyIndexArr);
                _currentRun.AllLevel.Add(level);
            }

            // 4. 生成第一层的 Step
            _currentRun.GenerateNewLevel();
        }

        public void DestroyRun()
        {
            // OnSekiroStart expects a run, so stage-start events need InitRun to be called again
            // first.
            _currentRun = null;
        }

        #endregion


        /// <summary>
        /// Completing the node first lets IsFinish take it into account.
        /// </summary>
        private void OnSekiroStart(EventChannelSO eventChannelSO)
        {
            // 1. 占地图
            _currentRun.GetCurrentLevel().CompleteCurrentMapNode();

            // 2. 生成新 Step
            if (_currentRun.GetCurrentLevel().IsFinish())
            {
                // When the finished level is the last one, no new step or level is generated.
                if (!_currentRun.IsInLastLevel())
                {
                    _currentRun.GenerateNewLevel();
                }
            }
            else
            {
                // An unfinished level gets its next step.
                _currentRun.GetCurrentLevel().GenerateNewStep();
            }
        }
    }
}
