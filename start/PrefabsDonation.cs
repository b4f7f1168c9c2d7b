/*
 * Builds the donation vendor in code. FillDonation gives the Friend its pawn and panel prefabs.
 * Each of the two helpers builds one part, a priced button or a chat-line prefab, which
 * FillDonation places in the panel's fields.
 */
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The donation vendor (FriendType.DonationMan, beside a donation node): its figure and a
        /// DonationPanel with two buttons (Donate10 gives 10 coins, Donate100 gives 100), a gauge
        /// of 100 that, filled, drops two bing picks, and its chat lines.
        /// </summary>
        static void FillDonation(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("Donation");
            var panel = FriendPanel("DonationPanel");
            var root = panel.PanelCg.transform;
            var donation = panel.gameObject.AddComponent<DonationPanel>();
            Build.Fill(donation);
            var bing = Resources.Load<StaticDataPick>("StaticDataPick/StaticDataPick_Bing");
            // Both entries are the same pick asset, so a full gauge drops that pick twice.
            donation.PicksToBeDrop = new[] { bing, bing };
            donation.CeremonyMask.SetActive(false);
            donation.IncidentGauge.fillRect = Build.Child<RectTransform>("Fill", donation.IncidentGauge.transform);
            // Both buttons are placed under the panel's CanvasGroup object rather than under the
            // panel itself.
            donation.DonationButtons = new[] { DonationButton("Donate10", 10, root), DonationButton("Donate100", 100, root) };
            donation.TextSelfPrefab = DonationLine("DonationLineSelf", DonationTextLine.DonationTextAlign.Right);
            donation.TextOtherPrefab = DonationLine("DonationLineOther", DonationTextLine.DonationTextAlign.Left);
            friend.FriendPanelPrefab = panel.gameObject;
        }

        static DonationButton DonationButton(string name, int amount, Transform parent)
        {
            var button = Build.Button(name, parent);
            var donate = button.gameObject.AddComponent<DonationButton>();
            donate.Amount = amount;
            donate.Button = button;
            donate.Stamp = Build.Group("Stamp", button.transform);
            // The event is created here so it is not null in the built button; this builder
            // attaches no listener to it.
            donate.OnDonate = new UnityEngine.Events.UnityEvent<DonationButton, int>();
            return donate;
        }

        static GameObject DonationLine(string name, DonationTextLine.DonationTextAlign align)
        {
            var go = Prefab(name);
            // The RectTransform is added before AddFilled, so the object is already a UI object
            // when the line component goes on.
            go.AddComponent<RectTransform>();
            var line = Build.AddFilled<DonationTextLine>(go);
            line.Align = align;
            line.EnterTime = 0.1f;
            line.ContentLayoutGroup.gameObject.AddComponent<RectTransform>();
            return go;
        }
    }
}
