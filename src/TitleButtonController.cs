using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title's buttons and the panels they open.
/// </summary>
public class TitleButtonController : MonoBehaviour
{
    public Button[] Buttons;
    public ModalWindow[] Panels;

    /// <summary>
    /// Shown while the Luna New Year skin is chosen.
    /// </summary>
    public GameObject LunaNewYearMark;

    public bool Interactable
    {
        set
        {
            foreach (var button in Buttons)
            {
                button.interactable = value;
            }
        }
    }

    public bool AnyPanelShow()
    {
        return Panels.Any(panel => panel.IsShowing);
    }

    public void RefreshLunaNewYearButton()
    {
        LunaNewYearMark.SetActive(SkinSystem.Instance.CurrentSkin == SkinSystem.GameSkin.LunaNewYear);
    }
}
