using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using Cinemachine;
using UnityEngine;
using Xunit;

namespace Game.Tests.Camera
{
    /// <summary>
    /// The camera rig in a stage (its size, bound and ink) and its effects: shake, punch and the
    /// effects VfxManager spawns by pointer.
    /// </summary>
    public class CameraTests
    {
        static GameRun ToStage() =>
            new GameRun().ToLobby().Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 400");

        [Fact]
        public void InAStageTheCameraFollowsTheHeroInsideTheStagesBoundAtItsSize()
        {
            using var run = new GameRun().ToLobby().GruntWaves();
            var cam = CameraManager.Instance.MainCam;
            // The lobby's size; the view's bottom stays on the ground's line (the bound starts at 0).
            Assert.Equal(6.5f, cam.orthographicSize);
            Assert.Equal(6.5f, cam.transform.position.y, 2);

            // The wave's grunts stand still, not pushing the hero about.
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120", "click MapNode", "wait 200");
            Game.Tests.Run.RunTests.StillEnemies();
            run.Input("wait 200");
            var hero = BattleLogic.Instance.HuangLaoBing.transform;
            Assert.Equal(8f, cam.orthographicSize);
            Assert.Equal(hero.position.x, cam.transform.position.x, 1);
            Assert.Equal(8f, cam.transform.position.y, 2);

            // Walking to the right (past the grunts, stomped), the view stops at the bound's edge (40
            // wide, half a 16:9 view in).
            Game.Tests.Run.RunTests.StompAll(run);
            hero.position = new Vector3(0, hero.position.y, 0);
            run.Input("hold D 200");
            Assert.True(hero.position.x > 6, hero.position.x.ToString());
            Assert.Equal(20 - 8 * 16f / 9, cam.transform.position.x, 1);
            // The stage's ink has reached its plain objects meanwhile.
            var ink = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.Default);
            Assert.Equal((0.8f, 0.7f, 0.6f), ((float)System.Math.Round(ink.r, 2), (float)System.Math.Round(ink.g, 2), (float)System.Math.Round(ink.b, 2)));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void ShakeAndPunchEaseBackAndEffectsSpawnByPointerInPlaceOrFollowing()
        {
            using var run = new GameRun().ToLobby();
            var cm = CameraManager.Instance;
            // A big shake kicks both playing cameras' noise to 0.6, gone 0.6 s later.
            var noise = cm.MixingTree.Layer3_Normal.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            cm.ShakeBig(Vector2.zero);
            run.Input("wait 1");
            Assert.InRange(noise.m_AmplitudeGain, 0.55f, 0.6f);
            run.Input("wait 40");
            Assert.Equal(0f, noise.m_AmplitudeGain);

            // The ceremony's heavy punch distorts the lens by -0.2 and eases back in 0.8 s.
            cm.GetComponentInChildren<UnityEngine.Rendering.Volume>().profile.TryGet(out UnityEngine.Rendering.Universal.LensDistortion lens);
            cm.PunchFriendUiCeremony(Vector2.zero, false);
            Assert.Equal(-0.2f, lens.intensity.value, 3);
            run.Input("wait 60");
            Assert.Equal(0f, lens.intensity.value);

            // An effect spawned by its pointer where it is asked, and one that follows its target.
            var hero = BattleLogic.Instance.HuangLaoBing.transform;
            var still = VfxManager.SpawnEffect(VfxManager.PtrLib.BlackExplosion, new Vector3(3, 2, 0), Quaternion.identity);
            var follow = VfxManager.SpawnEffect(VfxManager.PtrLib.BornEffect, hero.position + Vector3.up, Quaternion.identity, hero);
            run.Input("hold D 30");
            Assert.StartsWith("Vfx_BlackExplosion", still.name);
            Assert.Equal(new Vector3(3, 2, 0), still.transform.position);
            Assert.Equal(hero.position + Vector3.up, follow.transform.position);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
