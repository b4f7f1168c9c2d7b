/*
 * Holds the title and description text fields that a tooltip fills in.
 */
using TMPro;
using UnityEngine;

public class TooltipComponentBase : MonoBehaviour
{
    [Header("Components")]
    public TextMeshProUGUI TitleControl;
    
    public TextMeshProUGUI DescControl;
}
