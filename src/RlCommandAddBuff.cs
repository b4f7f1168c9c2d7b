/*
 * Serves as a base for commands that add one buff to a subject several times. Derived classes must
 * assign BuffSubject before calling AddBuff, which adds BuffToBeAdd StackCount times, so a
 * StackCount of zero or less adds nothing.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public abstract class RlCommandAddBuff : MonoBehaviour
{
    public StaticDataBuff BuffToBeAdd;

    public int StackCount = 1;

    protected ActorComponentBuff BuffSubject;

    protected void AddBuff()
    {
        for (var i = 0; i < StackCount; i++)
        {
            BuffSubject.AddBuff(BuffToBeAdd);
        }
    }
}
