using System.Collections.Generic;
using _VeldaRia.Scripts;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The music vendor (the lobby's Friend_Music socket): its figure with its qin, which
        /// FriendPawnMusicMen hides while the hero holds the qin; a walker on a path along its stretch
        /// of the floor (NpcWalk reading WalkPath's line, again each frame).
        /// </summary>
        static void FillMusicFriend(FriendManager friends)
        {
            var pawn = FriendPawn("MusicPawn");
            pawn.AddComponent<FriendPawnMusicMen>().QinWeaponGo = Build.Go("Qin", pawn.transform);
            var path = Build.Child<WalkPath>("WalkPath", pawn.transform);
            path.LineRenderer = path.gameObject.AddComponent<LineRenderer>();
            path.LineRenderer.useWorldSpace = false;
            path.LineRenderer.positionCount = 2;
            path.LineRenderer.SetPosition(0, new Vector3(-1, 0, 0));
            path.LineRenderer.SetPosition(1, new Vector3(1, 0, 0));
            var walk = pawn.AddComponent<NpcWalk>();
            walk.WalkPath = path;
            SetField(walk, "EveryUpdate", true);
            friends.FriendMusicPrefab.FriendPawnPrefab = pawn;
        }

        /// <summary>
        /// The map friend's look per theme: a skin a theme of the runs (the theme's MapFriendSkinIndex
        /// its place), which FriendPawnMap puts on each time the friend comes out.
        /// </summary>
        static void FitMapFriend(Friend friend, RunManager runs)
        {
            var pawn = friend.FriendPawnPrefab;
            var skin = pawn.AddComponent<SimpleSkin>();
            skin.AllSkin = new List<SimpleSkin.Skin>();
            var allRuns = new List<HyRun> { runs.FinalRun1, runs.FinalRun2, runs.DifficultyRun, runs.DifficultyProRun };
            foreach (var path in runs.AllRunPath)
            {
                allRuns.AddRange(path.AllRun);
            }
            foreach (var run in allRuns)
            {
                foreach (var level in run.AllWrapper)
                {
                    // A theme of a look already worn (a pro run's theme) wears that skin.
                    int worn = skin.AllSkin.FindIndex(s => s.AllGo[0].name == "Skin_" + level.Theme.Key);
                    if (worn >= 0)
                    {
                        level.Theme.MapFriendSkinIndex = worn;
                        continue;
                    }
                    level.Theme.MapFriendSkinIndex = skin.AllSkin.Count;
                    skin.AllSkin.Add(new SimpleSkin.Skin { AllGo = new[] { Build.Go("Skin_" + level.Theme.Key, pawn.transform, false) } });
                }
            }
            pawn.AddComponent<FriendPawnMap>().SimpleSkin = skin;
        }
    }
}
