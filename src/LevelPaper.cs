/*
 * Builds and runs the level map panel from the run manager's current level. SetupLevelContent
 * clears the old nodes and lines and lays out one column of node controllers per step. It then
 * places the player icon HlbRt and scrolls the container to the current step. It draws bold lines
 * along the passed path and thin lines from the icon to each enabled node. Clicking a node travels
 * there, animates a click effect and the icon, and starts the battle transition. Further clicks
 * stay blocked until SetupLevelContent runs again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _VeldaRia.Runtime;
using _VeldaRia.Scripts;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class LevelPaper : MonoBehaviour
{
    public FriendPanel FriendPanel;
    public MapNodePreviewPanel PreviewPanel;

    public RectTransform Container;
    public RectTransform HlbRt;
    
    // 起始点信息   
    public Sprite StartFireIcon;
    public Sprite StartBossLoseIcon;
    public Image StartPointImage;

    public Button ReturnButton;

    public LevelProgressContainer LevelProgressContainer;

    public Image DecoratorUp;
    public Image DecoratorBottomRight;
    public Image DecoratorBottom;
    
    public MapNodeController MapNodePrefab;
    public UiLineController LinePrefab;
    public Image ClickEffectPrefab;
    public float HlbIconMoveDuration = 0.3f;
    public float ClickIconEffectScale = 10;
    public float ClickIconEffectDuration = 0.7f;

    /// <summary>
    /// Horizontal distance between step columns, and also the amount the container scrolls per
    /// step.
    /// </summary>
    public float StepWidthInterval = 100;

    /// <summary> 存储所有节点控制器 </summary>
    private readonly List<MapNodeController> _allNodeController = new List<MapNodeController>();
    
    public event Action OnReturn;

    /// <summary>
    /// Set by a node choice or by the return button, and cleared only at the end of
    /// SetupLevelContent, so each setup accepts at most one choice.
    /// </summary>
    private bool _ignoreClick = false;

    private void Awake()
    {
        ReturnButton.onClick.AddListener(OnClickReturnButton);
    }

    private void OnDestroy()
    {
        ReturnButton.onClick.RemoveListener(OnClickReturnButton);
    }

    private void OnClickReturnButton()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BUTTON1);
        _ignoreClick = true;
        OnReturn?.Invoke();
    }

    public void SetupLevelContent()
    {
        var allSteps = RunManager.Instance.GetCurrentLevel().AllStep;

        // 设置起始点图标
        if (RunManager.Instance.GetCurrentLevel().CurrentStepIndex == -1)
        {
            // The start icon changes only at step index -1, before any node is taken: the fire
            // icon in the first level, the boss-lose icon in any other level.
            var isFirstLevel = RunManager.Instance.CurrentRun.CurrentLevelIndex == 0;
            StartPointImage.sprite = isFirstLevel ? StartFireIcon : StartBossLoseIcon;
        }

        _allNodeController.Clear();

        // 销毁不需要的节点
        foreach (Transform child in Container)
        {
            // HlbRt and the start image are kept and reused; every other child, including old
            // nodes and lines, is destroyed.
            if (child != HlbRt && child != StartPointImage.transform)
            {
                Destroy(child.gameObject);
            }
        }
        
        for (var stepIndex = 0; stepIndex < allSteps.Count; stepIndex++)
        {
            var runtimeStep = allSteps[stepIndex];
            // Example: step 3 with an interval of 100 sits at x = 300.
            var stepX = stepIndex * StepWidthInterval;
            
            // 计算当前层级主节点的位置
            var allNodeInCurrentStep = runtimeStep.AllNode;
            for (var i = 0; i < allNodeInCurrentStep.Count; i++)
            {
                var node = allNodeInCurrentStep[i];
                Vector2 position;
                if (allNodeInCurrentStep.Count == 1)
                {
                    position = new Vector2(stepX, 0);
                }
                else
                {
                    // Several nodes spread evenly over a fixed height. Example: 3 nodes use height
                    // 120 and a gap of 60, giving y = -60, 0, 60. 2 nodes use height 80 and a gap
                    // of 80, giving y = -40, 40.
                    var stepContentHeight = GetStepContentHeightByMainNodeCount(allNodeInCurrentStep.Count);
                    var intervalY = stepContentHeight / (allNodeInCurrentStep.Count - 1);
                    var offsetY = -stepContentHeight * 0.5f + i * intervalY;
                    position = new Vector2(stepX, offsetY);
                }

                // 创建节点地图的物体
                var nodeController = Instantiate(MapNodePrefab, Container);
                nodeController.Setup(node, position, FriendPanel);
                nodeController.Refresh();
                nodeController.OnClick += OnNodeClick;
                nodeController.OnHoverChanged += OnNodeHoverChange;
                _allNodeController.Add(nodeController);
            }
        }
        
        // 建立连线
        var gonePassedMapNodes = RunManager.Instance.GetCurrentLevel().PassedNodes;
        // With no passed nodes the icon sits on the start point; otherwise it sits on the
        // controller of the last passed node, matched by Guid.
        if (gonePassedMapNodes.Count == 0)
        {
            // 当没有走过的路时 那么赫老冰就在出生点
            HlbRt.transform.position = StartPointImage.transform.position;
        }
        else
        {
            // 赫老冰在最终点
            var lastNode = gonePassedMapNodes.Last();
            var nodeController = _allNodeController.Find(controller => controller.MapNode.Guid == lastNode.Guid);
            HlbRt.transform.position = nodeController.transform.position;
        }
        
        // 移动地图位置
        var currentStep = RunManager.Instance.GetCurrentLevel().CurrentStepIndex;
        // Shifts the content left by one interval per step, so the current step column sits where
        // step 0 was; at index -1 it shifts right by one interval.
        Container.anchoredPosition = new Vector2(currentStep * -StepWidthInterval, 0);
        // Keeps the icon drawn above the nodes that were added after it.
        HlbRt.SetAsLastSibling();

        for (var i = 0; i < gonePassedMapNodes.Count; i++)
        {
            // Bold lines join each passed node to the one before it.
            if (i != 0)
            {
                var lastNode = gonePassedMapNodes[i - 1];
                var currentNode = gonePassedMapNodes[i];
                var nodeController = _allNodeController.Find(controller => controller.MapNode.Guid == lastNode.Guid);
                var pointController = _allNodeController.Find(controller => controller.MapNode.Guid == currentNode.Guid);
                CreateLine(nodeController.transform, pointController.transform, true);
            }
            
            // 处理末端节点与当前所处位置的关系
            if (i == gonePassedMapNodes.Count - 1)
            {
                // The last passed node is also joined to the node the run currently stays on.
                var lastNode = gonePassedMapNodes[i];
                var currentStayNode = RunManager.Instance.GetCurrentMapNode();
                var nodeController = _allNodeController.Find(controller => controller.MapNode.Guid == lastNode.Guid);
                var pointController = _allNodeController.Find(controller => controller.MapNode.Guid == currentStayNode.Guid);
                CreateLine(nodeController.transform, pointController.transform, true);
            }
        }
        
        // 建立与赫老冰的关系
        foreach (var controller in _allNodeController)
        {
            // Thin lines run from the icon to every node in the Enabled state.
            if (controller.MapNode.State != MapNodeState.Enabled) continue;
            CreateLine(HlbRt.transform, controller.transform, false);
        }
        
        // 建立与出生点的关系
        if (gonePassedMapNodes.Count > 0)
        {
            // A bold line joins the start point to the first passed node.
            var node = gonePassedMapNodes[0];
            var nodeController = _allNodeController.Find(controller => controller.MapNode.Guid == node.Guid);
            CreateLine(StartPointImage.transform, nodeController.transform, true);
        }
        
        // Setup self

        var isInBattle = BattleLogic.Instance.TryGetLobbyOnCurrentState();
        // The return button is shown only when TryGetLobbyOnCurrentState reports true.
        ReturnButton.gameObject.SetActive(isInBattle);
        
        LevelProgressContainer.Refresh();

        _ignoreClick = false;


        var runtimeRun = RunManager.Instance.CurrentRun;
        // Decorator sprites come from the current level's theme.
        DecoratorUp.sprite = runtimeRun.GetCurrentLevel().ThemeSO.MapPanelDecoratorUp;
        DecoratorBottom.sprite = runtimeRun.GetCurrentLevel().ThemeSO.MapPanelDecoratorBottom;
        DecoratorBottomRight.sprite = runtimeRun.GetCurrentLevel().ThemeSO.MapPanelDecoratorBottomRight;
    }

    /// <summary>
    /// Uses anchored positions, so both ends must be RectTransforms under Container, like the line
    /// itself. Moving the line to first sibling keeps it behind the nodes and the icon.
    /// </summary>
    private void CreateLine(Transform start, Transform end, bool bold)
    {
        var line = Instantiate(LinePrefab, Container);
        var startRt = (RectTransform)start.transform;
        var endRt = (RectTransform)end.transform;
        line.SetPositions(startRt.anchoredPosition, endRt.anchoredPosition);
        line.SetBold(bold);
        line.transform.SetAsFirstSibling();
    }

    private void OnNodeClick(MapNodeController mapNodeController)
    {
        if (_ignoreClick)
        {
            return;
        }
        
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BUTTON0);
        StartCoroutine(AfterChoosingNode_Co(mapNodeController));
    }
    
    private void OnNodeHoverChange(MapNodeController mapNodeController, bool hover)
    {
        if (hover)
        {
            PreviewPanel.SetMapNode(mapNodeController.MapNode);
            // The preview is always filled and placed, but it is shown only when the Bad_Map
            // combat event is absent.
            if (!CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Map))
            {
                PreviewPanel.Show(true);
            }
            
            PreviewPanel.SetPos(mapNodeController.transform.position);
        }
        else
        {
            PreviewPanel.Show(false);
        }
    }
    
    /// <summary>
    /// Blocks clicks and travels the run to the chosen node. It then plays a copy of the node's
    /// icon that fades to 0 while scaling to ClickIconEffectScale, and moves the player icon onto
    /// the node.
    /// </summary>
    private IEnumerator AfterChoosingNode_Co(MapNodeController nodeController)
    {
        FriendPanel.SetIgnoreHide(true);
        _ignoreClick = true;
        RunManager.Instance.GetCurrentLevel().TravelTo(nodeController.MapNode);

        var icon = Instantiate(ClickEffectPrefab, nodeController.transform.position, Quaternion.identity, Container);
        icon.sprite = nodeController.MainIconRenderer.sprite;
        WbtDOTween.DOFade(WbtTree.ScaleType.General, icon, 0, ClickIconEffectDuration);
        WbtDOTween.DOScale(WbtTree.ScaleType.General, icon.transform, Vector3.one * ClickIconEffectScale, ClickIconEffectDuration).SetEase(Ease.OutQuart);

        var anchoredPosition = ((RectTransform)nodeController.transform).anchoredPosition;
        WbtDOTween.DOAnchorPos(WbtTree.ScaleType.General, HlbRt, anchoredPosition, HlbIconMoveDuration, false);
        // The battle transition waits for the icon move; WaitForSeconds runs on Unity's scaled
        // time.
        yield return new WaitForSeconds(HlbIconMoveDuration);
        
        // The friend panel stays up through the transition call and is released and faded out only
        // afterwards.
        BattleLogic.Instance.TransitionTo(nodeController.MapNode);

        FriendPanel.SetIgnoreHide(false);
        FriendPanel.ToFadeOutState();

        yield return new WaitForSeconds(0.3f);
        
        // With default values the waits total 0.6 s against a 0.7 s click effect, so DOKill stops
        // any remaining tween before the icon is destroyed.
        icon.transform.DOKill();
        Destroy(icon.gameObject);
    }

    /// <summary>
    /// Any count other than two gets 120; SetupLevelContent calls this only for two or more nodes.
    /// </summary>
    private float GetStepContentHeightByMainNodeCount(int mainNodeCount)
    {
        if (mainNodeCount == 2)
        {
            return 80;
        }

        return 120;
    }
}
