/*
 * Shows the axe reload buff as a slider whose width grows with the maximum qi and whose value is
 * current qi over maximum qi. The buff is looked up once in Awake on the player character.
 */
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class UiAxe : MonoBehaviour
{
    public Slider Slider;
    private const float PointToWidth = 1f;
    
    private RlWeaponAxeReloading _buff;

    private void Awake()
    {
        BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(StaticDataPkBuff.WeaponAxeReloading, out _buff);
    }

    private void Update()
    {
        // A zero maximum would divide by zero below, so the slider is left unchanged.
        if (_buff.MaxQi == 0f)
        {
            return;
        }
        
        RectTransform rt = (RectTransform)Slider.transform;
        Vector2 sd = rt.sizeDelta;
        // The slider gets one width unit per qi point, so a maximum of 50 gives a slider 50 units
        // wide.
        sd.x = PointToWidth * _buff.MaxQi;
        rt.sizeDelta = sd;
        
        Slider.value = _buff.CurrentQi / _buff.MaxQi;
    }
}
