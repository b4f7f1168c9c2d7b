/*
 * Fades its CanvasGroup out while either of two specific combat events exists, and back in
 * otherwise. Alpha starts at 0 and moves toward its target by at most 0.5 per unit of general
 * delta time, so a full fade takes 2.
 */
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;

[RequireComponent(typeof(CanvasGroup))]
public class UiHideByKbc : MonoBehaviour
{
    CanvasGroup _cg;
    float _targetAlpha;
    float _currentAlpha;
    
    private void Awake()
    {
        TryGetComponent(out _cg);
    }

    void Update()
    {
        _targetAlpha = 1;
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Kbc1) ||
            CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Kbc3))
        {
            _targetAlpha = 0;
        }

        _currentAlpha = Mathf.MoveTowards(_currentAlpha, _targetAlpha, 0.5f * WbtTree.GeneralDeltaTime);
        _cg.alpha = _currentAlpha;
    }
}
