/*
 * Shows the stack count of the hero's LongBarUnsatisfactory buff in a localized label and hides
 * the whole widget while that long bar's level is 0. It subscribes to the hero's buff stack
 * changes in Awake, redraws on enable and when that buff's stacks change, and unsubscribes on
 * destroy.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using ALRARO.VeldaRia;

public class RerollCounter : MonoBehaviour
{
    public GameObject RootGo;
    public TextMeshProUGUI CounterControl;

    private ActorComponentBuff _buffSubject;

    public void Awake()
    {
        var huang = BattleLogic.Instance.HuangLaoBing;
        this._buffSubject = huang.AcBuff;
        _buffSubject.OnStackChange += OnRemoveBuff;
    }

    void OnEnable()
    {
        Refresh();
    }

    public void OnDestroy()
    {
        if (_buffSubject)
        {
            _buffSubject.OnStackChange -= OnRemoveBuff;
        }
    }

    private void OnRemoveBuff(RuntimeBuff instance)
    {
        // Stack changes of any other buff are ignored.
        if (instance.StaticData.Id == StaticDataPkBuff.LongBarUnsatisfactory)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        if (LongBarSystem.Instance.GetLevel(StaticDataPkLongBar.Unsatisfactory) == 0)
        {
            RootGo.SetActive(false);
            return;
        }
        if (_buffSubject.TryGetBuff(StaticDataPkBuff.LongBarUnsatisfactory, out var buff))
        {
            // Pop effect: the label snaps to scale 2 and shrinks back to 1 over 0.2 seconds.
            CounterControl.transform.DOScale(1, 0.2f).From(2, true);
            RootGo.SetActive(true);
            LocalizationManager.Apply(CounterControl, "longbar_bmy", buff.StackCount);
        }
        else
        {
            // With the level above 0 but no buff, the counter still shows 0.
            RootGo.SetActive(true);
            LocalizationManager.Apply(CounterControl, "longbar_bmy", 0);
        }
    }
}
