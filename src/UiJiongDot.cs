/*
 * One dot that shows either its normal or its fire part, and can pop from five times its size back
 * to 1 over a general-scaled duration of 1.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO;

public class UiJiongDot : MonoBehaviour
{
    public GameObject NormalPart;
    public GameObject FirePart;

    public void SetActive(bool active)
    {
        Utility.SetActive(NormalPart, !active);
        Utility.SetActive(FirePart, active);
    }
    
    public void DoAnim()
    {
        transform.localScale = Vector3.one * 5;
        WbtDOTween.DOScale(WbtTree.ScaleType.General, transform, Vector3.one, 1);
    }
}
