// Stand-in for the Unity player loop (Unity engine): the frame step and run loop, log output, screen text,
// scene / resource registration and the data folders, for the start program and the tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Step runs one frame in a fixed order: advance time, BeforeFrame, pending Starts, each due
    /// fixed step with FixedUpdate, AfterFixedUpdate and its coroutines, then Invokes, Update,
    /// frame coroutines, LateUpdate, end-of-frame coroutines, due Destroys, a pending scene load
    /// and AfterFrame. A nested Step throws, event handler exceptions are logged without stopping
    /// the others, and Run stops early on a quit request.
    /// </summary>
    public static class Engine
    {
        private static bool s_InStep;

        public static Action<string> Output = Console.WriteLine;

        public static bool PrintScreenText;

        public static event Action BeforeFrame;

        public static event Action AfterFixedUpdate;

        public static event Action AfterFrame;

        public static bool QuitRequested { get; internal set; }

        // Live GameObjects in creation order (engine hook for the other stand-ins).
        internal static IReadOnlyList<GameObject> GameObjects => EngineLoop.GameObjects;

        internal static void Write(string line) => (Output ?? Console.WriteLine)(line);

        // A text component shows while it is live (its OnEnable called and no OnDisable since); the texts print
        // themselves when they become live.
        public static void ShowText(Component c, string text)
        {
            if (PrintScreenText && c && (c is MonoBehaviour mb ? mb.enableCalled : c.gameObject.activeInHierarchy))
            {
                Write("[screen] " + c.gameObject.name + ": " + text);
            }
        }

        public static void Step()
        {
            if (s_InStep)
            {
                throw new InvalidOperationException("Engine.Step called from inside a frame.");
            }
            s_InStep = true;
            try
            {
                Time.Advance();
                Raise(BeforeFrame);
                EngineLoop.RunStarts();
                while (Time.NextFixedStep())
                {
                    Time.inFixedStep = true;
                    try
                    {
                        EngineLoop.RunUpdate("FixedUpdate");
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                    Raise(AfterFixedUpdate);
                    EngineCoroutines.RunStage(EngineCoroutines.Wait.FixedUpdate);
                }
                EngineLoop.RunInvokes();
                EngineLoop.RunUpdate("Update");
                EngineCoroutines.RunStage(EngineCoroutines.Wait.Frame);
                EngineLoop.RunUpdate("LateUpdate");
                EngineCoroutines.RunStage(EngineCoroutines.Wait.EndOfFrame);
                EngineLoop.RunDestroys();
                SceneManager.RunPendingLoad();
                Raise(AfterFrame);
            }
            finally
            {
                s_InStep = false;
            }
        }

        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (!QuitRequested && frames < maxFrames)
            {
                Step();
                frames++;
            }
            return frames;
        }

        public static void Reset()
        {
            EngineLoop.Reset();
            SceneManager.Reset();
            Resources.Clear();
            Time.Reset();
            PlayerPrefs.Forget();
            QuitRequested = false;
        }

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        public static void RegisterResource(string path, Object asset) => Resources.Register(path, asset);

        public static void SetFolders(string persistentDataPath, string playerFolder)
        {
            Application.SetFolders(persistentDataPath, playerFolder);
            PlayerPrefs.Forget();
        }

        private static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action a in handlers.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
