/*
 * Shows one entry of a float array chosen by an index; both are pulled from FlowInput2 sources on
 * each Refresh. The prev and next buttons are hidden at the first and last index. A button click
 * raises OnValueChanged with its delta and then re-pulls, so the listener must update whatever
 * IndexSource reads before control returns.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Paginator : MonoBehaviour
{
    public FlowInput2<float[]> ArraySource;

    public FlowInput2<int> IndexSource;

    public TextMeshProUGUI LabelControl;

    public bool Percentage = true;
    public Button PrevButton;
    public Button NextButton;
    public UnityEvent<int> OnValueChanged;

    void Awake()
    {
    }

    void Start()
    {
        Refresh();
    }

    void Refresh()
    {
        float[] array = ArraySource.Pull();
        int index = IndexSource.Pull();

        // Both buttons are re-shown first so a button hidden at an earlier edge comes back once
        // the index moves inward.
        PrevButton.gameObject.SetActive(true);
        NextButton.gameObject.SetActive(true);

        if (index <= 0)
        {
            PrevButton.gameObject.SetActive(false);
        }

        // Example with a three-item array: index 2 is at Length - 1, so Next hides; index 0 hides
        // Prev instead.
        if (index >= array.Length - 1)
        {
            NextButton.gameObject.SetActive(false);
        }

        float value = array[index];
        if (Percentage)
        {
            // Percent format with no decimals after a plus sign: 0.25 shows as 25 percent.
            LabelControl.text = $"+{value:P0}";
        }
        else
        {
            // Rounds to a whole number, so 12.6 shows as +13.
            LabelControl.text = $"+{value:0}";
        }
    }

    public void HandleButton(int deltaValue)
    {
        // The event runs first so the index source is changed before Refresh pulls it again.
        OnValueChanged.Invoke(deltaValue);
        Refresh();
    }
}
