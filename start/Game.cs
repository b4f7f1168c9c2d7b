using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// What the player build holds: the scenes in build order and the assets under Resources. Program
    /// and the tests both call Register, then Boot.
    /// </summary>
    public static class Game
    {
        public const string BootScene = "0Boot";
        public const string SplashScene = "1Splash";
        public const string PlayScene = "3Play";

        public static void Register()
        {
            Prefabs.Clear();
            // A launch starts with fresh statics (the player loads a new domain): the event channels'
            // listeners left by an earlier launch in this process (a stage left mid-fight) go.
            foreach (var field in typeof(EventChannelBus.Channels).GetFields())
            {
                (field.GetValue(EventChannelBus.Lib) as EventChannelSO)?.Init();
            }
            Engine.RegisterScene(BootScene, Scenes.BuildBoot);
            Engine.RegisterScene(SplashScene, Scenes.BuildSplash);
            Engine.RegisterScene(PlayScene, Scenes.BuildPlay);
            Data.Register();
        }

        /// <summary>
        /// Loads the first scene in the build, as the player does at launch; it is built at the end of the
        /// next frame.
        /// </summary>
        public static void Boot()
        {
            SceneManager.LoadScene(BootScene);
        }
    }
}
