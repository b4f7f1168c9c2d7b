/*
 * Fires Next when BattleLogic finds a lobby for its current state.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlConditionInLobby : MonoBehaviour
{
    public UnityEvent Next;

    public void Check()
    {
        if (BattleLogic.Instance.TryGetLobbyOnCurrentState())
            Next.Invoke();
    }
}
