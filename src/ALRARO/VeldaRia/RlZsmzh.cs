/*
 * For each enemy within radius 99 of the character's centre, spawns one BunSmall pickup at that
 * enemy's effect socket.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRAROTools.Runtime;

namespace ALRARO.VeldaRia
{
    public class RlZsmzh : MonoBehaviour
    {
        public void Execute()
        {
            List<ActorComponentBase> list = new List<ActorComponentBase>();
            ActorUtil.OverlapActorBase(BattleLogic.Instance.HuangLaoBing.CenterPosition, 99, ActorType.Enemy, list);
            foreach (ActorComponentBase actor in list)
            {
                // Looked up on every pass, although the result does not depend on the actor.
                StaticDataPick jinBi = DataStorePick.GetPick(StaticDataPkPick.BunSmall);
                PickSystem.Instance.SpawnPick(jinBi, actor.EffectSocket.position, 10f);
            }
        }
    }
}
