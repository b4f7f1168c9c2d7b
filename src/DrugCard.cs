/*
 * Shop card for a drug. Randomize must run first: it creates or reuses an RlDrug child, rolls it
 * from DrugArchetype and builds one description label per rolled description. Refresh then fills
 * the title, icon, descriptions and both prices, and caches the huangbi price converted to a jiong
 * amount for begging. Purchases go through the CardFsmHelper on the same object, which receives
 * the payment step as a callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class DrugCard : MonoBehaviour
{
    public TextMeshProUGUI TitleControl;
    public Image IconControl;
    public TextMeshProUGUI SlotDescPrefab;
    public Transform SlotDescContainer;
    public TextMeshProUGUI PriceLabelControl;
    public TextMeshProUGUI PriceHuangBiControl;
    public TextMeshProUGUI PriceFaceControl;

    [NonSerialized] public StaticDataDrugArchetype DrugArchetype;
    [NonSerialized] public RlDrug RuntimeLogic;

    private CardFsmHelper _cardHelper;

    private TextMeshProUGUI[] _slotTextControls;

    private int _jiong;

    private void Awake()
    {
        TryGetComponent(out _cardHelper);
    }


    public void Randomize()
    {
        // Uses Unity's null check, so a destroyed logic object is also replaced. An existing one
        // is reused across rerolls.
        if (!RuntimeLogic)
        {
            GameObject go = new GameObject("RuntimeLogicDrug");
            go.transform.SetParent(transform, false);

            RuntimeLogic = go.AddComponent<RlDrug>();
        }

        RuntimeLogic.Archetype = DrugArchetype;

        RuntimeLogic.Randomize();

        // Labels are rebuilt on each roll because the description count can differ between rolls.
        // Refresh indexes them by that same count.
        _slotTextControls = new TextMeshProUGUI[RuntimeLogic.Descriptions.Length];
        GameObjectUtil.DestroyChildren(SlotDescContainer);
        for (int i = 0; i < RuntimeLogic.Descriptions.Length; i++)
        {
            _slotTextControls[i] = Instantiate(SlotDescPrefab, SlotDescContainer);
        }
    }


    public void Refresh()
    {
        if (!RuntimeLogic)
        {
            Debug.LogWarning("drag card 还没初始化");
            return;
        }

        LocalizationManager.Apply(TitleControl, RuntimeLogic.Archetype.Title);
        IconControl.sprite = RuntimeLogic.Icon;

        for (int i = 0; i < RuntimeLogic.Descriptions.Length; i++)
        {
            string desc = RuntimeLogic.Descriptions[i];
            _slotTextControls[i].text = desc;
        }

        // Must run before TryPurchaseWithFace, which begs for this cached amount.
        _jiong = JiongSystem.Instance.PrizeToJiong(RuntimeLogic.Price);
        int price = RuntimeLogic.Price;
        PriceLabelControl.text = $"<sprite name=huangbi>{price} / <sprite name=jiong>{_jiong}";
        PriceHuangBiControl.text = $"{price}";
        PriceFaceControl.text = $"{_jiong}";
    }


    public void TryPurchaseWithHuangBi()
    {
        int currentHuangBi = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);
        if (currentHuangBi >= RuntimeLogic.Price)
        {
            _cardHelper.HandlePayHuangBi(
                () =>
                {
                    // Subtracts from the balance read at click time; it is not re-read when the
                    // helper invokes the callback.
                    MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, currentHuangBi - RuntimeLogic.Price);
                    EventChannelBus.Lib.OnHlbBuy.Trigger();
                });

            return;
        }

        BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_hb");
    }


    public void TryPurchaseWithFace()
    {
        _cardHelper.HandlePayFace(
            () => { JiongSystem.Instance.Beg(_jiong); });

        // Unlike the buy event, which fires inside the helper callback, the beg event fires
        // immediately.
        EventChannelBus.Lib.OnHlbBeg.Trigger();
    }
}
