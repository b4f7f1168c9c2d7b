using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The costume's automatic execute (perk 58), whose logic R switches on and off; the HUD's auto
    /// execute widget shows while it is off.
    /// </summary>
    public static partial class Data
    {
        static void RegisterCostumeExecute()
        {
            var perk = Perk(StaticDataPkPerk.Costume_Execute_1, "Costume_Execute_1", PerkType.Costume);
            var logic = Prefabs.Blank("PerkLogic_Costume_Execute_1");
            logic.AddComponent<RlCostumeExecute>();
            perk.RuntimeLogic = logic;
        }
    }
}
