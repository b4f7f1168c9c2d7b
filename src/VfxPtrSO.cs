/*
 * ScriptableObject asset holding a single integer Id, -1 unless set.
 */
using UnityEngine;
using Utility = EvroVel.Tool.Utility;

public class VfxPtrSO : ScriptableObject
{
    public int Id = -1;
}
