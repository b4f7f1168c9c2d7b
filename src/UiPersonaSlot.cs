/*
 * Displays one persona slot in one of three layouts chosen from the lock state of RequireUnlock.
 * It also handles the slot's buttons: paying tokens to unlock, removing the equipped persona, and
 * reporting selection to the owning PersonaPanel. SetCostume stores the persona and redraws, and
 * each state change here ends in Refresh.
 */
using EvroVel.Tool;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;


public class UiPersonaSlot : MonoBehaviour
{
    public StaticDataLock RequireUnlock;

    public StaticDataCostume Persona { get; private set; }

    public Ceremony Ceremony;
    
    public PersonaPanel Panel;

    public bool AllowRemove;

    public string LabelTitleKey;
    
    public string LabelDescKey;

    [Header("Components")]
    public GameObject GameObjectLocked;

    public GameObject GameObjectUnlocked;

    public GameObject IconLocked;

    public GameObject ButtonPayToken;
    
    public GameObject ButtonRemovePersona;

    public Image IconPersona;

    public TextMeshProUGUI LabelCost;

    public TextMeshProUGUI LabelTitle;
    
    public TextMeshProUGUI LabelDesc;

    public TextMeshProUGUI LabelQuestDesc;

    public Toggle Toggle;

    public void Refresh()
    {
        LocalizationManager.Apply(LabelTitle, LabelTitleKey);
        
        LocalizationManager.Apply(LabelDesc, LabelDescKey);
        
        var lockState = LockUtil.GetLockState(RequireUnlock);
        // A lock state outside these three leaves the components as they were.
        switch (lockState)
        {
            case LockState.Normal: RefreshNormal(); break;
            case LockState.Unrevealed: RefreshUnrevealed(); break;
            case LockState.RevealedButLocked: RefreshRevealedButLocked(); break;
        }
    }

    private void RefreshNormal()
    {
        GameObjectUnlocked.SetActive(true);
        GameObjectLocked.SetActive(false);
        ButtonRemovePersona.SetActive(false);
        if (AllowRemove)
        {
            // SetActive(Persona) relies on UnityEngine.Object's bool conversion, so the remove
            // button appears only when AllowRemove is on and a persona is assigned.
            ButtonRemovePersona.SetActive(Persona);
        }

        IconPersona.enabled = false;
        if (Persona)
        {
            IconPersona.enabled = true;
            IconPersona.sprite = Persona.Icon;
        }
    }

    private void RefreshUnrevealed()
    {
        GameObjectUnlocked.SetActive(false);
        GameObjectLocked.SetActive(true);
        ButtonRemovePersona.SetActive(false);

        IconLocked.SetActive(true);
        ButtonPayToken.SetActive(false);

        var quest = DataStoreLock.GetUnlockQuest(RequireUnlock);
        LocalizationManager.Apply(LabelQuestDesc, quest.DescKey);
    }

    private void RefreshRevealedButLocked()
    {
        GameObjectUnlocked.SetActive(false);
        GameObjectLocked.SetActive(true);
        ButtonRemovePersona.SetActive(false);
        IconLocked.SetActive(false);
        ButtonPayToken.SetActive(true);
        // The sprite tag makes TextMeshPro draw the sprite named token after the number.
        LabelCost.text = $"{RequireUnlock.CostToken}<sprite name=token>";
    }

    public void HandleClickPayToken()
    {
        var token = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token);
        if (!RequireUnlock) return;
        var cost = RequireUnlock.CostToken;
        // With too few tokens a bark plays and nothing is spent.
        if (token < cost)
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_token");
            return;
        }

        // Tokens are deducted before the ceremony. The reward for the unlock quest is collected,
        // and the slot redrawn, only in the completion callback.
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, token - cost);
        
        Ceremony.Execute(ButtonPayToken.transform, () =>
        {
            var quest = DataStoreLock.GetUnlockQuest(RequireUnlock);
            QuestSystem.Instance.CollectReward(quest);
            Refresh();
        });
    }

    public void HandleClickRemovePersona()
    {
        var inventory = InventorySystem.Instance;
        // Clears whichever inventory slot holds this persona by assigning null to it.
        var index = inventory.FindIndexByPersona(Persona);
        inventory.ChangePersona(index, null);
    }

    public void HandleToggleChanged(bool value)
    {
        // Only the switch to on is reported, so turning a toggle off sends nothing to the panel.
        if (value)
        {
            Panel.HandleSelect(this);
        }
    }

    public void SetCostume(StaticDataCostume persona)
    {
        Persona = persona;
        Refresh();
    }
}
