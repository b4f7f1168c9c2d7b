using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The qin's item TearInto2WithMoreNoteAndMusicNote (the item shop deals it while the qin is held):
    /// while it is held, a qin ghost that hits an enemy and bounces gives the hero the
    /// MusicNoteTrackForHlb buff, whose RlMusicNoteTrackForHlb marks that enemy; the qin's next notes
    /// home on it. The buff lasts 5 s.
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkQinNote()
        {
            var perk = Perk(StaticDataPkPerk.TearInto2WithMoreNoteAndMusicNote, PerkType.Item);
            perk.Price = 15;
            perk.BelongsToWeapon = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Qin");
            perk.RuntimeLogic = Prefabs.Blank("PerkLogic_" + perk.PerkKey);
            var logic = Prefabs.Blank("BuffLogic_MusicNoteTrackForHlb");
            logic.AddComponent<RlMusicNoteTrackForHlb>();
            SurroundBuff("MusicNoteTrackForHlb", logic).DefaultLifeTime = 5f;
        }
    }
}
