using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the text of its key into the text component beside it, on enable and when asked.
/// </summary>
public class LocalizationItem : MonoBehaviour
{
    public string Key;

    private void OnEnable()
    {
        Apply();
    }

    public void Apply()
    {
        if (TryGetComponent(out TMP_Text tmp))
        {
            LocalizationManager.Apply(tmp, Key);
        }
        else if (TryGetComponent(out Text text))
        {
            LocalizationManager.Apply(text, Key);
        }
    }
}
