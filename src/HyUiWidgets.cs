/*
 * Drives the bottom battle UI as a singleton. Awake hides it through CanvasGroup alpha, subscribes
 * to the skill-setup event and fills the ultimate slot from the skill already equipped; FadeIn
 * later tweens it visible. GameStarted shows the ultimate and can widgets only when progress has
 * unlocked them, and Update recolors the bottom background from the ambient color every frame. The
 * subscription made in Awake is removed in OnDestroy.
 */
using System.Linq;
using EvroVel.Tool;
using DG.Tweening;
using VeldaRia.Scripts;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

// 总槽位UI
public class HyUiWidgets : MonoBehaviour
{
    /// <summary>
    /// Pairs a UI element with two anchored positions so it can switch between the normal layout
    /// and the ultimate-mode layout.
    /// </summary>
    [System.Serializable]
    public class Wrapper
    {
        public RectTransform Ui;
        public Vector2 DefaultPos;
        public Vector2 UltModePos;

        public void ApplyDefault()
        {
            Ui.anchoredPosition = DefaultPos;
        }

        public void ApplyUlt()
        {
            Ui.anchoredPosition = UltModePos;
        }
    }


    public _VeldaRia.Scripts.UiGpBar UltUi;
    public CanWidget CanUi;


    public PerkWidget TavernTreePerkWidget;
    public PerkWidget ItemPerkWidget;
    public Wrapper Skill;
    public Wrapper HpBar;
    public Wrapper WeaponWidget;
    public Image BottomBgImage;
    public Transform BingTransform;


    private CanvasGroup _canvasGroup;


    private static HyUiWidgets _instance;
    public static HyUiWidgets Instance => _instance;

    void Awake()
    {
        _instance = this;

        EventChannelBus.Lib.OnHlbSetupSkill.AddListener(HlbSkillSetup);

        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0;

        // Reads the ultimate already equipped, so the slot is correct without waiting for the next
        // setup event.
        var rt = BattleLogic.Instance.HuangLaoBing.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Ult);
        HlbSkillSetup(rt, HlbHandleSkill.SkillSlot.Ult);
    }

    // 开始游戏后，会在这里设置各个面板的状态
    public void GameStarted()
    {
        // Shows the ultimate UI if any ult perk in the full list is unlocked. With no ult perks,
        // Any returns false and the UI stays hidden.
        bool hasSkill = DataStorePerk.AllPerks.Where(perk => perk.IsUlt()).Any(perk => !(ProgressSystem.Instance.IsLocked(perk.PerkKey)));
        Utility.SetActive(UltUi.gameObject, hasSkill);

        bool showCan = !ProgressSystem.Instance.IsLocked(PlayerPerkKey.CanStall);
        Utility.SetActive(CanUi.gameObject, showCan);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbSetupSkill.RemoveListener(HlbSkillSetup);
    }

    private void HlbSkillSetup(RuntimeLogicSkill rlSkill, HlbHandleSkill.SkillSlot slot)
    {
        if (slot != HlbHandleSkill.SkillSlot.Ult)
            return;
        // A Null skill id clears the icon instead of showing one.
        if (rlSkill.Data.Id == StaticDataPkSkill.Null)
        {
            RefreshUi(false, null);
        }
        else
        {
            RefreshUi(true, rlSkill.Data.Icon);
        }
    }

    /// <summary>
    /// Event-bus overload: reads the "rl" and "slot" parameters and passes them to the typed
    /// overload, which ignores every slot except Ult.
    /// </summary>
    private void HlbSkillSetup(EventChannelSO eventChannelSO)
    {
        RuntimeLogicSkill rlSkill = eventChannelSO.GetParaValueByKey <RuntimeLogicSkill>("rl");
        HlbHandleSkill.SkillSlot slot = eventChannelSO.GetParaValueByKey<HlbHandleSkill.SkillSlot>("slot");
        HlbSkillSetup(rlSkill, slot);
    }

    public void SetWidgetActive(bool b)
    {
        TavernTreePerkWidget.gameObject.SetActive(b);
        ItemPerkWidget.gameObject.SetActive(b);
    }

    private void RefreshUi(bool showUlt, Sprite icon)
    {
        UltUi.Fill(showUlt ? icon : null);
    }

    public void FadeIn()
    {
        // Fades to full alpha over one second, starting from the 0 set in Awake.
        _canvasGroup.DOFade(1, 1);
    }

    void Update()
    {
        var targetColor = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.UiBottomImage);
        BottomBgImage.color = targetColor;
    }
}
