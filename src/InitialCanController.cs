/*
 * Offers a paid swap of the first can slot. It charges Price in Bing money, removes the current
 * can perk and discards it into a deck built once in Awake, then draws a new can perk and grants
 * it. OnEnable shows Root only when the can stall is unlocked and the lobby check passes.
 */
using TMPro;
using UnityEngine;
using ALRARO.VeldaRia;

public class InitialCanController : MonoBehaviour
{
    public int Price = 2;
    public GameObject Root;

    public TextMeshProUGUI LabelControl;
    private RandomSequence<StaticDataPerk> _deck;

    void Awake()
    {
        _deck = CanStallPanel.GenerateCanStallDeck();
        LocalizationManager.Apply(LabelControl, "friend_gate_can", Price);
    }

    void OnEnable()
    {
        var lockCan = ProgressSystem.Instance.IsLocked(PlayerPerkKey.CanStall);
        var canShow = BattleLogic.Instance.TryGetLobbyOnCurrentState();
        // The non-short-circuit & is harmless here, because both values were already computed.
        Root.SetActive(!lockCan & canShow);
    }

    public void Execute()
    {
        int money = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing);

        // 检查金额
        if (money < Price)
        {
            // Example: 1 Bing against a Price of 2 triggers the complaint, and money and cans stay
            // unchanged.
            BarkSystem.Instance.Bark(IdPerson.HuangLaoBing, "bark_hlb_poor_bing");
            return;
        }

        //扣钱
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, money - Price);

        // 移除罐子
        var can = InventorySystem.Instance.CanSlots.GetAt(0);
        // If the first slot is empty, nothing is removed and the purchase just adds a drawn can.
        if (can is not null)
        {
            var canStaticData = can.StaticData;
            PerkSystem.Instance.RemovePerk(canStaticData);
            _deck.Discard(canStaticData);
        }

        // 添加新增的罐子
        var newCan = _deck.Draw();
        PerkSystem.Instance.AcquirePerk(newCan);

        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);
    }
}
