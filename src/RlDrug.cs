/*
 * Rolls a drug: Randomize picks a random set of effects from the archetype's pool, spawns each
 * effect's runtime logic as a child, and collects every IDrugComponent found on them. The
 * description, price and icon properties read the rolled effects and components, so Randomize must
 * run before any of them or Consume. Consume hands the use to each component in the order
 * collected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class RlDrug : MonoBehaviour
{
    public StaticDataDrugArchetype Archetype;
    
    private StaticDataDrugEffect[] _effects = null;
    private IDrugComponent[] _components = null;
    private readonly Dictionary<IDrugComponent, StaticDataDrugEffect> _effectByComponent = new Dictionary<IDrugComponent, StaticDataDrugEffect>();

    /// <summary>
    /// One text per component, built by that component; a single effect can contribute several.
    /// </summary>
    public string[] Descriptions => _components.Select(drug => drug.BuildDesc()).ToArray();
    /// <summary>
    /// Sum of the Price of each rolled effect.
    /// </summary>
    public int Price => _effects.Sum(effect => effect.Price);
    /// <summary>
    /// Taken from the first rolled effect, so at least one effect must have been rolled.
    /// </summary>
    public Sprite Icon => _effects.First().Icon;

    public int GetPossibilityCount()
    {
        return Archetype.EffectPool.Length;
    }

    /// <summary>
    /// Each reroll leaves out every effect from the previous roll, so a reroll never repeats one;
    /// if fewer than SlotCount effects remain in the pool, fewer are taken.
    /// </summary>
    public void Randomize()
    {
        // Clears the previous roll's spawned logic before new children are made.
        GameObjectUtil.DestroyChildren(transform);
        var currentEffect = new HashSet<StaticDataDrugEffect>();
        if (_effects != null)
        {
            currentEffect.UnionWith(_effects);
        }
        // Ordering by Random.value shuffles the remaining pool, and Take keeps the first SlotCount
        // of it.
        _effects =  Archetype.EffectPool
            .Where(effect => !currentEffect.Contains(effect))
            .OrderBy(_ => Random.value)
            .Take(Archetype.SlotCount)
            .ToArray();
        var components = new List<IDrugComponent>();
        foreach (var effect in _effects)
        {
            var obj = Instantiate(effect.RuntimeLogic, transform);
            var icomps = obj.GetComponents<IDrugComponent>();
            foreach (var icomp in icomps)
            {
                _effectByComponent[icomp] = effect;
                components.Add(icomp);
            }
        }
        _components = components.ToArray();
    }

    public void Consume()
    {
        foreach (var drug in _components)
        {
            drug.OnConsume();
        }
    }
}
