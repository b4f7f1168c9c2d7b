/*
 * Root of the escape menu, reachable through a static instance set in Awake. While the panel is
 * enabled, the two toggles forward their value to the tabs' Show methods. Show switches RootGo,
 * selects the state tab, shows or hides that tab, sets the HUD widgets to the opposite state, and
 * shows DiarrheaGo only once MarketStall is unlocked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class EscPanel : MonoBehaviour
{
    private static EscPanel _instance;
    public static EscPanel Instance
    {
        get => _instance;
    }

    public GameObject RootGo;

    public Toggle ToggleState;
    public Toggle ToggleSystem;

    public EscMenuTabState TabState;
    public EscMenuTabSystem TabSystem;

    public UnityEvent OnAwake;
    public UnityEvent OnShow;

    private void Awake()
    {
        _instance = this;
        RootGo.SetActive(false); // Better performance than always keeping it active.
        OnAwake.Invoke();
    }

    private void OnEnable()
    {
        // Listeners are added in OnEnable and removed in OnDisable, so re-enabling the panel does
        // not double them.
        ToggleState.onValueChanged.AddListener(TabState.Show);
        ToggleSystem.onValueChanged.AddListener(TabSystem.Show);
    }

    private void OnDisable()
    {
        ToggleState.onValueChanged.RemoveListener(TabState.Show);
        ToggleSystem.onValueChanged.RemoveListener(TabSystem.Show);
    }

    public HyUiWidgets HyUiWidget;
    public GameObject DiarrheaGo;
    
    public void Show(bool show)
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        if (show)
            RootGo.SetActive(true);
        else
            RootGo.SetActive(false);
        // Forcing the state toggle on selects that tab on every call; TabState.Show is then called
        // directly with the requested state.
        ToggleState.isOn = true;
        TabState.Show(show);
        HyUiWidget.SetWidgetActive(!show);
        bool marketStallUnlocked = !ProgressSystem.Instance.IsLocked("MarketStall");
        DiarrheaGo.SetActive(marketStallUnlocked);
        OnShow.Invoke();
    }
}
