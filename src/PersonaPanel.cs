using System;
using UnityEngine;

/// <summary>
/// The costume (persona) slots of the cosplay panel: shows each inventory slot's costume and keeps
/// which slot is selected.
/// </summary>
public class PersonaPanel : MonoBehaviour
{
    public UiPersonaSlot[] Slots;

    public int CurrentIndex { get; private set; }

    public void Init()
    {
        foreach (var slot in Slots)
        {
            slot.Panel = this;
        }
        CurrentIndex = 0;
        Slots[0].Toggle.isOn = true;
        Refresh();
    }

    public void Refresh()
    {
        var personaSlots = InventorySystem.Instance.PersonaSlots;
        for (int i = 0; i < Slots.Length && i < personaSlots.Length; i++)
        {
            Slots[i].SetCostume(personaSlots[i].Costume);
        }
    }

    public void HandleSelect(UiPersonaSlot slot)
    {
        CurrentIndex = Array.IndexOf(Slots, slot);
    }
}
