/*
 * Shows cannon shells as a row of cooldown items, one copy of ItemTemplate per maximum shell. The
 * row is rebuilt whenever the buff's maximum changes, and every item is refreshed each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class UiCannon : MonoBehaviour
{
    public UiCdItem ItemTemplate;

    private RlWeaponCannonReloading _buff;

    private void Awake()
    {
        BattleLogic.Instance.HuangLaoBing.AcBuff.TryGetBuffLogic(StaticDataPkBuff.CannonShellReloading, out _buff);
        TryRebuild();
    }

    private void Update()
    {
        Refresh();
    }

    private void TryRebuild()
    {
        // _currentMaxShellCount starts at -1, so the check in Awake builds the row for any
        // non-negative count.
        if (_currentMaxShellCount != _buff.CurrentMaxShellCount())
        {
            _currentMaxShellCount = _buff.CurrentMaxShellCount();
            foreach (UiCdItem item in _allItem)
            {
                Destroy(item.gameObject);
            }
            
            _allItem.Clear();
            for (int i = 0; i < _currentMaxShellCount; i++)
            {
                // Items are parented under this object, so their order in the row follows creation
                // order.
                UiCdItem item = Instantiate(ItemTemplate, transform);
                item.gameObject.SetActive(true);
                _allItem.Add(item);
            }
        }
    }
    
    private void Refresh()
    {
        TryRebuild();
        
        for (int i = 0; i < _allItem.Count; i++)
        {
            // Loaded shells show full, the next shell shows the reload timer, and the rest show
            // empty. With 3 of 5 loaded, items 0 to 2 are full, item 3 shows the timer and item 4
            // is empty.
            if (i < _buff.CurrentShellCount)
            {
                _allItem[i].Refresh(1f);
            }
            else if (i == _buff.CurrentShellCount)
            {
                // ReloadShellTimer is passed directly as the fill, so it is read as a 0 to 1
                // fraction.
                _allItem[i].Refresh(_buff.ReloadShellTimer);
            }
            else
            {
                _allItem[i].Refresh(0f);
            }
        }
    }

    private List<UiCdItem> _allItem = new();
    private int _currentMaxShellCount = -1;
}
