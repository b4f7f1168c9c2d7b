/*
 * Runs the card-pick ceremony inside a ceremony pause. The chosen card charges while the others
 * complete. Then onCommit runs, and the chosen card stamps heavily while the others fade out.
 * Last, the chosen card completes, and the pause ends 0.1 s later.
 */
using System.Collections;
using ALRARO.VeldaRia;
using UnityEngine;
using ALRARO;

public class CeremonyClickCard : Ceremony
{
    public CardPanel Panel;

    protected override IEnumerator HoldCeremony_Co(Transform ceremonyTransform, System.Action onCommit)
    {
        MomentController.Instance.CeremonyPauseStart();

        CameraManager.Instance.SlowlyAddFriendUiCeremony(ceremonyTransform.position);

        var chargeComplete = false;
        foreach (var go in Panel.Cards)
        {
            var component = go.GetComponent<CardComponentBase2>();
            if (go == ceremonyTransform.gameObject)
            {
                // Only the chosen card's callback sets the flag, so ceremonyTransform must be one
                // of Panel.Cards or the wait never ends.
                component.SetCharge(() => { chargeComplete = true; });
            }
            else
            {
                component.SetComplete(false);
            }
        }

        yield return new WaitUntil(() => chargeComplete);

        // The commit sits between charge and stamp, so game state changes before the stamp plays.
        onCommit();
        var stampComplete = false;
        foreach (var go in Panel.Cards)
        {
            var component = go.GetComponent<CardComponentBase2>();
            if (go == ceremonyTransform.gameObject)
            {
                component.SetStampHeavy(() => { stampComplete = true; });
            }
            else
            {
                component.SetFadeOut(false, null);
            }
        }

        yield return new WaitUntil(() => stampComplete);

        var targetCard = ceremonyTransform.GetComponent<CardComponentBase2>();
        targetCard.SetComplete(false);

        yield return WbtTree.WaitForSeconds(0.1f, WbtTree.ScaleType.Moment);
        MomentController.Instance.CeremonyPauseEnd();
    }
}
