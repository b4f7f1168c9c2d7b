/*
 * Refresh destroys existing cards and builds four new ones for slots 0 to 3. Each card's
 * blackboard gets its toggle group and slot index before Init, which reads them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SavePanel : MonoBehaviour
{
    public GameObject SaveButtonPrefab;
    public Transform SaveButtonContainer;

    public ToggleGroup Group;

    private GameObject[] _slots;

    public void Refresh()
    {
        GameObjectUtil.DestroyChildren(SaveButtonContainer);
        SpawnButtons();
    }

    private void SpawnButtons()
    {
        var maxSaveCount = 4;
        _slots = Enumerable.Repeat(0, maxSaveCount)
            .Select((_, index) =>
            {
                var go = Instantiate(SaveButtonPrefab, SaveButtonContainer);
                var saveCardBlackBoard = go.GetComponent<SaveCardBlackBoard>();
                saveCardBlackBoard.ToggleGroup = Group;
                saveCardBlackBoard.SlotIndex = index;
                go.GetComponent<SaveCardInitializer>().Init();
                return go;
            })
            .ToArray();
    }
}
