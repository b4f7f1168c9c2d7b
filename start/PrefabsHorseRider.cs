using ALRARO.VeldaRia;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>The HorseRider boss adventure's tribe (for now the run's boss).</summary>
        public static CombatTribe HorseRiderTribe => BossTribe;
    }
}
