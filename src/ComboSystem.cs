/*
 * Counts hits in a combo that decays over time. Each skill-execution event, or a manual call,
 * switches to the counting state, increments the combo and refills progress to 1. While counting,
 * progress drains at DampSpeed per second of general time, but only when the general time scale is
 * at least 1. When progress falls below zero the combo ends, the combo-over events fire and one
 * pick spawns per hit beyond the first.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class ComboSystem : MonoBehaviour
{
    private class StateIdle : State<ComboSystem>
    {
        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
        }
    }

    private class StateCount : State<ComboSystem>
    {
        public override void Enter()
        {
            Context._progress01 = 1;
        }

        public override void Exit()
        {
        }

        public override void Tick(float deltaTime)
        {
            // Draining is skipped while the general time scale is below 1, so slowed or paused
            // time freezes the combo.
            if (WbtTree.GeneralScale >= 1f)
            {
                Context._progress01 -= DampSpeed * WbtTree.GeneralDeltaTime;
                if (Context._progress01 < 0)
                {
                    var comboFinal = Context._currentCombo;
                    // The first hit earns nothing: a combo of 5 reports 4 through OnBing and
                    // spawns 4 picks.
                    var count = Context._currentCombo - 1;

                    Context.OnBing?.Invoke(count);
                    Context._currentCombo = 0;
                    Context._progress01 = 0;

                    Context.OnComboOver?.Invoke();
                    // The bus event receives the full count, captured in comboFinal before the
                    // reset.
                    EventChannelBus.Instance.EventChannelLib.OnComboOver.Trigger(comboFinal);

                    for (var p = 0; p < count; p++)
                    {
                        // Each pick appears 3 units above the top centre of the camera view,
                        // offset by RandomUtil's random point for a 5 by 3 size.
                        var flagPos = CameraManager.Instance.GetCurrentTopCenterPos() + Vector2.up * 3 + (Vector2)RandomUtil.RandomPointInRectangle(new Vector3(5, 3));
                        PickSystem.Instance.SpawnPick(DataStorePick.GetPick(StaticDataPkPick.Bing), flagPos);
                    }
                    
                    ChangeState<StateIdle>();
                }
            }
        }

        public void AddNew()
        {
            Context._currentCombo++;
            Context._progress01 = 1;
            Context.OnComboChanged?.Invoke();
        }
    }

    /// <summary>
    /// Progress drains from 1 at this rate, so a combo expires 2 seconds of general time after its
    /// last hit.
    /// </summary>
    private const float DampSpeed = .5f;

    public float Progress01 => _progress01;

    public int CurrentCombo => _currentCombo;

    public event Action OnComboChanged;
    public event Action OnComboOver;
    public event Action<int> OnBing;

    public static ComboSystem Instance => _instance;

    private float _progress01;
    private int _currentCombo;
    private StateMachine<ComboSystem> _stateMachine;

    private static ComboSystem _instance;

    private void Awake()
    {
        _instance = this;

        _stateMachine = new StateMachine<ComboSystem>(this);
        _stateMachine.AddState<StateIdle>();
        _stateMachine.AddState<StateCount>();
        _stateMachine.ChangeState<StateIdle>();

        EventChannelBus.Lib.OnHlbSkillExecute.AddListener(OnHlbSkillExecute);
    }

    private void Update()
    {
        _stateMachine.Tick(WbtTree.GeneralDeltaTime);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbSkillExecute.RemoveListener(OnHlbSkillExecute);
    }

    private void OnHlbSkillExecute(EventChannelSO obj)
    {
        AddCombo();
    }
    
    /// <summary>
    /// ChangeState returns the count state, so the increment runs on the state that is now active.
    /// </summary>
    private void AddCombo() => _stateMachine.ChangeState<StateCount>().AddNew();

    public void AddComboManually()
    {
        AddCombo();
    }
    
    public bool IsCountState() => _stateMachine.IsState<StateCount>();
}
