/*
 * Coordinates a set of PerkIcon views as a pin-and-preview selector of up to four perks. Icons
 * registered through AddPerkIcon report hover and clicks back here. Each report flips a pin flag
 * or moves the focus, then runs Refresh. Refresh pushes Focus and State onto every icon, rebuilds
 * the preview list and raises OnContentChanged. LateUpdate places the PerkFocus marker over the
 * focused icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvroVel.Tool;
using UnityEngine;

public class PerkIconGroup : MonoBehaviour
{
    public Transform PerkFocus;
    
    /// <summary>
    /// Once this many icons are pinned, every unpinned icon becomes Disable and ignores clicks.
    /// </summary>
    private const int MaxPinned = 4;
    private List<PerkIcon> _allPerkIconList = new();
    private Dictionary<PerkIcon, bool> _pinDic = new();
    private List<PerkIcon> _previewList = new();
    
    public List<PerkIcon> PreviewList => _previewList;
    public PerkIcon CurrentFocus => _currentFocus;

    private PerkIcon _currentFocus;
    public event Action OnContentChanged;

    public void AddPerkIcon(PerkIcon pi)
    {
        pi.OnClicked += OnClicked;
        pi.OnHoverChanged += OnHoverChanged;
        _allPerkIconList.Add(pi);
        _pinDic.Add(pi, false);
        // The newest icon takes the focus, so the last added icon starts focused.
        _currentFocus = _allPerkIconList.Last();
        Refresh();
    }

    private void OnClicked(PerkIcon target)
    {
        // Only disabled icons ignore clicks. Pinned ones stay clickable so they can be unpinned.
        if (target.State==PerkIcon.StateEnum.Disable)
        {
            return;
        }
        _pinDic[target] = !_pinDic[target];
        Refresh();
    }

    private void OnHoverChanged(PerkIcon pi,bool pointerInside)
    {
        if (pointerInside)
        {
            _currentFocus = pi;
        }
        Refresh();
    }

    public void ClearAll()
    {
        _allPerkIconList.Clear();
        _pinDic.Clear();
        _previewList.Clear();
    }

    private void LateUpdate()
    {
        // Hides the focus marker whenever no icon is focused.
        Utility.SetActive(PerkFocus.gameObject,_currentFocus);
        if (_currentFocus)
        {
            PerkFocus.position = _currentFocus.transform.position;
        }
    }

    private void Refresh()
    {
        foreach (var iconUi in _allPerkIconList)
        {
            iconUi.Focus = iconUi == _currentFocus;
        }

        // Pinned State
        int pinnedNum = _pinDic.Count(pair => pair.Value);
        foreach (var perkIconUi in _allPerkIconList)
        {
            if (_pinDic[perkIconUi])
            {
                perkIconUi.State = PerkIcon.StateEnum.Pinned;
            }
            else
            {
                perkIconUi.State = pinnedNum == MaxPinned
                    ? PerkIcon.StateEnum.Disable
                    : PerkIcon.StateEnum.Default;
            }
        }

        // Preview Order
        if (_previewList.Contains(_currentFocus))
        {
            // The preview holds the pinned icons plus at most one unpinned focused icon. With
            // three pinned and a hovered fourth, the list holds four. Hovering a fifth removes the
            // fourth and adds the fifth. With four pinned, a hovered unpinned icon is never added.
            if (_pinDic[_currentFocus])
            {
                RemoveUnPinnedFromPreviewList();
            }
        }
        else
        {
            RemoveUnPinnedFromPreviewList();
            if (_currentFocus&&_previewList.Count<MaxPinned)
            {
                _previewList.Add(_currentFocus);
            }
        }
        OnContentChanged?.Invoke();
    }

    private void RemoveUnPinnedFromPreviewList()
    {
        foreach (var perkIconUi in _allPerkIconList)
        {
            if (!_pinDic[perkIconUi])
            {
                _previewList.Remove(perkIconUi);
            }
        }
    }

    public void SetCurrentHover(PerkIcon pi)
    {
        this._currentFocus = pi;
        Refresh();
    }

    public bool CheckPin(PerkIcon pi)
    {
        return _pinDic[pi];
    }
}
