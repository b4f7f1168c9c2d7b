/*
 * Holds the player's weapon, the persona (costume) slots and two perk inventories, and keeps them
 * in step with the perk and save systems. Awake sizes both slot arrays and registers the class as
 * a saver. Start subscribes to the perk system, so acquired Item and Can perks land in their slots
 * and removed ones are cleared. ApplyData only loads the weapon, the slot costumes and the costume
 * levels into fields; InitProgress then pushes them onto the character through ChangeWeapon and
 * ChangePersona. ChangePersona swaps the perk a costume grants at its current level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;
using ALRARO;

public class InventorySystem : MonoBehaviour, ISaver<HySaveDataV1>
{
    /// <summary>
    /// The lock and label keys are configured data, while Costume is NonSerialized and is filled
    /// only by ApplyData, ChangePersona or SwapPersona.
    /// </summary>
    [Serializable]
    public class PersonaSlot
    {
        public StaticDataLock RequireUnlock;

        [FormerlySerializedAs("LabelKey")] public string LabelTitleKey;

        public string LabelDescKey;

        [NonSerialized] public StaticDataCostume Costume;
    }

    public StaticDataWeapon DefaultWeapon;

    public StaticDataCostume DefaultPersona;

    public InventorySlots ItemSlots;
    public InventorySlots CanSlots;

    public PersonaSlot[] PersonaSlots;
    /// <summary>
    /// Maps a costume key to its upgrade level, and a missing key means level 0. It is replaced
    /// wholesale in ApplyData, which must run before GetCostumeLevel or UpgradeCostume is called.
    /// </summary>
    private Dictionary<string, int> _levelByCostumeKey;
    private string[] _costumeToBeApply;
    public static InventorySystem Instance { get; private set;}

    public delegate void EventPersonaChanged(int slotIndex, StaticDataCostume after, StaticDataCostume before);

    public event EventPersonaChanged OnPersonaChanged;

    public StaticDataWeapon CurrentWeapon { get; private set;}

    private void Awake()
    {
        Instance = this;
        // The slot arrays are sized in Awake, so they already exist when the Start subscriptions
        // begin adding perks to them.
        CanSlots.Init(CanSlots.DefaultCapacity);
        ItemSlots.Init(ItemSlots.DefaultCapacity);
        HySaveSystem.Instance.RegisterSaver(this, 3);
    }

    private void Start()
    {
        PerkSystem.Instance.OnAcquirePerk += HandleAcquirePerk;
        PerkSystem.Instance.OnRemovePerk += HandleRemovePerk;
    }

    private void OnDestroy()
    {
        PerkSystem.Instance.OnAcquirePerk -= HandleAcquirePerk;
        PerkSystem.Instance.OnRemovePerk -= HandleRemovePerk;
    }

    public void ApplyData(HySaveDataV1 data)
    {
        Debug.Log("读取武器");
        CurrentWeapon = DataStoreWeapon.GetWeapon(data.CurrentWeapon);
        if (!CurrentWeapon)
        {
            Debug.LogWarning("没找到初始武器：" + data.CurrentWeapon);
            CurrentWeapon = DefaultWeapon;
        }

        Debug.Log("读取人格");
        var list = new List<StaticDataCostume>();
        // Saved keys are resolved through GetCostumeByKey and fitted to the slot count, so 3 slots
        // with saved keys ["a","b"] give [a, b, null], and extra saved keys are ignored.
        if (data.CurrentPersonas is {Length: > 0})
        {
            var array =
                data.CurrentPersonas.Select(DataStoreCostume.GetCostumeByKey).ToArray();
            for (int i = 0; i < PersonaSlots.Length; i++)
            {
                list.Add(i < array.Length ? array[i] : null);
            }
        }
        else
        {
            // With nothing saved, slot 0 gets DefaultPersona and every other slot is left empty.
            Debug.LogWarning("没找到初始人格");
            list.Add(DefaultPersona);
            while (list.Count < PersonaSlots.Length)
            {
                list.Add(null);
            }
        }

        for (int i = 0; i < PersonaSlots.Length; i++)
        {
            PersonaSlots[i].Costume = list[i];
        }

        _levelByCostumeKey = data.CostumeLevel.ToDictionary();
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        Debug.Log("保存武器");
        data.CurrentWeapon = CurrentWeapon.WeaponKey;
        Debug.Log("保存人格");
        // An empty slot is saved as an empty string, and ApplyData later passes that string back
        // through GetCostumeByKey.
        data.CurrentPersonas = PersonaSlots.Select(slot => slot.Costume ? slot.Costume.CostumeKey : "").ToArray();
        data.CostumeLevel = _levelByCostumeKey.ToSaveData();
    }

    public bool InitProgress()
    {
        ChangeWeapon(CurrentWeapon);
        // Only slots 0 and 1 are applied here, so PersonaSlots needs at least two entries. Each
        // slot's costume is already stored, so ChangePersona treats it as its own previous
        // costume: it removes any of that costume's held level perks and then grants the perk for
        // the current level.
        for (int i = 0; i < 2; i++)
        {
            ChangePersona(i, PersonaSlots[i].Costume);
        }

        return true;
    }

    private void HandleAcquirePerk(RuntimePerk instance)
    {
        if (instance.StaticData.Type == PerkType.Item)
        {
            ItemSlots.AddEntry(instance);
        }
        else if (instance.StaticData.Type == PerkType.Can)
        {
            CanSlots.AddEntry(instance);
            // The perk's Object must carry an RlEventCan component, which is pointed back at this
            // runtime perk.
            instance.Object.GetComponent<RlEventCan>().Can = instance;
        }
    }

    private void HandleRemovePerk(RuntimePerk instance)
    {
        if (instance.StaticData.Type == PerkType.Item)
        {
            var index = ItemSlots.Find(instance);
            // A negative index means the perk never got a slot (for example, AddEntry returned -1
            // because the slots were full), so nothing is removed.
            if (index >= 0)
            {
                ItemSlots.RemoveAt(index);
            }
        }
        else if (instance.StaticData.Type == PerkType.Can)
        {
            var index = CanSlots.Find(instance);
            if (index >= 0)
            {
                CanSlots.RemoveAt(index);
            }
        }
    }

    public void ChangeWeapon(StaticDataWeapon weapon)
    {
        // Swaps the prefab on the character first and only then records the weapon.
        BattleLogic.Instance.HuangLaoBing.HandleWeapon.ChangeWeapon(weapon.WeaponPrefab);
        CurrentWeapon = weapon;
    }

    private void ChangeSkin(StaticDataCostume costume)
    {
        BattleLogic.Instance.HuangLaoBing.Cosplay.Change(costume.CostumeKey);
    }


    /// <summary>
    /// Slot 0 also drives the character's skin. The old costume's held perk, whatever its level, is
    /// removed before the new one is granted.
    /// </summary>
    public void ChangePersona(int index, StaticDataCostume costume)
    {
        if (index == 0 && costume)
        {
            ChangeSkin(costume);
        }

        var previousCostume = PersonaSlots[index].Costume;
        if (previousCostume)
        {
            // The costume may have been upgraded while worn, so whichever level's perk is held is
            // removed.
            foreach (var entry in previousCostume.LevelEntries)
            {
                var previousPerk = entry.Perk;
                if (previousPerk && PerkSystem.Instance.HasPerk(previousPerk))
                {
                    PerkSystem.Instance.RemovePerk(previousPerk);
                }
            }
        }

        if (costume)
        {
            // The stored level indexes LevelEntries directly and must stay below its length. For
            // example, after two UpgradeCostume calls the level is 2, which selects the third
            // entry.
            var perk = costume.LevelEntries[GetCostumeLevel(costume)].Perk;
            PerkSystem.Instance.AcquirePerk(perk);
        }

        PersonaSlots[index].Costume = costume;
        OnPersonaChanged?.Invoke(index, costume, previousCostume);
    }

    /// <summary>
    /// No perks are added or removed because both costumes stay equipped, and only the skin follows
    /// whichever costume lands in slot 0. Both events pass null as the previous costume.
    /// </summary>
    public void SwapPersona(int index1, int index2)
    {
        var pre1 = PersonaSlots[index1].Costume;
        var pre2 = PersonaSlots[index2].Costume;
        if (index1 == 0 && pre2)
        {
            ChangeSkin(pre2);
        }
        else if (index2 == 0 && pre1)
        {
            ChangeSkin(pre1);
        }

        PersonaSlots[index1].Costume = pre2;
        PersonaSlots[index2].Costume = pre1;
        OnPersonaChanged?.Invoke(index1, pre2, null);
        OnPersonaChanged?.Invoke(index2, pre1, null);
    }

    /// <summary>
    /// Compares with Unity's == operator, so passing null returns the first empty slot. The result
    /// is -1 when no slot matches.
    /// </summary>
    public int FindIndexByPersona(StaticDataCostume costume)
    {
        for (int i = 0; i < PersonaSlots.Length; i++)
        {
            if (PersonaSlots[i].Costume == costume) return i;
        }

        return -1;
    }

    /// <summary>
    /// Only the stored level rises; the perk of a costume already being worn stays at the old level
    /// until ChangePersona runs for that slot again.
    /// </summary>
    public void UpgradeCostume(StaticDataCostume costume)
    {
        int level = GetCostumeLevel(costume);
        _levelByCostumeKey[costume.CostumeKey] = level + 1;
    }

    public int GetCostumeLevel(StaticDataCostume costume)
    {
        if (!_levelByCostumeKey.TryGetValue(costume.CostumeKey, out int lv))
        {
            lv = 0;
        }

        return lv;
    }
}
