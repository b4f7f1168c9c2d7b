/*
 * Carries slot index and toggle group from SavePanel to SaveCardInitializer.Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveCardBlackBoard : MonoBehaviour
{
    public int SlotIndex { get; set; }
    public ToggleGroup ToggleGroup { get; set; }
}
