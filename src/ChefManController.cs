/*
 * Swaps between a choose panel and a result panel: entering the stage shows choosing, and picking
 * any card shows the result.
 */
using DG.Tweening;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class ChefManController : MonoBehaviour
{
    public GameObject PanelChoose;
    public GameObject PanelResult;
    
    public void OnEnterStage()
    {
        PanelChoose.SetActive(true);
        PanelResult.SetActive(false);
    }

    public void OnShowPanel()
    {
    }

    public void OnChoose(CardComponentBase card)
    {
        PanelChoose.SetActive(false);
        PanelResult.SetActive(true);
    }
}
