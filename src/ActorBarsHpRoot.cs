/*
 * Drives an actor's HP bar: a main fill, a trailing "middle" fill that shows recent loss, an
 * optional Saiyan point fill, and a fading canvas alpha. Visibility starts off and is switched by
 * four HP events. Taking damage or running off HP while alive sets _show, and either event while
 * dead clears it. Update then hides the whole root while _show is false or either Bad_Kbc2 or
 * Bad_Kbc3 is active. Otherwise it refreshes the fills and eases alpha toward a target set by
 * death and lock state.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class ActorBarsHpRoot : MonoBehaviour
{
    public GameObject Root;

    public Image HpFill;
    public Image HpMiddleFill;
    public bool ChangeHeightByMaxHp=true;
    private CanvasGroup _canvasGroup;
    public Image SaiyanPointFill;

    private float _lastMiddleFillSameAsHpFillTime;

    private ActorComponentBase _acBase;
    private ActorComponentHp _acHp;
    private ActorComponentNanShou _acNanShou;
    private bool _show;

    void Awake()
    {
        _acBase = transform.root.GetComponent<ActorComponentBase>();
        _acHp = _acBase.GetComponent<ActorComponentHp>();
        _acHp.OnGotDamageAlive+=OnGotDamageAlive;
        _acHp.OnRunOffHpAlive+=OnRunOffHpAlive;
        _acHp.OnGotDamageDead+=OnGotDamageDead;
        _acHp.OnRunOffHpDead+=OnRunOffHpDead;
        _acNanShou = _acBase.GetComponent<ActorComponentNanShou>();
        _canvasGroup = GetComponent<CanvasGroup>();

        // Starts hidden, so an untouched actor shows no bar until it is first hit.
        Utility.SetActive(Root, false);
    }

    void Start()
    {
        if (ChangeHeightByMaxHp)
        {
            // MaxHp is mapped from the 1000–8000 range onto a vertical scale of 1–2, so bigger
            // enemies get a taller bar. It is computed once in Start, so later MaxHp changes don't
            // resize it.
            float s = Utility.ClampRemap(_acHp.MaxHp*1f, 1000,8000, 1, 2);
            Root.transform.localScale = new Vector3(1, s, 1);
        }
    }

    private void OnDestroy()
    {
        // These unsubscribes are needed because the HP component can outlive this bar and would
        // otherwise call into a destroyed object.
        _acHp.OnGotDamageAlive-=OnGotDamageAlive;
        _acHp.OnRunOffHpAlive-=OnRunOffHpAlive;
        _acHp.OnGotDamageDead-=OnGotDamageDead;
        _acHp.OnRunOffHpDead-=OnRunOffHpDead;
    }

    // Update is called once per frame
    void Update()
    {
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Kbc2, true) ||
            CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Kbc3, true) || !_show)
        {
            Utility.SetActive(Root, false);
            return;
        }
        Utility.SetActive(Root, true);
            HpFill.fillAmount = _acHp.HpRatio01;

            // Within 0.01 the two fills count as equal, and the time is stamped; the delay below
            // is measured from the last such moment.
            if (Math.Abs(HpMiddleFill.fillAmount - HpFill.fillAmount) < 0.01f)
            {
                _lastMiddleFillSameAsHpFillTime = WbtTree.GeneralTimeSinceLoad;
            }
            else
            {
                if (HpMiddleFill.fillAmount > HpFill.fillAmount)
                {
                    //0.5s后才扣血
                    if (WbtTree.GeneralTimeSinceLoad - _lastMiddleFillSameAsHpFillTime > 0.5f)
                    {
                        // It moves at 1.5 fill units per second. Example: HP drops from 1.0 to
                        // 0.4, so the middle fill waits 0.5 s, then takes 0.6 / 1.5 = 0.4 s to
                        // catch up.
                        HpMiddleFill.fillAmount =
                            Mathf.MoveTowards(HpMiddleFill.fillAmount, HpFill.fillAmount, 1.5f *
                                WbtTree.GeneralDeltaTime);
                    }
                }
                else
                {
                    // When HP rises (healing), the middle fill snaps up at once, with no trailing
                    // effect.
                    HpMiddleFill.fillAmount =
                        HpFill.fillAmount;
                }
            }

            Utility.SetActive(SaiyanPointFill.gameObject, _acHp.HasSaiyan);
            if (_acHp.HasSaiyan)
            {
                SaiyanPointFill.fillAmount = _acHp.SaiyanPointRatio;
            }



        if (_acHp.CurrentHp <= 0)
        {
            // Alpha moves at 3 units per second, so a full bar fades out in about a third of a
            // second after death.
            _canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, 0, WbtTree.GeneralDeltaTime * 3);
        }
        else
        {
            if (_acNanShou.CurrentLockCount > 0)
            {
                // A locked actor dims to a third of full opacity instead of vanishing.
                _canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, 0.33f, WbtTree.GeneralDeltaTime * 3);
            }
            else
            {
                _canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, 1, WbtTree.GeneralDeltaTime * 3);
            }
        }
    }

    
    private void OnGotDamageAlive(HitHurtEventData data)
    {
        _show = true;
    }
    
    private void OnRunOffHpAlive(HitHurtEventData data)
    {
        _show = true;
    }
    
    private void OnGotDamageDead(HitHurtEventData data)
    {
        _show = false;
    }
    
    private void OnRunOffHpDead(HitHurtEventData data)
    {
        _show = false;
    }
}
