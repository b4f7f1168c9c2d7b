/*
 * Pulses the start prompt's alpha and scale in endless yoyo loops until a fade-out replaces them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{
    public Image SpaceToStart;
    private void Start()
    {
        SpaceToStart.DOFade(0.5f, 0.5f)
            .SetLoops(-1, LoopType.Yoyo);
        
        SpaceToStart.transform.DOScale(1.2f, 0.5f)
            .SetLoops(-1, LoopType.Yoyo);
    }

    public void ToSpaceTextFadeOut(float duration)
    {
        // The endless loops are killed first so they do not fight the fade-out tweens.
        SpaceToStart.DOKill();
        SpaceToStart.transform.DOKill();
        SpaceToStart.transform.DOScale(Vector3.one * 2, duration);
        SpaceToStart.DOFade(0, duration);
    }
}
