/*
 * Grid cell for a pick. It masks and disables unrevealed picks and shows a reward marker when
 * allowed and the pick's wiki quest can be collected.
 */
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class WikiPickGridItem : MonoBehaviour
{
    public StaticDataPick Food;
    public bool AllowAcquireBing;

    [Header("Component")]
    public GameObject RevealMask;
    public Selectable Control;
    public Image IconControl;
    public CollectBing BingMark;

    public void Refresh()
    {
        Control.interactable = WikiUtil.IsRevealed(Food);
        RevealMask.SetActive(!Control.interactable);

        if (AllowAcquireBing)
        {
            var quest = DataStoreQuest.GetWikiQuest(Food);
            BingMark.gameObject.SetActive(QuestSystem.Instance.CanCollectReward(quest));
        }
        else
        {
            BingMark.gameObject.SetActive(false);
        }

        // The icon is set even when unrevealed, leaving RevealMask to cover it.
        IconControl.sprite = Food.Icon;
    }
}
