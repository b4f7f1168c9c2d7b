/*
 * Audio options tab with two buttons that cycle the music (BGM) and sound-effect (SFX) volume
 * percentages held by HyAudio. Awake wires the click handlers and Start shows the current values.
 * Each click lowers one volume by 20, wraps to 100 once it would drop below zero, updates the
 * label, applies and saves, then posts the PLAY_UI_COMMON event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsTabAudio : MonoBehaviour
{
    public Button BgmButton;
    public TextMeshProUGUI BgmPercentText;
    public Button SfxButton;
    public TextMeshProUGUI SfxPercentText;

    void Awake()
    {
        BgmButton.onClick.AddListener(OnClickBgmButton);
        SfxButton.onClick.AddListener(OnClickSfxButton);
    }

    void Start()
    {
        BgmPercentText.text = string.Format("{0}%", HyAudio.Instance.CurrentBgmVolumePercent);
        SfxPercentText.text = string.Format("{0}%", HyAudio.Instance.CurrentSfxVolumePercent);
    }

    void OnClickBgmButton()
    {
        // Cycle from 100: 80, 60, 40, 20, 0, then 0 minus 20 is negative and wraps to 100. A value
        // off the 20 grid, such as 50, goes 30, 10, then wraps to 100.
        HyAudio.Instance.CurrentBgmVolumePercent -= 20;
        if (HyAudio.Instance.CurrentBgmVolumePercent < 0)
        {
            HyAudio.Instance.CurrentBgmVolumePercent = 100;
        }

        BgmPercentText.text = string.Format("{0}%", HyAudio.Instance.CurrentBgmVolumePercent);
        // Runs after the label update, so the saved value is the one just shown.
        HyAudio.Instance.ApplyAndSave();
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
    }

    void OnClickSfxButton()
    {
        HyAudio.Instance.CurrentSfxVolumePercent -= 20;
        if (HyAudio.Instance.CurrentSfxVolumePercent < 0)
        {
            HyAudio.Instance.CurrentSfxVolumePercent = 100;
        }

        SfxPercentText.text = string.Format("{0}%", HyAudio.Instance.CurrentSfxVolumePercent);
        HyAudio.Instance.ApplyAndSave();
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
    }
}
