/*
 * Draws one costume icon. Refresh loads the costume's animator controller, then redraws the icon
 * by lock state. An unrevealed costume is hidden behind a placeholder, a revealed but locked one
 * uses RevealedMaterial, and an unlocked one is drawn plain with its slot label if LabelKey is
 * set. The owning panel sets LabelKey before it calls Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class CostumeIcon : MonoBehaviour
{
    public StaticDataCostume Costume;
    /// <summary>
    /// Localization key for the persona-slot label; null or empty hides the label.
    /// </summary>
    public string LabelKey;
    
    [Header("Components")] 
    public Material RevealedMaterial;
    public GameObject UnrevealedObject;
    public Image IconControl;
    public Animator Animator;
    public TMPro.TextMeshProUGUI PersonaLabel;

    public void Refresh()
    {
        Animator.runtimeAnimatorController = Costume.IconAnimationController;
        
        TransitionTo(LockUtil.GetLockState(Costume));
    }

    private void TransitionTo(LockState newState)
    {
        // The label starts hidden; only the Normal state with a key shows it again.
        PersonaLabel.gameObject.SetActive(false);
        switch (newState)
        {
            case LockState.Normal:
                UnrevealedObject.SetActive(false);
                IconControl.enabled = true;
                // Clears the RevealedMaterial left over from the locked state.
                IconControl.material = null;
                
                // 如果有传魂牌
                if (!string.IsNullOrEmpty(LabelKey))
                {
                    PersonaLabel.gameObject.SetActive(true);
                    LocalizationManager.Apply(PersonaLabel, LabelKey);
                }
                break;
            case LockState.Unrevealed:
                UnrevealedObject.SetActive(true);
                IconControl.enabled = false;
                break;
            case LockState.RevealedButLocked:
                UnrevealedObject.SetActive(false);
                IconControl.enabled = true;
                IconControl.material = RevealedMaterial;
                break;
        }
    }
}
