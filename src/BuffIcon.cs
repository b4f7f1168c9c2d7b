/*
 * Displays one buff. Refresh copies the buff's icon and background color, sets the timer fill to
 * Ratio, and shows StackCount on a badge only when the buff enables stack display. It runs only
 * when called, including from the context menu.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class BuffIcon : MonoBehaviour
{
    public StaticDataBuff Buff;
    [Range(0,1)]
    public float Ratio;
    public int StackCount;
    [Header("Components")]
    public Image BgControl;
    public Image IconControl;
    public Image TimerControl;
    public TextMeshProUGUI BadgeText;
    
    [ContextMenu("Refresh")]
    public void Refresh()
    {
        if (Buff.ShowStackCount)
        {
            BadgeText.gameObject.SetActive(true);
            BadgeText.text = $"{StackCount}";
        }
        else
        {
            BadgeText.gameObject.SetActive(false);
        }
        IconControl.sprite = Buff.Icon;
        BgControl.color = Buff.BgColor;
        TimerControl.fillAmount = Ratio;
    }
}
