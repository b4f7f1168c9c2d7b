/*
 * Builds the first directory page. It lays out one row of run nodes per run path, spaced at a
 * fixed interval from that path's socket origin, draws arrow lines from a start socket through
 * each row, and places two final-run nodes at their own sockets. Each node's state comes from the
 * lock data, and its click and hover events are subscribed here. Clicks are forwarded to
 * DirectoryPaper, and hovering a row node bolds the arrows leading from the start to it. Three
 * lock/unlock object pairs show whether each target enemy has ever been killed.
 */
using System.Collections.Generic;
using _VeldaRia.Scripts;
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class DirectoryPaperPage0 : MonoBehaviour
{
    public DirectoryPaper DirectoryPaper;

    public StaticDataEnemy LockTarget0;
    public StaticDataEnemy LockTarget1;
    public StaticDataEnemy LockTarget2;

    public DirectoryNodeController NodePrefab;
    public RectTransform Container;
    public RectTransform StartSocket;
    public RectTransform FinalSocket1;
    public RectTransform FinalSocket2;

    public GameObject Lock0;
    public GameObject Lock1;
    public GameObject Lock2;
    public GameObject UnLock0;
    public GameObject UnLock1;
    public GameObject UnLock2;

    public float NodeIntervalDistance = 100f;

    /// <summary>
    /// Indexed by run-path position, so it needs at least as many entries as RunManager has run
    /// paths.
    /// </summary>
    public RectTransform[] NodeSocketOrigin;
    /// <summary>
    /// The outer index is the run path and the inner index is the node's position along it. Final
    /// nodes are not stored here.
    /// </summary>
    private List<List<DirectoryNodeController>> _allNode = new();
    /// <summary>
    /// Parallel to _allNode: line j of a row ends at node j of the same row.
    /// </summary>
    private List<List<UiLineController>> _allLine = new();

    public UiLineController ArrowPrefab;

    public void Setup()
    {
        RunManager.RunPath[] allRuns = RunManager.Instance.AllRunPath;

        // 生成各列
        for (int x = 0; x < allRuns.Length; x++)
        {
            List<DirectoryNodeController> nodes = new List<DirectoryNodeController>();
            RunManager.RunPath runPath = allRuns[x];
            Vector2 nodeSocketOriginAnchoredPosition = this.NodeSocketOrigin[x].anchoredPosition;
            // 创建节点
            for (int i = 0; i < runPath.AllRun.Length; i++)
            {
                // 排列节点位置
                Vector2 nodePos = nodeSocketOriginAnchoredPosition + i * this.NodeIntervalDistance * Vector2.right;
                HyRun run = runPath.AllRun[i];
                DirectoryNodeController node = Instantiate(NodePrefab, this.Container);
                this.SetupNode(node, nodePos, run);

                nodes.Add(node);
            }

            _allNode.Add(nodes);
        }

        // 生成连接各节点的箭头
        foreach (List<DirectoryNodeController> directoryNodeControllers in this._allNode)
        {
            List<UiLineController> lines = new List<UiLineController>();
            for (int i = 0; i < directoryNodeControllers.Count; i++)
            {
                // The first node links from the shared start socket, and every later node links
                // from its predecessor.
                if (i == 0)
                {
                    // 开头处
                    UiLineController line = this.CreateLine(this.ArrowPrefab, this.StartSocket.transform, directoryNodeControllers[i].transform);
                    lines.Add(line);
                    continue;
                }

                UiLineController uiLineController = this.CreateLine(this.ArrowPrefab, directoryNodeControllers[i-1].transform, directoryNodeControllers[i].transform);
                lines.Add(uiLineController);
            }
            
            this._allLine.Add(lines);
        }

        // 创建终末节点
        HyRun finalRun1 = RunManager.Instance.FinalRun1;
        DirectoryNodeController finalNode1 = Instantiate(NodePrefab, this.Container);
        this.SetupNode(finalNode1, this.FinalSocket1.anchoredPosition, finalRun1);
        
        DirectoryNodeController finalNode2 = Instantiate(NodePrefab, this.Container);
        this.SetupNode(finalNode2, this.FinalSocket2.anchoredPosition, RunManager.Instance.FinalRun2);

        StatisticRuntimeEnemy runtime = StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>();
        // A target counts as locked while its kill count is zero, and each lock object and its
        // unlock counterpart are always set to opposite states.
        bool lock0 = runtime.GetEnemyKillCount(this.LockTarget0) == 0;
        bool lock1 = runtime.GetEnemyKillCount(this.LockTarget1) == 0;
        bool lock2 = runtime.GetEnemyKillCount(this.LockTarget2) == 0;
        this.Lock0.SetActive(lock0);
        this.UnLock0.SetActive(!lock0);
        this.Lock1.SetActive(lock1);
        this.UnLock1.SetActive(!lock1);
        this.Lock2.SetActive(lock2);
        this.UnLock2.SetActive(!lock2);
    }

    private void OnHoverChanged(DirectoryNodeController hoverNode, bool hover)
    {
        // Every arrow is reset to thin first, so leaving a node or hovering a final node ends with
        // no bold arrows.
        foreach (List<UiLineController> uiLineControllers in this._allLine)
        {
            foreach (UiLineController uiLineController in uiLineControllers)
            {
                uiLineController.SetBold(false);
            }
        }

        int findI = -1;
        int findJ = -1;
        for (int i = 0; i < this._allNode.Count; i++)
        {
            List<DirectoryNodeController> directoryNodeControllers = this._allNode[i];
            for (int j = 0; j < directoryNodeControllers.Count; j++)
            {
                if (hoverNode == directoryNodeControllers[j])
                {
                    findI = i;
                    findJ = j;
                }
            }
        }

        // Final nodes are not in _allNode, so hovering them stops here after the reset.
        if (findI == -1 && findJ == -1)
        {
            return;
        }

        if (hover)
        {
            for (int i = 0; i < this._allLine.Count; i++)
            {
                if (i == findI)
                {
                    // 在此列
                    List<UiLineController> lines = this._allLine[i];
                    for (int j = 0; j < lines.Count; j++)
                    {
                        // Bolds arrows 0 through findJ of the hovered row, which is the chain from
                        // the start socket to the hovered node; hovering the third node bolds
                        // three arrows.
                        if (j <= findJ)
                        {
                            lines[j].SetBold(true);
                        }
                    }
                }
            }
        }
    }

    private void SetupNode(DirectoryNodeController node, Vector2 nodeAnchoredPos, HyRun run)
    {
        // Starts Active. Only runs that need unlocking can become ComingSoon or Lock, and
        // ComingSoon takes priority over the locked check.
        node.SetState(DirectoryNodeController.StateEnum.Active);
        if (DataStoreLock.IsUnlockRequired(run))
        {
            if (DataStoreLock.GetLock(run).ComingSoon)
            {
                node.SetState(DirectoryNodeController.StateEnum.ComingSoon);
            }
            else if (LockSystem.Instance.IsEntityLocked(run))
            {
                node.SetState(DirectoryNodeController.StateEnum.Lock);
            }
        }

        node.Setup(run, nodeAnchoredPos);
        node.OnClick += OnClick;
        node.OnHoverChanged += OnHoverChanged;
    }

    private void OnClick(DirectoryNodeController controller)
    {
        this.DirectoryPaper.ClickNode(controller);
    }

    private UiLineController CreateLine(UiLineController prefab, Transform start, Transform end)
    {
        UiLineController line = Instantiate(prefab, this.Container);
        
        RectTransform rectTransform0 = (RectTransform)start.transform;
        RectTransform rectTransform1 = (RectTransform)end.transform;
        // Both transforms must be RectTransforms or the cast throws. Positions are copied once, so
        // the line does not follow later node moves.
        line.SetPositions(rectTransform0.anchoredPosition, rectTransform1.anchoredPosition);
        line.SetBold(false);
        // Moving the line to the first sibling draws it behind the nodes in Container.
        line.transform.SetAsFirstSibling();
        
        return line;
    }
}
