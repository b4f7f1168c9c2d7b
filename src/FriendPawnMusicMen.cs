/*
 * Every frame this sets the qin prop and the lobby-stage music state. In the title state the prop
 * is shown and the state is ALL. Otherwise, if the character's current weapon is the Qin, the prop
 * is hidden and the state is NOGUZHENG; if not, the prop is shown and the state is ALL.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class FriendPawnMusicMen : MonoBehaviour
{
    public GameObject QinWeaponGo;
    
    void Update()
    {
        if (BattleLogic.Instance.IsStateTitleState())
        {
            this.QinWeaponGo.SetActive(true);
            HyAudio.SetState(AK.STATES.BGM_LOBBY_STAGE_STATE.GROUP, AK.STATES.BGM_LOBBY_STAGE_STATE.STATE.ALL);
            return;
        }
        
        if (BattleLogic.Instance.HuangLaoBing.HandleWeapon.CurrentWeaponCommon.StaticData.Id == StaticDataPkWeapon.Qin)
        {
            this.QinWeaponGo.SetActive(false);
            HyAudio.SetState(AK.STATES.BGM_LOBBY_STAGE_STATE.GROUP, AK.STATES.BGM_LOBBY_STAGE_STATE.STATE.NOGUZHENG);
        }
        else
        {
            this.QinWeaponGo.SetActive(true);
            HyAudio.SetState(AK.STATES.BGM_LOBBY_STAGE_STATE.GROUP, AK.STATES.BGM_LOBBY_STAGE_STATE.STATE.ALL);
        }
    }
}
