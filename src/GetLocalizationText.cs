/*
 * PlayMaker action that, on entering its state, stores the localized text for a key in a variable
 * and finishes at once.
 */
using HutongGames.PlayMaker;

[ActionCategory("UI")]
public class GetLocalizationText : FsmStateAction
{
    public FsmString LocalizationKey;
    
    [UIHint(UIHint.Variable)]
    public FsmString StoreText;

    public override void OnEnter()
    {
        StoreText.Value = LocalizationManager.Get(LocalizationKey.Value);
        Finish();
    }
}
