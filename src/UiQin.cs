/*
 * Prints the RlWeaponQinReloading buff's charge as text every frame, and lists ExtraQi separately
 * while it is positive.
 */
using TMPro;
using UnityEngine;
using ALRARO.VeldaRia;

public class UiQin : MonoBehaviour
{
    public TextMeshProUGUI Text;

    private RlWeaponQinReloading _buff;
    void Awake()
    {
        var owner = BattleLogic.Instance.HuangLaoBing.AcBuff;
        owner.TryGetBuffLogic(StaticDataPkBuff.WeaponQinReloading, out _buff);
    }

    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        if (_buff.ExtraQi > 0)
        {
            // The 0 format rounds to whole numbers: ExtraQi 2, CurrentQi 3.6 and CurrentMaxQi 6
            // show (2+4)/6.
            Text.text = $"({_buff.ExtraQi:0}+{_buff.CurrentQi:0})/{_buff.CurrentMaxQi:0}";
        }
        else
        {
            Text.text = $"{_buff.CurrentQi:0}/{_buff.CurrentMaxQi:0}";
        }
    }
}
