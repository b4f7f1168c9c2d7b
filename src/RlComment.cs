/*
 * Holds a five-line editor note and has no runtime behaviour.
 */
using UnityEngine;

public class RlComment : MonoBehaviour
{
    [Multiline(5)] public string Comment;
}
