/*
 * Serves as the selectable side of a master-detail pair. Entries of its DataViews become toggles
 * in one ToggleGroup, and selecting one informs the controller and raises OnSelectChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class DataViewAsMaster : MonoBehaviour, IMasterView
{
    public DataView[] DataViews;

    public UnityEvent<GameObject> OnSelectChanged;
    private ToggleGroup _toggleGroup;
    private MasterDetailController _viewController;

    private bool _selected;

    public void Init(MasterDetailController controller)
    {
        _viewController = controller;

        TryGetComponent(out _toggleGroup);

        foreach (var dataView in DataViews)
        {
            dataView.Init();

            // The flag resets per DataView, so without switch-off each view's first entry is
            // turned on and reported in turn.
            _selected = false;

            foreach (var (entry, _) in dataView.Entries)
            {
                var toggle = entry.GetComponent<Toggle>();

                _toggleGroup.RegisterToggle(toggle);
                toggle.group = _toggleGroup;

                if (!_toggleGroup.allowSwitchOff && !_selected)
                {
                    toggle.isOn = true;
                    SelectEntry(entry);
                    _selected = true;
                }

                // Added after the initial isOn, so that change is reported only by the direct call
                // above; off changes are ignored.
                toggle.onValueChanged.AddListener(
                    value =>
                    {
                        if (!value) return;
                        SelectEntry(entry);
                    }
                );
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

    private void SelectEntry(GameObject entry)
    {
        // The controller hears first, then the event listeners.
        _viewController.NotifyMasterChange(entry);
        OnSelectChanged.Invoke(entry);
    }
}
