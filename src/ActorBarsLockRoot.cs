/*
 * Shows one lock icon per current lock on the NanShou component, and only after the enemy reports
 * that its birth has finished. Update hides the root while there are no locks. Each NP gain gives
 * the root a short scale pulse.
 */
using EvroVel.Tool;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class ActorBarsLockRoot : MonoBehaviour
{
    public GameObject RootGo;
    public Image[] AllLock;
    private ActorComponentBase _acBase;
    private ActorComponentHp _acHp;
    private ActorComponentNanShou _acNanShou;
    private ActorComponentEnemy _acEnemy;
    private ActorComponentHurt _acHurt;
    private bool _bornFinish;
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        _acBase = transform.root.GetComponent<ActorComponentBase>();
        _acHp = _acBase.GetComponent<ActorComponentHp>();
        _acEnemy = _acBase.GetComponent<ActorComponentEnemy>();
        // Birth completion is the only thing that sets _bornFinish, and nothing clears it, so the
        // icons stay enabled for the rest of this object's life.
        _acEnemy.OnBornFinish += OnBornFinish;
        _acNanShou = _acBase.GetComponent<ActorComponentNanShou>();
        _acNanShou.OnNanShouChanged += OnNanShouChanged;
        _acNanShou.OnBecomeExecutedTarget += OnBecomeExecutedTarget;
        _acNanShou.OnGetExecuted += OnGetExecuted;
        _acNanShou.OnNpAdd += OnNpAdd;
        _acHurt = _acBase.GetComponent<ActorComponentHurt>();
        _canvasGroup = GetComponent<CanvasGroup>();
        Utility.SetActive(RootGo, false);
    }

    private void OnDestroy()
    {
        _acEnemy.OnBornFinish -= OnBornFinish;
        _acNanShou.OnNanShouChanged -= OnNanShouChanged;
        _acNanShou.OnBecomeExecutedTarget -= OnBecomeExecutedTarget;
        _acNanShou.OnGetExecuted -= OnGetExecuted;
        _acNanShou.OnNpAdd -= OnNpAdd;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_bornFinish)
        {
            Utility.SetActive(RootGo, false);

            return;
        }

        if (_acNanShou.CurrentLockCount > 0)
        {
            Utility.SetActive(RootGo, true);
            // Example: a lock count of 2 with four images shows the first two and hides the rest.
            // A count above the array length simply shows them all.
            for (var i = 0; i < AllLock.Length; i++)
            {
                Utility.SetActive(AllLock[i].gameObject,
                    i < _acNanShou.CurrentLockCount);
            }
        }
        else
        {
            Utility.SetActive(RootGo, false);
        }
    }

    private void OnNpAdd()
    {
        var target = RootGo.transform;
        // Killing the running tween first lets rapid NP gains restart the pulse from 1.25 instead
        // of stacking two scale tweens.
        target.DOKill();
        target.localScale = Vector3.one * 1.25f;
        // The pulse eases back to normal size over 0.2 s on the General time scale.
        WbtDOTween.DOScale(WbtTree.ScaleType.General, target, Vector3.one, 0.2f).SetEase(Ease.InCubic);
    }

    private void OnNanShouChanged()
    {
    }

    private void OnBecomeExecutedTarget()
    {
    }

    private void OnGetExecuted()
    {
    }

    private void OnBornFinish()
    {
        _bornFinish = true;
    }
}
