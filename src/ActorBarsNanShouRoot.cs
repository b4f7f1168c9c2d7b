/*
 * Shows the NanShou label while the actor's NanShou state is enabled, active and executable. It
 * pops the label in from 1.5× scale, and otherwise shrinks it to zero and deactivates it. Becoming
 * an execution target swaps in the "byebye" text with another pop, and being executed restores the
 * normal text. Once either death event fires, _over makes the label stay hidden for good.
 */
using ALRARO;
using TMPro;
using UnityEngine;
using ALRARO.VeldaRia;
using DG.Tweening;
using EvroVel.Tool;

public class ActorBarsNanShouRoot : MonoBehaviour
{
    public GameObject Root;
    public TextMeshProUGUI Text;
    private bool _over;
    private ActorComponentBase _acBase;
    private ActorComponentNanShou _acNanShou;
    private ActorComponentHp _acHp;
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        _acBase = transform.root.GetComponent<ActorComponentBase>();
        _acHp = _acBase.GetComponent<ActorComponentHp>();
        _acHp.OnGotDamageDead+=OnGotDamageDead;
        _acHp.OnRunOffHpDead+=OnRunOffHpDead;
        _acNanShou = _acBase.GetComponent<ActorComponentNanShou>();
        _acNanShou.OnNanShouChanged += OnNanShouChanged;
        _acNanShou.OnBecomeExecutedTarget += OnBecomeExecutedTarget;
        _acNanShou.OnGetExecuted += OnGetExecuted;
        _canvasGroup = GetComponent<CanvasGroup>();
        // Applies the normal label text up front so the first show needs no text change.
        Text.Apply("bar_text_nanshou");

        Utility.SetActive(Root,false);
    }

    private void OnDestroy()
    {
        // Stops any scale tween so its completion callback can't touch the root after this object
        // is gone.
        Root.transform.DOKill();
        _acHp.OnGotDamageDead-=OnGotDamageDead;
        _acHp.OnRunOffHpDead-=OnRunOffHpDead;
        _acNanShou.OnNanShouChanged -= OnNanShouChanged;
        _acNanShou.OnBecomeExecutedTarget -= OnBecomeExecutedTarget;
        _acNanShou.OnGetExecuted -= OnGetExecuted;
    }

    private void OnNanShouChanged()
    {
        if (_over)
        {
            return;
        }

        var target = Root.transform;
        // Killing the previous tween also drops its pending OnComplete, so a shrink that was still
        // running can't deactivate a label that was just shown again.
        target.DOKill();
        if (_acNanShou.EnableNanShou && _acNanShou.IsNanShou && _acNanShou.CanBeExecuted)
        {
            Root.SetActive(true);
            target.localScale = Vector3.one * 1.5f;
            WbtDOTween.DOScale(WbtTree.ScaleType.General, target, Vector3.one, 0.2f).SetEase(Ease.InCubic);
        }
        else
        {
            // The root is only deactivated when the 0.3 s shrink finishes, so the label stays
            // visible while it collapses.
            WbtDOTween.DOScale(WbtTree.ScaleType.General, target, Vector3.zero, 0.3f).OnComplete(() => { Root.SetActive(false); });
        }
    }

    private void OnBecomeExecutedTarget()
    {
        if (_over)
        {
            return;
        }
        var target = Root.transform;
        target.DOKill();
        // The text swap stays in place until OnGetExecuted restores the normal key.
        Text.Apply("bar_text_byebye");
        target.localScale = Vector3.one * 1.5f;
        WbtDOTween.DOScale(WbtTree.ScaleType.General, target, Vector3.one, 0.2f).SetEase(Ease.InCubic);
    }

    private void OnGetExecuted()
    {
        Text.Apply("bar_text_nanshou");
    }


    private void OnGotDamageDead(HitHurtEventData data)
    {
        var target = Root.transform;
        target.DOKill();
        Root.SetActive(false);
        // With _over set, both the change and the execution-target handlers return early, so no
        // later event can bring the label back after death.
        _over = true;
    }
    
    
    private void OnRunOffHpDead(HitHurtEventData data)
    {
        var target = Root.transform;
        target.DOKill();
        Root.SetActive(false);
        _over = true;
    }
}
