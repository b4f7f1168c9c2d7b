using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests.Menus
{
    /// <summary>
    /// Barks and scrolling messages in the lobby: the hero's lines come in his bubble, the messages scroll
    /// over the stage, F1 opens the store page and F2 the community link of the language.
    /// </summary>
    public class BarkTests
    {
        [Fact]
        public void AnEmptyCanSlotBarksInTheBubbleAndF1F2OpenTheLinks()
        {
            using var run = new GameRun().ToLobby();

            run.Input("1", "wait 5");
            var line = GameObject.Find("BubbleText(Clone)");
            Assert.True(line, "no bubble line");
            Assert.Equal("That slot is empty.", line.GetComponent<TextMeshProUGUI>().text);
            // The line fades after its two seconds and is gone.
            run.Input("wait 180");
            Assert.False(GameObject.Find("BubbleText(Clone)"));

            var message = GameObject.Find("Container").GetComponentInChildren<TextMeshPro>();
            Assert.Equal("Coming soon", message.text);

            run.Input("F1", "F2");
            Assert.Contains(run.Log, l => l.StartsWith("[open url] https://store.steampowered.com/app/"));
            Assert.Contains("[open url] https://discord.gg/DISCORD_INVITE_CODE", run.Log);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
