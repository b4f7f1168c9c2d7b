/*
 * Component holding one integer, 1000 unless changed in the Inspector.
 */
using UnityEngine;

public class WithExtraNp : MonoBehaviour
{
    public int Value = 1000;
}
