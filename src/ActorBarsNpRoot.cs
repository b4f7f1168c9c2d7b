/*
 * Shows an actor's NP as a fill, measured against the actor's max HP. A three-state field controls
 * visibility. It starts hidden, and the first hurt, NP gain or run-off-HP while alive moves it to
 * Show. Either death event moves it to DeadHide, which nothing leaves. Update additionally hides
 * the bar during Bad_Kbc2/Bad_Kbc3, while NanShou is disabled or active, and while NP is zero.
 */
using ALRARO;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class ActorBarsNpRoot : MonoBehaviour
{
    public GameObject Root;

    public Image Fill;
    private ActorComponentHurt _acHurt;

    private StateEnum _state;

    private ActorComponentBase _acBase;
    private ActorComponentHp _acHp;
    private ActorComponentNanShou _acNanShou;
    private CanvasGroup _canvasGroup;


    void Awake()
    {
        _acBase = transform.root.GetComponent<ActorComponentBase>();
        _acHp = _acBase.GetComponent<ActorComponentHp>();
        _acHp.OnRunOffHpAlive += OnRunOffHpAlive;
        _acHp.OnGotDamageDead += OnGotDamageDead;
        _acHp.OnRunOffHpDead += OnRunOffHpDead;
        _acHurt = _acBase.GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
        _acNanShou = _acBase.GetComponent<ActorComponentNanShou>();
        _acNanShou.OnNanShouChanged += OnNanShouChanged;
        _acNanShou.OnNpAdd += OnNpAdd;
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnDestroy()
    {
        _acHp.OnRunOffHpAlive -= OnRunOffHpAlive;
        _acHp.OnGotDamageDead -= OnGotDamageDead;
        _acHp.OnRunOffHpDead -= OnRunOffHpDead;
        _acHurt.OnGetHurt -= OnGetHurt;
        _acNanShou.OnNanShouChanged -= OnNanShouChanged;
        _acNanShou.OnNpAdd -= OnNpAdd;
    }

    // Update is called once per frame
    void Update()
    {
        // All hide conditions are checked every frame, so the root is toggled on and off without
        // touching _state.
        if ((CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Kbc2, true) ||
             CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Kbc3, true)) || _state!=StateEnum.Show||!_acNanShou.EnableNanShou|| (_acNanShou.IsNanShou ||
                (_acNanShou.CurrentNp == 0)))
        {
            Utility.SetActive(Root, false);
            return;
        }

        Utility.SetActive(Root, true);
        // Past the guard CurrentNp is nonzero, so any positive value targets full opacity. A lerp
        // factor of dt*10 (about 0.17 at 60 fps) closes roughly a sixth of the gap each frame.
        _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha,(_acNanShou.CurrentNp>0?1:0), ALRARO.WbtTree.GeneralDeltaTime *10);
        // Multiplying by 1.0f makes the division floating point. Example: NP 250 against MaxHp
        // 1000 gives a fill of 0.25.
        Fill.fillAmount = _acNanShou.CurrentNp*1.0f/_acHp.MaxHp;
    }

    private void OnNanShouChanged()
    {
    }

    private void OnNpAdd()
    {
        // Only the initial StartHide state is promoted, so an NP gain after death leaves DeadHide
        // in place.
        if (_state == StateEnum.StartHide)
        {
            _state = StateEnum.Show;
        }
    }

    private void OnRunOffHpAlive(HitHurtEventData data)
    {
        if (_state == StateEnum.StartHide)
        {
            _state = StateEnum.Show;
        }
    }

    private void OnGotDamageDead(HitHurtEventData data)
    {
        _state = StateEnum.DeadHide;
    }

    private void OnRunOffHpDead(HitHurtEventData data)
    {
        _state = StateEnum.DeadHide;
    }

    private void OnGetHurt(HitHurtEventData eventdata)
    {
        if (_state == StateEnum.StartHide)
        {
            _state = StateEnum.Show;
        }
    }

    private enum StateEnum
    {
        StartHide,
        Show,
        DeadHide
    }
}
