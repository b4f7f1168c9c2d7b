/*
 * Draws an aim line from the center of BattleLogic's HuangLaoBing to a target and fades the tint
 * alpha of the line and the aim marker. Show sets only the target alpha; Update moves the alpha by
 * 10 per unit of GeneralDeltaTime, so a full fade takes 0.1 of that time.
 */
using UnityEngine;

public class ExecuteAim : MonoBehaviour
{
    public LineRenderer Line;
    public AlraroRenderDataSetter LineSetter;
    public AlraroRenderDataSetter Aim;
    
    private float _targetAlpha;
    private float _currentAlpha;

    private Transform _target;

    private void Awake()
    {
        _currentAlpha = 0;
        _targetAlpha = 0;
    }

    public void Show(bool s)
    {
        _targetAlpha = s ? 1 : 0;
    }

    public void SetTarget(Transform target)
    {
        _target = target;
    }

    private void Update()
    {
        _currentAlpha = Mathf.MoveTowards(_currentAlpha, _targetAlpha, 10f * ALRARO.WbtTree.GeneralDeltaTime);

        var color = new Color(1, 1, 1, _currentAlpha);
        
        LineSetter.SetRuntimeMultiplier("_TintColor", color);
        Aim.SetRuntimeMultiplier("_TintColor", color);
        
        Line.SetPosition(0, ALRARO.VeldaRia.BattleLogic.Instance.HuangLaoBing.CenterPosition);
        // Without a target, the line's end point and this object's position stay where they were
        // last set, while the start point still follows HuangLaoBing.
        if (_target)
        {
            var targetPos = _target.position;
            Line.SetPosition(1, targetPos);
            transform.position = targetPos;
        }
    }
}
