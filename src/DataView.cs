/*
 * Builds one entry object per data item supplied by the attached IDataDelegate. Init creates the
 * entries and Refresh asks the delegate to fill them, so Refresh needs Init first.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(IDataDelegate))]
public class DataView : MonoBehaviour
{
    public Transform EntryContainer;

    public List<(GameObject entryGo, object data)> Entries;
    private IDataDelegate _dataDelegate;

    public void Init()
    {
        if (_dataDelegate == null)
        {
            TryGetComponent(out _dataDelegate);
        }

        if (!EntryContainer)
        {
            EntryContainer = transform;
        }

        // Clearing old children lets Init be called again without piling up entries.
        GameObjectUtil.DestroyChildren(EntryContainer);

        Entries = new List<(GameObject, object)>();

        var entryPrefab = _dataDelegate.GetEntryPrefab();
        var entryDataList = _dataDelegate.QueryData();
        foreach (var entryData in entryDataList)
        {
            var entry = Instantiate(entryPrefab, EntryContainer);
            // The data is kept beside its entry so Refresh can pass both to SetupView.
            Entries.Add((entry, entryData));
        }
    }

    public void Refresh()
    {
        foreach (var (entryGo, entryData) in Entries)
        {
            _dataDelegate.SetupView(entryGo, entryData);
        }
    }
}
