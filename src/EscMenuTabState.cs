/*
 * Builds the state tab of the escape menu by cloning perk icons from three source widgets into
 * three grid layouts, registering them with a PerkIconGroup on the same object, and mirroring that
 * group's preview list onto a fixed set of preview cards. Awake caches each layout's spacing and
 * anchored position, so Anim can interpolate between a collapsed, offset state at 0 and the cached
 * layout at 1. Show plays that interpolation over 0.2 seconds when opening and snaps to 0 when
 * closing. RefreshPreview runs on every OnContentChanged from the group; it refills the cards only
 * when CheckDiff reports changes, but updates focus and pin marks on each call. Clones are
 * destroyed and the group is cleared both on opening and on closing, so icons never stack up
 * across reopenings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;
using ALRARO.Machine;

public class EscMenuTabState : MonoBehaviour
{
    private RectTransform _tavernTreeTrans;
    private RectTransform _itemTrans;
    private RectTransform _costumeTrans;
    public RectTransform AttributeTrans;
    public RectTransform PerkPreviewTrans;

    public PerkWidget TavernTreePerkWidget;
    public PerkWidget ItemPerkWidget;
    public PerkWidget CostumePerkWidget;
    
    public GridLayoutGroup TavernTreeLayout;
    public GridLayoutGroup ItemLayout;
    public GridLayoutGroup CostumeLayout;
    public LevelProgressContainer LevelProgressContainer;

    private Vector2 _tavernTreeLayoutSpace;
    private Vector2 _itemLayoutSpace;
    private Vector2 _costumeLayoutSpace;
    
    private Vector2 _tavernTreePos;
    private Vector2 _itemLayoutPos;
    private Vector2 _costumeLayoutPos;

    private PerkIconGroup _perkIconGroup;
    public List<EscPerkPreview> Previews;
    private PerkIcon _currentHoverPerkIcon;

    private void Awake()
    {
        // A PerkIconGroup must be on this GameObject, and its content changes drive
        // RefreshPreview.
        _perkIconGroup = GetComponent<PerkIconGroup>();
        _perkIconGroup.OnContentChanged += RefreshPreview;

        // These spacings and positions are the open-state targets used by Anim, so they must be
        // read before Anim(0) collapses them; reading them afterwards would capture zero spacing
        // and the offset positions.
        _tavernTreeLayoutSpace = TavernTreeLayout.spacing;
        _itemLayoutSpace = ItemLayout.spacing;
        _costumeLayoutSpace = CostumeLayout.spacing;

        _tavernTreeTrans = (RectTransform)TavernTreeLayout.transform;
        _itemTrans = (RectTransform)ItemLayout.transform;
        _costumeTrans = (RectTransform)CostumeLayout.transform;

        _tavernTreePos = _tavernTreeTrans.anchoredPosition;
        _itemLayoutPos = _itemTrans.anchoredPosition;
        _costumeLayoutPos = _costumeTrans.anchoredPosition;
        _attributePos = AttributeTrans.anchoredPosition;
        _perkPreviewPos = PerkPreviewTrans.anchoredPosition;
        Anim(0);

        // The tab starts hidden, and Show needs activeSelf to be false for its opening path to run
        // the first time.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Holds a copy of the preview list last pushed to the cards; it is the baseline CheckDiff
    /// compares the group's current list against.
    /// </summary>
    private List<PerkIcon> _lastPreviewList = new List<PerkIcon>();
    private void RefreshPreview()
    {
        var previews = _perkIconGroup.PreviewList;
        var currentFocus = _perkIconGroup.CurrentFocus;

        if (previews.Count == 0) // Don't update if list is empty (indicates ui opening).
            return;

        // Cards past the end of the group's list are cleared. For example, with 4 cards and 2
        // previews, cards 0 and 1 show perks and cards 2 and 3 show placeholders.
        if (CheckDiff(_lastPreviewList, previews, out var destinationAnimResult))
        {
            for (int i = 0; i < Previews.Count; i++)
            {
                if(i < previews.Count)
                    Previews[i].Refresh(previews[i].Perk);
                else
                    Previews[i].Refresh(null);
            }
            // ToList stores a separate copy, so later changes to the group's list do not move the
            // comparison baseline.
            _lastPreviewList = previews.ToList();

            // Only the slots flagged as new or moved play the fade-in; unchanged slots stay still.
            for (int i = 0; i < destinationAnimResult.Count; i++)
            {
                if(destinationAnimResult[i])
                    Previews[i].ShowFadeIn();
            }
        }

        // Runs even when nothing was refilled, so hover and pin changes on their own still reach
        // the cards.
        for (int i = 0; i < Previews.Count; i++)
        {
            var preview = Previews[i];
            if (i < previews.Count)
            {
                var icon = previews[i];
                // Focus marks change only while the group has a focus; with none, each card keeps
                // its previous focus state.
                if (currentFocus)
                    preview.ShowFocus(icon == currentFocus);
                // Pins are shown only on cards that currently hold a perk.
                if (preview.Perk)
                {
                    var isPin = _perkIconGroup.CheckPin(icon);
                    preview.ShowPin(isPin);
                }
            }
        }
    }

    /// <summary>
    /// Check if source contains destination, and how the entries are arranged in destination list.
    /// </summary>
    /// <returns>If there is any new entries added into destination.</returns>
    private bool CheckDiff(List<PerkIcon> source, List<PerkIcon> destination, out List<bool> destinationAnimResult)
    {
        // Gets one flag per entry in destination, in the same order.
        destinationAnimResult = new List<bool>();
        // When the list shrank, each remaining position is flagged if its icon changed, and true
        // is returned whatever the flags are. For example, [A,B,C] to [A,B] gives [false,false]
        // and still returns true, so the cards refresh and the dropped slot is cleared.
        if (source.Count > destination.Count)
        {
            for (int i = 0; i < destination.Count; i++)
            {
                if(source[i] == destination[i])
                {
                    destinationAnimResult.Add(false);
                    continue;
                }
                
                destinationAnimResult.Add(true);
            }
            return true;
        }

        // Otherwise an entry is flagged when it is missing from source or sits at a different
        // index, and only an entry at the same index stays unflagged. For example, [A,B] to
        // [C,A,B] gives [true,true,true], because A and B each moved down one slot.
        for (int i = 0; i < destination.Count; i++)
        {
            var adding = false;

            var  droppingIndex = i;
            var index = source.IndexOf(destination[i]);

            if (index >= 0)
            {
                if (index == droppingIndex)
                {
                    adding = false;
                }
                else if (index > droppingIndex)
                {
                    adding = true;
                }
                else
                {
                    adding = true;
                }
            }
            else
            {
                adding = true;
            }

            destinationAnimResult.Add(adding);
        }

        // True only if some flag is set. For example, [A,B] to [A,B] returns false, while [A,B] to
        // [A,B,C] gives [false,false,true] and returns true.
        return destinationAnimResult.Any(b => b);
    }

    public void Show(bool show)
    {
        if (show)
            HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);

        if (gameObject.activeSelf == show) // skip repeatedly setting; otherwise, the animation won't work
            return;

        gameObject.SetActive(show);

        if (show)
        {
            // Clears every card before re-cloning, so the cards show placeholders until the group
            // reports new previews.
            foreach (var preview in Previews)
            {
                preview.Refresh(null);
            }

            // Old clones are destroyed and the group is cleared before SetupPerk clones again, so
            // reopening does not duplicate icons.
            DestroyAllChildren(TavernTreeLayout.transform, ItemLayout.transform, CostumeLayout.transform);
            _perkIconGroup.ClearAll();
            SetupPerk(TavernTreePerkWidget, TavernTreeLayout, ItemPerkWidget, ItemLayout, CostumePerkWidget,
                CostumeLayout);

            // Drives Anim from 0 to 1 over 0.2 seconds, widening the spacing and sliding the
            // panels into place.
            DOVirtual.Float(0, 1, 0.2f, Anim);
            
            LevelProgressContainer.Refresh();
        }
        else
        {
            DestroyAllChildren(TavernTreeLayout.transform, ItemLayout.transform, CostumeLayout.transform);
            _perkIconGroup.ClearAll();
            // Snaps to the collapsed state, so the next opening animates from the same start.
            Anim(0);
        }
    }

    /// <summary>
    /// At 0, spacing is zero, the three grids sit 20 units right, the preview sits 10 units right
    /// and the attributes sit 20 units left; at 1, everything is at its cached value. At 0.5, for
    /// example, the grids are 10 units right, the preview 5 units right, and spacing is half its
    /// cached value.
    /// </summary>
    private void Anim(float lerp01)
    {
        TavernTreeLayout.spacing = Vector2.Lerp(Vector2.zero, _tavernTreeLayoutSpace, lerp01);
        ItemLayout.spacing = Vector2.Lerp(Vector2.zero, _itemLayoutSpace, lerp01);
        CostumeLayout.spacing = Vector2.Lerp(Vector2.zero, _costumeLayoutSpace, lerp01);

        _tavernTreeTrans.anchoredPosition = _tavernTreePos + Vector2.right * Mathf.Lerp(20f, 0f, lerp01);
        _itemTrans.anchoredPosition = _itemLayoutPos + Vector2.right * Mathf.Lerp(20f, 0f, lerp01);
        _costumeTrans.anchoredPosition = _costumeLayoutPos + Vector2.right * Mathf.Lerp(20f, 0f, lerp01);
        PerkPreviewTrans.anchoredPosition = _perkPreviewPos + Vector2.right * Mathf.Lerp(10f, 0f, lerp01);
        AttributeTrans.anchoredPosition = _attributePos + Vector2.left * Mathf.Lerp(20f, 0f, lerp01);
    }

    /// <summary>
    /// These are the resting positions for Anim, captured in Awake along with the layout positions.
    /// </summary>
    private Vector2 _attributePos;
    private Vector2 _perkPreviewPos;
    /// <summary>
    /// Clones each child of each source widget into its matching grid, registers the clones with
    /// the group in order, and tracks the last clone of each kind for the initial hover.
    /// </summary>
    private void SetupPerk(PerkWidget tavernTreeFrom, GridLayoutGroup tavernTreeTo,
        PerkWidget itemFrom, GridLayoutGroup itemTo,
        PerkWidget costumeFrom, GridLayoutGroup costumeTo)
    {
        PerkIcon lastTavernTree = null;
        PerkIcon lastItem = null;
        PerkIcon lastCostume = null;

        foreach (Transform child in tavernTreeFrom.transform)
        {
            var cloned = Instantiate(child.gameObject, tavernTreeTo.transform).GetComponent<PerkIcon>();
            _perkIconGroup.AddPerkIcon(cloned);
            
            lastTavernTree = cloned;
        }
		
        foreach (Transform child in itemFrom.transform)
        {
            var cloned = Instantiate(child.gameObject, itemTo.transform).GetComponent<PerkIcon>();
            _perkIconGroup.AddPerkIcon(cloned);
            
            lastItem = cloned;
        }

        foreach (Transform child in costumeFrom.transform)
        {
            var cloned = Instantiate(child.gameObject, costumeTo.transform);
            // Only the costume clones are explicitly activated, so inactive costume source
            // children still appear in the grid.
            cloned.gameObject.SetActive(true);
            var perk = cloned.GetComponent<PerkIcon>();
            _perkIconGroup.AddPerkIcon(perk);
            
            lastCostume = perk;
        }

        // The initial hover is the last icon from whichever widget has the greatest
        // LastAcquireTime. For example, times 3, 7 and 5 pick the last item icon.
        // OrderByDescending is stable, so on a tie the earlier entry wins. A widget with no
        // children contributes null, and the hover becomes null if that widget has the greatest
        // time.
        var initialHoverPerkIcon = new Tuple<PerkIcon, float>[]
            {
                new(lastTavernTree, tavernTreeFrom.LastAcquireTime),
                new(lastItem, itemFrom.LastAcquireTime),
                new(lastCostume, costumeFrom.LastAcquireTime),
            }.OrderByDescending(tuples => tuples.Item2)
            .First();
        _perkIconGroup.SetCurrentHover(initialHoverPerkIcon.Item1);
    }

    /// <summary>
    /// Removes the children of each given transform through GameObjectUtil.
    /// </summary>
    private void DestroyAllChildren(params Transform[] transforms)
    {
        foreach (Transform t in transforms)
        {
            GameObjectUtil.DestroyChildren(t);
        }
    }
}
