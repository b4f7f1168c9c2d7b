/*
 * One wiki enemy row. It shows a zero-padded number with the localized title or a placeholder. A
 * reward marker appears when allowed and the enemy's wiki quest has a collectable reward.
 */
using UnityEngine;
using TMPro;
using ALRARO.VeldaRia;

public class WikiEnemyListItem : MonoBehaviour
{
    public StaticDataEnemy Enemy;

    public int IdLength = 3;
    public string UnrevealedText = "???";
    public bool AllowAcquireBing;

    [Header("Components")]
    public TextMeshProUGUI TitleControl;
    public CollectBing BingMark;

    public void Refresh()
    {
        TitleControl.text = UnrevealedText;
        if (WikiUtil.IsRevealed(Enemy))
        {
            LocalizationManager.Apply(TitleControl, Enemy.TitleKey);
        }
        // With IdLength 3, an unrevealed enemy with WikiNumber 7 reads 007 ???.
        TitleControl.text = Enemy.WikiNumber.ToString($"D{IdLength}") + " " + TitleControl.text;

        if (AllowAcquireBing)
        {
            var quest = DataStoreQuest.GetWikiQuest(Enemy);
            BingMark.gameObject.SetActive(QuestSystem.Instance.CanCollectReward(quest));
        }
        else
        {
            BingMark.gameObject.SetActive(false);
        }
    }
}
