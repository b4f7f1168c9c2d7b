/*
 * Shows the heat system's total spent heat as "+N", on Awake and whenever Refresh is called.
 */
using TMPro;
using UnityEngine;

public class HeatTextMoreBing : MonoBehaviour
{
    public TextMeshProUGUI TextControl;
    
    private void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        var num = HeatSystem.Instance.GetExtraBing();
        TextControl.text = $"+{num}";
    }
}
