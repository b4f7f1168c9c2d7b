/*
 * Runs the lobby's on-screen tutorial checklist. Base steps are built once in Awake, and weapon
 * steps are rebuilt each time the weapon-changed event arrives; all of them are LobbyTutorialStep
 * children of Group. Tab switches between the collapsed TabPart hint and the expanded list, and
 * the steps react to their events only while the list is expanded. Each finished step raises the
 * finish-step event, which this class answers by checking the whole list. The first time every
 * step is done, it spawns an ammo pick and sets TutorialDone, which is written to save data.
 * Update fades the panel through a small state machine and hides it while the friend panel is up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class LobbyTutorial : MonoBehaviour, ISaver<HySaveDataV1>
{
    /// <summary>
    /// Chooses the fade target in Update. IntermissionStarted is final, because nothing sets the
    /// state back once the intermission event arrives.
    /// </summary>
    private enum StateEnum
    {
        Normal,

        AllDone,

        IntermissionStarted
    }

    [Serializable]
    public class StepPack
    {
        public StaticDataWeapon WeaponData;

        /// <summary>
        /// Keeps data serialized under the old field name loading into StepArr.
        /// </summary>
        [FormerlySerializedAs("BaseMove")]
        public Step[] StepArr;
    }

    [Serializable]
    public class Step
    {
        public string LocalizationKey;

        /// <summary>
        /// The step counts as done when this channel is triggered while the step is active.
        /// </summary>
        public EventChannelSO EventSO;

        public InputActionReference InputAction;
    }

    public RectTransform TabPart;

    private CanvasGroup _tabPartCanvasGroup;

    public StepPack BasePack;

    public StepPack[] WeaponPack;

    public RectTransform Group;

    public GameObject StepTemplate;

    /// <summary>
    /// Starts true, so the list begins collapsed and its steps ignore their events until Tab is
    /// first pressed.
    /// </summary>
    private bool _tabHide = true;

    private List<LobbyTutorialStep> _baseStepList = new List<LobbyTutorialStep>();

    /// <summary>
    /// Replaced as a whole on each weapon change; the base list lasts for the object's lifetime.
    /// </summary>
    private List<LobbyTutorialStep> _weaponStepList = new List<LobbyTutorialStep>();

    private bool _friendPanelHide;

    private StateEnum _state;

    public static LobbyTutorial Instance { get; private set; }

    /// <summary>
    /// Loaded from and recorded to save data. Once true, it stops the TabPart pulse and the ammo
    /// reward.
    /// </summary>
    public bool TutorialDone { get; private set; }

    private CanvasGroup _canvasGroup;

    private DG.Tweening.Tweener _tabPartTween;

    private void Awake()
    {
        Instance = this;
        HySaveSystem.Instance.RegisterSaver(this);

        _canvasGroup = GetComponent<CanvasGroup>();
        _tabPartCanvasGroup = TabPart.GetComponent<CanvasGroup>();

        EventChannelBus.Lib.OnHlbWeaponChanged.AddListener(OnHlbWeaponChanged);
        EventChannelBus.Lib.OnIntermissionStart.AddListener(OnIntermissionStart);
        EventChannelBus.Lib.OnTutorialFinishStep.AddListener(OnTutorialFinishStep);
        EventChannelBus.Lib.OnPause.AddListener(OnPause);

        foreach (var step in BasePack.StepArr)
        {
            LobbyTutorialStep tutorialStep = CreateStep(step);
            _baseStepList.Add(tutorialStep);
        }

        // Starts transparent. Update then moves alpha toward its target at 5 per unit of
        // GeneralDeltaTime, so a full fade-in takes 0.2.
        _canvasGroup.alpha = 0;
    }

    private void Start()
    {
        // Shows the collapsed hint and hides the list, matching the initial _tabHide of true.
        TabPart.gameObject.SetActive(true);
        Group.gameObject.SetActive(false);

        _tabPartCanvasGroup.alpha = 1;
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbWeaponChanged.RemoveListener(OnHlbWeaponChanged);
        EventChannelBus.Lib.OnIntermissionStart.RemoveListener(OnIntermissionStart);
        EventChannelBus.Lib.OnTutorialFinishStep.RemoveListener(OnTutorialFinishStep);
        EventChannelBus.Lib.OnPause.RemoveListener(OnPause);

        _tabPartTween.Kill();
    }

    private void Update()
    {
        // Once the tutorial is done, the pulse is stopped and the scale reset, so TabPart rests at
        // normal size.
        if (TutorialDone && _tabPartTween != null)
        {
            _tabPartTween.Kill();
            _tabPartTween = null;
            TabPart.transform.localScale = Vector3.one;
        }

        // While the tutorial is not done, this keeps a looping 1.1x yoyo pulse of 0.25 on TabPart.
        // The null check stops a new tween being made every frame.
        if (!TutorialDone && _tabPartTween == null)
        {
            _tabPartTween = WbtDOTween.DOScale(WbtTree.ScaleType.General, TabPart, Vector3.one * 1.1f, 0.25f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }

        if (HyInputManager.GetKeyboardWasPressedThisFrame(Key.Tab))
        {
            _tabHide = !_tabHide;

            // Steps follow the expanded state, so completions only count while the list is
            // visible.
            _baseStepList.ForEach(step => step.Active = !_tabHide);
            _weaponStepList.ForEach(step => step.Active = !_tabHide);

            TabPart.gameObject.SetActive(_tabHide);
            Group.gameObject.SetActive(!_tabHide);

            if (_tabPartTween != null)
            {
                _tabPartTween.Kill();
                _tabPartTween = null;
                TabPart.transform.localScale = Vector3.one;
            }

            _tabPartCanvasGroup.alpha = 0.66f;
        }

        // A friend panel overrides the state machine and fades the tutorial out completely.
        _friendPanelHide = BattleLogic.Instance.HuangLaoBing.FriendChecker.CurrentFriendPanel;
        float targetAlpha;
        if (_friendPanelHide)
        {
            targetAlpha = 0;
        }
        else
        {
            // All returns true on an empty list, so with no weapon steps only the base steps
            // decide.
            bool allStepDone = _baseStepList.All(step => step.Finish) && _weaponStepList.All(step => step.Finish);
            // The state changes in the same frame allStepDone changes, but that frame still uses
            // the old state's alpha. For example, the frame the last step finishes targets 1, and
            // the next frame targets 0.5.
            switch (_state)
            {
                case StateEnum.Normal:

                    targetAlpha = 1f;

                    if (allStepDone)
                    {
                        _state = StateEnum.AllDone;
                    }

                    break;

                case StateEnum.AllDone:

                    targetAlpha = 0.5f;

                    if (!allStepDone)
                    {
                        _state = StateEnum.Normal;
                    }

                    break;

                case StateEnum.IntermissionStarted:

                    targetAlpha = 0;

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Alpha changes by at most 5*delta per frame. At delta 0.016 that is 0.08 per frame, so
        // going from 1 to 0.5 takes about 7 frames.
        _canvasGroup.alpha =
            Mathf.MoveTowards(_canvasGroup.alpha, targetAlpha, WbtTree.GeneralDeltaTime * 5);

        // Slides the panel 25 units down while wotou mode is on. The Lerp factor 15*delta is 0.24
        // at delta 0.016, which closes about a quarter of the remaining gap each frame.
        var wotouOn = WotouSystem.Instance.GetWotouMode();
        var rectTransform = (RectTransform)transform;
        rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition,
            wotouOn ? new Vector2(0, -25) : Vector2.zero,
            WbtTree.GeneralDeltaTime * 15);
    }

    private LobbyTutorialStep CreateStep(Step step)
    {
        if (!step.EventSO)
        {
            Debug.LogError("event channel so 未配置");
            return null;
        }

        // worldPositionStays false makes the entry take Group's local layout.
        var stepInstance = Instantiate(StepTemplate, Group.transform, false);
        var tutorialStep = stepInstance.GetComponent<LobbyTutorialStep>();
        // Setup must come before RefreshText, which reads the step data Setup stores. Active is
        // set after Setup because Setup resets it to false.
        tutorialStep.Setup(step);
        tutorialStep.RefreshText();
        tutorialStep.Active = !_tabHide;
        stepInstance.SetActive(true);

        return tutorialStep;
    }

    private void OnPause(EventChannelSO eventChannelSO)
    {
        var isPause = eventChannelSO.GetFirstParaValue<bool>();
        // Labels are refreshed on unpause, so action names changed during the pause appear in the
        // step texts.
        if (!isPause)
        {
            foreach (var tutorialStep in _baseStepList)
            {
                tutorialStep.RefreshText();
            }

            foreach (var tutorialStep in _weaponStepList)
            {
                tutorialStep.RefreshText();
            }
        }
    }

    private void OnHlbWeaponChanged(EventChannelSO eventChannelSO)
    {
        // The panel is already scheduled for destruction, so no new weapon steps are built.
        if (_state == StateEnum.IntermissionStarted)
        {
            return;
        }

        foreach (var step in _weaponStepList)
        {
            Destroy(step.gameObject);
        }

        _weaponStepList.Clear();

        var actorComponentWeaponCommon = eventChannelSO.GetFirstParaValue<ActorComponentWeaponCommon>();
        // First throws when no pack matches the weapon's static data, so every weapon that can be
        // equipped needs an entry in WeaponPack.
        var pack = WeaponPack.First(pack => pack.WeaponData == actorComponentWeaponCommon.StaticData);
        if (pack.StepArr != null)
        {
            foreach (var weaponStep in pack.StepArr)
            {
                LobbyTutorialStep step = CreateStep(weaponStep);
                _weaponStepList.Add(step);
            }
        }

        // Rebuilds Group's layout now, so its size reflects the new children in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Group);
    }

    private void OnIntermissionStart(EventChannelSO eventChannelSO)
    {
        // The guard schedules the destroy only once. The 0.66 delay leaves time for Update to fade
        // alpha to 0, which takes 0.2 from full.
        if (_state != StateEnum.IntermissionStarted)
        {
            _state = StateEnum.IntermissionStarted;
            Destroy(gameObject, 0.66f);
        }
    }

    private void OnTutorialFinishStep(EventChannelSO eventChannelSO)
    {
        // Runs on every step completion. The finish-all event fires each time the lists are all
        // done, even after TutorialDone.
        if (_baseStepList.Concat(_weaponStepList).All(step => step.Finish))
        {
            EventChannelBus.Instance.EventChannelLib.OnTutorialFinishAll.Trigger();

            // The reward is given once per save, because TutorialDone is persisted.
            if (!TutorialDone)
            {
                Vector2 receiveWorldPos = PickSystem.Instance.SpawnInSkyPoint();
                StaticDataPick ammoPick = DataStorePick.GetPick(StaticDataPkPick.Ammo);
                PickSystem.Instance.SpawnPick(ammoPick, receiveWorldPos);

                TutorialDone = true;
            }
        }
    }

    public bool InitProgress()
    {
        return true;
    }

    public void ApplyData(HySaveDataV1 data)
    {
        TutorialDone = data.TutorialDone;
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        data.TutorialDone = TutorialDone;
    }
}
