using System.Linq;
using AK;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
    /// <summary>
    /// What the game posts to Wwise (the stand-in's record) from boot through the lobby into a run.
    /// </summary>
    public class AudioTests
    {
        [Fact]
        public void TheLobbyAndARunPostTheirMusicAndTheirActionsSounds()
        {
            using var run = new GameRun().Holding("Qiang");
            AkSoundEngine.ClearRecords();
            run.ToLobby();
            var boot = HyAudio.Instance.gameObject;
            var posted = AkSoundEngine.PostedEvents;
            // The lobby's music on the global emitter, its full arrangement, the title's sound; the
            // saved volumes and the music factor as RTPCs.
            Assert.Contains(posted, e => e.EventId == EVENTS.PLAY_BGM_LOBBY && e.GameObject == boot);
            Assert.Equal(AKRESULT.AK_Success, AkSoundEngine.GetState(STATES.BGM_LOBBY_STAGE_STATE.GROUP, out uint lobbyState));
            Assert.Equal(STATES.BGM_LOBBY_STAGE_STATE.STATE.ALL, lobbyState);
            Assert.Contains(posted, e => e.EventId == EVENTS.PLAY_UI_MISSION_COMPLETE_0);
            Assert.True(AkSoundEngine.TryGetRTPCValue(GAME_PARAMETERS.BGMVOLUME, null, out float bgm) && bgm == 100);
            Assert.True(AkSoundEngine.TryGetRTPCValue(GAME_PARAMETERS.BGM_FACTOR01, null, out float factor) && factor == 1);

            // The spear's shot sounds on the hero; the route's paper clicks and the gate opens with its loop.
            run.Input("J", "wait 30");
            Assert.Contains(posted, e => e.EventId == EVENTS.PLAY_WEAPON_BOW_STAB && e.GameObject.GetComponent<HuangLaoBing>());
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120");
            Assert.Contains(posted, e => e.EventId == EVENTS.PLAY_UI_BUTTON0 && e.GameObject == boot);
            Assert.Contains(posted, e => e.EventId == EVENTS.PLAY_LOBBYGATEOPEN_LOOP && e.GameObject.GetComponent<LobbyGate>());
            int before = posted.Count;
            run.Input("click MapNode");
            // The combat music's state as the theme's music starts (the first hurt of a wave enemy moves it on).
            for (int i = 0; i < 400 && !posted.Skip(before).Any(e => e.EventId == EVENTS.PLAY_BGM_COMBAT_GOBI); i++)
            {
                run.Input("wait 1");
            }
            Assert.Equal(AKRESULT.AK_Success, AkSoundEngine.GetState(STATES.BGM_COMBAT_STAGE_STATE.GROUP, out uint combatState));
            Assert.Equal(STATES.BGM_COMBAT_STAGE_STATE.STATE.START, combatState);
            run.Input("wait 400");
            var ids = posted.Skip(before).Select(e => e.EventId).ToList();

            // Into the stage: the gate's loop stops, every music stops and the theme's music starts,
            // in its start state; the map friend's meditation plays over the intermission.
            Assert.Contains(EVENTS.STOP_LOBBYGATEOPEN_LOOP, ids);
            int stop = ids.IndexOf(EVENTS.STOP_BGM_ALL);
            Assert.True(stop >= 0 && ids[stop + 1] == EVENTS.PLAY_BGM_COMBAT_GOBI, string.Join(",", ids));
            Assert.Contains(EVENTS.PLAY_INTERMISSION, ids);
            Assert.True(ids.IndexOf(EVENTS.PLAY_FRIEND_MEDITATION) < ids.IndexOf(EVENTS.STOP_FRIEND_MEDITATION));
            Assert.True(BattleLogic.Instance.IsCombatStateFighting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
