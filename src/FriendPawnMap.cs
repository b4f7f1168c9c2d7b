/*
 * On every come-out, sets SimpleSkin to the map-friend skin index from the current level's theme,
 * so the skin follows the level.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class FriendPawnMap : MonoBehaviour
{
    public SimpleSkin SimpleSkin;
    
    private FriendPawn _friendPawn;

    void Awake()
    {
        _friendPawn = GetComponent<FriendPawn>();
        _friendPawn.OnComeOut += () =>
        {
            SimpleSkin.ChangeSkin(RunManager.Instance.GetCurrentLevel().ThemeSO.MapFriendSkinIndex);
        };
    }
}
