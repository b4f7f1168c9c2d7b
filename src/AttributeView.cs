/*
 * Shows one item per configured attribute and refreshes their title, icon and value text when the
 * game pauses; unpausing changes nothing. In hero mode, attributes whose element hasn't been
 * acquired are dimmed and given a separate material.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class AttributeView : MonoBehaviour
{
    public bool ForHeroAttribute;
    public Material ForHeroAttributeNotActiveMat;
    public StaticDataAttribute[] Attributes;
    public GameObject RendererPrefab;
    public Transform RendererContainer;

    private readonly Dictionary<RuntimeAttribute, AttributeViewItem> _rendererByAttribute = new();

    private void Awake()
    {
        // Clears this object's own children, while new items are created under RendererContainer.
        GameObjectUtil.DestroyChildren(transform);
        foreach (var attr in Attributes)
        {
            var runtime = AttributeSystem.Instance.GetInstance(attr);
            var go = Instantiate(RendererPrefab, RendererContainer);
            var item = go.GetComponent<AttributeViewItem>();
            // Items are keyed by runtime instance so Refresh can find each one; a repeated
            // attribute replaces the earlier entry.
            _rendererByAttribute[runtime] = item;
        }
        EventChannelBus.Lib.OnPause.AddListener(OnPause);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnPause.RemoveListener(OnPause);
    }

    private void OnPause(EventChannelSO eventChannelSO)
    {
        var pause = eventChannelSO.GetFirstParaValue<bool>();
        var activeElements = ElementSystem.Instance.GetAcquiredElements();
        if (pause)
        {
            if (ForHeroAttribute)
            {
                foreach (var attr in Attributes)
                {
                    var element = ElementSystem.Instance.GetElementByAttribute(attr);
                    var isAcquired = activeElements.Contains(element);
                    var runtime = AttributeSystem.Instance.GetInstance(attr);
                    // Acquired elements show at full alpha with the default material, others at
                    // 0.25 with ForHeroAttributeNotActiveMat.
                    _rendererByAttribute[runtime].Cg.alpha = isAcquired ? 1 : 0.25f;
                    _rendererByAttribute[runtime].Image.material = isAcquired ? null : ForHeroAttributeNotActiveMat;
                }
            }
            foreach (var attr in Attributes)
            {
                var runtime = AttributeSystem.Instance.GetInstance(attr);
                Refresh(runtime);
            }
        }
    }

    private void Refresh(RuntimeAttribute attribute)
    {
        var item = _rendererByAttribute[attribute];
        var titleText = attribute.StaticData.TitleKey ?? "";
        var numText = attribute.StaticData.ToDisplayText(attribute.GetModifiedValue());
        if (attribute.StaticData.Type == StaticDataAttribute.TypeEnum.Hp)
        {
            var hlb = BattleLogic.Instance.HuangLaoBing;
            // HP shows current over maximum, each divided by 100 and formatted without decimals:
            // 12345 and 20000 become 123/200.
            var todayStr = $"{hlb.AcHp.CurrentHp / 100f:0}";
            var maxStr = $"{attribute.GetModifiedValue() / 100f:0}";
            numText = todayStr + "/" + maxStr;
        }
        item.SetContent(titleText, attribute.StaticData.EscIcon, numText);
    }
}
