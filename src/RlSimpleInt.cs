using UnityEngine;

/// <summary>
/// Holds one integer for other logic to read, default 1.
/// </summary>
public class RlSimpleInt : MonoBehaviour
{
    public int IntValue = 1;
}
