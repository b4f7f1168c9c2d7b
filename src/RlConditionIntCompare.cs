/*
 * Fires Next when a pulled int compares to CompareTo according to Type.
 */
using System;
using UnityEngine;

public class RlConditionIntCompare : MonoBehaviour
{
    public FlowInput2<int> ValueSource;

    public int CompareTo;

    public UnityEngine.Events.UnityEvent Next;
    public TypeEnum Type;

    public void Check()
    {
        // ValueSource is pulled exactly once, inside the selected case, and a Type value outside
        // the three members throws.
        switch (Type)
        {
            case TypeEnum.Equal:
                if (ValueSource.Pull() == CompareTo)
                    Next.Invoke();
                break;
            case TypeEnum.GreaterEqual:
                if (ValueSource.Pull() >= CompareTo)
                    Next.Invoke();
                break;
            case TypeEnum.LessEqual:
                if (ValueSource.Pull() <= CompareTo)
                    Next.Invoke();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// All comparisons include equality: with a CompareTo of 5, a value of 5 passes all three
    /// types, while 6 passes only GreaterEqual.
    /// </summary>
    public enum TypeEnum
    {
        Equal,
        GreaterEqual,
        LessEqual
    }
}
