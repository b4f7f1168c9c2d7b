/*
 * Spawn runs CreateLogicForLaser once per parent, from the parent's position along its right axis.
 * It makes each created Field follow its parent and records it, after clearing the earlier
 * records. Despawn forces the recorded fields over. SetRotationFleeHlb points this object's X axis
 * away from HuangLaoBing.
 */
using System.Collections.Generic;
using ALRARO.VeldaRia;
using UnityEngine;

public class LhzlBossLaserHelper : MonoBehaviour
{
    public ActorComponentBase Owner;
    public CreateLogic CreateLogicForLaser;

    private readonly List<Field> _fields = new List<Field>();
    
    public void Spawn(Transform[] parents)
    {
        _fields.Clear();
        
        foreach (var parent in parents)
        {
            CreateLogicForLaser.Run(Owner, parent.position, parent.right, go =>
            {
                var field = go.GetComponent<Field>();
                field.SetFollow(parent);
                _fields.Add(field);
            });
        }
    }

    public void Despawn()
    {
        foreach (var field in _fields)
        {
            field.ForceOver();
        }
    }

    public void SetRotationFleeHlb()
    {
        var hlb = BattleLogic.Instance.HuangLaoBing;
        var tr = transform;
        tr.right = tr.position - hlb.transform.position;
    }
}
