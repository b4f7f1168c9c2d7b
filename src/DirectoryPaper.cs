/*
 * Drives a directory screen for choosing runs. Setup first collects any unlock-quest rewards that
 * are ready, then builds the first two pages, shows page 0, wires the tab toggles to page
 * switching and locks the second tab until the third final boss has a kill. Node clicks from the
 * pages arrive through ClickNode, which plays a sound and starts a coroutine that spawns a fading,
 * growing copy of the node icon and then raises OnFinish with the node's run. The shared
 * _ignoreClick flag blocks further node clicks from the start of that coroutine until setup or
 * ResetIgnoreClick clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _VeldaRia.Scripts;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;
using WbtTree = ALRARO.WbtTree;
using LANVIREXCommon;
using DG.Tweening;

public class DirectoryPaper : MonoBehaviour
{
    public Image ClickEffectPrefab;
    public float ClickIconEffectScale = 10f;
    public float ClickIconEffectDuration = 0.7f;
    public GameObject[] Pages;

    public event Action<HyRun> OnFinish;

    /// <summary>
    /// Set when a node click starts its effect, and cleared only by SetupDirectoryContent or
    /// ResetIgnoreClick.
    /// </summary>
    private bool _ignoreClick;
    public Toggle[] TabToggleArr;

    private void RefreshQuest()
    {
        // Gathers every run of every path plus both final runs, then collects the reward for each
        // run whose unlock quest exists and is ready.
        List<HyRun> allRuns = new List<HyRun>();
        foreach (var runPath in RunManager.Instance.AllRunPath)
        {
            allRuns.AddRange(runPath.AllRun);
        }

        allRuns.Add(RunManager.Instance.FinalRun1);
        allRuns.Add(RunManager.Instance.FinalRun2);

        foreach (HyRun run in allRuns)
        {
            StaticDataQuest unlockQuest = LockUtil.GetUnlockQuest(run);
            if (unlockQuest)
            {
                if (QuestSystem.Instance.CanCollectReward(unlockQuest))
                {
                    QuestSystem.Instance.CollectReward(unlockQuest);
                }
            }
        }
    }

    public void SetupDirectoryContent()
    {
        RefreshQuest();

        Pages[0].GetComponent<DirectoryPaperPage0>().Setup();
        Pages[1].GetComponent<DirectoryPaperPage1>().Setup();

        // Only page 0 stays active after setup, and ShowPage applies the same rule for any index.
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].SetActive(i == 0);
        }

        for (int i = 0; i < TabToggleArr.Length; i++)
        {
            Toggle toggle = this.TabToggleArr[i];
            // Copies the loop index so each listener keeps its own page number instead of the
            // final value of i.
            int temp = i;
            toggle.onValueChanged.AddListener(b =>
            {
                if (b)
                {
                    this.ShowPage(temp);
                }
            });
        }

        StatisticRuntimeEnemy runtime = StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>();
        StaticDataEnemy enemy = DataStoreEnemy.GetEnemy(StaticDataPkEnemy.FinalBoss3);
        // The second tab opens only once the third final boss has been killed at least once.
        bool unlock = runtime.GetEnemyKillCount(enemy) > 0;

        for (int i = 0; i < TabToggleArr.Length; i++)
        {
            ToggleLock toggleLock = TabToggleArr[i].GetComponent<ToggleLock>();
            switch (i)
            {
                case 0:
                    toggleLock.SetLock(false);
                    break;
                case 1:
                    toggleLock.SetLock(!unlock);
                    break;
                case 2:
                    // The third toggle's lock state is left as it is.
                    continue;
                default:
                    Debug.LogError("impossible");
                    break;
            }
        }

        _ignoreClick = false;
    }

    public void ShowPage(int index)
    {
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].SetActive(i == index);
        }
    }

    public void ResetIgnoreClick()
    {
        this._ignoreClick = false;
    }

    public void ClickNode(DirectoryNodeController node)
    {
        if (_ignoreClick)
        {
            return;
        }

        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BUTTON0);
        StartCoroutine(AfterChoosingNode_Co(node));
    }

    private IEnumerator AfterChoosingNode_Co(DirectoryNodeController nodeController)
    {
        this._ignoreClick = true;

        Image image = Instantiate(ClickEffectPrefab, nodeController.transform.position, Quaternion.identity,
            nodeController.transform.parent);
        image.sprite = nodeController.ActiveIconRenderer.sprite;
        WbtDOTween.DOFade(WbtTree.ScaleType.General, image, 0f, ClickIconEffectDuration);
        WbtDOTween.DOScale(WbtTree.ScaleType.General, image.transform, ClickIconEffectScale * Vector3.one, ClickIconEffectDuration).SetEase(Ease.OutQuart);

        // OnFinish fires halfway through the icon effect, so the next step starts while the fade
        // and scale are still running.
        yield return WbtTree.WaitForSeconds(ClickIconEffectDuration / 2f, WbtTree.ScaleType.General);

        OnFinish?.Invoke(nodeController.RunSO);
    }
}
