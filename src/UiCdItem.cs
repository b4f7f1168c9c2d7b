/*
 * Fills a cover image by a 0 to 1 amount. The cover takes the ready colour once the amount reaches
 * 1 and the not-ready colour otherwise, while the base always takes BaseColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCdItem : MonoBehaviour
{
    public Image Base;
    public Image Cover;

    public Color BaseColor = Color.white;
    public Color CoverColorReady = Color.white;
    public Color CoverColorNotReady = Color.white;

    public void Refresh(float para01)
    {
        Cover.fillAmount = para01;

        Base.color = BaseColor;
        Cover.color = para01 >= 1f ? CoverColorReady : CoverColorNotReady;
    }
}
