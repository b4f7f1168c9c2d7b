/*
 * Shows the score earned in a run and animates it into progress experience. Awake creates one
 * score row per ProgressSystem counter. Refresh fills the rows, sums their scores into _scoreValue
 * and reads the next progress entry. ScoreAnimation needs Refresh to have run first; it fades the
 * rows and total in, then adds the score to Experience one point at a time and raises Level
 * whenever the next entry's requirement is reached. RefreshComingSoon and RefreshExperience keep
 * the next-reward section in step during that loop.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using static ALRARO.WbtDOTween;
using static ALRARO.WbtTree;

public class ProgressScoreController : MonoBehaviour
{
    [Header("Score Rules")]
    public ReferenceBlackBoard ScorePrefab;

    public Transform ScoreContainer;
    public TextMeshProUGUI SumScoreText;
    public TextMeshProUGUI SumComingSoonText;

    [Header("Coming Soon")]
    public GameObject ComingSoonRoot;

    public CanvasGroup ComingSoonCopyRoot;
    public GameObject NewLabelPrefab;
    public TextMeshProUGUI ComingSoonType;
    public TextMeshProUGUI ComingSoonTitle;
    public Image ComingSoonIcon;
    public Image ComingSoonBg;
    public TextMeshProUGUI ComingSoonText1;
    public TextMeshProUGUI ComingSoonText2;
    public Transform UpgradeContainer;

    [Header("Animation")]
    public float ScoreFadeTime = 0.5f;

    public float ScoreInterval = 0.2f;
    public float NumAnimationInterval = 0.05f;
    public float MaxNumAnimationDuration = 2.5f;
    public float IconFadeTime = 1.0f;

    private int _scoreValue;
    private StaticDataProgress _currentProgressEntry;
    private Dictionary<ScoreCounter, ReferenceBlackBoard> _scoreByCounter;

    void Awake()
    {
        // Runs once, so rows persist across shows and Refresh only rewrites their text;
        // ProgressSystem.Instance must already be set when this runs.
        GameObjectUtil.DestroyChildren(ScoreContainer);
        _scoreByCounter = new Dictionary<ScoreCounter, ReferenceBlackBoard>();
        foreach (var counter in ProgressSystem.Instance.Counters())
        {
            var score = Instantiate(ScorePrefab, ScoreContainer);
            _scoreByCounter[counter] = score;
        }
    }

    public void Refresh()
    {
        GameObjectUtil.DestroyChildren(UpgradeContainer);
        SumComingSoonText.gameObject.SetActive(false);
        
        _scoreValue = 0;
        foreach (var (counter, board) in _scoreByCounter)
        {
            var rule = board.GetReference<TextMeshProUGUI>("RuleText");
            var score = board.GetReference<TextMeshProUGUI>("ScoreText");
            // Each row's score is the counter's count times its score, rounded up: 3 kills at 1.5
            // give 4.5, which is shown and added as 5.
            var x = Mathf.CeilToInt(counter.Count * counter.Score);
            var fmt = LocalizationManager.Get(counter.TextKey);
            rule.text = string.Format(fmt, counter.Count);
            score.text = string.Format("{0}", x);
            // Rows and the total start fully transparent so that ScoreAnimation can fade them in.
            score.color = new Color(1, 1, 1, 0.0f);
            _scoreValue += x;
        }

        SumScoreText.text = string.Format("+{0}", _scoreValue);
        SumScoreText.color = new Color(1, 1, 1, 0.0f);
        _currentProgressEntry = ProgressSystem.Instance.GetCurrentProgressEntry();
        RefreshComingSoon(_currentProgressEntry);
    }

    private void RefreshComingSoon(StaticDataProgress entry)
    {
        // The entry is missing when no progress entry exists for the current level. Then the
        // next-reward section is hidden and the full message shown instead. This branch can also
        // be reached mid-animation after the last level-up, so it stops the counting sound started
        // in ScoreAnimation.
        if (entry)
        {
            ComingSoonRoot.SetActive(true);
            ComingSoonType.text = LocalizationManager.Get("progress_type_" + entry.RewardType);
            ComingSoonTitle.text = LocalizationManager.Get(entry.TitleKey);
            ComingSoonIcon.sprite = entry.Icon;
            ComingSoonBg.enabled = entry.Bg;
            ComingSoonBg.sprite = entry.Bg;
            RefreshExperience(entry);
            
        }
        else
        {
            HyAudio.PostEventGlobal(AK.EVENTS.STOP_UI_PROGRESSNUM);
            ComingSoonRoot.SetActive(false);
            ComingSoonText1.text = LocalizationManager.Get("progress_tooltip_full");
            ComingSoonText2.gameObject.SetActive(false);
            SumComingSoonText.gameObject.SetActive(false);
        }
    }

    private void RefreshExperience(StaticDataProgress progress)
    {
        var experience = ProgressSystem.Instance.Experience;
        var expDelta = progress.ExperienceDelta;
        ComingSoonText2.gameObject.SetActive(true);
        ComingSoonText1.text = LocalizationManager.Get("progress_tooltip_coming_soon");
        ComingSoonText2.text = string.Format("{0}/{1}", experience, expDelta);
    }
    
    public IEnumerator ScoreAnimation()
    {
        // Rows fade and shrink in one after another, ScoreInterval apart, without waiting for each
        // tween to finish.
        foreach (var board in _scoreByCounter.Values)
        {
            var score = board.GetReference<TextMeshProUGUI>("ScoreText");
            var seq = Sequence(ScaleType.Moment);
            seq.Insert(0.0f, score.DOFade(1.0f, ScoreFadeTime).From(0.0f));
            seq.Insert(0.0f, score.transform.DOScale(1.0f, ScoreFadeTime).From(1.2f));
            yield return WaitForSeconds(ScoreInterval, ScaleType.Moment);
        }

        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDOING);

        {
            var seq = Sequence(ScaleType.Moment);
            seq.Insert(0.0f, SumScoreText.DOFade(1.0f, 0.1f).From(0.0f));
            seq.Insert(0.0f, SumScoreText.transform.DOScale(1.0f, ScoreFadeTime).From(2.0f).SetEase(Ease.InCubic));
            // The second total beside the next reward only appears when there is score to add and
            // a next entry to add it to.
            if (_scoreValue > 0 && _currentProgressEntry)
            {
                SumComingSoonText.gameObject.SetActive(true);
                SumComingSoonText.text = string.Format(" +{0}", _scoreValue);
                seq.Insert(0.0f, SumComingSoonText.DOFade(1.0f, 0.1f).From(0.0f));
                seq.Insert(0.0f, SumComingSoonText.transform.DOScale(1.0f, ScoreFadeTime).From(2.0f).SetEase(Ease.InCubic));
            }

            yield return seq.WaitForCompletion();
            if (_scoreValue > 0 && _currentProgressEntry)
            {
                HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_PROGRESSNUM);
            }
        }


        {
            var acquiredValue = _scoreValue;
            var interval = NumAnimationInterval;
            // Keeps the whole count-up within MaxNumAnimationDuration. With the default 0.05 and a
            // score of 100, 5 seconds exceeds 2.5, so each step becomes 2.5 / 100 = 0.025. A score
            // of 0 never divides, because 0 never exceeds the limit.
            if (interval * acquiredValue > MaxNumAnimationDuration)
            {
                interval = MaxNumAnimationDuration / acquiredValue;
            }

            // A do-while loop, so a zero score still passes once through the level-up check; each
            // pass adds at most one point and then waits one step.
            do
            {
                if (!_currentProgressEntry) break;

                if (acquiredValue > 0)
                {
                    ProgressSystem.Instance.Experience++;
                    RefreshExperience(_currentProgressEntry);
                    acquiredValue--;
                }

                // A while rather than an if, so one point can cross more than one requirement in a
                // row. With experience 9 and a requirement of 10, the point makes 10; the loop
                // then subtracts 10 to leave 0, raises Level and moves to the next entry.
                while (_currentProgressEntry && ProgressSystem.Instance.Experience >= _currentProgressEntry.ExperienceDelta)
                {
                    // Copies the next-reward display before it is refreshed, so the copy in
                    // UpgradeContainer keeps showing the reward just gained. The layout rebuild
                    // gives the copy its size before the fading duplicate inside it is made.
                    var animationIcon = Instantiate(ComingSoonCopyRoot, UpgradeContainer);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(animationIcon.GetComponent<RectTransform>());
                    var icon = Instantiate(animationIcon, animationIcon.transform);
                    Instantiate(NewLabelPrefab, animationIcon.transform);
                    var seq = Sequence(ScaleType.Moment);
                    seq.Insert(0.0f, icon.DOFade(0.0f, IconFadeTime));
                    seq.Insert(0.0f, icon.transform.DOScale(2.0f, IconFadeTime));
                    seq.OnComplete(() => { Destroy(icon.gameObject); });
                    HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_TOOLBARDONE);
                    // Experience is lowered while Level still points at an existing entry, so the
                    // setter keeps the remainder instead of forcing it to zero.
                    ProgressSystem.Instance.Experience -= _currentProgressEntry.ExperienceDelta;
                    ProgressSystem.Instance.Level++;
                    EventChannelBus.Instance.EventChannelLib.OnProgressLevelUp.Trigger();
                    _currentProgressEntry = ProgressSystem.Instance.GetCurrentProgressEntry();
                    RefreshComingSoon(_currentProgressEntry);
                }

                yield return WaitForSeconds(interval, ScaleType.Moment);
            } while (acquiredValue > 0);

            // Uses the same condition as the start of the count-up: it stops the sound and fades
            // the second total out.
            if (_scoreValue > 0 && _currentProgressEntry)
            {
                HyAudio.PostEventGlobal(AK.EVENTS.STOP_UI_PROGRESSNUM);
                SumComingSoonText.DOFade(0.0f, 0.1f);
            }
        }
    }
}
