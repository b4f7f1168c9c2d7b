/*
 * Displays one perk in the inventory. Refresh fills the localized title with a prefix from
 * DataStorePerk, plus the icon, corner mark and price. The button forwards clicks as OnClick(this)
 * only while the object is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

/// <summary>
/// 库存里的物品道具的显示
/// 主要用于显示或提示道具信息
/// 不负责道具功能，点击事件必须通过UnityEvent监听实现
/// </summary>
public class InventoryItem : MonoBehaviour
{
    /// <summary>
    /// 四种类型的Perk
    /// </summary>
    public StaticDataPerk Perk;

    /// <summary>
    /// 道具名称
    /// </summary>
    public TextMeshProUGUI TitleControl;

    /// <summary>
    /// 道具图标
    /// </summary>
    public Image IconControl;

    /// <summary>
    /// 道具类型标志，7槽为黄框，仙罐为白框等
    /// </summary>
    public TextMeshProUGUI CornerMarkControl;

    /// <summary>
    /// 道具按钮
    /// </summary>
    public Button Button;

    /// <summary>
    /// 道具按钮的回调，道具按下时通知库存对话框，取得自动化操作对话框的权限
    /// </summary>
    public UnityEvent<InventoryItem> OnClick;

    public TextMeshProUGUI TooltipTextControl;


    private void OnEnable()
    {
        // Adding the listener on enable and removing it on disable means disabled items ignore
        // clicks, and repeated enables do not stack handlers.
        Button.onClick.AddListener(HandleButtonClick);
    }

    private void OnDisable()
    {
        Button.onClick.RemoveListener(HandleButtonClick);
    }

    /// <summary>
    /// Perk改变时必须刷新
    /// </summary>
    public void Refresh()
    {
        LocalizationManager.Apply(TitleControl, Perk.TitleKey);
        // Must come after the localization call, because it prepends the prefix to the text that
        // call just set.
        TitleControl.text = DataStorePerk.GetPrefixIconToItemTitle(Perk, true) + TitleControl.text;
        IconControl.sprite = Perk.Icon;
        CornerMarkControl.text = Perk.CornerMarkText;
        TooltipTextControl.text = $"{Perk.Price}";
    }

    /// <summary>
    /// Button按压时
    /// </summary>
    private void HandleButtonClick()
    {
        OnClick.Invoke(this);
    }
}
