/*
 * Detail pane for the enemy taken from a selected list entry. Refresh resets title and description
 * to a placeholder and fills them and the portrait only when revealed. It builds a tag line from
 * the enemy's tags and always shows the kill count.
 */
using Humanizer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class WikiEnemyDetailView : MonoBehaviour, IDetailView
{
    public StaticDataEnemy Enemy;

    public string UnrevealedText = "???";
    public string KillAmountTextKey = "friend_manual_enemy_kill_amount";

    [Header("Components")]
    public TextMeshProUGUI TitleControl;
    public TextMeshProUGUI DescControl;
    public TextMeshProUGUI TriviaControl;
    public TextMeshProUGUI TagControl;
    public TextMeshProUGUI CounterControl;
    public Image PortraitControl;

    public void Init(GameObject entry)
    {
        var listItem = entry.GetComponent<WikiEnemyListItem>();
        Enemy = listItem.Enemy;
    }

    public void Refresh()
    {
        // Returns early while Enemy is unset, which is the case until Init or a direct assignment.
        if (!Enemy)
        {
            return;
        }

        // 重置信息
        TitleControl.text = UnrevealedText;
        DescControl.text = UnrevealedText;
        if (Enemy.ShowTriviaInWiki)
        {
            LocalizationManager.Apply(TriviaControl, Enemy.TriviaKey);
        }
        else
        {
            TriviaControl.text = null;
        }

        // 变量
        Sprite portrait = null;

        // 已解锁
        if (WikiUtil.IsRevealed(Enemy))
        {
            LocalizationManager.Apply(TitleControl, Enemy.TitleKey);
            LocalizationManager.Apply(DescControl, Enemy.DescKey);
            portrait = Enemy.PortraitSprite;
        }

        if (StatisticManager.Instance.DebugStatistic)
        {
            // Debug info is appended even to placeholder text.
            DescControl.text += "\n=== EnemyKey ===\n" + Enemy.EnemyKey;
        }

        if (WikiUtil.IsRevealed(Enemy)) // 已解锁
        {
            // Five format arguments; unused slots stay empty, so two tags fill args[0] and args[1]
            // and leave three blanks.
            var args = new object[] { "", "", "", "", "" };
            for (int i = 0; i < Enemy.EnemyTags.Length; i++)
            {
                var enemyTag = Enemy.EnemyTags[i];
                // Key built from the lowercased enum name, so a tag named Flying maps to
                // friend_manual_enemy_tag_flying.
                var lang = "friend_manual_enemy_tag_" + enemyTag.ToString().ToLower();
                args[i] = $"<u>{LocalizationManager.Get(lang)}</u>";
            }
            LocalizationManager.Apply(TagControl, "friend_manual_enemy_tag_desc", args);
        }
        else
        {
            TagControl.text = "";
        }

        // 统计信息
        var counter = StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(Enemy);
        LocalizationManager.Apply(CounterControl, KillAmountTextKey, counter);

        // 立绘
        PortraitControl.enabled = portrait;
        PortraitControl.sprite = portrait;
    }
}
