using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Start
{
    /// <summary>
    /// The Unity player's part: sets up the engine stand-in, registers the scenes and assets the game
    /// loads by name, and runs the frame loop while reading commands from standard input, one a line:
    /// a key name (pressed for one frame), "hold KEY N", "wait N", "click NAME", "hover NAME", "aim NAME"
    /// (the mouse on a world object), "debug NAME" (runs the editor's debug start of that name, as its
    /// inspector button does), "quit".
    /// </summary>
    public static class Program
    {
        // Frames that run after the end of the input before the program stops by itself.
        const int TailFrames = 300;

        public static int Main(string[] args)
        {
            // Optional folders: "--data DIR" for the persistent data, "--player DIR" for the player folder.
            string data = null, player = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--player") player = Path.GetFullPath(args[i + 1]);
            }
            if (data != null || player != null)
            {
                Engine.SetFolders(data, player);
            }
            Engine.PrintScreenText = true;
            Game.Register();
            Game.Boot();

            string line;
            while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                RunCommand(line.Trim());
            }
            Engine.Run(TailFrames);
            return 0;
        }

        /// <summary>
        /// A command that names frames runs them; a key press or click is fed and then one frame runs.
        /// </summary>
        public static void RunCommand(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0].ToLowerInvariant())
                {
                    case "wait":
                        Engine.Run(ParseCount(arg, 1));
                        return;
                    case "quit":
                        Application.Quit();
                        return;
                    case "click":
                        if (!ClickUi(arg) && !Pointer.ClickCollider(arg))
                        {
                            Engine.Output("[input] nothing to click: " + arg);
                        }
                        break;
                    case "hover":
                        InputFeed.Hover(arg);
                        break;
                    case "debug":
                        if (!Data.DebugStarts.TryGetValue(arg, out var debug))
                        {
                            throw new ArgumentException("no debug start: " + arg);
                        }
                        debug.DebugStart();
                        break;
                    case "aim":
                        Aim.At(arg);
                        break;
                    case "hold":
                        string[] hold = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        int frames = ParseCount(hold.Length > 1 ? hold[1] : "", 1);
                        InputFeed.Hold(hold.Length > 0 ? hold[0] : "", frames);
                        Engine.Run(frames);
                        return;
                    default:
                        InputFeed.Press(parts[0]);
                        break;
                }
            }
            catch (ArgumentException e)
            {
                Engine.Output("[input] " + e.Message);
                return;
            }
            Engine.Run(1);
        }

        // "NAME" clicks the newest UI control of that name, "NAME N" the N-th in creation order (from 0).
        static bool ClickUi(string arg)
        {
            int space = arg.LastIndexOf(' ');
            return space > 0 && int.TryParse(arg.Substring(space + 1), out int n) && n >= 0
                ? InputFeed.Click(arg.Substring(0, space), n)
                : InputFeed.Click(arg);
        }

        static int ParseCount(string s, int fallback) => int.TryParse(s, out int n) && n >= 0 ? n : fallback;
    }
}
