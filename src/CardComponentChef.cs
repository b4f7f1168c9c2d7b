/*
 * Shows the description and price of the next paid restore step and applies it to the current
 * model's HP and coin total. EatCount selects which entry of Sessions is current. Refresh uses the
 * no-eat text once EatCount reaches the end of Sessions.
 */
using Humanizer;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

[HideMonoScript]
public class CardComponentChef : MonoBehaviour
{
    public EatSession[] Sessions;

    [Helper(
            "%amount% = 回复量（如129）" +
            "\n注意不要跨行写入，应该用\\n表示换行。")]
    [FormerlySerializedAs("DescTemplateEat")] public string DescTemplateEatKey;
    [FormerlySerializedAs("DescTemplateNoEat")] public string DescTemplateNoEatKey;

    public TextMeshProUGUI DescControl;

    public PriceLabel PriceLabel;

    public int EatCount { get; set; }

    public void Refresh()
    {
        if (EatCount < Sessions.Length)
        {
            EatSession curSession = Sessions[EatCount];
            // Integer division for display only, so a stored 12950 shows as 129; Execute applies
            // the full stored value.
            int restoreAmount = curSession.RestoreAmount / 100;
            LocalizationManager.Apply(DescControl,
                DescTemplateEatKey, restoreAmount);
            PriceLabel.ShowPrice(curSession.Price, curSession.Price);
        }
        else
        {
            LocalizationManager.Apply(DescControl, DescTemplateNoEatKey);
        }
    }

    /// <summary>
    /// Indexes Sessions[EatCount] without a bounds check, so it needs EatCount &lt;
    /// Sessions.Length, the bound Refresh tests. EatCount is left unchanged here.
    /// </summary>
    public void Execute()
    {
        var model = BattleLogic.Instance.HuangLaoBing;
        var huangBiSystem = HuangBiSystem.Instance;

        int curHp = model.AcHp.CurrentHp;
        var curSession = Sessions[EatCount];
        int restoreAmount = curSession.RestoreAmount;

        // Current HP and the recovery target are both set to the old HP plus the full restore
        // amount.
        model.SetCurrentHp(curHp + restoreAmount);
        model.SetTargetRecoveryHp(curHp + restoreAmount);
        huangBiSystem.Coin -= curSession.Price;
    }

    [System.Serializable]
    public class EatSession
    {
        public int RestoreAmount;
        public int Price;
    }
}
