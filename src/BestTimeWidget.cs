using TMPro;
using UnityEngine;

/// <summary>
/// HUD timer of a heat run: BestTimeRecorder's elapsed time and the best time kept for the chosen
/// heat total, shown while the timer option is on and heat is running.
/// </summary>
public class BestTimeWidget : MonoBehaviour
{
    public GameObject RootGo;
    public TextMeshProUGUI TimeControl;
    public TextMeshProUGUI BestTimeControl;

    private bool _visible;
    private bool _record;

    private void Start()
    {
        BestTimeRecorder.Instance.OnVisibleChanged += HandleVisibleChanged;
        BestTimeRecorder.Instance.OnHeatTotalChanged += HandleHeatTotalChanged;
        HandleVisibleChanged();
    }

    private void OnDestroy()
    {
        if (BestTimeRecorder.Instance)
        {
            BestTimeRecorder.Instance.OnVisibleChanged -= HandleVisibleChanged;
            BestTimeRecorder.Instance.OnHeatTotalChanged -= HandleHeatTotalChanged;
        }
    }

    private void HandleVisibleChanged()
    {
        _visible = BestTimeRecorder.Instance.Visible;
    }

    /// <summary>
    /// The best time of the current heat total; a total with no record shows dashes.
    /// </summary>
    private void HandleHeatTotalChanged()
    {
        var best = BestTimeRecorder.Instance.GetBestTime(BestTimeRecorder.GetSchema(HeatSystem.Instance.GetTotalHeat()));
        BestTimeControl.text = float.IsNegativeInfinity(best) ? "--:--" : $"{TimeUtil.SecondsToString((int)best)}.{(int)(best * 100) % 100:00}";
    }

    private void Update()
    {
        var show = _visible && HeatSystem.Instance.Running;
        // The best time is read again when the timer appears and when a record stops (a fight's
        // clear, the heat's end, where a new best may have been kept).
        if (RootGo.activeSelf != show || _record != BestTimeRecorder.Instance.Record)
        {
            RootGo.SetActive(show);
            _record = BestTimeRecorder.Instance.Record;
            if (show)
            {
                HandleHeatTotalChanged();
            }
        }
        // Whole seconds, so the text changes once a second.
        TimeControl.text = TimeUtil.SecondsToString((int)BestTimeRecorder.Instance.ElapsedTime);
    }
}
