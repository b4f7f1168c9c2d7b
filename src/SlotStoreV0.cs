/*
 * Provides the first save format. Initial data is a JSON-serialised V0 record with the bow and the
 * Hp costume. Migration ignores any earlier data and returns that initial record.
 */
using UnityEngine;
using ALRARO;

public class SlotStoreV0 : ISlotStore
{
    public string CreateInitialData()
    {
        var saveData = new HySaveDataV0()
        {
            CurrentWeapon = "Bow",
            CurrentCostume = "Hp",
        };

        return JsonUtility.ToJson(saveData);
    }

    public string Migrate(string previousData)
    {
        return CreateInitialData();
    }
}
