/*
 * Shows one perk icon in a selectable row, reports hover and clicks through events, and animates
 * itself each frame from two fields a parent sets: State and Focus. Refresh copies the perk's
 * sprite, count and corner mark into the child controls. For an ult perk it instead shows the
 * current UltLevel attribute as localized text. Update picks a target scale and which pin markers
 * are visible from State and Focus. It then eases the scale and the CanvasGroup alpha toward their
 * targets.
 */
using System;
using EvroVel.Tool;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class PerkIcon : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler
{
    public StaticDataPerk Perk;
    public int Count;

    [Header("Components")]
    public Image IconControl;
    public GameObject PinnedControl;
    public GameObject PendingPinControl;
    public TextMeshProUGUI CountControl;
    public TextMeshProUGUI CornerText;
    public Image Border;

    public StateEnum State;
    /// <summary>
    /// Set from outside. It raises the scale target and eases alpha toward 1 instead of 0.8.
    /// </summary>
    public bool Focus;
    
    public bool ShowBorder = true;
    
    /// <summary>
    /// Tracks pointer hover. In Default state with Focus, hover makes the pending-pin marker
    /// appear.
    /// </summary>
    private bool _pointerInside = false;
    
    public enum StateEnum
    {
        Default,
        Pinned,
        Disable
    }

    public bool PointerInside => _pointerInside;
    public event Action<PerkIcon> OnClicked;
    public event Action<PerkIcon, bool> OnHoverChanged;
    
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        // Update writes alpha every frame, so the same GameObject must carry a CanvasGroup.
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Drops all subscribers so the delegates no longer reference listeners after this icon is
    /// destroyed.
    /// </summary>
    private void OnDestroy() {
        OnHoverChanged = null;
        OnClicked = null;
    }
    
    [ContextMenu("Refresh")]
    public void Refresh()
    {
        IconControl.sprite=Perk.Icon;
        CountControl.text = $"{Count}";
        CornerText.gameObject.SetActive(Perk.CornerMarkText!=null);
        CornerText.text = Perk.CornerMarkText;
        CornerText.color = Perk.CornerMarkColor;
        Border.gameObject.SetActive(ShowBorder);
        // Ult perks always show the corner text, overriding the visibility set above. The content
        // becomes the localized ult_level_N key, so UltLevel 2 gives ult_level_2.
        if (Perk.IsUlt())
        {
            CornerText.gameObject.SetActive(true);
            int ultLevel = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.UltLevel).GetModifiedValue();
            LocalizationManager.Apply(CornerText,$"ult_level_{ultLevel}");
        }
    }

    private void Update()
    {
        float targetScale;
        switch (State)
        {
            case StateEnum.Default:

                if (Focus)
                {
                    targetScale = 1.2f;
                    if (_pointerInside)
                    {
                        Utility.SetActive(PinnedControl, false);
                        Utility.SetActive(PendingPinControl, true);
                    }
                    else
                    {
                        Utility.SetActive(PinnedControl, false);
                        Utility.SetActive(PendingPinControl, false);
                    }
                }
                else
                {
                    targetScale = 1f;
                    Utility.SetActive(PinnedControl, false);
                    Utility.SetActive(PendingPinControl,false);
                }
                break;
            case StateEnum.Pinned:
                Utility.SetActive(PinnedControl,true);
                Utility.SetActive(PendingPinControl,false);
                if (Focus)
                {
                    targetScale = 1f;
                }
                else
                {
                    targetScale = 0.9f;
                }
                break;
            case StateEnum.Disable:
                Utility.SetActive(PinnedControl,false);
                Utility.SetActive(PendingPinControl,false);
                if (Focus)
                {
                    targetScale = 1.1f;
                }
                else
                {
                    targetScale = 1;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // Covers 60% of the remaining gap per frame. From scale 1 toward 1.2, the scale becomes
        // 1.12, then 1.168.
        transform.localScale = Vector3.Lerp(transform.localScale,
            Vector3.one * targetScale, 0.6f);
        _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, Focus ? 1f : 0.8f, 0.6f);
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        _pointerInside = true;
        OnHoverChanged?.Invoke(this, _pointerInside);
    }

    
    public void OnPointerExit(PointerEventData eventData)
    {
        _pointerInside = false;
        OnHoverChanged?.Invoke(this, _pointerInside);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClicked?.Invoke(this);
    }
}
