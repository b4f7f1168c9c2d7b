using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The portal friend after a run's last level: its pawn with the portal (lights, air wall, and the
    /// platform whose trigger the hero steps into, on the side the pawn faces) and its panel with the
    /// one button that readies the portal.
    /// </summary>
    public static partial class Prefabs
    {
        static Friend PortalFriend()
        {
            var panel = FriendPanel("PortalPanel");
            panel.gameObject.AddComponent<PortalPanel>().PortalButton = Build.Button("PortalButton", panel.PanelCg.transform);
            var friend = RunFriend("FriendPortal", panel.gameObject);

            var pawn = friend.FriendPawnPrefab;
            pawn.AddComponent<Animator>();
            var portal = Build.AddFilled<FriendPawnPortal>(pawn);
            portal.PawnAnimator = pawn.GetComponent<Animator>();
            portal.SimpleSkin = pawn.AddComponent<SimpleSkin>();
            portal.SimpleSkin.AllSkin = new System.Collections.Generic.List<SimpleSkin.Skin>();
            var trigger = portal.PlatformAnimator.gameObject.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(2, 3);
            trigger.offset = new Vector2(0, 1.5f);
            portal.TriggerActive = trigger;
            return friend;
        }

        /// <summary>The first final run clears the game: its portal shows the cleared panel.</summary>
        static void MarkGameClearRuns(RunManager runs)
        {
            runs.FinalRun1.IsGameClearRun = true;
        }
    }
}
