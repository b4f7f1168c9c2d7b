using ALRARO.VeldaRia;

namespace Start
{
    /// <summary>
    /// The picks the run's enemies drop: the jiong pick (id 14) that JiongSystem drops now and then
    /// from a fallen grunt, which changes the jiong points when taken.
    /// </summary>
    public static partial class Data
    {
        static void RegisterDropPicks()
        {
            var jiong = Asset<StaticDataPick>("StaticDataPick", "Jiong");
            jiong.Id = StaticDataPkPick.Jiong;
            jiong.PickKey = "Jiong";
            jiong.Type = global::PickType.Drop;
            jiong.TitleKey = "pick_Jiong";
            jiong.SfxOnConsume = new AK.Wwise.Event();
            var logic = Prefabs.Blank("PickLogic_Jiong");
            logic.AddComponent<RlChangeJiong>();
            jiong.RuntimeLogic = logic;
        }
    }
}
