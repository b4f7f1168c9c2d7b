/*
 * A ScriptableObject asset, made from the Hy/Run menu, that holds a run's key, icon, lobby gate
 * vortex colour and sprite, and an ordered array of per-theme entries with HpTier and step
 * difficulty indices.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Hy/Run")]
public class HyRun : ScriptableObject
{
    [System.Serializable]
    public class Wrapper
    {
        public HyTheme Theme;
        [Tooltip("主题包含的迷宫块中最弱的块的HpTier，最强的块的HpTier+4")]
        [Min(0)] public int HpTier = 1;
        public int[] StepDifficultyIndexArr;
    }

    public string Key;
    [Tooltip("是否是通关存档（此时玩家可在大厅穿越到任意关卡）")]
    public bool IsGameClearRun;
    public Sprite Icon;
    public Wrapper[] AllWrapper;

    [HyColor]
    public Color LobbyGateVortexLightColor = Color.white;
    public Sprite LobbyGateVortexSprite;
}
