/*
 * Initializes and refreshes a set of DataViews and raises OnClickEntry with the clicked entry
 * object when any entry's button is pressed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DataViewAsDetail : MonoBehaviour, IDetailView
{
    public DataView[] DataViews;
    public UnityEvent<GameObject> OnClickEntry;

    public void Init(GameObject masterEntry)
    {
        foreach (var dataView in DataViews)
        {
            dataView.Init();
            foreach (var (entry, _) in dataView.Entries)
            {
                // Each entry prefab must carry a Button, or the next line throws.
                var button = entry.GetComponent<Button>();
                button.onClick.AddListener(() => { OnClickEntry.Invoke(entry); });
            }
        }
    }

    public void Refresh()
    {
        foreach (var dataView in DataViews)
        {
            dataView.Refresh();
        }
    }
}
