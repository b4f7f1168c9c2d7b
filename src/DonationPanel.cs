/*
 * Runs a donation panel: the player picks an amount on a donation button, coins are spent, and a
 * gauge fills toward FullAmount. Each time the gauge fills, a set of pickups drops and a reward
 * counter rises. RefreshContent clears the chat lines and restarts DonationProcedure, a looping
 * coroutine that waits in WaitDonate and pauses the game for a ceremony. It then animates the
 * gauge in segments split at each full point, saves progress and posts a reply line chosen by
 * SelectEyeTextKey. Progress and reward count are held in MoneySystem, not in fields.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;
using Object = UnityEngine.Object;

public class DonationPanel : MonoBehaviour, IHyPanel
{
    /// <summary>
    /// Gauge progress is stored in MoneySystem under its own key, so it outlives the panel and is
    /// persisted by SaveCurrentData at the end of each donation.
    /// </summary>
    private int DonationProgress
    {
        get { return MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.DonationProgress); }
        set { MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.DonationProgress, value); }
    }

    /// <summary>
    /// Number of times the gauge has filled; TriggerReward adds one and RefreshRewardCount displays
    /// it.
    /// </summary>
    private int DonationRewardCount
    {
        get { return MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.DonationRewardCount); }
        set { MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.DonationRewardCount, value); }
    }

    [Header("Incident Parameters")] public StaticDataPick[] PicksToBeDrop;
    /// <summary>
    /// SelectEyeTextKey compares one donation against LargeAmountCriteria, and the running total
    /// since the last hint against TipAmountCriteria.
    /// </summary>
    public int LargeAmountCriteria = 10;
    public int TipAmountCriteria = 30;
    public int FullAmount = 100;
    /// <summary>
    /// GaugeSpeed is the starting fill rate for each donation; GaugeAccel raises it while the gauge
    /// animates.
    /// </summary>
    public float GaugeSpeed = 100f;
    public float GaugeAccel = 5f;
    public float ReactionTime = 0.5f;
    public float InputTime = 0.5f;

    [Header("Components")] public GameObject CeremonyMask;
    public TextMeshProUGUI TitleControl;
    public DonationButton[] DonationButtons;
    public Slider IncidentGauge;
    public TextMeshProUGUI GaugeNumberControl;
    public TextMeshProUGUI RewardCountControl;
    public GameObject TextSelfPrefab;
    public GameObject TextOtherPrefab;
    public Transform TextContainer;

    [Header("Database")] public string TitleTextKey = "friend_donation_header";
    public string WaitInputTextKey = "friend_donation_input";
    public string EnterTextKey = "friend_donation_eye_default";
    public string SmallAmountTextKey = "friend_donation_eye_donate1";
    public string LargeAmountTextKey = "friend_donation_eye_donate2";
    public string HintTextKey = "friend_donation_eye_donate3";
    public string LevelUpTextKey = "friend_donation_eye_levelup";
    public string HlbTextKey = "friend_donation_hlb";
    public string RewardCountKey = "friend_donation_count";

    private bool _donated;
    private bool _rewardTriggered;
    private int _donationAmount;
    private int _remainingForHint;
    private float _currentGaugeSpeed;

    private void Awake()
    {
        // The gauge only displays progress, so the player cannot drag it.
        IncidentGauge.interactable = false;
        foreach (DonationButton donationButton in DonationButtons)
        {
            donationButton.OnDonate.AddListener(OnDonationButtonPushed);
        }
    }

    public void RefreshContent()
    {
        GameObjectUtil.DestroyChildren(TextContainer);
        SetGaugeValue(DonationProgress);
        RefreshRewardCount();
        // Restarts the hint total, so a hint needs TipAmountCriteria worth of donations made after
        // this refresh.
        _remainingForHint = 0;
        LocalizationManager.Apply(TitleControl, TitleTextKey);
        DonationTextLine enterTextLine = Instantiate(TextOtherPrefab, TextContainer).GetComponent<DonationTextLine>();
        enterTextLine.TextKey = EnterTextKey;
        enterTextLine.Refresh();
        // Stopping first keeps a single DonationProcedure running when the panel is refreshed
        // again.
        StopAllCoroutines();
        StartCoroutine(DonationProcedure());
    }

    public void BeforeShowPanel()
    {
    }

    private void OnDonationButtonPushed(DonationButton button, int amount)
    {
        // Only records the request; WaitDonate polls the flag and checks coins. A second press
        // before the flag is read replaces the amount.
        _donated = true;
        _donationAmount = amount;
    }

    private IEnumerator DonationProcedure()
    {
        while (true)
        {
            // First: wait for donation
            _donated = false;
            // Cleared per donation so SelectEyeTextKey reflects only the donation in progress;
            // clearing _donated here and at the loop end drops presses made during the previous
            // ceremony.
            _rewardTriggered = false;
            yield return WaitDonate();

            // Wait: Consume coin
            HuangBiSystem.Instance.Coin -= _donationAmount;
            JiongSystem.Instance.Donate(_donationAmount);

            // Start Ceremony time
            MomentController.Instance.CeremonyPauseStart();
            CeremonyMask.SetActive(true);

            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_DONATE);
            Talk(TextSelfPrefab, HlbTextKey, _donationAmount);

            // Second: Show gauge animation
            _currentGaugeSpeed = GaugeSpeed;
            int fromValue = DonationProgress;
            int remainingValue = _donationAmount;
            int valueToBeSave = fromValue + remainingValue;
            // With FullAmount 100, progress 90 and a donation of 25, the first pass reaches 115,
            // animates 90 to 100, wraps to 15 and triggers a reward. The second pass animates 0 to
            // 15 with no reward, and 15 is saved. A donation of 230 from 90 triggers three rewards
            // and saves 20.
            while (remainingValue > 0)
            {
                int originFromValue = fromValue;
                int realIncrement = remainingValue;
                valueToBeSave = fromValue + remainingValue;
                bool triggerReward = false;
                if (valueToBeSave >= FullAmount) // Reach full
                {
                    // Only the part up to the full point is animated in this pass; the rest
                    // carries into the next pass, which starts from zero.
                    realIncrement = FullAmount - fromValue;
                    fromValue = 0;
                    valueToBeSave -= FullAmount;
                    triggerReward = true;
                }

                remainingValue -= realIncrement;
                // The reward fires after its segment finishes, so pickups drop once the gauge
                // reaches full.
                yield return ShowGaugeAnimation(originFromValue, realIncrement);
                if (triggerReward)
                {
                    TriggerReward();
                }
            }

            // Written only after all segments; until then the stored progress is the value from
            // before the donation.
            DonationProgress = valueToBeSave;
            HySaveSystem.Instance.SaveCurrentData();
            yield return WbtTree.WaitForSeconds(ReactionTime, ScaleType.Moment);

            // Third: talk
            SetTitleIsInput();
            yield return WbtTree.WaitForSeconds(InputTime, ScaleType.Moment);
            ResetTitle();
            // Called after the gauge loop so that _rewardTriggered already covers this donation.
            string selectedKey = SelectEyeTextKey();
            DonationTextLine textLine = Talk(TextOtherPrefab, selectedKey);
            // The line is created collapsed to zero height and grows to full size through its
            // enter tween after a short pause.
            textLine.Hide();
            yield return WbtTree.WaitForSeconds(.1f, ScaleType.Moment);
            yield return textLine.PlayEnterAnimation().WaitForCompletion();

            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_donate");
            MomentController.Instance.CeremonyPauseEnd();
            CeremonyMask.SetActive(false);
            _donated = false;
        }
    }

    private IEnumerator ShowGaugeAnimation(int origin, int increment)
    {
        // vf = vi + at
        // s = vi * t + 0.5 * a * t^2
        // s = (vf + vi) / 2 * t
        float elapsedTime = 0;
        while (true)
        {
            float deltaTime = MomentDeltaTime;
            // Each frame, speed grows by GaugeAccel times the total elapsed time, and the filled
            // amount is that speed times the elapsed time.
            _currentGaugeSpeed += GaugeAccel * elapsedTime;
            float realAmount = _currentGaugeSpeed * elapsedTime;
            // Once the computed amount reaches the increment, the loop exits and the gauge snaps
            // to the exact end value, so frame timing cannot overshoot it.
            if (realAmount >= increment)
            {
                break;
            }

            int currentValue = Mathf.FloorToInt(origin + realAmount);
            SetGaugeValue(currentValue);

            elapsedTime += deltaTime;
            yield return null;
        }

        SetGaugeValue(origin + increment);
    }

    /// <summary>
    /// A reward overrides everything and skips the hint total. Otherwise, with LargeAmountCriteria
    /// 10 and TipAmountCriteria 30, donations of 5, 10 and 15 give small, large, then hint, since
    /// the total reaches 30 and is then reset.
    /// </summary>
    private string SelectEyeTextKey()
    {
        if (_rewardTriggered)
        {
            return LevelUpTextKey;
        }

        string selected = SmallAmountTextKey;
        if (_donationAmount >= LargeAmountCriteria)
        {
            selected = LargeAmountTextKey;
        }

        _remainingForHint += _donationAmount;
        if (_remainingForHint >= TipAmountCriteria)
        {
            selected = HintTextKey;
            _remainingForHint = 0;
        }

        return selected;
    }

    private void SetTitleIsInput()
    {
        LocalizationManager.Apply(TitleControl, WaitInputTextKey);
    }

    private void ResetTitle()
    {
        LocalizationManager.Apply(TitleControl, TitleTextKey);
    }

    /// <summary>
    /// Each call adds a new line under TextContainer. Init runs first so the line's Hide and enter
    /// tween have its RectTransform.
    /// </summary>
    private DonationTextLine Talk(GameObject prefab, string textKey, params object[] para)
    {
        GameObject textLine = Instantiate(prefab, TextContainer);
        DonationTextLine line = textLine.GetComponent<DonationTextLine>();
        line.Init();
        line.TextKey = textKey;
        line.TextParas = para;
        line.Refresh();
        return line;
    }

    private void SetGaugeValue(int amount)
    {
        // A value equal to FullAmount shows as 0 / FullAmount, so a segment that ends full reads
        // as reset. Values at or below zero hide the fill rect instead of drawing a sliver.
        if (amount == FullAmount)
        {
            amount = 0;
        }

        if (amount > 0)
        {
            IncidentGauge.fillRect.gameObject.SetActive(true);
            IncidentGauge.minValue = 0;
            IncidentGauge.maxValue = FullAmount;
            IncidentGauge.value = amount;
        }
        else
        {
            IncidentGauge.fillRect.gameObject.SetActive(false);
        }

        GaugeNumberControl.text = $"{amount} / {FullAmount}";
    }

    private IEnumerator WaitDonate()
    {
        while (true)
        {
            if (_donated)
            {
                int coin = HuangBiSystem.Instance.Coin;
                // Zero coins always fail, even for a zero amount. A failed check barks and clears
                // the flag so the next press is awaited.
                if (coin > 0 && coin >= _donationAmount)
                {
                    break;
                }

                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_hb");
                _donated = false;
            }

            yield return null;
        }
    }

    private void RefreshRewardCount()
    {
        // The localized template receives the count as its first format argument.
        string template = LocalizationManager.Get(RewardCountKey);
        int count = DonationRewardCount;
        RewardCountControl.text = string.Format(template, count);
    }

    private void TriggerReward()
    {
        foreach (StaticDataPick pick in PicksToBeDrop)
        {
            // Computed inside the loop, so each pick gets its own random offset around a point
            // three units above the camera's top center.
            Vector2 areaCenter = CameraManager.Instance.GetCurrentTopCenterPos() + Vector2.up * 3.0f;
            Vector2 randomOffset = RandomUtil.RandomPointInRectangle(new Vector3(5, 3));
            Vector2 randomPos = areaCenter + randomOffset;
            PickSystem.Instance.SpawnPick(pick, randomPos);
        }

        int rewardCount = DonationRewardCount;
        DonationRewardCount = rewardCount + 1;
        RefreshRewardCount();
        // Read by SelectEyeTextKey to choose the level-up line.
        _rewardTriggered = true;
    }
}
