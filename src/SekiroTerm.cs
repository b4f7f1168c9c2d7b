/*
 * Holds references to a title text and a counter text for one UI entry.
 */
using TMPro;
using UnityEngine;

public class SekiroTerm : MonoBehaviour
{
    [Header("Components")]
    public TextMeshProUGUI TitleControl;
    
    public TextMeshProUGUI CounterControl;
    
}
