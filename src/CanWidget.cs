/*
 * Shows the can inventory as a row of slot widgets, one per unit of capacity, each with the can's
 * icon and key label. Slots are updated or rebuilt from inventory events. Awake resolves the slots
 * before OnEnable subscribes to them, and key labels are re-read on each pause event.
 */
using CustomizedPackage;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ALRARO;

public class CanWidget : MonoBehaviour
{
    public Transform SlotContainer;
    public GameObject SlotPrefab;
    InventorySlots _slots;
    Image[] _icons;
    CanvasGroup[] _buttonCg;
    public InputActionReference[] InputActionCan;

    
    private void Awake()
    {
        _slots = InventorySystem.Instance.CanSlots;
        EventChannelBus.Lib.OnPause.AddListener(OnPause);
        BuildWidgets();
        RefreshKey();
    }
    
    private void OnDestroy()
    {
        EventChannelBus.Lib.OnPause.RemoveListener(OnPause);
    }
    
    private void OnPause(EventChannelSO obj)
    {
        RefreshKey();
    }

    void RefreshKey()
    {
        // Label i comes from InputActionCan[i], so the array needs an entry for every slot.
        for (int i = 0; i < SlotContainer.childCount; i++)
        {
            Transform child = SlotContainer.GetChild(i);
            TMPro.TextMeshProUGUI tmp = child.GetComponent<ReferenceBlackBoard>().GetReference<TMPro.TextMeshProUGUI>("ButtonLabel");
            InputAction action = InputActionCan[i].action;
            string fluent = HyInputManager.Instance.GetActionName(action);
            tmp.text = fluent;
        }
    }

    private void OnEnable()
    {
        _slots.OnAdd       += HandleAddCan;
        _slots.OnRemove    += HandleRemoveCan;
        _slots.OnCapacityChange += HandleCapacityChange;
    }

    private void OnDisable()
    {
        _slots.OnAdd       -= HandleAddCan;
        _slots.OnRemove    -= HandleRemoveCan;
        _slots.OnCapacityChange -= HandleCapacityChange;
    }

    private void HandleAddCan(int slotIndex, RuntimePerk can)
    {
        UpdateSlotIcon(slotIndex, can);
    }

    private void HandleRemoveCan(int slotIndex, RuntimePerk can)
    {
        UpdateSlotIcon(slotIndex, null);
    }

    private void HandleCapacityChange()
    {
        BuildWidgets();
    }
    
    private void UpdateSlotIcon(int slotIndex, RuntimePerk can)
    {
        Sprite sprite = (can != null) ? can.StaticData.Icon : null;

        Image   icon = _icons[slotIndex];
        // Empty slots hide the icon and fade the key button to transparent.
        icon.gameObject.SetActive(sprite);
        icon.sprite = sprite;
        _buttonCg[slotIndex].alpha = sprite ? 1 : 0;
        if (sprite)
        {
            Transform tr = icon.transform;
            // Killing first stops any running pop tween, so rapid adds restart from scale 2 and
            // ease back to 1 over 0.2 s on the moment clock.
            tr.DOKill();
            tr.localScale = Vector3.one * 2f;
            WbtDOTween.DOScale(WbtTree.ScaleType.Moment, tr, Vector3.one, 0.2f).SetEase(Ease.Linear);
        }
    }
    
    private void BuildWidgets()
    {
        // The arrays are recreated at the new capacity, since HandleCapacityChange calls this
        // method again.
        _icons = new Image[_slots.Capacity];
        _buttonCg = new CanvasGroup[_slots.Capacity];

        GameObjectUtil.DestroyChildren(SlotContainer);
        // Detaching at once drops the old slots from SlotContainer's child list, so index-based
        // loops such as RefreshKey see only the new ones.
        SlotContainer.DetachChildren();

        for (int i = 0; i < _slots.Capacity; i++)
        {
            GameObject  go      = Instantiate(SlotPrefab, SlotContainer);
            go.SetActive(true);

            ReferenceBlackBoard refBd = go.GetComponent<ReferenceBlackBoard>();
            Image icon = refBd.GetReference<Image>("Icon");
            CanvasGroup cg = refBd.GetReference<CanvasGroup>("ButtonCg");

            _icons[i] = icon;
            _buttonCg[i] = cg;
            // Each new slot is filled from the current inventory contents right away.
            UpdateSlotIcon(i, _slots.GetAt(i));
        }
    }
}
