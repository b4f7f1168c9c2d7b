/*
 * Tracks fields attached to the character. AddField makes the pulled actor's Field follow the
 * character's centre socket and records it. DespawnAllFields ends each recorded field and empties
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlTdsg : MonoBehaviour
    {
        public FlowInput2<ActorComponentBase> Source;

        private readonly List<Field> _fields = new List<Field>();


        public void AddField()
        {
            Field field = Source.Pull().GetComponent<Field>();
            ALRARO.VeldaRia.HuangLaoBing hlb = ALRARO.VeldaRia.BattleLogic.Instance.HuangLaoBing;
            field.SetFollow(hlb.CenterSocket);
            // Duplicates are not checked, so a field added twice is ended twice.
            _fields.Add(field);
        }

        public void DespawnAllFields()
        {
            foreach (Field field in _fields)
            {
                field.ForceOver();
            }
            _fields.Clear();
        }
    }
}
