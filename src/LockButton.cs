/*
 * Unlock button tied to a quest. Refresh chooses which of three visuals to show and caches the
 * token cost from the quest instance's RlQuestRewardUnlock. As a Choice cost, Check, Pay and
 * Commit carry out the purchase: Check tests that the reward can be collected and that tokens
 * suffice, Pay deducts the cost, and Commit collects the reward and invokes Unlock.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

/// <summary>
/// 解锁按钮
/// </summary>
public class LockButton : MonoBehaviour, Choice.IChoiceCost
{
    public StaticDataQuest Quest;

    [Header("Components")]

    public Transform MaskTransform;

    public GameObject UnrevealedGo;

    public GameObject ComingSoonGo;

    public GameObject PayToUnlockGo;

    public TextMeshProUGUI PayToUnlockTextControl;

    public UnityEvent Unlock;

    /// <summary>
    /// Cached by Refresh and read by Check and Pay, so Refresh must run before them. It stays 0
    /// while Quest is unset.
    /// </summary>
    private int _tokenCost;

    /// <summary>
    /// {0} becomes the cost, so a cost of 30 gives "30&lt;sprite name=token&gt;", and TextMeshPro
    /// renders the sprite tag.
    /// </summary>
    public string CostTextTemplate = "{0}<sprite name=token>";

    public int CurrentToken => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token);
    
    /// <summary>
    /// 刷新界面, 展示是 "奖励预告" 事件 还是 "解锁按钮"
    /// </summary>
    public void Refresh()
    {
        var questSystem = QuestSystem.Instance;

        //任务不存在, 则是历史残留, 显示一个默认的样子
        if (Quest)
        {
            var toBeUnlock = questSystem.GetQuestInstance(Quest).GetComponent<RlQuestRewardUnlock>().ToBeUnlock;
            _tokenCost = toBeUnlock.CostToken;

            MaskTransform.gameObject.SetActive(true);

            // ComingSoon is checked first, so it takes priority over a reward that can be
            // collected.
            if (toBeUnlock.ComingSoon) //到预告时间了
            {
                UnrevealedGo.SetActive(false);
                ComingSoonGo.SetActive(true);
                PayToUnlockGo.SetActive(false);
            }
            else if (questSystem.CanCollectReward(Quest))
            {
                UnrevealedGo.SetActive(false);
                ComingSoonGo.SetActive(false);
                PayToUnlockGo.SetActive(true);

                var costText = string.Format(CostTextTemplate, _tokenCost);
                PayToUnlockTextControl.text = costText;
            }
            else
            {
                UnrevealedGo.SetActive(true);
                ComingSoonGo.SetActive(false);
                PayToUnlockGo.SetActive(false);
            }
        }
        else
        {
            // Without a quest the mask is hidden, and none of the three states is shown.
            MaskTransform.gameObject.SetActive(false);
        }
    }

    public bool Check(out string reasonKey)
    {
        reasonKey = null;

        // The locked case is checked before tokens, so its reason is reported even when tokens are
        // also short.
        if (!QuestSystem.Instance.CanCollectReward(Quest))
        {
            reasonKey = "bark_hlb_locked";
            return false;
        }

        var currentToken = CurrentToken;
        if (currentToken < _tokenCost)
        {
            reasonKey = "bark_hlb_poor_token";
            return false;
        }
        
        return true;
    }

    public void Pay()
    {
        var currentToken = CurrentToken;
        // For example, 50 tokens and a cost of 30 leave 20.
        var newToken = currentToken - _tokenCost;

        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, newToken);
    }

    public void Commit()
    {
        QuestSystem.Instance.CollectReward(Quest);
        Unlock.Invoke();
    }
}
