/*
 * Shows a card's reroll button only while a reroll is possible, and hides it for good once any
 * reroll has run. Awake binds the button's click to the first active reroll variant and subscribes
 * to all five variants' OnExecute. Update then re-checks visibility every frame from the long-bar
 * level, the card's interactability and the buff stack.
 */
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

/// <summary>
/// 卡片工具栏：可显示多种类型的重抽按钮
/// </summary>
public class CardToolbar : MonoBehaviour
{
    // 重抽按钮根节点>显示
    public GameObject UnsatisfactoryRoot;

    // 重抽按钮类型
    public CardRerollPerk Perk;
    public CardRerollElement Element;
    
    public CardRerollDrug Drug;
    public CardRerollItem Item;
    public CardRerollPick Pick;

    /// <summary>
    /// Latched true by any variant's OnExecute; nothing here clears it after Awake, so the button
    /// then stays hidden.
    /// </summary>
    private bool _executed;
    private Selectable _cardSelectable;
    
    private void Awake()
    {
        var fsmHelper = GetComponentInParent<CardFsmHelper>();
        _cardSelectable = fsmHelper.GetComponent<Selectable>();
        
        var button = UnsatisfactoryRoot.GetComponent<Button>();
        // Picked once, from activeSelf at Awake time; toggling variants later does not rebind the
        // click.
        var event11 = FindPolymorphismFunction();
        button.onClick.AddListener(event11);
        
        Perk.OnExecute += OnRerollExecute;
        Element.OnExecute += OnRerollExecute;
        Drug.OnExecute += OnRerollExecute;
        Item.OnExecute += OnRerollExecute;
        Pick.OnExecute += OnRerollExecute;
        
        _executed = false;
    }

    /// <summary>
    /// Fixed priority: Perk, Element, Drug, Item, then Pick; the first active one wins.
    /// </summary>
    private UnityEngine.Events.UnityAction FindPolymorphismFunction()
    {
        if (Perk.gameObject.activeSelf)
            return Perk.HandleClick;
        if (Element.gameObject.activeSelf)
            return Element.HandleClick;
        if (Drug.gameObject.activeSelf)
            return Drug.HandleClick;
        if (Item.gameObject.activeSelf)
            return Item.HandleClick;
        if (Pick.gameObject.activeSelf)
            return Pick.HandleClick;

        Debug.LogError("没有可用的多态");
        return null;
    }
    
    private void OnRerollExecute()
    {
        _executed = true;
    }

    private void Update()
    {
        HideOrShow();
    }
    
    private void HideOrShow()
    {
        if (_executed)
        {
            UnsatisfactoryRoot.SetActive(false);
            return;
        }
        
        // Three conditions must all hold: Unsatisfactory level above 0, the card's Selectable
        // interactable, and a LongBarUnsatisfactory buff with stacks. A missing buff counts as
        // false.
        var isLevel = LongBarSystem.Instance.GetLevel(StaticDataPkLongBar.Unsatisfactory) > 0;
        var isRerollHuanlao = false;
        if (BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuff(StaticDataPkBuff.LongBarUnsatisfactory, out var buff))
        {
            isRerollHuanlao = buff.StackCount > 0;
        }
        
        if (isLevel && _cardSelectable.IsInteractable() && isRerollHuanlao)
        {
            UnsatisfactoryRoot.SetActive(true);
        }
        else
        {
            UnsatisfactoryRoot.SetActive(false);
        }
    }
}
