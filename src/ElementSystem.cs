/*
 * Tracks a level per element and turns it into an attribute modifier. Start puts every element at
 * level 1 and writes the matching DamageAmount entry under ModifyKey to that element's attribute.
 * AlterLevel changes a level and rewrites the modifier, and PreviewAlterResult computes the same
 * target level without storing it. Start runs after every Awake, so AttributeSystem.Instance is
 * available by then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class ElementSystem : MonoBehaviour
{
    public StaticDataElement[] AllElements;

    public string ModifyKey = "ElementSystem";

    private readonly Dictionary<StaticDataElement, int> _levelByElement = new();
    /// <summary>
    /// Maps each attribute back to its element. If two elements share an attribute, the later one
    /// in AllElements wins.
    /// </summary>
    private readonly Dictionary<StaticDataAttribute, StaticDataElement> _elementByAttribute = new();
    private AttributeSystem _attributeSystem;

    public static ElementSystem Instance { get; private set; }


    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Init();
    }


    private void Init()
    {
        _attributeSystem = AttributeSystem.Instance;

        foreach (StaticDataElement element in AllElements)
        {
            _elementByAttribute[element.AttributeToBeModify] = element;
            _levelByElement[element] = 1;

            RuntimeAttribute attribute = _attributeSystem.GetInstance(element.AttributeToBeModify);
            int level = _levelByElement[element];
            int arraySize = element.DamageAmount.Length;
            level = Mathf.Clamp(level, 0, arraySize);
            // DamageAmount is indexed by level, so level 1 reads the second entry.
            int newValue = element.DamageAmount[level];
            attribute.SetModifier(ModifyKey, newValue);
        }
    }


    public void AlterLevel(StaticDataElement element, int deltaLevel)
    {
        int originLevel = _levelByElement[element];
        int maxLevel = element.DamageAmount.Length - 1;
        int newLevel = originLevel + deltaLevel;
        // Warns when the target is negative or at or above the top index, then clamps it to
        // 0..Length-1. With 5 entries, level 3 plus 2 gives 5, which is clamped to 4 and uses
        // DamageAmount[4].
        if (newLevel < 0 || newLevel >= maxLevel)
        {
            Debug.LogWarning($"{newLevel} 超过等级范围", element);
        }

        newLevel = Mathf.Clamp(newLevel, 0, maxLevel);
        _levelByElement[element] = newLevel;

        RuntimeAttribute attribute = _attributeSystem.GetInstance(element.AttributeToBeModify);
        newLevel = Mathf.Clamp(newLevel, 0, maxLevel);
        int damage = element.DamageAmount[newLevel];
        attribute.SetModifier(ModifyKey, damage);
    }


    /// <summary>
    /// Uses the same target level as AlterLevel, but the stored level stays unchanged and the
    /// attribute only reports the values before and after.
    /// </summary>
    public void PreviewAlterResult(StaticDataElement element, int deltaLevel, out int before, out int after)
    {
        int originLevel = _levelByElement[element];
        int maxLevel = element.DamageAmount.Length - 1;
        int newLevel = originLevel + deltaLevel;
        if (newLevel < 0 || newLevel >= maxLevel)
        {
            Debug.LogWarning($"{newLevel} 超过等级范围", element);
        }

        newLevel = Mathf.Clamp(newLevel, 0, maxLevel);

        RuntimeAttribute attribute = _attributeSystem.GetInstance(element.AttributeToBeModify);
        int damage = element.DamageAmount[newLevel];
        attribute.PreviewSetResult(ModifyKey, damage, out before, out after);
    }


    public StaticDataElement GetElementByAttribute(StaticDataAttribute attribute)
    {
        // Throws KeyNotFoundException for an attribute that has no element.
        return _elementByAttribute[attribute];
    }

    public HashSet<StaticDataElement> GetAcquiredElements()
    {
        // Gathers each acquired perk's element and drops missing ones by Unity's null check; the
        // set removes duplicates.
        return new HashSet<StaticDataElement>(
            PerkSystem.Instance.AcquiredPerks
                .Select(perk => perk.BelongsToElement)
                .Where(element => element));
    }
}
