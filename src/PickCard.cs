/*
 * Drives a card that offers one pick item, read from BlackBoard.Pick. Refresh writes the title,
 * description, icon, price and localized diarrhea value. TryPurchaseWithHuangBi checks diarrhea
 * status and funds before handing the payment to CardHelper. Execute spawns the pick at the icon,
 * consumes it at once and recycles it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

public class PickCard : MonoBehaviour
{
    public CardFsmHelper CardHelper;
    public PickCardBlackBoard BlackBoard;
    public TextMeshProUGUI TitleControl;
    public TextMeshProUGUI DescControl;
    public TextMeshProUGUI PriceControl;
    public TextMeshProUGUI DiarrheaControl;
    public Image IconControl;

    public void Refresh()
    {
        StaticDataPick sd = BlackBoard.Pick;
        LocalizationManager.Apply(TitleControl, sd.TitleKey);
        LocalizationManager.Apply(DescControl, sd.DescKey);
        if (sd.Icon)
        {
            IconControl.sprite = sd.Icon;
        }
        
        // The price is prefixed by an inline TextMeshPro sprite tag named huangbi.
        PriceControl.text = "<sprite name=huangbi>" + sd.Price;
        LocalizationManager.Apply(DiarrheaControl,"card_food_diarrhea_value",sd.DiarrheaValue);
    }

    public void Execute()
    {
        var sd = BlackBoard.Pick;
        Transform iconTrans =IconControl.transform;
        PickItem runtimeItem =
            PickSystem.Instance.SpawnPick(sd, iconTrans.position);
        runtimeItem.Consume();
        runtimeItem.GetComponent<ActorComponentCollectable>().Recycle();
    }

    public void TryPurchaseWithHuangBi()
    {
        var diarrhea = DiarrheaSystem.Instance;
        if (diarrhea.IsDiarrheaing)
        {
            BarkSystem.Instance.Bark("huanglaobing","bark_hlb_diarrhea");
            return;
        }
        var pick = BlackBoard.Pick;
        MoneySystem moneySystem = MoneySystem.Instance;
        int currentHuangBi = moneySystem.GetMoneyAmount(StaticDataPkMoney.HuangBi);
        // Each refusal barks a line for the huanglaobing speaker and leaves the money unchanged.
        if (currentHuangBi < pick.Price)
        {
            BarkSystem.Instance.Bark("huanglaobing","bark_hlb_poor_hb");
            return;
        }
        
        
        // The deduction runs only when CardHelper invokes the callback, and it uses the balance
        // read above. With 30 held and a price of 12, the balance is set to 18.
        CardHelper.HandlePayHuangBi(() => {
            moneySystem.SetMoneyAmount(StaticDataPkMoney.HuangBi, currentHuangBi - pick.Price);
        });
    }
}
